/*
 * Supplies the data for a seminar contract printout as a DataSet with a Schueler table, a
 * Fahrschule table and a text table, all created by the constructor. Filling code adds rows
 * through the New and Add methods of each table. Both row types carry a ParentID column, but the
 * set declares no relation on it, so any pairing by that value happens outside these classes.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.DsSeminar
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.SeminarVertrag.
    /// </summary>
    public class DsSeminarVertrag : DataSet
    {
        public DsSeminarVertrag() : base("DsSeminarVertrag")
        {
            Tables.Add(Schueler = new SchuelerDataTable());
            Tables.Add(Fahrschule = new FahrschuleDataTable());
            Tables.Add(new TexteDataTable());
        }

        public SchuelerDataTable Schueler { get; }
        public FahrschuleDataTable Fahrschule { get; }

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
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public string Vorname { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Strasse { get => Get<string>(); set => Set(value); }
            public string PlzOrt { get => Get<string>(); set => Set(value); }
            public string FahrerlaubnisKlasse { get => Get<string>(); set => Set(value); }
            public string LetztesTeilnahmedatum { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Erlaubnisvorhanden and BisherigeTeilnahme are the only boolean columns;
            /// LetztesTeilnahmedatum is text and is not tied to BisherigeTeilnahme, so it can hold
            /// a value even when that flag is false.
            /// </summary>
            public bool Erlaubnisvorhanden { get => Get<bool>(); set => Set(value); }
            public bool BisherigeTeilnahme { get => Get<bool>(); set => Set(value); }
            public string Telefon { get => Get<string>(); set => Set(value); }
            public string GebDatum { get => Get<string>(); set => Set(value); }
            public int ParentID { get => Get<int>(); set => Set(value); }
            public string Teilnahmegrund { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Both fee columns are text, so the amounts print exactly as formatted at fill time
            /// and the set cannot add them up.
            /// </summary>
            public string ASFKursGebuehr { get => Get<string>(); set => Set(value); }
            public string FESKursgebuehr { get => Get<string>(); set => Set(value); }
        }

        /// <summary>The table "Fahrschule".</summary>
        public class FahrschuleDataTable : TypedTable<FahrschuleRow>
        {
            public FahrschuleDataTable() : base("Fahrschule") { }
            public FahrschuleRow NewFahrschuleRow() => NewTypedRow();
            public void AddFahrschuleRow(FahrschuleRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Fahrschule".</summary>
        public class FahrschuleRow : TypedRow
        {
            internal FahrschuleRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// This Fahrschule is a column of the row; the DataSet property with the same name
            /// returns the whole table.
            /// </summary>
            public string Fahrschule { get => Get<string>(); set => Set(value); }
            public string Strasse { get => Get<string>(); set => Set(value); }
            public string PLZOrt { get => Get<string>(); set => Set(value); }
            public int ParentID { get => Get<int>(); set => Set(value); }
        }
    }
}
