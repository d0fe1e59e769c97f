/*
 * Describes one seminar at a branch: its seminar type, training type, leader, optional start and
 * end dates and a Handbuch text. It also lists the participating students and the seminar's
 * appointments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag
{
    public class Seminar
    {
        [Key]
        [DataMember]
        public int SeminarID { get; set; }

        [DataMember]
        public Seminarart Seminarart { get; set; }

        [DataMember]
        public Ausbildungsart Ausbildungsart { get; set; }

        [IgnoreDataMember]
        public virtual Filiale Filiale { get; set; }

        [DataMember]
        [Display(Name="Filiale")]
        [ForeignKey("Filiale")]
        public virtual int? FilialeID { get; set; }

        /// <summary>
        /// The attribute names SeminarleiterID as the key. This links the Fahrlehrer reference
        /// through a property that is not named after the Fahrlehrer type.
        /// </summary>
        [IgnoreDataMember]
        [ForeignKey("SeminarleiterID")]
        public virtual Fahrlehrer Seminarleiter { get; set; }
        
        [DataMember]
        [Display(Name="Seminarleiter")]
        public virtual int? SeminarleiterID { get; set; }

        /// <summary>
        /// Both dates are optional, and nothing here checks that Kursende comes after Kursbeginn.
        /// </summary>
        [DataMember]
        public DateTime? Kursbeginn { get; set; }

        [DataMember]
        public DateTime? Kursende { get; set; }

        [DataMember]
        public String Handbuch { get; set; }

        [DataMember]
        public Boolean Geloescht { get; set; }

        public virtual List<Schueler> Teilnehmer { get; set; }

        public virtual List<Terminplaner> Termine { get; set; }
    }
}
