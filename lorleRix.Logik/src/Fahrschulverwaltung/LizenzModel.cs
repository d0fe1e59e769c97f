/*
 * Carries license limits, validity and current usage for display, labelled through Display
 * attributes. Every property except LizenzCode has an internal setter, so only this assembly fills
 * them, as Lizenzpruefung.GetLizenzModel does.
 */
using lorleRix.DatenVertrag;
using System;
using System.ComponentModel.DataAnnotations;

namespace lorleRix.Logik.Fahrschulverwaltung
{
    public class LizenzModel
    {
        public string LizenzCode { get; set; }
        [Display(Name="Aktive Fahrlehrer")]
        public int AnzahlFahrlehrer { get; internal set; }
        [Display(Name="max Anzahl Fahrlehrer")]
        public int MaxFahrlehrer { get; internal set; }
        [Display(Name="Aktive Fahrschulen")]
        public int AnzahlFahrschulen { get; internal set; }
        [Display(Name="max Anzahl Fahrschulen")]
        public int MaxFahrschulen { get; internal set; }
        [Display(Name = "Gültig bis")]
        public DateTime GueltigBis { get; internal set; }
        [Display(Name="branelia-Version")]
        public int Version { get; internal set; }
        [Display(Name="Kunden-ID")]
        public int KundenID { get; internal set; }
    }
}
