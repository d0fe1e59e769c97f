/*
 * Holds the data for printing a payment reminder: one reminder table with amounts, address, header
 * and footer text, plus a text table. Amounts are stored as strings, so they are printed in
 * whatever format the filling code chose.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.Mahnung
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.MahnungHelper.
    /// </summary>
    public class Mahnung : DataSet
    {
        public Mahnung() : base("Mahnung")
        {
            // The table and the DataSet share the name Mahnung, which DataSet allows. The property
            // is called _Mahnung because C# forbids a member with the same name as its enclosing
            // type.
            Tables.Add(_Mahnung = new MahnungDataTable());
            Tables.Add(new TexteDataTable());
        }

        public MahnungDataTable _Mahnung { get; }

        /// <summary>The table "Mahnung".</summary>
        public class MahnungDataTable : TypedTable<MahnungRow>
        {
            public MahnungDataTable() : base("Mahnung") { }
            public MahnungRow NewMahnungRow() => NewTypedRow();
            /// <summary>
            /// Rows.Add accepts only a row made by this table's NewMahnungRow that has not been
            /// added yet.
            /// </summary>
            public void AddMahnungRow(MahnungRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Mahnung".</summary>
        public class MahnungRow : TypedRow
        {
            internal MahnungRow(DataRowBuilder builder) : base(builder) { }
            public int MahnungID { get => Get<int>(); set => Set(value); }
            public string Datum { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Betrag, Zuschlag and Betrag_insgesamt are separate strings. The total is not
            /// computed here, and no arithmetic can be done on these values without parsing them
            /// first.
            /// </summary>
            public string Betrag { get => Get<string>(); set => Set(value); }
            public string Zuschlag { get => Get<string>(); set => Set(value); }
            public string Betrag_insgesamt { get => Get<string>(); set => Set(value); }
            public string Anrede { get => Get<string>(); set => Set(value); }
            public string Vorname_Name { get => Get<string>(); set => Set(value); }
            public string Straße { get => Get<string>(); set => Set(value); }
            public string PLZ_Ort { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Kopf { get => Get<string>(); set => Set(value); }
            public string Fuß { get => Get<string>(); set => Set(value); }
            public int ParentID { get => Get<int>(); set => Set(value); }
        }
    }
}
