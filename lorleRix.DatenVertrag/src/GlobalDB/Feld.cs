using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag.GlobalDB
{
    /// <summary>
    /// Field placed on a form page. FeldTyp names the data printed into it.
    /// </summary>
    public class Feld
    {
        [DataMember]
        [Key]
        public int FeldID { get; set; }

        /// <summary>
        /// Name of a FeldTyp member, stored as text.
        /// </summary>
        [DataMember]
        public string FeldTyp { get; set; }

        [DataMember]
        public double PosX { get; set; }

        [DataMember]
        public double PosY { get; set; }

        /// <summary>
        /// Text printed into the field. It is filled for each student when the form is printed and
        /// is not stored.
        /// </summary>
        [NotMapped]
        [DataMember]
        public string Text { get; set; }

        [DataMember]
        [Required]
        public string FeldName { get; set; }

        [DataMember]
        public double KoordinatenX { get; set; }

        [DataMember]
        public double KoordinatenY { get; set; }

        [DataMember]
        public int Pflichtfeld { get; set; }

        /// <summary>
        /// Page number as stored in the column Seite; the page row itself is SeiteID.
        /// </summary>
        [DataMember]
        public int Seite { get; set; }

        [DataMember]
        public int Feldart { get; set; }

        /// <summary>
        /// Page the field belongs to; bound to Seite.Felder.
        /// </summary>
        [DataMember]
        public int SeiteID { get; set; }
    }
}
