/*
 * Defines a wage group with a number, a name, an optional start date and three status flags. It
 * also lists the instructors assigned to it and the per-service wage rates attached to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag
{
    public class Lohngruppe
    {
        [Key]
        [DataMember]
        [DatenUebersicht(index = 0)]
        public int LohngruppeID { get; set; }

        /// <summary>
        /// Required on a non-nullable int never fails, because the value is always present; a value
        /// of 0 passes.
        /// </summary>
        [DatenUebersicht(index = 1)]
        [Display(Name = "Nr.")]
        [DataMember]
        [Required]
        public int LohngruppeNr { get; set; }

        [DataMember]
        [DatenUebersicht(index = 2)]
        [Display(Name = "Lohngruppe Name")]
        public string LohngruppeName { get; set; }

        /// <summary>
        /// Nullable, so a group may have no start date.
        /// </summary>
        [Display(Name = "Gültig Ab")]
        [DataMember]
        [DatenUebersicht(index = 3)]
        public DateTime? GueltigAb { get; set; }

        [DataMember]
        public Boolean Geloescht { get; set; }

        [DataMember]
        [DatenUebersicht(index = 4)]
        public Boolean Inaktiv { get; set; }

        [DataMember]
        public Boolean Unfertig { get; set; }

        public virtual List<Fahrlehrer> Fahrlehrer { get; set; }

        public virtual List<LohnLeistung> LohnLeistungen { get; set; }
    }
}
