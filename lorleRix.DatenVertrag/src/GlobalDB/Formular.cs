using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag.GlobalDB
{
    /// <summary>
    /// Printable form shared by all schools (GlobalDB). Its pages hold the fields that are
    /// filled with a student's data when the form is printed.
    /// </summary>
    public class Formular
    {
        [DataMember]
        [Key]
        public int FormularID { get; set; }

        [DataMember]
        public int FormularNr { get; set; }

        [DataMember]
        public string FormularName { get; set; }

        /// <summary>
        /// Group the form is listed under, e.g. "Strassenverkehrsamt".
        /// </summary>
        [DataMember]
        public string Kategorie { get; set; }

        [DataMember]
        public string Bemerkung { get; set; }

        /// <summary>
        /// Only active forms are offered for printing.
        /// </summary>
        [DataMember]
        public bool Aktiv { get; set; }

        [DataMember]
        public int Versionsnummer { get; set; }

        [DataMember]
        public int FremdeInstanzId { get; set; }

        [DataMember]
        [Required]
        public string Bezeichnung { get; set; }

        [DataMember]
        [Required]
        public string Status { get; set; }

        [DataMember]
        [Required]
        public string UniqueKeyAuslesung { get; set; }

        [DataMember]
        public bool KannAbfragePfadeDynamischAnpassen { get; set; }

        [DataMember]
        public virtual List<Seite> Seiten { get; set; }
    }
}
