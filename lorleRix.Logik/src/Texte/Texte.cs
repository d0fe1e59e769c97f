/*
 * Loads and stores the first Text row of the context built from Benutzername and Fahrschule.
 * GetText fills an empty Fahrschule field from that Fahrschule's Firma1. SaveText inserts the
 * given Text when the table is empty and otherwise attaches it and overwrites the existing row
 * that has its key.
 */
using lorleRix.DataAccess.FSDaten;
using System.Linq;

namespace lorleRix.Logik.Texte
{
    public class Texte : LogikBase
    {
        public Texte(string benutzername) : base(benutzername)
        {
        }

        public DatenVertrag.Text GetText()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // When no row exists, the new Text is not added to the context, so the SaveChanges
                // below stores nothing and only the returned object carries the company name.
                var text = context.Text.FirstOrDefault() ?? new DatenVertrag.Text();

                if (text.Fahrschule == null)
                {
                    DatenVertrag.braneliaDB.Fahrschule fahrschule = Benutzerverwaltung.Grundfunktionen.GetFahrschule(Fahrschule);
                    text.Fahrschule = fahrschule.Firma1;
                    context.SaveChanges();
                }

                return text;
            }
        }

        public void SaveText(DatenVertrag.Text text)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                if(context.Text.Count() == 0)
                {
                    context.Text.Add(text);
                }
                else
                {
                    context.Text.Attach(text);
                    context.Entry(text).State = System.Data.Entity.EntityState.Modified;
                }

                context.SaveChanges();
            }
        }
    }
}
