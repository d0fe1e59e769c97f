/*
 * Stores a sibling of a student with name, address, birth date and contact list. The sibling links
 * to at most one Schueler through the nullable SchuelerID, so a row can exist with no student
 * attached.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorleRix.DatenVertrag
{
    public class SchuelerGeschwister
    {
        [DataMember, Key]
        public int GeschwisterID { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Vorname { get; set; }
        [DataMember]
        public string Anrede { get; set; }
        [DataMember]
        public string Strasse { get; set; }
        [DataMember]
        public string Plz { get; set; }
        [DataMember]
        public string Wohnort { get; set; }


        public virtual List<Kontakt> Kontakte { get; set; }
        /// <summary>
        /// This is not nullable, so a date that was never set holds DateTime.MinValue rather than
        /// staying empty.
        /// </summary>
        [DataMember]
        public DateTime Geburtsdatum { get; set; }
        [IgnoreDataMember]
        public Schueler Schueler { get; set; }
        [DataMember, ForeignKey("Schueler")]
        public virtual int? SchuelerID { get; set; }
      
    }
}
