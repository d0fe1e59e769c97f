/*
 * Records one Ergebnis value for a combination of Schueler, Fuehrerscheinklasse and Uebungsthema.
 * Each reference is a navigation property kept out of serialization, plus a nullable id that the
 * ForeignKey attribute ties to it.
 */
namespace lorleRix.DatenVertrag
{
    using System;
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class Diagrammkarte
    {
        [Key, DataMember]
        public Int32 DiagrammkarteID { get; set; }

        /// <summary>
        /// Referenz auf Schueler
        /// </summary>
        [IgnoreDataMember]
        public virtual Schueler Schueler { get; set; }

        /// <summary>
        /// Required on a Nullable&lt;Int32&gt; makes validation reject a missing id even though the
        /// type allows null. The same holds for KlasseID and UebungsthemaID.
        /// </summary>
        [DataMember, Required, ForeignKey("Schueler")]
        public virtual Nullable<Int32> SchuelerID { get; set; }

        /// <summary>
        /// Referenz zu Klasse
        /// </summary>
        [IgnoreDataMember]
        public virtual lorleRix.DatenVertrag.Fuehrerscheinklasse Klasse { get; set; }

        [DataMember, Required, ForeignKey("Klasse")]
        public virtual Nullable<Int32> KlasseID { get; set; }

        /// <summary>
        /// Referenz auf Uebungsthema
        /// </summary>
        [IgnoreDataMember]
        public virtual lorleRix.DatenVertrag.Uebungsthema Uebungsthema { get; set; }

        [DataMember, Required, ForeignKey("Uebungsthema")]
        public virtual Nullable<Int32> UebungsthemaID { get; set; }

        /// <summary>
        /// Ergebnis is a non-nullable int, so an unset result reads as 0.
        /// </summary>
        [DataMember]
        public Int32 Ergebnis { get; set; }
    }
}
