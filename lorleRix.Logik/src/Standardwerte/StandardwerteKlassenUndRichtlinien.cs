using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;

namespace lorleRix.Logik.Standardwerte
{
    public partial class Standardwerte : LogikBase
    {
        /// <summary>
        /// The default licence class with the given name from Klassen; throws if there is none.
        /// </summary>
        private Fuehrerscheinklasse getStandardKlasse(string klassenBezeichnung)
        {
            return Klassen.Single(k => k.KlassenBezeichnung == klassenBezeichnung);
        }

        /// <summary>
        /// Replaces all training guidelines of the school, with their practice entries, by the
        /// standard guidelines from the bundled list and returns the number of records written.
        /// </summary>
        public int StandardRichtlinienWiederherstellen()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var richtlinien = new Ausbildungsrichtlinien(context).GetAusbildungsrichtlinien();

                context.AusbildungsrichtliniePraxis.RemoveRange(context.AusbildungsrichtliniePraxis);
                context.Ausbildungsrichtlinie.RemoveRange(context.Ausbildungsrichtlinie);
                context.Ausbildungsrichtlinie.AddRange(richtlinien);
                return context.SaveChanges();
            }
        }

        /// <summary>
        /// Brings back the standard ledger accounts: an account whose number is missing is added,
        /// a deleted or inactive one with a standard number is made active again. The standard
        /// VAT number of an account (its MwStID in Konto) is resolved to the school's VAT rate of
        /// that number. Returns the number of records written.
        /// </summary>
        public int StandardKontenWiederherstellen()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var konten = context.Konto.ToList();
                var mwSts = context.MwSt.Where(m => !m.Geloescht).ToList();
                foreach (var standard in Konto)
                {
                    var konto = konten.FirstOrDefault(k => k.KontoNr == standard.KontoNr);
                    if (konto == null)
                    {
                        var mwSt = mwSts.FirstOrDefault(m => m.MwStNr == standard.MwStID);
                        standard.MwStID = mwSt == null ? (int?)null : mwSt.MwStID;
                        context.Konto.Add(standard);
                    }
                    else
                    {
                        konto.Geloescht = false;
                        konto.Inaktiv = false;
                    }
                }
                return context.SaveChanges();
            }
        }
    }
}
