/*
 * Collects data for a printout about pupils in three tables. The Schueler table is wide and holds
 * personal data together with the state of theory and practical training. There is also a
 * Fehlermeldung table and a texts table. Rows are created with NewSchuelerRow or
 * NewFehlermeldungRow, their typed properties are set, and they are added with the matching Add
 * method. Schueler and Fehlermeldung rows both carry an int ParentID, which is the only column the
 * two tables share. No relation is declared between them, so pairing messages with pupils rests on
 * the values written.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.DsAusbildung
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Ausbildung.
    /// </summary>
    public class DsAusbildung : DataSet
    {
        /// <summary>
        /// Tables holds Schueler, Fehlermeldung and the texts table in that order, and the
        /// properties hold the same instances that were added.
        /// </summary>
        public DsAusbildung() : base("DsAusbildung")
        {
            Tables.Add(Schueler = new SchuelerDataTable());
            Tables.Add(Fehlermeldung = new FehlermeldungDataTable());
            // The texts table is kept only in Tables, not in a property.
            Tables.Add(new TexteDataTable());
        }

        public SchuelerDataTable Schueler { get; }
        public FehlermeldungDataTable Fehlermeldung { get; }

        /// <summary>The table "Schueler".</summary>
        public class SchuelerDataTable : TypedTable<SchuelerRow>
        {
            public SchuelerDataTable() : base("Schueler") { }
            /// <summary>
            /// The new row stays detached until AddSchuelerRow is called with it on this same
            /// table.
            /// </summary>
            public SchuelerRow NewSchuelerRow() => NewTypedRow();
            public void AddSchuelerRow(SchuelerRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Schueler".</summary>
        public class SchuelerRow : TypedRow
        {
            /// <summary>
            /// Because the constructor is internal, the table's row factory is the only way for
            /// code outside the assembly to get a row.
            /// </summary>
            internal SchuelerRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Columns take their type from the properties: IDs are int, names, texts and dates are
            /// string, and the Ja/Nein flags are single char values.
            /// </summary>
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public string Vorname { get => Get<string>(); set => Set(value); }
            public string Nachname { get => Get<string>(); set => Set(value); }
            public string Strasse { get => Get<string>(); set => Set(value); }
            public string Ort { get => Get<string>(); set => Set(value); }
            public string PLZ { get => Get<string>(); set => Set(value); }
            public string BeantragteKlassen { get => Get<string>(); set => Set(value); }
            public string Geburtsdatum { get => Get<string>(); set => Set(value); }
            public string Geburtsort { get => Get<string>(); set => Set(value); }
            public string Staatsangehoerigkeit { get => Get<string>(); set => Set(value); }
            public string TelefonMobil { get => Get<string>(); set => Set(value); }
            public string Telefon { get => Get<string>(); set => Set(value); }
            public string EMail { get => Get<string>(); set => Set(value); }
            public string Anrede { get => Get<string>(); set => Set(value); }
            public string Ausbildungsstatus { get => Get<string>(); set => Set(value); }
            public int ParentID { get => Get<int>(); set => Set(value); }
            public string VorbesitzKlassen { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// TK1, TK2, PK1 and PK2 each have a Ja column and a Nein column here, plus a string
            /// date column further down. One completion state is therefore spread over three
            /// columns.
            /// </summary>
            public char TK1AbgeschlossenJa { get => Get<char>(); set => Set(value); }
            public char TK1AbgeschlossenNein { get => Get<char>(); set => Set(value); }
            public char TK2AbgeschlossenJa { get => Get<char>(); set => Set(value); }
            public char TK2AbgeschlossenNein { get => Get<char>(); set => Set(value); }
            public char PK1AbgeschlossenJa { get => Get<char>(); set => Set(value); }
            public char PK1AbgeschlossenNein { get => Get<char>(); set => Set(value); }
            public char PK2AbgeschlossenJa { get => Get<char>(); set => Set(value); }
            public char PK2AbgeschlossenNein { get => Get<char>(); set => Set(value); }
            /// <summary>
            /// The TE, PG and PE columns come in numbered sets 1 and 2, like the TK and PK flags,
            /// and the row has no place for a third set without new columns.
            /// </summary>
            public string TGDoppelstunden { get => Get<string>(); set => Set(value); }
            public string TEKlasse1 { get => Get<string>(); set => Set(value); }
            public string TEDoppelstunden1 { get => Get<string>(); set => Set(value); }
            public string TEKlasse2 { get => Get<string>(); set => Set(value); }
            public string TEDoppelstunden2 { get => Get<string>(); set => Set(value); }
            public string TK1AbgeschlossenDatum { get => Get<string>(); set => Set(value); }
            public string TK2AbgeschlossenDatum { get => Get<string>(); set => Set(value); }
            public string PGKlasse1 { get => Get<string>(); set => Set(value); }
            public string PEKlasse1 { get => Get<string>(); set => Set(value); }
            public string PELandstrasse1 { get => Get<string>(); set => Set(value); }
            public string PEAutobahn1 { get => Get<string>(); set => Set(value); }
            public string PENacht1 { get => Get<string>(); set => Set(value); }
            public string PGKlasse2 { get => Get<string>(); set => Set(value); }
            public string PEKlasse2 { get => Get<string>(); set => Set(value); }
            public string PELandstrasse2 { get => Get<string>(); set => Set(value); }
            public string PEAutobahn2 { get => Get<string>(); set => Set(value); }
            public string PENacht2 { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// The PK Unterweisung flags use the same Ja/Nein char pattern as the Abgeschlossen
            /// flags.
            /// </summary>
            public char PK1UnterweisungJa { get => Get<char>(); set => Set(value); }
            public char PK1UnterweisungNein { get => Get<char>(); set => Set(value); }
            public char PK2UnterweisungJa { get => Get<char>(); set => Set(value); }
            public char PK2UnterweisungNein { get => Get<char>(); set => Set(value); }
            public string PK1AbgeschlossenDatum { get => Get<string>(); set => Set(value); }
            public string PK2AbgeschlossenDatum { get => Get<string>(); set => Set(value); }
        }

        /// <summary>The table "Fehlermeldung".</summary>
        public class FehlermeldungDataTable : TypedTable<FehlermeldungRow>
        {
            public FehlermeldungDataTable() : base("Fehlermeldung") { }
            /// <summary>
            /// Creates a detached message row, which joins the table only when it is passed to
            /// AddFehlermeldungRow on this table.
            /// </summary>
            public FehlermeldungRow NewFehlermeldungRow() => NewTypedRow();
            public void AddFehlermeldungRow(FehlermeldungRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Fehlermeldung".</summary>
        public class FehlermeldungRow : TypedRow
        {
            internal FehlermeldungRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// ParentID has the same name and type as the ParentID column in SchuelerRow, and
            /// matching values are the only tie between a message and a pupil.
            /// </summary>
            public int ParentID { get => Get<int>(); set => Set(value); }
            public string Meldung { get => Get<string>(); set => Set(value); }
            public string Betroffen { get => Get<string>(); set => Set(value); }
        }
    }
}
