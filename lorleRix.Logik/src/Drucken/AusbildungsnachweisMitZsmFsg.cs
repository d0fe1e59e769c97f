/*
 * Builds the data set for a printed training record of driving students: for each selected student
 * and each class the application covers, it writes one or more pages made of a student header row
 * plus fixed numbers of theory, driving lesson and instructor slot rows. The slot counts per page
 * come from the constructor. A page index advances until every list fits within the slots printed
 * so far, and each page gets its own student row whose ID links that page's child rows.
 * getVerwandteKlassenIds lets class-dependent theory from related classes count for a class. The
 * report document passed in is handed back unchanged by GetEmptyReportDocument.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.Drucken;
using lorleRix.Drucken.DataSources.DsAusbildung;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;

namespace lorleRix.Logik.Drucken
{
    /// <summary>
    /// Print job for the training record; the four constructor counts fix how many rows of each
    /// kind one page holds.
    /// </summary>
    public class AusbildungsnachweisMitZsmFsg : DruckenBase
    {
        /// <summary>
        /// Report document supplied by the caller and returned as is by GetEmptyReportDocument.
        /// </summary>
        CrystalDecisions.CrystalReports.Engine.ReportDocument doc;
        /// <summary>
        /// Theory slots per page: page number from covers lesson indexes from*anzTheorie up to, but
        /// not including, (from+1)*anzTheorie.
        /// </summary>
        int anzTheorie;
        /// <summary>
        /// Instructor slots per page, laid out the same way as the theory slots.
        /// </summary>
        int anzFahrlehrer;
        /// <summary>
        /// Driving lesson slots per page; the summary rows for special drives also take slots here.
        /// </summary>
        int anzLeistungen;
        /// <summary>
        /// When true, every slot row is written empty, but the number of pages still follows the
        /// student's real lesson and instructor counts.
        /// </summary>
        bool nurPflichtfelder;

        public AusbildungsnachweisMitZsmFsg(string benutzername, CrystalDecisions.CrystalReports.Engine.ReportDocument doc, int anzTheorie, int anzFahrlehrer, int anzLeistungen, bool nurPflichtfelder)
            : base(benutzername)
        {
            this.doc = doc;
            this.anzTheorie = anzTheorie;
            this.anzFahrlehrer = anzFahrlehrer;
            this.anzLeistungen = anzLeistungen;
            this.nurPflichtfelder = nurPflichtfelder;
        }

        protected override CrystalDecisions.CrystalReports.Engine.ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        /// <summary>
        /// Returns the database IDs of all non-deleted classes in the same hard-coded group as the
        /// given designation, e.g. "B96" yields the IDs found for B, B Automatik, B192, B96,
        /// Bab2Jahre and Bbis2Jahre.
        /// </summary>
        private List<int> getVerwandteKlassenIds(string beantragteKlasse)
        {
            List<int> grpIDs = new List<int>();
            // Null or empty input returns an empty list without opening a database context.
            if (beantragteKlasse == null || beantragteKlasse == "")
                return grpIDs;
            List<string> grpA = new List<string>();
            List<string> grpB = new List<string>();
            List<string> grpC1 = new List<string>();
            List<string> grpCE = new List<string>();
            List<string> grpD = new List<string>();

            // A designation that is in none of the five groups leaves verwandteKlassen empty, so
            // the method returns an empty list.
            grpA.Add("A");
            grpA.Add("A beschränkt");
            grpA.Add("A unbeschränkt");
            grpA.Add("A Automatik");
            grpA.Add("A1");
            grpA.Add("A1 Automatik");
            grpA.Add("A1ab2Jahre");
            grpA.Add("A1bis2Jahre");
            grpA.Add("A2");
            grpA.Add("A2 Automatik");
            grpA.Add("A2ab2Jahre");
            grpA.Add("A2bis2Jahre");
            grpA.Add("AM");
            grpA.Add("Mofa");

            grpB.Add("B");
            grpB.Add("B Automatik");
            grpB.Add("B192");
            grpB.Add("B96");
            grpB.Add("Bab2Jahre");
            grpB.Add("Bbis2Jahre");

            grpC1.Add("C");
            grpC1.Add("C1");
            grpC1.Add("C1ab2Jahre");
            grpC1.Add("C1bis2Jahre");
            grpC1.Add("C1E");
            grpC1.Add("Cab2Jahre");
            grpC1.Add("Cbis2Jahre");

            grpCE.Add("CE");

            grpD.Add("D");
            grpD.Add("D1");

            List<string> verwandteKlassen = new List<string>();
            using (FahrschulContext db = new FahrschulContext(this.Benutzername, Fahrschule))
            {
                // Groups are tested in the order A, B, C1, CE, D and the first match wins; "C"
                // belongs to grpC1, while "CE" forms a group of its own.
                if (grpA.Contains(beantragteKlasse))
                {
                    verwandteKlassen = grpA;
                }
                else if (grpB.Contains(beantragteKlasse))
                {
                    verwandteKlassen = grpB;
                }
                else if (grpC1.Contains(beantragteKlasse))
                {
                    verwandteKlassen = grpC1;
                }
                else if (grpCE.Contains(beantragteKlasse))
                {
                    verwandteKlassen = grpCE;
                }
                else if (grpD.Contains(beantragteKlasse))
                {
                    verwandteKlassen = grpD;
                }
                foreach (string strKlass in verwandteKlassen)
                {
                    // One query per name; FirstOrDefault takes the first non-deleted class with
                    // exactly that designation, and names with no such class are skipped, so the
                    // result can be shorter than the group.
                    Fuehrerscheinklasse tempGrpKlasse = db.Fuehrerscheinklasse.Where(x => x.Geloescht == false && x.KlassenBezeichnung == strKlass).FirstOrDefault();
                    if (tempGrpKlasse != null)
                    {
                        grpIDs.Add(tempGrpKlasse.KlasseID);
                    }
                }
            }
            return grpIDs;
        }

        /// <summary>
        /// Fills the Ausbildungsnachweis data set: one or more Schueler rows per selected student
        /// and class, each with anzTheorie Unterricht rows, anzLeistungen Fahrten rows,
        /// anzFahrlehrer Fahrlehrer rows and a Texte row keyed by that Schueler row's ID.
        /// </summary>
        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
            using (FahrschulContext db = new FahrschulContext(this.Benutzername, Fahrschule))
            {
                var ds = new lorleRix.Drucken.DataSources.DsAusbildung.Ausbildungsnachweis();
                
                foreach (int id in parameter.AuswahlDatensaetze)
                {
                    // Single throws unless exactly one student has this ID; the Include paths load
                    // the navigation properties read below.
                    var schueler = db.Schueler
                        .Include("VorhandeneKlassen")
                        .Include("BeantragteKlasse.MehrfachklassenGrundklassen")
                        .Include("Leistungen.Leistung")
                        .Include("Leistungen.Fahrlehrer")
                        .Include("Leistungen.Fahrzeug")
                        .Include("Anwesenheiten.Unterricht.Thema")
                        .Include("Anwesenheiten.Unterricht.Fahrlehrer")
                        .Single(x => x.SchuelerID == id);

                    var zugeordneteKlassen = new List<Fuehrerscheinklasse>();
                    // A multiple class yields one separate record per base class; any other class
                    // yields a single record.
                    if (schueler.BeantragteKlasse.Ist_Mehrfachklasse)
                    {
                        zugeordneteKlassen.AddRange(schueler.BeantragteKlasse.MehrfachklassenGrundklassen);
                    }
                    else
                    {
                        zugeordneteKlassen.Add(schueler.BeantragteKlasse);
                    }

                    for (int im = 0; im < zugeordneteKlassen.Count; im++)
                    {
                        var klasse = zugeordneteKlassen[im];
                        // Page index for the current class; it is raised at the end of the while
                        // body until the fit check passes.
                        int from = 0;
                        // Left only through the break at the fit check below; each pass writes one
                        // complete page.
                        while (true)
                        {

                            var row = ds.Schueler.NewSchuelerRow();
                            // The ID is the running row count, not the database ID, so every page
                            // gets a new value (0, 1, 2, ...) that links its child rows to it.
                            row.SchuelerID = ds.Schueler.Count;
                            row.NachweisFuerKlasse = klasse.KlassenBezeichnung;
                            row.Name = schueler.Name;
                            row.Vorname = schueler.Vorname;
                            row.Strasse = schueler.Strasse;
                            row.PlzOrt = schueler.Plz + " " + schueler.Ort;
                            row.Geburtsdatum = schueler.Geburtsdatum.ToShortDateString();
                            row.BeantragteKlasse = schueler.BeantragteKlasse.KlassenBezeichnung;
                            string strVorbesitzklassen = "";
                            // Joins the non-empty designations of previously held classes with ",
                            // ", e.g. "A1, B".
                            for (int vbesitzKlassen = 0; vbesitzKlassen < schueler.VorhandeneKlassen.Count; vbesitzKlassen++)
                            {
                                if (!String.IsNullOrEmpty(schueler.VorhandeneKlassen[vbesitzKlassen].Klasse))
                                {
                                    strVorbesitzklassen += (strVorbesitzklassen.Length > 0 ? ", " : "") + schueler.VorhandeneKlassen[vbesitzKlassen].Klasse;
                                }
                            }
                            row.Vorbesitzklasse = strVorbesitzklassen;
                            ds.Schueler.AddSchuelerRow(row);

                            /*Unterricht Einträge*/
                            List<Anwesenheit> grundstoffAnwesenheiten = schueler.Anwesenheiten.Where(x => !x.Unterricht.Geloescht && !x.Unterricht.Dirty && x.Unterricht.Thema != null && x.Unterricht.Thema.ThemaTyp == ThemaTyp.Grundstoff)
                                .OrderBy(x => x.Unterricht.Datum).ThenBy(x => x.Unterricht.Anfangszeit).ToList();
                            // Stays empty when nurPflichtfelder is true; otherwise it is filled
                            // with the class-dependent lessons further down. Unlike these, the
                            // Grundstoff lessons above are not filtered by class.
                            List<Anwesenheit> klassenAnwesenheiten = new List<Anwesenheit>();
                            /*Leistungen Einträge*/
                            List<LeistungListe> fahrstunden = schueler.Leistungen.Where(x => !x.Geloescht && !x.Dirty && x.KlasseID == klasse.KlasseID && x.Leistung.FahrzeugAbhaengig && x.Leistung.LehrerAbhaengig
                                && x.Leistung.SchuelerAbhaengig && x.Leistung.ZeitAbhaengig && x.FahrlehrerID.HasValue && x.FahrzeugID.HasValue).OrderBy(x => x.Datum).ThenBy(x => x.Anfangszeit).ToList();

                            // The driving lessons above are limited to this class, to services
                            // that depend on vehicle, instructor, student and time, and to entries
                            // with instructor and vehicle set; these two queries pick out motorway
                            // and cross-country drives from them.
                            var autobahnfahrten = fahrstunden.Where(x => x.Leistung.Standardleistung.Equals(StandardLeistung.Autobahnfahrt));
                            var ueberlandfahrten = fahrstunden.Where(x => x.Leistung.Standardleistung.Equals(StandardLeistung.Ueberlandfahrt));

                            // First computed while klassenAnwesenheiten is still empty; the
                            // nurPflichtfelder branch keeps this list and uses it only in the fit
                            // check.
                            var fahrlehrerIDs = fahrstunden.Select(x => x.FahrlehrerID)
                                .Concat(grundstoffAnwesenheiten.Select(x => x.Unterricht.FahrlehrerID))
                                .Concat(klassenAnwesenheiten.Select(x => x.Unterricht.FahrlehrerID))
                                .Distinct().ToArray();
                            /*Fahrlehrer Einträge*/
                            List<DatenVertrag.Fahrlehrer> fahrlehrerListe = db.Fahrlehrer.Where(x => fahrlehrerIDs.Contains(x.FahrlehrerID)).ToList();

                            /*Minimalanzahl der Leerdatensätze pro Ausbildungsbestätigung hinzufügen*/
                            /*Unterricht*/

                            if (!nurPflichtfelder)
                            {
                                // Related class IDs for this class's designation; a designation
                                // outside all groups gives an empty list and thus the else branch.
                                List<int> groupIDs = getVerwandteKlassenIds(klasse.KlassenBezeichnung);
                                // Only when the class itself was found in its group do
                                // class-dependent lessons of every class in the group count for
                                // it.
                                if (groupIDs.Contains(klasse.KlasseID))
                                {
                                    //prüfen ob Gruppen unterricht anwenden, ansonsten normaler unterricht
                                    klassenAnwesenheiten = schueler.Anwesenheiten.Where(x =>
                                    {
                                        // Keeps non-deleted, non-dirty lessons of any group class
                                        // with a theme; the lambda returns true only for
                                        // class-dependent themes.
                                        if (!x.Unterricht.Geloescht && !x.Unterricht.Dirty && x.Unterricht.KlasseID != null &&
                                                    groupIDs.Contains(x.Unterricht.KlasseID ?? -1) && x.Unterricht.Thema != null)
                                        {
                                            return x.Unterricht.Thema.ThemaTyp == ThemaTyp.Klassenabhaengig;
                                        }
                                        return false;
                                    }).OrderBy(x => x.Unterricht.Datum).ThenBy(x => x.Unterricht.Anfangszeit).ToList();
                                }
                                else
                                {
                                    klassenAnwesenheiten = schueler.Anwesenheiten.Where(x =>
                                    {
                                        // Same filter as above, but the lesson must belong to
                                        // exactly this class.
                                        if (!x.Unterricht.Geloescht && !x.Unterricht.Dirty && x.Unterricht.KlasseID == klasse.KlasseID && x.Unterricht.Thema != null)
                                        {
                                            return x.Unterricht.Thema.ThemaTyp == ThemaTyp.Klassenabhaengig;
                                        }
                                        return false;
                                    }).OrderBy(x => x.Unterricht.Datum).ThenBy(x => x.Unterricht.Anfangszeit).ToList();
                                }

                                // Recomputed now that klassenAnwesenheiten is filled, so
                                // instructors of class-dependent lessons are listed too.
                                fahrlehrerIDs = fahrstunden.Select(x => x.FahrlehrerID)
                                    .Concat(grundstoffAnwesenheiten.Select(x => x.Unterricht.FahrlehrerID))
                                    .Concat(klassenAnwesenheiten.Select(x => x.Unterricht.FahrlehrerID))
                                    .Distinct().ToArray();
                                fahrlehrerListe = db.Fahrlehrer.Where(x => fahrlehrerIDs.Contains(x.FahrlehrerID)).ToList();

                                // Slot window for this page, e.g. with anzTheorie = 14 and from =
                                // 1, indexes 14 to 27 are written.
                                for (int i = (from * anzTheorie); i < (anzTheorie * (from + 1)); i++)
                                {
                                    var utrow = ds.Unterricht.NewUnterrichtRow();
                                    utrow.AnwesenheitID = ds.Unterricht.Rows.Count;
                                    utrow.SchuelerID = row.SchuelerID;
                                    // Grundstoff lessons go into the G columns and class-dependent
                                    // lessons into the E columns of the same row; a slot past the
                                    // end of a list leaves its columns blank.
                                    if (i < grundstoffAnwesenheiten.Count)
                                    {
                                        var unterricht = grundstoffAnwesenheiten[i].Unterricht;
                                        utrow.GDatum = unterricht.Datum.ToShortDateString();
                                        utrow.GThema = (unterricht.Thema.ThemaNr.ToString() ?? "");
                                        utrow.GDauer = (unterricht.Dauer.ToString() ?? "");
                                        // The instructor number is printed only when the lesson
                                        // has an instructor ID.
                                        utrow.GFlNr = (unterricht.FahrlehrerID.HasValue ? unterricht.Fahrlehrer.FahrlehrerNr.ToString() ?? "" : "");
                                    }
                                    if (i < klassenAnwesenheiten.Count)
                                    {
                                        var unterricht = klassenAnwesenheiten[i].Unterricht;
                                        utrow.EDatum = unterricht.Datum.ToShortDateString();
                                        utrow.EThema = (unterricht.Thema.ThemaNr.ToString() ?? "");
                                        utrow.EDauer = (unterricht.Dauer.ToString() ?? "");
                                        utrow.EFlNr = (unterricht.FahrlehrerID.HasValue ? unterricht.Fahrlehrer.FahrlehrerNr.ToString() ?? "" : "");
                                    }
                                    ds.Unterricht.AddUnterrichtRow(utrow);
                                }

                                /*Fahrten*/
                                bool isDescGesamtSonderLeistung = false;
                                // These flags are declared inside the while body, so they start
                                // out false again on every page.
                                bool isDescGesamtAutobahnLeistung = false;
                                bool isDescGesamtUeberlandLeistung = false;
                                // Same slot window as the theory rows, using anzLeistungen.
                                for (int i = (from * anzLeistungen); i < (anzLeistungen * (from + 1)); i++)
                                {
                                    var row3 = ds.Fahrten.NewFahrtenRow();
                                    row3.LeistungListeID = ds.Fahrten.Count;
                                    row3.SchuelerID = row.SchuelerID;
                                    if (i < fahrstunden.Count)
                                    {
                                        var data = fahrstunden[i];
                                        row3.Datum = data.Datum.ToShortDateString();
                                        // A missing start time prints "Fehler"; otherwise the time
                                        // is written as hours and minutes.
                                        row3.Uhrzeit = data.Anfangszeit.HasValue ? data.Anfangszeit.Value.ToString(@"hh\:mm") : "Fehler";

                                        row3.LeistungName = data.Leistung.LeistungName;
                                        row3.Dauer = (data.Dauer.ToString() ?? "");
                                        row3.FlNr = (data.Fahrlehrer.FahrlehrerNr.ToString() ?? "");
                                        // "A" marks a lesson in a vehicle with automatic
                                        // transmission, "S" any other vehicle.
                                        row3.AutomatikShortString = (data.Fahrzeug.Ist_Automatik ? "A" : "S");
                                    }
                                    else if (!isDescGesamtSonderLeistung || !isDescGesamtAutobahnLeistung || !isDescGesamtUeberlandLeistung)
                                    {
                                        // Once this page's driving lessons are used up, the next
                                        // free slots get, in turn, the heading "Summe der
                                        // Sonderfahrten", the motorway total and the cross-country
                                        // total; any further slots stay blank.
                                        if (autobahnfahrten != null || ueberlandfahrten != null)
                                        {
                                            if (!isDescGesamtSonderLeistung)
                                            {
                                                row3.Datum = (" ");
                                                row3.LeistungName = ("Summe der Sonderfahrten");
                                                row3.Uhrzeit = (" ");
                                                row3.Dauer = (" ");
                                                row3.FlNr = (" ");
                                                row3.AutomatikShortString = (" ");
                                                isDescGesamtSonderLeistung = true;
                                            }
                                            else if (autobahnfahrten != null && !isDescGesamtAutobahnLeistung)
                                            {
                                                row3.Datum = (" ");
                                                row3.LeistungName = ("Autobahn");
                                                // Sums the nullable durations of the motorway drives
                                                // and prints 0 when the sum is null.
                                                row3.Dauer = (autobahnfahrten.Sum(x => x.Dauer) ?? 0).ToString();
                                                row3.Uhrzeit = (" ");
                                                row3.FlNr = (" ");
                                                row3.AutomatikShortString = (" ");
                                                isDescGesamtAutobahnLeistung = true;
                                            }
                                            else if (ueberlandfahrten != null && !isDescGesamtUeberlandLeistung)
                                            {
                                                row3.Datum = (" ");
                                                row3.LeistungName = ("Überland");
                                                row3.Dauer = (ueberlandfahrten.Sum(x => x.Dauer) ?? 0).ToString();
                                                row3.Uhrzeit = (" ");
                                                row3.FlNr = (" ");
                                                row3.AutomatikShortString = (" ");
                                                isDescGesamtUeberlandLeistung = true;
                                            }
                                        }
                                    }
                                    ds.Fahrten.AddFahrtenRow(row3);
                                }

                                /*Fahrlehrer*/
                                for (int i = (from * anzFahrlehrer); i < (anzFahrlehrer * (from + 1)); i++)
                                {
                                    // Same slot window again with anzFahrlehrer; instructors
                                    // appear in the order the database query returns them.
                                    var row4 = ds.Fahrlehrer.NewFahrlehrerRow();
                                    row4.FahrlehrerID = ds.Fahrlehrer.Count;
                                    row4.SchuelerID = row.SchuelerID;
                                    if (i < fahrlehrerListe.Count)
                                    {
                                        // Printed as "Name, Vorname".
                                        row4.FlName = fahrlehrerListe[i].Name + ", " + fahrlehrerListe[i].Vorname;
                                        row4.FlNr = (fahrlehrerListe[i].FahrlehrerNr.ToString() ?? "");
                                    }
                                    ds.Fahrlehrer.AddFahrlehrerRow(row4);
                                }
                            }
                            else
                            {
                                /*Unterricht*/
                                for (int i = 0; i < anzTheorie; i++)
                                {
                                    // With nurPflichtfelder set, each page still gets anzTheorie
                                    // empty theory rows, since this loop starts at 0 and not at
                                    // the page offset.
                                    var utrow = ds.Unterricht.NewUnterrichtRow();
                                    utrow.AnwesenheitID = ds.Unterricht.Rows.Count;
                                    utrow.SchuelerID = row.SchuelerID;
                                    ds.Unterricht.AddUnterrichtRow(utrow);
                                }
                                /*Fahrten*/
                                for (int i = (from * anzLeistungen); i < (anzLeistungen * (from + 1)); i++)
                                {
                                    // Empty driving lesson slots; the offset changes only the
                                    // range, not the number of rows.
                                    var row3 = ds.Fahrten.NewFahrtenRow();
                                    row3.LeistungListeID = ds.Fahrten.Count;
                                    row3.SchuelerID = row.SchuelerID;

                                    ds.Fahrten.AddFahrtenRow(row3);
                                }
                                /*Fahrlehrer*/
                                for (int i = (from * anzFahrlehrer); i < (anzFahrlehrer * (from + 1)); i++)
                                {
                                    var row4 = ds.Fahrlehrer.NewFahrlehrerRow();
                                    row4.FahrlehrerID = ds.Fahrlehrer.Count;
                                    row4.SchuelerID = row.SchuelerID;

                                    ds.Fahrlehrer.AddFahrlehrerRow(row4);
                                }
                            }


                            // Each Schueler row, and so each page, gets its own Texte row.
                            Texte.Texte txtDatenHolen = new Texte.Texte(Benutzer);
                            var text = txtDatenHolen.GetText();
                            AddTexteRow(ds, text, row.SchuelerID, parameter);
                            // Reserved driving slots for the summary rows: 3 when both
                            // special-drive queries are present, matching the heading plus the two
                            // totals.
                            var nebenDruckFreieMaxAnzal = 0;
                            if (autobahnfahrten != null && ueberlandfahrten != null)
                            {
                                nebenDruckFreieMaxAnzal = 3;
                            }
                            else if (autobahnfahrten != null || ueberlandfahrten != null)
                            {
                                nebenDruckFreieMaxAnzal = 2;
                            }
                            // The record ends once everything fits into the pages written so far,
                            // e.g. anzTheorie = 14 and 20 Grundstoff lessons: page 0 has room for
                            // 14, so from becomes 1, and 20 <= 28 ends the loop after page 1. The
                            // check uses the real counts in both branches.
                            if (Math.Max(grundstoffAnwesenheiten.Count, klassenAnwesenheiten.Count) <= (anzTheorie * (from + 1))
                                && (fahrstunden.Count + nebenDruckFreieMaxAnzal) <= anzLeistungen * (from + 1)
                                && fahrlehrerListe.Count <= anzFahrlehrer * (from + 1))
                            {
                                break;
                            }
                            else
                            {
                                // Writes another page with the next slot windows and a new
                                // Schueler row.
                                from++;
                                continue;
                            }
                        }
                    }
                }
                return ds;
            }
        }

        /// <summary>
        /// Returns the first price for the given standard service, formatted with two decimals in
        /// the current culture.
        /// </summary>
        private string GetPreisStdLeistung(IEnumerable<PreisLeistung> preise, StandardLeistung stdLeistung)
        {
            var ret = preise.FirstOrDefault(x => x.Leistung.Standardleistung == stdLeistung);

            if (ret != null)
                if (ret.Preis.HasValue)
                    return string.Format("{0:F2}", ret.Preis);

            // Used when no price for the service exists or its price is null.
            return "0,00";
        }
    }
}
