/*
 * Gathers vehicle usage data for one printout in a DataSet made of a Fahrzeug table and a text
 * table, both created by the constructor so a new instance is ready to fill. Filling code gets a
 * row from NewFahrzeugRow, sets its properties and attaches it with AddFahrzeugRow. Only the
 * Fahrzeug table has a typed property; the text table is reached through Tables.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.DsFahrlehrer
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Fahrzeugauslastung.
    /// </summary>
    public class DSFahrzeugauslastung : DataSet
    {
        public DSFahrzeugauslastung() : base("DSFahrzeugauslastung")
        {
            // The assignment inside Tables.Add stores the table in the get-only property and
            // registers it in one step; the property has no setter, so this constructor is the
            // only place it is set.
            Tables.Add(Fahrzeug = new FahrzeugDataTable());
            Tables.Add(new TexteDataTable());
        }

        public FahrzeugDataTable Fahrzeug { get; }

        /// <summary>The table "Fahrzeug".</summary>
        public class FahrzeugDataTable : TypedTable<FahrzeugRow>
        {
            public FahrzeugDataTable() : base("Fahrzeug") { }
            public FahrzeugRow NewFahrzeugRow() => NewTypedRow();
            /// <summary>
            /// Rows.Add throws if the row already belongs to this or another table, so each row is
            /// added exactly once.
            /// </summary>
            public void AddFahrzeugRow(FahrzeugRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Fahrzeug".</summary>
        public class FahrzeugRow : TypedRow
        {
            internal FahrzeugRow(DataRowBuilder builder) : base(builder) { }
            public int FahrzeugID { get => Get<int>(); set => Set(value); }
            public string Typ { get => Get<string>(); set => Set(value); }
            public string Nr { get => Get<string>(); set => Set(value); }
            public string Bezeichnung { get => Get<string>(); set => Set(value); }
            public string Hersteller { get => Get<string>(); set => Set(value); }
            public string Kennzeichen { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Von, Bis and VonBis are text rather than dates, so the printout shows them exactly
            /// as the filling code formatted them.
            /// </summary>
            public string Von { get => Get<string>(); set => Set(value); }
            public string Bis { get => Get<string>(); set => Set(value); }
            public string Auslastung { get => Get<string>(); set => Set(value); }
            public string KlassenID { get => Get<string>(); set => Set(value); }
            public string VonBis { get => Get<string>(); set => Set(value); }
        }
    }
}
