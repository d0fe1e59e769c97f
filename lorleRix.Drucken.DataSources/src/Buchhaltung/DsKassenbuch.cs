/*
 * Builds the data set for the Kassenbuch print: Konto holds one account's start and end dates and
 * balances, Kassenbuch the single bookings with Einnahme, Ausgabe and Stand, Zusammenfassung the
 * totals per account, and a text table comes last. Kassenbuch and Zusammenfassung rows match a
 * Konto row only through an equal KontoID, since no relations are defined. All amounts are
 * decimal, so money keeps exact cents without binary rounding; every total and balance is only
 * stored here and must be computed by the filling code.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.Buchhaltung
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Kassenbuch.
    /// </summary>
    public class DsKassenbuch : DataSet
    {
        public DsKassenbuch() : base("DsKassenbuch")
        {
            Tables.Add(Konto = new KontoDataTable());
            Tables.Add(Kassenbuch = new KassenbuchDataTable());
            Tables.Add(Zusammenfassung = new ZusammenfassungDataTable());
            Tables.Add(new TexteDataTable());
        }

        /// <summary>
        /// These properties are get-only and set once in the constructor, so callers cannot swap a
        /// table out and can change only its rows.
        /// </summary>
        public KontoDataTable Konto { get; }
        public KassenbuchDataTable Kassenbuch { get; }
        public ZusammenfassungDataTable Zusammenfassung { get; }

        /// <summary>The table "Konto".</summary>
        public class KontoDataTable : TypedTable<KontoRow>
        {
            public KontoDataTable() : base("Konto") { }
            public KontoRow NewKontoRow() => NewTypedRow();
            public void AddKontoRow(KontoRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Konto".</summary>
        public class KontoRow : TypedRow
        {
            internal KontoRow(DataRowBuilder builder) : base(builder) { }
            public int KontoID { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// Dates in this set are text, so they print as given, and any ordering or comparison
            /// works on the characters, not on time.
            /// </summary>
            public string AnfangsDatum { get => Get<string>(); set => Set(value); }
            public decimal AnfangsSaldo { get => Get<decimal>(); set => Set(value); }
            public string EndDatum { get => Get<string>(); set => Set(value); }
            public string Konto { get => Get<string>(); set => Set(value); }
            public decimal Uerberschuss { get => Get<decimal>(); set => Set(value); }
            public decimal EndSaldo { get => Get<decimal>(); set => Set(value); }
        }

        /// <summary>The table "Kassenbuch".</summary>
        public class KassenbuchDataTable : TypedTable<KassenbuchRow>
        {
            public KassenbuchDataTable() : base("Kassenbuch") { }
            public KassenbuchRow NewKassenbuchRow() => NewTypedRow();
            public void AddKassenbuchRow(KassenbuchRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Kassenbuch".</summary>
        public class KassenbuchRow : TypedRow
        {
            internal KassenbuchRow(DataRowBuilder builder) : base(builder) { }
            public decimal Einnahme { get => Get<decimal>(); set => Set(value); }
            public decimal Ausgabe { get => Get<decimal>(); set => Set(value); }
            /// <summary>
            /// Stand is a value stored per row; nothing here derives it from Einnahme and Ausgabe.
            /// </summary>
            public decimal Stand { get => Get<decimal>(); set => Set(value); }
            public string Datum { get => Get<string>(); set => Set(value); }
            public string Buchungstext { get => Get<string>(); set => Set(value); }
            public string Beleg { get => Get<string>(); set => Set(value); }
            public int BuchungID { get => Get<int>(); set => Set(value); }
            public string GegenKonto { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// GegenKonto carries the text and GegenKontoID the number, so both must be set for the
            /// same account.
            /// </summary>
            public int GegenKontoID { get => Get<int>(); set => Set(value); }
            public int KontoID { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// The rate is a decimal stored per booking, and the data set does no tax arithmetic
            /// with it.
            /// </summary>
            public decimal Umsatzsteuersatz { get => Get<decimal>(); set => Set(value); }
        }

        /// <summary>The table "Zusammenfassung".</summary>
        public class ZusammenfassungDataTable : TypedTable<ZusammenfassungRow>
        {
            public ZusammenfassungDataTable() : base("Zusammenfassung") { }
            public ZusammenfassungRow NewZusammenfassungRow() => NewTypedRow();
            public void AddZusammenfassungRow(ZusammenfassungRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Zusammenfassung".</summary>
        public class ZusammenfassungRow : TypedRow
        {
            internal ZusammenfassungRow(DataRowBuilder builder) : base(builder) { }
            public decimal Ausgaben { get => Get<decimal>(); set => Set(value); }
            public decimal Einnahmen { get => Get<decimal>(); set => Set(value); }
            public decimal Ueberschuss { get => Get<decimal>(); set => Set(value); }
            /// <summary>
            /// KontoID ties each summary to its Konto row, while Kontoname is copied text and is
            /// not looked up.
            /// </summary>
            public int KontoID { get => Get<int>(); set => Set(value); }
            public string Kontoname { get => Get<string>(); set => Set(value); }
        }
    }
}
