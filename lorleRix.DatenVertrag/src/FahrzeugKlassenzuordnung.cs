/*
 * Join row linking one Fahrzeug to one Fuehrerscheinklasse, keyed by both IDs together.
 */
namespace lorleRix.DatenVertrag
{
    public class FahrzeugKlassenzuordnung
    {
        [System.Runtime.Serialization.IgnoreDataMember]
        public virtual Fahrzeug Fahrzeug { get; set; }
        /// <summary>
        /// Column Order 0 and 1 fixes the order of the two parts of the composite key, which Entity
        /// Framework needs when a key spans several properties.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Fahrzeug")]
        [System.ComponentModel.DataAnnotations.Schema.Column(Order = 0)]
        [System.ComponentModel.DataAnnotations.Key]
        [System.Runtime.Serialization.DataMember]
        public virtual int? FahrzeugID { get; set; }
        [System.Runtime.Serialization.IgnoreDataMember]
        public virtual Fuehrerscheinklasse Klasse { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Klasse")]
        [System.ComponentModel.DataAnnotations.Schema.Column(Order = 1)]
        [System.ComponentModel.DataAnnotations.Key]
        [System.Runtime.Serialization.DataMember]
        public virtual int? KlasseID { get; set; }
    }
}
