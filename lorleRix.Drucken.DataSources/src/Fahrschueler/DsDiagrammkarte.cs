/*
 * Holds the data for printing a student's diagram card. One table holds the student's personal
 * data, licence classes and exam dates, and a practice-topic table holds one row per topic and
 * result. Both tables carry SchuelerID, and topic rows are tied to a student only by equal values,
 * because no DataRelation is declared. There is no text table, so Tables holds only these two.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.Fahrschueler
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Diagrammkarte.
    /// </summary>
    public class DsDiagrammkarte : DataSet
    {
        public DsDiagrammkarte() : base("DsDiagrammkarte")
        {
            // The order of the Tables.Add calls sets the table index: Schueler is Tables[0] and
            // UebungsThema is Tables[1].
            Tables.Add(Schueler = new SchuelerDataTable());
            Tables.Add(UebungsThema = new UebungsThemaDataTable());
        }

        public SchuelerDataTable Schueler { get; }
        public UebungsThemaDataTable UebungsThema { get; }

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
            public string BeantragteKlasse { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// This date and the other dates below, such as SVAAntragsDatum, are strings, so they
            /// are printed exactly as the filling code formatted them.
            /// </summary>
            public string Geburtsdatum { get => Get<string>(); set => Set(value); }
            public string Mobiltelefon { get => Get<string>(); set => Set(value); }
            public string Telefon { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public int ParentID { get => Get<int>(); set => Set(value); }
            public string Strasse { get => Get<string>(); set => Set(value); }
            public string PlzOrt { get => Get<string>(); set => Set(value); }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public int KlasseID { get => Get<int>(); set => Set(value); }
            public string Sehhilfe { get => Get<string>(); set => Set(value); }
            public string TheoriepruefungBestanden { get => Get<string>(); set => Set(value); }
            public string Vorname { get => Get<string>(); set => Set(value); }
            public string SVAAntragsDatum { get => Get<string>(); set => Set(value); }
            public string SVAListenNr { get => Get<string>(); set => Set(value); }
            public string SVAZurueckDatum { get => Get<string>(); set => Set(value); }
            public string AusbildungsbeginnPraktisch { get => Get<string>(); set => Set(value); }
            public string PraktischePruefungsDates { get => Get<string>(); set => Set(value); }
        }

        /// <summary>The table "UebungsThema".</summary>
        public class UebungsThemaDataTable : TypedTable<UebungsThemaRow>
        {
            public UebungsThemaDataTable() : base("UebungsThema") { }
            public UebungsThemaRow NewUebungsThemaRow() => NewTypedRow();
            /// <summary>
            /// Add only rows made by this table's NewUebungsThemaRow. Rows.Add throws for a row
            /// that belongs to another table or has already been added.
            /// </summary>
            public void AddUebungsThemaRow(UebungsThemaRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "UebungsThema".</summary>
        public class UebungsThemaRow : TypedRow
        {
            /// <summary>
            /// The constructor is internal, so topic rows come only from NewUebungsThemaRow and
            /// become part of the table only after AddUebungsThemaRow.
            /// </summary>
            internal UebungsThemaRow(DataRowBuilder builder) : base(builder) { }
            public string Bezeichnung { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Ergebnis is a single char, not a number or a flag, so the filling code decides how a
            /// result is encoded.
            /// </summary>
            public char Ergebnis { get => Get<char>(); set => Set(value); }
            public int LeistungsStufeID { get => Get<int>(); set => Set(value); }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public int UbuengsThemaID { get => Get<int>(); set => Set(value); }
        }
    }
}
