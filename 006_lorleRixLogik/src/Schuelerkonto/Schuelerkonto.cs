using System.Collections.Generic;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;

namespace lorleRix.Logik.Schuelerkonto
{
    /// <summary>
    /// A student's account: the training guideline that applies to the student.
    /// </summary>
    public class Schuelerkonto : LogikBase
    {
        public Schuelerkonto(string benutzername) : base(benutzername) { }

        /// <summary>
        /// The guideline for the student's kind of application and the given class: one that
        /// extends a class the student already holds comes first, else one for no held class;
        /// null if the school has none.
        /// </summary>
        public Ausbildungsrichtlinie GetAusbildungsrichtlinie(FahrschulContext context, DatenVertrag.Schueler schueler, int klasseID)
        {
            var vorhanden = (schueler.VorhandeneKlassen ?? new List<VorhandeneKlasse>())
                .Select(v => v.Klasse).Where(k => !string.IsNullOrEmpty(k)).ToList();
            var richtlinien = context.Ausbildungsrichtlinie.Include("VorhandeneKlasse")
                .Where(r => r.KlasseID == klasseID && r.Antragsart == schueler.Antragsart).ToList();
            return richtlinien.FirstOrDefault(r => r.VorhandeneKlasse != null && vorhanden.Contains(r.VorhandeneKlasse.KlassenBezeichnung))
                ?? richtlinien.FirstOrDefault(r => r.VorhandeneKlasseID == null);
        }
    }
}
