/*
 * Drives the master data pages over HTTP, each test in a browser signed in to a fresh school:
 * instructors, examiners, vehicles, branches, licence classes and VAT rates. Each test creates two
 * records, reads their ids back from a list page or from DataTables JSON, opens one, edits it
 * under a new name and deletes the other. It then checks that the final list holds only the
 * renamed record with its original id. Most tests end by posting a form with a required field
 * missing and looking for the error text. Absenden is called with a page path and a post path, and
 * Liste.Id is used to pull a record's id out of a list page by its visible text.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// The master data jobs over HTTP against the running program: two records created, one
    /// opened, one edited, one deleted, the lists (active and inactive where there are some), and
    /// one create with an empty required field.
    /// </summary>
    public class StammdatenTests
    {
        /// <summary>
        /// The caller owns the returned browser and disposes it; every test wraps it in using.
        /// </summary>
        private static Browser Angemeldet()
        {
            var browser = new Browser();
            Fahrschule.Anmelden(browser, Fahrschule.Neu().Login);
            return browser;
        }

        /// <summary>
        /// Builds the instructor form: id 0 asks for a create, a non-zero id is used for an edit,
        /// and the inaktiv flag becomes "true" or "false".
        /// </summary>
        private static Dictionary<string, string> Fahrlehrer(string name, bool inaktiv, int id = 0, bool login = false)
        {
            var felder = new Dictionary<string, string>
            {
                ["FahrlehrerID"] = id.ToString(), ["FahrlehrerNr"] = "7", ["FahrlehrerCode"] = "FL", ["Anrede"] = "Herr", ["Vorname"] = "Karl", ["Name"] = name,
                ["Strasse"] = "Weg 1", ["Plz"] = "12345", ["Ort"] = "Musterstadt", ["Staatsangehoerigkeit"] = "Deutsch",
                ["Ist_Fahrlehrer"] = "false", ["Inaktiv"] = inaktiv ? "true" : "false"
            };
            // Each "key=value" text is split at '=' into field name and value, for example
            // "Benutzername=karl" sets felder["Benutzername"] to "karl".
            if (login)
                foreach (var feld in new[] { "Benutzername=karl", "Passwort=" + Fahrschule.Passwort, "PasswortWdh=" + Fahrschule.Passwort, "EMail=karl@example.org" })
                    felder[feld.Split('=')[0]] = feld.Split('=')[1];
            return felder;
        }

        [Fact]
        public void Fahrlehrer_AnlegenBearbeitenLoeschen_ListenNachStatus()
        {
            using (var b = Angemeldet())
            {
                // LehrerA is active and has a login, while LehrerB is created inactive, so the two
                // status lists below each have one record to tell apart.
                b.Absenden("Fahrlehrer/Create", "Fahrlehrer/Create", Fahrlehrer("LehrerA", false, login: true));
                b.Absenden("Fahrlehrer/Create", "Fahrlehrer/Create", Fahrlehrer("LehrerB", true));
                // The list page only names the DataTableRequest endpoint; the rows themselves are
                // fetched from that JSON.
                Assert.Contains("DataTableRequest", b.Get("Fahrlehrer"));
                string aktiv = b.Get("Fahrlehrer/DataTableRequest?aktiv=Aktiv"), inaktiv = b.Get("Fahrlehrer/DataTableRequest?aktiv=Inaktiv");
                Assert.Contains("\"LehrerA\"", aktiv);
                Assert.DoesNotContain("\"LehrerB\"", aktiv);
                // [^\]]* keeps the match inside the row array that holds the name, and "(\d+)"\]
                // takes the quoted number just before that row's closing bracket; for example,
                // ...,"LehrerA","x","42"] gives 42.
                int a = int.Parse(Regex.Match(aktiv, "\"LehrerA\"[^\\]]*\"(\\d+)\"\\]").Groups[1].Value);
                int id = int.Parse(Regex.Match(inaktiv, "\"LehrerB\"[^\\]]*\"(\\d+)\"\\]").Groups[1].Value);

                // The edit form must show the current name as the value of an input.
                Assert.Contains("value=\"LehrerA\"", b.Get("Fahrlehrer/Edit/" + a));
                // Saving again with the login's name and password keeps the login.
                b.Absenden("Fahrlehrer/Edit/" + a, "Fahrlehrer/Edit/" + a, Fahrlehrer("LehrerC", false, a, true));
                // After the edit the form must still carry the username karl.
                Assert.Contains("name=\"Benutzername\" type=\"text\" value=\"karl\"", b.Get("Fahrlehrer/Edit/" + a));
                // The expected text stops before the umlaut, so the check does not depend on how
                // that character is encoded.
                Assert.Contains("Fahrlehrer erfolgreich gel", b.Absenden("Fahrlehrer", "Fahrlehrer/Delete/" + id, Seiten.Felder()));
                // The request without an aktiv filter must show the renamed LehrerC and neither
                // the old name nor the deleted LehrerB.
                string alle = b.Get("Fahrlehrer/DataTableRequest");
                Assert.Contains("\"LehrerC\"", alle);
                Assert.DoesNotContain("\"LehrerA\"", alle);
                Assert.DoesNotContain("\"LehrerB\"", alle);

                // An empty Name must give the validation message on the create page.
                Assert.Contains("Property: Name Error:", b.Absenden("Fahrlehrer/Create", "Fahrlehrer/Create", Fahrlehrer("", false)));
            }
        }

        [Fact]
        public void Fahrpruefer_AnlegenDetailsBearbeitenLoeschen()
        {
            using (var b = Angemeldet())
            {
                b.Absenden("Fahrpruefer/Create", "Fahrpruefer/Create", new Dictionary<string, string> { ["Vorname"] = "Eva", ["Name"] = "PrueferA" });
                // The page returned after the second create serves as the list, and both names are
                // read from it.
                string liste = b.Absenden("Fahrpruefer/Create", "Fahrpruefer/Create", new Dictionary<string, string> { ["Vorname"] = "Udo", ["Name"] = "PrueferB" });
                int a = Liste.Id(liste, "PrueferA"), id = Liste.Id(liste, "PrueferB");

                Assert.Contains("value=\"PrueferA\"", b.Get("Fahrpruefer/Details/" + a));
                b.Absenden("Fahrpruefer/Edit/" + a, "Fahrpruefer/Edit/" + a, new Dictionary<string, string> { ["FahrprueferID"] = a.ToString(), ["Vorname"] = "Eva", ["Name"] = "PrueferC" });
                liste = b.Absenden("Fahrpruefer", "Fahrpruefer/Delete/" + id, Seiten.Felder());
                // The edit keeps the id, so the new name must belong to the record that was first
                // found as PrueferA.
                Assert.Equal(a, Liste.Id(liste, "PrueferC"));
                // The sum is 0 only if neither the old name nor the deleted record is found, which
                // expects Liste.Id to give 0 for a name the list does not show.
                Assert.Equal(0, Liste.Id(liste, "PrueferA") + Liste.Id(liste, "PrueferB"));

                // The create is posted without Name and must be refused with that field's required
                // message.
                Assert.Contains("The Name field is required.", b.Absenden("Fahrpruefer/Create", "Fahrpruefer/Create", new Dictionary<string, string> { ["Vorname"] = "Ohne" }));
            }
        }

        [Fact]
        public void Fahrzeug_AnlegenDetailsBearbeitenLoeschen_ListenAktivInaktiv()
        {
            using (var b = Angemeldet())
            {
                b.Absenden("Fahrzeug/Create", "Fahrzeug/Create", new Dictionary<string, string> { ["FahrzeugNr"] = "1", ["Kennzeichen"] = "KA-A1", ["Inaktiv"] = "false" });
                b.Absenden("Fahrzeug/Create", "Fahrzeug/Create", new Dictionary<string, string> { ["FahrzeugNr"] = "2", ["Kennzeichen"] = "KA-B2", ["Inaktiv"] = "true" });
                // The vehicle list is read twice, with aktiv=true and aktiv=false, so each record
                // can be looked up in the list that matches its Inaktiv flag.
                string aktiv = b.Get("Fahrzeug?aktiv=true"), inaktiv = b.Get("Fahrzeug?aktiv=false");
                int a = Liste.Id(aktiv, "KA-A1"), id = Liste.Id(inaktiv, "KA-B2");
                // A sum of 0 means that neither vehicle shows up in the list for the other status.
                Assert.Equal(0, Liste.Id(aktiv, "KA-B2") + Liste.Id(inaktiv, "KA-A1"));

                Assert.Contains("value=\"KA-A1\"", b.Get("Fahrzeug/Details/" + a));
                b.Absenden("Fahrzeug/Edit/" + a, "Fahrzeug/Edit/" + a, new Dictionary<string, string> { ["FahrzeugID"] = a.ToString(), ["FahrzeugNr"] = "1", ["Kennzeichen"] = "KA-C3", ["Inaktiv"] = "false" });
                string liste = b.Absenden("Fahrzeug", "Fahrzeug/Delete/" + id, Seiten.Felder());
                Assert.Equal(a, Liste.Id(liste, "KA-C3"));
                Assert.Equal(0, Liste.Id(liste, "KA-A1") + Liste.Id(liste, "KA-B2"));

                // Leaving out Kennzeichen must trigger its required message.
                Assert.Contains("The Kennzeichen field is required.", b.Absenden("Fahrzeug/Create", "Fahrzeug/Create", new Dictionary<string, string> { ["FahrzeugNr"] = "3" }));
            }
        }

        [Fact]
        public void Filiale_AnlegenDetailsBearbeitenLoeschen_ListenAktivInaktiv()
        {
            using (var b = Angemeldet())
            {
                // The branch form spells its flag inaktiv in lowercase.
                b.Absenden("Filiale/Create", "Filiale/Create", new Dictionary<string, string> { ["FilialNr"] = "1", ["FilialName"] = "FilialeA", ["inaktiv"] = "false" });
                b.Absenden("Filiale/Create", "Filiale/Create", new Dictionary<string, string> { ["FilialNr"] = "2", ["FilialName"] = "FilialeB", ["inaktiv"] = "true" });
                string aktiv = b.Get("Filiale/IndexAktiv"), inaktiv = b.Get("Filiale/IndexInaktiv");
                // FilialeA is looked up in the active list and FilialeB in the inactive one,
                // matching their flags.
                int a = Liste.Id(aktiv, "FilialeA"), id = Liste.Id(inaktiv, "FilialeB");
                Assert.Equal(0, Liste.Id(aktiv, "FilialeB") + Liste.Id(inaktiv, "FilialeA"));

                Assert.Contains("value=\"FilialeA\"", b.Get("Filiale/Details/" + a));
                b.Absenden("Filiale/Edit/" + a, "Filiale/Edit/" + a, new Dictionary<string, string> { ["FilialID"] = a.ToString(), ["FilialNr"] = "1", ["FilialName"] = "FilialeC", ["inaktiv"] = "false" });
                string liste = b.Absenden("Filiale", "Filiale/Delete/" + id, Seiten.Felder());
                Assert.Equal(a, Liste.Id(liste, "FilialeC"));
                Assert.Equal(0, Liste.Id(liste, "FilialeA") + Liste.Id(liste, "FilialeB"));

                // The post leaves out FilialName, and the expected message speaks of Name.
                Assert.Contains("The Name field is required.", b.Absenden("Filiale/Create", "Filiale/Create", new Dictionary<string, string> { ["FilialNr"] = "3" }));
            }
        }

        [Fact]
        public void Fuehrerscheinklasse_AnlegenDetailsBearbeitenLoeschen_MehrfachklasseOhneGrundklassen()
        {
            using (var b = Angemeldet())
            {
                // Both classes are created through Create2, and the list page returned by the
                // second create holds both.
                b.Absenden("Fuehrerscheinklasse/Create2", "Fuehrerscheinklasse/Create2", new Dictionary<string, string> { ["KlassenBezeichnung"] = "XA", ["Aktuell"] = "true" });
                string liste = b.Absenden("Fuehrerscheinklasse/Create2", "Fuehrerscheinklasse/Create2", new Dictionary<string, string> { ["KlassenBezeichnung"] = "XB", ["Aktuell"] = "true" });
                int a = Liste.Id(liste, "XA"), id = Liste.Id(liste, "XB");

                Assert.Contains("value=\"XA\"", b.Get("Fuehrerscheinklasse/Details/" + a));
                // The edit renames class XA to XC under the same KlasseID.
                b.Absenden("Fuehrerscheinklasse/Edit/" + a, "Fuehrerscheinklasse/Edit/" + a, new Dictionary<string, string> { ["KlasseID"] = a.ToString(), ["KlassenBezeichnung"] = "XC", ["Aktuell"] = "true" });
                liste = b.Absenden("Fuehrerscheinklasse", "Fuehrerscheinklasse/Delete/" + id, Seiten.Felder());
                Assert.Equal(a, Liste.Id(liste, "XC"));
                Assert.Equal(0, Liste.Id(liste, "XA") + Liste.Id(liste, "XB"));

                // A post with no fields at all goes to Create, not Create2, and must show the
                // failure message.
                Assert.Contains("Speichern fehlgeschlagen!", b.Absenden("Fuehrerscheinklasse/Create", "Fuehrerscheinklasse/Create", new Dictionary<string, string>()));
            }
        }

        [Fact]
        public void MwSt_AnlegenDetailsBearbeitenLoeschen()
        {
            using (var b = Angemeldet())
            {
                b.Absenden("MwSt/Create", "MwSt/Create", new Dictionary<string, string> { ["MwStNr"] = "71", ["MwStSatz"] = "16" });
                string liste = b.Absenden("MwSt/Create", "MwSt/Create", new Dictionary<string, string> { ["MwStNr"] = "72", ["MwStSatz"] = "5" });
                // The VAT records are found by their numbers 71 and 72 as they appear on the list.
                int a = Liste.Id(liste, "71"), id = Liste.Id(liste, "72");

                Assert.Contains("value=\"71\"", b.Get("MwSt/Details/" + a));
                // The edit changes the number to 73 and keeps the rate at 16.
                b.Absenden("MwSt/Edit/" + a, "MwSt/Edit/" + a, new Dictionary<string, string> { ["MwStID"] = a.ToString(), ["MwStNr"] = "73", ["MwStSatz"] = "16" });
                liste = b.Absenden("MwSt", "MwSt/Delete/" + id, Seiten.Felder());
                Assert.Equal(a, Liste.Id(liste, "73"));
                // Neither the old number 71 nor the deleted 72 may still be found.
                Assert.Equal(0, Liste.Id(liste, "71") + Liste.Id(liste, "72"));
            }
        }
    }
}
