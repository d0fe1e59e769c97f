/*
 * Enforces the license limits of the Mandant that owns the current user's driving school. The
 * constructor builds a LizenzModel at once through GetLizenzModel, which also loads the decoded
 * license into key as a side effect. The Check_ methods then compare against this snapshot and
 * throw an Exception with a user-facing message when a limit would be exceeded. Counts are not
 * refreshed, so a new instance is needed to see changes.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DataAccess.braneliaContext;
using lorleRix.DatenVertrag;
using lorleRix.DatenVertrag.braneliaDB;
using lorleRix.Logik.Helper;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;


namespace lorleRix.Logik.Fahrschulverwaltung
{
    public class Lizenzpruefung : LogikBase
    {
        private BrimeDorAdapter key;
        private LizenzModel lizenz;

        public Lizenzpruefung(string benutzername)
            : base(benutzername)
        {
            this.lizenz = GetLizenzModel();
        }

        public void Check_LizenzVorhanden()
        {
            key.CheckGueltigkeit();
        }

        public void Check_NeuerFahrlehrer()
        {
            // Example: with 3 active instructors and a maximum of 3, 3 + 1 > 3 throws, so a fourth
            // is refused.
            if (lizenz.AnzahlFahrlehrer + 1 > lizenz.MaxFahrlehrer)
                throw new Exception("Ihre Lizenz erlaubt maximal " + lizenz.MaxFahrlehrer.ToString() + " Fahrlehrer!");
        }
        public void Check_NeueFahrschule()
        {
            if (lizenz.AnzahlFahrschulen + 1 > lizenz.MaxFahrschulen)
                throw new Exception("Die Lizenz erlaubt maximal " + lizenz.MaxFahrschulen.ToString() + " Fahrschulen!");
        }

        public LizenzModel GetLizenzModel()
        {
            using (var ctx = new braneliaContext())
            {
                int anzahlFahrlehrer = 0;
                int anzahlFahrschulen = 0;
                // Single throws if no school or more than one school has this name.
                Mandant mandant = ctx.Fahrschule.Include("Mandant").Single(x => x.Fahrschulname == this.Fahrschule).Mandant;
                // For each active school of the Mandant, instructors are counted in that school's
                // own database, opened with the school's first active user. A school without an
                // active user adds to neither count.
                foreach( Fahrschule fs in ctx.Fahrschule.Where(x => x.MandantID == mandant.MandantID && x.Aktiv)) {
                    // Any failure while reading one school is swallowed, and that school then adds
                    // nothing to either count.
                    try
                    {
                        Benutzer b = ctx.Benutzer.FirstOrDefault(x => x.Fahrschulname == fs.Fahrschulname && x.Aktiv);
                        if (b != null)
                        {
                            using (var fsctx = new FahrschulContext(b.Benutzername, fs.Fahrschulname))
                            {
                                // Counts only rows that are not inactive, not deleted and flagged
                                // Ist_Fahrlehrer.
                                anzahlFahrlehrer += fsctx.Fahrlehrer.Where(x => !x.Inaktiv && !x.Geloescht && x.Ist_Fahrlehrer).Count();
                            }
                            anzahlFahrschulen++;
                        }
                        }catch(Exception)
                    { } 
                }
                // Laden throws when the Mandant has no license code. Setting key here is what
                // makes Check_LizenzVorhanden usable after construction.
                key = new BrimeDorAdapter(mandant.LizenzCode);
                key.Laden();

                return new LizenzModel()
                {
                    AnzahlFahrlehrer = anzahlFahrlehrer,
                    AnzahlFahrschulen = anzahlFahrschulen,
                    MaxFahrlehrer = key.MaxFahrlehrer,
                    MaxFahrschulen = key.MaxFahrschulen,
                    GueltigBis = key.GueltigBis,
                    KundenID = key.KundenID,
                    LizenzCode = key.LizenzCode,
                    Version = key.Version
                };
            }
        }
    }
}
