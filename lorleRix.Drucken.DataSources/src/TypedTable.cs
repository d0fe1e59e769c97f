using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace lorleRix.Drucken.DataSources
{
    /// <summary>
    /// Base of the typed tables of the printing data sets: a DataTable whose rows can be enumerated
    /// as TRow. Made with a table name, its columns are the public properties of the row type (in
    /// their order, typed as declared); otherwise the derived table adds its own columns.
    /// </summary>
    public abstract class TypedTable<TRow> : DataTable, IEnumerable<TRow> where TRow : TypedRow
    {
        protected TypedTable()
        {
        }

        protected TypedTable(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        protected TypedTable(string tableName) : base(tableName)
        {
            var spalten = typeof(TRow)
                .GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .OrderBy(p => p.MetadataToken);
            foreach (PropertyInfo spalte in spalten)
            {
                Columns.Add(spalte.Name, spalte.PropertyType);
            }
        }

        public int Count => Rows.Count;

        public TRow this[int index] => (TRow)Rows[index];

        protected TRow NewTypedRow() => (TRow)NewRow();

        /// <summary>
        /// Adds a row with the given values in column order.
        /// </summary>
        protected TRow AddTypedRow(params object[] werte)
        {
            TRow row = NewTypedRow();
            row.ItemArray = werte;
            Rows.Add(row);
            return row;
        }

        protected override Type GetRowType() => typeof(TRow);

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            // The rows' constructors are internal, as in generated data sets.
            var flags = BindingFlags.NonPublic | BindingFlags.Instance;
            return (TRow)Activator.CreateInstance(typeof(TRow), flags, null, new object[] { builder }, null);
        }

        public IEnumerator<TRow> GetEnumerator() => Rows.Cast<TRow>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
