using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using Xunit;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// The instructors' mobile data capture over HTTP: an instructor created in the office logs
    /// in, loads the data, sends a signed lesson, a trip, an appointment, a theory lesson with a
    /// signed attendance and a rating, confirms them and gets them back, the office's student account
    /// shows the lesson and the rating; a signed lesson can't be changed afterwards.
    /// </summary>
    public class MDETests
    {
        /// <summary>A 1x1 PNG, as the signature page sends it.</summary>
        public const string Unterschrift = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==";

        private static readonly JavaScriptSerializer Json = new JavaScriptSerializer { MaxJsonLength = 10000000 };

        [Fact]
        public void Fahrlehrer_ErfasstMobil_DatenLandenInDerFahrschule()
        {
            var schule = Fahrschule.Registrieren("chef");
            using (var chef = new Browser())
            using (var lehrer = new Browser())
            {
                Fahrschule.Anmelden(chef, schule.Login);
                chef.Absenden("Fahrlehrer/Create", "Fahrlehrer/Create", new Dictionary<string, string>
                {
                    ["FahrlehrerID"] = "0", ["FahrlehrerNr"] = "1", ["FahrlehrerCode"] = "ML", ["Anrede"] = "Herr", ["Vorname"] = "Max", ["Name"] = "Lenker",
                    ["Strasse"] = "Weg 1", ["Plz"] = "12345", ["Ort"] = "Musterstadt", ["Staatsangehoerigkeit"] = "Deutsch",
                    ["Ist_Fahrlehrer"] = "false", ["Inaktiv"] = "false", ["EMail"] = "lenker@" + schule.Name + ".example",
                    ["Benutzername"] = "lenker", ["Passwort"] = Fahrschule.Passwort, ["PasswortWdh"] = Fahrschule.Passwort
                });
                var d = Stammdaten(schule);
                Fahrschule.Anmelden(lehrer, "lenker@" + schule.Name);

                Assert.Contains("manifest=\"/MDE/CacheManifest\"", lehrer.Get("MDE"));
                Assert.StartsWith("CACHE MANIFEST", lehrer.Get("MDE/CacheManifest"));
                Assert.Contains("<canvas", lehrer.Get("MDE/EditUnterschrift?id=1"));
                var sync = Json.Deserialize<Dictionary<string, object[]>>(lehrer.Get("MDE/GetSyncData"));
                int fahrlehrerID = (int)((Dictionary<string, object>)sync["fahrlehrer"].Single())["FahrlehrerID"];
                Assert.Contains("Schüler, Susi", Json.Serialize(sync["schueler"]));

                string heute = DateTime.Today.ToString("yyyy-MM-dd");
                var antwort = Json.Deserialize<Dictionary<string, object[]>>(lehrer.PostJson("MDE/StoreData", Json.Serialize(new
                {
                    leistungen = new[] { new { LeistungListeID = -1, d.LeistungID, d.SchuelerID, d.KlasseID, d.FahrzeugID, FahrlehrerID = fahrlehrerID, Datum = heute, Anfangszeit = "09:00", Dauer = 45, Preis = "45", UnterschriftBase64 = Unterschrift } },
                    termine = new[] { new { TerminID = -2, Datum = heute, ZeitVon = "14:00", ZeitBis = "14:45", d.SchuelerID, d.LeistungID, d.FahrzeugID, FahrlehrerID = fahrlehrerID, TerminTitel = "Stadtfahrt", Ist_Fahrstunde = true } },
                    fahrtenbuecher = new[] { new { FahrtenbuchID = -3, Datum = heute, Anfangszeit = "09:00", Endzeit = "09:45", KM_Anfang = 1000, KM_Ende = 1030, d.FahrzeugID, FahrtTyp = 0, Zweck = "Fahrstunde", Zielort = "Musterstadt", FahrlehrerID = fahrlehrerID } },
                    unterrichte = new[] { new { UnterrichtID = -4, Datum = heute, Anfangszeit = "18:00", Dauer = 90, Unterrichtstyp = 1, d.KlasseID, d.ThemaID, FahrlehrerID = fahrlehrerID } },
                    anwesenheiten = new[] { new { AnwesenheitID = -5, UnterrichtID = -4, d.SchuelerID } },
                    diagrammkarten = new[] { new { DiagrammkarteID = 0, d.SchuelerID, d.KlasseID, d.UebungsthemaID, Ergebnis = 3 } }
                })));
                foreach (var liste in antwort.Values)
                    Assert.True((bool)((Dictionary<string, object>)liste.Single())["Success"], Json.Serialize(antwort));
                Func<string, string, int> neu = (art, id) => (int)((Dictionary<string, object>)((Dictionary<string, object>)antwort[art].Single())["NewObject"])[id];
                lehrer.PostJson("MDE/ConfirmData", Json.Serialize(new
                {
                    leistungIDs = new[] { neu("Leistungen", "LeistungListeID") }, terminIDs = new[] { neu("Termine", "TerminID") },
                    fahrtenbuchIDs = new[] { neu("Fahrtenbuecher", "FahrtenbuchID") }, unterrichtIDs = new[] { neu("Unterrichte", "UnterrichtID") }
                }));

                sync = Json.Deserialize<Dictionary<string, object[]>>(lehrer.Get("MDE/GetSyncData?fahrlehrerID=" + fahrlehrerID));
                foreach (string art in new[] { "leistungListe", "terminplaner", "fahrtenbuch", "unterricht", "anwesenheit", "diagrammkarte" })
                    Assert.Single(sync[art]);
                var leistung = (Dictionary<string, object>)sync["leistungListe"].Single();
                Assert.NotNull(leistung["UnterschriftID"]);
                // The student signs the stored attendance with the next sync.
                var anwesenheit = (Dictionary<string, object>)sync["anwesenheit"].Single();
                anwesenheit["UnterschriftBase64"] = Unterschrift;
                antwort = Json.Deserialize<Dictionary<string, object[]>>(lehrer.PostJson("MDE/StoreData", Json.Serialize(new { unterrichte = sync["unterricht"], anwesenheiten = new[] { anwesenheit } })));
                Assert.NotNull(((Dictionary<string, object>)((Dictionary<string, object>)antwort["Anwesenheiten"].Single())["NewObject"])["UnterschriftID"]);
                using (var db = new FahrschulContext("chef", schule.Name))
                {
                    int id = (int)leistung["LeistungListeID"];
                    var gespeichert = db.LeistungListe.Include("Unterschrift").Single(l => l.LeistungListeID == id);
                    Assert.False(gespeichert.Dirty);
                    Assert.NotEqual(Convert.FromBase64String(Unterschrift), gespeichert.Unterschrift.UnterschriftObjekt);
                    Assert.Equal(1030, db.Fahrtenbuch.Single().KM_Ende);
                    Assert.Equal("Stadtfahrt", db.Terminplaner.Single().TerminTitel);
                }
                string konto = chef.Get("Schuelerkonto?id=" + d.SchuelerID);
                Assert.Contains("bungsfahrt</td><td>B</td><td>45</td>", konto);
                Assert.Contains("data-thema=\"" + d.UebungsthemaID + "\">3</button>", konto);

                leistung["Dauer"] = 90;
                antwort = Json.Deserialize<Dictionary<string, object[]>>(lehrer.PostJson("MDE/StoreData", Json.Serialize(new { leistungen = new[] { leistung } })));
                var fehler = (Dictionary<string, object>)antwort["Leistungen"].Single();
                Assert.False((bool)fehler["Success"]);
                Assert.Equal("Die Leistung kann nicht bearbeitet werden, da sie unterschrieben wurde.", fehler["Message"]);
            }
        }

        /// <summary>IDs of the master data a mobile capture needs.</summary>
        public class Daten
        {
            public int KlasseID, FahrzeugID, LeistungID, SchuelerID, ThemaID, UebungsthemaID;
        }

        /// <summary>
        /// The instructor made an active one; class, vehicle, services (a driving lesson, the standard theory lesson), price list,
        /// topic, exercise topic and a student of class B, written into the school's database.
        /// </summary>
        public static Daten Stammdaten(Fahrschule schule)
        {
            using (var db = new FahrschulContext(schule.Login.Split('@')[0], schule.Name))
            {
                var klasse = db.Fuehrerscheinklasse.Add(new Fuehrerscheinklasse { KlassenBezeichnung = "B", Aktuell = true });
                var fahrzeug = db.Fahrzeug.Add(new Fahrzeug { FahrzeugNr = 1, Kennzeichen = "KA-M 1", Bezeichnung = "Golf" });
                var leistung = db.Leistung.Add(new Leistung { LeistungNr = 1, LeistungName = "Übungsfahrt", ZeitAbhaengig = true, FahrzeugAbhaengig = true, SchuelerAbhaengig = true, LehrerAbhaengig = true });
                db.Leistung.Add(new Leistung { LeistungNr = 2, LeistungName = "Theorie", ZeitAbhaengig = true, LehrerAbhaengig = true, Standardleistung = StandardLeistung.Theoretischer_Unterricht });
                var preisliste = db.Preisliste.Add(new Preisliste { PreislisteNr = 1, PreislisteName = "Standard" });
                db.PreisLeistung.Add(new PreisLeistung { Preisliste = preisliste, Leistung = leistung, Klasse = klasse, Preis = 45 });
                var thema = db.Thema.Add(new Thema { ThemaNr = 1, ThemaTyp = ThemaTyp.Grundstoff, ThemaName = "Persönliche Voraussetzungen" });
                var uebung = db.Uebungsthema.Add(new Uebungsthema { Bezeichnung = "Anfahren", UebungsthemaKlassenzuordnungen = new List<UebungsthemaKlassenzuordnung> { new UebungsthemaKlassenzuordnung { Klasse = klasse } } });
                // An active instructor needs a licence (Lizenzpruefung, which refuses here): he is
                // marked as a licensed school's office would have him.
                foreach (var fahrlehrer in db.Fahrlehrer.ToList())
                    fahrlehrer.Ist_Fahrlehrer = true;
                var schueler = db.Schueler.Add(new Schueler { Anrede = "Frau", Name = "Schüler", Vorname = "Susi", SchuelerCode = "SS", SchuelerNr = "1", Strasse = "Weg 2", Plz = "12345", Ort = "Musterstadt", Staatsangehoerigkeit = "Deutsch", Geburtsdatum = new DateTime(2008, 5, 1), BeantragteKlasse = klasse, Preisliste = preisliste, KontaktListe = new List<Kontakt>() });
                db.SaveChanges();
                return new Daten { KlasseID = klasse.KlasseID, FahrzeugID = fahrzeug.FahrzeugID, LeistungID = leistung.LeistungID, SchuelerID = schueler.SchuelerID, ThemaID = thema.ThemaID, UebungsthemaID = uebung.UebungsthemaID };
            }
        }
    }
}
