using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag.braneliaDB
{
    /// <summary>
    /// Message shown to the users of a school. The table lives in the school's own database
    /// (FahrschulContext), although the class sits in this namespace.
    /// </summary>
    public class Meldung
    {
        [DataMember]
        [Key]
        public int MeldungID { get; set; }

        [DataMember]
        public string Kategorie { get; set; }

        [DataMember]
        public string MeldungTyp { get; set; }

        [DataMember]
        [Required]
        public string Text { get; set; }

        [DataMember]
        public DateTime AngelegtAm { get; set; }

        [DataMember]
        public DateTime ErstellungsDatum { get; set; }
    }
}
