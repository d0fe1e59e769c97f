/*
 * Reads pupils through FahrschulContext for birthday queries: a table of birthdays that fall
 * inside a day-and-month window, and the list of pupils born in a given month. Each query opens
 * its own context from Benutzername and Fahrschule and builds its result in memory before that
 * context is disposed. The static GetAgeFromDate supplies the age column of the table.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using System;
using System.Collections.Generic;
using System.Linq;

namespace lorleRix.Logik.Geburtstage
{
    public class Geburtstage : LogikBase
    {

        public Geburtstage(string benutzername) : base(benutzername) { }
        /// <summary>
        /// Counts whole years up to today: subtract the birth year from this year, move the
        /// birthday into this year, and take one off if that date is still ahead; for example, a
        /// birthday of 10.05.2000 checked on 01.05.2024 gives 24, then 23.
        /// </summary>
        public static int GetAgeFromDate(DateTime birthday)
        {
            int years = DateTime.Today.Year - birthday.Year;
            birthday = birthday.AddYears(years);
            if (DateTime.Today.CompareTo(birthday) < 0)
                years--;
            return years;
        }

        /// <summary>
        /// Returns one string row per match: day and month, year, age, pupil code, name, class,
        /// status text and main instructor, in that order.
        /// </summary>
        public string[][] geburtstagUebersicht(DateTime datumVon, DateTime datumBis, string filter)
        {
            if (filter == null)
            {
                filter = "";
            }

            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                int intFilter;
                int.TryParse(filter, out intFilter);

                // Year 4 is a leap year, so a 29 February birthday still maps to a valid date and
                // month/day pairs compare across years. Only month and day of datumVon and datumBis
                // count; a range over the turn of the year (December to January) wraps.
                var time_start = new DateTime(4, datumVon.Month, datumVon.Day);
                var time_end = new DateTime(4, datumBis.Month, datumBis.Day);

                // The filter is a substring match on first or last name, and an empty filter keeps
                // every undeleted pupil; class and instructor come through navigation properties
                // in the same query.
                var list = context.Schueler.Where(x => x.Geloescht == false &&
                    (filter == "" || x.Vorname.Contains(filter) || x.Name.Contains(filter)))
                    .Select(e => new
                    {
                        e.Geburtsdatum,
                        e.SchuelerCode,
                        Name = e.Name + ", " + e.Vorname,
                        Klasse = e.BeantragteKlasse.KlassenBezeichnung,
                        e.Ausbildungsstatus,
                        Fahrlehrer = e.Stammfahrlehrer.Vorname + " " + e.Stammfahrlehrer.Name
                    }).ToList();

                List<string[]> ergebnis = new List<string[]>();

                foreach (var element in list)
                {
                    // A pupil whose row throws while being built is left out, and the remaining
                    // pupils are still processed.
                    try
                    {
                        var datum = new DateTime(4, element.Geburtsdatum.Month, element.Geburtsdatum.Day);
                        // When start is not after end, the window is the inclusive range between
                        // them; otherwise it wraps over the new year, so start 20.12 and end 10.01
                        // keep 28.12 and 05.01 but drop 15.06.
                        if (time_start <= time_end ? time_start <= datum && datum <= time_end : time_start <= datum || datum <= time_end)
                        {
                            // The date slices expect a dd.MM.yyyy short date format; the status
                            // text comes from the enum member's Display attribute, else its name.
                            string[] zeile = { element.Geburtsdatum.ToShortDateString().Substring(0,5),element.Geburtsdatum.ToShortDateString().Substring(6,4),GetAgeFromDate(element.Geburtsdatum).ToString(),element.SchuelerCode,element.Name.ToString(),element.Klasse,element.Ausbildungsstatus.GetType().GetMember(element.Ausbildungsstatus.ToString()).First().GetCustomAttributes(typeof(System.ComponentModel.DataAnnotations.DisplayAttribute), false).Cast<System.ComponentModel.DataAnnotations.DisplayAttribute>().Select(d => d.Name).DefaultIfEmpty(element.Ausbildungsstatus.ToString()).First(), element.Fahrlehrer };
                            ergebnis.Add(zeile);
                        }
                    }
                    catch (Exception)
                    {
                        // tue nichts
                    }
                }
                return ergebnis.ToArray();
            }
        }

        /// <summary>
        /// With showInactive true, returns every undeleted pupil born in the month; with false, it
        /// also requires Ausbildungsstatus at or below AntragWurdeGestellt in enum value order. A
        /// month outside 1 to 12 matches nobody.
        /// </summary>
        public IEnumerable<DatenVertrag.Schueler> getGeburtstagsTermine(int month, bool showInactive)
        {
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                List<DatenVertrag.Schueler> list = new List<DatenVertrag.Schueler>();
                if (showInactive == true)
                {
                    list = context.Schueler.Where(t => t.Geloescht == false
                       && t.Geburtsdatum.Month == month).ToList();
                }
                else
                {
                    list = context.Schueler.Where(t => t.Geloescht == false
                       && t.Ausbildungsstatus <= Ausbildungsstatus.AntragWurdeGestellt
                       && t.Geburtsdatum.Month == month).ToList();
                }
                // The list is already materialised by ToList, so it stays readable after the
                // context is disposed.
                return list;
            }
        }
    }
}
