/*
 * Holds student master data for a printed data sheet. The constructor builds a DataSet named
 * FahrschuelerDatenblatt with a Schueler table and a texts table. Filling code gets a row from
 * Schueler.NewSchuelerRow, sets the column properties and hands the row back to AddSchuelerRow.
 * Every column except SchuelerID is text, so dates, phone numbers and postcode with town are
 * formatted before they are stored.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.Fahrschueler
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.FahrschuelerDatenblatt.
    /// </summary>
    public class FahrschuelerDatenblatt : DataSet
    {
        public FahrschuelerDatenblatt() : base("FahrschuelerDatenblatt")
        {
            // Assigning inside the Add call keeps the get-only Schueler property and the
            // registered table the same object. Tables.Add throws if a table of the same name is
            // already in the set, so the two tables need distinct names.
            Tables.Add(Schueler = new SchuelerDataTable());
            Tables.Add(new TexteDataTable());
        }

        public SchuelerDataTable Schueler { get; }

        /// <summary>The table "Schueler".</summary>
        public class SchuelerDataTable : TypedTable<SchuelerRow>
        {
            public SchuelerDataTable() : base("Schueler") { }
            public SchuelerRow NewSchuelerRow() => NewTypedRow();
            /// <summary>
            /// Rows.Add throws for a row that belongs to another table or is already in this one,
            /// so each row from NewSchuelerRow is added exactly once.
            /// </summary>
            public void AddSchuelerRow(SchuelerRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Schueler".</summary>
        public class SchuelerRow : TypedRow
        {
            /// <summary>
            /// The constructor is internal and takes a DataRowBuilder, so code outside this
            /// assembly cannot create a row directly and has to get one from the table through
            /// NewSchuelerRow.
            /// </summary>
            internal SchuelerRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Anmeldedatum, Geburtsdatum and SVADatum are string columns: the caller stores each
            /// date as finished display text, and no date formatting happens in this data set.
            /// </summary>
            public string Anmeldedatum { get => Get<string>(); set => Set(value); }
            public string Anrede { get => Get<string>(); set => Set(value); }
            public string Arbeitgeber { get => Get<string>(); set => Set(value); }
            public string AusbildungsStatus { get => Get<string>(); set => Set(value); }
            public string Beruf { get => Get<string>(); set => Set(value); }
            public string Familienstand { get => Get<string>(); set => Set(value); }
            public string Filiale { get => Get<string>(); set => Set(value); }
            public string Geburtsdatum { get => Get<string>(); set => Set(value); }
            public string Geburtsname { get => Get<string>(); set => Set(value); }
            public string Geburtsort { get => Get<string>(); set => Set(value); }
            public string Klasse { get => Get<string>(); set => Set(value); }
            public string Koerperbehinderung { get => Get<string>(); set => Set(value); }
            public string MobilKontakt { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string PlzOrt { get => Get<string>(); set => Set(value); }
            public string SchuelerCode { get => Get<string>(); set => Set(value); }
            public string SchuelerNr { get => Get<string>(); set => Set(value); }
            public string Sehhilfen { get => Get<string>(); set => Set(value); }
            public string Stammfahrlehrer { get => Get<string>(); set => Set(value); }
            public string Staatsangehoerigkeit { get => Get<string>(); set => Set(value); }
            public string Strasse { get => Get<string>(); set => Set(value); }
            public string SVADatum { get => Get<string>(); set => Set(value); }
            public string SVAListenNr { get => Get<string>(); set => Set(value); }
            public string TelefonKontakt { get => Get<string>(); set => Set(value); }
            public string Vorname { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// SchuelerID is the only integer column of the row; every other column takes text.
            /// </summary>
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public string Bemerkung { get => Get<string>(); set => Set(value); }
            public string EMailKontakt { get => Get<string>(); set => Set(value); }
        }
    }
}
