/*
 * Holds one Fahrlehrer table with a driving instructor's personal, tax, bank and licence data,
 * plus a texts table without a property. A detached row is created with NewFahrlehrerRow, its
 * typed properties are set, and it is added with AddFahrlehrerRow. Only FahrlehrerID is numeric,
 * and every other column is a string.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.DsFahrlehrer
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Datenblatt.
    /// </summary>
    public class DSDatenblatt : DataSet
    {
        /// <summary>
        /// The Fahrlehrer table is added first and the texts table second, so they sit at indexes 0
        /// and 1 in Tables.
        /// </summary>
        public DSDatenblatt() : base("DSDatenblatt")
        {
            Tables.Add(Fahrlehrer = new FahrlehrerDataTable());
            Tables.Add(new TexteDataTable());
        }

        public FahrlehrerDataTable Fahrlehrer { get; }

        /// <summary>The table "Fahrlehrer".</summary>
        public class FahrlehrerDataTable : TypedTable<FahrlehrerRow>
        {
            public FahrlehrerDataTable() : base("Fahrlehrer") { }
            /// <summary>
            /// The returned row is not part of the table until AddFahrlehrerRow is called with it,
            /// and adding the same row twice throws.
            /// </summary>
            public FahrlehrerRow NewFahrlehrerRow() => NewTypedRow();
            public void AddFahrlehrerRow(FahrlehrerRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Fahrlehrer".</summary>
        public class FahrlehrerRow : TypedRow
        {
            /// <summary>
            /// The internal constructor leaves the table as the only source of rows for code
            /// outside this assembly.
            /// </summary>
            internal FahrlehrerRow(DataRowBuilder builder) : base(builder) { }
            public int FahrlehrerID { get => Get<int>(); set => Set(value); }
            public string Vorname { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Code { get => Get<string>(); set => Set(value); }
            public string Anrede { get => Get<string>(); set => Set(value); }
            public string Strasse { get => Get<string>(); set => Set(value); }
            public string PLZ { get => Get<string>(); set => Set(value); }
            public string Ort { get => Get<string>(); set => Set(value); }
            public string Geburtsdatum { get => Get<string>(); set => Set(value); }
            public string Staatsangehoerigkeit { get => Get<string>(); set => Set(value); }
            public string Konfession { get => Get<string>(); set => Set(value); }
            public string Familienstand { get => Get<string>(); set => Set(value); }
            public string Lohnsteuerklasse { get => Get<string>(); set => Set(value); }
            public string Krankenkasse { get => Get<string>(); set => Set(value); }
            public string FahrlehrerscheinNr { get => Get<string>(); set => Set(value); }
            public string AusstellendeBehoerdev { get => Get<string>(); set => Set(value); }
            public string AusstellungsDatum { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// SozialversicherungsNr, BLZ and KontoNr are strings, so leading zeros and separators
            /// are kept as they were set.
            /// </summary>
            public string SozialversicherungsNr { get => Get<string>(); set => Set(value); }
            public string Bankname { get => Get<string>(); set => Set(value); }
            public string BLZ { get => Get<string>(); set => Set(value); }
            public string KontoNr { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Grundlohn and Jahresurlaub are strings as well, so amounts and day counts arrive
            /// already formatted for print.
            /// </summary>
            public string Grundlohn { get => Get<string>(); set => Set(value); }
            public string Jahresurlaub { get => Get<string>(); set => Set(value); }
            public string EMail { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Klassenzuordnungen is a single string, so several classes must be joined into one
            /// text before Set.
            /// </summary>
            public string Klassenzuordnungen { get => Get<string>(); set => Set(value); }
        }
    }
}
