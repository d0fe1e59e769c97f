/*
 * Stores a letter-style document with name, kind, date, subject, body text, greeting, footer and a
 * page-numbering switch, and holds its recipients in Adressaten. The DatenUebersicht indexes are 0
 * DokumentID, 1 DokumentName, 2 Datum and 4 Briefart, and index 3 is not used in this class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag
{
    public class TextverarbeitungDokument
    {
        [DataMember, Key]
        [DatenUebersicht(index=0)]
        public int DokumentID { get; set; }

        [DataMember]
        [DatenUebersicht(index = 1)]
        public string DokumentName { get; set; }
        [DatenUebersicht(index = 4)]
        [DataMember]
        public Dokumentart Briefart { get; set; }
        [DataMember]
        [DatenUebersicht(index = 2)]
        public DateTime Datum { get; set; }
        [DataMember]
        public string Betreffzeile { get; set; }
        [DataMember]
        public string Text { get; set; }
        [DataMember, Display(Name = "Gruß")]
        public string Gruss { get; set; }
        [DataMember, Display(Name = "Fußzeile")]
        public string Fusszeile { get; set; }
        [DataMember]
        public bool Seitennummerierung { get; set; }
        
        /// <summary>
        /// This is the inverse side of TextverarbeitungAdressat.DokumentID, gathering every
        /// recipient that points at this document.
        /// </summary>
        public virtual List<TextverarbeitungAdressat> Adressaten { get; set; }
    }
}
