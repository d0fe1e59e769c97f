/*
 * Holds the data for printing a student account statement: a student table with totals, a table of
 * charged services, a table of payments, and a text table. Each service and payment row holds
 * SchuelerID, and because no DataRelation is declared, those rows match the student row only by
 * equal values. Rows are made with the New...Row methods, filled, then added. All money is held as
 * decimal, so sums avoid binary floating-point rounding.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.Fahrschueler
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.KontoauszugSchueler.
    /// </summary>
    public class DsKontoauszug : DataSet
    {
        public DsKontoauszug() : base("DsKontoauszug")
        {
            // Tables are added in this order, so Tables[0] is Schueler, followed by Leistungen,
            // Zahlungen and the text table.
            Tables.Add(Schueler = new SchuelerDataTable());
            Tables.Add(Leistungen = new LeistungenDataTable());
            Tables.Add(Zahlungen = new ZahlungenDataTable());
            Tables.Add(new TexteDataTable());
        }

        public SchuelerDataTable Schueler { get; }
        public LeistungenDataTable Leistungen { get; }
        public ZahlungenDataTable Zahlungen { get; }

        /// <summary>The table "Schueler".</summary>
        public class SchuelerDataTable : TypedTable<SchuelerRow>
        {
            public SchuelerDataTable() : base("Schueler") { }
            public SchuelerRow NewSchuelerRow() => NewTypedRow();
            public void AddSchuelerRow(SchuelerRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Schueler".</summary>
        public class SchuelerRow : TypedRow
        {
            /// <summary>
            /// The internal constructor means rows are created only through NewSchuelerRow of this
            /// table.
            /// </summary>
            internal SchuelerRow(DataRowBuilder builder) : base(builder) { }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public string Anrede { get => Get<string>(); set => Set(value); }
            public string Vorname { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Strasse { get => Get<string>(); set => Set(value); }
            public string PlzOrt { get => Get<string>(); set => Set(value); }
            public string SchuelerNr { get => Get<string>(); set => Set(value); }
            public string Anmeldedatum { get => Get<string>(); set => Set(value); }
            public string Filiale { get => Get<string>(); set => Set(value); }
            public string BeantragteKlasse { get => Get<string>(); set => Set(value); }
            public string VorhandeneKlasse { get => Get<string>(); set => Set(value); }
            public string SchuelerCode { get => Get<string>(); set => Set(value); }
            public int ParentID { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// The three amounts are stored separately, and nothing here works out Kontostand from
            /// the other two, so the filling code must set all three consistently.
            /// </summary>
            public decimal SummeZuZahlen { get => Get<decimal>(); set => Set(value); }
            public decimal SummeBereitsGezahlt { get => Get<decimal>(); set => Set(value); }
            public decimal Kontostand { get => Get<decimal>(); set => Set(value); }
        }

        /// <summary>The table "Leistungen".</summary>
        public class LeistungenDataTable : TypedTable<LeistungenRow>
        {
            public LeistungenDataTable() : base("Leistungen") { }
            public LeistungenRow NewLeistungenRow() => NewTypedRow();
            public void AddLeistungenRow(LeistungenRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Leistungen".</summary>
        public class LeistungenRow : TypedRow
        {
            internal LeistungenRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// The date is held twice, as text and as DateTime, in separate properties, so each
            /// must be set on its own. Sorting should use DatumDateTime, because the text order of
            /// a date string need not match time order.
            /// </summary>
            public string DatumString { get => Get<string>(); set => Set(value); }
            public System.DateTime DatumDateTime { get => Get<System.DateTime>(); set => Set(value); }
            public string Klasse { get => Get<string>(); set => Set(value); }
            public string Leistungsbeschreibung { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Minuten is an int while UnterrichtsStunden is text, so any conversion from minutes
            /// to lessons happens before the row is filled.
            /// </summary>
            public int Minuten { get => Get<int>(); set => Set(value); }
            public string UnterrichtsStunden { get => Get<string>(); set => Set(value); }
            public string Lehrer { get => Get<string>(); set => Set(value); }
            public decimal Preis { get => Get<decimal>(); set => Set(value); }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public int LeistungListeID { get => Get<int>(); set => Set(value); }
            public int LeistungID { get => Get<int>(); set => Set(value); }
        }

        /// <summary>The table "Zahlungen".</summary>
        public class ZahlungenDataTable : TypedTable<ZahlungenRow>
        {
            public ZahlungenDataTable() : base("Zahlungen") { }
            public ZahlungenRow NewZahlungenRow() => NewTypedRow();
            /// <summary>
            /// Like the other Add methods, this throws for a row from another table or one already
            /// added.
            /// </summary>
            public void AddZahlungenRow(ZahlungenRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Zahlungen".</summary>
        public class ZahlungenRow : TypedRow
        {
            internal ZahlungenRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// As with Leistungen, the text date and the DateTime date are separate values, and
            /// setting one leaves the other unchanged.
            /// </summary>
            public string DatumString { get => Get<string>(); set => Set(value); }
            public System.DateTime DatumDateTime { get => Get<System.DateTime>(); set => Set(value); }
            public decimal Betrag { get => Get<decimal>(); set => Set(value); }
            public int ZahlungID { get => Get<int>(); set => Set(value); }
            public string Zahlungsart { get => Get<string>(); set => Set(value); }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
        }
    }
}
