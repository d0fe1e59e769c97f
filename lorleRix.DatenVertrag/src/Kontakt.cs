/*
 * Stores one Kontakt entry, made of a Kontaktart, a value of up to 250 characters and a remark. It
 * attaches to an owner through five nullable foreign keys: Schueler, Filiale, Fahrlehrer,
 * Fahrpruefer or SchuelerFahrschulwechsel. Nothing in the class requires exactly one of these to
 * be set, so a row may have none or several.
 */
namespace lorleRix.DatenVertrag
{
    public class Kontakt
    {
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Key]
        public int KontaktID { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        [System.Runtime.Serialization.DataMember]
        public Kontaktart KontaktArt { get; set; }

        /// <summary>
        /// StringLength(250) caps validation at 250 characters and gives Entity Framework the
        /// column's maximum length. Null passes, since no Required is set.
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(250)]
        [System.Runtime.Serialization.DataMember]
        public string KontaktWert { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Bemerkung { get; set; }

        /// <summary>
        /// Each owner reference is ignored in serialization while its ID is kept, so a serialized
        /// Kontakt names its owner only by ID.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public virtual Schueler Schueler { get; set; }

        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Schueler")]
        public virtual int? SchuelerID { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        public virtual Filiale Filiale { get; set; }

        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Filiale")]
        [System.Runtime.Serialization.DataMember]
        public virtual int? FilialID { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        public virtual Fahrlehrer Fahrlehrer { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Fahrlehrer")]
        [System.Runtime.Serialization.DataMember]
        public virtual int? FahrlehrerID { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        public virtual Fahrpruefer Fahrpruefer { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Fahrpruefer")]
        [System.Runtime.Serialization.DataMember]
        public virtual int? FahrprueferID { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        public virtual SchuelerFahrschulwechsel Fahrschulwechsel { get; set; }

        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Fahrschulwechsel")]
        [System.Runtime.Serialization.DataMember]
        public virtual int? FahrschulwechselID { get; set; }
    }
}
