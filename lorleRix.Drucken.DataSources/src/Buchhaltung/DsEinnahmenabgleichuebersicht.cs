/*
 * Builds the data set for the summary of open amounts: a Parent table with SummeOffeneGelder per
 * ParentID, a Fahrlehrer table with OffeneGelder per person, a Konto table with EndSaldo, and a
 * text table. Fahrlehrer and Konto rows point to their Parent row only through an equal ParentID,
 * since the constructor adds no relations. The rows only store values, and nothing here adds the
 * OffeneGelder amounts up into SummeOffeneGelder, so the filling code must keep the totals
 * consistent.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.Buchhaltung
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Einnahmenabgleichuebersicht.
    /// </summary>
    public class DsEinnahmenabgleichuebersicht : DataSet
    {
        public DsEinnahmenabgleichuebersicht() : base("DsEinnahmenabgleichuebersicht")
        {
            // Tables are added in this order, which is also their index order in Tables, with the
            // text table last.
            Tables.Add(Parent = new ParentDataTable());
            Tables.Add(Fahrlehrer = new FahrlehrerDataTable());
            Tables.Add(Konto = new KontoDataTable());
            Tables.Add(new TexteDataTable());
        }

        public ParentDataTable Parent { get; }
        public FahrlehrerDataTable Fahrlehrer { get; }
        public KontoDataTable Konto { get; }

        /// <summary>The table "Parent".</summary>
        public class ParentDataTable : TypedTable<ParentRow>
        {
            public ParentDataTable() : base("Parent") { }
            public ParentRow NewParentRow() => NewTypedRow();
            public void AddParentRow(ParentRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Parent".</summary>
        public class ParentRow : TypedRow
        {
            internal ParentRow(DataRowBuilder builder) : base(builder) { }
            public decimal SummeOffeneGelder { get => Get<decimal>(); set => Set(value); }
            public int ParentID { get => Get<int>(); set => Set(value); }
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
            public string FahrlehrerCode { get => Get<string>(); set => Set(value); }
            public string Name_Vorname { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Links this row to the Parent row with the same ParentID; nothing here checks that
            /// such a row exists.
            /// </summary>
            public int ParentID { get => Get<int>(); set => Set(value); }
            public decimal OffeneGelder { get => Get<decimal>(); set => Set(value); }
        }

        /// <summary>The table "Konto".</summary>
        public class KontoDataTable : TypedTable<KontoRow>
        {
            public KontoDataTable() : base("Konto") { }
            public KontoRow NewKontoRow() => NewTypedRow();
            public void AddKontoRow(KontoRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Konto".</summary>
        public class KontoRow : TypedRow
        {
            internal KontoRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Inside the row, Konto is this text column, not the data set's Konto table property,
            /// and the numeric value is kept separately in KontoID.
            /// </summary>
            public string Konto { get => Get<string>(); set => Set(value); }
            public int KontoID { get => Get<int>(); set => Set(value); }
            public int ParentID { get => Get<int>(); set => Set(value); }
            public decimal EndSaldo { get => Get<decimal>(); set => Set(value); }
        }
    }
}
