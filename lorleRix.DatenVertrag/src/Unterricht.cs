using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Theory lesson held by an instructor, with its attendance list and the pay entry in
    /// LeistungListe. Deletion is a soft delete through Geloescht.
    /// </summary>
    public class Unterricht
    {
        [DataMember]
        [Key]
        public int UnterrichtID { get; set; }

        [DataMember]
        public DateTime Datum { get; set; }

        [DataMember]
        public TimeSpan Anfangszeit { get; set; }

        /// <summary>
        /// Length of the lesson in minutes.
        /// </summary>
        [DataMember]
        public int Dauer { get; set; }

        [DataMember]
        public Unterrichtstyp Unterrichtstyp { get; set; }

        [IgnoreDataMember]
        public virtual Filiale Filiale { get; set; }

        [DataMember]
        [ForeignKey("Filiale")]
        public virtual int? FilialeID { get; set; }

        /// <summary>
        /// Bound to Fahrlehrer.Unterrichte. Because a second navigation (Hospitation) also points
        /// to Fahrlehrer, EF does not take FahrlehrerID as its key; the relationship is stored in
        /// the column Fahrlehrer_FahrlehrerID, as the UnterrichtHospitation migration creates it.
        /// </summary>
        [IgnoreDataMember]
        [Required]
        [InverseProperty("Unterrichte")]
        public virtual Fahrlehrer Fahrlehrer { get; set; }

        /// <summary>
        /// Instructor of the lesson. Since the UnterrichtHospitation migration this column has no
        /// foreign key of its own.
        /// </summary>
        [DataMember]
        public virtual int? FahrlehrerID { get; set; }

        /// <summary>
        /// Instructor who sits in on the lesson, if any.
        /// </summary>
        [IgnoreDataMember]
        [ForeignKey("HospitationID")]
        public virtual Fahrlehrer Hospitation { get; set; }

        [DataMember]
        public virtual int? HospitationID { get; set; }

        [IgnoreDataMember]
        public virtual Seminar Seminar { get; set; }

        [DataMember]
        [ForeignKey("Seminar")]
        public virtual int? SeminarID { get; set; }

        [IgnoreDataMember]
        public virtual Fuehrerscheinklasse Klasse { get; set; }

        [DataMember]
        [ForeignKey("Klasse")]
        public virtual int? KlasseID { get; set; }

        [IgnoreDataMember]
        public virtual Thema Thema { get; set; }

        [DataMember]
        [ForeignKey("Thema")]
        public virtual int? ThemaID { get; set; }

        /// <summary>
        /// Pay entry of the instructor for this lesson.
        /// </summary>
        [IgnoreDataMember]
        public virtual LeistungListe LeistungListe { get; set; }

        [DataMember]
        [ForeignKey("LeistungListe")]
        public virtual int? LeistungListeID { get; set; }

        [DataMember]
        public bool IstEUThema { get; set; }

        [DataMember]
        public bool Geloescht { get; set; }

        /// <summary>
        /// Gibt an, ob das Objekt geändert wurde oder nicht
        /// </summary>
        [DataMember]
        public bool Dirty { get; set; }

        [DataMember]
        public virtual List<Anwesenheit> Anwesenheitsliste { get; set; }

        /// <summary>
        /// IDs of the students present. Not stored; when it is not null, saving rebuilds
        /// Anwesenheitsliste from it.
        /// </summary>
        [NotMapped]
        [DataMember]
        public List<int> AnwesendeSchuelerIDs { get; set; }

        /// <summary>
        /// Number of students present, filled from AnwesendeSchuelerIDs when a lesson is loaded.
        /// </summary>
        [NotMapped]
        [DataMember]
        public int AnzahlAnwesendeSchueler { get; set; }
    }
}
