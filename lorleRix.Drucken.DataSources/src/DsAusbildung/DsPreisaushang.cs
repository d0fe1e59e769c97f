/*
 * Holds the price data for a printed price notice in seven tables. These cover price lists, prices
 * per service and class, services, classes, and multi-class seminar and Mofa entries. Two more
 * tables lay out the notice as class header columns and price rows. The base tables are linked
 * only by matching int IDs such as LeistungID, KlasseID and PreislisteID, and the two layout
 * tables share SetID and PreislisteID. The constructor declares no DataRelation, so these links
 * exist only in the values written. Every table is filled by calling New...Row, setting the
 * properties, and then calling Add...Row on the same table.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.DsAusbildung
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Preisaushang.
    /// </summary>
    public class DsPreisaushang : DataSet
    {
        /// <summary>
        /// Unlike the other sets, no texts table is added here, so Tables holds exactly these seven
        /// tables in this order, from Preisliste at 0 to PreisaushangZeilen at 6.
        /// </summary>
        public DsPreisaushang() : base("DsPreisaushang")
        {
            // Each property is assigned inside Add, so it points to the very table held in the
            // collection.
            Tables.Add(Preisliste = new PreislisteDataTable());
            Tables.Add(PreisLeistung = new PreisLeistungDataTable());
            Tables.Add(Leistung = new LeistungDataTable());
            Tables.Add(Klasse = new KlasseDataTable());
            Tables.Add(MehrfachklassenSeminareMofa = new MehrfachklassenSeminareMofaDataTable());
            Tables.Add(PreisaushangKlassenSpalten = new PreisaushangKlassenSpaltenDataTable());
            Tables.Add(PreisaushangZeilen = new PreisaushangZeilenDataTable());
        }

        public PreislisteDataTable Preisliste { get; }
        public PreisLeistungDataTable PreisLeistung { get; }
        public LeistungDataTable Leistung { get; }
        public KlasseDataTable Klasse { get; }
        public MehrfachklassenSeminareMofaDataTable MehrfachklassenSeminareMofa { get; }
        public PreisaushangKlassenSpaltenDataTable PreisaushangKlassenSpalten { get; }
        public PreisaushangZeilenDataTable PreisaushangZeilen { get; }

        /// <summary>The table "Preisliste".</summary>
        public class PreislisteDataTable : TypedTable<PreislisteRow>
        {
            public PreislisteDataTable() : base("Preisliste") { }
            public PreislisteRow NewPreislisteRow() => NewTypedRow();
            /// <summary>
            /// The row passed in must come from NewPreislisteRow on this table, because Rows.Add
            /// throws for a row of another table or one that was already added.
            /// </summary>
            public void AddPreislisteRow(PreislisteRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Preisliste".</summary>
        public class PreislisteRow : TypedRow
        {
            internal PreislisteRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Both the ID and the number of a price list are int, and other tables in this set
            /// refer to a price list through int columns as well.
            /// </summary>
            public int PreisllisteID { get => Get<int>(); set => Set(value); }
            public int PreislisteNr { get => Get<int>(); set => Set(value); }
        }

        /// <summary>The table "PreisLeistung".</summary>
        public class PreisLeistungDataTable : TypedTable<PreisLeistungRow>
        {
            public PreisLeistungDataTable() : base("PreisLeistung") { }
            public PreisLeistungRow NewPreisLeistungRow() => NewTypedRow();
            public void AddPreisLeistungRow(PreisLeistungRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "PreisLeistung".</summary>
        public class PreisLeistungRow : TypedRow
        {
            internal PreisLeistungRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Each row gives one price for one combination of LeistungID, KlasseID and
            /// PreisListeID. This class declares no unique constraint over these columns, so a
            /// duplicate combination is not rejected here.
            /// </summary>
            public int PreisLeistungID { get => Get<int>(); set => Set(value); }
            public int LeistungID { get => Get<int>(); set => Set(value); }
            public int KlasseID { get => Get<int>(); set => Set(value); }
            public int PreisListeID { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// Decimal keeps prices exact in base ten, so a value such as 12.10 is stored as 12.10
            /// without binary rounding.
            /// </summary>
            public decimal Preis { get => Get<decimal>(); set => Set(value); }
        }

        /// <summary>The table "Leistung".</summary>
        public class LeistungDataTable : TypedTable<LeistungRow>
        {
            public LeistungDataTable() : base("Leistung") { }
            public LeistungRow NewLeistungRow() => NewTypedRow();
            public void AddLeistungRow(LeistungRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Leistung".</summary>
        public class LeistungRow : TypedRow
        {
            internal LeistungRow(DataRowBuilder builder) : base(builder) { }
            public int LeistungID { get => Get<int>(); set => Set(value); }
            public string LeistungName { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Standardleistung is an int rather than a bool, so its meaning lies in the numbers
            /// written to it.
            /// </summary>
            public int Standardleistung { get => Get<int>(); set => Set(value); }
        }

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
            /// <summary>
            /// KlasseID has the same name and type as the KlasseID columns in PreisLeistung and
            /// MehrfachklassenSeminareMofa, and matching values are the only tie between them.
            /// </summary>
            public int KlasseID { get => Get<int>(); set => Set(value); }
            public string Klassenbezeichnung { get => Get<string>(); set => Set(value); }
        }

        /// <summary>The table "MehrfachklassenSeminareMofa".</summary>
        public class MehrfachklassenSeminareMofaDataTable : TypedTable<MehrfachklassenSeminareMofaRow>
        {
            public MehrfachklassenSeminareMofaDataTable() : base("MehrfachklassenSeminareMofa") { }
            public MehrfachklassenSeminareMofaRow NewMehrfachklassenSeminareMofaRow() => NewTypedRow();
            public void AddMehrfachklassenSeminareMofaRow(MehrfachklassenSeminareMofaRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "MehrfachklassenSeminareMofa".</summary>
        public class MehrfachklassenSeminareMofaRow : TypedRow
        {
            internal MehrfachklassenSeminareMofaRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Each entry holds two decimal prices, Preis and PreisNachAnlage7aFeVB96, next to the
            /// class and price list IDs it belongs to.
            /// </summary>
            public string Bezeichnung { get => Get<string>(); set => Set(value); }
            public string Typ { get => Get<string>(); set => Set(value); }
            public int KlasseID { get => Get<int>(); set => Set(value); }
            public int PreislisteID { get => Get<int>(); set => Set(value); }
            public decimal Preis { get => Get<decimal>(); set => Set(value); }
            public decimal PreisNachAnlage7aFeVB96 { get => Get<decimal>(); set => Set(value); }
            /// <summary>
            /// Links is the only bool column in this set.
            /// </summary>
            public bool Links { get => Get<bool>(); set => Set(value); }
        }

        /// <summary>The table "PreisaushangKlassenSpalten".</summary>
        public class PreisaushangKlassenSpaltenDataTable : TypedTable<PreisaushangKlassenSpaltenRow>
        {
            public PreisaushangKlassenSpaltenDataTable() : base("PreisaushangKlassenSpalten") { }
            public PreisaushangKlassenSpaltenRow NewPreisaushangKlassenSpaltenRow() => NewTypedRow();
            public void AddPreisaushangKlassenSpaltenRow(PreisaushangKlassenSpaltenRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "PreisaushangKlassenSpalten".</summary>
        public class PreisaushangKlassenSpaltenRow : TypedRow
        {
            internal PreisaushangKlassenSpaltenRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// A row holds up to eight class headers in the fixed columns Klasse1 to Klasse8,
            /// alongside SetID and PreislisteID. A notice with more classes needs new columns here
            /// and in PreisaushangZeilenRow.
            /// </summary>
            public string Klasse1 { get => Get<string>(); set => Set(value); }
            public int SetID { get => Get<int>(); set => Set(value); }
            public int PreislisteID { get => Get<int>(); set => Set(value); }
            public string Klasse2 { get => Get<string>(); set => Set(value); }
            public string Klasse3 { get => Get<string>(); set => Set(value); }
            public string Klasse4 { get => Get<string>(); set => Set(value); }
            public string Klasse5 { get => Get<string>(); set => Set(value); }
            public string Klasse6 { get => Get<string>(); set => Set(value); }
            public string Klasse7 { get => Get<string>(); set => Set(value); }
            public string Klasse8 { get => Get<string>(); set => Set(value); }
        }

        /// <summary>The table "PreisaushangZeilen".</summary>
        public class PreisaushangZeilenDataTable : TypedTable<PreisaushangZeilenRow>
        {
            public PreisaushangZeilenDataTable() : base("PreisaushangZeilen") { }
            public PreisaushangZeilenRow NewPreisaushangZeilenRow() => NewTypedRow();
            public void AddPreisaushangZeilenRow(PreisaushangZeilenRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "PreisaushangZeilen".</summary>
        public class PreisaushangZeilenRow : TypedRow
        {
            internal PreisaushangZeilenRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// The eight price columns mirror Klasse1 to Klasse8 of PreisaushangKlassenSpaltenRow
            /// by number. Both rows carry SetID and PreislisteID, and these are the only values
            /// that can join them.
            /// </summary>
            public decimal Klasse1Preis { get => Get<decimal>(); set => Set(value); }
            public int SetID { get => Get<int>(); set => Set(value); }
            public int PreislisteID { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// ZeilenNr is a plain int column, and DataTable keeps rows in the order they were
            /// added. Any ordering by ZeilenNr therefore has to be done by whoever reads the table.
            /// </summary>
            public int ZeilenNr { get => Get<int>(); set => Set(value); }
            public decimal Klasse2Preis { get => Get<decimal>(); set => Set(value); }
            public decimal Klasse3Preis { get => Get<decimal>(); set => Set(value); }
            public decimal Klasse4Preis { get => Get<decimal>(); set => Set(value); }
            public decimal Klasse5Preis { get => Get<decimal>(); set => Set(value); }
            public decimal Klasse6Preis { get => Get<decimal>(); set => Set(value); }
            public decimal Klasse7Preis { get => Get<decimal>(); set => Set(value); }
            public decimal Klasse8Preis { get => Get<decimal>(); set => Set(value); }
        }
    }
}
