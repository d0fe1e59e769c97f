/*
 * Lists word-processing documents and their addressees, turns semicolon- and comma-separated
 * addressee text into records, and creates, changes and deletes documents. Every method opens and
 * disposes its own context, so the entities it returns are detached once it ends. Lists are
 * therefore materialised, and related addressees are loaded with Include, before the context
 * closes. textverarbeitungAendern takes such a detached document back and marks it Modified, so
 * the update is matched on its key. Validation failures on create and update are rethrown as a
 * plain Exception whose message comes from getValidationErrorString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using lorleRix.DatenVertrag;
using lorleRix.DataAccess.FSDaten;

namespace lorleRix.Logik.Textverarbeitung
{
    public class Textverarbeitung : LogikBase
    {
        public Textverarbeitung(string benutzername)
            : base(benutzername)
        {
        }

        /// <summary>
        /// textverarbeitungUebersicht()
        /// Liste aller Dokumente
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public string[][] textverarbeitungUebersicht(string filter)
        {
            if (filter == null)
                filter = "";

            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                int dokumentID;
                // int.TryParse leaves dokumentID at 0 when the filter is not a whole number, for
                // example when it is "".
                int.TryParse(filter, out dokumentID);

                var ergebnis = new List<string[]>();

                // Include("Adressaten") loads each document's addressees in the same query, so the
                // loop reads dokument.Adressaten from memory.
                foreach (TextverarbeitungDokument dokument in context.TextverarbeitungDokument.Include("Adressaten"))
                {
                    string adressaten = "";
                    for (int i = 0; i < dokument.Adressaten.Count; i++)
                    {
                        // An exception for one addressee is swallowed, so the row is still built
                        // from the others.
                        try
                        {
                            // An addressee without a Name is shown by the part of Versandadresse
                            // before the first comma, for example "Herr Max Muster, Weg 1, 12345
                            // Ort" becomes "Herr Max Muster". With no comma, Math.Max turns the -1
                            // into 0 and nothing is appended.
                            if (String.IsNullOrEmpty(dokument.Adressaten[i].Name))
                            {
                                if (!String.IsNullOrEmpty(dokument.Adressaten[i].Versandadresse))
                                {
                                    int firstindex = dokument.Adressaten[i].Versandadresse.IndexOf(",");
                                    adressaten += dokument.Adressaten[i].Versandadresse.Substring(0, Math.Max(0, firstindex));
                                    // "; " is added only if the text does not already end with it,
                                    // so an empty contribution does not produce a doubled
                                    // separator.
                                    if (adressaten.Substring(Math.Max(0, adressaten.Length - 2)) != "; ")
                                        adressaten += "; ";
                                }
                            }
                            else if (!String.IsNullOrEmpty(dokument.Adressaten[i].Name) || !String.IsNullOrEmpty(dokument.Adressaten[i].Vorname))
                            {
                                // String concatenation treats a null Vorname as empty, so it gives
                                // " Muster" with a leading space.
                                adressaten +=  dokument.Adressaten[i].Vorname + " " + dokument.Adressaten[i].Name;
                                if (adressaten.Substring(Math.Max(0, adressaten.Length - 2)) != "; ")
                                    adressaten += "; ";
                            }
                        }
                        catch (Exception) { }
                    }

                    // Drops the trailing separator, for example "Max Muster; Eva Beispiel; "
                    // becomes "Max Muster; Eva Beispiel".
                    if (adressaten.Substring(Math.Max(0, adressaten.Length - 2)) == "; ")
                        adressaten = adressaten.Substring(0, Math.Max(0, adressaten.Length - 2));

                    String briefart = "";

                    try
                    {
                        // Uses reflection to read the DisplayAttribute.Name declared on the enum
                        // member named by Briefart. If that member has no such attribute, [0]
                        // throws, and if no member has that name, First throws; both cases land in
                        // the catch.
                        briefart = ((System.ComponentModel.DataAnnotations.DisplayAttribute)dokument.Briefart.GetType().GetMember(dokument.Briefart.ToString()).First().GetCustomAttributes(typeof(System.ComponentModel.DataAnnotations.DisplayAttribute), false)[0]).Name;
                    }
                    catch
                    {
                        briefart = " - ";                    
                    }


                    // Each row holds five strings: the ID, the name, the date in the current
                    // culture's short date format, the addressees and the letter type.
                    ergebnis.Add(new[] { (dokument.DokumentID.ToString() ?? ""), dokument.DokumentName, dokument.Datum.ToShortDateString(), adressaten, briefart });
                }

                return ergebnis.ToArray();
            }
        }

        /// <summary>
        /// Gibt alle Textverarbeitungsdokumente zurück
        /// </summary>
        /// <returns>Liste mit Textverarbeitungsdokumenten</returns>
        public IEnumerable<AuswahlItem<int, string>> getAuswahlListe(Func<TextverarbeitungDokument, bool> predicate)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // ToList runs the ordered query before the context is disposed. The predicate then
                // runs in memory, so it can be any Func, and the lazy Where and Select can be
                // enumerated after the method returns.
                return context.TextverarbeitungDokument.OrderBy(e => e.DokumentName).ToList().Where(predicate).Select(e =>
                {
                    var ret = new AuswahlItem<int, string>
                    {
                        Key = e.DokumentID,
                        Value = e.DokumentName.ToString()
                    };

                    return ret;
                });
            }
        }

        public IEnumerable<AuswahlItem<int, string>> getAuswahlListe()
        {
            // A predicate that accepts every document returns the whole list sorted by
            // DokumentName.
            return getAuswahlListe(d => true);
        }

        /// <summary>
        /// Gibt Dokumenten-ID anhand einer Adressaten ID zurück
        /// </summary>
        /// <param name="aID"></param>
        /// <returns>Dokumenten-ID</returns>
        public int? getDocumentByAdressatID(int aID)
        {
            using (var context = GetFahrschulContext())
            {
                // SingleOrDefault throws if more than one addressee has this ID. If none has it,
                // the method returns -1.
                var adressat = context.TextverarbeitungAdressat.SingleOrDefault(a => a.AdressatID == aID);

                if (adressat != null)
                {
                    return adressat.DokumentID;
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Gibt alle Textverarbeitungsdokumente zurück, die auf Basis einer durch dokumentart angegebenen Dokumentenart
        /// erzeugt wurden
        /// </summary>
        /// <returns>Liste mit Textverarbeitungsdokumenten</returns>
        public IEnumerable<AuswahlItem<int, string>> getAuswahlListe(Dokumentart dokumentart)
        {
            // The Briefart comparison runs in memory on the already-loaded list, not in the
            // database.
            return getAuswahlListe(d => d.Briefart == dokumentart);
        }

        /// <summary>
        /// Gibt alle dokumenten-zugeordneten Adressaten zurück
        /// </summary>
        /// <returns>Liste mit Adressaten für die durch dokumentIDs angegebenen Dokumente</returns>
        public IEnumerable<AuswahlItem<int, string>> getAdressatenListe(List<int> dokumentIDs)
        {
            using (var context = GetFahrschulContext())
            {
                // Addressees flagged Geloescht are left out. Only addressees of the given
                // documents are kept, ordered by AdressatID.
                var Liste = context.TextverarbeitungAdressat.Where(e => !e.Geloescht && dokumentIDs.Contains(e.DokumentID)).OrderBy(x => x.AdressatID).ToList();
                if (Liste != null)
                {
                    return Liste.Select(e =>
                            new AuswahlItem<int, string>
                            {
                                Key = e.AdressatID,
                                Value = (e.Name != null && e.Vorname != null) ? e.Name + ", " + e.Vorname : e.Versandadresse.ToString()
                            }).ToList();
                }
            }

            return null;
        }

        /// <summary>
        /// Gibt alle Adressaten zurück
        /// </summary>
        /// <returns>Liste mit allen Adressaten</returns>
        public IEnumerable<AuswahlItem<int, string>> getAdressatenListe()
        {
            using (var context = GetFahrschulContext())
            {
                // Same selection as the overload above, but without limiting the addressees to
                // particular documents.
                var Liste = context.TextverarbeitungAdressat.Where(e => !e.Geloescht).OrderBy(x => x.AdressatID).ToList();
                if (Liste != null)
                {
                    return Liste.Select(e =>
                            new AuswahlItem<int, string>
                            {
                                Key = e.AdressatID,
                                Value = (e.Name != null && e.Vorname != null) ? e.Name + ", " + e.Vorname : e.Versandadresse.ToString()
                            }).ToList();
                }
            }

            return null;
        }

        /// <summary>
        /// Fügt einen Adressaten zur Datenbank hinzu
        /// </summary>
        /// <param name="id"></param>
        /// <param name="Adressaten"></param>
        public void addAdressat(int id, String Adressaten)
        {
            using (var context = GetFahrschulContext())
            {
                // Entries are separated by ';' and hold six comma-separated fields: Anrede,
                // Vorname, Name, Straße, Plz and Ort. For example, "Herr,Max,Muster,Weg
                // 1,12345,Ort" gives the Versandadresse "Herr Max Muster, Weg 1, 12345 Ort". An
                // entry with fewer than six fields throws IndexOutOfRangeException before anything
                // is saved.
                foreach (String Adressat in Adressaten.Split(';'))
                {
                    // Skips empty entries, such as the one after a trailing ';'.
                    if (Adressat != "")
                    {
                        // Skips entries whose fields are all empty, such as ",,,,,".
                        if (Adressat.Split(',').Any(x => x != ""))
                        {
                            TextverarbeitungAdressat add = new TextverarbeitungAdressat();

                            add.DokumentID = id;
                            add.Anrede = Adressat.Split(',')[0];
                            add.Vorname = Adressat.Split(',')[1];
                            add.Name = Adressat.Split(',')[2];
                            add.Straße  = Adressat.Split(',')[3];
                            add.Plz = Adressat.Split(',')[4];
                            add.Ort = Adressat.Split(',')[5];
                            add.Versandadresse = add.Anrede + " " + add.Vorname + " " + add.Name + ", " + add.Straße + ", " + add.Plz + " " + add.Ort;

                            context.TextverarbeitungAdressat.Add(add);
                        }
                    }
                }
                // One SaveChanges stores all parsed addressees together, after the loop has
                // finished.
                context.SaveChanges();
            }
        }


        /// <summary>
        /// Entfernt den gewünschten Adressaten aus der Datenbank
        /// </summary>
        /// <param name="id"></param>
        public void deleteAdressat(int id)
        {
            using (var context = GetFahrschulContext())
            {
                // Single throws InvalidOperationException when no addressee has this ID. The row
                // is removed outright, unlike the Geloescht flag that the lists filter on.
                var a = context.TextverarbeitungAdressat.Single(e => e.AdressatID == id);
                context.TextverarbeitungAdressat.Remove(a);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// textverarbeitungDetail()
        /// Gibt das Dokument zurück, das dokumentID identifiziert
        /// </summary>
        /// <param name="dokumentID">Dokument-ID</param>
        /// <returns>Gibt das Dokument zurück, identifiziert durch dokumentID</returns>
        public TextverarbeitungDokument textverarbeitungDetail(int dokumentID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Single throws if no document has this ID. The addressees are included so they
                // can still be read after the context is disposed.
                return context.TextverarbeitungDokument.Include("Adressaten").Single(e => e.DokumentID == dokumentID);
            }
        }

        /// <summary>
        /// textverarbeitungAnlegen()
        /// Legt ein Dokument in der Datenbank ab.
        /// </summary>
        /// <param name="dokument">Anzulegendes Dokument</param>
        public void textverarbeitungAnlegen(TextverarbeitungDokument dokument)
        {
            try
            {
                using (var context = new FahrschulContext(Benutzername, Fahrschule))
                {
                    // Every new document gets page numbering switched on, whatever the caller set.
                    dokument.Seitennummerierung = true;
                    context.TextverarbeitungDokument.Add(dokument);
                    context.SaveChanges();
                }
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException ex)
            {
                // The original validation exception is kept as the inner exception.
                throw new Exception(getValidationErrorString(ex), ex);
            }
        }

        /// <summary>
        /// textverarbeitungAendern()
        /// Ändert ein bestehendes Dokument. 
        /// Das Dokument wird auf Basis seiner ID identifiziert
        /// </summary>
        /// <param name="dokument">Änderungen am Dokument</param>
        public void textverarbeitungAendern(TextverarbeitungDokument dokument)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                try
                {
                    // Setting the state attaches the detached document and marks its properties as
                    // changed, so SaveChanges updates the row with its key.
                    context.Entry(dokument).State = System.Data.Entity.EntityState.Modified;
                    context.SaveChanges();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    throw new Exception(getValidationErrorString(ex), ex);
                }
            }
        }

        /// <summary>
        /// textverarbeitungLoeschen()
        /// Löscht ein Dokument aus der Datenbank
        /// </summary>
        /// <param name="dokumentID">Dokument-ID</param>
        public void textverarbeitungLoeschen(int dokumentID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // The document is loaded first and then marked Deleted; Single throws if the ID
                // does not exist, so nothing is deleted in that case.
                var dokument = context.TextverarbeitungDokument.Single(e => e.DokumentID == dokumentID);
                context.Entry(dokument).State = System.Data.Entity.EntityState.Deleted;
                context.SaveChanges();
            }
        }
    }
}
