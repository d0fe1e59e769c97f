using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Free setting stored as key and value, for settings that Anpassen has no column for.
    /// </summary>
    public class UserObjekt
    {
        [DataMember]
        [Key]
        public int UserObjektID { get; set; }

        [DataMember]
        public string Schluessel { get; set; }

        [DataMember]
        public string Wert { get; set; }

        [DataMember]
        public string Beschreibung { get; set; }
    }
}
