/*
 * Tests cover the settings' master data over HTTP: services, price lists, accounts, bookkeeping
 * categories, pay groups and the training control. All tests share one school, registered lazily
 * on first use, and each opens its own logged-in browser. New rows are found by name in the
 * overview each post returns, through Liste.Id, and a result of 0 counts as not listed. Several
 * create pages hand out a draft with ID and number before anything is saved. Those values are read
 * with Wert and posted back, and related prices or wages are stored against the draft's ID.
 */
using System.Collections.Generic;
using Xunit;
using static lorleRix.Tests.Web.Seiten;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// The master data jobs of the settings, over HTTP against the running program: services,
    /// price lists, accounts, bookkeeping categories, pay groups and the training control.
    /// </summary>
    public class KatalogTests
    {
        // A school of its own: the standard topics and guidelines these tests restore must not
        // meet what other tests leave in the shared school.
        private static readonly System.Lazy<Fahrschule> schule = new System.Lazy<Fahrschule>(() => Fahrschule.Registrieren("katalog"));

        /// <summary>
        /// Each call returns a new browser logged in to the class's school, and the caller disposes
        /// it.
        /// </summary>
        private static Browser Anmelden()
        {
            var browser = new Browser();
            Fahrschule.Anmelden(browser, schule.Value.Login);
            return browser;
        }

        /// <summary>
        /// Creates a service through the form with the next free number and returns its ID.
        /// </summary>
        private static int LeistungAnlegen(Browser browser, string name, string standardleistung = null, bool praxis = false)
        {
            // The create form proposes the next free service number. Reading it per call keeps
            // consecutive services from colliding.
            string nr = Wert(browser.Get("Leistung/Create"), "LeistungNr");
            // Ist_Standardleistung is True only when a kind is given, and the kind is otherwise
            // Keine. praxis sets both the time and the vehicle dependency.
            string index = browser.Post("Leistung/Create", new Dictionary<string, string>
            {
                ["LeistungNr"] = nr, ["LeistungName"] = name, ["LeistungNameKurz"] = "K" + nr, ["MwStID"] = "", ["ErloesKontoID"] = "",
                ["Ist_Standardleistung"] = (standardleistung != null).ToString(), ["Standardleistung"] = standardleistung ?? "Keine",
                ["ZeitAbhaengig"] = praxis.ToString(), ["FahrzeugAbhaengig"] = praxis.ToString()
            });
            // The name is looked up in the form Html gives it, so names with umlauts also match
            // the overview.
            return Liste.Id(index, Html(name));
        }

        [Fact]
        public void Leistung_AnlegenBearbeitenLoeschen_StandardUndNichtStandard()
        {
            using (var browser = Anmelden())
            {
                int id = LeistungAnlegen(browser, "Testfahrt");
                Assert.NotEqual(0, id);
                // The second service gets the option value of the Nachtfahrt kind, so it appears
                // only in the standard list.
                LeistungAnlegen(browser, "Nachtfahrt Standard", Option(browser.Get("Leistung/Create"), "Nachtfahrt"));
                Assert.Contains("Testfahrt", browser.Get("Leistung/IndexNichtStandard"));
                string standard = browser.Get("Leistung/IndexStandard");
                Assert.Contains("Nachtfahrt Standard", standard);
                Assert.DoesNotContain("Testfahrt", standard);

                string nr = Wert(browser.Get("Leistung/Edit/" + id), "LeistungNr");
                // A second service with an existing number is refused.
                string doppelt = browser.Post("Leistung/Create", new Dictionary<string, string> { ["LeistungNr"] = nr, ["LeistungName"] = "Doppelt" });
                Assert.Contains("Speichern fehlgeschlagen!", doppelt);
                // Editing with an empty name shows the required-field message in the validation
                // list.
                Assert.Contains("<li>The Name der Leistung field is required.</li>", browser.Post("Leistung/Edit/" + id, new Dictionary<string, string> { ["LeistungID"] = id.ToString(), ["LeistungNr"] = nr, ["LeistungName"] = "" }));

                // The change is posted to Edit2 with the kind Keine, and the overview shows the
                // new name.
                string index = browser.Post("Leistung/Edit2/" + id, new Dictionary<string, string> { ["LeistungID"] = id.ToString(), ["LeistungNr"] = nr, ["LeistungName"] = "Testfahrt lang", ["Standardleistung"] = "Keine" });
                Assert.Contains("Testfahrt lang", index);
                Assert.DoesNotContain("Testfahrt lang", browser.Absenden("Leistung", "Leistung/Delete/" + id, Felder()));
            }
        }

        [Fact]
        public void Preisliste_PreiseSetzenUndKopieren_KopieHatDieselbenPreise()
        {
            using (var browser = Anmelden())
            {
                string leistung = LeistungAnlegen(browser, "Lehrbuch").ToString();
                // The create page already holds a draft list with its ID and number, so prices can
                // be stored before the list itself is saved.
                string entwurf = browser.Get("Preisliste/Create");
                string id = Wert(entwurf, "PreislisteID");
                var liste = new Dictionary<string, string> { ["PreislisteID"] = id, ["PreislisteNr"] = Wert(entwurf, "PreislisteNr"), ["PreislisteName"] = "", ["GueltigAb"] = "01.06.2025" };
                // One price of 12.50 for the new service is stored under the draft's ID, with no
                // class and no VAT rate.
                browser.Post("Preisliste/PreiseBearbeiten", new Dictionary<string, string>
                {
                    ["preislisteID"] = id, ["preise[0].PreisLeistungID"] = "0", ["preise[0].PreislisteID"] = id, ["preise[0].LeistungID"] = leistung,
                    ["preise[0].KlasseID"] = "", ["preise[0].Preis"] = "12,50", ["preise[0].MwStID"] = "", ["preise[0].AnzeigenPreisliste"] = "true", ["preise[0].AnzeigenAuftrag"] = "true"
                });
                // Saving the list with an empty name is refused.
                Assert.Contains("Fehler beim Speichern der Preisliste", browser.Post("Preisliste/Edit", liste));

                liste["PreislisteName"] = "Sommer";
                string index = browser.Post("Preisliste/Edit", liste);
                Assert.NotEqual(0, Liste.Id(index, "Sommer"));
                // Copying returns the overview, where the copy is listed as "(Kopie) Sommer".
                int kopie = Liste.Id(browser.Get("Preisliste/Copy/" + id), "(Kopie) Sommer");
                Assert.NotEqual(0, kopie);
                // klassenID=0 asks for the prices without a class. The copy must show the same
                // 12.50 next to the service.
                string preise = browser.Get("Preisliste/PreiseBearbeiten?preislisteID=" + kopie + "&klassenID=0");
                Assert.Matches("Lehrbuch</td>\\s*<td><input[^>]*value=\"12,50\"", preise);

                // The overview opens while a new list's draft exists.
                browser.Get("Preisliste/Create");
                Assert.NotEqual(0, Liste.Id(browser.Get("Preisliste"), "Sommer"));
            }
        }

        [Fact]
        public void Konto_AnlegenBearbeitenLoeschen_StandardkontenWiederherstellen()
        {
            using (var browser = Anmelden())
            {
                // Calling Konto/Update brings back the standard accounts, among them one named
                // Umsatzsteuer.
                Assert.Contains("Umsatzsteuer", browser.Get("Konto/Update"));
                string nr = Wert(browser.Get("Konto/Create"), "KontoNr");
                var konto = new Dictionary<string, string> { ["KontoNr"] = nr, ["KontoName"] = "Sparkasse", ["Kontoart"] = "BankKasse", ["MwStID"] = "" };
                string id = Liste.Id(browser.Post("Konto/Create", konto), "Sparkasse").ToString();
                Assert.NotEqual("0", id);
                // Posting the same number and name again is refused.
                Assert.Contains("Speichern fehlgeschlagen!", browser.Post("Konto/Create", konto));

                konto["KontoID"] = id;
                konto["KontoName"] = "Sparkasse Giro";
                Assert.Contains("Sparkasse Giro", browser.Post("Konto/Edit/" + id, konto));
                Assert.DoesNotContain("Sparkasse Giro", browser.Absenden("Konto", "Konto/Delete/" + id, Felder()));
            }
        }

        [Fact]
        public void Buchhaltungskategorie_AnlegenBearbeitenLoeschen_NameNurEinmal()
        {
            using (var browser = Anmelden())
            {
                var kategorie = new Dictionary<string, string> { ["KategorieName"] = "Tanken", ["Vorgang"] = "Ausgabe" };
                string id = Liste.Id(browser.Post("Buchhaltungskategorie/Create", kategorie), "Tanken").ToString();
                Assert.NotEqual("0", id);
                // A second category with the same name is refused.
                Assert.Contains("Speichern fehlgeschlagen!", browser.Post("Buchhaltungskategorie/Create", kategorie));

                kategorie["KategorieID"] = id;
                kategorie["KategorieName"] = "Tanken Firmenwagen";
                Assert.Contains("Tanken Firmenwagen", browser.Post("Buchhaltungskategorie/Edit/" + id, kategorie));
                Assert.DoesNotContain("Tanken Firmenwagen", browser.Absenden("Buchhaltungskategorie", "Buchhaltungskategorie/Delete/" + id, Felder()));
            }
        }

        [Fact]
        public void Lohngruppe_AnlegenMitLohn_ZuGrosserLohnWirdAbgewiesen()
        {
            using (var browser = Anmelden())
            {
                // A service with time and vehicle dependency is created to carry the wage.
                string leistung = LeistungAnlegen(browser, "Fahrstunde Lohn", praxis: true).ToString();
                string entwurf = browser.Get("Lohngruppe/Create");
                string id = Wert(entwurf, "LohngruppeID");
                string index = browser.Post("Lohngruppe/Create", new Dictionary<string, string>
                {
                    ["LohngruppeID"] = id, ["LohngruppeNr"] = Wert(entwurf, "LohngruppeNr"), ["LohngruppeName"] = "Tarif A", ["GueltigAb"] = "01.01.2025", ["Inaktiv"] = "false"
                });
                // The saved group keeps the ID of the draft the create page handed out.
                Assert.Equal(id, Liste.Id(index, "Tarif A").ToString());

                // One wage of 22.50 for the service is posted with indexed names that bind to a
                // list.
                var lohn = new Dictionary<string, string>
                {
                    ["lohngruppeID"] = id, ["loehne[0].LohnLeistungID"] = "0", ["loehne[0].LohngruppeID"] = id, ["loehne[0].LeistungID"] = leistung,
                    ["loehne[0].KlasseID"] = "", ["loehne[0].Preis"] = "22,50"
                };
                browser.Post("Lohngruppe/LohnBearbeiten", lohn);
                Assert.Matches("Fahrstunde Lohn</td>\\s*<td><input[^>]*value=\"22,50\"", browser.Get("Lohngruppe/LohnBearbeiten?lohngruppeID=" + id + "&klassenID=0"));

                // A 20-digit wage cannot be stored, and the page shows the error.
                lohn["loehne[0].Preis"] = "99999999999999999999";
                Assert.Contains("Fehler beim Speichern der Loehne", browser.Post("Lohngruppe/LohnBearbeiten", lohn));

                // The overview opens while a new group's draft exists.
                browser.Get("Lohngruppe/Create");
                Assert.Equal(id, Liste.Id(browser.Get("Lohngruppe"), "Tarif A").ToString());
            }
        }

        [Fact]
        public void Ausbildungskontrolle_ThemenUndRichtlinien_StandardWiederherstellen()
        {
            using (var browser = Anmelden())
            {
                // Restoring the standard topics returns the overview. Einsteigen is in the
                // Grundstufe, and its class column contains "B ".
                string index = browser.Get("Ausbildungskontrolle/StandardUebungsthemaWiederherstellen");
                Assert.Matches("<td>Einsteigen</td><td>Grundstufe</td><td>[^<]*B ", index);

                // The option value of class B is used for the topic here and for the guideline
                // below.
                string klasseB = Option(browser.Get("Ausbildungskontrolle/CreateThema"), "B");
                var thema = new Dictionary<string, string> { ["Bezeichnung"] = "Bergfahrt", ["Leistungsstufe"] = "Aufbaustufe", ["KlassenzuordnungenIDs"] = klasseB };
                // The third argument picks the EditThema link, so the ID read is the topic's.
                string id = Liste.Id(browser.Post("Ausbildungskontrolle/CreateThema", thema), "Bergfahrt", "EditThema").ToString();
                thema["UebungsthemaID"] = id;
                thema["Bezeichnung"] = "Bergfahrt am Hang";
                Assert.Contains("<td>Bergfahrt am Hang</td><td>Aufbaustufe</td>", browser.Post("Ausbildungskontrolle/EditThema/" + id, thema));
                Assert.DoesNotContain("Bergfahrt am Hang", browser.Absenden("Ausbildungskontrolle", "Ausbildungskontrolle/DeleteThema/" + id, Felder()));

                // The standard guidelines' practice is the service of the form's kind "Fahrstunde i.g.O.".
                string praxis = LeistungAnlegen(browser, "Übungsstunde", Option(browser.Get("Leistung/Create"), "Fahrstunde i.g.O."), praxis: true).ToString();
                var richtlinie = new Dictionary<string, string>
                {
                    ["Antragsart"] = "Ersterteilung", ["KlasseID"] = "", ["VorhandeneKlasseID"] = "", ["AnzahlGrundunterricht"] = "12", ["DauerGrundunterricht"] = "90",
                    ["AnzahlErweiterungsunterricht"] = "2", ["DauerErweiterungsunterricht"] = "90", ["PraktischePruefung"] = "true", ["praxisAdd"] = "x"
                };
                // A guideline without a class is refused.
                Assert.Contains("Ausbildungsrichtlinie nicht gespeichert", browser.Post("Ausbildungskontrolle/CreateRichtlinie", richtlinie));
                richtlinie["KlasseID"] = klasseB;
                // With a class the guideline is stored. Because praxisAdd is set, the browser
                // lands on a page whose query holds the new guideline's ID.
                browser.Post("Ausbildungskontrolle/CreateRichtlinie", richtlinie);
                string richtlinieID = System.Text.RegularExpressions.Regex.Match(browser.Seite.Query, "richtlinieID=(\\d+)").Groups[1].Value;
                // A practice entry of 5 × 45 minutes with the new service is added to the
                // guideline.
                string bearbeiten = browser.Post("Ausbildungskontrolle/CreateRichtliniePraxis", new Dictionary<string, string>
                {
                    ["AusbildungsrichtlinieID"] = richtlinieID, ["LeistungID"] = praxis, ["Anzahl"] = "5", ["Dauer"] = "45"
                });
                Assert.Matches(Html("Übungsstunde") + "</td><td>5</td><td>45</td>", bearbeiten);
                richtlinie["AusbildungsrichtlinieID"] = richtlinieID;
                // Without praxisAdd the edit saves and returns to the overview, where the row
                // shows 14 basic lessons and an empty existing-class cell.
                richtlinie.Remove("praxisAdd");
                richtlinie["AnzahlGrundunterricht"] = "14";
                Assert.Contains("<td>Ersterteilung</td><td>B</td><td></td><td>14</td>", browser.Post("Ausbildungskontrolle/EditRichtlinie/" + richtlinieID, richtlinie));

                // Restoring the standard guidelines replaces the school's guidelines, so the
                // test's own Ersterteilung row is gone. The Erweiterung to B196 uses the
                // Fahrstunde i.g.O. service created above, 10 × 45.
                index = browser.Get("Ausbildungskontrolle/StandardRichtlinienWiederherstellen");
                Assert.Contains("<td>Erweiterung</td><td>B196</td><td>B</td><td>0</td><td>90</td><td>4</td><td>90</td><td>Nein</td><td>" + Html("Übungsstunde") + " 10 x 45</td>", index);
                Assert.Contains("<td>" + Html("Umschreibung (§31)") + "</td><td>" + Html("B §31") + "</td>", index);
                Assert.DoesNotContain("<td>Ersterteilung</td>", index);
                int b197 = Liste.Id(index, "B197", "EditRichtlinie");
                // After deleting B197 the overview no longer has an edit link for it, so Liste.Id
                // returns 0.
                Assert.Equal(0, Liste.Id(browser.Absenden("Ausbildungskontrolle", "Ausbildungskontrolle/DeleteRichtlinie/" + b197, Felder()), "B197", "EditRichtlinie"));
            }
        }
    }
}
