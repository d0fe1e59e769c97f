/*
 * Builds the data set that the printing code reads: Schueler rows carry per-person Forderungen,
 * Zahlungen and Saldo, Einzelauflistung rows the single entries, Gesamt the overall sum, and a
 * text table comes last. Filling code takes a detached row from a table's New method, sets its
 * typed properties and attaches it with the matching Add method; until then the row is not in the
 * table's Rows. The constructor defines no relations or keys, so an Einzelauflistung row belongs
 * to a Schueler row only through an equal SchuelerID.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.Buchhaltung
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.AlleineOffenePostenliste.
    /// </summary>
    public class DSAlleineOffenePostenliste : DataSet
    {
        /// <summary>
        /// The name passed to the base becomes DataSetName. Each table is created, stored in its
        /// get-only property and added in one expression, so the property and the Tables entry are
        /// always the same object.
        /// </summary>
        public DSAlleineOffenePostenliste() : base("DSAlleineOffenePostenliste")
        {
            Tables.Add(Schueler = new SchuelerDataTable());
            Tables.Add(Einzelauflistung = new EinzelauflistungDataTable());
            Tables.Add(Gesamt = new GesamtDataTable());
            // The text table gets no property and is reachable only through Tables; adding a
            // second table whose name is already present would throw.
            Tables.Add(new TexteDataTable());
        }

        public SchuelerDataTable Schueler { get; }
        public EinzelauflistungDataTable Einzelauflistung { get; }
        public GesamtDataTable Gesamt { get; }

        /// <summary>The table "Schueler".</summary>
        public class SchuelerDataTable : TypedTable<SchuelerRow>
        {
            public SchuelerDataTable() : base("Schueler") { }
            /// <summary>
            /// Returns a row that has this table's columns but is not yet in Rows; call
            /// AddSchuelerRow after setting its values.
            /// </summary>
            public SchuelerRow NewSchuelerRow() => NewTypedRow();
            /// <summary>
            /// Rows.Add throws if the row already belongs to this or another table, so each new row
            /// is added exactly once.
            /// </summary>
            public void AddSchuelerRow(SchuelerRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Schueler".</summary>
        public class SchuelerRow : TypedRow
        {
            /// <summary>
            /// The constructor is internal and takes a DataRowBuilder, which only the DataTable
            /// machinery creates, so rows come from NewSchuelerRow and never from new.
            /// </summary>
            internal SchuelerRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Each property hands its value to the base class's Get and Set without naming a
            /// column, so the base class decides which column is read or written.
            /// </summary>
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Vorname { get => Get<string>(); set => Set(value); }
            public string Schuelercode { get => Get<string>(); set => Set(value); }
            public int ParentID { get => Get<int>(); set => Set(value); }
            public decimal Forderungen { get => Get<decimal>(); set => Set(value); }
            public decimal Zahlungen { get => Get<decimal>(); set => Set(value); }
            public decimal Saldo { get => Get<decimal>(); set => Set(value); }
            public string ErsterBuchstabeCode { get => Get<string>(); set => Set(value); }
        }

        /// <summary>The table "Einzelauflistung".</summary>
        public class EinzelauflistungDataTable : TypedTable<EinzelauflistungRow>
        {
            public EinzelauflistungDataTable() : base("Einzelauflistung") { }
            public EinzelauflistungRow NewEinzelauflistungRow() => NewTypedRow();
            public void AddEinzelauflistungRow(EinzelauflistungRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Einzelauflistung".</summary>
        public class EinzelauflistungRow : TypedRow
        {
            internal EinzelauflistungRow(DataRowBuilder builder) : base(builder) { }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public string Datum { get => Get<string>(); set => Set(value); }
            public decimal Forderungen { get => Get<decimal>(); set => Set(value); }
            public decimal Zahlungen { get => Get<decimal>(); set => Set(value); }
            public decimal Saldo { get => Get<decimal>(); set => Set(value); }
            public bool ErsteRechnung { get => Get<bool>(); set => Set(value); }
        }

        /// <summary>The table "Gesamt".</summary>
        public class GesamtDataTable : TypedTable<GesamtRow>
        {
            public GesamtDataTable() : base("Gesamt") { }
            public GesamtRow NewGesamtRow() => NewTypedRow();
            public void AddGesamtRow(GesamtRow row) => Rows.Add(row);
            /// <summary>
            /// Unlike the void overload above, this one takes the amount itself instead of a
            /// prepared row and returns the row it produced.
            /// </summary>
            public GesamtRow AddGesamtRow(decimal gesamt) => AddTypedRow(gesamt);
        }

        /// <summary>A row of the table "Gesamt".</summary>
        public class GesamtRow : TypedRow
        {
            internal GesamtRow(DataRowBuilder builder) : base(builder) { }
            public decimal Gesamt { get => Get<decimal>(); set => Set(value); }
        }
    }
}
