/*
 * Holds a Filiale's number, name, address, prefix and state flags for Entity Framework storage and
 * serialization. It links the Filiale to one optional Preisliste and to Kontakt, Unterricht,
 * Schueler, Seminar and Terminplaner collections. Of these collections only Kontakte is marked
 * DataMember, so contacts are the one related list set to travel with a serialized Filiale. The
 * Preisliste reference is ignored in serialization and only its ID is sent.
 */
namespace lorleRix.DatenVertrag
{
    public class Filiale
    {

        /// <summary>
        /// DatenUebersicht indexes 0 to 5 go to FilialID, FilialNr, FilialName, Strasse, Plz and
        /// Ort.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Key]
        [System.Runtime.Serialization.DataMember]
        [DatenUebersicht(index = 0)]
        public int FilialID { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Filiale-Nr.")]
        [System.ComponentModel.DataAnnotations.Required]
        [System.Runtime.Serialization.DataMember]
        [DatenUebersicht(index = 1)]
        public int FilialNr { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Präfix")]
        [System.Runtime.Serialization.DataMember]
        public string FilialRePraefix { get; set; }
        [DatenUebersicht(index = 2)]
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Name")]
        [System.ComponentModel.DataAnnotations.Required]
        public string FilialName { get; set; }

        [DatenUebersicht(index = 3)]
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Straße")]
        public string Strasse { get; set; }

        [System.Runtime.Serialization.DataMember]
        [DatenUebersicht(index = 4)]
        public string Plz { get; set; }

        [System.Runtime.Serialization.DataMember]
        [DatenUebersicht(index = 5)]
        public string Ort { get; set; }

        [System.Runtime.Serialization.DataMember]
        public virtual System.Collections.Generic.List<Kontakt> Kontakte { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Bemerkung { get; set; }

        /// <summary>
        /// Ignored in serialization; the relation is carried by PreislisteID, whose ForeignKey
        /// names this navigation. Because that ID is nullable, a Filiale may have no Preisliste.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public virtual Preisliste Preisliste { get; set; }

        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Preisliste")]
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Preisliste")]
        public virtual int? PreislisteID { get; set; }

        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Kürzel")]
        public string FilialNameKurz { get; set; }

        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Gelöscht")]
        public bool Geloescht { get; set; }

        /// <summary>
        /// The property below is spelled inaktiv in lower case, unlike Inaktiv on the other types,
        /// and code referring to it must use that exact name.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Inaktiv")]

        public bool inaktiv { get; set; }

        /// <summary>
        /// These collections have no attributes and are paired with their types by Entity Framework
        /// convention.
        /// </summary>
        public virtual System.Collections.Generic.List<Unterricht> Unterrichte { get; set; }
        public virtual System.Collections.Generic.List<Schueler> Schueler { get; set; }
        public virtual System.Collections.Generic.List<Seminar> Seminare { get; set; }
        public virtual System.Collections.Generic.List<Terminplaner> Termine { get; set; }
    }
}
