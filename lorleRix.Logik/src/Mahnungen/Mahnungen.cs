/*
 * Manages dunning notices (Mahnung) for students: listing, loading, creating, editing and
 * cancelling them, plus an automatic run that moves students through three stages. Every method
 * opens its own FahrschulContext, so the automatic run reads with one context while anlegen and
 * loeschen each save through a separate one. None of these methods removes a notice row;
 * cancelling sets Storniert, and the overview and stage queries filter on that flag. Each new
 * notice gets a linked LeistungListe charge for its fee: aendern keeps that charge's price equal
 * to Gebuehr, and loeschen flags it deleted. Stage fees and titles come from the Anpassen settings
 * row.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.Logik.Helper;
using lorleRix.Logik.Leistungen;
using lorleRix.Logik.Rechnungswesen;
using System;
using System.Collections.Generic;
using System.Linq;

namespace lorleRix.Logik.Mahnungen
{
    /// <summary>
    /// Verwaltung der Mahnungen der Schüler anhand ihrer offenen Forderungen
    /// </summary>
    public class Mahnungen : LogikBase
    {
        public Mahnungen(string benutzername) : base(benutzername) { }

        /// <summary>
        /// Erzeugt eine Übersichtsliste aller Mahnungen
        /// </summary>
        /// <returns>Array der Liste von Mahnungs-Strings für Datenübersicht</returns>
        public string[][] mahnungUebersicht()
        {
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                List<string[]> result = new List<string[]>();

                // Cancelled notices are left out. Include fetches each Schueler in the same query,
                // so the name is available without a further load per notice.
                foreach (Mahnung item in context.Mahnung.Include("Schueler").Where(m => !m.Storniert))
                {
                    // Column order is ID, "Name, Vorname", short date, stage number, then amount
                    // and fee formatted with "c" as currency in the current culture.
                    result.Add(new string[] { item.MahnungID.ToString(),
                                              item.Schueler.Name + ", " + item.Schueler.Vorname,
                                              item.Datum.ToShortDateString(),
                                              item.Nr.ToString(),
                                              item.Betrag.ToString("c"),
                                              item.Gebuehr.ToString("c") });
                }

                return result.ToArray();
            }
        }

        /// <summary>
        /// Zeigt die Details einer bestimmten Mahnung an
        /// </summary>
        /// <param name="mahnungID">ID der Mahnung</param>
        /// <returns>Mahnung des angefragten MahnungID</returns>
        public Mahnung detail(int mahnungID)
        {
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Single throws if no notice has this ID. Schueler is included so the returned
                // notice already carries its student once the context is disposed.
                return context.Mahnung.Include("Schueler").Single(m => m.MahnungID == mahnungID);
            }
        }

        /// <summary>
        /// Legt eine Mahnung an
        /// </summary>
        /// <param name="mahnung">die neue anzulegende Mahnung</param>
        public void anlegen(Mahnung mahnung)
        {
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                Leistungen.Leistungen ausgabe = new Leistungen.Leistungen(Benutzername + "@" + Fahrschule);
                // The fee is billed through the standard dunning-fee service, which supplies the
                // LeistungID and the VAT rate for the charge.
                Leistung leistung = ausgabe.GetStandardLeistung(StandardLeistung.Mahngebuehren);
                // The charge takes the notice's student, fee and date. Because it hangs off the
                // notice, adding the notice saves both rows in one SaveChanges.
                mahnung.LeistungListe = new LeistungListe() { LeistungID = leistung.LeistungID, SchuelerID = mahnung.SchuelerID, Preis = mahnung.Gebuehr, MwStID = leistung.MwStID, Datum = mahnung.Datum };
                context.Mahnung.Add(mahnung);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Ändert die gewählte Mahnung
        /// </summary>
        /// <param name="mahnung">Die geänderten Mahnungsdaten</param>
        public void aendern(Mahnung mahnung)
        {
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // The incoming notice is detached, so it must be attached as modified before its
                // LeistungListe reference can be loaded from the database.
                context.Entry(mahnung).State = System.Data.Entity.EntityState.Modified;
                context.Entry(mahnung).Reference("LeistungListe").Load();
                // A notice without a linked charge is saved as it is. Where a charge exists, its
                // price is set to the edited fee so the billed amount follows the notice.
                if (mahnung.LeistungListe != null)
                {
                    mahnung.LeistungListe.Preis = mahnung.Gebuehr;
                }
                context.SaveChanges();
            }
        }

        /// <summary>
        /// löschsche eine ausgewählte Mahnung
        /// </summary>
        /// <param name="mahnungID">ID der gewählten Mahnung</param>
        public void loeschen(int mahnungID)
        {
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Single throws if the ID does not exist. LeistungListe is included so the linked
                // charge can be flagged in the same save.
                Mahnung mahnung = context.Mahnung.Include("LeistungListe").Single(m => m.MahnungID == mahnungID);
                // The notice is cancelled rather than deleted, which drops it from the overview
                // and from the stage count used by the automatic run.
                mahnung.Storniert = true;
                if (mahnung.LeistungListe != null)
                {
                    mahnung.LeistungListe.Geloescht = true;
                }
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Ermittelt alle Schüler, die eine neue Mahnnung benötigen oder bei denen die Mahnung aktualisiert werden muss
        /// </summary>
        /// <param name="angelegt">Anzahl der neu angelegten Mahnungen</param>
        /// <param name="aktualisiert">Anzahl der auf die nächste Mahnstufe gesetzten Mahnungen</param>
        /// <returns>-2 wenn die automatische Mahnungserstellung nicht aktiviert ist,-1 wenn die Anapassungen Tabelle nicht gefüllt ist, 1 wenn alles normal läuft</returns>
        public int MahnungenAutomatischErstellen(out int angelegt, out int aktualisiert)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Both counters are zeroed first, so the -1 and -2 returns also report zero.
                angelegt = 0;
                aktualisiert = 0;
                // Anpassungen laden
                DatenVertrag.Anpassen anpassung = context.Anpassen.SingleOrDefault();
                if (anpassung != null)
                {
                    if (anpassung.MahnungserstellungAutomatisch)
                    {
                        Text text = context.Text.FirstOrDefault();
                        // Minimum open amount. A student is reminded only when the unpaid sum at a
                        // stage's cutoff reaches this value.
                        decimal Betrag = anpassung.MahnungserstellungMindestbetrag;

                        Rechnungswesen.Rechnungswesen reo = new Rechnungswesen.Rechnungswesen(Benutzer);

                        foreach (var schueler in context.Schueler)
                        {
                            // The stage is the highest Nr among the student's active notices.
                            // Adding 0 to the list keeps Max from failing when there are none. For
                            // example, active Nr {1} gives {1, 0} and stage 1, while no notices
                            // give {0} and stage 0.
                            int mahnungsStufe = 0;
                            var mahnungen = context.Mahnung.Where(m => m.SchuelerID == schueler.SchuelerID && !m.Storniert);
                            var mahnungenListe = mahnungen.Select(m => m.Nr).ToList();
                            mahnungenListe.Add(0);
                            if (mahnungenListe.Max() > 0)
                            {
                                mahnungsStufe = mahnungen.Max(m => m.Nr);
                            }

                            decimal sollstand = reo.berechneSummeForderungen(schueler.SchuelerID, DateTime.Today);
                            decimal summeZahlungen = reo.berechneSummeZahlungen(schueler.SchuelerID, null);
                            // Open amount is charges due up to today minus payments, clamped at 0
                            // so an overpayment never counts as negative debt. If even this amount
                            // is below the minimum, the student is skipped without the stage
                            // checks.
                            decimal mahnBetrag = Math.Max(sollstand - summeZahlungen, 0);

                            if (mahnBetrag >= Betrag)
                            {
                                // Stage checks run from highest to lowest. Each one recomputes the
                                // open amount using only charges due before today minus that
                                // stage's day setting, so older debts decide the escalation.
                                sollstand = reo.berechneSummeForderungen(schueler.SchuelerID, DateTime.Today.AddDays(-anpassung.MahnungserstellungTage3));
                                summeZahlungen = reo.berechneSummeZahlungen(schueler.SchuelerID, null);
                                mahnBetrag = Math.Max(sollstand - summeZahlungen, 0);

                                // Stage 3 is issued only if the student currently holds a stage 2
                                // notice. A student already at stage 3 fails all three checks and
                                // gets nothing new.
                                if (mahnBetrag >= Betrag && mahnungsStufe == 2)
                                {
                                    // Fetches the student's current active notice so it can be
                                    // cancelled once its successor exists.
                                    Mahnung Mahnung = context.Mahnung.Single(m => m.SchuelerID == schueler.SchuelerID && !m.Storniert);
                                    Mahnung newMahnung = new Mahnung();

                                    newMahnung.Betrag = mahnBetrag;
                                    newMahnung.Datum = DateTime.Now;
                                    newMahnung.Gebuehr = Mahngebuehr(3);
                                    newMahnung.LeistungenBis = DateTime.Now;
                                    newMahnung.MahnungFuss = text.MahnungFuss3;
                                    newMahnung.MahnungKopf = text.MahnungKopf3;
                                    newMahnung.Nr = 3;
                                    newMahnung.SchuelerID = schueler.SchuelerID;
                                    newMahnung.Storniert = false;

                                    // The new notice is saved first and the old one cancelled
                                    // afterwards, each through its own context, so the student
                                    // ends with one active notice at the higher stage.
                                    anlegen(newMahnung);
                                    loeschen(Mahnung.MahnungID);
                                    aktualisiert += 1;
                                }
                                else
                                {
                                    // Example: minimum 10, charges due before today minus Tage2
                                    // total 150, payments 100. The open amount is 50, and a
                                    // student at stage 1 gets a stage 2 notice with fee
                                    // Mahngebuehr(2) while the stage 1 notice is cancelled.
                                    sollstand = reo.berechneSummeForderungen(schueler.SchuelerID, DateTime.Today.AddDays(-anpassung.MahnungserstellungTage2));
                                    summeZahlungen = reo.berechneSummeZahlungen(schueler.SchuelerID, null);
                                    mahnBetrag = Math.Max(sollstand - summeZahlungen, 0);

                                    if (mahnBetrag >= Betrag && mahnungsStufe == 1)
                                    {
                                        Mahnung Mahnung = context.Mahnung.Single(m => m.SchuelerID == schueler.SchuelerID && !m.Storniert);
                                        Mahnung newMahnung = new Mahnung();

                                        newMahnung.Betrag = mahnBetrag;
                                        newMahnung.Datum = DateTime.Now;
                                        newMahnung.Gebuehr = Mahngebuehr(2);
                                        newMahnung.LeistungenBis = DateTime.Now;
                                        newMahnung.MahnungFuss = text.MahnungFuss2;
                                        newMahnung.MahnungKopf = text.MahnungKopf2;
                                        newMahnung.Nr = 2;
                                        newMahnung.SchuelerID = schueler.SchuelerID;
                                        newMahnung.Storniert = false;

                                        anlegen(newMahnung);
                                        aktualisiert += 1;
                                        loeschen(Mahnung.MahnungID);
                                    }
                                    else
                                    {
                                        sollstand = reo.berechneSummeForderungen(schueler.SchuelerID, DateTime.Today.AddDays(-anpassung.MahnungserstellungTage1));
                                        summeZahlungen = reo.berechneSummeZahlungen(schueler.SchuelerID, null);
                                        mahnBetrag = Math.Max(sollstand - summeZahlungen, 0);

                                        // Only a student with no active notice gets a first
                                        // notice. This case creates a notice without cancelling
                                        // one, so it is counted in angelegt rather than
                                        // aktualisiert.
                                        if (mahnBetrag >= Betrag && mahnungsStufe == 0)
                                        {
                                            Mahnung newMahnung = new Mahnung();

                                            newMahnung.Betrag = mahnBetrag;
                                            newMahnung.Datum = DateTime.Now;
                                            newMahnung.Gebuehr = Mahngebuehr(1);
                                            newMahnung.LeistungenBis = DateTime.Now;
                                            newMahnung.MahnungFuss = text.MahnungFuss1;
                                            newMahnung.MahnungKopf = text.MahnungKopf1;
                                            newMahnung.Nr = 1;
                                            newMahnung.SchuelerID = schueler.SchuelerID;
                                            newMahnung.Storniert = false;

                                            anlegen(newMahnung);
                                            angelegt += 1;
                                        }
                                    }
                                }
                            }
                        }

                        // Returns 1 after all students are processed, even when nothing was
                        // created or updated.
                        return 1;
                    }
                    else
                    {
                        return (-2); // Automatische Mahnungserstellung nicht aktiviert
                    }
                }
                else
                {
                    return (-1); // Anpassungen nicht gefüllt
                }
            }
        }

        /// <summary>
        /// Gibt die Gebühren der jeweiligen Mahnung zurück
        /// </summary>
        /// <param name="mahnungsNummer">Die Nummer der Mahung anhand ihrer Mahnungsstufe</param>
        /// <returns>Die zu erhebendn Gebühr der Mahnung</returns>
        public decimal Mahngebuehr(int mahnungsNummer)
        {
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Takes the first settings row. Without one, or for a stage number outside 1 to 3,
                // the fee stays 0.
                DatenVertrag.Anpassen anpassung = context.Anpassen.FirstOrDefault();
                decimal gebuehr = 0;
                if (anpassung != null)
                {
                    switch (mahnungsNummer)
                    {
                        case 1:
                            gebuehr = anpassung.Mahnungsgebuehr1;
                            break;
                        case 2:
                            gebuehr = anpassung.Mahnungsgebuehr2;
                            break;
                        case 3:
                            gebuehr = anpassung.Mahnungsgebuehr3;
                            break;
                    }
                }

                return gebuehr;
            }
        }

        /// <summary>
        /// Gibt die Bezeichnung der jeweiligen Mahnung zurück
        /// </summary>
        /// <param name="mahnungsNummer">Die Nummer der Mahung anhand ihrer Mahnungsstufe</param>
        /// <returns>Die Bezeichnung der Mahnung, die standardmäßig im Mahnungsdokument auftaucht</returns>
        public string bezeichnung(int mahnungsNummer)
        {
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                DatenVertrag.Anpassen anpassung = context.Anpassen.FirstOrDefault();
                // "Mahnung" is kept when there is no settings row or the stage number is not 1, 2
                // or 3.
                string bezeichnung = "Mahnung";

                if (anpassung != null)
                {
                    switch (mahnungsNummer)
                    {
                        case 1:
                            bezeichnung = anpassung.MahnungsBezeichnung1;
                            break;
                        case 2:
                            bezeichnung = anpassung.MahnungsBezeichnung2;
                            break;
                        case 3:
                            bezeichnung = anpassung.MahnungsBezeichnung3;
                            break;
                    }
                }

                return bezeichnung;
            }
        }
    }
}
