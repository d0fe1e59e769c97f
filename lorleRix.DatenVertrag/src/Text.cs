/*
 * Holds the driving school's master data and the text blocks printed on its documents. These cover
 * the school's name and address, registration and tax numbers, a logo, eight header lines, terms,
 * training contract text, invoice texts and three header and footer pairs for dunning letters. It
 * is a flat record with no links to other entities.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag
{
    public class Text
    {
        [DataMember, Key]
        public int TextID { get; set; }
        [DataMember, Display(Name = "Fahrschule")]
        public string Fahrschule { get; set; }
        [DataMember, Display(Name = "Straße")]
        public string Strasse { get; set; }
        [DataMember, Display(Name = "PLZ")]
        public string Plz { get; set; }
        [DataMember, Display(Name = "Ort")]
        public string Ort { get; set; }
        [DataMember, Display(Name = "FS-Kennziffer")]
        public string FSKennziffer { get; set; }
        [DataMember]
        public string Steuernummer { get; set; }
        /// <summary>
        /// These are the raw image bytes, and LogoContentType belongs with them so the data can be
        /// given its media type when it is served or embedded.
        /// </summary>
        [DataMember]
        public byte[] Logo { get; set; }
        [DataMember]
        public string LogoContentType { get; set; }

        /// <summary>
        /// Kopf_1 to Kopf_8 are eight separate header lines, each labelled by its number on the
        /// form.
        /// </summary>
        [DataMember, Display(Name = "Kopf 1")]
        public string Kopf_1 { get; set; }
        [DataMember, Display(Name = "Kopf 2")]
        public string Kopf_2 { get; set; }
        [DataMember, Display(Name = "Kopf 3")]
        public string Kopf_3 { get; set; }
        [DataMember, Display(Name = "Kopf 4")]
        public string Kopf_4 { get; set; }
        [DataMember, Display(Name = "Kopf 5")]
        public string Kopf_5 { get; set; }
        [DataMember, Display(Name = "Kopf 6")]
        public string Kopf_6 { get; set; }
        [DataMember, Display(Name = "Kopf 7")]
        public string Kopf_7 { get; set; }
        [DataMember, Display(Name = "Kopf 8")]
        public string Kopf_8 { get; set; }
        [DataMember, Display(Name = "AGB")]
        public string Agb { get; set; }
        [DataMember]
        [Display(Name = "Ausbildungsauftrag")]
        public string Ausbildungsauftrag { get; set; }


        [DataMember, Display(Name = "Rechnungsfußzeile")]
        public string RechnungFuss { get; set; }
        /// <summary>
        /// Teilrechnung and Gesamtrechnung share the label Rechnungstext, and their SEPA-mandate
        /// variants share a label too. On a form, only the surrounding context tells the two
        /// invoice kinds apart.
        /// </summary>
        [DataMember, Display(Name = "Rechnungstext")]
        public string Teilrechnung { get; set; }
        [DataMember, Display(Name = "Rechnungstext bei SEPA-Mandat")]
        public string TeilrechnungSepaMandat { get; set; }
        [DataMember, Display(Name = "Rechnungstext")]
        public string Gesamtrechnung { get; set; }
        [DataMember, Display(Name = "Rechnungstext bei SEPA-Mandat")]
        public string GesamtrechnungSepaMandat { get; set; }
        /// <summary>
        /// There are three header and footer pairs. All headers carry the label Mahnungskopf and
        /// all footers Mahnungsfuß, so the suffix 1 to 3 is the only thing that tells them apart.
        /// </summary>
        [DataMember, Display(Name = "Mahnungskopf")]
        public string MahnungKopf1 { get; set; }
        [DataMember, Display(Name = "Mahnungsfuß")]
        public string MahnungFuss1 { get; set; }
        [DataMember, Display(Name = "Mahnungskopf")]
        public string MahnungKopf2 { get; set; }
        [DataMember, Display(Name = "Mahnungsfuß")]
        public string MahnungFuss2 { get; set; }
        [DataMember, Display(Name = "Mahnungskopf")]
        public string MahnungKopf3 { get; set; }
        [DataMember, Display(Name = "Mahnungsfuß")]
        public string MahnungFuss3 { get; set; }
    }

  
    
}
