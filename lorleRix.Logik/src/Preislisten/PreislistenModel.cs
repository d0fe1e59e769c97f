using System.Collections.Generic;
using lorleRix.DatenVertrag;

namespace lorleRix.Logik.Preislisten
{
    /// <summary>
    /// A price list together with the students assigned to it, as SchuelerUebersicht returns it.
    /// </summary>
    public class PreislistenModel
    {
        public Preisliste preisliste { get; set; }

        public List<DatenVertrag.Schueler> schueler { get; set; }
    }
}
