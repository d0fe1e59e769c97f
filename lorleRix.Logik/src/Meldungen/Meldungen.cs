/*
 * Reads, adds and deletes Meldung rows, opening a fresh context from GetFahrschulContext in each
 * call. One overview flattens every row into string arrays, the other returns the entities created
 * after a given time and not after now. Adding skips a message whose creation date and text both
 * match an existing row; deleting removes the row outright.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.DatenVertrag.braneliaDB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace lorleRix.Logik.Meldungen
{
    public class Meldungen : LogikBase
    {
        public Meldungen(string benutzername)
            : base(benutzername)
        { }

        /// <summary>
        /// Erstellt eine Übersicht aller Meldungen.
        /// </summary>
        /// <returns>Array aller Nachrichten</returns>
        public string[][] meldungenUebersicht()
        {
            using (FahrschulContext context = GetFahrschulContext())
            {
                List<string[]> Meldunglist = new List<string[]>();

                // If the set is null or has no rows, an empty array is returned.
                if (context.Meldung != null)
                {
                    // Only the four displayed columns are selected, not whole entities.
                    var temp = context.Meldung
                        .Select(x => new
                        {
                            MeldungID = x.MeldungID,
                            ErstellungsDatum = x.ErstellungsDatum,
                            Text = x.Text,
                            MeldungTyp = x.MeldungTyp
                        });

                    foreach (var item in temp) // Liste bearbeiten  
                    {
                        // Column order is ID, creation date as text, message text, and the type in
                        // lower case.
                        Meldunglist.Add(new string[]{item.MeldungID.ToString(),
                            item.ErstellungsDatum.ToString(),
                            item.Text,
                            item.MeldungTyp.ToLower()});
                    }
                }
                return Meldunglist.ToArray();
            }
        }
        /// <summary>
        /// Erstellt eine Übersicht der Meldungen,die in einem
        /// angegebenen Zeitraum liegen.
        /// </summary>
        /// <param name="letzteAktualisierung">Zeitpunkt der letztenAktualisierung</param>
        /// <returns>Meldungs-Liste</returns>
        public IEnumerable<lorleRix.DatenVertrag.braneliaDB.Meldung> meldungenUebersicht(DateTime letzteAktualisierung)
        {
            using (FahrschulContext context = GetFahrschulContext())
            {
                List<Meldung> tempList = new List<Meldung>();
                if (context.Meldung != null)
                {
                    // CompareTo > 0 excludes a row stamped exactly at letzteAktualisierung, and
                    // CompareTo(Now) < 1 excludes rows dated in the future. With a last update at
                    // 10:00 and now 12:00, rows at 10:00 and 13:00 are left out and 11:30 is
                    // returned.
                    foreach (var temp in context.Meldung
                        .Where(x => x.ErstellungsDatum.CompareTo(letzteAktualisierung) > 0
                            && x.ErstellungsDatum.CompareTo(DateTime.Now) < 1))
                    {
                        tempList.Add(temp);
                    }
                }
                // The rows are copied into a list, so the result stays usable after the context is
                // disposed.
                return tempList;
            }
        }
        /// <summary>
        /// Löscht eine Meldung anhand ihrer ID
        /// </summary>
        /// <param name="MeldungID">Primary-Key der Meldung</param>
        public void meldungLoeschen(int MeldungID)
        {
            using (FahrschulContext context = GetFahrschulContext())
            {
                Meldung m = context.Meldung.Single(e => e.MeldungID == MeldungID);
                // Marking the row Deleted removes it on save; Single above throws if the ID does
                // not exist.
                context.Entry(m).State = System.Data.Entity.EntityState.Deleted;
                context.SaveChanges();
            }
        }
        /// <summary>
        /// Legt eine Meldung an.
        /// </summary>
        /// <param name="neueMeldung">neue Meldung</param>
        public void meldungAnlegen(lorleRix.DatenVertrag.braneliaDB.Meldung neueMeldung)
        {
            using (FahrschulContext context = GetFahrschulContext())
            {
                bool Vorhanden = false;
                // Any row with the same creation date and the same text counts as an existing
                // copy.
                foreach (var item in context.Meldung.Where(x => x.ErstellungsDatum.CompareTo(neueMeldung.ErstellungsDatum) == 0
                    && x.Text.CompareTo(neueMeldung.Text) == 0))
                {
                    Vorhanden = true;
                }
                // A duplicate is skipped without an error, so the caller cannot tell whether a row
                // was added.
                if (!Vorhanden)
                {
                    context.Meldung.Add(neueMeldung);
                    context.SaveChanges();
                }
            }
        }
    }
}
