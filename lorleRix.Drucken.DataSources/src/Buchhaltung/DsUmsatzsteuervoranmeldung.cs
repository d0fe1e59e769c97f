/*
 * Builds the data set for the Umsatzsteuervoranmeldung print: Einnahmen and Ausgaben hold Netto,
 * Brutto and MwSt per account, Summen the totals for the period from ZeitraumVon to ZeitraumBis,
 * Umsatzsteuer the amounts per Steuersatz, and a text table comes last. Every table has a MasterID
 * column, and Einnahmen and Umsatzsteuer also share SteuerID; the constructor defines no
 * relations, so rows belong together only through equal values. Every total in Summen is stored,
 * not computed, so it must agree with the detail rows the filling code adds.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.Buchhaltung
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Umsatzsteuervoranmeldung.
    /// </summary>
    public class DsUmsatzsteuervoranmeldung : DataSet
    {
        public DsUmsatzsteuervoranmeldung() : base("DsUmsatzsteuervoranmeldung")
        {
            // Four tables plus the text table are added in this order, and their index in Tables
            // follows it.
            Tables.Add(Einnahmen = new EinnahmenDataTable());
            Tables.Add(Ausgaben = new AusgabenDataTable());
            Tables.Add(Summen = new SummenDataTable());
            Tables.Add(Umsatzsteuer = new UmsatzsteuerDataTable());
            Tables.Add(new TexteDataTable());
        }

        public EinnahmenDataTable Einnahmen { get; }
        public AusgabenDataTable Ausgaben { get; }
        public SummenDataTable Summen { get; }
        public UmsatzsteuerDataTable Umsatzsteuer { get; }

        /// <summary>The table "Einnahmen".</summary>
        public class EinnahmenDataTable : TypedTable<EinnahmenRow>
        {
            public EinnahmenDataTable() : base("Einnahmen") { }
            public EinnahmenRow NewEinnahmenRow() => NewTypedRow();
            public void AddEinnahmenRow(EinnahmenRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Einnahmen".</summary>
        public class EinnahmenRow : TypedRow
        {
            internal EinnahmenRow(DataRowBuilder builder) : base(builder) { }
            public int KontoID { get => Get<int>(); set => Set(value); }
            public string Kontobezeichnung { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// KontoNr is an int next to the int KontoID, so the two are separate values, and the
            /// account's text is in Kontobezeichnung.
            /// </summary>
            public int KontoNr { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// Einnahmen has SteuerID while Ausgaben has none, so only Einnahmen rows can be tied
            /// to an Umsatzsteuer row by this value.
            /// </summary>
            public int SteuerID { get => Get<int>(); set => Set(value); }
            public decimal MwSt { get => Get<decimal>(); set => Set(value); }
            public decimal Brutto { get => Get<decimal>(); set => Set(value); }
            public decimal Netto { get => Get<decimal>(); set => Set(value); }
            public int MasterID { get => Get<int>(); set => Set(value); }
        }

        /// <summary>The table "Ausgaben".</summary>
        public class AusgabenDataTable : TypedTable<AusgabenRow>
        {
            public AusgabenDataTable() : base("Ausgaben") { }
            public AusgabenRow NewAusgabenRow() => NewTypedRow();
            public void AddAusgabenRow(AusgabenRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Ausgaben".</summary>
        public class AusgabenRow : TypedRow
        {
            internal AusgabenRow(DataRowBuilder builder) : base(builder) { }
            public int KontoID { get => Get<int>(); set => Set(value); }
            public string Kontobezeichnung { get => Get<string>(); set => Set(value); }
            public int KontoNr { get => Get<int>(); set => Set(value); }
            public decimal MwSt { get => Get<decimal>(); set => Set(value); }
            public decimal Brutto { get => Get<decimal>(); set => Set(value); }
            public decimal Netto { get => Get<decimal>(); set => Set(value); }
            public int MasterID { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// Unlike Einnahmen, Ausgaben rows also carry NettoSummeBetrag and SteuerBetrag, the
            /// same pair that the Umsatzsteuer table holds.
            /// </summary>
            public decimal NettoSummeBetrag { get => Get<decimal>(); set => Set(value); }
            public decimal SteuerBetrag { get => Get<decimal>(); set => Set(value); }
        }

        /// <summary>The table "Summen".</summary>
        public class SummenDataTable : TypedTable<SummenRow>
        {
            public SummenDataTable() : base("Summen") { }
            public SummenRow NewSummenRow() => NewTypedRow();
            public void AddSummenRow(SummenRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Summen".</summary>
        public class SummenRow : TypedRow
        {
            internal SummenRow(DataRowBuilder builder) : base(builder) { }
            public decimal SummeEinnahmenNetto { get => Get<decimal>(); set => Set(value); }
            public decimal SummeEinnahmenBrutto { get => Get<decimal>(); set => Set(value); }
            public decimal SummeAusgabenNetto { get => Get<decimal>(); set => Set(value); }
            public decimal SummeAusgabenBrutto { get => Get<decimal>(); set => Set(value); }
            public decimal UeberschussNetto { get => Get<decimal>(); set => Set(value); }
            /// <summary>
            /// The name describes a difference of two other columns, but the value is stored like
            /// the rest and nothing in the row computes it, so the filling code must set it to
            /// agree with SummeAusgabenBrutto and SummeAusgabenNetto.
            /// </summary>
            public decimal VorsteuerAusgabenBruttoMinusAusgabenNetto { get => Get<decimal>(); set => Set(value); }
            public decimal SteuerGesamt { get => Get<decimal>(); set => Set(value); }
            public decimal UmsaetzeGesamt { get => Get<decimal>(); set => Set(value); }
            public decimal UmsatzsteuerZahllast { get => Get<decimal>(); set => Set(value); }
            public int MasterID { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// The period bounds are text, printed as set, and are not parsed or compared here.
            /// </summary>
            public string ZeitraumVon { get => Get<string>(); set => Set(value); }
            public string ZeitraumBis { get => Get<string>(); set => Set(value); }
        }

        /// <summary>The table "Umsatzsteuer".</summary>
        public class UmsatzsteuerDataTable : TypedTable<UmsatzsteuerRow>
        {
            public UmsatzsteuerDataTable() : base("Umsatzsteuer") { }
            public UmsatzsteuerRow NewUmsatzsteuerRow() => NewTypedRow();
            public void AddUmsatzsteuerRow(UmsatzsteuerRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Umsatzsteuer".</summary>
        public class UmsatzsteuerRow : TypedRow
        {
            /// <summary>
            /// Like every row here, only the table can create it, since DataRowBuilder has no
            /// public constructor.
            /// </summary>
            internal UmsatzsteuerRow(DataRowBuilder builder) : base(builder) { }
            public int SteuerID { get => Get<int>(); set => Set(value); }
            public decimal NettoSummeBetrag { get => Get<decimal>(); set => Set(value); }
            /// <summary>
            /// Steuersatz is a decimal, so a rate keeps its exact decimal digits, and no tax is
            /// computed from it in this set.
            /// </summary>
            public decimal Steuersatz { get => Get<decimal>(); set => Set(value); }
            public int MasterID { get => Get<int>(); set => Set(value); }
            public decimal SteuerBetrag { get => Get<decimal>(); set => Set(value); }
        }
    }
}
