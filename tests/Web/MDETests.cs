/*
 * One end-to-end test drives two browsers against a freshly registered school. The office browser
 * creates an instructor with a login and, through Stammdaten, the vehicle, services, price list
 * and student. Then the instructor's browser syncs, stores records through MDE/StoreData, confirms
 * them and syncs again. Results are checked in the JSON responses, in the school's database
 * through FahrschulContext and on the office's student account page. Order matters: IDs from the
 * first sync and from the StoreData response feed the later posts, and the rejected edit must come
 * after the signed lesson was stored.
 */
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
    /// in, loads the data, sends, on a day with an office meeting of his, a signed lesson, a trip,
    /// an appointment, a theory lesson with a signed attendance and a rating, confirms them and
    /// gets them back, the office's student account
    /// shows the lesson and the rating; a signed lesson can't be changed afterwards.
    /// </summary>
    public class MDETests
    {
        /// <summary>A 1x1 PNG, as the signature page sends it.</summary>
        public const string Unterschrift = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==";

        /// <summary>
        /// MaxJsonLength is raised to 10,000,000 characters so large sync responses stay under the
        /// serializer's limit.
        /// </summary>
        private static readonly JavaScriptSerializer Json = new JavaScriptSerializer { MaxJsonLength = 10000000 };

        [Fact]
        public void Fahrlehrer_ErfasstMobil_DatenLandenInDerFahrschule()
        {
            // A school of its own rather than the shared one, so the single-record assertions
            // below (one trip, one lesson) see only this test's data.
            var schule = Fahrschule.Registrieren("chef");
            using (var chef = new Browser())
            using (var lehrer = new Browser())
            {
                Fahrschule.Anmelden(chef, schule.Login);
                // Benutzername and Passwort give the instructor the login lenker@school used
                // below; he is created with Ist_Fahrlehrer false, which Stammdaten later
                // overrides.
                chef.Absenden("Fahrlehrer/Create", "Fahrlehrer/Create", new Dictionary<string, string>
                {
                    ["FahrlehrerID"] = "0", ["FahrlehrerNr"] = "1", ["FahrlehrerCode"] = "ML", ["Anrede"] = "Herr", ["Vorname"] = "Max", ["Name"] = "Lenker",
                    ["Strasse"] = "Weg 1", ["Plz"] = "12345", ["Ort"] = "Musterstadt", ["Staatsangehoerigkeit"] = "Deutsch",
                    ["Ist_Fahrlehrer"] = "false", ["Inaktiv"] = "false", ["EMail"] = "lenker@" + schule.Name + ".example",
                    ["Benutzername"] = "lenker", ["Passwort"] = Fahrschule.Passwort, ["PasswortWdh"] = Fahrschule.Passwort
                });
                // Must follow the instructor's creation, because Stammdaten sets Ist_Fahrlehrer on
                // every instructor present at that moment.
                var d = Stammdaten(schule, chef);
                Fahrschule.Anmelden(lehrer, "lenker@" + schule.Name);

                // The MDE page declares an application cache manifest, the manifest itself is
                // served, and the signature page contains a canvas.
                Assert.Contains("manifest=\"/MDE/CacheManifest\"", lehrer.Get("MDE"));
                Assert.StartsWith("CACHE MANIFEST", lehrer.Get("MDE/CacheManifest"));
                Assert.Contains("<canvas", lehrer.Get("MDE/EditUnterschrift?id=1"));
                // The sync is an object of arrays; this first one, without fahrlehrerID, must hold
                // exactly one instructor, whose ID all records below carry.
                var sync = Json.Deserialize<Dictionary<string, object[]>>(lehrer.Get("MDE/GetSyncData"));
                int fahrlehrerID = (int)((Dictionary<string, object>)sync["fahrlehrer"].Single())["FahrlehrerID"];
                Assert.Contains("Schüler, Susi", Json.Serialize(sync["schueler"]));

                // The JSON payload uses yyyy-MM-dd, while the office form below posts dd.MM.yyyy.
                string heute = DateTime.Today.ToString("yyyy-MM-dd");
                // The office's appointment without a service (a meeting) on the day of the lessons.
                chef.Post("Terminplaner/Create", Seiten.Felder("TerminID", "0", "TerminTitel", "Teambesprechung", "Datum", DateTime.Today.ToString("dd.MM.yyyy"), "ZeitVon", "07:00",
                    "ZeitBis", "07:30", "FahrlehrerID", fahrlehrerID + "", "Ist_Fahrstunde", "false", "TerminErledigt", "false"));
                // Each record gets a negative ID of its own, and the attendance names the theory
                // lesson by its -4, tying the two together before either has a database ID; the
                // diagram card uses 0.
                var antwort = Json.Deserialize<Dictionary<string, object[]>>(lehrer.PostJson("MDE/StoreData", Json.Serialize(new
                {
                    leistungen = new[] { new { LeistungListeID = -1, d.LeistungID, d.SchuelerID, d.KlasseID, d.FahrzeugID, FahrlehrerID = fahrlehrerID, Datum = heute, Anfangszeit = "09:00", Dauer = 45, Preis = "45", UnterschriftBase64 = Unterschrift } },
                    termine = new[] { new { TerminID = -2, Datum = heute, ZeitVon = "14:00", ZeitBis = "14:45", d.SchuelerID, d.LeistungID, d.FahrzeugID, FahrlehrerID = fahrlehrerID, TerminTitel = "Stadtfahrt", Ist_Fahrstunde = true } },
                    fahrtenbuecher = new[] { new { FahrtenbuchID = -3, Datum = heute, Anfangszeit = "09:00", Endzeit = "09:45", KM_Anfang = 1000, KM_Ende = 1030, d.FahrzeugID, FahrtTyp = 0, Zweck = "Fahrstunde", Zielort = "Musterstadt", FahrlehrerID = fahrlehrerID } },
                    unterrichte = new[] { new { UnterrichtID = -4, Datum = heute, Anfangszeit = "18:00", Dauer = 90, Unterrichtstyp = 1, d.KlasseID, d.ThemaID, FahrlehrerID = fahrlehrerID } },
                    anwesenheiten = new[] { new { AnwesenheitID = -5, UnterrichtID = -4, d.SchuelerID } },
                    diagrammkarten = new[] { new { DiagrammkarteID = 0, d.SchuelerID, d.KlasseID, d.UebungsthemaID, Ergebnis = 3 } }
                })));
                // Every kind in the response must hold exactly one successful result; the
                // serialized response is the failure message, showing which kind failed.
                foreach (var liste in antwort.Values)
                    Assert.True((bool)((Dictionary<string, object>)liste.Single())["Success"], Json.Serialize(antwort));
                // Reads the database ID from the NewObject of a kind's single result, e.g.
                // neu("Termine", "TerminID"); response keys are capitalized, unlike the request's.
                Func<string, string, int> neu = (art, id) => (int)((Dictionary<string, object>)((Dictionary<string, object>)antwort[art].Single())["NewObject"])[id];
                // Only the four kinds with their new IDs are confirmed; attendance and diagram
                // card are not listed.
                lehrer.PostJson("MDE/ConfirmData", Json.Serialize(new
                {
                    leistungIDs = new[] { neu("Leistungen", "LeistungListeID") }, terminIDs = new[] { neu("Termine", "TerminID") },
                    fahrtenbuchIDs = new[] { neu("Fahrtenbuecher", "FahrtenbuchID") }, unterrichtIDs = new[] { neu("Unterrichte", "UnterrichtID") }
                }));

                // This sync names the instructor; each of the six kinds must now come back exactly
                // once.
                sync = Json.Deserialize<Dictionary<string, object[]>>(lehrer.Get("MDE/GetSyncData?fahrlehrerID=" + fahrlehrerID));
                foreach (string art in new[] { "leistungListe", "terminplaner", "fahrtenbuch", "unterricht", "anwesenheit", "diagrammkarte" })
                    Assert.Single(sync[art]);
                var leistung = (Dictionary<string, object>)sync["leistungListe"].Single();
                // The lesson sent with a signature comes back referencing a stored signature.
                Assert.NotNull(leistung["UnterschriftID"]);
                // The student signs the stored attendance with the next sync.
                var anwesenheit = (Dictionary<string, object>)sync["anwesenheit"].Single();
                anwesenheit["UnterschriftBase64"] = Unterschrift;
                // The theory lesson goes back as the sync returned it, together with the
                // attendance now carrying a signature.
                antwort = Json.Deserialize<Dictionary<string, object[]>>(lehrer.PostJson("MDE/StoreData", Json.Serialize(new { unterrichte = sync["unterricht"], anwesenheiten = new[] { anwesenheit } })));
                Assert.NotNull(((Dictionary<string, object>)((Dictionary<string, object>)antwort["Anwesenheiten"].Single())["NewObject"])["UnterschriftID"]);
                // Opened as the registered user chef, the school's first user.
                using (var db = new FahrschulContext("chef", schule.Name))
                {
                    int id = (int)leistung["LeistungListeID"];
                    var gespeichert = db.LeistungListe.Include("Unterschrift").Single(l => l.LeistungListeID == id);
                    // After confirmation the lesson is no longer marked Dirty.
                    Assert.False(gespeichert.Dirty);
                    // The stored signature object is not the sent PNG byte for byte.
                    Assert.NotEqual(Convert.FromBase64String(Unterschrift), gespeichert.Unterschrift.UnterschriftObjekt);
                    Assert.Equal(1030, db.Fahrtenbuch.Single().KM_Ende);
                    // Only the appointment sent from MDE has a service; the office meeting's
                    // LeistungID is null, so this filter isolates it.
                    Assert.Equal("Stadtfahrt", db.Terminplaner.Single(t => t.LeistungID != null).TerminTitel);
                    // Resending the theory lesson with the attendance did not add a second one.
                    Assert.Single(db.Unterricht);
                }
                string konto = chef.Get("Schuelerkonto?id=" + d.SchuelerID);
                // The match starts after the Ü, so it holds however the page writes the umlaut.
                Assert.Contains("bungsfahrt</td><td>B</td><td>45</td>", konto);
                // The rating 3 from the diagram card shows on the practice topic's button.
                Assert.Contains("data-thema=\"" + d.UebungsthemaID + "\">3</button>", konto);

                // Changing the signed lesson and storing it again must fail with the fixed
                // message.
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
            /// <summary>
            /// Filled by Stammdaten; ThemaID and UebungsthemaID are looked up, not created.
            /// </summary>
            public int KlasseID, FahrzeugID, LeistungID, SchuelerID, ThemaID, UebungsthemaID;
        }

        /// <summary>
        /// The master data a mobile capture needs, made through the office's pages: the standard
        /// classes and topics, a vehicle, a driving lesson at 45,00 in class B of a price list, a
        /// theory lesson of the service kind "Theoretischer Unterricht", and a new student of class
        /// B with that list. The instructor made an active one in the database, as a licensed
        /// school's office would have him (the licence check refuses here).
        /// </summary>
        public static Daten Stammdaten(Fahrschule schule, Browser chef)
        {
            var d = new Daten();
            // Sets up the standard classes that the student form's B option below relies on.
            chef.Get("Fuehrerscheinklasse/Update");
            chef.Absenden("Fahrzeug/Create", "Fahrzeug/Create", new Dictionary<string, string> { ["FahrzeugNr"] = "1", ["Kennzeichen"] = "KA-M 1", ["Bezeichnung"] = "Golf", ["Inaktiv"] = "false" });
            // The vehicle's ID comes from the active-vehicle list row holding its plate, or 0 if
            // absent.
            d.FahrzeugID = Liste.Id(chef.Get("Fahrzeug?aktiv=true"), "KA-M 1");
            // Fetched once so both posts can look up Standardleistung option values by their
            // labels.
            string formular = chef.Get("Leistung/Create");
            // The page returned by the post lists the service; its row, found by the HTML-escaped
            // name, gives the ID.
            d.LeistungID = Liste.Id(chef.Post("Leistung/Create", new Dictionary<string, string> { ["LeistungNr"] = "1", ["LeistungName"] = "Übungsfahrt", ["ZeitAbhaengig"] = "true",
                ["FahrzeugAbhaengig"] = "true", ["SchuelerAbhaengig"] = "true", ["LehrerAbhaengig"] = "true", ["Standardleistung"] = Seiten.Option(formular, "Keine") }), Seiten.Html("Übungsfahrt"));
            // Marked as the standard service of kind Theoretischer Unterricht; its ID isn't kept.
            chef.Post("Leistung/Create", new Dictionary<string, string> { ["LeistungNr"] = "2", ["LeistungName"] = "Theorie", ["ZeitAbhaengig"] = "true", ["LehrerAbhaengig"] = "true",
                ["Ist_Standardleistung"] = "true", ["Standardleistung"] = Seiten.Option(formular, "Theoretischer Unterricht") });
            string schueler = chef.Get("Schueler/Create");
            // Class B's ID is the value of the B option on the student form.
            d.KlasseID = int.Parse(Seiten.Option(schueler, "B"));
            // PreislisteID and PreislisteNr come from the create form, and the same ID goes to
            // both posts below, so the price row and the name and start date belong to one list.
            string liste = chef.Get("Preisliste/Create"), preisliste = Seiten.Wert(liste, "PreislisteID");
            // One price row: the driving lesson in class B at 45,00, written with a decimal comma.
            chef.Post("Preisliste/PreiseBearbeiten", new Dictionary<string, string> { ["preislisteID"] = preisliste, ["preise[0].PreisLeistungID"] = "0", ["preise[0].PreislisteID"] = preisliste,
                ["preise[0].LeistungID"] = d.LeistungID + "", ["preise[0].KlasseID"] = d.KlasseID + "", ["preise[0].Preis"] = "45,00" });
            chef.Post("Preisliste/Edit", new Dictionary<string, string> { ["PreislisteID"] = preisliste, ["PreislisteNr"] = Seiten.Wert(liste, "PreislisteNr"), ["PreislisteName"] = "Standard", ["GueltigAb"] = "01.01.2020" });
            // The student requests class B and is given the new price list.
            var felder = Schuelerdaten.Felder("Susi", "Schüler");
            felder["BeantragteKlassenID"] = d.KlasseID + "";
            felder["PreislisteID"] = preisliste;
            d.SchuelerID = Schuelerdaten.Anlegen(chef, felder);
            // The first data-thema attribute on the student's account page gives the practice
            // topic's ID.
            d.UebungsthemaID = int.Parse(System.Text.RegularExpressions.Regex.Match(chef.Get("Schuelerkonto/Index/" + d.SchuelerID), "data-thema=\"(\\d+)\"").Groups[1].Value);
            // Opened as the school's first user, the part of the login before the @.
            using (var db = new FahrschulContext(schule.Login.Split('@')[0], schule.Name))
            {
                // Every instructor becomes an active one, including the one just created through
                // the form.
                foreach (var fahrlehrer in db.Fahrlehrer.ToList())
                    fahrlehrer.Ist_Fahrlehrer = true;
                db.SaveChanges();
                // The first topic not marked deleted serves as the theory lesson's topic.
                d.ThemaID = db.Thema.First(t => !t.Geloescht).ThemaID;
            }
            return d;
        }
    }
}
