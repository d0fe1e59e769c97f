using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Encrypted signature of a student, referenced by Anwesenheit and LeistungListe. Hashwert is
    /// the hash of the plain signature and lets it be verified after decryption.
    /// </summary>
    public class Unterschrift
    {
        [DataMember]
        [Key]
        public int UnterschriftID { get; set; }

        /// <summary>
        /// The signature, encrypted; the first 16 bytes are the initialisation vector.
        /// </summary>
        [DataMember]
        public byte[] UnterschriftObjekt { get; set; }

        [DataMember]
        public byte[] Hashwert { get; set; }
    }
}
