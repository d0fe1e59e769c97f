/*
 * Assigns a Kategorie, named by KategorieName and an optional Vorgang, to a Soll Konto, a Haben
 * Konto, an MwSt rate and an MwSt Konto, all optional. Three references share the target type
 * Konto, so each one has its own ForeignKey to keep the relations apart. Only the IDs are marked
 * for serialization.
 */
namespace lorleRix.DatenVertrag
{
    public class Kategorie
    {

        [DatenUebersicht(index = 0)]
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Key]
        public int KategorieID { get; set; }
        /// <summary>
        /// DatenUebersicht indexes do not follow declaration order: KategorieName is 1 and Vorgang
        /// is 2. Indexes 3 to 5 sit on the MwSt, SollKonto and HabenKonto navigations, which are
        /// themselves ignored in serialization.
        /// </summary>
        [DatenUebersicht(index = 2)]
        [System.Runtime.Serialization.DataMember]
        public Vorgang? Vorgang { get; set; }
        [DatenUebersicht(index = 1)]
        [System.Runtime.Serialization.DataMember]
        public string KategorieName { get; set; }

        [DatenUebersicht(index = 4)]
        [System.Runtime.Serialization.IgnoreDataMember]
        public virtual Konto SollKonto { get; set; }
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("SollKonto")]
        public virtual int? SollKontoID { get; set; }

        [DatenUebersicht(index = 5)]
        [System.Runtime.Serialization.IgnoreDataMember]
        public virtual Konto HabenKonto { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("HabenKonto")]
        [System.Runtime.Serialization.DataMember]
        public virtual int? HabenKontoID { get; set; }
        [System.Runtime.Serialization.IgnoreDataMember]
        [DatenUebersicht(index = 3)]
        public virtual MwSt MwSt { get; set; }
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("MwSt")]
        public virtual int? MwStID { get; set; }
        [System.Runtime.Serialization.IgnoreDataMember]
        public virtual Konto MwStKonto { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("MwStKonto")]
        [System.Runtime.Serialization.DataMember]
        public virtual int? MwStKontoID { get; set; }
        [System.Runtime.Serialization.DataMember]
        public bool Geloescht { get; set; }

    }
}
