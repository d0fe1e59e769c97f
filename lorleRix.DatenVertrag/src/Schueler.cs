/*
 * Holds a student's record for the Entity Framework model and the data contract at once. Key,
 * ForeignKey, NotMapped and the virtual navigations shape the tables, while DataMember and
 * IgnoreDataMember decide what is serialized. References travel as nullable IDs, and their
 * navigation objects stay out of serialization. Required, EmailAddress, RegularExpression and
 * Compare are checked by DataAnnotations validation. FindeKontakt is the only method, and it reads
 * KontaktListe, so that list must be loaded first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Die Datenklasse selbst
    /// </summary>
    public class Schueler
    {
        #region Allgemeines

        /// <summary>
        /// As in Rechnung, the DatenUebersicht index sets the column order in the overview: index 0
        /// is the ID, then Nummer, Name, Vorname, Straße, PLZ and Ort at indexes 1 to 6.
        /// </summary>
        [DataMember]
        [Key]
        [DatenUebersicht(index = 0)]
        public Int32 SchuelerID { get; set; }

        [IgnoreDataMember]
        public virtual Filiale Filiale { get; set; }

        /// <summary>
        /// The ForeignKey names the navigation Filiale, so this key does not have to follow a
        /// naming convention. Because it is nullable, a student may belong to no branch.
        /// </summary>
        [DataMember]
        [ForeignKey("Filiale")]
        [Display(Name = "Filiale")]
        public virtual Int32? FilialID { get; set; }

        /// <summary>
        /// Required on a string rejects null, empty and whitespace-only values by default, so a
        /// code of "  " fails validation.
        /// </summary>
        [Required]
        [DataMember]
        [Display(Name = "Code")]
        public String SchuelerCode { get; set; }

        [DatenUebersicht(index = 1)]
        [Required]
        [DataMember]
        [Display(Name = "Nummer")]
        public String SchuelerNr { get; set; }

        [Required]
        [DatenUebersicht(index = 2)]
        [DataMember]
        public String Name { get; set; }

        [Required]
        [DataMember]
        [DatenUebersicht(index = 3)]
        public String Vorname { get; set; }

        [Required]
        [DataMember]
        public String Anrede { get; set; }

        [DatenUebersicht(index = 4)]
        [Required]
        [DataMember]
        [Display(Name = "Straße")]
        public String Strasse { get; set; }

        [DatenUebersicht(index = 5)]
        [Required]
        [DataMember]
        [Display(Name = "PLZ")]
        public String Plz { get; set; }

        [Required]
        [DataMember]
        [DatenUebersicht(index = 6)]
        public String Ort { get; set; }

        /// <summary>
        /// ApplyFormatInEditMode makes edit fields use the dd.MM.yyyy format as well, not just
        /// read-only views. A null value shows an empty field.
        /// </summary>
        [DataMember]
        [DisplayFormat(DataFormatString = "dd.MM.yyyy", ApplyFormatInEditMode = true)]
        public DateTime? Anmeldedatum { get; set; }

        /// <summary>
        /// Unlike the navigation collections further down, this list carries DataMember, so the
        /// contacts are serialized with the student and FindeKontakt can run on a deserialized
        /// copy.
        /// </summary>
        [DataMember]
        [Display(Name = "Kontaktliste")]
        public virtual List<Kontakt> KontaktListe { get; set; }

        /// <summary>
        /// EmailAddress treats null as valid, so the address is optional. A value that is given
        /// must be shaped like an e-mail address.
        /// </summary>
        [DataMember]
        [Display(Name = "E-Mail")]
        [EmailAddress]
        public String EMail { get; set; }

        /// <summary>
        /// Returns the value of the first contact of this kind, or null if there is none.
        /// KontaktListe must be loaded before calling, because a null list throws.
        /// </summary>
        public String FindeKontakt(Kontaktart kontaktart)
        {
            // FirstOrDefault keeps list order, so with two contacts of the same kind only the
            // first one's value comes back.
            Kontakt kon = KontaktListe.FirstOrDefault(x => x.KontaktArt == kontaktart);

            // A matching contact whose KontaktWert is null also returns null, so the caller cannot
            // tell it apart from having no contact.
            if (kon == null) return null;
            else return kon.KontaktWert;
        }

        /// <summary>
        /// The DataAnnotations regex must match the whole value, so a user name needs 3 to 128
        /// letters or digits.
        /// </summary>
        [Display(Name = "Benutzername")]
        [RegularExpression(@"[A-Za-z\d]{3,128}", ErrorMessage = "Der Benutzername darf nur Buchstaben und Ziffern enthalten und Muss mindestens aus 3 Zeichen bestehen")]
        [DataMember]
        public String Benutzername { get; set; }
        
        /// <summary>
        /// Inaktiv and Geloescht further down are separate flags, and neither one sets the other.
        /// </summary>
        [Display(Name = "Inaktiv")]
        [DataMember]
        public Boolean Inaktiv { get; set; }
        
        /// <summary>
        /// A flag telling whether the password fields below should be applied.
        /// </summary>
        [DataMember]
        [Display(Name = "Neues Passwort setzen")]
        public Boolean passwortsetzen { get; set; }

        /// <summary>
        /// The password and its repeat are not mapped, so they are never stored in this table, and
        /// Compare requires both to be equal.
        /// </summary>
        [NotMapped]
        [DataMember]
        [Display(Name = "Passwort")]
        public String Passwort { get; set; }

        /// <summary>
        /// Compare sits on the repeat field, so a mismatch is reported against PasswortWdh. Two
        /// null values count as equal and pass.
        /// </summary>
        [Compare("Passwort", ErrorMessage = "Das Passwort muss mit der Wiederholung übereinstimmen")]
        [NotMapped]
        [DataMember]
        [Display(Name = "Passwort Wiederholung")]
        public String PasswortWdh { get; set; }
        #endregion
        #region Ausbildungsdaten
        /// <summary>
        /// SVA-Listen-Nr. and SVA-Datum are optional. The DateTime is nullable so that no date can
        /// be stored.
        /// </summary>
        [DataMember]
        [Display(Name = "SVA-Listen-Nr.")]
        public String SVAListenNr { get; set; }

        [Display(Name = "SVA-Datum")]
        [DataMember]
        public DateTime? SVADatum { get; set; }

        /// <summary>
        /// Non-nullable enum, so an unset value is its member 0. The same holds for Antragsart and
        /// Familienstand.
        /// </summary>
        [DataMember]
        public Ausbildungsstatus Ausbildungsstatus { get; set; }

        [DataMember]
        public Antragsart Antragsart { get; set; }

        /// <summary>
        /// Each reference has an IgnoreDataMember navigation and a serialized nullable ID; the
        /// relation is carried by the ID.
        /// </summary>
        [IgnoreDataMember]
        public virtual Fuehrerscheinklasse BeantragteKlasse { get; set; }

        /// <summary>
        /// The key name differs from the navigation name, and the ForeignKey attribute is what
        /// joins them.
        /// </summary>
        [DataMember]
        [Display(Name = "Beantragte Klasse")]
        [ForeignKey("BeantragteKlasse")]
        public virtual Int32? BeantragteKlassenID { get; set; }

        [DataMember]
        public Boolean BF17 { get; set; }

        [DataMember]
        [Display(Name = "Personalausweis-Nr.")]
        public String PersonalausweisNr { get; set; }

        /// <summary>
        /// The ID card data has no Required attribute, so a student can be saved without it.
        /// </summary>
        [DataMember]
        [Display(Name = "Personalausweis-Datum")]
        public DateTime? PersonalausweisDatum { get; set; }

        [Display(Name = "Personalausweisbehörde")]
        [DataMember]
        public String Personalausweisbehoerde { get; set; }

        /// <summary>
        /// The paperwork items work in pairs: a Boolean shows the item is done and a nullable date
        /// records when.
        /// </summary>
        [Display(Name = "Personalausweiskopie")]
        [DataMember]
        public Boolean KopiePersonalausweis { get; set; }

        /// <summary>
        /// This date is not tied to KopiePersonalausweis by any code here. The same holds for the
        /// other Boolean and date pairs down to PapiereSVAzurueckDatum.
        /// </summary>
        [Display(Name = "Personalausweiskopie-Datum")]
        [DataMember]
        public DateTime? KopiePersonalausweisDatum { get; set; }

        [Display(Name = "Einverständniserklärung")]
        [DataMember]
        public Boolean Einverstaendniserklaerung { get; set; }

        [Display(Name = "Einverständniserklärung-Datum")]
        [DataMember]
        public DateTime? EinverstaendniserklaerungDatum { get; set; }

        [DataMember]
        public Boolean Sehtest { get; set; }

        [DataMember]
        [Display(Name = "Sehtest-Datum")]
        public DateTime? SehtestDatum { get; set; }

        [DataMember]
        public Boolean Lichtbild { get; set; }

        [DataMember]
        [Display(Name = "Lichtbild-Datum")]
        public DateTime? LichtbildDatum { get; set; }

        [Display(Name = "Amtl. Bedingungen")]
        [DataMember]
        public Boolean AmtlicheBedingungen { get; set; }

        [DataMember]
        [Display(Name = "Amtl. Bedingungen-Datum")]
        public DateTime? AmtlicheBedingungenDatum { get; set; }

        [Display(Name = "Erste Hilfe")]
        [DataMember]
        public Boolean ErsteHilfe { get; set; }

        [Display(Name = "Erste Hilfe-Datum")]
        [DataMember]
        public DateTime? ErsteHilfeDatum { get; set; }

        [DataMember]
        [Display(Name = "Ärztliche Untersuchung")]
        public Boolean AerztlicheUntersuchung { get; set; }

        [Display(Name = "Ärztliche Untersuchung-Datum")]
        [DataMember]
        public DateTime? AerztlicheUntersuchungDatum { get; set; }

        [DataMember]
        [Display(Name="SVA-Gebühren")]
        public Boolean SVAGebuehren { get; set; }

        [Display(Name = "SVA-Gebühren-Datum")]
        [DataMember]
        public DateTime? SVAGebuehrenDatum { get; set; }

        [DataMember]
        [Display(Name = "SVA-Papiere")]
        public Boolean PapiereSVA { get; set; }

        [Display(Name = "SVA-Papiere-Datum")]
        [DataMember]
        public DateTime? PapiereSVADatum { get; set; }

        [Display(Name = "SVA-Papiere zurück")]
        [DataMember]
        public Boolean PapiereSVAzurueck { get; set; }

        [Display(Name = "SVA-Papiere zurück Datum")]
        [DataMember]
        public DateTime? PapiereSVAzurueckDatum { get; set; }

        [DataMember]
        public Familienstand Familienstand { get; set; }

        /// <summary>
        /// The flag has no link to Rechnungsadressen below. Each property is stored on its own.
        /// </summary>
        [DataMember]
        [Display(Name = "Rechnungsadresse = Schüleradresse", Description = "Gibt an, dass die Schüleradresse auch die Rechnungsadresse ist")]
        public Boolean RechnungsAdresseIstSchuelerAdresse { get; set; }

        /// <summary>
        /// This is a non-nullable Required date, so it always has a value, and an unset one stays
        /// at DateTime.MinValue.
        /// </summary>
        [Required]
        [DataMember]
        public DateTime Geburtsdatum { get; set; }

        [DataMember]
        public String Geburtsort { get; set; }

        /// <summary>
        /// Number of the driving licence the student already holds.
        /// </summary>
        [DataMember]
        public String Fuehrerscheinnummer { get; set; }

        [DataMember]
        public String Geburtsname { get; set; }

        /// <summary>
        /// Staatsangehörigkeit is Required, while Geburtsort and Geburtsname next to it are
        /// optional.
        /// </summary>
        [Required]
        [DataMember]
        [Display(Name = "Staatsangehörigkeit")]
        public String Staatsangehoerigkeit { get; set; }

        [DataMember]
        public String Beruf { get; set; }

        [DataMember]
        public String Arbeitgeber { get; set; }

        [DataMember]
        public Boolean Sehhilfen { get; set; }

        [DataMember]
        [Display(Name = "Körperbehinderung")]
        public String Koerperbehinderung { get; set; }

        [DataMember]
        public String Bemerkungen { get; set; }

        [IgnoreDataMember]
        public virtual Fahrlehrer Stammfahrlehrer { get; set; }

        /// <summary>
        /// The instructor is referenced only through this nullable ID when serialized. The
        /// Stammfahrlehrer navigation is ignored.
        /// </summary>
        [DataMember]
        [Display(Name = "Stammfahrlehrer")]
        [ForeignKey("Stammfahrlehrer")]
        public virtual Int32? StammfahrlehrerID { get; set; }

        [IgnoreDataMember]
        public virtual Preisliste Preisliste { get; set; }

        /// <summary>
        /// Nullable, so a student may have no price list assigned.
        /// </summary>
        [ForeignKey("Preisliste")]
        [DataMember]
        [Display(Name = "Preisliste")]
        public virtual Int32? PreislisteID { get; set; }

        [DataMember]
        [Display(Name = "Gelöscht")]
        public Boolean Geloescht { get; set; }

        [Display(Name = "Preisbindung bis")]
        [DataMember]
        public DateTime? PreisbindungBis { get; set; }

        [DataMember]
        [Display(Name = "Bemerkungen intern")]
        public String BemerkungenIntern { get; set; }

        [IgnoreDataMember]
        public virtual Zahlungsbedingung Zahlungsbedingung { get; set; }

        /// <summary>
        /// The key is spelled ZahlungsbedingungsID here but ZahlungsbedingungID in Rechnung. Each
        /// ForeignKey binds its own spelling, so code that copies the value between the classes
        /// must name both.
        /// </summary>
        [ForeignKey("Zahlungsbedingung")]
        [DataMember]
        [Display(Name = "Zahlungsbedingung")]
        public virtual Int32? ZahlungsbedingungsID { get; set; }

        [IgnoreDataMember]
        public virtual Seminar Seminar { get; set; }

        /// <summary>
        /// A null SeminarID means no linked seminar, and the seminar fields below then carry no
        /// meaning.
        /// </summary>
        [Display(Name = "Seminar")]
        [ForeignKey("Seminar")]
        [DataMember]
        public virtual Int32? SeminarID { get; set; }

        /// <summary>
        /// These fields belong to seminar participation and apply only when a seminar is linked.
        /// </summary>
        [DataMember]
        [Display(Name = "Fahrerlaubnis der aufgefallenen Klasse vorhanden")]
        public Boolean FahrerlaubnisVorhanden { get; set; }

        [DataMember]
        [Display(Name = "Bisher an einem Seminar teilgenommen")]
        public Boolean BisherigeTeilnahme { get; set; }

        /// <summary>
        /// Nullable, so "no points" stays distinct from a stored 0.
        /// </summary>
        [DataMember]
        public Int32? Punkte { get; set; }

        [DataMember]
        public String Aktenzeichen { get; set; }

        /// <summary>
        /// Nullable, so a student can have no participation reason.
        /// </summary>
        [DataMember]
        public SeminarTeilnahmegrund? Teilnahmegrund { get; set; }

        [DataMember]
        [Display(Name = "Letzte Teilnahmebescheinigung")]
        public DateTime? LetzteTeilnahmebescheinigung { get; set; }

        [DataMember]
        [Display(Name = "Anordnende Behörde")]
        public String AnordnendeBehoerde { get; set; }

        [DataMember]
        [Display(Name = "Anordnung Vom")]
        public DateTime? AnordnungVom { get; set; }

        /// <summary>
        /// Navigation collections for Entity Framework, not serialized.
        /// </summary>
        public virtual List<VorhandeneKlasse> VorhandeneKlassen { get; set; }

        public virtual List<Anwesenheit> Anwesenheiten { get; set; }

        /// <summary>
        /// Virtual navigations like this one are null unless Entity Framework has loaded them.
        /// Check for null before reading them or their Count.
        /// </summary>
        public virtual List<Buchung> Buchungen { get; set; }

        public virtual List<Diagrammkarte> Diagrammkarten { get; set; }

        public virtual List<Gutschein> Gutscheine { get; set; }

        public virtual List<Mahnung> Mahnungen { get; set; }

        public virtual List<LeistungListe> Leistungen { get; set; }

        /// <summary>
        /// Invoices point back here through Rechnung.SchuelerID. Because that key is nullable, an
        /// invoice can exist without a student.
        /// </summary>
        public virtual List<Rechnung> Rechnungen { get; set; }

        public virtual List<SchuelerFahrschulwechsel> Fahrschulwechsel { get; set; }

        public virtual List<SchuelerGeschwister> Geschwister { get; set; }

        public virtual List<SchuelerRechnungsadresse> Rechnungsadressen { get; set; }

        /// <summary>
        /// The inverse of Terminplaner.Schueler, so it holds every appointment whose SchuelerID is
        /// this student.
        /// </summary>
        public virtual List<Terminplaner> Termine { get; set; }
        #endregion

        /// <summary>
        /// This string is serialized and is not a foreign key.
        /// </summary>
        [DataMember]
        public String Fahrschule { get; set; }

        /// <summary>
        /// Free text with no length limit or validation.
        /// </summary>
        [DataMember]
        public String Freitext { get; set; }
    }
}
