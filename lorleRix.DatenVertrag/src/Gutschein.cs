/*
 * Records a Gutschein with its number, date, recipient and issuer text, amount and flags. It has
 * optional links to a Schueler, an MwSt rate and two Buchung entries. Each link pairs a navigation
 * reference that is ignored in serialization with a serialized nullable ID, so serialized data
 * carries only the IDs. Both Buchung references point to the same type. Their separate ForeignKey
 * attributes keep the payment booking and the redemption booking apart as two relations.
 */
namespace lorleRix.DatenVertrag
{
    public class Gutschein
    {
        [System.ComponentModel.DataAnnotations.Key]
        [DatenUebersicht(index = 0)]
        [System.Runtime.Serialization.DataMember]
        public int GutscheinID { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Nummer")]
        [DatenUebersicht(index = 1)]
        [System.Runtime.Serialization.DataMember]
        public int GutscheinNr { get; set; }
        /// <summary>
        /// Here ForeignKey sits on the navigation and names SchuelerID. The other links in this
        /// class place it on the ID instead, and both forms describe the same kind of relation.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("SchuelerID")]
        [System.Runtime.Serialization.IgnoreDataMember]
        public virtual Schueler Schueler { get; set; }
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Schüler")]
        public virtual int? SchuelerID { get; set; }
        /// <summary>
        /// Not nullable, so an unset value is DateTime.MinValue rather than null.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [DatenUebersicht(index = 2)]
        public System.DateTime Datum { get; set; }
        [DatenUebersicht(index = 3)]
        [System.ComponentModel.DataAnnotations.Display(Name = "Gutscheinempfänger")]
        [System.Runtime.Serialization.DataMember]
        public string Fuer { get; set; }
        [System.Runtime.Serialization.DataMember]
        [DatenUebersicht(index = 4)]
        public string Von { get; set; }
        /// <summary>
        /// Uses decimal, so amounts are held as exact decimal values without binary floating-point
        /// rounding.
        /// </summary>
        [DatenUebersicht(index = 5)]
        [System.Runtime.Serialization.DataMember]
        public decimal Betrag { get; set; }
        [System.Runtime.Serialization.IgnoreDataMember]
        public virtual MwSt MwStSatz { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "MwSt")]
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("MwStSatz")]
        public virtual int? MwStSatzID { get; set; }
        [System.Runtime.Serialization.IgnoreDataMember]
        public virtual Buchung BuchungZahlung { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("BuchungZahlung")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Buchung der Zahlung")]
        [System.Runtime.Serialization.DataMember]
        public virtual int? BuchungZahlungID { get; set; }
        [System.Runtime.Serialization.IgnoreDataMember]
        public virtual Buchung BuchungEinloesung { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("BuchungEinloesung")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Buchung der Einlösung")]
        [System.Runtime.Serialization.DataMember]
        public virtual int? BuchungEinloesungID { get; set; }
        /// <summary>
        /// A stored flag of its own; this class does not derive it from BuchungEinloesungID.
        /// </summary>
        [DatenUebersicht(index = 6)]
        [System.ComponentModel.DataAnnotations.Display(Name = "Eingelöst")]
        [System.Runtime.Serialization.DataMember]
        public bool Eingeloest { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Gelöscht")]
        [System.Runtime.Serialization.DataMember]
        public bool Geloescht { get; set; }

    }
}
