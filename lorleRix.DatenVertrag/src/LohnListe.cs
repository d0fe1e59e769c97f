/*
 * Stores one payslip for an instructor on a given date. It holds lesson counts and pay inputs,
 * then tax and insurance results with gross and net pay, then leave, sick and holiday days with
 * their amounts, plus free amount and text slots. The class only holds values and computes none of
 * them from the others, so stored Bruttolohn and Nettolohn stay as they were saved if the inputs
 * change later.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag
{
    public class LohnListe
    {
        [DataMember]
        [Key]
        public int LohnListeID { get; set; }

        [IgnoreDataMember]
        public virtual Fahrlehrer Fahrlehrer { get; set; }

        /// <summary>
        /// Nullable, so a payslip may exist without an instructor link.
        /// </summary>
        [DataMember]
        [ForeignKey("Fahrlehrer")]
        public virtual int? FahrlehrerID { get; set; }

        /*     STAMMDATEN  LOHNZETTEL       */
        [DataMember]
        public DateTime LohnListeDatum { get; set; }

        /// <summary>
        /// The counts are decimal, so fractional values such as 1.5 are kept exactly.
        /// </summary>
        [DataMember]
        public decimal Fahrstunden { get; set; }

        [DataMember]
        public decimal Pruefungsfahrten { get; set; }
        
        [DataMember]
        public decimal SonstigeStunden { get; set; }

        [DataMember]
        public decimal Grundlohn { get; set; }

        [DataMember]
        public decimal VL { get; set; }

        [DataMember]
        public decimal SonstigSteuerpflichtig { get; set; }

        [DataMember]
        public decimal SonstigSteuerfrei { get; set; }

        [DataMember]
        public decimal Kirchensteuer_RK { get; set; }

        /// <summary>
        /// Frei1 to Frei3 each pair an amount with a label in FreiText1 to FreiText3. Frei4 and
        /// Frei5 use the Frei4Text and Frei5Text naming instead.
        /// </summary>
        [DataMember]
        public decimal Frei1 { get; set; }

        [DataMember]
        public String FreiText1 { get; set; }

        [DataMember]
        public decimal Frei2 { get; set; } //FreiBetrag2

        [DataMember]
        public String FreiText2 { get; set; }

        [DataMember]
        public decimal Frei3 { get; set; }

        [DataMember]
        public String FreiText3 { get; set; }

        [DataMember]
        public decimal Vorauszahlung { get; set; }

        /* ERGEBNIS STEUERN UND BETRAEGE */
        [DataMember]
        public decimal Krankenversicherung { get; set; }

        [DataMember]
        public decimal Rentenversicherung { get; set; }

        [DataMember]
        public decimal Arbeitslosenversicherung { get; set; }

        [DataMember]
        public decimal LohnsteuerFreibetrag { get; set; }

        [DataMember]
        public decimal Lohnsteuer { get; set; }

        [DataMember]
        public decimal Bruttolohn { get; set; }

        [DataMember]
        public decimal Nettolohn { get; set; }

        /* URLAUB UND FEIERTAGE */
        [DataMember]
        public Double Urlaubstage { get; set; }

        /// <summary>
        /// Day counts such as Urlaubstage, Krankentage and Feiertage are Double so half days like
        /// 0.5 fit, while their matching amounts stay decimal.
        /// </summary>
        [DataMember]
        public decimal UrlaubstageBetrag { get; set; }

        [DataMember]
        public Double Krankentage { get; set; }

        [DataMember]
        public decimal KrankentageBetrag { get; set; }

        [DataMember]
        public Double Feiertage { get; set; }

        [DataMember]
        public decimal FeiertageBetrag { get; set; }

        [DataMember]
        public Double Resturlaub { get; set; }

        /* WEITERE FREIE FELDER */
        [DataMember]
        public decimal Frei4 { get; set; }

        [DataMember]
        public String Frei4Text { get; set; }

        [DataMember]
        public decimal Frei5 { get; set; }

        [DataMember]
        public String Frei5Text { get; set; }

        /// <summary>
        /// Jahresurlaub is stored separately from Resturlaub, and nothing here derives the
        /// remaining leave from it.
        /// </summary>
        [DataMember]
        public Double Jahresurlaub { get; set; }

        [DataMember]
        public decimal ThUnterricht { get; set; }

        [DataMember]
        public decimal Kirchensteuer_EV { get; set; }

        [DataMember]
        public Boolean Geloescht { get; set; }
    }
}
