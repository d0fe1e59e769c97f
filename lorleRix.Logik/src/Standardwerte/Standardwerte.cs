/*
 * Seeds a fixed set of default records for many entity types and reports a combined total.
 * StandardwerteSetzen builds one StandardwertSetter per type, each keyed by the combined user
 * string from fullUser. It hands each setter its list and adds up the int each call returns. It
 * then adds the result of StandardRichtlinienWiederherstellen and returns the sum. The list
 * properties build new in-memory objects on every read, so the data written depends only on these
 * initializers and not on earlier reads.
 */
using lorleRix.DatenVertrag;
using System.Collections.Generic;

namespace lorleRix.Logik.Standardwerte
{
    public partial class Standardwerte : LogikBase
    {
        /// <summary>
        /// Passes the user name straight to LogikBase and adds no state of its own. fullUser reads
        /// Benutzername and Fahrschule from that base.
        /// </summary>
        public Standardwerte(string benutzerName)
            : base(benutzerName)
        {
        }

        /// <summary>
        /// Recomputed on every access as user name, "@" and Fahrschule, e.g. "max" and "Mitte" give
        /// "max@Mitte". C# string concatenation treats a null operand as empty, so a null
        /// Fahrschule gives "max@" rather than throwing. StandardwerteSetzen reads it once per
        /// setter, so all seventeen setters get the same value unless those base members change
        /// during the run.
        /// </summary>
        public string fullUser => Benutzername + "@" + Fahrschule;

        /// <summary>
        /// Runs seventeen setter calls in a fixed order, then the policy-restore call, and returns
        /// the sum of all eighteen int results. The calls run one after another with no try/catch.
        /// If one throws, the later types are never seeded, earlier writes stand as the setter left
        /// them, and no total is returned.
        /// </summary>
        public int StandardwerteSetzen()
        {
            // Running total that every step below adds to. It starts at zero, so a run in which
            // every call returns 0 returns 0.
            var anzahldatensaetze = 0;
            // Each setter is created with fullUser, so the same user string goes with every entity
            // type seeded here.
            StandardwertSetter<Fuehrerscheinklasse> Klassen_setter = new StandardwertSetter<Fuehrerscheinklasse>(fullUser);
            // License classes come first, ahead of the vehicle, instructor, topic and
            // exercise-topic class assignments seeded further down.
            anzahldatensaetze = anzahldatensaetze + Klassen_setter.setStandardwerte(Klassen);
            StandardwertSetter<DatenVertrag.MwSt> MwSt_setter = new StandardwertSetter<DatenVertrag.MwSt>(fullUser);
            // VAT rates go in before the accounts seeded last, whose MwStID values 1 to 3 match
            // the MwStNr values 1 to 3 in MwSts.
            anzahldatensaetze = anzahldatensaetze + MwSt_setter.setStandardwerte(MwSts);
            StandardwertSetter<Leistung> Leistung_setter = new StandardwertSetter<Leistung>(fullUser);
            // Services, then price lists, then the price-per-service entries, in that order.
            anzahldatensaetze = anzahldatensaetze + Leistung_setter.setStandardwerte(Leistungen);
            StandardwertSetter<Preisliste> Preisliste_setter = new StandardwertSetter<Preisliste>(fullUser);
            anzahldatensaetze = anzahldatensaetze + Preisliste_setter.setStandardwerte(Preislisten);
            StandardwertSetter<PreisLeistung> PreisLeistung_setter = new StandardwertSetter<PreisLeistung>(fullUser);
            // The price-per-service entries follow both the services and the price lists.
            anzahldatensaetze = anzahldatensaetze + PreisLeistung_setter.setStandardwerte(Preise);
            StandardwertSetter<Filiale> Filiale_setter = new StandardwertSetter<Filiale>(fullUser);
            // Branches come just before vehicles.
            anzahldatensaetze = anzahldatensaetze + Filiale_setter.setStandardwerte(Filialen);
            StandardwertSetter<Fahrzeug> Fahrzeuge_setter = new StandardwertSetter<Fahrzeug>(fullUser);
            anzahldatensaetze = anzahldatensaetze + Fahrzeuge_setter.setStandardwerte(Fahrzeuge);
            StandardwertSetter<FahrzeugKlassenzuordnung> FahrzeugZuordnung_setter = new StandardwertSetter<FahrzeugKlassenzuordnung>(fullUser);
            // The vehicle-to-class assignments follow both the vehicles and the license classes.
            anzahldatensaetze = anzahldatensaetze + FahrzeugZuordnung_setter.setStandardwerte(FahrzeugZuordnungen);
            StandardwertSetter<DatenVertrag.Schueler> Schueler_setter = new StandardwertSetter<DatenVertrag.Schueler>(fullUser);
            anzahldatensaetze = anzahldatensaetze + Schueler_setter.setStandardwerte(Schueler);
            StandardwertSetter<DatenVertrag.Fahrlehrer> Fahrlehrer_setter = new StandardwertSetter<DatenVertrag.Fahrlehrer>(fullUser);
            // Instructors come immediately before the instructor-to-class assignments on the next
            // step.
            anzahldatensaetze = anzahldatensaetze + Fahrlehrer_setter.setStandardwerte(Fahrlehrer);
            StandardwertSetter<FahrlehrerKlassenzuordnung> FahrlehrerZuordnung_setter = new StandardwertSetter<FahrlehrerKlassenzuordnung>(fullUser);
            anzahldatensaetze = anzahldatensaetze + FahrlehrerZuordnung_setter.setStandardwerte(FahrlehrerKlassenzuordnung);
            StandardwertSetter<DatenVertrag.Fahrpruefer> FahrPruefer_setter = new StandardwertSetter<DatenVertrag.Fahrpruefer>(fullUser);
            // FahrPruefer holds one sample examiner, so this call gets a one-element list.
            anzahldatensaetze = anzahldatensaetze + FahrPruefer_setter.setStandardwerte(FahrPruefer);
            StandardwertSetter<Uebungsthema> Uebungsthema_setter = new StandardwertSetter<Uebungsthema>(fullUser);
            anzahldatensaetze = anzahldatensaetze + Uebungsthema_setter.setStandardwerte(Uebungsthemen);
            StandardwertSetter<Thema> Thema_setter = new StandardwertSetter<Thema>(fullUser);
            // Exercise topics and topics are both seeded before their two class-assignment lists.
            anzahldatensaetze = anzahldatensaetze + Thema_setter.setStandardwerte(Themen);
            StandardwertSetter<ThemaKlassenzuordnung> ThemaKlassenzuordnung_setter = new StandardwertSetter<ThemaKlassenzuordnung>(fullUser);
            anzahldatensaetze = anzahldatensaetze + ThemaKlassenzuordnung_setter.setStandardwerte(ThemaKlassenzuordnung);
            StandardwertSetter<UebungsthemaKlassenzuordnung> UebungsthemaKlassenzuordnung_setter = new StandardwertSetter<UebungsthemaKlassenzuordnung>(fullUser);
            // Exercise-topic class assignments are the last assignment list, after Uebungsthemen
            // and Klassen.
            anzahldatensaetze = anzahldatensaetze + UebungsthemaKlassenzuordnung_setter.setStandardwerte(UebungsthemaZuordnungen);
            StandardwertSetter<Konto> Konto_setter = new StandardwertSetter<Konto>(fullUser);
            // Accounts are seeded last of the lists. Their MwStID values refer to the rates seeded
            // on the VAT step.
            anzahldatensaetze = anzahldatensaetze + Konto_setter.setStandardwerte(Konto);
            

            // Runs after every setter, and its int result joins the total like the setter counts.
            anzahldatensaetze = anzahldatensaetze + StandardRichtlinienWiederherstellen();

            // The sum of seventeen setter results plus the restore result. The int additions have
            // no explicit checked context.
            return anzahldatensaetze;
        }

        /// <summary>
        /// Seventeen accounts with KontoID 1 to 17 in order. KontoNr does not follow ID order, e.g.
        /// ID 9 is 1545 and ID 16 is 1400, so lookups must use the field they mean.
        /// </summary>
        public IEnumerable<Konto> Konto
        {
            // Each read returns a newly built list of new Konto objects. Changing an object from
            // one read does not affect the next read or what StandardwerteSetzen passes on.
            get
            {
                // MwStID maps to MwStNr in MwSts: 1 is 0%, 2 is 7% and 3 is 19%, e.g. "Kasse 7%"
                // carries 2 and "Kosten 19%" carries 3. Kontoart groups the IDs as 1 to 3
                // Forderungen_Verbindlichkeiten, 4 to 8 Ertraege, 9 to 15 Aufwendungen, 16
                // Debitoren and 17 Umsatzsteuer. Ertragskonto is set true only on the five
                // Ertraege entries; all others keep the type's default.
                return new List<Konto>
                {
                    new Konto() { KontoID = 1, KontoNr = 1000, KontoName = "Kasse 7%", Kontoart = Kontoart.Forderungen_Verbindlichkeiten, MwStID = 2 },
                    new Konto() { KontoID = 2, KontoNr = 1100, KontoName = "Kasse 0%", Kontoart = Kontoart.Forderungen_Verbindlichkeiten, MwStID = 1 },
                    new Konto() { KontoID = 3, KontoNr = 1200, KontoName = "Bank", Kontoart = Kontoart.Forderungen_Verbindlichkeiten, MwStID = 3 },
                    new Konto() { KontoID = 4, KontoNr = 1591, KontoName = "TÜV-Prüfungsgebühr", Kontoart = Kontoart.Ertraege, MwStID = 1, Ertragskonto = true },
                    new Konto() { KontoID = 5, KontoNr = 1592, KontoName = "Verwaltungskosten 7%", Kontoart = Kontoart.Ertraege, MwStID = 2, Ertragskonto = true },
                    new Konto() { KontoID = 6, KontoNr = 8300, KontoName = "Lehrmaterial", Kontoart = Kontoart.Ertraege, MwStID = 2, Ertragskonto = true },
                    new Konto() { KontoID = 7, KontoNr = 8400, KontoName = "Einnahmen Fahrschulen", Kontoart = Kontoart.Ertraege, MwStID = 3, Ertragskonto = true },
                    new Konto() { KontoID = 8, KontoNr = 8401, KontoName = "Nachschulung Probef.", Kontoart = Kontoart.Ertraege, MwStID = 3, Ertragskonto = true },
                    new Konto() { KontoID = 9, KontoNr = 1545, KontoName = "Vorsteuer", Kontoart = Kontoart.Aufwendungen, MwStID = 1 },
                    new Konto() { KontoID = 10, KontoNr = 3000, KontoName = "Kosten 19%", Kontoart = Kontoart.Aufwendungen, MwStID = 3 },
                    new Konto() { KontoID = 11, KontoNr = 3001, KontoName = "Kosten 7%", Kontoart = Kontoart.Aufwendungen, MwStID = 2 },
                    new Konto() { KontoID = 12, KontoNr = 3002, KontoName = "Kosten 0%", Kontoart = Kontoart.Aufwendungen, MwStID = 1 },
                    new Konto() { KontoID = 13, KontoNr = 4650, KontoName = "Bewirtungskosten", Kontoart = Kontoart.Aufwendungen, MwStID = 3 },
                    new Konto() { KontoID = 14, KontoNr = 4910, KontoName = "Portokosten", Kontoart = Kontoart.Aufwendungen, MwStID = 3 },
                    new Konto() { KontoID = 15, KontoNr = 4920, KontoName = "Verwaltungskosten 0%", Kontoart = Kontoart.Aufwendungen, MwStID = 1 },
                    new Konto() { KontoID = 16, KontoNr = 1400, KontoName = "Forderungen", Kontoart = Kontoart.Debitoren, MwStID = 1 },
                    new Konto() { KontoID = 17, KontoNr = 1770, KontoName = "Umsatzsteuer", Kontoart = Kontoart.Umsatzsteuer, MwStID = 1 }
                };
            }
        }

        /// <summary>
        /// Sixteen categories that carry only a name, with no ID or other field set. Two names
        /// differ only by a trailing "Wdh.", so name matching has to be exact.
        /// </summary>
        public IEnumerable<Kategorie> BuchhaltungsKategorie
        {
            // Builds a new list on every read, like the other default properties.
            get
            {
                // Entries are in the order listed, alphabetical except the two "Wdh." names at the
                // end. Code that relies on position should not assume sorting.
                return new List<Kategorie>
                {
                    new Kategorie() { KategorieName = "A.-Konto Zahlung" },
                    new Kategorie() { KategorieName = "Bankeinzahlung" },
                    new Kategorie() { KategorieName = "Bewirtungskosten" },
                    new Kategorie() { KategorieName = "FaP-Nachschulung" },
                    new Kategorie() { KategorieName = "Grundbetrag" },
                    new Kategorie() { KategorieName = "Lehrmaterial" },
                    new Kategorie() { KategorieName = "Portokosten" },
                    new Kategorie() { KategorieName = "Praktische Prüfung" },
                    new Kategorie() { KategorieName = "Sonderfahrt" },
                    new Kategorie() { KategorieName = "Theoretische Prüfung" },
                    new Kategorie() { KategorieName = "TÜV-Gebühr Praxis" },
                    new Kategorie() { KategorieName = "TÜV-Gebühr Theorie" },
                    new Kategorie() { KategorieName = "Übungsstunde i.g.O." },
                    new Kategorie() { KategorieName = "Verwaltungskosten" },
                    new Kategorie() { KategorieName = "Praktische Prüfung Wdh." },
                    new Kategorie() { KategorieName = "Theoretische Prüfung Wdh." },
                };
            }
        }

        /// <summary>
        /// Forty-two license classes with KlasseID 1 to 42 in order. Every entry has Aktuell and
        /// Standard set true.
        /// </summary>
        public IEnumerable<Fuehrerscheinklasse> Klassen
        {
            // Builds new Fuehrerscheinklasse objects on every read, so IDs and flags always come
            // from the initializers.
            get
            {
                // Pruefungsdauer is set only on IDs 1 to 5, 7 to 15, 18 and 20 to 25, with values
                // 50, 55, 70 or 85. All other entries keep the type's default.
                // Ist_Anhaengerabhaengig is true only for IDs 6, 7, 10, 11, 14, 15 and 18. IDs 26
                // to 39 have Ist_Alt_Klasse true and Ist_Standardklasse false. Only ID 26 also
                // sets Geloescht and Inaktiv. Ist_EU_Klasse is false for 16 to 18, 26 to 39, 41
                // and 42.
                return new List<Fuehrerscheinklasse>
                {
                    new Fuehrerscheinklasse() { KlasseID = 1, KlassenBezeichnung = "A", Aktuell = true, Ist_EU_Klasse = true, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = false, Pruefungsdauer = 70, Standard = true  },
                    new Fuehrerscheinklasse() { KlasseID = 2, KlassenBezeichnung = "A1", Aktuell = true, Ist_EU_Klasse = true, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = false, Pruefungsdauer = 55, Standard = true  },
                    new Fuehrerscheinklasse() { KlasseID = 3, KlassenBezeichnung = "A2", Aktuell = true, Ist_EU_Klasse = true, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = false, Pruefungsdauer = 70, Standard = true  },
                    new Fuehrerscheinklasse() { KlasseID = 4, KlassenBezeichnung = "AM", Aktuell = true, Ist_EU_Klasse = true, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = false, Pruefungsdauer = 55, Standard = true  },
                    new Fuehrerscheinklasse() { KlasseID = 5, KlassenBezeichnung = "B", Aktuell = true, Ist_EU_Klasse = true, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = false, Pruefungsdauer = 55, Standard = true  },
                    new Fuehrerscheinklasse() { KlasseID = 6, KlassenBezeichnung = "B96", Aktuell = true, Ist_EU_Klasse = true, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = true, Standard = true  },
                    new Fuehrerscheinklasse() { KlasseID = 7, KlassenBezeichnung = "BE", Aktuell = true, Ist_EU_Klasse = true, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = true, Pruefungsdauer = 55, Standard = true  },
                    new Fuehrerscheinklasse() { KlasseID = 8, KlassenBezeichnung = "C", Aktuell = true, Ist_EU_Klasse = true, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = false, Pruefungsdauer = 85, Standard = true  },
                    new Fuehrerscheinklasse() { KlasseID = 9, KlassenBezeichnung = "C1", Aktuell = true, Ist_EU_Klasse = true, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = false, Pruefungsdauer = 85, Standard = true  },
                    new Fuehrerscheinklasse() { KlasseID = 10, KlassenBezeichnung = "C1E", Aktuell = true, Ist_EU_Klasse = true, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = true, Pruefungsdauer = 85, Standard = true  },
                    new Fuehrerscheinklasse() { KlasseID = 11, KlassenBezeichnung = "CE", Aktuell = true, Ist_EU_Klasse = true, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = true, Pruefungsdauer = 85, Standard = true  },
                    new Fuehrerscheinklasse() { KlasseID = 12, KlassenBezeichnung = "D", Aktuell = true, Ist_EU_Klasse = true, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = false, Pruefungsdauer = 85, Standard = true  },
                    new Fuehrerscheinklasse() { KlasseID = 13, KlassenBezeichnung = "D1", Aktuell = true, Ist_EU_Klasse = true, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = false, Pruefungsdauer = 85, Standard = true  },
                    new Fuehrerscheinklasse() { KlasseID = 14, KlassenBezeichnung = "D1E", Aktuell = true, Ist_EU_Klasse = true, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = true, Pruefungsdauer = 85, Standard = true  },
                    new Fuehrerscheinklasse() { KlasseID = 15, KlassenBezeichnung = "DE", Aktuell = true, Ist_EU_Klasse = true, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = true, Pruefungsdauer = 85, Standard = true  },
                    new Fuehrerscheinklasse() { KlasseID = 16, KlassenBezeichnung = "L", Aktuell = true, Ist_EU_Klasse = false, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = false, Standard = true  },
                    new Fuehrerscheinklasse() { KlasseID = 17, KlassenBezeichnung = "Mofa", Aktuell = true, Ist_EU_Klasse = false, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = false, Standard = true  },
                    new Fuehrerscheinklasse() { KlasseID = 18, KlassenBezeichnung = "T", Aktuell = true, Ist_EU_Klasse = false, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = true, Pruefungsdauer = 70, Standard = true  },
                    new Fuehrerscheinklasse() { KlasseID = 19, KlassenBezeichnung = "B192", Aktuell = true, Ist_EU_Klasse = true, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = false, Standard = true  },
                    new Fuehrerscheinklasse() { KlasseID = 20, KlassenBezeichnung = "A aufsteigen", Aktuell = true, Ist_EU_Klasse = true, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = false, Pruefungsdauer = 50, Standard = true  },
                    new Fuehrerscheinklasse() { KlasseID = 21, KlassenBezeichnung = "A2 aufsteigen", Aktuell = true, Ist_EU_Klasse = true, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = false, Pruefungsdauer = 50, Standard = true  },
                    new Fuehrerscheinklasse() { KlasseID = 22, KlassenBezeichnung = "A Automatik", Aktuell = true, Ist_EU_Klasse = true, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = false, Pruefungsdauer = 70, Standard = true  },
                    new Fuehrerscheinklasse() { KlasseID = 23, KlassenBezeichnung = "A1 Automatik", Aktuell = true, Ist_EU_Klasse = true, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = false, Pruefungsdauer = 55, Standard = true  },
                    new Fuehrerscheinklasse() { KlasseID = 24, KlassenBezeichnung = "A2 Automatik", Aktuell = true, Ist_EU_Klasse = true, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = false, Pruefungsdauer = 70, Standard = true  },
                    new Fuehrerscheinklasse() { KlasseID = 25, KlassenBezeichnung = "B Automatik", Aktuell = true, Ist_EU_Klasse = true, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = false, Pruefungsdauer = 55, Standard = true  },
                    new Fuehrerscheinklasse() { KlasseID = 26, KlassenBezeichnung = "Keine", Aktuell = true, Ist_EU_Klasse = false, Ist_Standardklasse = false, Ist_Anhaengerabhaengig = false, Ist_Alt_Klasse = true, Standard = true, Geloescht = true, Inaktiv =true},
                    new Fuehrerscheinklasse() { KlasseID = 27, KlassenBezeichnung = "A1ab2Jahre", Aktuell = true, Ist_EU_Klasse = false, Ist_Standardklasse = false, Ist_Anhaengerabhaengig = false, Ist_Alt_Klasse = true, Standard = true },
                    new Fuehrerscheinklasse() { KlasseID = 28, KlassenBezeichnung = "A1bis2Jahre", Aktuell = true, Ist_EU_Klasse = false, Ist_Standardklasse = false, Ist_Anhaengerabhaengig = false, Ist_Alt_Klasse = true, Standard = true },
                    new Fuehrerscheinklasse() { KlasseID = 29, KlassenBezeichnung = "A2ab2Jahre", Aktuell = true, Ist_EU_Klasse = false, Ist_Standardklasse = false, Ist_Anhaengerabhaengig = false, Ist_Alt_Klasse = true, Standard = true },
                    new Fuehrerscheinklasse() { KlasseID = 30, KlassenBezeichnung = "A2bis2Jahre", Aktuell = true, Ist_EU_Klasse = false, Ist_Standardklasse = false, Ist_Anhaengerabhaengig = false, Ist_Alt_Klasse = true, Standard = true },
                    new Fuehrerscheinklasse() { KlasseID = 31, KlassenBezeichnung = "Bab2Jahre", Aktuell = true, Ist_EU_Klasse = false, Ist_Standardklasse = false, Ist_Anhaengerabhaengig = false, Ist_Alt_Klasse = true, Standard = true },
                    new Fuehrerscheinklasse() { KlasseID = 32, KlassenBezeichnung = "Bbis2Jahre", Aktuell = true, Ist_EU_Klasse = false, Ist_Standardklasse = false, Ist_Anhaengerabhaengig = false, Ist_Alt_Klasse= true, Standard = true },
                    new Fuehrerscheinklasse() { KlasseID = 33, KlassenBezeichnung = "C1ab2Jahre", Aktuell = true, Ist_EU_Klasse = false, Ist_Standardklasse = false, Ist_Anhaengerabhaengig = false, Ist_Alt_Klasse = true, Standard = true },
                    new Fuehrerscheinklasse() { KlasseID = 34, KlassenBezeichnung = "C1bis2Jahre", Aktuell = true, Ist_EU_Klasse = false, Ist_Standardklasse = false, Ist_Anhaengerabhaengig = false, Ist_Alt_Klasse = true, Standard = true },
                    new Fuehrerscheinklasse() { KlasseID = 35, KlassenBezeichnung = "Cab2Jahre", Aktuell = true, Ist_EU_Klasse = false, Ist_Standardklasse = false, Ist_Anhaengerabhaengig = false, Ist_Alt_Klasse = true, Standard = true },
                    new Fuehrerscheinklasse() { KlasseID = 36, KlassenBezeichnung = "Cbis2Jahre", Aktuell = true, Ist_EU_Klasse = false, Ist_Standardklasse = false, Ist_Anhaengerabhaengig = false, Ist_Alt_Klasse = true, Standard = true },
                    new Fuehrerscheinklasse() { KlasseID = 37, KlassenBezeichnung = "Andere", Aktuell = true, Ist_EU_Klasse = false, Ist_Standardklasse = false, Ist_Anhaengerabhaengig = false, Ist_Alt_Klasse = true, Standard = true },
                    new Fuehrerscheinklasse() { KlasseID = 38, KlassenBezeichnung = "A unbeschränkt", Aktuell = true, Ist_EU_Klasse = false, Ist_Standardklasse = false, Ist_Anhaengerabhaengig = false, Ist_Alt_Klasse = true, Standard = true },
                    new Fuehrerscheinklasse() { KlasseID = 39, KlassenBezeichnung = "A beschränkt", Aktuell = true, Ist_EU_Klasse = false, Ist_Standardklasse = false, Ist_Anhaengerabhaengig = false, Ist_Alt_Klasse = true, Standard = true },
                    new Fuehrerscheinklasse() { KlasseID = 40, KlassenBezeichnung = "B196", Aktuell = true, Ist_EU_Klasse = true, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = false, Ist_Alt_Klasse = false, Standard=true },
                    new Fuehrerscheinklasse() { KlasseID = 41, KlassenBezeichnung = "B §31", Aktuell = true, Ist_EU_Klasse = false, Ist_Standardklasse = true, Ist_Anhaengerabhaengig = false, Ist_Alt_Klasse = false, Standard = true },
                    new Fuehrerscheinklasse() { KlasseID = 42, KlassenBezeichnung = "B197", Aktuell = true, Ist_EU_Klasse = false, Ist_Standardklasse =true, Ist_Anhaengerabhaengig = false, Ist_Alt_Klasse = false, Standard = true },

                };
            }
        }

        /// <summary>
        /// Three rates, with MwStNr 1 to 3 for 0, 7 and 19. Konto entries refer to these through
        /// MwStID, so renumbering here changes which rate each account uses.
        /// </summary>
        public IEnumerable<DatenVertrag.MwSt> MwSts
        {
            // A new list on every read. No ID other than MwStNr is set here.
            get
            {
                // The order 0, 7, 19 matches MwStNr 1, 2, 3. "Kasse 0%" uses 1 and "Kasse 7%" uses
                // 2.
                return new List<DatenVertrag.MwSt>
                {
                    new DatenVertrag.MwSt() { MwStNr = 1, MwStSatz = 0 },
                    new DatenVertrag.MwSt() { MwStNr = 2, MwStSatz = 7 },
                    new DatenVertrag.MwSt() { MwStNr = 3, MwStSatz = 19 }
                };
            }
        }

        /// <summary>
        /// A single sample examiner with first name, surname and a free-text remark. No ID is set.
        /// </summary>
        public IEnumerable<DatenVertrag.Fahrpruefer> FahrPruefer
        {
            // Returns a new one-element list on every read. That one element is what
            // StandardwerteSetzen passes to the examiner setter.
            get
            {
                // Bemerkung is plain text with no fixed format. Only name fields and this remark
                // are filled.
                return new List<DatenVertrag.Fahrpruefer>
                {
                    new DatenVertrag.Fahrpruefer() { Vorname = "Beatrice", Name = "Beispielprüferin", Bemerkung = "Ist eher streng. Fährt sehr oft über eine Kreuzung mit zwei Stopp-Schildern." }
                };
            }
        }
    }
}
