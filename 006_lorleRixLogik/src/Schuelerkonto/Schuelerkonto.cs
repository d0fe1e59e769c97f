using System;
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
        /// Raises the student's result of a practice topic on his diagram card of the class by one
        /// step, from 3 (mastered) back to 0; a topic without an entry gets one with result 1.
        /// Returns the new result.
        /// </summary>
        public int DiagrammkarteErgebnisErhoehen(int schuelerID, int klasseID, int uebungsthemaID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var karte = context.Diagrammkarte.FirstOrDefault(d => d.SchuelerID == schuelerID && d.KlasseID == klasseID && d.UebungsthemaID == uebungsthemaID);
                if (karte == null)
                    context.Diagrammkarte.Add(karte = new Diagrammkarte { SchuelerID = schuelerID, KlasseID = klasseID, UebungsthemaID = uebungsthemaID });
                karte.Ergebnis = (karte.Ergebnis + 1) % 4;
                context.SaveChanges();
                return karte.Ergebnis;
            }
        }

        /// <summary>
        /// The training table of the student in the class: for the basic and the class-specific
        /// theory and for each practical service of the guideline that applies to him (see
        /// GetAusbildungsrichtlinie), its name, the number of lessons required and the number done
        /// (attended minutes, or minutes of the service in the class, by the lesson length, with
        /// one decimal; a count where the guideline gives no length). Theory counts attended Uek
        /// lessons of a topic of that kind, as the training printout does. Empty when no guideline
        /// applies.
        /// </summary>
        public string[][] GetAusbildungstabelle(int schuelerID, int klasseID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var schueler = context.Schueler.Include("VorhandeneKlassen").Single(s => s.SchuelerID == schuelerID);
                var richtlinie = GetAusbildungsrichtlinie(context, schueler, klasseID);
                if (richtlinie == null)
                    return new string[0][];
                var theorie = context.Anwesenheit.Where(a => a.SchuelerID == schuelerID && !a.Geloescht && !a.Unterricht.Geloescht
                        && a.Unterricht.Unterrichtstyp == Unterrichtstyp.Uek && a.Unterricht.Thema != null)
                    .Select(a => new { a.Unterricht.Thema.ThemaTyp, a.Unterricht.KlasseID, a.Unterricht.Dauer }).ToList();
                var praxis = context.LeistungListe.Where(l => l.SchuelerID == schuelerID && l.KlasseID == klasseID && !l.Geloescht && !l.Dirty)
                    .Select(l => new { l.LeistungID, l.Dauer }).ToList();
                var tabelle = new List<string[]>
                {
                    Zeile("Grundstoff", richtlinie.AnzahlGrundunterricht, theorie.Where(t => t.ThemaTyp == ThemaTyp.Grundstoff).Select(t => t.Dauer).ToList(), richtlinie.DauerGrundunterricht),
                    Zeile("Klassenspezifischer Stoff", richtlinie.AnzahlErweiterungsunterricht, theorie.Where(t => t.ThemaTyp == ThemaTyp.Klassenabhaengig && t.KlasseID == klasseID).Select(t => t.Dauer).ToList(), richtlinie.DauerErweiterungsunterricht)
                };
                foreach (var p in context.AusbildungsrichtliniePraxis.Include("Leistung").Where(p => p.AusbildungsrichtlinieID == richtlinie.AusbildungsrichtlinieID).OrderBy(p => p.Leistung.LeistungNr).ToList())
                    tabelle.Add(Zeile(p.Leistung.LeistungName, p.Anzahl, praxis.Where(l => l.LeistungID == p.LeistungID).Select(l => l.Dauer ?? 0).ToList(), p.Dauer));
                return tabelle.ToArray();
            }
        }

        /// <summary>
        /// One row of the training table: name, lessons required, lessons done.
        /// </summary>
        private static string[] Zeile(string bezeichnung, int soll, List<int> minuten, int dauer)
        {
            double ist = dauer > 0 ? (double)minuten.Sum() / dauer : minuten.Count;
            return new[] { bezeichnung, soll.ToString(), string.Format("{0:F1}", ist) };
        }
    }
}
