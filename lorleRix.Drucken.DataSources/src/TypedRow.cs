using System;
using System.Data;
using System.Runtime.CompilerServices;

namespace lorleRix.Drucken.DataSources
{
    /// <summary>
    /// Base of the typed rows: each property reads and writes the column of its own name. An empty
    /// (DBNull) value reads as the default of the property's type; null is written as DBNull.
    /// </summary>
    public abstract class TypedRow : DataRow
    {
        protected TypedRow(DataRowBuilder builder) : base(builder)
        {
        }

        protected T Get<T>([CallerMemberName] string spalte = null)
        {
            object wert = this[spalte];
            return wert is DBNull ? default(T) : (T)wert;
        }

        protected void Set(object wert, [CallerMemberName] string spalte = null)
        {
            this[spalte] = wert ?? DBNull.Value;
        }
    }
}
