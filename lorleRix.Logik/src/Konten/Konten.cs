using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.Logik.Helper;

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

        /// <summary>
        /// Overview rows of the non-deleted accounts (ID, number, name, kind, inactive) ordered by
        /// number; the filter matches the name or the number.
        /// </summary>
        public string[][] kontoUebersicht(string filter)
        {
            if (filter == null)
                filter = "";
            int intFilter;
            int.TryParse(filter, out intFilter);
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Konto
                    .Where(k => !k.Geloescht && (filter == "" || k.KontoName.Contains(filter) || k.KontoNr == intFilter))
                    .OrderBy(k => k.KontoNr).ToList()
                    .Select(k => DatenUebersichtsHelper.getUebersichtsArray(k)).ToArray();
            }
        }

        /// <summary>
        /// The account with the given ID, or null if there is none.
        /// </summary>
        public Konto kontoDetail(int kontoID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Konto.SingleOrDefault(k => k.KontoID == kontoID);
            }
        }

        /// <summary>
        /// The number for a new account: one more than the highest number, deleted accounts
        /// included; 1 for the first.
        /// </summary>
        public int naechsteKontoNr()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Konto.Any() ? context.Konto.Max(k => k.KontoNr) + 1 : 1;
            }
        }

        /// <summary>
        /// Stores a new account. Returns false, storing nothing, if another non-deleted account
        /// has the same number.
        /// </summary>
        public bool kontoAnlegen(Konto konto)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                if (context.Konto.Any(k => !k.Geloescht && k.KontoNr == konto.KontoNr))
                    return false;
                try
                {
                    konto.Geloescht = false;
                    context.Konto.Add(konto);
                    context.SaveChanges();
                    return true;
                }
                catch (DbEntityValidationException ex)
                {
                    throw new Exception(getValidationErrorString(ex), ex);
                }
            }
        }

        /// <summary>
        /// Saves all columns of an account. Returns false, storing nothing, if another
        /// non-deleted account has the same number.
        /// </summary>
        public bool kontoAendern(Konto konto)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                if (context.Konto.Any(k => !k.Geloescht && k.KontoNr == konto.KontoNr && k.KontoID != konto.KontoID))
                    return false;
                try
                {
                    konto.Geloescht = false;
                    context.Konto.Attach(konto);
                    context.Entry(konto).State = EntityState.Modified;
                    context.SaveChanges();
                    return true;
                }
                catch (DbEntityValidationException ex)
                {
                    throw new Exception(getValidationErrorString(ex), ex);
                }
            }
        }

        /// <summary>
        /// Marks the account as deleted; it stays for the bookings that refer to it. Returns false
        /// if there is no such account.
        /// </summary>
        public bool kontoLoeschen(int kontoID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var konto = context.Konto.SingleOrDefault(k => k.KontoID == kontoID);
                if (konto == null)
                    return false;
                konto.Geloescht = true;
                context.SaveChanges();
                return true;
            }
        }
    }
}
