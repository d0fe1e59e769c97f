/*
 * Builds the data set that a student-list report reads: four typed tables whose columns come from
 * their row classes' public properties in declaration order, plus the letterhead table Texte. Each
 * typed table creates rows through its NewXRow method and adds them with AddXRow. The row
 * properties read and write the column of their own name. The dataset's name and the table names
 * are passed as literal strings to the bases.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.Statistik
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Schuelerliste.
    /// </summary>
    public class Schuelerliste : DataSet
    {
        public Schuelerliste() : base("Schuelerliste")
        {
            Tables.Add(Zeitraum = new ZeitraumDataTable());
            Tables.Add(Filiale = new FilialeDataTable());
            Tables.Add(Klasse = new KlasseDataTable());
            Tables.Add(Schueler = new SchuelerDataTable());
            // Texte has no typed property, so code that needs it looks it up by its name, "Texte",
            // in Tables.
            Tables.Add(new TexteDataTable());
        }

        /// <summary>
        /// These get-only properties are set only in the constructor, so each one always refers to
        /// the same table that Tables holds.
        /// </summary>
        public ZeitraumDataTable Zeitraum { get; }
        public FilialeDataTable Filiale { get; }
        public KlasseDataTable Klasse { get; }
        public SchuelerDataTable Schueler { get; }

        /// <summary>The table "Zeitraum".</summary>
        public class ZeitraumDataTable : TypedTable<ZeitraumRow>
        {
            /// <summary>
            /// The base constructor adds the string columns ZeitraumVon and ZeitraumBis, taken from
            /// ZeitraumRow's properties in the order they are declared.
            /// </summary>
            public ZeitraumDataTable() : base("Zeitraum") { }
            /// <summary>
            /// The new row is detached, so it is not counted or enumerated until AddZeitraumRow
            /// adds it to Rows.
            /// </summary>
            public ZeitraumRow NewZeitraumRow() => NewTypedRow();
            public void AddZeitraumRow(ZeitraumRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Zeitraum".</summary>
        public class ZeitraumRow : TypedRow
        {
            /// <summary>
            /// TypedTable.NewRowFromBuilder finds this internal constructor by reflection, so it
            /// must keep this single DataRowBuilder parameter.
            /// </summary>
            internal ZeitraumRow(DataRowBuilder builder) : base(builder) { }
            public string ZeitraumVon { get => Get<string>(); set => Set(value); }
            public string ZeitraumBis { get => Get<string>(); set => Set(value); }
        }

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
            /// A row whose FilialID has not been set reads 0 rather than throwing, because Get
            /// turns DBNull into default(int).
            /// </summary>
            public int FilialID { get => Get<int>(); set => Set(value); }
            public string FilialName { get => Get<string>(); set => Set(value); }
            public string FilialNr { get => Get<string>(); set => Set(value); }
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
            public string KlassenBezeichnung { get => Get<string>(); set => Set(value); }
            public int KlassenID { get => Get<int>(); set => Set(value); }
        }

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
            public string Anmeldedatum { get => Get<string>(); set => Set(value); }
            public string Anrede { get => Get<string>(); set => Set(value); }
            public string BeantragteKlasse { get => Get<string>(); set => Set(value); }
            public int BeantragteKlasseID { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// This column is typed string, while FilialeRow.FilialID is an int, so values copied
            /// between the two tables need converting.
            /// </summary>
            public string FilialID { get => Get<string>(); set => Set(value); }
            public string FilialName { get => Get<string>(); set => Set(value); }
            public string Kontakt { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string PlzOrt { get => Get<string>(); set => Set(value); }
            public string SchuelerCode { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// As with every int property here, an unset SchuelerID reads 0, which cannot be told
            /// apart from a stored 0.
            /// </summary>
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public string SchuelerNr { get => Get<string>(); set => Set(value); }
            public string Strasse { get => Get<string>(); set => Set(value); }
            public string Vorname { get => Get<string>(); set => Set(value); }
        }
    }
}
