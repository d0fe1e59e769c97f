using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;
using lorleRix.DataAccess.GlobalContext;
using lorleRix.DatenVertrag.GlobalDB;
using lorleRix.Logik.Drucken;

namespace lorleRix.Logik
{
    /// <summary>
    /// Edits the forms of GlobalDB: forms, their pages with the template image, and the fields
    /// placed on a page; renders a preview of a form with each field showing its type.
    /// </summary>
    public class FormularEditor : LogikBase
    {
        public FormularEditor(string benutzer) : base(benutzer) { }

        /// <summary>
        /// Each entry is { FormularID, FormularNr, Kategorie, FormularName, Bemerkung, Aktiv },
        /// sorted by number.
        /// </summary>
        public string[][] FormularUebersicht()
        {
            using (var context = new GlobalContext(Benutzername, Fahrschule))
            {
                return context.Formular.OrderBy(x => x.FormularNr).ToArray()
                    .Select(x => new string[] { x.FormularID.ToString(), x.FormularNr.ToString(), x.Kategorie, x.FormularName, x.Bemerkung ?? "", x.Aktiv ? "Ja" : "Nein" })
                    .ToArray();
            }
        }

        /// <summary>
        /// Next free form number: one more than the highest, 1 for the first form.
        /// </summary>
        public int GetFormularNr()
        {
            using (var context = new GlobalContext(Benutzername, Fahrschule))
            {
                return (context.Formular.Max(x => (int?)x.FormularNr) ?? 0) + 1;
            }
        }

        /// <summary>
        /// The form with its pages (without their fields), pages in SeiteNr order.
        /// </summary>
        public Formular FormularDetail(int formularID)
        {
            using (var context = new GlobalContext(Benutzername, Fahrschule))
            {
                var formular = context.Formular.Include("Seiten").Single(x => x.FormularID == formularID);
                formular.Seiten = formular.Seiten.OrderBy(x => x.SeiteNr).ToList();
                return formular;
            }
        }

        /// <summary>
        /// Adds the form when it has no ID yet, else stores all its values; its pages are not touched.
        /// </summary>
        public void FormularSpeichern(Formular formular)
        {
            using (var context = new GlobalContext(Benutzername, Fahrschule))
            {
                var seiten = formular.Seiten;
                formular.Seiten = null;
                context.Entry(formular).State = formular.FormularID == 0 ? EntityState.Added : EntityState.Modified;
                Speichern(context);
                formular.Seiten = seiten;
            }
        }

        /// <summary>
        /// Deletes the form; the database deletes its pages and their fields with it.
        /// </summary>
        public void FormularLoeschen(int formularID)
        {
            using (var context = new GlobalContext(Benutzername, Fahrschule))
            {
                context.Formular.Remove(context.Formular.Single(x => x.FormularID == formularID));
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Next page number of the form: one more than its highest, 1 for its first page.
        /// </summary>
        public int GetSeiteNr(int formularID)
        {
            using (var context = new GlobalContext(Benutzername, Fahrschule))
            {
                return (context.Seite.Where(x => x.FormularID == formularID).Max(x => (int?)x.SeiteNr) ?? 0) + 1;
            }
        }

        /// <summary>
        /// The page with its template image, without its fields.
        /// </summary>
        public Seite SeiteDetail(int seiteID)
        {
            using (var context = new GlobalContext(Benutzername, Fahrschule))
            {
                return context.Seite.Single(x => x.SeiteID == seiteID);
            }
        }

        /// <summary>
        /// Adds the page when it has no ID yet, else stores all its values (the template image
        /// too); its fields are not touched.
        /// </summary>
        public void SeiteSpeichern(Seite seite)
        {
            using (var context = new GlobalContext(Benutzername, Fahrschule))
            {
                var felder = seite.Felder;
                seite.Felder = null;
                context.Entry(seite).State = seite.SeiteID == 0 ? EntityState.Added : EntityState.Modified;
                Speichern(context);
                seite.Felder = felder;
            }
        }

        /// <summary>
        /// Deletes the page; the database deletes its fields with it.
        /// </summary>
        public void SeiteLoeschen(int seiteID)
        {
            using (var context = new GlobalContext(Benutzername, Fahrschule))
            {
                context.Seite.Remove(context.Seite.Single(x => x.SeiteID == seiteID));
                context.SaveChanges();
            }
        }

        /// <summary>
        /// The fields placed on the page.
        /// </summary>
        public Feld[] FelderDetail(int seiteID)
        {
            using (var context = new GlobalContext(Benutzername, Fahrschule))
            {
                return context.Feld.Where(x => x.SeiteID == seiteID).OrderBy(x => x.FeldID).ToArray();
            }
        }

        /// <summary>
        /// Replaces the page's fields by the given ones; each gets the page's ID and number.
        /// </summary>
        public void FelderSpeichern(Feld[] felder, int seiteID)
        {
            using (var context = new GlobalContext(Benutzername, Fahrschule))
            {
                var seite = context.Seite.Single(x => x.SeiteID == seiteID);
                context.Feld.RemoveRange(context.Feld.Where(x => x.SeiteID == seiteID).ToArray());
                foreach (var feld in felder)
                {
                    feld.FeldID = 0;
                    feld.SeiteID = seiteID;
                    feld.Seite = seite.SeiteNr;
                    context.Feld.Add(feld);
                }
                Speichern(context);
            }
        }

        /// <summary>
        /// The form as PDF with each field showing its type, the given page only or else all
        /// active pages in SeiteNr order.
        /// </summary>
        public byte[] Vorschau(int formularID, int? seiteID)
        {
            using (var context = new GlobalContext(Benutzername, Fahrschule))
            {
                var formular = context.Formular.Include("Seiten.Felder").Single(x => x.FormularID == formularID);
                formular.Seiten = formular.Seiten.Where(x => seiteID == null ? x.Aktiv : x.SeiteID == seiteID).OrderBy(x => x.SeiteNr).ToList();
                foreach (var feld in formular.Seiten.SelectMany(x => x.Felder))
                {
                    feld.Text = feld.FeldTyp;
                }
                return FormularRenderer.CreatePdf(formular);
            }
        }

        private static void Speichern(GlobalContext context)
        {
            try
            {
                context.SaveChanges();
            }
            catch (DbEntityValidationException dbEx)
            {
                throw new System.Exception(getValidationErrorString(dbEx), dbEx);
            }
        }
    }
}
