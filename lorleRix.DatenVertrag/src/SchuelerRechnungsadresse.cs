/*
 * Holds a billing address and bank details for a student. The non-nullable SchuelerID ties every
 * address to one student, and the student object itself is left out of serialization while its ID
 * is kept. The RA-prefixed fields carry the address and appear on forms under plain labels through
 * Display.
 */
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorleRix.DatenVertrag
{
    public class SchuelerRechnungsadresse
    {
        [DataMember, Key]
        public int RechnungsAdresseID { get; set; }
        [IgnoreDataMember]
        public virtual Schueler Schueler { get; set; }
        [DataMember, ForeignKey("Schueler")]
        public virtual int SchuelerID { get; set; }
        [DataMember]
        public bool Standard { get; set; }
       
        [DataMember, Display(Name = "Name")]
        public string RAName { get; set; }
        [DataMember, Display(Name = "Vorname")]
        public string RAVorname { get; set; }
        [DataMember, Display(Name = "Anrede")]
        public string RAAnrede { get; set; }
        [DataMember, Display(Name = "Straße")]
        public string RAStrasse { get; set; }
        [DataMember, Display(Name = "PLZ")]
        public string RAPlz { get; set; }
        [DataMember, Display(Name = "Ort")]
        public string RAOrt { get; set; }
     
     
        [DataMember]
        public bool Bankabbuchung { get; set; }
        [DataMember]
        public string Bankname { get; set; }
        /// <summary>
        /// The label BIC / BLZ means this one string holds either format, and because it is a
        /// string it keeps leading zeros.
        /// </summary>
        [DataMember, Display(Name = "BIC / BLZ")]
        public string Blz { get; set; }
        /// <summary>
        /// This field also takes either an IBAN or an account number, as its label shows.
        /// </summary>
        [DataMember, Display(Name = "IBAN / Konto-Nr.")]
        public string KontoNr { get; set; }
        [DataMember]
        public string Kontoinhaber { get; set; }
        /// <summary>
        /// This flag is stored apart from Bankabbuchung, and nothing in this class makes one depend
        /// on the other.
        /// </summary>
        [DataMember, Display(Name = "Einzugsermächtigung")]
        public bool Einzugsermaechtigung { get; set; }
    }
}
