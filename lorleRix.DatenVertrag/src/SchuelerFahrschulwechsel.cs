/*
 * Holds what a student brings from a previous driving school: lesson amounts already taken for one
 * licence class, whether the theory and practical exams are done, and the former school's address
 * and contacts. The record hangs off a Schueler through SchuelerID. Each ForeignKey attribute
 * pairs an ID with its navigation object, and IgnoreDataMember keeps those objects out of
 * serialized output so only the IDs travel.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag
{
    public class SchuelerFahrschulwechsel
    {
        [Display(Name = "Fahrschulwechsel"), Key]
        [DataMember]
        public int FahrschulwechselID { get; set; }

        [IgnoreDataMember]
        public virtual Schueler Schueler { get; set; }
        /// <summary>
        /// This is int rather than int?, so every record must name a student, while KlasseID below
        /// is nullable and may stay empty.
        /// </summary>
        [DataMember, ForeignKey("Schueler")]
        public virtual int SchuelerID { get; set; }
        [IgnoreDataMember]
        public virtual Fuehrerscheinklasse Klasse { get; set; }
        [DataMember, ForeignKey("Klasse")]
        [Display(Name = "Klasse")]
        public virtual int? KlasseID { get; set; }

        /// <summary>
        /// These are float, so partial amounts such as 1.5 can be recorded.
        /// </summary>
        [DataMember]
        public float Grundunterricht { get; set; }
        [DataMember]
        public float Erweiterungsunterricht { get; set; }
        [DataMember]
        public float Fahrstunden { get; set; }
        [DataMember, Display(Name = "Überlandfahrt")]
        public float Ueberlandfahrt { get; set; }
        [DataMember]
        public float Autobahnfahrt { get; set; }
        [DataMember]
        public float Nachtfahrt { get; set; }
        [DataMember, Display(Name = "Theorieprüfung")]
        public bool Theoriepruefung { get; set; }
        [DataMember, Display(Name = "Prüfungsfahrt")]
        public bool Pruefungsfahrt { get; set; }


        public string HKFahrschule { get; set; }
        public string HKStrasse { get; set; }
        public string HKPlz { get; set; }
        public string HKOrt { get; set; }
        public virtual List<Kontakt> HKKontakt { get; set; }
    }
}
