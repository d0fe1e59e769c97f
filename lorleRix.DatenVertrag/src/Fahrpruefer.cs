/*
 * Holds a driving examiner with name, remark and a deletion flag, and lists the LeistungListe
 * entries linked to the examiner.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    public class Fahrpruefer
    {
        [DatenUebersicht(index = 0)]
        [Key, DataMember]
        public Int32 FahrprueferID { get; set; }

        [DatenUebersicht(index = 2)]
        [Required, DataMember]
        public String Name { get; set; }

        /// <summary>
        /// Here Vorname has index 1 and Name has index 2, the reverse of the order in Fahrlehrer.
        /// </summary>
        [Required, DataMember,DatenUebersicht(index=1)]
        public String Vorname { get; set; }

        [DataMember]
        [DatenUebersicht(index = 3)]
        public String Bemerkung { get; set; }

        [Display(Name = "Gelöscht"), DataMember]
        public Boolean Geloescht { get; set; }

        public virtual List<LeistungListe> Leistungen { get; set; }

    }
}
