using System;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// Test setup for the money jobs, written straight into the school's database: a student with
    /// recorded services, the VAT rates, the dunning-fee service, the accounts and the settings
    /// (Anpassen) they use.
    /// </summary>
    public static class Rechnungsdaten
    {
        public static FahrschulContext Context(Fahrschule fahrschule)
        {
            return new FahrschulContext(fahrschule.Login.Split('@')[0], fahrschule.Name);
        }

        /// <summary>The school's VAT rate of satz percent, created on first use.</summary>
        public static int MwSt(Fahrschule fahrschule, decimal satz)
        {
            using (var context = Context(fahrschule))
            {
                var mwSt = context.MwSt.FirstOrDefault(m => m.MwStSatz == satz && !m.Geloescht);
                if (mwSt == null)
                {
                    mwSt = context.MwSt.Add(new MwSt { MwStNr = (int)satz, MwStSatz = satz });
                    context.SaveChanges();
                }
                return mwSt.MwStID;
            }
        }

        /// <summary>
        /// A new student whose services each cost the gross price at the VAT rate given, dated the
        /// given days ago, in class klasseID (none when null).
        /// </summary>
        public static int Schueler(Fahrschule fahrschule, string name, int tageZurueck, int? klasseID, params decimal[] preisUndSatz)
        {
            var mwSt = Enumerable.Range(0, preisUndSatz.Length / 2).Select(i => MwSt(fahrschule, preisUndSatz[2 * i + 1])).ToList();
            using (var context = Context(fahrschule))
            {
                var leistung = context.Leistung.Add(new Leistung { LeistungName = "Fahrstunde " + name });
                var schueler = context.Schueler.Add(new DatenVertrag.Schueler
                {
                    SchuelerCode = name, SchuelerNr = name, Name = name, Vorname = "Test", Anrede = "Herr", Strasse = "Weg 1", Plz = "12345",
                    Ort = "Musterstadt", Staatsangehoerigkeit = "deutsch", Geburtsdatum = new DateTime(2000, 1, 1), Anmeldedatum = DateTime.Today.AddDays(-tageZurueck)
                });
                context.SaveChanges();
                for (int i = 0; i < mwSt.Count; i++)
                    context.LeistungListe.Add(new LeistungListe { LeistungID = leistung.LeistungID, SchuelerID = schueler.SchuelerID, KlasseID = klasseID, Datum = DateTime.Today.AddDays(-tageZurueck), Preis = preisUndSatz[2 * i], MwStID = mwSt[i] });
                context.SaveChanges();
                return schueler.SchuelerID;
            }
        }

        /// <summary>
        /// The settings row with a voucher, cash and receivables account, automatic dunning as
        /// given (minimum 10, stages after 15, 30 and 45 days), and the standard dunning-fee
        /// service and the dunning texts.
        /// </summary>
        public static DatenVertrag.Anpassen Einstellungen(Fahrschule fahrschule, bool mahnungAutomatisch)
        {
            using (var context = Context(fahrschule))
            {
                var anpassen = context.Anpassen.FirstOrDefault() ?? context.Anpassen.Add(new DatenVertrag.Anpassen());
                if (anpassen.GutscheinKontoID == null)
                {
                    anpassen.GutscheinKonto = new Konto { KontoNr = 1800, KontoName = "Gutscheine" };
                    anpassen.BarzahlungsKonto = new Konto { KontoNr = 1000, KontoName = "Kasse" };
                    anpassen.ForderungsKonto = new Konto { KontoNr = 1400, KontoName = "Forderungen" };
                }
                anpassen.MahnungserstellungAutomatisch = mahnungAutomatisch;
                anpassen.MahnungserstellungMindestbetrag = 10;
                if (!context.Leistung.Any(l => l.Ist_Standardleistung && l.Standardleistung == StandardLeistung.Mahngebuehren))
                    context.Leistung.Add(new Leistung { LeistungName = "Mahngebühren", Ist_Standardleistung = true, Standardleistung = StandardLeistung.Mahngebuehren });
                if (!context.Text.Any())
                    context.Text.Add(new Text { Fahrschule = fahrschule.Name, MahnungKopf1 = "Erste Mahnung", MahnungKopf2 = "Zweite Mahnung", MahnungKopf3 = "Letzte Mahnung" });
                context.SaveChanges();
                return anpassen;
            }
        }
    }
}
