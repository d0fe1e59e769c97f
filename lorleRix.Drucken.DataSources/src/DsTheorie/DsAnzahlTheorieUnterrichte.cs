using System.Data;

namespace lorleRix.Drucken.DataSources.DsTheorie
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.AnzahlTheorieUnterrichte.
    /// </summary>
    public class DsAnzahlTheorieUnterrichte : DataSet
    {
        public DsAnzahlTheorieUnterrichte() : base("DsAnzahlTheorieUnterrichte")
        {
            Tables.Add(Schueler = new SchuelerDataTable());
            Tables.Add(new TexteDataTable());
        }

        public SchuelerDataTable Schueler { get; }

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
            internal SchuelerRow(DataRowBuilder builder) : base(builder) { }
            public string Name_Vorname { get => Get<string>(); set => Set(value); }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public int AnzahlUnterrichte { get => Get<int>(); set => Set(value); }
            public string Schuelernummer { get => Get<string>(); set => Set(value); }
            public int Erweiterungsunterricht { get => Get<int>(); set => Set(value); }
            public int TexteParentID { get => Get<int>(); set => Set(value); }
        }
    }
}
