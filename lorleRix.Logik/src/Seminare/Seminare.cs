using System.Collections.Generic;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using System;

namespace lorleRix.Logik.Seminare
{
    /// <summary>
    /// The school's seminars, which participants (Teilnehmer) are assigned to.
    /// </summary>
    public class Seminare : LogikBase
    {
        public Seminare(string benutzername) : base(benutzername) { }

        /// <summary>
        /// Non-deleted seminars as choices, the latest start first, shown as the kind's short code
        /// (FES, ASF ...) and the start date.
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getAuswahlListe()
        {
            var arten = AuswahlfelderFest.Seminarart.GetSeminarart();
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Seminar.Where(s => !s.Geloescht).OrderByDescending(s => s.Kursbeginn).ToList()
                    .Select(s => new AuswahlItem<int, string>
                    {
                        Key = s.SeminarID,
                        Value = (arten.Where(a => a.Key == s.Seminarart).Select(a => a.Value).FirstOrDefault() ?? s.Seminarart.ToString())
                            + (s.Kursbeginn.HasValue ? " ab " + s.Kursbeginn.Value.ToShortDateString() : "")
                    }).ToArray();
            }
        }

        /// <summary>
        /// The non-deleted seminars, latest start first, as rows of ID, kind, training kind,
        /// start, end, branch and leader ("Name, Vorname"). A filter keeps the seminars whose
        /// kind, branch, leader or manual contains it.
        /// </summary>
        public string[][] Uebersicht(string filter)
        {
            if (filter == null) filter = "";
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var seminare = context.Seminar.Include("Filiale").Include("Seminarleiter").Where(s => !s.Geloescht)
                    .OrderByDescending(s => s.Kursbeginn).ToList();
                var arten = AuswahlfelderFest.Seminarart.GetSeminarart();
                return seminare.Select(s => new string[]
                {
                    s.SeminarID.ToString(),
                    arten.Where(a => a.Key == s.Seminarart).Select(a => a.Value).FirstOrDefault() ?? s.Seminarart.ToString(),
                    s.Ausbildungsart.ToString(),
                    s.Kursbeginn.HasValue ? s.Kursbeginn.Value.ToString("g") : "",
                    s.Kursende.HasValue ? s.Kursende.Value.ToString("g") : "",
                    s.Filiale != null ? s.Filiale.FilialName : "",
                    s.Seminarleiter != null ? s.Seminarleiter.Name + ", " + s.Seminarleiter.Vorname : "",
                    s.Handbuch ?? ""
                }).Where(z => filter == "" || z.Skip(1).Any(f => f.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0)).ToArray();
            }
        }

        /// <summary>
        /// Returns the seminar; throws if the ID is unknown.
        /// </summary>
        public Seminar Detail(int seminarID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Seminar.Single(s => s.SeminarID == seminarID);
            }
        }

        /// <summary>
        /// Saves the seminar: one with SeminarID 0 is added, any other updated.
        /// </summary>
        public void Aendern(Seminar seminar)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                context.Entry(seminar).State = seminar.SeminarID == 0 ? System.Data.Entity.EntityState.Added : System.Data.Entity.EntityState.Modified;
                try
                {
                    context.SaveChanges();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    throw new Exception(getValidationErrorString(ex), ex);
                }
            }
        }

        /// <summary>
        /// Soft delete: the seminar is marked deleted and no longer listed.
        /// </summary>
        public void Loeschen(int seminarID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                context.Seminar.Single(s => s.SeminarID == seminarID).Geloescht = true;
                context.SaveChanges();
            }
        }
    }
}
