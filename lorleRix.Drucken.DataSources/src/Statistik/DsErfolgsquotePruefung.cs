/*
 * Carries exam results for printing. Each Pruefung row holds passed, failed and total counts plus
 * a quote for one KlasseID and LehrerID. Fahrlehrer rows give a teacher's name and own quote for a
 * LehrerID, Klasse rows name a KlasseID, and Zeitraum holds the period. Rows go in through
 * NewXRow, then the property setters, then AddXRow. The set defines no DataRelation, so the IDs in
 * Pruefung match the other tables only by equal values.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.Statistik
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.PruefungserfolgeQuotenAbsolut.
    /// </summary>
    public class DsErfolgsquotePruefung : DataSet
    {
        /// <summary>
        /// The order of these calls fixes each table's index in Tables. The names must stay
        /// distinct, because a second table with the same name makes Tables.Add throw.
        /// </summary>
        public DsErfolgsquotePruefung() : base("DsErfolgsquotePruefung")
        {
            Tables.Add(Klasse = new KlasseDataTable());
            Tables.Add(Fahrlehrer = new FahrlehrerDataTable());
            Tables.Add(Pruefung = new PruefungDataTable());
            Tables.Add(Zeitraum = new ZeitraumDataTable());
        }

        public KlasseDataTable Klasse { get; }
        public FahrlehrerDataTable Fahrlehrer { get; }
        public PruefungDataTable Pruefung { get; }
        public ZeitraumDataTable Zeitraum { get; }

        /// <summary>The table "Klasse".</summary>
        public class KlasseDataTable : TypedTable<KlasseRow>
        {
            public KlasseDataTable() : base("Klasse") { }
            public KlasseRow NewKlasseRow() => NewTypedRow();
            public void AddKlasseRow(KlasseRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Klasse".</summary>
        public class KlasseRow : TypedRow
        {
            internal KlasseRow(DataRowBuilder builder) : base(builder) { }
            public int KlasseID { get => Get<int>(); set => Set(value); }
            public string Klassenbezeichnung { get => Get<string>(); set => Set(value); }
        }

        /// <summary>The table "Fahrlehrer".</summary>
        public class FahrlehrerDataTable : TypedTable<FahrlehrerRow>
        {
            public FahrlehrerDataTable() : base("Fahrlehrer") { }
            public FahrlehrerRow NewFahrlehrerRow() => NewTypedRow();
            /// <summary>
            /// A row added here must come from NewFahrlehrerRow of this same table. Rows.Add throws
            /// for a row owned by another table or added twice.
            /// </summary>
            public void AddFahrlehrerRow(FahrlehrerRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Fahrlehrer".</summary>
        public class FahrlehrerRow : TypedRow
        {
            internal FahrlehrerRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Matched by value against Pruefung.LehrerID.
            /// </summary>
            public int LehrerID { get => Get<int>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Quotes are stored as double, while the counts in Pruefung are int.
            /// </summary>
            public double QuoteLehrer { get => Get<double>(); set => Set(value); }
        }

        /// <summary>The table "Pruefung".</summary>
        public class PruefungDataTable : TypedTable<PruefungRow>
        {
            public PruefungDataTable() : base("Pruefung") { }
            public PruefungRow NewPruefungRow() => NewTypedRow();
            public void AddPruefungRow(PruefungRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Pruefung".</summary>
        public class PruefungRow : TypedRow
        {
            internal PruefungRow(DataRowBuilder builder) : base(builder) { }
            public int KlasseID { get => Get<int>(); set => Set(value); }
            public int LehrerID { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// Bestanden, NichtBestanden, Anzahl and Quote are four separate columns. Nothing in
            /// this row computes one from the others, so whatever fills the row has to set each
            /// one.
            /// </summary>
            public int Bestanden { get => Get<int>(); set => Set(value); }
            public int NichtBestanden { get => Get<int>(); set => Set(value); }
            public int Anzahl { get => Get<int>(); set => Set(value); }
            public double Quote { get => Get<double>(); set => Set(value); }
        }

        /// <summary>The table "Zeitraum".</summary>
        public class ZeitraumDataTable : TypedTable<ZeitraumRow>
        {
            public ZeitraumDataTable() : base("Zeitraum") { }
            public ZeitraumRow NewZeitraumRow() => NewTypedRow();
            public void AddZeitraumRow(ZeitraumRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Zeitraum".</summary>
        public class ZeitraumRow : TypedRow
        {
            internal ZeitraumRow(DataRowBuilder builder) : base(builder) { }
            public string ZeitraumVon { get => Get<string>(); set => Set(value); }
            public string ZeitraumBis { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Stored as a string beside the two period bounds in the same row.
            /// </summary>
            public string Praktisch { get => Get<string>(); set => Set(value); }
        }
    }
}
