/*
 * Builds the fixed sample records offered for import: prices, branches, vehicles, vehicle-to-class
 * assignments, students, one driving instructor and that instructor's class assignments. Every
 * getter creates a new list and new objects on each access, so a caller can change what it
 * receives without affecting later reads. The records refer to each other only through numeric
 * IDs, such as price list 1, vehicle IDs 1 to 3 and instructor ID 1. Values taken from
 * DateTime.Now are read again on each access, so two reads give different timestamps.
 */
using System;
using System.Collections.Generic;
using lorleRix.DatenVertrag;

namespace lorleRix.Logik.Standardwerte
{
    public partial class Standardwerte:LogikBase
    {
        /// <summary>
        /// Standardwerte für den Import von Preisen
        /// </summary>
        public IEnumerable<PreisLeistung> Preise
        {
            // Produces one price for every pair of service ID and class slot, 10 × 6 = 60 entries.
            // All entries share price list 1, VAT ID 1 and the price 19.95.
            get
            {
                //Preise pro leistungserbringung
                List<PreisLeistung> liste = new List<PreisLeistung>();
                // The upper bound is exclusive, so service IDs run from 1 to 10.
                for (int leistung = 1; leistung < 11; leistung++)
                {
                    //pro Klasse (null = alle fahrzeugklassen + 5 Klassen)
                    for (int klasse = 0; klasse < 6; klasse++)
                    {
                        // Example: service 3 with slot 0 gives KlasseID null and LeistungID 3,
                        // while slot 4 gives KlasseID 4. The cast to int? gives both branches of
                        // the conditional a common type, which lets null be one of the results.
                        var newItem = new PreisLeistung()
                        {
                            KlasseID = klasse == 0 ? null : (int?)klasse,
                            LeistungID = leistung,
                            PreislisteID = 1,
                            MwStID = 1,
                            Preis = 19.95m
                        };
                        // The list is filled in order of service first and class slot second, so
                        // the null-class entry comes first within each service.
                        liste.Add(newItem);
                    }
                }
                // The result is a new List each time, so callers may add to it or cast it back
                // without touching any shared state.
                return liste;
            }
        }
        /// <summary>
        /// Standardwerte für den Import von Filialen
        /// </summary>
        public IEnumerable<Filiale> Filialen
        {
            get
            {
                // Both branches use price list 1, the same list the generated prices belong to.
                // They differ only in ID, number, name, short code, invoice prefix and street.
                return new List<Filiale>()
                {
                    new Filiale(){FilialID = 1, FilialName = "HauptTeststelle", FilialNameKurz = "HT", FilialRePraefix = "HT", FilialNr = 1,Ort = "Testhausen",Plz = "12345",Strasse = "Hauptstrasse 1",PreislisteID = 1},
                    new Filiale(){FilialID = 2, FilialName = "NebenTeststelle", FilialNameKurz = "NT", FilialRePraefix = "NT", FilialNr = 2,Ort = "Testhausen",Plz = "12345",Strasse = "Nebenstrasse 2",PreislisteID = 1}
                };
            }
        }
        /// <summary>
        /// Standardwerte für den Import von Fahrzeugen
        /// </summary>
        public IEnumerable<Fahrzeug> Fahrzeuge
        {
            get
            {
                // The vehicles are identified here only by FahrzeugNr, since no FahrzeugID is set.
                // Only the third entry sets Ist_Anhaenger, so the other two keep that property's
                // default.
                return new List<Fahrzeug>()
                {
                    new Fahrzeug(){FahrzeugNr = 1, Bezeichnung = "TestAuto",Kennzeichen = "TA-XY-1234",KMStand = 10000,Bemerkung = "Testeintrag",FahrgestellNr="ABC12345678",Hersteller = "calmeto",Typ = "PKW"},
                    new Fahrzeug(){FahrzeugNr = 2, Bezeichnung = "TestMotorrad",Kennzeichen = "TM-XY-4321",KMStand = 1000,Bemerkung = "Testeintrag",FahrgestellNr="ABC12345679",Hersteller = "calmeto",Typ = "Motorrad"},
                    new Fahrzeug(){FahrzeugNr = 3, Bezeichnung = "TestAnhänger",Kennzeichen = "TA-ZV-1234",KMStand = 1,Bemerkung = "Testeintrag",FahrgestellNr="ABC12345670",Hersteller = "calmeto",Typ = "Anhänger",Ist_Anhaenger = true}
                };
            }
        }


        /// <summary>
        /// Standardwerte für den Import von Fahrzeugzuordnungen
        /// </summary>
        public IEnumerable<FahrzeugKlassenzuordnung> FahrzeugZuordnungen
        {
            get
            {
                // Links vehicle IDs 1, 2 and 3 to class IDs 9, 1 and 3. Class 9 lies outside the
                // slots 1 to 5 used for prices, so no class-specific price exists for it.
                return new List<FahrzeugKlassenzuordnung>()
                {
                    new FahrzeugKlassenzuordnung(){FahrzeugID = 1, KlasseID = 9},
                    new FahrzeugKlassenzuordnung(){FahrzeugID = 2, KlasseID = 1},
                    new FahrzeugKlassenzuordnung(){FahrzeugID = 3, KlasseID = 3},
                };
            }
        }

        /// <summary>
        /// Standardwerte für den Import von Schülern
        /// </summary>
        public IEnumerable<DatenVertrag.Schueler> Schueler
        {
            get
            {
                // Three students with IDs 1 to 3 apply for classes 1, 5 and 8. The third one is
                // marked as a manual application and the others as online. Each one's Anmeldedatum
                // is set from the clock when the getter runs.
                return new List<DatenVertrag.Schueler>()
                {
                    new DatenVertrag.Schueler()
                    {
                        // IDs, numbers and codes rise together per student (1/12345/T111,
                        // 2/12346/T222, 3/12347/T333), so each of them stays unique within this
                        // list.
                        SchuelerID = 1,
                        SchuelerNr = "12345",
                        SchuelerCode = "T111",
                        Name = "Tester",
                        Vorname = "Aey",
                        Anrede = "Herr",
                        Strasse = "Am Fuss 23",
                        Plz = "12345",
                        Ort = "Testhausen",
                        Geburtsdatum = new DateTime(1990,4,4),
                        Staatsangehoerigkeit = "deutsch",
                        BeantragteKlassenID = 1,
                        Antragsart = Antragsart.Online,
                        Anmeldedatum = DateTime.Now,
                        Ausbildungsstatus = Ausbildungsstatus.InAusbildung
                    },
                    new DatenVertrag.Schueler()
                    {
                        SchuelerID = 2,
                        SchuelerNr = "12346",
                        SchuelerCode = "T222",
                        Name = "Tester",
                        Vorname = "Bee",
                        Anrede = "Herr",
                        Strasse = "Zum Wege 4",
                        Plz = "12345",
                        Ort = "Testhausen",
                        Geburtsdatum = new DateTime(1990,3,4),
                        Staatsangehoerigkeit = "deutsch",
                        BeantragteKlassenID = 5,
                        Antragsart = Antragsart.Online,
                        Anmeldedatum = DateTime.Now,
                        Ausbildungsstatus = Ausbildungsstatus.InAusbildung
                    },
                    new DatenVertrag.Schueler()
                    {
                        SchuelerID = 3,
                        SchuelerNr = "12347",
                        SchuelerCode = "T333",
                        Name = "Tester",
                        Vorname = "Ceh",
                        Anrede = "Herr",
                        Strasse = "Am Rande 2",
                        Plz = "12345",
                        Ort = "Testhausen",
                        Geburtsdatum = new DateTime(1990,1,4),
                        Staatsangehoerigkeit = "deutsch",
                        BeantragteKlassenID = 8,
                        Antragsart = Antragsart.Manuell,
                        Anmeldedatum = DateTime.Now,
                        Ausbildungsstatus = Ausbildungsstatus.InAusbildung
                    },
                };
            }
        }

        /// <summary>
        /// Standardwerte für den Import von Fahrlehrern
        /// </summary>
        public IEnumerable<DatenVertrag.Fahrlehrer> Fahrlehrer
        {
            get
            {
                // Holds a single instructor, ID 1, whose home vehicle ID is 1. Einstellungsdatum
                // is taken from the clock on each access, like the students' registration date.
                return new List<DatenVertrag.Fahrlehrer>()
                {
                    new DatenVertrag.Fahrlehrer()
                    {
                        FahrlehrerID = 1,
                        FahrlehrerNr = 1,
                        Ist_Fahrlehrer = true,
                        FahrlehrerCode = "TeLe",
                        Name = "TestLehrer",
                        Vorname = "T800",
                        Anrede = "Herr",
                        Strasse = "Max-Moritz-Allee 123",
                        Plz = "12345",
                        Ort = "Testhausen",
                        Geburtsdatum = new DateTime(1990,4,4),
                        Staatsangehoerigkeit = "deutsch",
                        StammfahrzeugID = 1,
                        Einstellungsdatum = DateTime.Now,
                    }
                };
            }
        }

        /// <summary>
        /// Standardwerte für den Import von Klassenzuordnung
        /// </summary>
        public IEnumerable<FahrlehrerKlassenzuordnung> FahrlehrerKlassenzuordnung
        {
            get
            {
                // Assigns instructor 1 to every class ID from 1 to 10, giving ten entries with no
                // duplicates. This range covers the classes used in the vehicle and student
                // records (1, 3, 5, 8 and 9).
                return new List<FahrlehrerKlassenzuordnung>()
                {
                    new FahrlehrerKlassenzuordnung(){FahrlehrerID = 1, KlasseID = 1},
                    new FahrlehrerKlassenzuordnung(){FahrlehrerID = 1, KlasseID = 2},
                    new FahrlehrerKlassenzuordnung(){FahrlehrerID = 1, KlasseID = 3},
                    new FahrlehrerKlassenzuordnung(){FahrlehrerID = 1, KlasseID = 4},
                    new FahrlehrerKlassenzuordnung(){FahrlehrerID = 1, KlasseID = 5},
                    new FahrlehrerKlassenzuordnung(){FahrlehrerID = 1, KlasseID = 6},
                    new FahrlehrerKlassenzuordnung(){FahrlehrerID = 1, KlasseID = 7},
                    new FahrlehrerKlassenzuordnung(){FahrlehrerID = 1, KlasseID = 8},
                    new FahrlehrerKlassenzuordnung(){FahrlehrerID = 1, KlasseID = 9},
                    new FahrlehrerKlassenzuordnung(){FahrlehrerID = 1, KlasseID = 10},
                };
            }
        }



    }
}
