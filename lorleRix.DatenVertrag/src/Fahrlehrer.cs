/*
 * Describes a driving instructor: identity, address, personal and payroll data, bank details,
 * login credentials, and collections of the records linked to the instructor. Data-annotation
 * attributes carry the validation rules, display labels and DatenUebersicht ordering. The
 * NotMapped properties Passwort, PasswortWdh and KlassenzuordnungenIDs live only on the object,
 * not as database columns. The single references carry IgnoreDataMember, so serialized data holds
 * only their foreign-key ids.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorleRix.DatenVertrag
{
    public class Fahrlehrer
    {
        /// <summary>
        /// DatenUebersicht indices 0 to 6 run over FahrlehrerID, FahrlehrerNr, Name, Vorname,
        /// Strasse, Plz and Ort in that order; no other property of this class carries one.
        /// </summary>
        [Key, DataMember]
        [DatenUebersicht(index = 0)]
        public Int32 FahrlehrerID { get; set; }

        /// <summary>
        /// FahrlehrerCode is a required string kept apart from the required numeric FahrlehrerNr.
        /// </summary>
        [Display(Name="Code"), Required, DataMember]
        public String FahrlehrerCode { get; set; }

        /// <summary>
        /// Label = Nummer
        /// </summary>
        [DatenUebersicht(index = 1)]
        [Display(Name="Nummer"), Required, DataMember]
        public Int32 FahrlehrerNr { get; set; }

        [DatenUebersicht(index = 2)]
        [Required, DataMember]
        public String Name { get; set; }

        [DatenUebersicht(index = 3)]
        [Required, DataMember]
        public String Vorname { get; set; }

        [Required, DataMember]
        public String Anrede { get; set; }

        [DatenUebersicht(index = 4)]
        [Required, Display(Name="Straße"),DataMember]
        public String Strasse { get; set; }

        [DatenUebersicht(index = 5)]
        [Required, Display(Name="PLZ"),DataMember]
        public String Plz { get; set; }

        [DatenUebersicht(index = 6)]
        [Required, DataMember]
        public String Ort { get; set; }
        // Ende Fahrlehrer-Adresse

        [DataMember]
        public DateTime? Geburtsdatum { get; set; }
        [DataMember]
        public String Geburtsname { get; set; }
        [DataMember]
        public String Geburtsort { get; set; }
        /// <summary>
        /// Staatsangehoerigkeit is required, whereas the other birth and personal details around it
        /// are optional.
        /// </summary>
        [Required, Display(Name="Staatsangehörigkeit"), DataMember]
        public String Staatsangehoerigkeit { get; set; }
        [DataMember]
        public String Konfession { get; set; }
        /// <summary>
        /// Familienstand is a non-nullable enum, so an unset value reads as the enum's zero member
        /// rather than null.
        /// </summary>
        [DataMember]
        public Familienstand Familienstand { get; set; }
        [Display(Name="Anzahl der Kinder"),DataMember]
        public Int32? AnzahlKinder { get; set; }
        [DataMember]
        public Int32? Lohnsteuerklasse { get; set; }
        [DataMember]
        public String Krankenkasse { get; set; }
        [Display(Name = "Anschrift Krankk."), DataMember]
        public String AnschriftKK { get; set; }
        /// <summary>
        /// Das ist die Fahrlehrererlaubnis
        /// </summary>
        [Display(Name = "Fahrlehrerschein-Nr."),DataMember]
        public String FahrlehrerscheinNr { get; set; }
        [Display(Name="Ausstellende Behörde"),DataMember]
        public String AusstellendeBehoerde { get; set; }
        [Display(Name = "Austellungsdatum"), DataMember]
        public DateTime? AusstellungsDatum { get; set; }
        [Display(Name = "Krankenkassen-Nr."), DataMember]
        public String KrankenkassenNr { get; set; }
        [Display(Name = "Sozialversicherungs-Nr."), DataMember]
        public String SozialversicherungsNr { get; set; }
        [DataMember]
        public String Finanzamt { get; set; }
        [DataMember]
        public DateTime? Einstellungsdatum { get; set; }
        [DataMember]
        public DateTime? Entlassungsdatum { get; set; }

        /// <summary>
        /// Referenz auf Lohngruppe
        /// </summary>
        [IgnoreDataMember]
        public virtual lorleRix.DatenVertrag.Lohngruppe Lohngruppe { get; set; }

        /// <summary>
        /// The key property is named LohngruppenID while the navigation is Lohngruppe. Only the
        /// ForeignKey attribute ties the two, so renaming either means changing the attribute
        /// string with it.
        /// </summary>
        [Display(Name="Lohngruppe"),DataMember, ForeignKey("Lohngruppe")]
        public virtual Nullable<Int32> LohngruppenID { get; set; }
        [DataMember]
        public String Bemerkung { get; set; }
        [Display(Name = "Banküberweisung"), DataMember]
        public Boolean Bankueberweisung { get; set; }
        [DataMember]
        public String Bankname { get; set; }
        [DataMember, Display(Name="BIC / BLZ")]
        public String BLZ { get; set; }
        [DataMember, Display(Name="IBAN / Konto-Nr.")]
        public String KontoNr { get; set; }
        [DataMember, Display(Name="Lohnbindung bis")]
        public DateTime? LohnbindungBis { get; set; }
        [DataMember]
        public Decimal? Grundlohn { get; set; }
        /// <summary>
        /// Jahresurlaub is a Double, so fractional day counts such as 27.5 can be stored.
        /// </summary>
        [DataMember]
        public Double? Jahresurlaub { get; set; }

        /// <summary>
        /// Referenz auf Stammfahrzeug
        /// </summary>
        [IgnoreDataMember]
        public virtual lorleRix.DatenVertrag.Fahrzeug Stammfahrzeug { get; set; }

        [Display(Name="Stammfahrzeug"),DataMember, ForeignKey("Stammfahrzeug")]
        public virtual Nullable<Int32> StammfahrzeugID { get; set; }

        /// <summary>
        /// Geloescht, LoeschDatum, Inaktiv and InaktivSeit are independent properties; nothing in
        /// this class sets a date when its flag changes.
        /// </summary>
        [Display(Name = "Gelöscht"), DataMember]
        public Boolean Geloescht { get; set; }
        [Display(Name = "Datum der Löschung dieses Fahrlehrers")]
        public DateTime? LoeschDatum { get; set; }
        [Display(Name="Inaktiv"),DataMember]
        public Boolean Inaktiv { get; set; }
        [DataMember]
        public DateTime? InaktivSeit { get; set; }

        [Display(Name = "Ist Fahrlehrer"), DataMember]
        public Boolean Ist_Fahrlehrer { get; set; }


        [Display(Name = "Farbe"), DataMember]
        public String Farbe { get; set; }

        [Display(Name = "E-Mail"), EmailAddress, DataMember]
        public String EMail { get; set; }

        /// <summary>
        /// RegularExpressionAttribute must match the whole value, so the name needs 3 to 128 ASCII
        /// letters or digits: 'kl01' passes, while 'kl' and 'k_l1' fail. A null or empty value is
        /// not rejected by this attribute.
        /// </summary>
        [Display(Name="Benutzername"), RegularExpression("[A-Za-z\\d]{3,128}", ErrorMessage = "Der Benutzername darf nur Buchstaben und Ziffern enthalten und Muss mindestens aus 3 Zeichen bestehen"), DataMember]
        public String Benutzername { get; set; }

        /// <summary>
        /// Each lookahead demands at least one digit, one lowercase letter, one uppercase letter
        /// and one character from the listed set, and .{8,128} sets the length. For example,
        /// 'Fahrt123!' passes, while 'fahrt123!' fails for lacking an uppercase letter. NotMapped
        /// keeps the value out of the database.
        /// </summary>
        [RegularExpression("((?=.*\\d)(?=.*[a-z])(?=.*[A-Z])(?=.*[@#$%!?&§€µ]).{8,128})", ErrorMessage = "Das Passwort muss mind. 8 Zeichen lang sein und muss mind. eine Ziffer, einen Gross-Buchstaben, einen Klein-Buchstaben und ein Sonderzeichen (@#$%!?&§€µ) enthalten")]
        [NotMapped]
        [Display(Name = "Passwort")]
        public string Passwort { get; set; }

        /// <summary>
        /// Compare checks PasswortWdh against Passwort by property name. Both are NotMapped, so the
        /// check applies only to the incoming object.
        /// </summary>
        [Compare("Passwort", ErrorMessage = "Das Passwort muss mit der Wiederholung übereinstimmen")]
        [NotMapped]
        [Display(Name = "Passwort Wiederholung")]
        public string PasswortWdh { get; set; }

        #region virtuelle Referenzen

        /// <summary>
        /// virtuelle Referenz auf Kontaktliste
        /// </summary>
        public virtual List<Kontakt> KontaktListe { get; set; }

        /// <summary>
        /// Virtuelle Verknuepfung auf Buchungstabelle
        /// </summary>
        public virtual List<Buchung> Buchungen { get; set; }

        /// <summary>
        /// Virtuelle Verknuepfung auf Schueler-Tabelle
        /// </summary>
        public virtual List<Schueler> Schueler { get; set; }

        /// <summary>
        /// Virtuelle Verknuepfung auf Lohnliste-Tabelle
        /// </summary>
        public virtual List<LohnListe> LohnListen { get; set; }

        /// <summary>
        /// Virtuelle Verknuepfung auf Leistungsliste-Tabelle
        /// </summary>
        public virtual List<LeistungListe> Leistungen { get; set; }

        public virtual List<Seminar> Seminare { get; set; }
        /// <summary>
        /// Each FahrlehrerKlassenzuordnung row pairs this instructor with one Fuehrerscheinklasse.
        /// </summary>
        public virtual List<FahrlehrerKlassenzuordnung> Klassenzuordnungen { get; set; }
        /// <summary>
        /// Pseudodatenbankfeld, das von der Client-Seite gesetzt wird, dann wird die
        /// Liste der Fahrlehrereinsatz-Klassen gesetzt.
        /// </summary>
        [Display(Name = "Klassenzuordnung"), NotMapped]
        public List<int> KlassenzuordnungenIDs { get; set; }

        /// <summary>
        /// FahrlehrerZahlung has two Fahrlehrer references. InverseProperty pairs this collection
        /// with SenderFahrlehrer and the next one with EmpfaengerFahrlehrer; without it the mapping
        /// cannot tell the two relationships apart.
        /// </summary>
        [InverseProperty("SenderFahrlehrer")]
        public virtual List<FahrlehrerZahlung> FahrlehrerZahlungenGesendet { get; set; }
        [InverseProperty("EmpfaengerFahrlehrer")]
        public virtual List<FahrlehrerZahlung> FahrlehrerZahlungenEmpfangen { get; set; }

        public virtual List<Fahrtenbuch> Fahrten { get; set; }
        public virtual List<Terminplaner> Termine { get; set; }
        public virtual List<Unterricht> Unterrichte { get; set; }

        #endregion

        /// <summary>
        /// Returns only Name, so Vorname is not shown and the result is null when Name is unset.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
