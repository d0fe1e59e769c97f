/*
 * Defines an exercise topic with a level and a description. It links to diagram cards and, through
 * UebungsthemaKlassenzuordnung, to licence classes, with one row per topic and class pair. It uses
 * the same join layout as Thema.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag
{
    public class Uebungsthema
    {
        [Key, DataMember]
        public int UebungsthemaID { get; set; }
        [DataMember]
        public Leistungsstufe Leistungsstufe { get; set; }
        [DataMember]
        public string Bezeichnung { get; set; }
      
        public virtual List<Diagrammkarte> Diagrammkarten { get; set; }
        public virtual List<UebungsthemaKlassenzuordnung> UebungsthemaKlassenzuordnungen { get; set; }
        /// <summary>
        /// This is an unmapped list of class IDs with a form label. Its content stays independent
        /// of UebungsthemaKlassenzuordnungen unless a caller copies between them.
        /// </summary>
        [NotMapped]
        [Display(Name="Klassenzuordnung")]
        public List<int> KlassenzuordnungenIDs { get; set; }
        [Display(Name = "Gelöscht"), DataMember]
        public bool Geloescht { get; set; }

    }
    public class UebungsthemaKlassenzuordnung
    {
        [DataMember, Key]
        public int UebungsthemaKlassenzuordnungID { get; set; }
        /// <summary>
        /// IgnoreDataMember on this back-reference limits a serialized join row to its two IDs.
        /// </summary>
        [ForeignKey("UebungsthemaID"), IgnoreDataMember]
        public virtual Uebungsthema Uebungsthema { get; set; }
        [DataMember]
        public virtual int UebungsthemaID { get; set; }
        [ForeignKey("KlasseID"), IgnoreDataMember]
        public virtual Fuehrerscheinklasse Klasse { get; set; }
        [DataMember]
        public virtual int KlasseID { get; set; }
    }
}
