/*
 * Describes a Fuehrerscheinklasse with stored flags such as Aktuell, Standard, EU class and old
 * class, plus an optional exam duration, and links it to many dependent record types. A class can
 * be made up of other classes. MehrfachklassenGrundklassen and Mehrfachklassenzuordnungen are
 * collections of this same type that name each other as inverse, forming a many-to-many relation
 * of the class with itself. Ist_Mehrfachklasse is computed from the first of these lists rather
 * than stored.
 */
namespace lorleRix.DatenVertrag
{
    public class Fuehrerscheinklasse
    {
        [System.ComponentModel.DataAnnotations.Key]
        [System.Runtime.Serialization.DataMember]
        [DatenUebersicht(index = 0)]
        public int KlasseID { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [DatenUebersicht(index = 1)]
        [System.ComponentModel.DataAnnotations.Display(Name = "Bezeichnung")]
        public string KlassenBezeichnung { get; set; }

        [System.Runtime.Serialization.DataMember]
        [DatenUebersicht(index = 2)]
        public bool Aktuell { get; set; }

        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Gelöscht")]
        public bool Geloescht { get; set; }

        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "EU Klasse")]
        public bool Ist_EU_Klasse { get; set; }

        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Alte Klasse")]
        public bool Ist_Alt_Klasse { get; set; }

        /// <summary>
        /// Computed on every read and NotMapped, so it has no column. It is true only when
        /// MehrfachklassenGrundklassen is non-null and has at least one entry: null gives false, an
        /// empty list gives false, and one base class gives true. It sees only what is in that list
        /// in memory, so an instance read without its base classes reports false.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Mehrfachklasse")]
        public bool Ist_Mehrfachklasse { get { return MehrfachklassenGrundklassen != null && MehrfachklassenGrundklassen.Count > 0; } }

        [System.ComponentModel.DataAnnotations.Display(Name = "Inaktiv")]
        [System.Runtime.Serialization.DataMember]
        [DatenUebersicht(index = 3)]
        public bool Inaktiv { get; set; }

        /// <summary>
        /// Standard and Ist_Standardklasse below are two separate stored booleans, and nothing in
        /// this class relates them.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [DatenUebersicht(index = 4)]
        [System.ComponentModel.DataAnnotations.Display(Name = "Standard")]
        public bool Standard { get; set; }
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Standardklasse")]
        public bool Ist_Standardklasse{ get; set; }

        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Anhängerabhängig")]
        public bool Ist_Anhaengerabhaengig { get; set; }

        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Begleitfahrzeugabhängig")]
        public bool Ist_Begleiterfahrzeugabhaengig { get; set; }

        /// <summary>
        /// Nullable; null means no duration is set for this class.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Prüfungsdauer")]
        public int? Pruefungsdauer { get; set; }

        public virtual System.Collections.Generic.List<Diagrammkarte> Diagrammkarten { get; set; }
        /// <summary>
        /// InverseProperty binds this list to the BeantragteKlasse navigation on Schueler, so only
        /// that reference forms this relation.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.InverseProperty("BeantragteKlasse")]
        public virtual System.Collections.Generic.List<Schueler> Schueler { get; set; }
        public virtual System.Collections.Generic.List<Unterricht> Unterrichte { get; set; }
        public virtual System.Collections.Generic.List<LeistungListe> Leistungen { get; set; }
        public virtual System.Collections.Generic.List<FahrzeugKlassenzuordnung> FahrzeugKlassenzuordnungen { get; set; }
        /// <summary>
        /// The only collection here marked DataMember, so base classes are set to travel with a
        /// serialized class. Its inverse is Mehrfachklassenzuordnungen. Example: a combined class
        /// whose list holds two base classes appears in the Mehrfachklassenzuordnungen of each of
        /// those two.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Schema.InverseProperty("Mehrfachklassenzuordnungen")]
        public virtual System.Collections.Generic.List<Fuehrerscheinklasse> MehrfachklassenGrundklassen { get; set; }
        /// <summary>
        /// Reverse side of the relation: the combined classes that list this class as a base. This
        /// list carries no DataMember attribute.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.InverseProperty("MehrfachklassenGrundklassen")]
        public virtual System.Collections.Generic.List<Fuehrerscheinklasse> Mehrfachklassenzuordnungen { get; set; }
        public virtual System.Collections.Generic.List<PreisLeistung> ListePreisLeistung { get; set; }
        /// <summary>
        /// InverseProperty binds this list to the Klasse navigation on Ausbildungsrichtlinie.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.InverseProperty("Klasse")]
        public virtual System.Collections.Generic.List<Ausbildungsrichtlinie> Ausbildungsrichtlinien { get; set; }
        public virtual System.Collections.Generic.List<FahrlehrerKlassenzuordnung> FahrlehrerKlassenzuordnungen { get; set; }
        public virtual System.Collections.Generic.List<LohnLeistung> ListeLohnLeistung { get; set; }
        public virtual System.Collections.Generic.List<SchuelerFahrschulwechsel> Fahrschulwechsel { get; set; }
        public virtual System.Collections.Generic.List<Terminplaner> Termine { get; set; }

        public virtual System.Collections.Generic.List<ThemaKlassenzuordnung> ThemaKlassenzuordnungen { get; set; }
        public virtual System.Collections.Generic.List<UebungsthemaKlassenzuordnung> UebungsthemaKlassenzuordnungen { get; set; }
    }
}
