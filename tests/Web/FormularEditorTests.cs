/*
 * Tests drive the form editor over HTTP. The first test builds a form, gives it a page with an
 * image, places a field, reads the preview and deletes everything again. The IDs on this path are
 * read from the URL query or from links in the returned HTML, and each ID feeds the next request,
 * so the steps must run in this order. The second test shows that a user without the admin role is
 * turned away.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using lorleRix.DatenVertrag.braneliaDB;
using Xunit;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// The form editor over HTTP: a form with a page and its image, fields placed and loaded, the
    /// preview, a file that is no PNG, and page and form deleted; only Rolle.Admin gets in.
    /// </summary>
    public class FormularEditorTests
    {
        /// <summary>A 1x1 PNG.</summary>
        public static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

        [Fact]
        public void Formular_MitSeiteBildUndFeldern_VorschauUndLoeschen()
        {
            var schule = Fahrschule.Neu();
            using (var b = new Browser())
            {
                // The editor needs Rolle.Admin, so a new admin user with a random 1000–9999 suffix
                // is created in a new school and used to log in.
                Fahrschule.Anmelden(b, schule.BenutzerAnlegen("formulare" + new Random().Next(1000, 9999), "Administrator", Rolle.Admin));
                string name = "Antrag " + schule.Name;
                // Posting the form with seiteAdd stores it and leads straight to the new-page
                // form. The new form's ID is in that URL's query.
                b.Absenden("FormularEditor/EditFormular", "FormularEditor/EditFormular", new Dictionary<string, string>
                {
                    ["FormularID"] = "0", ["FormularNr"] = "1", ["FormularName"] = name, ["Kategorie"] = "Strassenverkehrsamt", ["Bezeichnung"] = "Antrag",
                    ["Status"] = "neu", ["UniqueKeyAuslesung"] = name, ["Aktiv"] = "true", ["seiteAdd"] = "Seite"
                });
                string formularID = Regex.Match(b.Seite.Query, @"formularID=(\d+)").Groups[1].Value;
                // These fields are shared by the refused upload and the accepted upload. SeiteID 0
                // means a new page.
                var seite = new Dictionary<string, string> { ["SeiteID"] = "0", ["FormularID"] = formularID, ["SeiteNr"] = "1", ["Aktiv"] = "true", ["KorrekturX"] = "0", ["KorrekturY"] = "0" };
                string neueSeite = "FormularEditor/EditSeite?formularID=" + formularID;
                // A file sent as text/plain with a .txt name is refused. The ä in the message
                // arrives HTML-encoded as &#228;.
                Assert.Contains("Bitte eine PNG-Datei ausw&#228;hlen", b.Hochladen(neueSeite, "FormularEditor/EditSeite", seite, "image", "seite.txt", new byte[] { 65 }, "text/plain"));
                string formular = b.Hochladen(neueSeite, "FormularEditor/EditSeite", seite, "image", "seite.png", Png, "image/png");
                // The reply is the form page, and its EditFelder link carries the new page's ID.
                string seiteID = Regex.Match(formular, @"EditFelder/(\d+)").Groups[1].Value;
                Assert.Equal(Png, b.GetBytes("FormularEditor/GetBildSeite/" + seiteID));

                Assert.Contains("FelderLaden", b.Get("FormularEditor/EditFelder/" + seiteID + "?formularID=" + formularID));
                // The field list is posted with indexed names such as felder[0].FeldTyp, so it
                // binds to a list. The reply true confirms the save.
                Assert.Equal("true", b.Post("FormularEditor/FelderSpeichern", new Dictionary<string, string>
                {
                    ["seiteID"] = seiteID, ["felder[0].FeldTyp"] = "SchuelerName", ["felder[0].FeldName"] = "SchuelerName", ["felder[0].PosX"] = "20", ["felder[0].PosY"] = "30"
                }));
                // FelderLaden returns JSON in which the positions are numbers, not quoted strings.
                Assert.Matches("\"FeldTyp\":\"SchuelerName\",\"PosX\":20,\"PosY\":30", b.Post("FormularEditor/FelderLaden", new Dictionary<string, string> { ["seiteID"] = seiteID }));
                // The preview PDF's whole extracted text is expected to be exactly the one field's
                // text.
                Assert.Equal("SchuelerName", Pdf.Text(b.GetBytes("FormularEditor/Vorschau/" + formularID)));

                // Deleting the page returns the form page, which no longer links to that page's
                // fields.
                Assert.DoesNotContain("EditFelder/" + seiteID, b.Absenden("FormularEditor/EditFormular/" + formularID, "FormularEditor/DeleteSeite/" + seiteID + "?formularID=" + formularID, Seiten.Felder()));
                // Deleting the form returns the overview, which no longer contains its name.
                Assert.DoesNotContain(name, b.Absenden("FormularEditor", "FormularEditor/DeleteFormular/" + formularID, Seiten.Felder()));
            }
        }

        [Fact]
        public void Formular_OhneRolleAdmin_KeineBerechtigung()
        {
            using (var b = new Browser())
            {
                Fahrschule.Anmelden(b, Fahrschule.Neu().Login);
                // A new school's own login lacks the admin role. The ü in the refusal is
                // HTML-encoded as &#252;.
                Assert.Contains("Keine Berechtigung f&#252;r FormularEditor!", b.Get("FormularEditor"));
            }
        }
    }
}
