/*
 * Describes a vehicle for storage through Entity Framework data annotations and for serialization.
 * Scalar fields hold its number, registration, inspection dates and equipment flags. Virtual
 * collections link it to Fahrlehrer, LeistungListe, Fahrtenbuch and Terminplaner rows. Licence
 * classes are reached only through FahrzeugKlassenzuordnung join rows. KlassenzuordnungIDs is a
 * separate list of numbers that is not stored.
 */
namespace lorleRix.DatenVertrag
{
    public class Fahrzeug
    {
        /// <summary>
        /// Primary key. DatenUebersicht indexes 0 to 5 are spread over FahrzeugID, FahrzeugNr,
        /// Kennzeichen, Hersteller, Bezeichnung and Typ.
        /// </summary>
        [DatenUebersicht(index = 0)]
        [System.ComponentModel.DataAnnotations.Key]
        [System.Runtime.Serialization.DataMember]
        public int FahrzeugID { get; set; }

        /// <summary>
        /// Required on a non-nullable int is always satisfied, because an unset value is 0 rather
        /// than null. Only the string Kennzeichen below can fail Required, by being null or empty.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Nummer")]
        [System.ComponentModel.DataAnnotations.Required]
        [System.Runtime.Serialization.DataMember]
        [DatenUebersicht(index = 1)]
        public int FahrzeugNr { get; set; }

        [DatenUebersicht(index = 2)]
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Required]
        public string Kennzeichen { get; set; }

        [System.Runtime.Serialization.DataMember]
        public bool Inaktiv { get; set; }

        [System.Runtime.Serialization.DataMember]
        public System.DateTime? Zulassungsdatum { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Zulassungsstelle { get; set; }

        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Nicht drucken")]
        public bool NichtDrucken { get; set; }

        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Fahrgestellnummer")]
        public string FahrgestellNr { get; set; }

        [System.Runtime.Serialization.DataMember]
        [DatenUebersicht(index = 3)]
        public string Hersteller { get; set; }

        [System.Runtime.Serialization.DataMember]
        [DatenUebersicht(index = 4)]
        public string Bezeichnung { get; set; }

        [System.Runtime.Serialization.DataMember]
        [DatenUebersicht(index = 5)]
        public string Typ { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Kraftstoff { get; set; }

        /// <summary>
        /// HUDatum and ASUDatum are nullable, so a vehicle with no recorded inspection holds null
        /// rather than a default date.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "HU/AU - Datum")]
        public System.DateTime? HUDatum { get; set; }

        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "AU - Datum")]
        public System.DateTime? ASUDatum { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Bemerkung { get; set; }

        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Gelöscht")]
        public bool Geloescht { get; set; }

        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Automatik")]
        public bool Ist_Automatik { get; set; }

        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Anhängerkupplung")]
        public bool Ist_Anhaengerkupplung { get; set; }

        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Anhänger")]
        public bool Ist_Anhaenger { get; set; }

        /// <summary>
        /// Nullable, so null means no reading was recorded, which differs from a reading of 0.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Display(Name = "Kilometerstand")]
        public int? KMStand { get; set; }

        /// <summary>
        /// These collections carry no attributes, so Entity Framework pairs them with the other
        /// types by convention.
        /// </summary>
        public virtual System.Collections.Generic.List<Fahrlehrer> Fahrlehrer { get; set; }
        /// <summary>
        /// InverseProperty binds this list to the Fahrzeug navigation on LeistungListe, so Entity
        /// Framework treats the two as one relation.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.InverseProperty("Fahrzeug")]
        public virtual System.Collections.Generic.List<LeistungListe> Leistungen { get; set; }
        public virtual System.Collections.Generic.List<Fahrtenbuch> Fahrten { get; set; }
        /// <summary>
        /// Each join row is keyed by this vehicle's ID together with one class ID, so a given
        /// vehicle-class pair can exist only once.
        /// </summary>
        public virtual System.Collections.Generic.List<FahrzeugKlassenzuordnung> Klassenzuordnung { get; set; }
        /// <summary>
        /// NotMapped keeps this list out of the database, so Entity Framework neither loads nor
        /// saves it and it holds only what code assigns. Unlike the stored fields, it has no
        /// DataMember attribute.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        [System.ComponentModel.DataAnnotations.Display(Name = "Führerscheinklassen")]
        public System.Collections.Generic.List<int> KlassenzuordnungIDs { get; set; }

        public virtual System.Collections.Generic.List<Terminplaner> Termine { get; set; }
    }
}
