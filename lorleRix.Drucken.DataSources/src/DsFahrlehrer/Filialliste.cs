/*
 * Collects a branch list for printing as a DataSet with a Filiale table and a text table, both
 * added by the constructor. The Filiale property exposes the branch table for filling and reading,
 * and the text table is reached only through Tables. Each branch row carries up to three contacts
 * as flat numbered columns instead of a child table, so one row holds everything printed for a
 * branch.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.DsFahrlehrer
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Filialliste.
    /// </summary>
    public class Filialliste : DataSet
    {
        public Filialliste() : base("Filialliste")
        {
            Tables.Add(Filiale = new FilialeDataTable());
            Tables.Add(new TexteDataTable());
        }

        public FilialeDataTable Filiale { get; }

        /// <summary>The table "Filiale".</summary>
        public class FilialeDataTable : TypedTable<FilialeRow>
        {
            public FilialeDataTable() : base("Filiale") { }
            public FilialeRow NewFilialeRow() => NewTypedRow();
            public void AddFilialeRow(FilialeRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Filiale".</summary>
        public class FilialeRow : TypedRow
        {
            internal FilialeRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// FilialID is the only integer column; FilialNr is kept as text beside it, so a number
            /// with leading zeros or letters stays exactly as given.
            /// </summary>
            public int FilialID { get => Get<int>(); set => Set(value); }
            public string FilialNr { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Straße { get => Get<string>(); set => Set(value); }
            public string PLZ { get => Get<string>(); set => Set(value); }
            public string Ort { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// The three contact slots are independent columns and nothing here ties them together,
            /// so slot 2 may be set while slot 1 is empty, and a fourth contact has no column to go
            /// into.
            /// </summary>
            public string KontaktArt1 { get => Get<string>(); set => Set(value); }
            public string KontaktWert1 { get => Get<string>(); set => Set(value); }
            public string KontaktBemerkung1 { get => Get<string>(); set => Set(value); }
            public string KontaktArt2 { get => Get<string>(); set => Set(value); }
            public string KontaktWert2 { get => Get<string>(); set => Set(value); }
            public string KontaktBemerkung2 { get => Get<string>(); set => Set(value); }
            public string KontaktArt3 { get => Get<string>(); set => Set(value); }
            public string KontaktWert3 { get => Get<string>(); set => Set(value); }
            public string KontaktBemerkung3 { get => Get<string>(); set => Set(value); }
            public string Bemerkung { get => Get<string>(); set => Set(value); }
        }
    }
}
