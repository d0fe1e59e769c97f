/*
 * Stores one recipient of a text-processing document: name, address, two phone numbers with
 * remarks, the address kind and the shipping address. Each recipient belongs to one
 * TextverarbeitungDokument through the non-nullable DokumentID. It may also point to a student or
 * an instructor through nullable IDs. The DatenUebersicht indexes rank four members as 0
 * AdressatID, 1 Anzeigename, 2 Versandadresse and 3 Adressart, which is not their declaration
 * order.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag
{
    public class TextverarbeitungAdressat
    {
        [DatenUebersicht(index=0)]
        [DataMember, Key]
        public int AdressatID { get; set; }

        [DatenUebersicht(index = 1)]
        [DataMember]
        public string Anzeigename { get; set; }
        [DataMember]
        public string Firma { get; set; }
        [DataMember]
        public string Anrede { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Vorname { get; set; }
        [DataMember]
        public string Straße { get; set; }
        [DataMember]
        public string Plz { get; set; }
        [DataMember]
        public string Ort { get; set; }
        [DataMember]
        public string Telefon1 { get; set; }
        [DataMember]
        public string Bemerkung1 { get; set; }
        [DataMember]
        public string Telefon2 { get; set; }
        [DataMember]
        public string Bemerkung2 { get; set; }

        [DataMember]
        public bool Geloescht { get; set; }

        [DatenUebersicht(index = 3)]
        [DataMember]
        public Adressart Adressart { get; set; }
        /// <summary>
        /// Required means a recipient without a shipping address fails validation.
        /// </summary>
        [DatenUebersicht(index = 2)]
        [DataMember,Required]
        public string Versandadresse { get; set; }

        /// <summary>
        /// Only the ID is serialized, because the document object is excluded here.
        /// </summary>
        [IgnoreDataMember]
        public virtual TextverarbeitungDokument Dokument { get; set; }
        [DataMember, ForeignKey("Dokument")]
        public virtual int DokumentID { get; set; }
        [IgnoreDataMember]
        public virtual Schueler Schueler { get; set; }
        [DataMember, ForeignKey("Schueler")]
        public virtual int? SchuelerID { get; set; }
        [IgnoreDataMember]
        public virtual Fahrlehrer Fahrlehrer { get; set; }
        [DataMember, ForeignKey("Fahrlehrer")]
        public virtual int? FahrlehrerID { get; set; }
    }
}
