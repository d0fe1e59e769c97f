/*
 * Manages payroll entries (LohnListe), with each method opening and disposing its own context.
 * Reading and listing skip entries flagged Geloescht, and deleting only sets that flag.
 * LohnabrechnungUebersicht returns one string array per matching entry, with optional filters for
 * period and instructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.Logik.Fahrlehrer;

namespace lorleRix.Logik.Lohnabrechnung
{
    using System.Data.Entity;

    public class Lohnabrechnung : LogikBase
    {
        public Lohnabrechnung(string benutzername)
            : base(benutzername)
        {
        }

        public LohnListe lohnlisteDetail(int id)
        {
            using (var fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Single throws unless exactly one non-deleted entry has this ID.
                return fc.LohnListe.Single(e => e.LohnListeID == id && !e.Geloescht);
            }
        }

        public void Aendern(LohnListe lohnliste)
        {
            using (var fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Marking the detached object Modified writes all of its values.
                fc.Entry(lohnliste).State = EntityState.Modified;
                fc.SaveChanges();
            }
        }

        public void Anlegen(LohnListe lohnliste)
        {
            using (var fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                fc.LohnListe.Add(lohnliste);
                fc.SaveChanges();
            }
        }

        public void Loeschen(int id)
        {
            using (var fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Single also finds entries that are already deleted, and throws when the ID does
                // not exist.
                var l = fc.LohnListe.Single(e => e.LohnListeID == id);
                if (l != null)
                {
                    l.Geloescht = true;
                    fc.SaveChanges();
                }
            }
        }

        public string[][] LohnabrechnungUebersicht(string sortDir, DateTime? zeitraumVon, DateTime? zeitraumBis, int? fahrlehrerID)
        {
            using (var fc = new FahrschulContext(Benutzername, Fahrschule))
            {

                // A null sort direction becomes an empty string.
                sortDir = sortDir ?? "";
                var items = new List<string[]>();


                // An empty table returns an empty array.
                if (fc.LohnListe.Count() == 0)
                {
                    return items.ToArray();
                }

                int gueltigeSortierung = 0;
                Int32.TryParse(sortDir, out gueltigeSortierung);

                // Each filter applies only when its value is given, and both date bounds are
                // inclusive.
                var query = fc.LohnListe.Where(t => !t.Geloescht
                && (!zeitraumVon.HasValue || t.LohnListeDatum >= zeitraumVon)
                && (!zeitraumBis.HasValue || t.LohnListeDatum <= zeitraumBis)
                && (!fahrlehrerID.HasValue || t.FahrlehrerID == fahrlehrerID));

            if (query.Count() > 0)
            {
                foreach (var t in query)
                {
                    // Loads the instructor for each row; a missing instructor leaves the name
                    // column empty.
                    fc.Entry(t).Reference(p => p.Fahrlehrer).Load();
                    // Columns in order: instructor's first and last name, long date, Grundlohn and
                    // LohnListeID.
                    items.Add(new[] { t.Fahrlehrer != null ? t.Fahrlehrer.Vorname + " " + t.Fahrlehrer.Name : "",
                    t.LohnListeDatum.ToLongDateString(),
                    t.Grundlohn.ToString() ?? "",
                    t.LohnListeID.ToString() ?? ""
                    });
                }
            }

                return items.ToArray();
            }
        }
    }
}
