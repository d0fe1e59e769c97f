using System;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;

namespace lorleRix.Logik.Ausbildungskontrolle
{
    /// <summary>
    /// The school's training guidelines (Ausbildungsrichtlinie) with their practice entries
    /// (AusbildungsrichtliniePraxis). Both are deleted for good, as they carry no deletion flag.
    /// </summary>
    public class Ausbildungskontrolle : LogikBase
    {
        public Ausbildungskontrolle(string benutzername) : base(benutzername) { }

        /// <summary>
        /// Overview rows of the guidelines: ID, application type, class, previously held class,
        /// count and minutes of basic and of extension lessons, practical test (Ja/Nein) and the
        /// practice entries as "service count x minutes". Null arguments do not filter; the text
        /// filter matches the class or the previously held class.
        /// </summary>
        public string[][] ausbildungsrichtlinieUebersicht(string filter, Antragsart? antragsart, int? klasseID, int? vorhandeneKlasseID)
        {
            if (filter == null)
                filter = "";
            var antragsarten = AuswahlfelderFest.Antragsarten.getAntragsArten();
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Ausbildungsrichtlinie.Include(r => r.Klasse).Include(r => r.VorhandeneKlasse).Include("AusbildungsrichtliniePraxis.Leistung")
                    .Where(r => (antragsart == null || r.Antragsart == antragsart) && (klasseID == null || r.KlasseID == klasseID)
                        && (vorhandeneKlasseID == null || r.VorhandeneKlasseID == vorhandeneKlasseID)
                        && (filter == "" || r.Klasse.KlassenBezeichnung.Contains(filter) || r.VorhandeneKlasse.KlassenBezeichnung.Contains(filter)))
                    .OrderBy(r => r.Klasse.KlassenBezeichnung).ThenBy(r => r.Antragsart).ToList()
                    .Select(r => new string[]
                    {
                        r.AusbildungsrichtlinieID.ToString(),
                        antragsarten.Where(a => a.Key == r.Antragsart).Select(a => a.Value).FirstOrDefault() ?? r.Antragsart.ToString(),
                        r.Klasse.KlassenBezeichnung, r.VorhandeneKlasse == null ? "" : r.VorhandeneKlasse.KlassenBezeichnung,
                        r.AnzahlGrundunterricht.ToString(), r.DauerGrundunterricht.ToString(),
                        r.AnzahlErweiterungsunterricht.ToString(), r.DauerErweiterungsunterricht.ToString(),
                        r.PraktischePruefung ? "Ja" : "Nein",
                        string.Join(", ", r.AusbildungsrichtliniePraxis.Select(p => p.Leistung.LeistungName + " " + p.Anzahl + " x " + p.Dauer))
                    }).ToArray();
            }
        }

        /// <summary>
        /// The guideline with its practice entries and their services; throws if there is none.
        /// </summary>
        public Ausbildungsrichtlinie ausbildungsrichtlinieDetail(int richtlinieID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Ausbildungsrichtlinie.Include("AusbildungsrichtliniePraxis.Leistung").Single(r => r.AusbildungsrichtlinieID == richtlinieID);
            }
        }

        /// <summary>
        /// Stores a new guideline with the practice entries it carries; its new ID is set on it.
        /// </summary>
        public void ausbildungsrichtlinieAnlegen(Ausbildungsrichtlinie richtlinie)
        {
            speichern(context => context.Ausbildungsrichtlinie.Add(richtlinie));
        }

        /// <summary>
        /// Saves the columns of a guideline; its practice entries are kept as they are.
        /// </summary>
        public void ausbildungsrichtlinieAendern(Ausbildungsrichtlinie richtlinie)
        {
            speichern(context => context.Entry(richtlinie).State = EntityState.Modified);
        }

        /// <summary>
        /// Deletes the guideline together with its practice entries.
        /// </summary>
        public void ausbildungsrichtlinieLoeschen(int richtlinieID)
        {
            speichern(context =>
            {
                context.AusbildungsrichtliniePraxis.RemoveRange(context.AusbildungsrichtliniePraxis.Where(p => p.AusbildungsrichtlinieID == richtlinieID));
                context.Ausbildungsrichtlinie.Remove(context.Ausbildungsrichtlinie.Single(r => r.AusbildungsrichtlinieID == richtlinieID));
            });
        }

        /// <summary>
        /// The practice entry with the given ID; throws if there is none.
        /// </summary>
        public AusbildungsrichtliniePraxis ausbildungsrichtliniePraxisDetail(int praxisID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.AusbildungsrichtliniePraxis.Single(p => p.AusbildungsrichtliniePraxisID == praxisID);
            }
        }

        /// <summary>
        /// Stores a new practice entry of the guideline it names.
        /// </summary>
        public void ausbildungsrichtliniePraxisAnlegen(AusbildungsrichtliniePraxis praxis)
        {
            speichern(context => context.AusbildungsrichtliniePraxis.Add(praxis));
        }

        /// <summary>
        /// Saves the columns of a practice entry.
        /// </summary>
        public void ausbildungsrichtliniePraxisAendern(AusbildungsrichtliniePraxis praxis)
        {
            speichern(context => context.Entry(praxis).State = EntityState.Modified);
        }

        /// <summary>
        /// Deletes the practice entry.
        /// </summary>
        public void ausbildungsrichtliniePraxisLoeschen(int praxisID)
        {
            speichern(context => context.AusbildungsrichtliniePraxis.Remove(context.AusbildungsrichtliniePraxis.Single(p => p.AusbildungsrichtliniePraxisID == praxisID)));
        }

        /// <summary>
        /// Applies the change to a new context and saves it; validation errors are passed on as
        /// one readable message.
        /// </summary>
        private void speichern(Action<FahrschulContext> aenderung)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                try
                {
                    aenderung(context);
                    context.SaveChanges();
                }
                catch (DbEntityValidationException ex)
                {
                    throw new Exception(getValidationErrorString(ex), ex);
                }
            }
        }
    }
}
