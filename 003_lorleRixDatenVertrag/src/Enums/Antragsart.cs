using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Kind of licence application. Values are stored in Schueler and Ausbildungsrichtlinie; the
    /// migrations insert 2 for Erweiterung and 5 for Umschreibung_31, which the display order gives.
    /// </summary>
    public enum Antragsart
    {
        [Display(Name = "Ohne Antrag")]
        OhneAntrag,
        [Display(Name = "Ersterteilung")]
        Ersterteilung,
        [Display(Name = "Erweiterung")]
        Erweiterung,
        [Display(Name = "Fahrschulwechsel")]
        Fahrschulwechsel,
        [Display(Name = "Neuerteilung (§20)")]
        Neuerteilung_20,
        [Display(Name = "Umschreibung (§31)")]
        Umschreibung_31,
        [Display(Name = "Verlängerung")]
        Verlängerung,
        [Display(Name = "Sonstige")]
        Sonstige,
        StEr,
        StÜb,
        StErw,
        StErV,
        StErWn,
        StHeben,
        StZus,
        Klasse,
        Nachpruefung,
        Online,
        Manuell
    }
}
