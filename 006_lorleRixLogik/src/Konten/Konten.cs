using System.Collections.Generic;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;

namespace lorleRix.Logik.Konten
{
    /// <summary>
    /// Verwaltung der Konten (Sachkonten) der Fahrschule.
    /// </summary>
    public class Konten : LogikBase
    {
        public Konten(string benutzername)
            : base(benutzername)
        {
        }

        /// <summary>
        /// Selection list of all non-deleted accounts, each shown as number and name.
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getAuswahlListe()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Konto.Where(k => !k.Geloescht).OrderBy(k => k.KontoNr).ToList()
                    .Select(k => new AuswahlItem<int, string> { Key = k.KontoID, Value = k.KontoNr + " - " + k.KontoName }).ToList();
            }
        }

        /// <summary>
        /// Active income accounts (Ertragskonto) as "KontoNr - KontoName", keyed by KontoID.
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getErloesAuswahlListe()
        {
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Konto.Where(e => !e.Geloescht && !e.Inaktiv && e.Ertragskonto).OrderBy(e => e.KontoNr).ToList()
                    .Select(e => new AuswahlItem<int, string> { Key = e.KontoID, Value = e.KontoNr + " - " + e.KontoName }).ToList();
            }
        }

        /// <summary>
        /// Active expense accounts, where input tax (Vorsteuer) is booked, as "KontoNr - KontoName".
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getVstKontoAuswahlListe()
        {
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Konto.Where(e => !e.Geloescht && !e.Inaktiv && (e.Kontoart == Kontoart.Aufwendungen || e.Kontoart == Kontoart.Aufwaende || e.Kontoart == Kontoart.Aufwendung))
                    .OrderBy(e => e.KontoNr).ToList()
                    .Select(e => new AuswahlItem<int, string> { Key = e.KontoID, Value = e.KontoNr + " - " + e.KontoName }).ToList();
            }
        }

        /// <summary>
        /// Active sales tax accounts (Kontoart Umsatzsteuer) as "KontoNr - KontoName".
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getUstKontoAuswahlListe()
        {
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Konto.Where(e => !e.Geloescht && !e.Inaktiv && e.Kontoart == Kontoart.Umsatzsteuer).OrderBy(e => e.KontoNr).ToList()
                    .Select(e => new AuswahlItem<int, string> { Key = e.KontoID, Value = e.KontoNr + " - " + e.KontoName }).ToList();
            }
        }

        /// <summary>
        /// Selection list of the non-deleted accounts of one kind (e.g. the cash accounts).
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getAuswahlListe(Kontoart kontoart)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return auswahl(context.Konto.Where(k => !k.Geloescht && k.Kontoart == kontoart));
            }
        }

        /// <summary>
        /// Selection list of the non-deleted accounts that match the given condition, each shown
        /// as number and name.
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getAuswahlListe(System.Linq.Expressions.Expression<System.Func<Konto, bool>> bedingung)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return auswahl(context.Konto.Where(k => !k.Geloescht).Where(bedingung));
            }
        }

        private static AuswahlItem<int, string>[] auswahl(IQueryable<Konto> konten)
        {
            return konten.OrderBy(k => k.KontoNr).ToList()
                .Select(k => new AuswahlItem<int, string> { Key = k.KontoID, Value = k.KontoNr + " " + k.KontoName }).ToArray();
        }
    }
}
