/*
 * Holds one permission profile as a flat record: an int key, the strings Name and Bezeichnung, and
 * a long run of bool flags, each of which is its own column and serialized member. No flag implies
 * another, so a new instance grants nothing until its flags are set. Under Entity Framework
 * conventions the property names are the column names and also the serialized member names, so
 * renaming one changes both the schema and the wire format. The class has no [DataContract], so
 * DataContractSerializer serializes every public read/write property whether or not it carries
 * [DataMember].
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Permission profile of the school. A user in braneliaDB points to one profile through
    /// Benutzer.BerechtigungID; each flag grants one area of the application.
    /// </summary>
    public class Berechtigung
    {
        /// <summary>
        /// [Key] makes this the primary key. As a single int key, Entity Framework treats it as a
        /// store-generated identity, so a new profile holds 0 here until SaveChanges reads back the
        /// database value.
        /// </summary>
        [DataMember]
        [Key]
        public int BerechtigungID { get; set; }

        /// <summary>
        /// Name column of the Berechtigungen migration; the application names profiles through
        /// Bezeichnung below.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Right flags of the Berechtigungen migration. All are non-nullable without a default, so a
        /// row inserted through plain SQL has to set each one.
        /// </summary>
        [DataMember]
        public bool AuszubDatenAendern { get; set; }

        /// <summary>
        /// PernDatenAendern_Allgemein, _Lehrer and _Lohn are three independent columns that may
        /// hold any mix of values.
        /// </summary>
        [DataMember]
        public bool PernDatenAendern_Allgemein { get; set; }

        [DataMember]
        public bool PernDatenAendern_Lehrer { get; set; }

        /// <summary>
        /// This flag is independent of Lohnabrechnung and Lohngruppe further down, and a profile
        /// may set any combination of the three.
        /// </summary>
        [DataMember]
        public bool PernDatenAendern_Lohn { get; set; }

        [DataMember]
        public bool UnterrSchluessel { get; set; }

        [DataMember]
        public bool UnterrPlanen { get; set; }

        [DataMember]
        public bool UnterrZeitenAendern { get; set; }

        [DataMember]
        public bool PersonalAnzeigen { get; set; }

        [DataMember]
        public bool PersonalBestandAendern { get; set; }

        /// <summary>
        /// Several areas come as separate Anzeigen and Aendern flags: Schueler here, plus
        /// Kursaufnahme, Buchblatt, Zeugnis, Schulinformationen, Bestand and Schuelerroman. Nothing
        /// here keeps them consistent, so Aendern can be true while Anzeigen is false.
        /// </summary>
        [DataMember]
        public bool SchuelerAnzeigen { get; set; }

        [DataMember]
        public bool SchuelerBestandAendern { get; set; }

        [DataMember]
        public bool KursaufnahmeAendern { get; set; }

        [DataMember]
        public bool KursaufnahmeAnzeigen { get; set; }

        [DataMember]
        public bool BuchblattAendern { get; set; }

        [DataMember]
        public bool BuchblattAnzeigen { get; set; }

        [DataMember]
        public bool ZeugnisAendern { get; set; }

        [DataMember]
        public bool ZeugnisAnzeigen { get; set; }

        [DataMember]
        public bool SchulinformationenAendern { get; set; }

        [DataMember]
        public bool SchulinformationenAnzeigen { get; set; }

        [DataMember]
        public bool BenutzertabelleAendern { get; set; }

        /// <summary>
        /// This is separate from the page flag Berechtigungen. BenutzertabelleAendern is likewise
        /// separate from Benutzerverwaltung, and no rule in the class ties either pair together.
        /// </summary>
        [DataMember]
        public bool BerechtigungenAendern { get; set; }

        [DataMember]
        public bool WiederholungAendern { get; set; }

        [DataMember]
        public bool Pruefungsrecht { get; set; }

        [DataMember]
        public bool PersonenWarteliste { get; set; }

        [DataMember]
        public bool SaldenlisteAendern { get; set; }

        [DataMember]
        public bool IfaSadmin { get; set; }

        [DataMember]
        public bool SchuelerCd { get; set; }

        [DataMember]
        public bool Praxisdaten { get; set; }

        [DataMember]
        public bool Zeitverwaltung2 { get; set; }

        [DataMember]
        public bool StammdatenBloecke { get; set; }

        [DataMember]
        public bool Schaetzung { get; set; }

        [DataMember]
        public bool Bewertung { get; set; }

        [DataMember]
        public bool SchuelerWackeln { get; set; }

        [DataMember]
        public bool LehrerWackeln { get; set; }

        [DataMember]
        public bool Praxiszeiten { get; set; }

        [DataMember]
        public bool Ueberstunden { get; set; }

        [DataMember]
        public bool SicherheitsEinstellungen { get; set; }

        /// <summary>
        /// BestandAendern and BestandAnzeigen are further columns beside SchuelerBestandAendern and
        /// PersonalBestandAendern, and each is read and written on its own.
        /// </summary>
        [DataMember]
        public bool BestandAendern { get; set; }

        [DataMember]
        public bool BestandAnzeigen { get; set; }

        [DataMember]
        public bool SchuelerromanAendern { get; set; }

        [DataMember]
        public bool SchuelerromanAnzeigen { get; set; }

        /// <summary>
        /// Added by later migrations; the Drucken* flags default to true.
        /// </summary>
        [DataMember]
        public bool Schuelerseite { get; set; }

        [DataMember]
        public bool Lohnabrechnung { get; set; }

        [DataMember]
        public bool Lohngruppe { get; set; }

        /// <summary>
        /// A column default of true applies only to rows inserted without naming that column.
        /// Entity Framework writes every mapped property on insert, so a profile created in code
        /// stores false here unless the flag is set.
        /// </summary>
        [DataMember]
        public bool DruckenAusbildung { get; set; }

        [DataMember]
        public bool DruckenBlanko { get; set; }

        [DataMember]
        public bool DruckenBuchhaltung { get; set; }

        [DataMember]
        public bool DruckenFahrlehrer { get; set; }

        [DataMember]
        public bool DruckenSchueler { get; set; }

        [DataMember]
        public bool DruckenGutschein { get; set; }

        [DataMember]
        public bool DruckenPruefungen { get; set; }

        [DataMember]
        public bool DruckenRechnungswesen { get; set; }

        [DataMember]
        public bool DruckenSeminare { get; set; }

        [DataMember]
        public bool DruckenStatistik { get; set; }

        [DataMember]
        public bool DruckenSVA { get; set; }

        [DataMember]
        public bool DruckenText { get; set; }

        [DataMember]
        public bool DruckenTheorie { get; set; }

        /// <summary>
        /// Name of the profile as the application shows it, and soft-delete flag.
        /// </summary>
        [DataMember]
        public string Bezeichnung { get; set; }

        /// <summary>
        /// Setting Geloescht changes only this column. The row and its BerechtigungID remain, and
        /// nothing in this class hides such a profile.
        /// </summary>
        [DataMember]
        public bool Geloescht { get; set; }

        /// <summary>
        /// Access to the pages of the application; Berechtigungen also feeds the Lohnabrechnung
        /// and Lohngruppe flags in their migration.
        /// </summary>
        [DataMember]
        public bool Adressbuch { get; set; }

        [DataMember]
        public bool Anpassen { get; set; }

        [DataMember]
        public bool Ausbildungskontrolle { get; set; }

        [DataMember]
        public bool Benutzerverwaltung { get; set; }

        [DataMember]
        public bool Berechtigungen { get; set; }

        [DataMember]
        public bool Buchhaltung { get; set; }

        [DataMember]
        public bool Buchhaltungskategorie { get; set; }

        [DataMember]
        public bool Datev { get; set; }

        /// <summary>
        /// Drucken is its own flag beside the Drucken* group. Neither is derived from the other,
        /// and they can all differ within one profile.
        /// </summary>
        [DataMember]
        public bool Drucken { get; set; }

        [DataMember]
        public bool Einnahmenabgleich { get; set; }

        [DataMember]
        public bool Einstellungen { get; set; }

        [DataMember]
        public bool ErsteSchritte { get; set; }

        [DataMember]
        public bool Fahrlehrer { get; set; }

        [DataMember]
        public bool Fahrpruefer { get; set; }

        [DataMember]
        public bool Fahrschulverwaltung { get; set; }

        [DataMember]
        public bool Fahrtenbuch { get; set; }

        [DataMember]
        public bool Fahrzeug { get; set; }

        [DataMember]
        public bool Feedback { get; set; }

        [DataMember]
        public bool Filiale { get; set; }

        [DataMember]
        public bool FormularEditor { get; set; }

        [DataMember]
        public bool Fuehrerscheinklasse { get; set; }

        [DataMember]
        public bool Geburtstag { get; set; }

        [DataMember]
        public bool GlobalDB { get; set; }

        [DataMember]
        public bool Gutschein { get; set; }

        [DataMember]
        public bool Home { get; set; }

        [DataMember]
        public bool Import { get; set; }

        [DataMember]
        public bool Konto { get; set; }

        [DataMember]
        public bool Leistung { get; set; }

        [DataMember]
        public bool Leistungserfassung { get; set; }

        [DataMember]
        public bool Login { get; set; }

        [DataMember]
        public bool Mahnung { get; set; }

        [DataMember]
        public bool MDE { get; set; }

        [DataMember]
        public bool Meldung { get; set; }

        [DataMember]
        public bool MwSt { get; set; }

        [DataMember]
        public bool PasswortVergessen { get; set; }

        [DataMember]
        public bool Preisliste { get; set; }

        [DataMember]
        public bool Rechnungswesen { get; set; }

        [DataMember]
        public bool Registrieren { get; set; }

        /// <summary>
        /// Schueler sits beside SchuelerAnzeigen, SchuelerBestandAendern and Schuelerkonto as a
        /// separate column, with no rule linking them.
        /// </summary>
        [DataMember]
        public bool Schueler { get; set; }

        [DataMember]
        public bool Schuelerkonto { get; set; }

        [DataMember]
        public bool Seminar { get; set; }

        [DataMember]
        public bool Sicherung { get; set; }

        [DataMember]
        public bool Terminplaner { get; set; }

        [DataMember]
        public bool Text { get; set; }

        [DataMember]
        public bool Textverarbeitung { get; set; }

        [DataMember]
        public bool TheoretischerUnterricht { get; set; }

        /// <summary>
        /// Any flag added to this class maps to a new non-nullable bit column. Its migration must
        /// give existing rows a value, for example through defaultValue.
        /// </summary>
        [DataMember]
        public bool Theoriethema { get; set; }
    }
}
