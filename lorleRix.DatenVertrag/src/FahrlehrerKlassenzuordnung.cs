/*
 * Join record pairing one Fahrlehrer with one Fuehrerscheinklasse; Fahrlehrer.Klassenzuordnungen
 * reaches these rows from the instructor side.
 */
namespace lorleRix.DatenVertrag
{
    using System;
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.ComponentModel.DataAnnotations;

    public class FahrlehrerKlassenzuordnung
    {
        [Key, DataMember]
        public Int32 FahrlehrerKlassenzuordnungID { get; set; }

        /// <summary>
        /// Referenz auf Fahrlehrer
        /// </summary>
        [IgnoreDataMember]
        public virtual lorleRix.DatenVertrag.Fahrlehrer Fahrlehrer { get; set; }

        /// <summary>
        /// FahrlehrerID and KlasseID are plain Int32 rather than nullable, so every row must name
        /// both an instructor and a class, and an unset id reads as 0.
        /// </summary>
        [Display(Name="Fahrlehrer"),DataMember, ForeignKey("Fahrlehrer")]
        public virtual Int32 FahrlehrerID { get; set; }

        /// <summary>
        /// Referenz auf Klasse
        /// </summary>
        [IgnoreDataMember]
        public virtual lorleRix.DatenVertrag.Fuehrerscheinklasse Klasse { get; set; }

        [Display(Name = "Klasse"),DataMember, ForeignKey("Klasse")]
        public virtual Int32 KlasseID { get; set; }
    }
}
