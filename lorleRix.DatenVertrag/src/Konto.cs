/*
 * Describes a Konto for bookkeeping: number, name, Kontoart, an optional MwSt rate, bank details,
 * Datev settings and state flags. Buchung refers to a Konto in four roles. Each of the four
 * Buchung collections uses InverseProperty to bind to exactly one of them (HabenKonto, SollKonto,
 * UstKonto or VstKonto), so Entity Framework does not have to choose which reference each list
 * reverses. The Kategorie and Leistung lists are left to convention.
 */
namespace lorleRix.DatenVertrag
{
    public class Konto
    {
        [System.ComponentModel.DataAnnotations.Key]
        [System.Runtime.Serialization.DataMember]
        [DatenUebersicht(index = 0)]
        public int KontoID { get; set; }

        /// <summary>
        /// KontoNr here is an int, while Kontonummer further down is a separate string. The two are
        /// not linked in this class.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Nummer")]
        [System.Runtime.Serialization.DataMember]
        [DatenUebersicht(index = 1)]
        public int KontoNr { get; set; }


        [DatenUebersicht(index = 2)]
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Name")]
        public string KontoName { get; set; }
        /// <summary>
        /// Has a DatenUebersicht index yet is marked to be ignored in serialization, so it does not
        /// travel with a serialized Konto.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        [DatenUebersicht(index = 3)]
        public Kontoart Kontoart { get; set; }
        [System.Runtime.Serialization.IgnoreDataMember]
        public virtual MwSt MwSt { get; set; }
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("MwSt")]
        [System.ComponentModel.DataAnnotations.Display(Name = "MwSt")]
        public virtual int? MwStID { get; set; }

        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Kontoinhaber")]
        public string KontoInhaber { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string Kontonummer { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string Bankname { get; set; }
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "BLZ")]
        public string Bankleitzahl { get; set; }
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Datev BS")]
        public string DatevBS { get; set; }
        /// <summary>
        /// A plain stored flag; nothing in this class acts on it.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Datev Auto. Konto")]
        public bool DatevAutomatikkonto { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Gelöscht")]
        [System.Runtime.Serialization.DataMember]
        public bool Geloescht { get; set; }
        [DatenUebersicht(index = 4)]
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Inaktiv")]
        public bool Inaktiv { get; set; }
        [System.Runtime.Serialization.DataMember]
        public bool Ertragskonto { get; set; }
        /// <summary>
        /// Example: a Buchung whose HabenKonto is this Konto appears in HabenBuchungen. If the same
        /// Konto is also its SollKonto, that Buchung appears in SollBuchungen as well.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.InverseProperty("HabenKonto")]
        public virtual System.Collections.Generic.List<Buchung> HabenBuchungen { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.InverseProperty("SollKonto")]
        public virtual System.Collections.Generic.List<Buchung> SollBuchungen { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.InverseProperty("UstKonto")]
        public virtual System.Collections.Generic.List<Buchung> UstBuchungen { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.InverseProperty("VstKonto")]
        public virtual System.Collections.Generic.List<Buchung> VstBuchungen { get; set; }

        public virtual System.Collections.Generic.List<Kategorie> BuchungsKategorien { get; set; }

        public virtual System.Collections.Generic.List<Leistung> Leistungen { get; set; }
    }
}
