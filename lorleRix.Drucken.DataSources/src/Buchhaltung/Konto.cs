using System.Data;

namespace lorleRix.Drucken.DataSources.Buchhaltung
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Kontendefinition.
    /// </summary>
    public class Konto : DataSet
    {
        public Konto() : base("Konto")
        {
            Tables.Add(_Konto = new KontoDataTable());
            Tables.Add(new TexteDataTable());
        }

        public KontoDataTable _Konto { get; }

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
            public string KontoArt { get => Get<string>(); set => Set(value); }
            public int KontoID { get => Get<int>(); set => Set(value); }
            public string KontoNr { get => Get<string>(); set => Set(value); }
            public string MwSt { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
        }
    }
}
