/*
 * Holds the data for a theory lesson printout as a DataSet with an Unterricht table, a Schueler
 * table and a text table, created by the constructor. Pupil rows point to their lesson through
 * UnterrichtID, with no declared relation. The Schueler table is the only one in these sets with a
 * constraint: the pair of UnterrichtID and SchuelerID must be unique, so AddSchuelerRow throws
 * when a row repeats such a pair.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.DsTheorie
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.TheorieHelper.
    /// </summary>
    public class DsTheorie : DataSet
    {
        public DsTheorie() : base("DsTheorie")
        {
            Tables.Add(Unterricht = new UnterrichtDataTable());
            Tables.Add(Schueler = new SchuelerDataTable());
            Tables.Add(new TexteDataTable());
        }

        public UnterrichtDataTable Unterricht { get; }
        public SchuelerDataTable Schueler { get; }

        /// <summary>The table "Unterricht".</summary>
        public class UnterrichtDataTable : TypedTable<UnterrichtRow>
        {
            public UnterrichtDataTable() : base("Unterricht") { }
            public UnterrichtRow NewUnterrichtRow() => NewTypedRow();
            public void AddUnterrichtRow(UnterrichtRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Unterricht".</summary>
        public class UnterrichtRow : TypedRow
        {
            internal UnterrichtRow(DataRowBuilder builder) : base(builder) { }
            public int UnterrichtID { get => Get<int>(); set => Set(value); }
            public string Datum { get => Get<string>(); set => Set(value); }
            public string Anfangszeit { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Dauer is an integer, while Datum and Anfangszeit are text; no end time is stored, so
            /// any end time has to be worked out from the start and the duration.
            /// </summary>
            public int Dauer { get => Get<int>(); set => Set(value); }
            public string Thema { get => Get<string>(); set => Set(value); }
            public string FilialNummer { get => Get<string>(); set => Set(value); }
            public string Fahrlehrer { get => Get<string>(); set => Set(value); }
            public string Klasse { get => Get<string>(); set => Set(value); }
        }

        /// <summary>The table "Schueler".</summary>
        public class SchuelerDataTable : TypedTable<SchuelerRow>
        {
            /// <summary>
            /// The base constructor must already have created the UnterrichtID and SchuelerID
            /// columns, because the constraint looks them up by name right after it returns.
            /// </summary>
            public SchuelerDataTable() : base("Schueler")
            {
                // A pupil is listed once per lesson: TheorieHelper skips the duplicate on this constraint.
                Constraints.Add(new UniqueConstraint(new[] { Columns["UnterrichtID"], Columns["SchuelerID"] }));
            }

            public SchuelerRow NewSchuelerRow() => NewTypedRow();
            /// <summary>
            /// Rows.Add checks the unique pair while the DataSet enforces constraints, which is the
            /// default. With a row for UnterrichtID 7 and SchuelerID 3 present, adding another 7/3
            /// row throws a ConstraintException, while 8/3 or 7/4 is accepted.
            /// </summary>
            public void AddSchuelerRow(SchuelerRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Schueler".</summary>
        public class SchuelerRow : TypedRow
        {
            internal SchuelerRow(DataRowBuilder builder) : base(builder) { }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public string Vorname { get => Get<string>(); set => Set(value); }
            public string Nachname { get => Get<string>(); set => Set(value); }
            public string Fahrlehrer { get => Get<string>(); set => Set(value); }
            public int UnterrichtID { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// Nummer is an integer and Teilnahmeeinheiten is text; Nachname_Vorname holds a
            /// combined name that is filled separately from Nachname and Vorname, so nothing keeps
            /// it in step with them.
            /// </summary>
            public int Nummer { get => Get<int>(); set => Set(value); }
            public string Teilnahmeeinheiten { get => Get<string>(); set => Set(value); }
            public string Nachname_Vorname { get => Get<string>(); set => Set(value); }
        }
    }
}
