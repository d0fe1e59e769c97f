/*
 * Holds a schedule printout. Termine rows carry int keys into eight lookup tables: Fahrlehrer,
 * Fahrzeug, Filiale, Klasse, Leistung, Schueler, Seminar and Thema. Fahrlehrer rows also carry a
 * ZeitraumVon and ZeitraumBis pair. Every table is filled the same way: NewXRow, then the property
 * setters, then AddXRow. Since no DataRelation is defined, a Termine row whose key has no matching
 * lookup row stays in Termine without any error.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.Terminplanung
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Terminplanung.
    /// </summary>
    public class DsTerminplanung : DataSet
    {
        /// <summary>
        /// The order of these Add calls gives each of the nine tables its index in Tables. Each
        /// name must stay distinct, or Tables.Add throws DuplicateNameException.
        /// </summary>
        public DsTerminplanung() : base("DsTerminplanung")
        {
            Tables.Add(Fahrlehrer = new FahrlehrerDataTable());
            Tables.Add(Termine = new TermineDataTable());
            Tables.Add(Schueler = new SchuelerDataTable());
            Tables.Add(Klasse = new KlasseDataTable());
            Tables.Add(Fahrzeug = new FahrzeugDataTable());
            Tables.Add(Leistung = new LeistungDataTable());
            Tables.Add(Seminar = new SeminarDataTable());
            Tables.Add(Filiale = new FilialeDataTable());
            Tables.Add(Thema = new ThemaDataTable());
        }

        public FahrlehrerDataTable Fahrlehrer { get; }
        public TermineDataTable Termine { get; }
        public SchuelerDataTable Schueler { get; }
        public KlasseDataTable Klasse { get; }
        public FahrzeugDataTable Fahrzeug { get; }
        public LeistungDataTable Leistung { get; }
        public SeminarDataTable Seminar { get; }
        public FilialeDataTable Filiale { get; }
        public ThemaDataTable Thema { get; }

        /// <summary>The table "Fahrlehrer".</summary>
        public class FahrlehrerDataTable : TypedTable<FahrlehrerRow>
        {
            public FahrlehrerDataTable() : base("Fahrlehrer") { }
            public FahrlehrerRow NewFahrlehrerRow() => NewTypedRow();
            public void AddFahrlehrerRow(FahrlehrerRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Fahrlehrer".</summary>
        public class FahrlehrerRow : TypedRow
        {
            internal FahrlehrerRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Matched by value against TermineRow.FahrlehrerID.
            /// </summary>
            public int FahrlehrerID { get => Get<int>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string LCode { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// The period bounds sit on every Fahrlehrer row rather than in a table of their own,
            /// so the set can hold a different period per row. They are strings, and nothing here
            /// checks them against Termine dates.
            /// </summary>
            public string ZeitraumVon { get => Get<string>(); set => Set(value); }
            public string ZeitraumBis { get => Get<string>(); set => Set(value); }
        }

        /// <summary>The table "Termine".</summary>
        public class TermineDataTable : TypedTable<TermineRow>
        {
            public TermineDataTable() : base("Termine") { }
            public TermineRow NewTermineRow() => NewTypedRow();
            /// <summary>
            /// Rows.Add throws for a row already in Termine or made by another table, so each
            /// TermineRow from NewTermineRow is added once.
            /// </summary>
            public void AddTermineRow(TermineRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Termine".</summary>
        public class TermineRow : TypedRow
        {
            /// <summary>
            /// The internal constructor taking a DataRowBuilder stops code outside this assembly
            /// from creating rows with new.
            /// </summary>
            internal TermineRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Datum, ZeitVon and ZeitBis are strings, so any sorting or comparing of them on this
            /// table is textual, not by time.
            /// </summary>
            public string Datum { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Dirty and Geloescht are plain flags stored in the row. Nothing in this set filters
            /// on them, so rows with Geloescht set stay in Termine unless the filling code leaves
            /// them out.
            /// </summary>
            public bool Dirty { get => Get<bool>(); set => Set(value); }
            /// <summary>
            /// Each int key in this row points by value into one lookup table: FahrlehrerID to
            /// Fahrlehrer, FahrzeugID to Fahrzeug, FilialeID to Filiale, KlasseID to Klasse,
            /// LeistungID to Leistung, SchuelerID to Schueler, SeminarID to Seminar, and ThemaID to
            /// Thema.
            /// </summary>
            public int FahrlehrerID { get => Get<int>(); set => Set(value); }
            public int FahrzeugID { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// Filiale rows name this key FilialID, so a lookup must pair these two differently
            /// named properties.
            /// </summary>
            public int FilialeID { get => Get<int>(); set => Set(value); }
            public bool Geloescht { get => Get<bool>(); set => Set(value); }
            public bool Ist_Fahrschule { get => Get<bool>(); set => Set(value); }
            public int KlasseID { get => Get<int>(); set => Set(value); }
            public int LeistungID { get => Get<int>(); set => Set(value); }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public int SeminarID { get => Get<int>(); set => Set(value); }
            public string TerminDetails { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// This is a single char, not a bool like Dirty and Geloescht, so it can hold more than
            /// two states.
            /// </summary>
            public char TerminErledigt { get => Get<char>(); set => Set(value); }
            /// <summary>
            /// TerminID is the row's own key, separate from the lookup keys in this row.
            /// </summary>
            public int TerminID { get => Get<int>(); set => Set(value); }
            public string TerminTitel { get => Get<string>(); set => Set(value); }
            public int ThemaID { get => Get<int>(); set => Set(value); }
            public string ZeitBis { get => Get<string>(); set => Set(value); }
            public string ZeitVon { get => Get<string>(); set => Set(value); }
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
            /// <summary>
            /// Matched by value against TermineRow.SchuelerID.
            /// </summary>
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public string SCode { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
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
            public int KlasseID { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// Klasse, Fahrzeug, Leistung and Seminar rows all use Bezeichnung for their label,
            /// while Filiale uses Name and Thema uses Themaname.
            /// </summary>
            public string Bezeichnung { get => Get<string>(); set => Set(value); }
        }

        /// <summary>The table "Fahrzeug".</summary>
        public class FahrzeugDataTable : TypedTable<FahrzeugRow>
        {
            public FahrzeugDataTable() : base("Fahrzeug") { }
            public FahrzeugRow NewFahrzeugRow() => NewTypedRow();
            public void AddFahrzeugRow(FahrzeugRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Fahrzeug".</summary>
        public class FahrzeugRow : TypedRow
        {
            internal FahrzeugRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Matched by value against TermineRow.FahrzeugID.
            /// </summary>
            public int FahrzeugID { get => Get<int>(); set => Set(value); }
            public string Bezeichnung { get => Get<string>(); set => Set(value); }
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
            public string Bezeichnung { get => Get<string>(); set => Set(value); }
        }

        /// <summary>The table "Seminar".</summary>
        public class SeminarDataTable : TypedTable<SeminarRow>
        {
            public SeminarDataTable() : base("Seminar") { }
            public SeminarRow NewSeminarRow() => NewTypedRow();
            public void AddSeminarRow(SeminarRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Seminar".</summary>
        public class SeminarRow : TypedRow
        {
            internal SeminarRow(DataRowBuilder builder) : base(builder) { }
            public int SeminarID { get => Get<int>(); set => Set(value); }
            public string Bezeichnung { get => Get<string>(); set => Set(value); }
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
            /// The key is FilialID here but FilialeID in Termine.
            /// </summary>
            public int FilialID { get => Get<int>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
        }

        /// <summary>The table "Thema".</summary>
        public class ThemaDataTable : TypedTable<ThemaRow>
        {
            public ThemaDataTable() : base("Thema") { }
            public ThemaRow NewThemaRow() => NewTypedRow();
            public void AddThemaRow(ThemaRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Thema".</summary>
        public class ThemaRow : TypedRow
        {
            internal ThemaRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Matched by value against TermineRow.ThemaID. Themaname holds the text for that key.
            /// </summary>
            public int ThemaID { get => Get<int>(); set => Set(value); }
            public string Themaname { get => Get<string>(); set => Set(value); }
        }
    }
}
