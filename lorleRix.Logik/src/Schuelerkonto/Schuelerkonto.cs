using System;
using System.Collections.Generic;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.DatenVertrag.Schuelerkonto;

namespace lorleRix.Logik.Schuelerkonto
{
    /// <summary>
    /// A student's account: his services, exams, payments, theory lessons and diagram card, and
    /// the training guideline that applies to him.
    /// </summary>
    public class Schuelerkonto : LogikBase
    {
        public Schuelerkonto(string benutzername) : base(benutzername) { }

        /// <summary>
        /// Overview of one student's account. Services and exams leave out deleted and Dirty
        /// entries; payments are the bookings not tied to an outgoing invoice, a cancellation
        /// (Ausgangsstorno) counting with minus its HabenBetrag, as on the account statement. The
        /// diagram card and its practice topics are those of klassenid, or of the student's first
        /// base class when klassenid is null; the stage is the highest one with a practised topic.
        /// </summary>
        public SchuelerkontoModel getUebersicht(int schuelerID, int? klassenid)
        {
            using (var ctx = new FahrschulContext(Benutzername, Fahrschule))
            {
                var model = new SchuelerkontoModel();
                model.schueler = ctx.Schueler.Include("BeantragteKlasse.MehrfachklassenGrundklassen").Single(s => s.SchuelerID == schuelerID);
                model.kontakte = ctx.Kontakt.Where(k => k.SchuelerID == schuelerID).ToList();

                var alle = ctx.LeistungListe.Include("Leistung").Include("Klasse").Include("Fahrlehrer")
                    .Where(l => l.SchuelerID == schuelerID && !l.Geloescht && !l.Dirty).OrderBy(l => l.Datum).ToList();
                model.pruefungen = alle.Where(l => l.Leistung != null && (l.Leistung.Theoriepruefung || l.Leistung.Praxispruefung)).ToList();
                model.leistungen = alle.Except(model.pruefungen).ToList();
                model.summeLeistungen = alle.Sum(l => l.Preis ?? 0);
                model.summenanzeige = alle.GroupBy(l => new { Name = l.Leistung == null ? "" : l.Leistung.LeistungName, Klasse = l.Klasse == null ? "" : l.Klasse.KlassenBezeichnung })
                    .Select(g => new SummenAnzeigeLeistungen { leistung = g.Key.Name, klasse = g.Key.Klasse, anzahl = g.Count(), min = g.Sum(l => l.Dauer ?? 0), preis = g.Sum(l => l.Preis ?? 0) }).ToList();

                model.buchungen = ctx.Buchung.Where(b => b.SchuelerID == schuelerID && b.AusgangsrechnungID == null && !b.Geloescht).OrderBy(b => b.Datum).ToList();
                model.summeBuchungen = model.buchungen.GroupBy(b => b.Zahlungsart.HasValue ? b.Zahlungsart.Value.ToString() : b.Vorgang.ToString())
                    .Select(g => new SummenAnzeigeBuchungen { art = g.Key, anzahl = g.Count(), betrag = g.Sum(b => Betrag(b)) }).ToList();
                model.summeBereitsgezahlt = model.buchungen.Sum(b => Betrag(b));
                model.zuZahlen = model.summeLeistungen - model.summeBereitsgezahlt;

                model.unterricht = ctx.Anwesenheit.Include("Unterricht.Thema").Include("Unterricht.Klasse")
                    .Where(a => a.SchuelerID == schuelerID && !a.Unterricht.Geloescht).OrderBy(a => a.Unterricht.Datum).ToList();
                model.summeUnterricht = model.unterricht.GroupBy(a => new { Art = a.Unterricht.Unterrichtstyp.ToString(), Klasse = a.Unterricht.Klasse == null ? "" : a.Unterricht.Klasse.KlassenBezeichnung })
                    .Select(g => new SummenAnzeigeUnterricht { art = g.Key.Art, klasse = g.Key.Klasse, anzahl = g.Count() }).ToList();

                int? klasse = klassenid;
                var beantragt = model.schueler.BeantragteKlasse;
                if (klasse == null && beantragt != null)
                    klasse = beantragt.Ist_Mehrfachklasse ? beantragt.MehrfachklassenGrundklassen.First().KlasseID : beantragt.KlasseID;
                model.uebungsthemen = ctx.Uebungsthema.Where(u => !u.Geloescht && u.UebungsthemaKlassenzuordnungen.Any(z => z.KlasseID == klasse))
                    .OrderBy(u => u.Leistungsstufe).ThenBy(u => u.Bezeichnung).ToList();
                model.diagrammkarten = ctx.Diagrammkarte.Where(d => d.SchuelerID == schuelerID && d.KlasseID == klasse).ToList();
                var geuebt = model.uebungsthemen.Where(u => model.diagrammkarten.Any(d => d.UebungsthemaID == u.UebungsthemaID && d.Ergebnis > 0)).ToList();
                model.leistungsstufe = geuebt.Count > 0 ? geuebt.Max(u => u.Leistungsstufe) : Leistungsstufe.Grundstufe;
                return model;
            }
        }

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
                var theorie = context.Anwesenheit.Where(a => a.SchuelerID == schuelerID && !a.Unterricht.Geloescht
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

        /// <summary>
        /// Amount of a payment: minus HabenBetrag for a cancellation, SollBetrag otherwise.
        /// </summary>
        private static decimal Betrag(Buchung b)
        {
            return b.Vorgang == Vorgang.Ausgangsstorno ? -(b.HabenBetrag ?? 0) : (b.SollBetrag ?? 0);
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
    }
}
