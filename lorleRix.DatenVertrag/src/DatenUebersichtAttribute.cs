/*
 * Marks a property with an index; Equals compares only the runtime type, so the index never
 * affects equality.
 */
using System;

namespace lorleRix.DatenVertrag
{
    public class DatenUebersichtAttribute : Attribute
    {
        public int index { get; set; }

        public override bool Equals(object obj)
        {
            return obj != null && obj.GetType() == this.GetType();
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
