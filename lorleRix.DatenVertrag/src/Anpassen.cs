/*
 * Holds the program-wide settings as one entity class: durations, time limits, defaults for
 * driving instructor and vehicle, display periods, booking accounts, invoicing and dunning. The
 * constructor seeds fixed defaults, and every property it leaves out starts at its language
 * default (false, zero or null). Each foreign-key ID is paired with a virtual navigation property
 * through ForeignKey; the navigation object carries IgnoreDataMember, so only the ID is
 * serialized. Properties marked NotMapped are kept out of the database mapping and hold input or
 * derived values, such as SollBesteuerung, which is computed from IstBesteuerung.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag {
    public class Anpassen {
        #region Allgemein
        /// <summary>
        /// Seeds defaults: minute values of 45 per driving lesson, 90 per theory lesson and 45 as
        /// the wage base, 31 days of birthday lead, 24 months of price and wage commitment,
        /// invoices on day 15 above an amount of 12, sequential numbering from 1 with 5 digits, and
        /// dunning tiers at 15/30/45 days with fees 5/10/15. Everything not assigned here starts
        /// false, 0 or null.
        /// </summary>
        public Anpassen() {
            DauerFahrstunde = 45;
            DauerUnterrichtsstunde = 90;
            // TimeSpan(19, 0, 0) is 19 hours, taken as the time of day 19:00.
            AnfangszeitTheorieunterricht = new TimeSpan(19, 0, 0);
            BasisLohnstundenberechnung = 45;
            VorlaufGeburtstagsliste = 31;
            Preisbindung = 24;
            Lohnbindung = 24;
            StammfahrlehrerSofortAendern = true;
            StammfahrlehrerVerwenden = true;
            StammfahrzeugVerwenden = true;
            StammfahrzeugSofortAendern = true;
            IstBesteuerung = true;
            RechnungserstellungTag = 15;
            RechnungserstellungMindestbetrag = 12;
            RechnungsNrFormat = RechnungsNrFormat.FortlaufendeNr;
            Wunschnummer = 1;
            RechnungsNrStellen = 5;
            MahnungserstellungTage1 = 15;
            MahnungserstellungTage2 = 30;
            MahnungserstellungTage3 = 45;
            Mahnungsgebuehr1 = 5;
            Mahnungsgebuehr2 = 10;
            Mahnungsgebuehr3 = 15;
        }
        /// <summary>
        /// Key marks AnpassenID as the primary key; the constructor sets no value, so a new
        /// instance starts at 0.
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.Key]
        public int AnpassenID { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Dauer einer Fahrstunde (Minuten)")]
        public int DauerFahrstunde { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Dauer einer Unterrichtsstunde (Minuten)")]
        public int DauerUnterrichtsstunde { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Anfangszeit des theo. Unterricht")]
        public TimeSpan AnfangszeitTheorieunterricht { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Basis für Lohnberechnung (Minuten)")]
        public int BasisLohnstundenberechnung { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Vorlauf Geburtstagsliste (Tage)")]
        public int VorlaufGeburtstagsliste { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Preisbindung (Monate)")]
        public int Preisbindung { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Lohnbindung (Monate)")]
        public int Lohnbindung { get; set; }

        /// <summary>
        /// Navigation to the default licence class; IgnoreDataMember keeps the object itself out of
        /// serialization, so only StandardfuehrerscheinklasseID below is carried.
        /// </summary>
        [IgnoreDataMember]
        public virtual Fuehrerscheinklasse Standardfuehrerscheinklasse { get; set; }

        /// <summary>
        /// Nullable, so the relation is optional; ForeignKey names the navigation property above,
        /// tying both to one relation. It is null after construction.
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Standardführerscheinklasse")]
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Standardfuehrerscheinklasse")]
        public virtual int? StandardfuehrerscheinklasseID { get; set; }

        /// <summary>
        /// This property and InaktivSetzenNachMonate have no DataMember, unlike the settings around
        /// them; both are nullable and start as null.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Ausbildung als abgebrochen markieren, wenn keine Leistungen innerhalb der letzten X Monate (Monate)")]
        public int? AusbildungAbbrechenNachMonate { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Ehemalige Schüler nach X Monaten inaktiv setzen, keine Anzeige mehr außerhalb der Schülerliste (Monate)")]
        public int? InaktivSetzenNachMonate { get; set; }

        [DataMember]
        public bool InaktiveLehrerInDruckenAnzeigen { get; set; }

        /// <summary>
        /// Not set by the constructor, so it starts at 0; likewise InaktiveLehrerInDruckenAnzeigen
        /// and SchuelerBraneliaLogin start false.
        /// </summary>
        [DataMember]
        public int TageAbwesenheitBisMarkiert { get; set; }

        [DataMember]
        public bool SchuelerBraneliaLogin { get; set; }

        /// <summary>
        /// Not mapped: when saving with SchuelerBraneliaLogin, students without a login get one.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        [System.ComponentModel.DataAnnotations.Display(Name = "Fehlende Schülerzugänge anlegen")]
        public bool AutoGenerateForNotExist { get; set; }

        /// <summary>
        /// The constructor assigns none of the seven Zeitraum properties, so each starts at the
        /// default value of that type.
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Leistungen anzeigen")]
        public Zeitraum ZeitraumLeistungen { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Rechnungen anzeigen")]
        public Zeitraum ZeitraumRechnungen { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Buchungen anzeigen")]
        public Zeitraum ZeitraumBuchungen { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "theoretische Unterrichte anzeigen")]
        public Zeitraum ZeitraumTheoUnterrichte { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Fahrtenbucheinträge anzeigen")]
        public Zeitraum ZeitraumFahrtenbucheintraege { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Standardzeitraum für Statistiken")]
        public Zeitraum ZeitraumStatistiken { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Leistungen anzeigen")]
        public Zeitraum ZeitraumLehrerkonto { get; set; }

        /// <summary>
        /// Both Stammfahrlehrer flags and both Stammfahrzeug flags start true through the
        /// constructor.
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Stammfahrlehrer verwenden")]
        public bool StammfahrlehrerVerwenden { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Stammfahrlehrer sofort ändern")]
        public bool StammfahrlehrerSofortAendern { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Stammfahrzeug verwenden")]
        public bool StammfahrzeugVerwenden { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Stammfahrzeug sofort ändern")]
        public bool StammfahrzeugSofortAendern { get; set; }

        /// <summary>
        /// AutomatischeDatensicherung, AnzeigeGeburtstagserinnerung and both Preisbindung checks
        /// are not set by the constructor and start false.
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Automatische Datensicherung")]
        public bool AutomatischeDatensicherung { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Anzeige Geburtstagserinnerung")]
        public bool AnzeigeGeburtstagserinnerung { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Preisbindung beim Start prüfen")]
        public bool PreisbindungBeimStartPruefen { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Preisbindung beim Erfassen prüfen")]
        public bool PreisbindungBeimErfassenPruefen { get; set; }

        /// <summary>
        /// NotMapped, so the AutoBuchenLeistung entries are not stored with this entity; it has no
        /// DataMember either and stays null until a caller assigns a list.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public List<AutoBuchenLeistung> AutoBuchenLeistung { get; set; }
        #endregion


        /// <summary>
        /// The six account settings below follow one pattern: a virtual Konto navigation hidden
        /// from serialization, then a nullable ID linked to it by ForeignKey. All six IDs start
        /// null, so any account may be unset.
        /// </summary>
        [IgnoreDataMember]
        public virtual Konto AngezeigtesKonto { get; set; }
        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Angezeigtes Konto")]
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("AngezeigtesKonto")]
        public virtual int? AngezeigtesKontoID { get; set; }

        [IgnoreDataMember]
        public virtual Konto ForderungsKonto { get; set; }
        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Forderungskonto")]
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("ForderungsKonto")]
        public virtual int? ForderungsKontoID { get; set; }

        [IgnoreDataMember]
        public virtual Konto GutscheinKonto { get; set; }
        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Gutscheinkonto")]
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("GutscheinKonto")]
        public virtual int? GutscheinKontoID { get; set; }

        [IgnoreDataMember]
        public virtual Konto BarzahlungsKonto { get; set; }
        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Barzahlungskonto")]
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("BarzahlungsKonto")]
        public virtual int? BarzahlungsKontoID { get; set; }

        [IgnoreDataMember]
        public virtual Konto ScheckKonto { get; set; }
        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Scheckkonto")]
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("ScheckKonto")]
        public virtual int? ScheckKontoID { get; set; }

        [IgnoreDataMember]
        public virtual Konto UeberweisungsKonto { get; set; }
        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Überweisungskonto")]
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("UeberweisungsKonto")]
        public virtual int? UeberweisungsKontoID { get; set; }

        /// <summary>
        /// The stored flag for the tax mode, true after construction; SollBesteuerung has no
        /// storage of its own and only mirrors this value.
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Ist-Besteuerung (nach Zahlungseingang)")]
        public bool IstBesteuerung { get; set; }

        /// <summary>
        /// NotMapped computed view: reading returns !IstBesteuerung, and writing stores the negated
        /// value in IstBesteuerung. Example: setting SollBesteuerung = true makes IstBesteuerung
        /// false, and SollBesteuerung then reads true. The two values can never be equal.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        [System.ComponentModel.DataAnnotations.Display(Name = "Soll-Besteuerung (nach Rechnungsstellung)")]
        public bool SollBesteuerung {
            get {
                return !IstBesteuerung;
            }
            set {
                IstBesteuerung = !value;
            }
        }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Rechnungen automatisch erstellen")]
        public bool RechnungserstellungAutomatisch { get; set; }

        /// <summary>
        /// Range(1, 31) takes effect only when attribute validation runs; the setter itself accepts
        /// any int. The default is 15.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Monatstag der automatischen Rechnungsstellung")]
        [System.ComponentModel.DataAnnotations.Range(1, 31)]
        [DataMember]
        public int RechnungserstellungTag { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Mindestbetrag für automatische Rechnungserstellung")]
        public decimal RechnungserstellungMindestbetrag { get; set; }

        /// <summary>
        /// Defaults to RechnungsNrFormat.FortlaufendeNr; the property has the same name as its
        /// type.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Format der Rechnungs-Nr.")]
        [DataMember]
        public RechnungsNrFormat RechnungsNrFormat { get; set; }

        /// <summary>
        /// NotMapped and without DataMember, so the desired next number is neither stored with this
        /// entity nor serialized with it. It starts at 1, and Range requires at least 1.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "gewünschte nächste fortlaufende Nr")]
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        [System.ComponentModel.DataAnnotations.Range(1, 9.99999999999E+11)]
        public int Wunschnummer { get; set; }

        /// <summary>
        /// Range(1, 6) bounds the minimal digit count when validation runs; the default is 5.
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "minimale Stellenanzahl der Rechnungs-Nr.")]
        [System.ComponentModel.DataAnnotations.Range(1, 6)]
        public int RechnungsNrStellen { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Mahnungen automatisch erstellen")]
        public bool MahnungserstellungAutomatisch { get; set; }

        /// <summary>
        /// Unlike RechnungserstellungMindestbetrag, which defaults to 12, this threshold gets no
        /// default and starts at 0.
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Mindestbetrag für automatische Mahnungserstellung")]
        public decimal MahnungserstellungMindestbetrag { get; set; }


        /// <summary>
        /// Label texts for the three dunning levels; none gets a default, so all three start null.
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Bezeichnung der 1. Mahnung")]
        public string MahnungsBezeichnung1 { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Bezeichnung der 2. Mahnung")]
        public string MahnungsBezeichnung2 { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Bezeichnung der 3. Mahnung")]
        public string MahnungsBezeichnung3 { get; set; }

        /// <summary>
        /// Day thresholds per dunning level, with defaults 15, 30 and 45; the class does not check
        /// that the values rise from level to level.
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "1. Mahnung erstellen nach (Tage)")]
        public int MahnungserstellungTage1 { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "2. Mahnung erstellen nach (Tage)")]
        public int MahnungserstellungTage2 { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "3. Mahnung erstellen nach (Tage)")]
        public int MahnungserstellungTage3 { get; set; }


        /// <summary>
        /// Fee per dunning level as decimal, with defaults 5, 10 and 15.
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Mahngebühr der 1. Mahnung")]
        public decimal Mahnungsgebuehr1 { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Mahngebühr der 2. Mahnung")]
        public decimal Mahnungsgebuehr2 { get; set; }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Mahngebühr der 3. Mahnung")]
        public decimal Mahnungsgebuehr3 { get; set; }

    }
}
