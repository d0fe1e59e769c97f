/*
 * Describes a price list with its number, name, optional start date and status flags. It also
 * holds the collections linked to it: branches, students, and its PreisLeistung rows, which point
 * back to it through PreislisteID.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    public class Preisliste
    {
        [DataMember]
        [Key]
        public Int32 PreislisteID { get; set; }

        [DataMember]
        [Required]
        [Display(Name = "Nummer")]
        public Int32 PreislisteNr { get; set; }

        [DataMember]
        [Required]
        [Display(Name = "Name der Preisliste")]
        public String PreislisteName { get; set; }

        [DataMember]
        [Display(Name = "Gültig ab")]
        public DateTime? GueltigAb { get; set; }

        [DataMember]
        [Display(Name = "Gelöscht")]
        public Boolean Geloescht { get; set; }

        [DataMember]
        [Display(Name = "Inaktiv")]
        public Boolean Inaktiv { get; set; }

        [DataMember]
        public Boolean Unfertig { get; set; }

        /// <summary>
        /// Virtual so Entity Framework can lazy-load these collections through proxies; none of
        /// them carries a DataMember attribute.
        /// </summary>
        public virtual List<Filiale> Filialen { get; set; }

        public virtual List<PreisLeistung> ListePreisLeistung { get; set; }

        public virtual List<Schueler> Schueler { get; set; }
    }
}
