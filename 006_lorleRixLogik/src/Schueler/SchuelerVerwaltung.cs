using System;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;

namespace lorleRix.Logik.Schueler
{
    /// <summary>
    /// Administration of the school's students.
    /// </summary>
    public class SchuelerVerwaltung : LogikBase
    {
        public SchuelerVerwaltung(string benutzername) : base(benutzername) { }

        /// <summary>
        /// Returns the student with the licences he already holds; throws if the ID is unknown.
        /// </summary>
        public DatenVertrag.Schueler schuelerDetail(int schuelerID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Schueler.Include("VorhandeneKlassen").Single(s => s.SchuelerID == schuelerID);
            }
        }

        /// <summary>
        /// Applies the two settings on old students. With AusbildungAbbrechenNachMonate, a
        /// training still running is marked as abgebrochen when the student has no service within
        /// the last X months and registered before that. With InaktivSetzenNachMonate, a student
        /// whose training is finished or broken off and who has no service within the last X
        /// months is set inactive, together with the matching inactive status. A setting left
        /// empty does nothing.
        /// </summary>
        public void AlteSchuelerInaktivSetzen()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                DatenVertrag.Anpassen anpassen = context.Anpassen.FirstOrDefault();
                if (anpassen == null)
                    return;
                // Only the status fields change, so old rows that fail today's validation rules
                // are updated as well.
                context.Configuration.ValidateOnSaveEnabled = false;

                if (anpassen.AusbildungAbbrechenNachMonate.HasValue)
                {
                    DateTime grenze = DateTime.Today.AddMonths(-anpassen.AusbildungAbbrechenNachMonate.Value);
                    foreach (var schueler in OhneLeistungSeit(context, grenze)
                        .Where(s => (s.Ausbildungsstatus == Ausbildungsstatus.nochInDerAusbildung || s.Ausbildungsstatus == Ausbildungsstatus.theoretischePrfungBestanden)
                            && (!s.Anmeldedatum.HasValue || s.Anmeldedatum < grenze)).ToList())
                    {
                        schueler.Ausbildungsstatus = Ausbildungsstatus.ausbildungAbgebrochen;
                    }
                    context.SaveChanges();
                }

                if (anpassen.InaktivSetzenNachMonate.HasValue)
                {
                    DateTime grenze = DateTime.Today.AddMonths(-anpassen.InaktivSetzenNachMonate.Value);
                    foreach (var schueler in OhneLeistungSeit(context, grenze)
                        .Where(s => !s.Inaktiv && (s.Ausbildungsstatus == Ausbildungsstatus.ausbildungAbgeschlossen || s.Ausbildungsstatus == Ausbildungsstatus.ausbildungAbgebrochen)).ToList())
                    {
                        schueler.Inaktiv = true;
                        schueler.Ausbildungsstatus = schueler.Ausbildungsstatus == Ausbildungsstatus.ausbildungAbgeschlossen
                            ? Ausbildungsstatus.inaktivUndAusbildungAbgeschlossen
                            : Ausbildungsstatus.inaktivUndAusbildungAbgebrochen;
                    }
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Non-deleted students without a non-deleted service dated on or after grenze.
        /// </summary>
        private static IQueryable<DatenVertrag.Schueler> OhneLeistungSeit(FahrschulContext context, DateTime grenze)
        {
            return context.Schueler.Where(s => !s.Geloescht
                && !context.LeistungListe.Any(l => l.SchuelerID == s.SchuelerID && !l.Geloescht && l.Datum >= grenze));
        }

        /// <summary>
        /// Non-deleted active students as choices "Name, Vorname", sorted by name.
        /// </summary>
        public System.Collections.Generic.IEnumerable<AuswahlItem<int, string>> getAlleAktiven()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Schueler.Where(s => !s.Geloescht && !s.Inaktiv).OrderBy(s => s.Name).ThenBy(s => s.Vorname)
                    .Select(s => new AuswahlItem<int, string> { Key = s.SchuelerID, Value = s.Name + ", " + s.Vorname }).ToArray();
            }
        }
    }
}
