using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Kind of licence application. Values are stored in Schueler and Ausbildungsrichtlinie; the
    /// migrations insert 2 for Erweiterung and 5 for Umschreibung_31, which the display order gives.
    /// StEr, StErw and StErV are the short names the forms' fields use for Ersterteilung,
    /// Erweiterung and Neuerteilung (after renunciation, §20).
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
        StÜb,
        StErWn,
        StHeben,
        StZus,
        Klasse,
        Nachpruefung,
        Online,
        Manuell,
        StEr = Ersterteilung,
        StErw = Erweiterung,
        StErV = Neuerteilung_20
    }
}
