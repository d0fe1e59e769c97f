/*
 * Represents one calendar entry: a date with optional start and end times, optionally linked to a
 * driving instructor, student, licence class, service, vehicle, seminar, branch and topic. Each
 * link is a nullable ID paired with a navigation object. IgnoreDataMember keeps that object out of
 * serialized output, so callers work with the IDs, and a null ID leaves the link empty. Two
 * members, Farbe and Terminart, have no column at all.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace lorleRix.DatenVertrag
{
    public class Terminplaner
    {
        [DataMember, Key]
        public int TerminID { get; set; }
        [DataMember, Display(Name = "Datum")]
        public DateTime Datum { get; set; }
        /// <summary>
        /// These are nullable TimeSpan values, so an entry may carry only a date, and ZeitVon and
        /// ZeitBis can each be set on its own.
        /// </summary>
        [DataMember, Display(Name = "Von")]
        public TimeSpan? ZeitVon { get; set; }
        [DataMember, Display(Name = "Bis")]
        public TimeSpan? ZeitBis { get; set; }
        [IgnoreDataMember]
        public virtual Fahrlehrer Fahrlehrer { get; set; }
        [DataMember, ForeignKey("Fahrlehrer"),Display(Name = "Fahrlehrer")]
        public virtual int? FahrlehrerID { get; set; }
        [IgnoreDataMember]
        public virtual Schueler Schueler { get; set; }
        [DataMember, ForeignKey("Schueler"),Display(Name = "Schüler")]
        public virtual int? SchuelerID { get; set; }
        [IgnoreDataMember]
        public virtual Fuehrerscheinklasse Klasse { get; set; }
        [DataMember, ForeignKey("Klasse")]
        [Display(Name = "Klasse")]
        public virtual int? KlasseID { get; set; }

        [IgnoreDataMember]
        public virtual Leistung Leistung { get; set; }
        [DataMember, ForeignKey("Leistung")]
        [Display(Name = "Leistung")]
        public virtual int? LeistungID { get; set; }

        [IgnoreDataMember]
        public virtual Fahrzeug Fahrzeug { get; set; }
        [DataMember, ForeignKey("Fahrzeug"), Display(Name = "Fahrzeug")]
        public virtual int? FahrzeugID { get; set; }

        /// <summary>
        /// Here the ForeignKey attribute sits on the navigation property and names the ID, the
        /// reverse of the links above. Both forms pair the same two members, so the mapping comes
        /// out the same.
        /// </summary>
        [IgnoreDataMember, ForeignKey("SeminarID")]
        public virtual Seminar Seminar { get; set; }
        [DataMember, Display(Name = "Seminar")]
        public virtual int? SeminarID { get; set; }

        [IgnoreDataMember, ForeignKey("FilialeID")]
        public virtual Filiale Filiale { get; set; }
        [DataMember, Display(Name = "Filiale")]
        public virtual int? FilialeID { get; set; }

        [IgnoreDataMember, ForeignKey("ThemaID")]
        public virtual Thema Thema { get; set; }
        [DataMember, Display(Name = "Thema")]
        public virtual int? ThemaID { get; set; }

        /// <summary>
        /// Required makes validation reject a null or empty title.
        /// </summary>
        [DataMember, Required,Display(Name="Titel")]
        public string TerminTitel { get; set; }
        [DataMember, Display(Name="Details")]
        public string TerminDetails { get; set; }
        [DataMember, Display(Name="Fahrstunde")]
        public bool Ist_Fahrstunde { get; set; }
        [DataMember, Display(Name = "Erledigt")]
        public bool TerminErledigt { get; set; }

        [DataMember]
        public bool Abgleichen { get; set; }
        [DataMember]
        public bool Geloescht { get; set; }
        [DataMember]
        public bool Dirty { get; set; }
        [DataMember,NotMapped]
        public string Farbe { get; set; }

        /// <summary>
        /// Kind of the entry in the day view (appointment, seminar or recorded service); like
        /// Farbe it is set when the day is listed and never stored.
        /// </summary>
        [DataMember, NotMapped]
        public Enums.Terminart Terminart { get; set; }

        /// <summary>
        /// This list holds the LeistungListe rows tied to this entry and, unlike the ID-based
        /// links, carries no attributes.
        /// </summary>
        public virtual List<LeistungListe> Leistungen { get; set; }
    }
}
