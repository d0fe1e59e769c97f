/*
 * Holds a document printout. Dokument rows carry the parts of a document, Adressat rows carry the
 * recipients and point back by DokumentID, and a Texte table has no property. Both typed tables
 * are filled through NewXRow, then the property setters, then AddXRow. No DataRelation ties
 * Adressat to Dokument, so the link exists only as equal DokumentID values.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.Textverarbeitung
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Textverarbeitung.
    /// </summary>
    public class DsTextverarbeitung : DataSet
    {
        /// <summary>
        /// The order of the Tables.Add calls fixes each table's index in Tables. The Texte table is
        /// reachable only through that collection, since no property keeps it.
        /// </summary>
        public DsTextverarbeitung() : base("DsTextverarbeitung")
        {
            Tables.Add(Dokument = new DokumentDataTable());
            Tables.Add(Adressat = new AdressatDataTable());
            Tables.Add(new TexteDataTable());
        }

        public DokumentDataTable Dokument { get; }
        public AdressatDataTable Adressat { get; }

        /// <summary>The table "Dokument".</summary>
        public class DokumentDataTable : TypedTable<DokumentRow>
        {
            public DokumentDataTable() : base("Dokument") { }
            public DokumentRow NewDokumentRow() => NewTypedRow();
            public void AddDokumentRow(DokumentRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Dokument".</summary>
        public class DokumentRow : TypedRow
        {
            internal DokumentRow(DataRowBuilder builder) : base(builder) { }
            public string Betreffzeile { get => Get<string>(); set => Set(value); }
            public int Briefart { get => Get<int>(); set => Set(value); }
            public string Datum { get => Get<string>(); set => Set(value); }
            public int DokumentID { get => Get<int>(); set => Set(value); }
            public string DokumentName { get => Get<string>(); set => Set(value); }
            public string Fusszeile { get => Get<string>(); set => Set(value); }
            public string Gruss { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// ParentID sits on both Dokument and Adressat rows as a plain int beside DokumentID.
            /// No relation in this set uses it.
            /// </summary>
            public int ParentID { get => Get<int>(); set => Set(value); }
            public bool Seitennummerierung { get => Get<bool>(); set => Set(value); }
            /// <summary>
            /// Betreffzeile, Text, Gruss and Fusszeile are separate string columns, so each part of
            /// the document is set on its own. Briefart is an int whose values this set does not
            /// define.
            /// </summary>
            public string Text { get => Get<string>(); set => Set(value); }
        }

        /// <summary>The table "Adressat".</summary>
        public class AdressatDataTable : TypedTable<AdressatRow>
        {
            public AdressatDataTable() : base("Adressat") { }
            public AdressatRow NewAdressatRow() => NewTypedRow();
            public void AddAdressatRow(AdressatRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Adressat".</summary>
        public class AdressatRow : TypedRow
        {
            internal AdressatRow(DataRowBuilder builder) : base(builder) { }
            public string Adressart { get => Get<string>(); set => Set(value); }
            public int AdressatID { get => Get<int>(); set => Set(value); }
            public string Anrede { get => Get<string>(); set => Set(value); }
            public string Anzeigename { get => Get<string>(); set => Set(value); }
            public string Bemerkung1 { get => Get<string>(); set => Set(value); }
            public string Bemerkung2 { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// DokumentID ties the recipient to a Dokument row by value. Several Adressat rows may
            /// share one DokumentID, because no key or constraint here prevents it.
            /// </summary>
            public int DokumentID { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// FahrlehrerID and SchuelerID are both plain ints on the same row, and the set does
            /// not enforce which one is used.
            /// </summary>
            public int FahrlehrerID { get => Get<int>(); set => Set(value); }
            public string Firma { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Vorname { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// The address is split into Strasse and PLZOrt, with Versandadresse as a separate
            /// string. No column in this set is built from the others.
            /// </summary>
            public string PLZOrt { get => Get<string>(); set => Set(value); }
            public int ParentID { get => Get<int>(); set => Set(value); }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public string Strasse { get => Get<string>(); set => Set(value); }
            public string Telefon1 { get => Get<string>(); set => Set(value); }
            public string Telefon2 { get => Get<string>(); set => Set(value); }
            public string Versandadresse { get => Get<string>(); set => Set(value); }
        }
    }
}
