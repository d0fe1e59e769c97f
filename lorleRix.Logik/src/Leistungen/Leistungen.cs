using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;

namespace lorleRix.Logik.Leistungen
{
    /// <summary>
    /// Access to the school's services (Leistung).
    /// </summary>
    public class Leistungen : LogikBase
    {
        public Leistungen(string benutzername) : base(benutzername) { }

        /// <summary>
        /// Returns the first non-deleted service marked as standard service for the given kind,
        /// or null if the school has none.
        /// </summary>
        public Leistung GetStandardLeistung(StandardLeistung standardLeistung)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Leistung
                    .Where(l => !l.Geloescht && l.Ist_Standardleistung && l.Standardleistung == standardLeistung)
                    .OrderBy(l => l.LeistungID)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Selection of the non-deleted services as "LeistungNr - LeistungName", sorted by number.
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getAuswahlListe()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Leistung.Where(l => !l.Geloescht).OrderBy(l => l.LeistungNr).ToList()
                    .Select(l => new AuswahlItem<int, string> { Key = l.LeistungID, Value = l.LeistungNr + " - " + l.LeistungName }).ToList();
            }
        }

        /// <summary>
        /// Returns the service with the given ID, or null if there is none.
        /// </summary>
        public Leistung leistungDetail(int leistungID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Leistung.SingleOrDefault(l => l.LeistungID == leistungID);
            }
        }

        /// <summary>
        /// Overview rows of the non-deleted services: ID, number, name, short name, VAT rate and
        /// whether it is a standard service. standard null lists all, true only standard services,
        /// false only the others. The filter matches the name, the short name or the number.
        /// </summary>
        public string[][] leistungUebersicht(string filter, bool? standard)
        {
            if (filter == null)
                filter = "";
            int intFilter;
            int.TryParse(filter, out intFilter);
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Leistung.Include(l => l.MwSt)
                    .Where(l => !l.Geloescht && (standard == null || l.Ist_Standardleistung == standard)
                        && (filter == "" || l.LeistungName.Contains(filter) || l.LeistungNameKurz.Contains(filter) || l.LeistungNr == intFilter))
                    .OrderBy(l => l.LeistungNr).ToList()
                    .Select(l => new string[]
                    {
                        l.LeistungID.ToString(), l.LeistungNr.ToString(), l.LeistungName, l.LeistungNameKurz ?? "",
                        l.MwSt == null ? "" : l.MwSt.MwStSatz.ToString(), l.Ist_Standardleistung ? "Ja" : "Nein"
                    }).ToArray();
            }
        }

        /// <summary>
        /// The number for a new service: one more than the highest number, deleted services
        /// included; 1 for the first.
        /// </summary>
        public int getNaechsteNr()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Leistung.Any() ? context.Leistung.Max(l => l.LeistungNr) + 1 : 1;
            }
        }

        /// <summary>
        /// Stores a new service. Returns false, storing nothing, if another non-deleted service
        /// has the same number.
        /// </summary>
        public bool leistungAnlegen(Leistung leistung)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                if (context.Leistung.Any(l => !l.Geloescht && l.LeistungNr == leistung.LeistungNr))
                    return false;
                try
                {
                    leistung.Geloescht = false;
                    context.Leistung.Add(leistung);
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
        /// Saves all columns of a service. Returns false, storing nothing, if another non-deleted
        /// service has the same number.
        /// </summary>
        public bool leistungAendern(Leistung leistung)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                if (context.Leistung.Any(l => !l.Geloescht && l.LeistungNr == leistung.LeistungNr && l.LeistungID != leistung.LeistungID))
                    return false;
                try
                {
                    leistung.Geloescht = false;
                    context.Leistung.Attach(leistung);
                    context.Entry(leistung).State = EntityState.Modified;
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
        /// Marks the service as deleted; it stays for the prices, wages and lessons that refer to
        /// it. Returns false if there is no such service.
        /// </summary>
        public bool leistungLoeschen(int leistungID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var leistung = context.Leistung.SingleOrDefault(l => l.LeistungID == leistungID);
                if (leistung == null)
                    return false;
                leistung.Geloescht = true;
                context.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// Selection list of the practical services, the non-deleted services billed by time with
        /// a vehicle (driving lessons), as the practice entries of a training guideline use them.
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getAuswahlListePraxis()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Leistung.Where(l => !l.Geloescht && l.FahrzeugAbhaengig && l.ZeitAbhaengig).OrderBy(l => l.LeistungNr)
                    .Select(l => new AuswahlItem<int, string> { Key = l.LeistungID, Value = l.LeistungName }).ToArray();
            }
        }
    }
}
