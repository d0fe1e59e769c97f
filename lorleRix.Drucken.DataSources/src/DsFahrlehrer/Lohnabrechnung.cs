/*
 * Holds one payroll printout as a DataSet of three tables: the payroll lines, the Fahrlehrer rows
 * they belong to, and texts. The constructor builds all three so the set is ready to fill, and
 * typed properties expose the first two. Both row types carry FahrlehrerID, but no relation is
 * declared, so whoever reads the set must match a payroll row to its Fahrlehrer row by that value.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.DsFahrlehrer
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Lohnabrechnung.
    /// </summary>
    public class Lohnabrechnung : DataSet
    {
        public Lohnabrechnung() : base("Lohnabrechnung")
        {
            // The DataSet and this table both carry the name Lohnabrechnung; that is allowed
            // because the DataSet name and table names are separate.
            Tables.Add(_Lohnabrechnung = new LohnabrechnungDataTable());
            Tables.Add(Fahrlehrer = new FahrlehrerDataTable());
            Tables.Add(new TexteDataTable());
        }

        /// <summary>
        /// The leading underscore is needed because C# forbids a member with the same name as its
        /// enclosing type, and this class is also called Lohnabrechnung; the table itself keeps the
        /// name Lohnabrechnung.
        /// </summary>
        public LohnabrechnungDataTable _Lohnabrechnung { get; }
        public FahrlehrerDataTable Fahrlehrer { get; }

        /// <summary>The table "Lohnabrechnung".</summary>
        public class LohnabrechnungDataTable : TypedTable<LohnabrechnungRow>
        {
            public LohnabrechnungDataTable() : base("Lohnabrechnung") { }
            public LohnabrechnungRow NewLohnabrechnungRow() => NewTypedRow();
            public void AddLohnabrechnungRow(LohnabrechnungRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Lohnabrechnung".</summary>
        public class LohnabrechnungRow : TypedRow
        {
            internal LohnabrechnungRow(DataRowBuilder builder) : base(builder) { }
            public int LohnListeID { get => Get<int>(); set => Set(value); }
            public System.DateTime LohnListeDatum { get => Get<System.DateTime>(); set => Set(value); }
            public int FahrlehrerID { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// Day counts such as Feiertage, Krankentage and the leave columns are double, so
            /// fractions of a day can be held, while the amounts from Bruttolohn to Summe are
            /// decimal, which avoids binary rounding when they are added.
            /// </summary>
            public double Feiertage { get => Get<double>(); set => Set(value); }
            public double Krankentage { get => Get<double>(); set => Set(value); }
            public double ResturlaubVorjahr { get => Get<double>(); set => Set(value); }
            public double Resturlaub { get => Get<double>(); set => Set(value); }
            public decimal Bruttolohn { get => Get<decimal>(); set => Set(value); }
            public decimal Fahrstunden { get => Get<decimal>(); set => Set(value); }
            public decimal Pruefungsfahrten { get => Get<decimal>(); set => Set(value); }
            public decimal SonstigeStunden { get => Get<decimal>(); set => Set(value); }
            public decimal ThUnterricht { get => Get<decimal>(); set => Set(value); }
            /// <summary>
            /// Grundlohn also exists on FahrlehrerRow; the two columns are separate and nothing
            /// here keeps them equal.
            /// </summary>
            public decimal Grundlohn { get => Get<decimal>(); set => Set(value); }
            public decimal Summe { get => Get<decimal>(); set => Set(value); }
            public double Urlaubstage { get => Get<double>(); set => Set(value); }
            public double Jahresurlaub { get => Get<double>(); set => Set(value); }
            public double UrlaubBisAbrMonat { get => Get<double>(); set => Set(value); }
            public double UrlaubImAbrMonat { get => Get<double>(); set => Set(value); }
        }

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
            public int FahrlehrerID { get => Get<int>(); set => Set(value); }
            public string Vorname { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public int AnzahlDerKinder { get => Get<int>(); set => Set(value); }
            public string Konfession { get => Get<string>(); set => Set(value); }
            public string Finanzamt { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Lohnsteuerklasse is an integer, unlike the other personal details in this row, which
            /// are stored as text.
            /// </summary>
            public int Lohnsteuerklasse { get => Get<int>(); set => Set(value); }
            public string Krankenkasse { get => Get<string>(); set => Set(value); }
            public string Krankenkassenanschrift { get => Get<string>(); set => Set(value); }
            public string Familienstand { get => Get<string>(); set => Set(value); }
            public decimal Grundlohn { get => Get<decimal>(); set => Set(value); }
        }
    }
}
