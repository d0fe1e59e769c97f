/*
 * Defines a topic with number, type and name. It is tied to licence classes through the join
 * entity ThemaKlassenzuordnung, with one row per topic and class pair. Calendar entries and
 * lessons refer back to a topic through Termine and Unterrichte.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag
{
    public class Thema
    {
      
        [Key, DataMember,DatenUebersicht(index=0)]
        public int ThemaID { get; set; }
        [Display(Name = "Nummer"), DataMember, Required, DatenUebersicht(index=1)]
        public int ThemaNr { get; set; }
        [Display(Name = "Typ"), DataMember, Required, DatenUebersicht(index=3)]
        public ThemaTyp ThemaTyp { get; set; }
        [Display(Name = "Name"), DataMember, Required, DatenUebersicht(index=2)]
        public string ThemaName { get; set; }
        
        /// <summary>
        /// These join rows are serialized with the topic. The join row's own Thema reference is
        /// ignored for serialization, which stops a topic from nesting itself again through its
        /// assignments.
        /// </summary>
        [DataMember]
        public virtual List<ThemaKlassenzuordnung> Klassenzuordnungen { get; set; }
   
        /// <summary>
        /// This field has no column, so any syncing between these IDs and Klassenzuordnungen
        /// happens outside this class.
        /// </summary>
        [NotMapped]
        public List<int> KlassenzuordnungenIDs { get; set; }

        [Display(Name = "Gelöscht"), DataMember]
        public bool Geloescht { get; set; }

        public virtual List<Terminplaner> Termine { get; set; }
        public virtual List<Unterricht> Unterrichte { get; set; }
    }

    /// <summary>
    /// Each row links one topic to one licence class, and both IDs are non-nullable, so neither
    /// side may be missing.
    /// </summary>
    public class ThemaKlassenzuordnung
    {
        [DataMember, Key]
        public int ThemaKlassenzuordnungID { get; set; }
        [ForeignKey("ThemaID"), IgnoreDataMember]
        public virtual Thema Thema { get; set; }
        [DataMember]
        public virtual int ThemaID { get; set; }

        [ForeignKey("KlasseID"), IgnoreDataMember]
        public virtual Fuehrerscheinklasse Klasse { get; set; }
        [DataMember]
        public virtual int KlasseID { get; set; }
    }
}
