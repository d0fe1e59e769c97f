using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag.GlobalDB
{
    /// <summary>
    /// One page of a form: the template image and the fields placed on it. Deleting the form
    /// deletes its pages.
    /// </summary>
    public class Seite
    {
        [DataMember]
        [Key]
        public int SeiteID { get; set; }

        /// <summary>
        /// Position of the page within its form; pages print in this order.
        /// </summary>
        [DataMember]
        public int SeiteNr { get; set; }

        [DataMember]
        public int Seitenzahl { get; set; }

        /// <summary>
        /// Only active pages are printed.
        /// </summary>
        [DataMember]
        public bool Aktiv { get; set; }

        /// <summary>
        /// Template image of the page and its MIME type.
        /// </summary>
        [DataMember]
        public byte[] Vorlage { get; set; }

        [DataMember]
        public string ContentType { get; set; }

        /// <summary>
        /// Offset added to every field position of the page when it is printed.
        /// </summary>
        [DataMember]
        public double KorrekturX { get; set; }

        [DataMember]
        public double KorrekturY { get; set; }

        [DataMember]
        public bool AutomatischerDurchlaufErkennung { get; set; }

        [DataMember]
        public int MinOCRDurchlaufZeichen { get; set; }

        [DataMember]
        public int MaxOCRDurchlaufZeichen { get; set; }

        [DataMember]
        public byte[] DruckversionInhalt { get; set; }

        [DataMember]
        public string DruckversionPdf { get; set; }

        /// <summary>
        /// Form the page belongs to; bound to Formular.Seiten.
        /// </summary>
        [DataMember]
        public int FormularID { get; set; }

        [DataMember]
        public virtual List<Feld> Felder { get; set; }
    }
}
