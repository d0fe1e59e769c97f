/*
 * Holds the layout and text style for one named field of the printed logo. It stores position and
 * size as integers; colour, font size, weight and alignment as integers; the font name as text;
 * and italic, underline and Anzeigen flags. Nothing here checks ranges, so negative or zero sizes
 * can be stored.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag
{
    // Diese Klasse dient zum Speichern aller aktuellen Felder des Logos auf der Ausdruckseite (Grund-Einstellungen - Logo).
    public class LogoFelder
    {
        [Key]
        [DataMember]
        public int LogoFelderID { get; set; }

        [DataMember]
        public String Feldname { get; set; }

        [DataMember]
        public int Links { get; set; }

        [DataMember]
        public int Oben { get; set; }

        [DataMember]
        public int Hoehe { get; set; }

        [DataMember]
        public int Breite { get; set; }

        [DataMember]
        public int TextFarbe { get; set; }

        [DataMember]
        public String Schriftart { get; set; }

        [DataMember]
        public int Schriftgroesse { get; set; }

        [DataMember]
        public Boolean Kursiv { get; set; }

        [DataMember]
        public Boolean Unterstrichen { get; set; }

        [DataMember]
        public int Schriftstaerke { get; set; }

        [DataMember]
        public int Textausrichtung { get; set; }

        [DataMember]
        public Boolean Anzeigen { get; set; }
    }
}
