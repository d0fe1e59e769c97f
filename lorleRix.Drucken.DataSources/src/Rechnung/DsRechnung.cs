/*
 * Holds one invoice printout as four tables: Rechnung header rows, Positionen rows and MwSt rows
 * per rate, which are tied together only by equal RechnungID values, plus a Texte table. Callers
 * create a row with a table's NewXRow method, set its properties, then pass it to the matching
 * AddXRow so it lands in Rows. Property reads and writes go through Get and Set of TypedRow. The
 * constructor adds no DataRelation, so nothing checks that a Positionen or MwSt row points to an
 * existing Rechnung row.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.Rechnung
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Rechnung, RechnungOhneMwSt.
    /// </summary>
    public class DsRechnung : DataSet
    {
        /// <summary>
        /// The name passed to the base becomes DataSetName. The order of the Tables.Add calls fixes
        /// each table's index in Tables, so any code that reaches a table by position depends on
        /// this order.
        /// </summary>
        public DsRechnung() : base("DsRechnung")
        {
            Tables.Add(Rechnung = new RechnungDataTable());
            Tables.Add(Positionen = new PositionenDataTable());
            Tables.Add(MwSt = new MwStDataTable());
            // No property keeps this table, so it is reachable only through the Tables collection.
            Tables.Add(new TexteDataTable());
        }

        public RechnungDataTable Rechnung { get; }
        public PositionenDataTable Positionen { get; }
        public MwStDataTable MwSt { get; }

        /// <summary>The table "Rechnung".</summary>
        public class RechnungDataTable : TypedTable<RechnungRow>
        {
            public RechnungDataTable() : base("Rechnung") { }
            public RechnungRow NewRechnungRow() => NewTypedRow();
            /// <summary>
            /// Rows.Add throws if the row is already in this table or was made by another table, so
            /// each row from NewRechnungRow can be added exactly once.
            /// </summary>
            public void AddRechnungRow(RechnungRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Rechnung".</summary>
        public class RechnungRow : TypedRow
        {
            /// <summary>
            /// DataRowBuilder has no public constructor, and this constructor is internal, so code
            /// outside this assembly cannot create rows with new.
            /// </summary>
            internal RechnungRow(DataRowBuilder builder) : base(builder) { }
            public bool Storniert { get => Get<bool>(); set => Set(value); }
            public int RechnungID { get => Get<int>(); set => Set(value); }
            public string Anschrift { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Dates are kept as strings, while the amounts below stay decimal.
            /// </summary>
            public string Rechnungsdatum { get => Get<string>(); set => Set(value); }
            public string Rechnungsnummer { get => Get<string>(); set => Set(value); }
            public string Zahlungsbedingung { get => Get<string>(); set => Set(value); }
            public string Stornierungsgrund { get => Get<string>(); set => Set(value); }
            public string SchuelerName { get => Get<string>(); set => Set(value); }
            public string SchuelerNr { get => Get<string>(); set => Set(value); }
            public decimal BisherigeZahlungen { get => Get<decimal>(); set => Set(value); }
            public decimal BisherigeForderungen { get => Get<decimal>(); set => Set(value); }
            public decimal Rechnungsbetrag { get => Get<decimal>(); set => Set(value); }
            public decimal ZuZahlenderBetrag { get => Get<decimal>(); set => Set(value); }
        }

        /// <summary>The table "Positionen".</summary>
        public class PositionenDataTable : TypedTable<PositionenRow>
        {
            public PositionenDataTable() : base("Positionen") { }
            public PositionenRow NewPositionenRow() => NewTypedRow();
            public void AddPositionenRow(PositionenRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Positionen".</summary>
        public class PositionenRow : TypedRow
        {
            internal PositionenRow(DataRowBuilder builder) : base(builder) { }
            public int PositionID { get => Get<int>(); set => Set(value); }
            public int RechnungID { get => Get<int>(); set => Set(value); }
            public string Leistung { get => Get<string>(); set => Set(value); }
            public string Datum { get => Get<string>(); set => Set(value); }
            public string Klasse { get => Get<string>(); set => Set(value); }
            public string Dauer { get => Get<string>(); set => Set(value); }
            public string Std45 { get => Get<string>(); set => Set(value); }
            public decimal MwSt { get => Get<decimal>(); set => Set(value); }
            public decimal Preis { get => Get<decimal>(); set => Set(value); }
        }

        /// <summary>The table "MwSt".</summary>
        public class MwStDataTable : TypedTable<MwStRow>
        {
            public MwStDataTable() : base("MwSt") { }
            public MwStRow NewMwStRow() => NewTypedRow();
            public void AddMwStRow(MwStRow row) => Rows.Add(row);
            /// <summary>
            /// Only rechnung.RechnungID is copied, so the new row links to the invoice by value.
            /// The values reach AddTypedRow in the order in which MwStRow declares Satz, Summe,
            /// MwStBetrag and RechnungID. A null rechnung throws NullReferenceException while the
            /// arguments are evaluated, before any row is added.
            /// </summary>
            public MwStRow AddMwStRow(decimal satz, decimal summe, decimal mwStBetrag, RechnungRow rechnung)
                => AddTypedRow(satz, summe, mwStBetrag, rechnung.RechnungID);
        }

        /// <summary>A row of the table "MwSt".</summary>
        public class MwStRow : TypedRow
        {
            internal MwStRow(DataRowBuilder builder) : base(builder) { }
            public decimal Satz { get => Get<decimal>(); set => Set(value); }
            public decimal Summe { get => Get<decimal>(); set => Set(value); }
            public decimal MwStBetrag { get => Get<decimal>(); set => Set(value); }
            public int RechnungID { get => Get<int>(); set => Set(value); }
        }
    }
}
