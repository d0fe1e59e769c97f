using System.Collections.Generic;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;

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
    }
}
