/*
 * Builds the DataSets that three Crystal Reports training documents print from, using
 * driving-school data read through FahrschulContext. Each class overrides two DruckenBase methods:
 * GetEmptyReportDocument returns the report template given to its constructor, and CreateDataSet
 * fills a typed DataSet. Child rows point to their owning Schueler row through SchuelerID or
 * ParentID, and each owning row gets one text row through the inherited AddTexteRow.
 * Ausbildungsnachweis pages its output: each page is one new Schueler row plus fixed-size slices
 * of lessons, drives and instructors. The loop stops once every list fits into the pages written
 * so far.
 */
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.DatenVertrag;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Drucken.DataSources.DsAusbildung;
using lorleRix.Logik.Texte;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace lorleRix.Logik.Drucken 
{
    /// <summary>
    /// Writes one set of rows per student and per class being printed. A multi-class application is
    /// split into its base classes, and each class gets its own Schueler row and text row.
    /// </summary>
    class Ausbildungsbescheinigung : DruckenBase
    {
        /// <summary>
        /// Report template passed in by the caller and returned unchanged by
        /// GetEmptyReportDocument.
        /// </summary>
        private ReportDocument doc;

        public Ausbildungsbescheinigung(string benutzername, ReportDocument doc) :
            base(benutzername)
        {
            this.doc = doc;
        }

        protected override ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        /// <summary>
        /// For each selected student ID, loads the student with the applied class and existing
        /// licences, then adds one Schueler row and one text row for each class to print. The row
        /// IDs come from a running counter so the two tables can be joined.
        /// </summary>
        protected override System.Data.DataSet CreateDataSet(DruckParameter parameter)
        {
            using (FahrschulContext db = new FahrschulContext(Benutzername, Fahrschule))
            {
                var ds = new DsAusbildungsbescheinigung();
                // Running row number across all students, starting at 1. It serves as ParentID, as
                // the key of the text row, and as the fractional part of SchuelerID.
                int erzeugtes = 1;

                foreach (int id in parameter.AuswahlDatensaetze)
                {
                    // Single throws if the ID matches no student or more than one, so one bad ID
                    // in the selection stops the whole data set.
                    var schueler = db.Schueler.Include("BeantragteKlasse.MehrfachklassenGrundklassen").Include("VorhandeneKlassen").Single(x => x.SchuelerID == id);

                    List<Fuehrerscheinklasse> klassenzumDrucken = new List<Fuehrerscheinklasse>();

                    // A multi-class yields one certificate per base class, while an ordinary class
                    // yields exactly one.
                    if (schueler.BeantragteKlasse.Ist_Mehrfachklasse)
                    {
                        klassenzumDrucken.AddRange(schueler.BeantragteKlasse.MehrfachklassenGrundklassen);
                    }
                    else
                    {
                        klassenzumDrucken.Add(schueler.BeantragteKlasse);
                    }

                    foreach (var klasse in klassenzumDrucken)
                    {
                        var schuelerRow = ds.Schueler.NewSchuelerRow();

                        // Always the applied class, even when this row is for one of its base
                        // classes. The printed class is in Klassen.
                        schuelerRow.BeantragteKlasse = schueler.BeantragteKlasse.KlassenBezeichnung;
                        schuelerRow.GeburtsDatum = schueler.Geburtsdatum.ToShortDateString();
                        schuelerRow.Name = schueler.Name;
                        schuelerRow.PlzOrt = schueler.Plz + " " + schueler.Ort;
                        // Makes the key unique when one student produces several rows. For
                        // example, student 7 with counter 3 gives 7 + 3/100.0 = 7.03.
                        schuelerRow.SchuelerID = id + erzeugtes / 100.0;
                        schuelerRow.ParentID = erzeugtes;
                        schuelerRow.Strasse = schueler.Strasse;
                        schuelerRow.Vorname = schueler.Vorname;
                        schuelerRow.Klassen = klasse.KlassenBezeichnung;

                        // Joins the non-empty existing licence classes with ", ", skipping empty
                        // ones. For example, "AM", "" and "B" become "AM, B".
                        string vorhandenebesitzklassenstr = "";
                        for (int i = 0; i < schueler.VorhandeneKlassen.Count; i++)
                        {
                            if (!string.IsNullOrEmpty(schueler.VorhandeneKlassen[i].Klasse))
                            {
                                vorhandenebesitzklassenstr +=
                                    (vorhandenebesitzklassenstr.Length > 0 ? ", " : "") +
                                    schueler.VorhandeneKlassen[i].Klasse;
                            }
                        }

                        schuelerRow.VorbesitzKlassen = vorhandenebesitzklassenstr;

                        ds.Schueler.AddSchuelerRow(schuelerRow);

                        // A fresh text is fetched for every row. That text row is keyed by the
                        // same counter as ParentID, so each certificate gets its own text row.
                        Text text = new Texte.Texte(Benutzer).GetText();

                        AddTexteRow(ds, text, erzeugtes, parameter);
                        erzeugtes++;
                    }
                }

                return ds;
            }
        }
    }

    /// <summary>
    /// Builds the training record, one report block per class to print and per page. Page sizes for
    /// theory lessons, drives and instructors are set by the constructor. Rows beyond the data stay
    /// empty so that each page has a fixed number of lines.
    /// </summary>
    public class Ausbildungsnachweis : DruckenBase
    {
        private ReportDocument doc;

        /// <summary>
        /// Number of theory, instructor and drive lines per page. The page index multiplies them
        /// into a slice window.
        /// </summary>
        private int anzTheorie;
        private int anzFahrlehrer;
        private int anzLeistungen;
        /// <summary>
        /// When true, no lesson, drive or instructor data is written, only empty lines. The lists
        /// are still loaded, because they decide how many pages are produced.
        /// </summary>
        private bool nurPflichtfelder;

        public Ausbildungsnachweis(string benutzername, ReportDocument doc,
            int anzTheorie, int anzFahrlehrer, int anzLeistungen, bool nurPflichtfelder) :
            base(benutzername)
        {
            this.doc = doc;

            this.anzTheorie = anzTheorie;
            this.anzFahrlehrer = anzFahrlehrer;
            this.anzLeistungen = anzLeistungen;
            this.nurPflichtfelder = nurPflichtfelder;
        }

        protected override ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        /// <summary>
        /// Finds the group holding the given class name and returns the IDs of every non-deleted
        /// database class whose name is in that group. It returns an empty list for null, an empty
        /// string or a name found in no group. Each call opens its own context and runs one query
        /// per group name.
        /// </summary>
        private List<int> getVerwandteKlassenIds(string beantragteKlasse)
        {
            List<int> klassenids = new List<int>();

            if (beantragteKlasse == null || beantragteKlasse == "")
            {
                return klassenids;
            }



            #region Führerscheinklassengruppen

            List<string> gruppeA = new List<string>();
            gruppeA.Add("A");
            gruppeA.Add("A beschränkt");
            gruppeA.Add("A unbeschränkt");
            gruppeA.Add("A Automatik");
            gruppeA.Add("A1");
            gruppeA.Add("A1 Automatik");
            gruppeA.Add("A1ab2Jahre");
            gruppeA.Add("A1bis2Jahre");
            gruppeA.Add("A2");
            gruppeA.Add("A2 Automatik");
            gruppeA.Add("A2ab2Jahre");
            gruppeA.Add("A2bis2Jahre");
            gruppeA.Add("AM");
            gruppeA.Add("Mofa");
            // "B196" is listed in both group A and group B. Because group A is tested first,
            // "B196" always resolves to group A.
            gruppeA.Add("B196");

            List<string> gruppeB = new List<string>();
            gruppeB.Add("B");
            gruppeB.Add("B Automatik");
            gruppeB.Add("B192");
            gruppeB.Add("B96");
            gruppeB.Add("Bab2Jahre");
            gruppeB.Add("Bbis2Jahre");
            gruppeB.Add("B196");
            gruppeB.Add("B197");

            List<string> gruppeC = new List<string>();
            gruppeC.Add("C");
            gruppeC.Add("C1");
            gruppeC.Add("C1ab2Jahre");
            gruppeC.Add("C1bis2Jahre");
            gruppeC.Add("C1E");
            gruppeC.Add("Cab2Jahre");
            gruppeC.Add("Cbis2Jahre");

            List<string> gruppeCE = new List<string>();
            gruppeCE.Add("CE");

            List<string> gruppeD = new List<string>();
            gruppeD.Add("D");
            gruppeD.Add("D1");
            #endregion

            List<string> klassengruppe = new List<string>();

            using (FahrschulContext db = new FahrschulContext(Benutzername, Fahrschule))
            {

                // Groups are tested in order and the first match wins. If none matches,
                // klassengruppe stays empty and no IDs are returned.
                if (gruppeA.Contains(beantragteKlasse))
                {
                    klassengruppe = gruppeA;
                }
                else if (gruppeB.Contains(beantragteKlasse))
                {
                    klassengruppe = gruppeB;
                }
                else if (gruppeC.Contains(beantragteKlasse))
                {
                    klassengruppe = gruppeC;
                }
                else if (gruppeCE.Contains(beantragteKlasse))
                {
                    klassengruppe = gruppeCE;
                }
                else if (gruppeD.Contains(beantragteKlasse))
                {
                    klassengruppe = gruppeD;
                }

                foreach (var strKlass in klassengruppe)
                {
                    // Only the first non-deleted class with that name is taken. A name with no
                    // database entry is skipped silently.
                    var kl = db.Fuehrerscheinklasse.Where(b => !b.Geloescht && b.KlassenBezeichnung == strKlass).FirstOrDefault();
                    if (kl != null)
                    {
                        klassenids.Add(kl.KlasseID);
                    }
                }
            }
            return klassenids;
        }

        /// <summary>
        /// For each selected student, loads everything the record needs in one query, splits a
        /// multi-class into base classes and emits pages for each class. Every page adds one
        /// Schueler row plus its Unterricht, Fahrten, Fahrlehrer and text rows, all tied together
        /// by the page's SchuelerID.
        /// </summary>
        protected override System.Data.DataSet CreateDataSet(DruckParameter parameter)
        {
            using (FahrschulContext db = new FahrschulContext(Benutzername, Fahrschule))
            {
                var ds = new lorleRix.Drucken.DataSources.DsAusbildung.Ausbildungsnachweis();

                foreach (int id in parameter.AuswahlDatensaetze)
                {
                    // The Include paths load lessons, services, instructors, vehicles and topics
                    // along with the student. Later filters and field reads walk these navigation
                    // properties.
                    var schueler = db.Schueler.Include("VorhandeneKlassen").Include("BeantragteKlasse.MehrfachklassenGrundklassen").Include("Leistungen.Leistung").Include("Leistungen.Fahrlehrer").Include("Leistungen.Fahrzeug").Include("Anwesenheiten.Unterricht.Thema").Include("Anwesenheiten.Unterricht.Fahrlehrer").Single(x => x.SchuelerID == id);

                    #region Klassen
                    List<Fuehrerscheinklasse> klassenzumDrucken = new List<Fuehrerscheinklasse>();

                    // A multi-class is printed once per base class, and every other class is
                    // printed once as itself.
                    if (schueler.BeantragteKlasse.Ist_Mehrfachklasse)
                    {
                        klassenzumDrucken.AddRange(schueler.BeantragteKlasse.MehrfachklassenGrundklassen);
                    }
                    else
                    {
                        klassenzumDrucken.Add(schueler.BeantragteKlasse);
                    }

                    #endregion

                    foreach (var klasse in klassenzumDrucken)
                    {
                        // Seitenweise die Einträge hinzufügen
                        int seite = 0;
                        while (true)
                        {
                            var schuelerRow = ds.Schueler.NewSchuelerRow();
                            // Count before the add, so Schueler rows are numbered 0, 1, 2 across
                            // all students, classes and pages. Child rows copy this number to link
                            // to their page.
                            schuelerRow.SchuelerID = ds.Schueler.Count;
                            schuelerRow.NachweisFuerKlasse = klasse.KlassenBezeichnung;
                            schuelerRow.Name = schueler.Name;
                            schuelerRow.Vorname = schueler.Vorname;
                            schuelerRow.Strasse = schueler.Strasse;
                            schuelerRow.PlzOrt = schueler.Plz + " " + schueler.Ort;
                            schuelerRow.Geburtsdatum = schueler.Geburtsdatum.ToShortDateString();
                            schuelerRow.BeantragteKlasse = schueler.BeantragteKlasse.KlassenBezeichnung;

                            string vorhandenebesitzklassenstr = "";
                            for (int i = 0; i < schueler.VorhandeneKlassen.Count; i++)
                            {
                                if (!string.IsNullOrEmpty(schueler.VorhandeneKlassen[i].Klasse))
                                {
                                    vorhandenebesitzklassenstr +=
                                        (vorhandenebesitzklassenstr.Length > 0 ? ", " : "") +
                                        schueler.VorhandeneKlassen[i].Klasse;
                                }
                            }

                            schuelerRow.Vorbesitzklasse = vorhandenebesitzklassenstr;
                            ds.Schueler.AddSchuelerRow(schuelerRow);

                            // Basic-topic lessons are not filtered by class, so the same lessons
                            // appear on every class's record for this student. They are sorted by
                            // date and then by start time.
                            var grundstoffAnwesenheiten = schueler.Anwesenheiten.Where(
                                        x => !x.Unterricht.Geloescht &&
                                             !x.Unterricht.Dirty &&
                                             x.Unterricht.Thema != null &&
                                             x.Unterricht.Thema.ThemaTyp == lorleRix.DatenVertrag.ThemaTyp.Grundstoff).
                                        OrderBy(x => x.Unterricht.Datum).
                                        ThenBy(x => x.Unterricht.Anfangszeit).
                                        ToList();

                            // Stays empty unless all fields are filled. Its instructor IDs are
                            // added to the instructor list once it is filled below.
                            var klassenAnwesenheiten = new List<Anwesenheit>();


                            // Counts as a drive only a non-deleted, non-dirty service of this
                            // class whose service type depends on vehicle, teacher, student and
                            // time, and that has both an instructor and a vehicle assigned.
                            var fahrstunden = schueler.Leistungen.Where(
                                x => !x.Geloescht &&
                                     !x.Dirty &&
                                     x.KlasseID == klasse.KlasseID &&
                                     x.Leistung.FahrzeugAbhaengig &&
                                     x.Leistung.LehrerAbhaengig &&
                                     x.Leistung.SchuelerAbhaengig &&
                                     x.Leistung.ZeitAbhaengig &&
                                     x.FahrlehrerID.HasValue &&
                                     x.FahrzeugID.HasValue).
                                OrderBy(x => x.Datum).
                                ThenBy(x => x.Anfangszeit).
                                ToList();


                            // Distinct instructor IDs from drives and basic lessons, which can
                            // include null for lessons without an instructor. The IDs are used to
                            // load the instructors shown in the instructor block.
                            int?[] fahrlehrerIDs = fahrstunden.Select(x => x.FahrlehrerID).
                                Concat(grundstoffAnwesenheiten.Select(x => x.Unterricht.FahrlehrerID)).
                                Concat(klassenAnwesenheiten.Select(x => x.Unterricht.FahrlehrerID)).
                                Distinct().
                                ToArray();

                            var fahrlehrer = db.Fahrlehrer.Where(x => fahrlehrerIDs.Contains(x.FahrlehrerID)).ToList();


                            if (!nurPflichtfelder)
                            {
                                // Class IDs of the group the printed class belongs to. The group
                                // is found by name and is empty for classes in no group.
                                List<int> groupIDs = getVerwandteKlassenIds(klasse.KlassenBezeichnung);
                                // If the printed class is the database entry the group lookup
                                // returned, lessons of any class in the group count. Otherwise
                                // only lessons held for exactly this class count.
                                if (groupIDs.Contains(klasse.KlasseID))
                                {

                                    klassenAnwesenheiten = schueler.Anwesenheiten.Where(
                                        x => !x.Unterricht.Geloescht &&
                                            !x.Unterricht.Dirty &&
                                            x.Unterricht.KlasseID != null &&
                                            groupIDs.Contains((int)x.Unterricht.KlasseID) &&
                                            x.Unterricht.Thema != null &&
                                            x.Unterricht.Thema.ThemaTyp == lorleRix.DatenVertrag.ThemaTyp.Klassenabhaengig
                                        ).
                                        OrderBy(x => x.Unterricht.Datum).
                                        ThenBy(x => x.Unterricht.Anfangszeit).
                                        ToList();
                                }
                                else
                                {

                                    klassenAnwesenheiten = schueler.Anwesenheiten.Where(
                                        x => !x.Unterricht.Geloescht &&
                                             !x.Unterricht.Dirty &&
                                             x.Unterricht.KlasseID == klasse.KlasseID &&
                                             x.Unterricht.Thema != null &&
                                             x.Unterricht.Thema.ThemaTyp == lorleRix.DatenVertrag.ThemaTyp.Klassenabhaengig).
                                        OrderBy(x => x.Unterricht.Datum).
                                        ThenBy(x => x.Unterricht.Anfangszeit).
                                        ToList();
                                }

                                // Adds the instructors of the class lessons and reloads the
                                // instructor list, so that list and its count reflect all three
                                // sources.
                                fahrlehrerIDs = fahrlehrerIDs.Concat(klassenAnwesenheiten.Select(x => x.Unterricht.FahrlehrerID)).Distinct().ToArray();
                                fahrlehrer = db.Fahrlehrer.Where(x => fahrlehrerIDs.Contains(x.FahrlehrerID)).ToList();

                                #region Theorie

                                // Window of theory lines for this page. For example, with
                                // anzTheorie 12, page 1 writes positions 12 to 23.
                                for (int i = anzTheorie * seite; i < anzTheorie * (seite + 1); i++)
                                {
                                    var unterrichtRow = ds.Unterricht.NewUnterrichtRow();

                                    unterrichtRow.AnwesenheitID = ds.Unterricht.Rows.Count;
                                    unterrichtRow.SchuelerID = schuelerRow.SchuelerID;

                                    // Basic lessons fill the G columns and class lessons fill the
                                    // E columns of the same line. Past the end of a list, those
                                    // columns stay empty.
                                    if (i < grundstoffAnwesenheiten.Count)
                                    {
                                        var anwesenheit = grundstoffAnwesenheiten[i];
                                        unterrichtRow.GDatum = anwesenheit.Unterricht.Datum.ToShortDateString();
                                        unterrichtRow.GThema = anwesenheit.Unterricht.Thema.ThemaNr.ToString() ?? "";
                                        unterrichtRow.GDauer = anwesenheit.Unterricht.Dauer.ToString() ?? "";
                                        // The instructor number is printed only when the lesson
                                        // has an instructor, and is empty otherwise.
                                        unterrichtRow.GFlNr = anwesenheit.Unterricht.FahrlehrerID != null ? anwesenheit.Unterricht.Fahrlehrer.FahrlehrerNr.ToString() ?? "": "";
                                    }

                                    if (i < klassenAnwesenheiten.Count)
                                    {
                                        var anwesenheit = klassenAnwesenheiten[i];
                                        unterrichtRow.EDatum = anwesenheit.Unterricht.Datum.ToShortDateString();
                                        unterrichtRow.EThema = anwesenheit.Unterricht.Thema.ThemaNr.ToString() ?? "";
                                        unterrichtRow.EDauer = anwesenheit.Unterricht.Dauer.ToString() ?? "";
                                        unterrichtRow.EFlNr = anwesenheit.Unterricht.FahrlehrerID != null ? anwesenheit.Unterricht.Fahrlehrer.FahrlehrerNr.ToString() ?? "": "";
                                    }
                                    ds.Unterricht.AddUnterrichtRow(unterrichtRow);
                                }

                                #endregion
                                #region Fahrten

                                // Drive lines for this page, filled from the sorted drives while
                                // entries remain.
                                for (int i = anzLeistungen * seite; i < anzLeistungen * (seite + 1); i++)
                                {
                                    var fahrtRow = ds.Fahrten.NewFahrtenRow();
                                    fahrtRow.LeistungListeID = ds.Fahrten.Count;
                                    fahrtRow.SchuelerID = schuelerRow.SchuelerID;

                                    if (i < fahrstunden.Count)
                                    {
                                        var fahrt = fahrstunden[i];
                                        fahrtRow.Datum = fahrt.Datum.ToShortDateString();
                                        // The start time is formatted as hours:minutes, for
                                        // example 08:30. A missing start time prints "Fehler".
                                        fahrtRow.Uhrzeit = fahrt.Anfangszeit != null ? ((TimeSpan)fahrt.Anfangszeit).ToString("hh\\:mm") : "Fehler";
                                        fahrtRow.LeistungName = fahrt.Leistung.LeistungName;
                                        fahrtRow.Dauer = fahrt.Dauer.ToString();
                                        fahrtRow.FlNr = fahrt.Fahrlehrer.FahrlehrerNr.ToString()??"";
                                        // "A" marks an automatic vehicle, and every other vehicle
                                        // gets "S".
                                        fahrtRow.AutomatikShortString = fahrt.Fahrzeug.Ist_Automatik ? "A" : "S";
                                    }
                                    ds.Fahrten.AddFahrtenRow(fahrtRow);
                                }

                                #endregion
                                #region Fahrlehrer

                                // Instructor lines for this page, in the order the instructor
                                // query returned them.
                                for (int i = anzFahrlehrer * seite; i < anzFahrlehrer * (seite + 1); i++)
                                {
                                    var fahrlehrerRow = ds.Fahrlehrer.NewFahrlehrerRow();
                                    fahrlehrerRow.FahrlehrerID = ds.Fahrlehrer.Count;
                                    fahrlehrerRow.SchuelerID = schuelerRow.SchuelerID;

                                    if (i < fahrlehrer.Count)
                                    {
                                        fahrlehrerRow.FlName = fahrlehrer[i].Name + ", " + fahrlehrer[i].Vorname;
                                        fahrlehrerRow.FlNr = fahrlehrer[i].FahrlehrerNr.ToString()??"";
                                    }
                                    ds.Fahrlehrer.AddFahrlehrerRow(fahrlehrerRow);
                                }

                                #endregion
                            }
                            else
                            {
                                #region Theorie

                                for (int i = 0; i < anzTheorie; i++)
                                {
                                    var unterrichtRow = ds.Unterricht.NewUnterrichtRow();

                                    unterrichtRow.AnwesenheitID = ds.Unterricht.Rows.Count;
                                    unterrichtRow.SchuelerID = schuelerRow.SchuelerID;

                                    ds.Unterricht.AddUnterrichtRow(unterrichtRow);
                                }

                                #endregion
                                #region Fahrten

                                // Empty drive lines. Their count matches the filled variant, one
                                // page-sized block per page.
                                for (int i = anzLeistungen * seite; i < anzLeistungen * (seite + 1); i++)
                                {
                                    var fahrtRow = ds.Fahrten.NewFahrtenRow();

                                    fahrtRow.LeistungListeID = ds.Fahrten.Count;
                                    fahrtRow.SchuelerID = schuelerRow.SchuelerID;

                                    ds.Fahrten.AddFahrtenRow(fahrtRow);
                                }

                                #endregion
                                #region Fahrlehrer

                                for (int i = anzFahrlehrer * seite; i < anzFahrlehrer * (seite + 1); i++)
                                {
                                    var fahrlehrerRow = ds.Fahrlehrer.NewFahrlehrerRow();
                                    fahrlehrerRow.FahrlehrerID = ds.Fahrlehrer.Count;
                                    fahrlehrerRow.SchuelerID = schuelerRow.SchuelerID;

                                    ds.Fahrlehrer.AddFahrlehrerRow(fahrlehrerRow);
                                }
                                #endregion

                            }

                            // One text row per page, keyed by the page's SchuelerID.
                            Text text = new Texte.Texte(Benutzer).GetText();

                            AddTexteRow(ds, text, schuelerRow.SchuelerID, parameter);

                            // Stops once every list fits into pages 0 to seite. For example, 30
                            // basic lessons with anzTheorie 12 end after page 2, since 30 <= 36,
                            // while 5 drives and few instructors fit on page 0. In the
                            // nurPflichtfelder branch, klassenAnwesenheiten stays empty, so only
                            // the basic lessons count here.
                            if (Math.Max(grundstoffAnwesenheiten.Count, klassenAnwesenheiten.Count) <= anzTheorie * (seite + 1) &&
                                fahrstunden.Count <= anzLeistungen * (seite + 1) &&
                                fahrlehrer.Count <= anzFahrlehrer * (seite + 1))
                            {
                                break;
                            }
                            seite++;
                        }
                    }
                }

                return ds;
            }
        }

        /// <summary>
        /// Returns the price of the first entry whose service is the given standard service,
        /// formatted with two decimals under the current culture. An entry without a price falls
        /// through to the fixed text "0,00".
        /// </summary>
        private string GetPreisStdLeistung(IEnumerable<PreisLeistung> preise, StandardLeistung stdLeistung)
        {
            var preisLeistung = preise.FirstOrDefault(x => x.Leistung.Standardleistung == stdLeistung);

            if (preisLeistung != null && preisLeistung.Preis.HasValue)
            {
                return string.Format("{0:F2}", preisLeistung.Preis);
            }

            return "0,00";
        }
    }

    /// <summary>
    /// Builds a blank training record: one Schueler row with no student data and fixed numbers of
    /// empty lines, for filling in by hand.
    /// </summary>
    public class AusbildungsnachweisBlanko : DruckenBase
    {
        private ReportDocument doc;

        private int anzTheorie;
        private int anzFahrlehrer;
        private int anzLeistungen;

        public AusbildungsnachweisBlanko(string benutzername, ReportDocument doc, 
            int anzTheorie, int anzFahrlehrer, int anzLeistungen) : 
            base (benutzername) 
        {
            this.doc = doc;

            this.anzTheorie = anzTheorie;
            this.anzFahrlehrer = anzFahrlehrer;
            this.anzLeistungen = anzLeistungen;
        }

        protected override ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        protected override System.Data.DataSet CreateDataSet(DruckParameter parameter)
        {
            using (FahrschulContext db = new FahrschulContext(Benutzername, Fahrschule))
            {
                var ds = new lorleRix.Drucken.DataSources.DsAusbildung.Ausbildungsnachweis();

                // The table is still empty here, so this single row gets SchuelerID 0, and all
                // child rows and the text row point to it.
                var schuelerRow = ds.Schueler.NewSchuelerRow();
                schuelerRow.SchuelerID = ds.Schueler.Count;
                ds.Schueler.AddSchuelerRow(schuelerRow);

                #region Theorie

                // Exactly anzTheorie, anzLeistungen and anzFahrlehrer empty lines are written.
                // There is no paging because there is no data.
                for (int i = 0; i < anzTheorie; i++)
                {
                    var unterrichtRow = ds.Unterricht.NewUnterrichtRow();

                    unterrichtRow.AnwesenheitID = ds.Unterricht.Rows.Count;
                    unterrichtRow.SchuelerID = schuelerRow.SchuelerID;

                    ds.Unterricht.AddUnterrichtRow(unterrichtRow);
                }

                #endregion
                #region Fahrten

                for (int i = 0; i < anzLeistungen; i++)
                {
                    var fahrtRow = ds.Fahrten.NewFahrtenRow();

                    fahrtRow.LeistungListeID = ds.Fahrten.Count;
                    fahrtRow.SchuelerID = schuelerRow.SchuelerID;

                    ds.Fahrten.AddFahrtenRow(fahrtRow);
                }

                #endregion
                #region Fahrlehrer

                for (int i = 0; i < anzFahrlehrer; i++)
                {
                    var fahrlehrerRow = ds.Fahrlehrer.NewFahrlehrerRow();
                    fahrlehrerRow.FahrlehrerID = ds.Fahrlehrer.Count;
                    fahrlehrerRow.SchuelerID = schuelerRow.SchuelerID;

                    ds.Fahrlehrer.AddFahrlehrerRow(fahrlehrerRow);
                }
                #endregion


                Text text = new Texte.Texte(Benutzer).GetText();

                // The text row is keyed by the same SchuelerID, 0, as the blank page.
                AddTexteRow(ds, text, schuelerRow.SchuelerID, parameter);

                return ds;
            }
        }
    }
}
