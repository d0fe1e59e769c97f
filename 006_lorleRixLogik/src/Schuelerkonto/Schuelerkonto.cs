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

        /// <summary>
        /// The student's diagram card for a class: one entry per non-deleted practice topic of the
        /// class (of the given stage only, when one is given), sorted by stage and name, each with
        /// its topic; a topic without a stored result comes as a new entry with Ergebnis 0.
        /// </summary>
        public Diagrammkarte[] GetDiagrammkarten(int schuelerID, int klasseID, Leistungsstufe? leistungsstufe)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var themen = context.Uebungsthema.Where(u => !u.Geloescht && u.UebungsthemaKlassenzuordnungen.Any(z => z.KlasseID == klasseID)
                    && (!leistungsstufe.HasValue || u.Leistungsstufe == leistungsstufe.Value)).OrderBy(u => u.Leistungsstufe).ThenBy(u => u.Bezeichnung).ToList();
                var karten = context.Diagrammkarte.Where(d => d.SchuelerID == schuelerID && d.KlasseID == klasseID).ToList();
                return themen.Select(u => new Diagrammkarte
                {
                    DiagrammkarteID = karten.Where(d => d.UebungsthemaID == u.UebungsthemaID).Select(d => d.DiagrammkarteID).FirstOrDefault(),
                    SchuelerID = schuelerID,
                    KlasseID = klasseID,
                    UebungsthemaID = u.UebungsthemaID,
                    Uebungsthema = u,
                    Ergebnis = karten.Where(d => d.UebungsthemaID == u.UebungsthemaID).Select(d => d.Ergebnis).FirstOrDefault()
                }).ToArray();
            }
        }

        /// <summary>
        /// Raises the student's result for a practice topic of a class by one step, storing the
        /// entry when there is none yet. Results run from 0 (not practised) to 3 (mastered), as
        /// the printed diagram card shows them; a raise past 3 starts again at 0, so a wrong
        /// click can be undone by clicking on. Returns the new result.
        /// </summary>
        public int DiagrammkarteErgebnisErhoehen(int schuelerID, int klasseID, int uebungsthemaID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var karte = context.Diagrammkarte.FirstOrDefault(d => d.SchuelerID == schuelerID && d.KlasseID == klasseID && d.UebungsthemaID == uebungsthemaID);
                if (karte == null)
                {
                    karte = context.Diagrammkarte.Add(new Diagrammkarte { SchuelerID = schuelerID, KlasseID = klasseID, UebungsthemaID = uebungsthemaID });
                }
                karte.Ergebnis = (karte.Ergebnis + 1) % 4;
                context.SaveChanges();
                return karte.Ergebnis;
            }
        }
    }
}
