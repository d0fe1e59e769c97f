/*
 * Exercises the form editor's life cycle in one test on the global database. A form is numbered
 * and saved, two pages get successive page numbers, and fields are saved twice on the inactive
 * page. Previews are rendered as PDF and checked for page count and printed text. Finally the form
 * is deleted and the global context is queried for leftover pages and fields.
 */
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using lorleRix.DataAccess.GlobalContext;
using lorleRix.DatenVertrag.GlobalDB;
using lorleRix.Logik;
using lorleRix.Tests.Web;
using Xunit;

namespace lorleRix.Tests.Logik
{
    /// <summary>
    /// The rules the form editor rests on: numbering of forms and pages, saving a page's fields
    /// replaces them, the preview prints the active pages or the one chosen, and deleting a form
    /// takes its pages and fields along.
    /// </summary>
    public class FormularEditorTests
    {
        /// <summary>
        /// Decodes the bytes with a single-byte code page, so each byte stays one character, then
        /// counts '/Type /Page' dictionaries. The \b keeps '/Type /Pages' tree nodes out of the
        /// count.
        /// </summary>
        private static int Seiten(byte[] pdf)
        {
            return Regex.Matches(Encoding.GetEncoding(28591).GetString(pdf), @"/Type\s*/Page\b").Count;
        }

        [Fact]
        public void FormularMitSeiten_NummernFelderVorschauUndLoeschen()
        {
            var editor = new FormularEditor("editor@global");
            int nr = editor.GetFormularNr();
            var formular = new Formular { FormularNr = nr, FormularName = "Test", Aktiv = true, Bezeichnung = "Test", Status = "neu", UniqueKeyAuslesung = "test" };
            editor.FormularSpeichern(formular);
            Assert.Equal(nr + 1, editor.GetFormularNr());

            Assert.Equal(1, editor.GetSeiteNr(formular.FormularID));
            var aktiv = new Seite { FormularID = formular.FormularID, SeiteNr = 1, Aktiv = true };
            editor.SeiteSpeichern(aktiv);
            Assert.Equal(2, editor.GetSeiteNr(formular.FormularID));
            var inaktiv = new Seite { FormularID = formular.FormularID, SeiteNr = 2, Aktiv = false };
            editor.SeiteSpeichern(inaktiv);

            editor.FelderSpeichern(new[] { new Feld { FeldName = "a", FeldTyp = "SchuelerName" }, new Feld { FeldName = "b", FeldTyp = "SchuelerVorname" } }, inaktiv.SeiteID);
            // Saving fields replaces the page's previous set: only 'c' remains, stored with PosX
            // 5, the page's ID and its page number 2.
            editor.FelderSpeichern(new[] { new Feld { FeldID = 99999, FeldName = "c", FeldTyp = "DatumHeute", PosX = 5 } }, inaktiv.SeiteID);
            var feld = editor.FelderDetail(inaktiv.SeiteID).Single();
            Assert.Equal(new object[] { "DatumHeute", 5.0, inaktiv.SeiteID, 2 }, new object[] { feld.FeldTyp, feld.PosX, feld.SeiteID, feld.Seite });

            // Without a page ID the preview prints only the active page, one page with no text
            // since it has no fields. Given the inactive page's ID, it prints that page with the
            // field's type 'DatumHeute' as text.
            byte[] vorschau = editor.Vorschau(formular.FormularID, null), seite2 = editor.Vorschau(formular.FormularID, inaktiv.SeiteID);
            Assert.Equal(new object[] { 1, "" }, new object[] { Seiten(vorschau), Pdf.Text(vorschau) });
            Assert.Equal(new object[] { 1, "DatumHeute" }, new object[] { Seiten(seite2), Pdf.Text(seite2) });

            editor.FormularLoeschen(formular.FormularID);
            using (var db = new GlobalContext())
            {
                Assert.False(db.Seite.Any(s => s.FormularID == formular.FormularID));
                Assert.False(db.Feld.Any(f => f.SeiteID == inaktiv.SeiteID));
            }
        }
    }
}
