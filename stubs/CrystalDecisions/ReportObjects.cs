// Stand-in for Crystal Reports (a report renderer that can't be had here): the objects of a report or section.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// The text objects of a report or of one of its sections, found by name.
    /// </summary>
    public class ReportObjects : IEnumerable
    {
        private readonly List<TextObject> objekte = new List<TextObject>();

        /// <summary>
        /// The object of that name, or null when the report has none.
        /// </summary>
        public TextObject this[string name] => objekte.FirstOrDefault(o => o.Name == name);

        public int Count => objekte.Count;

        internal void Add(TextObject objekt) => objekte.Add(objekt);

        public IEnumerator GetEnumerator() => objekte.GetEnumerator();
    }
}
