/*
 * Drives the daily work over HTTP: recording services in LeistungsErfassung, appointments in
 * Terminplaner, seminars and logbook trips. Each test uses a browser from Anmelden and works on
 * records with id 1 (student, instructor) on fixed dates in 2025. Further ids come from the static
 * helpers Klasse, Leistung and MwSt. Some tests also build Logik classes with Login to fetch ids
 * or confirm results. Most tests first post one invalid form and check the refusal, then create,
 * edit and delete, reading back list JSON, CSV or HTML after each step.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using lorleRix.DatenVertrag;
using Xunit;
using static lorleRix.Tests.Web.Tagesgeschaeft;
using static lorleRix.Tests.Web.Seiten;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// The daily work over HTTP against the running program: recording services, appointments,
    /// seminars and the vehicle logbook, each with one mistake the program refuses.
    /// </summary>
    public class TagesgeschaeftTests
    {
        [Fact]
        public void LeistungsErfassung_FahrstundeErfassenAendernLoeschen_Diagrammkarte()
        {
            using (var b = Anmelden())
            {
                // The instructor's appointment without a service (a meeting) on the lesson's day.
                Assert.Contains("Termin erfolgreich angelegt", Text(b.Post("Terminplaner/Create", Felder("TerminID", "0", "TerminTitel", "Teambesprechung", "Datum", "10.03.2025",
                    "ZeitVon", "07:00", "ZeitBis", "07:30", "FahrlehrerID", "1", "Ist_Fahrstunde", "false", "TerminErledigt", "false"))));
                // Klasse is called with the student id, here student 1, and the result is sent as
                // KlasseID.
                int klasse = Klasse(1);
                // The form starts with FahrzeugID 0, so the first create must be refused with the
                // request to choose a vehicle.
                var felder = Felder("LeistungListeID", "0", "LeistungID", Leistung(StandardLeistung.UebungsstundeigO) + "", "Datum", "10.03.2025",
                    "Anfangszeit", "09:00", "Dauer", "45", "SchuelerID", "1", "KlasseID", klasse + "", "FahrlehrerID", "1", "FahrzeugID", "0",
                    "Preis", "45,00", "MwStID", MwSt(19) + "", "PrueferID", "0", "Bezahlt", "false", "HatFahrtenbucheintrag", "false", "Fahrtenbuch.FahrtenbuchID", "0");
                Assert.Contains("Bitte wählen Sie ein Fahrzeug aus!", Text(b.Post("LeistungsErfassung/Create", felder)));

                felder["FahrzeugID"] = "2";
                Assert.Contains("Die Leistung wurde angelegt", Text(b.Post("LeistungsErfassung/Create", felder)));
                // After the create the browser ends on a URL whose last segment the test takes as
                // the new entry's id.
                string id = b.Seite.Segments.Last();
                // These are DataTables paging parameters: the first 50 rows, sorted by column 0 in
                // descending order, with sEcho as the echo counter.
                string liste = "LeistungsErfassung/DataTableRequest?schuelerID=1&sEcho=1&iDisplayStart=0&iDisplayLength=50&iSortCol_0=0&sSortDir_0=desc";
                // The row must start with the date, the start time without a leading zero ("9:00")
                // and the duration 45.
                Assert.Contains("\"10.03.2025\",\"9:00\",\"45\"", b.Get(liste));
                // The account overview for student 1 in that class must hold an entry with the new
                // id.
                using (var konto = new lorleRix.Logik.Schuelerkonto.Schuelerkonto(Login))
                    Assert.Contains(konto.getUebersicht(1, klasse).leistungen, l => l.LeistungListeID + "" == id);

                // The edit posts the same fields with the real id and a duration changed from 45
                // to 60.
                felder["LeistungListeID"] = id;
                felder["Dauer"] = "60";
                Assert.Contains("Die Leistung wurde geändert", Text(b.Post("LeistungsErfassung/Edit/" + id, felder)));
                Assert.Contains("\"10.03.2025\",\"9:00\",\"60\"", b.Get(liste));

                string karte = "LeistungsErfassung/GetDiagrammkarten?schuelerID=1&klasseID=" + klasse;
                // The first UebungsthemaID found in the chart JSON is the topic whose result is
                // raised.
                string thema = Regex.Match(b.Get(karte), "\"UebungsthemaID\":(\\d+)").Groups[1].Value;
                // The raise endpoint must answer with the body "1".
                Assert.Equal("1", b.Get("LeistungsErfassung/DiagrammkartenErgebnisErhoehen?schuelerID=1&klasseID=" + klasse + "&uebungsthemaID=" + thema));
                Assert.Contains("\"UebungsthemaID\":" + thema + ",\"Uebungsthema\":", b.Get(karte));
                // The chart must now show Ergebnis 1 right after that topic's name.
                Assert.Matches("\"UebungsthemaID\":" + thema + ",\"Uebungsthema\":\"[^\"]*\",\"Ergebnis\":1", b.Get(karte));

                Assert.Contains("Leistung wurde gelöscht!", Text(b.Absenden("LeistungsErfassung", "LeistungsErfassung/Delete/" + id, Felder())));
                // No row may still end with the deleted id as its last quoted cell.
                Assert.DoesNotContain("\"" + id + "\"]", b.Get(liste));
            }
        }

        [Fact]
        public void LeistungsErfassung_GrundbetragUndLehrmaterial_OhneZeitLehrerUndFahrzeug()
        {
            using (var b = Anmelden())
            {
                // The pairs are (service, student id): Grundbetrag for students 1 and 2, and
                // Lehrmaterial for student 1.
                foreach (var eintrag in new[] { Tuple.Create(StandardLeistung.Grundbetrag, 1), Tuple.Create(StandardLeistung.Lehrmaterial, 1), Tuple.Create(StandardLeistung.Grundbetrag, 2) })
                {
                    string leistung = Leistung(eintrag.Item1) + "", schueler = eintrag.Item2 + "";
                    var felder = Felder("LeistungListeID", "0", "LeistungID", leistung, "Datum", "14.03.2025", "Anfangszeit", "09:00", "Dauer", "45", "SchuelerID", schueler,
                        "KlasseID", Klasse(eintrag.Item2) + "", "FahrlehrerID", "1", "Lohn", "20,00", "FahrzeugID", "2", "Preis", "99,00", "MwStID", MwSt(19) + "",
                        "PrueferID", "0", "Bezahlt", "false", "HatFahrtenbucheintrag", "false", "Fahrtenbuch.FahrtenbuchID", "0");
                    // The page disables, so doesn't send, the fields that PostState names for the service.
                    string state = b.Get("LeistungsErfassung/PostState?ChangedField=LeistungID&LeistungID=" + leistung + "&SchuelerID=" + schueler);
                    // The outer match takes the text from "ReadOnlyFields":[ up to the first ],
                    // and each quoted word in it is a field name to drop; for example,
                    // ["Anfangszeit","Dauer"] removes those two fields.
                    foreach (Match feld in Regex.Matches(Regex.Match(state, "\"ReadOnlyFields\":\\[[^\\]]*").Value, "\"(\\w+)\""))
                        felder.Remove(feld.Groups[1].Value);
                    Assert.Contains("Die Leistung wurde angelegt", Text(b.Post("LeistungsErfassung/Create", felder)));
                }
                // The list is limited to 14.03.2025, the day of all three entries.
                string liste = b.Get("LeistungsErfassung/DataTableRequest?zeitraumVon=2025-03-14&zeitraumBis=2025-03-14&sEcho=1&iDisplayStart=0&iDisplayLength=50&iSortCol_0=0&sSortDir_0=desc");
                // The pattern requires empty cells in, among others, the time and duration
                // positions and a price of "99,00 €"; a count of 3 means that all three entries
                // are shown this way.
                Assert.Equal(3, Regex.Matches(liste, "\"14.03.2025\",\"\",\"\",\"[^\"]+\",\"[^\"]+\",\"\",\"[^\"]+\",\"\",\"99,00 €\",\"\"").Count);
            }
        }

        /// <summary>
        /// A practical exam is expected to take 70 minutes and is booked in April; the other case
        /// keeps the form's 45 minutes and is booked in May.
        /// </summary>
        [Theory]
        [InlineData(true, 4, "70")]
        [InlineData(false, 5, "45")]
        public void LeistungsErfassung_PruefungMitFahrlehrerUndDerDauerIhrerKlasseOderDesFormulars_ArbeitszeitUndFahrlehrerabrechnungGedruckt(bool praxispruefung, int monat, string dauer)
        {
            using (var b = Anmelden())
            {
                // An instructor's exam that is not time-dependent, made through the service form.
                string formular = b.Get("Leistung/Create"), name = "Prüfung " + Guid.NewGuid().ToString("N").Substring(0, 6);
                // The created service is looked up in the returned list by the name in its Html
                // form, since the name contains an umlaut.
                int leistung = Liste.Id(b.Post("Leistung/Create", Felder("LeistungNr", Wert(formular, "LeistungNr"), "LeistungName", name, "Standardleistung", Option(formular, "Keine"),
                    "FahrzeugAbhaengig", "true", "SchuelerAbhaengig", "true", "LehrerAbhaengig", "true", "KlassenBezogen", "true", "Praxispruefung", praxispruefung + "")), Html(name));
                var tag = new DateTime(2025, monat, 17);
                // The form has no Dauer yet; it is filled in below from what PostState returns.
                var felder = Felder("LeistungListeID", "0", "LeistungID", leistung + "", "Datum", tag.ToString("dd.MM.yyyy"), "Anfangszeit", "09:00", "SchuelerID", "1", "KlasseID", Klasse(1) + "",
                    "FahrlehrerID", "1", "FahrzeugID", "2", "Preis", "99,00", "MwStID", MwSt(19) + "", "PrueferID", "0", "Bestanden", "true", "Bezahlt", "false",
                    "HatFahrtenbucheintrag", "false", "Fahrtenbuch.FahrtenbuchID", "0");
                // A practical exam takes the exam duration of the student's class A, 70 minutes, another the form's; the page sends it without the fields PostState names.
                string state = b.Get("LeistungsErfassung/PostState?ChangedField=LeistungID&LeistungID=" + leistung + "&SchuelerID=1&Dauer=" + Wert(b.Get("LeistungsErfassung/Create"), "Dauer"));
                // The assignment stores the duration from PostState into the form and also serves
                // as the value compared with the expected one.
                Assert.Equal(dauer, felder["Dauer"] = Regex.Match(state, "\"Dauer\":(\\d+)").Groups[1].Value);
                foreach (Match feld in Regex.Matches(Regex.Match(state, "\"ReadOnlyFields\":\\[[^\\]]*").Value, "\"(\\w+)\""))
                    felder.Remove(feld.Groups[1].Value);
                Assert.Contains("Die Leistung wurde angelegt", Text(b.Post("LeistungsErfassung/Create", felder)));
                // The period runs from the 1st to the 28th of the month, which includes the 17th.
                string von = tag.ToString("yyyy-MM-01"), bis = tag.ToString("yyyy-MM-28");
                // The row must show the date, an empty time and the expected duration.
                Assert.Contains("\"" + tag.ToString("dd.MM.yyyy") + "\",\"\",\"" + dauer + "\"", b.Get("LeistungsErfassung/DataTableRequest?zeitraumVon=" + von + "&zeitraumBis=" + bis + "&sEcho=1&iDisplayStart=0&iDisplayLength=50&iSortCol_0=0&sSortDir_0=desc"));
                foreach (string dokument in new[] { "Arbeitszeit", "Fahrlehrerabrechnung" })
                    Assert.Contains("Dauer=" + dauer + ";", Buchhaltungsdaten.Druck(b, dokument, "AuswahlDatensaetzeCsv", "1", "ZeitraumVon", von, "ZeitraumBis", bis));
            }
        }

        [Fact]
        public void Terminplaner_TerminAnlegenAendernLoeschen_TagesTermine()
        {
            using (var b = Anmelden())
            {
                // ZeitBis is set before ZeitVon on purpose, so the first create must be refused.
                var felder = Felder("TerminID", "0", "TerminTitel", "Fahrstunde Aey", "Datum", "11.03.2025", "ZeitVon", "10:00", "ZeitBis", "09:00",
                    "FahrlehrerID", "1", "SchuelerID", "1", "Ist_Fahrstunde", "false", "TerminErledigt", "false");
                Assert.Contains("Die Endzeit muss hinter der Startzeit liegen!", Text(b.Post("Terminplaner/Create", felder)));

                felder["ZeitBis"] = "11:00";
                // Once the end is moved to 11:00 the create succeeds, and the confirmation shows
                // the date as dd.MM.yy.
                Assert.Contains("Termin erfolgreich angelegt am 11.03.25", Text(b.Post("Terminplaner/Create", felder)));
                // The day query uses the instructor ids and an ISO date, unlike the dd.MM.yyyy
                // form fields.
                var tag = Felder("fahrlehrerIDs", "1", "datum", "2025-03-11");
                Assert.Contains("\"TerminTitel\":\"Fahrstunde Aey\"", b.Post("Terminplaner/getTagesTermine", tag));

                int id;
                using (var t = new lorleRix.Logik.Terminplaner.Terminplaner(Login))
                    id = t.getTagesTermine(new[] { 1 }, new DateTime(2025, 3, 11)).Single(x => x.TerminTitel == "Fahrstunde Aey").TerminID;
                felder["TerminID"] = id + "";
                felder["TerminTitel"] = "Fahrstunde Aey (verlegt)";
                Assert.Contains("Termin wurde erfolgreich geändert!", Text(b.Post("Terminplaner/Edit", felder)));
                Assert.Contains("\"TerminTitel\":\"Fahrstunde Aey (verlegt)\"", b.Post("Terminplaner/getTagesTermine", tag));

                b.Absenden("Terminplaner", "Terminplaner/Delete/" + id, Felder());
                // The check on the shared prefix covers both the original and the renamed title.
                Assert.DoesNotContain("Fahrstunde Aey", b.Post("Terminplaner/getTagesTermine", tag));
            }
        }

        [Fact]
        public void Seminar_AnlegenAendernLoeschen()
        {
            using (var b = Anmelden())
            {
                // SeminarID 0 posted to Edit asks for a new seminar, and the leader id 999999
                // makes the first attempt fail.
                var felder = Felder("SeminarID", "0", "Seminarart", "FE_Seminar_110703", "Ausbildungsart", "Gruppenausbildung", "SeminarleiterID", "999999",
                    "Kursbeginn", "12.03.2025 09:00", "Kursende", "12.03.2025 17:00", "Handbuch", "H-4711");
                Assert.Contains("Fehler beim Bearbeiten", Text(b.Post("Seminar/Edit", felder)));

                felder["SeminarleiterID"] = "1";
                string seite = b.Post("Seminar/Edit", felder);
                // The list is expected to show ASF for this Seminarart.
                Assert.Contains("<td>ASF</td>", seite);
                // The id comes from the edit link in the cell after the one holding the Handbuch
                // value.
                string id = Regex.Match(seite, "<td>H-4711</td>\\s*<td><a href=\"/Seminar/Edit/(\\d+)\"").Groups[1].Value;

                felder["SeminarID"] = id;
                felder["Handbuch"] = "H-4712";
                // Posting to Edit again with the real id updates the seminar in place, so the old
                // Handbuch value must be gone.
                seite = b.Post("Seminar/Edit", felder);
                Assert.Contains("<td>H-4712</td>", seite);
                Assert.DoesNotContain("H-4711", seite);

                seite = Text(b.Absenden("Seminar", "Seminar/Delete/" + id, Felder()));
                Assert.Contains("Das Seminar wurde gelöscht", seite);
                Assert.DoesNotContain("H-4712", seite);
            }
        }

        [Fact]
        public void Fahrtenbuch_FahrtAnlegenAendernLoeschen_CsvExport()
        {
            using (var b = Anmelden())
            {
                // The trip covers 10000 to 10042 km, which the export below must show as a
                // distance of 42.
                var felder = Felder("FahrtenbuchID", "0", "Datum", "13.03.2025", "Anfangszeit", "08:00", "Endzeit", "09:00", "FahrlehrerID", "1",
                    "FahrzeugID", "1", "FahrtTyp", "Geschaeftlich", "KM_Anfang", "10000", "KM_Ende", "10042", "Zweck", "Übungsfahrt", "Zielort", "Testhausen");
                Assert.Contains("Fahrtenbucheintrag wurde erfolgreich angelegt.", Text(b.Post("Fahrtenbuch/Create", felder)));
                felder["Anfangszeit"] = "08:30";
                felder["Endzeit"] = "09:30";
                // A second trip from 08:30 to 09:30 overlaps 08:00 to 09:00 for the same
                // instructor and must be refused.
                Assert.Contains("Der Fahrer hat in der Zeit bereits eine Fahrt.", Text(b.Post("Fahrtenbuch/Create", felder)));

                // The Index action with action=Export answers with bytes, which are read as UTF-8
                // text.
                var filter = Felder("datumVon", "2025-03-13", "datumBis", "2025-03-13", "action", "Export");
                string csv = Encoding.UTF8.GetString(b.PostBytes("Fahrtenbuch/Index", filter));
                // The line is expected to hold the names TestAuto and "TestLehrer, T800" for
                // vehicle 1 and instructor 1, followed by the km readings and the distance.
                Assert.Contains("13.03.2025;8:00;9:00;TestAuto;TestLehrer, T800;Geschaeftlich;Übungsfahrt;Testhausen;10000;10042;42", csv);

                filter["action"] = "Anzeigen";
                // With action=Anzeigen the same filter returns HTML, and the first edit link gives
                // the trip's id.
                string id = Regex.Match(b.Post("Fahrtenbuch/Index", filter), "/Fahrtenbuch/Edit/(\\d+)").Groups[1].Value;
                felder["FahrtenbuchID"] = id;
                // The times go back to 08:00 to 09:00 after the refused overlap attempt, and the
                // new end reading of 10050 gives a distance of 50.
                felder["Anfangszeit"] = "08:00";
                felder["Endzeit"] = "09:00";
                felder["KM_Ende"] = "10050";
                Assert.Contains("Fahrtenbucheintrag wurde erfolgreich geändert.", Text(b.Post("Fahrtenbuch/Edit/" + id, felder)));
                // The antiforgery token is read from the Index page because the delete post sends
                // only that field.
                string token = Wert(b.Post("Fahrtenbuch/Index", filter), "__RequestVerificationToken");
                filter["action"] = "Export";
                Assert.Contains(";10000;10050;50", Encoding.UTF8.GetString(b.PostBytes("Fahrtenbuch/Index", filter)));

                Assert.Contains("Fahrtenbucheintrag erfolgreich gelöscht", Text(b.Post("Fahrtenbuch/Delete/" + id, Felder("__RequestVerificationToken", token))));
                // After the delete the export must no longer contain the end reading 10050.
                Assert.DoesNotContain("10050", Encoding.UTF8.GetString(b.PostBytes("Fahrtenbuch/Index", filter)));
            }
        }
    }
}
