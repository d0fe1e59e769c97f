/*
 * Gives a number to each kind of standard service. The primary members count up from 0, except for
 * a single jump to 13. The members without attributes keep counting from there. The final block
 * only adds names for numbers that already exist. Because aliases share a number, a parsed or
 * stored value is the primary member's number whichever name was used, and converting it back to a
 * name may yield an alias. Inserting or reordering any primary member renumbers every later
 * primary member together with its aliases.
 */
using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Standard service a Leistung stands for; Keine means it is no standard service. The
    /// Übungsstunde i.g.O. is 13, as the migrations InsertB196, InsertB197 and BParagraph31 look
    /// it up. The members after BusGrundausbildung are the services of other kinds the callers
    /// name, then the other names the callers use for the services above.
    /// </summary>
    public enum StandardLeistung
    {
        [Display(Name = "Keine")]
        Keine,
        [Display(Name = "Grundbetrag")]
        Grundbetrag,
        [Display(Name = "Lehrmaterial")]
        Lehrmaterial,
        /// <summary>
        /// Displayed as "Grundfahraufgaben". GRUNDFAHRT, Grundfahraufgaben and Grundfahruebung all
        /// map to this value, 3.
        /// </summary>
        [Display(Name = "Grundfahraufgaben")]
        Grundfahraufgabe,
        [Display(Name = "Nachtfahrt")]
        Nachtfahrt,
        [Display(Name = "Autobahnfahrt")]
        Autobahnfahrt,
        [Display(Name = "Überlandfahrt")]
        Ueberlandfahrt,
        [Display(Name = "TÜV-Gebühr Praktisch")]
        TuesVPraktisch,
        [Display(Name = "Praktische Prüfung")]
        PraktischePruefung,
        [Display(Name = "Theoretische Prüfung")]
        TheoretischePruefung,
        [Display(Name = "Beobachtungsfahrt")]
        Beobachtungsfahrt,
        [Display(Name = "Fahrstunde a.g.O.")]
        FahrstundeaGO,
        /// <summary>
        /// The explicit 13 leaves 12 without a member, so casting 12 gives a value that
        /// Enum.IsDefined rejects. Counting resumes from 13, which makes Sicherheitsuebungen 14 and
        /// BusGrundausbildung 34.
        /// </summary>
        [Display(Name = "Fahrstunde i.g.O.")]
        FahrstundeiGO = 13,
        [Display(Name = "Sicherheitsübungen")]
        Sicherheitsuebungen,
        [Display(Name = "Sonstige Tätigkeiten")]
        SonstigeTaetigkeiten,
        [Display(Name = "Mahngebühr")]
        Mahngebuehr,
        [Display(Name = "Teilprüfung Abfahrtskontrolle")]
        Teilpruefung_Abfahrtskontrolle,
        [Display(Name = "Teilprüfung praktisches Fahren")]
        Teilpruefung_Praktisches_Fahren,
        [Display(Name = "Teilprüfung Verbinden & Trennen")]
        Teilpruefung_Verbinden_und_Trennen,
        [Display(Name = "Wdh. praktische Prüfung")]
        wdh_Praktische_Pruefung,
        [Display(Name = "Wdh. theoretische Prüfung")]
        wdh_Theoretische_Pruefung,
        [Display(Name = "Theoretischer Unterricht")]
        TheoretischesLernen,
        [Display(Name = "Unterweisung am Ausbildungsfahrzeug")]
        UnterweisungAusbildungsfahrzeug,
        [Display(Name = "Grundbetrag Fahrschulwechsel")]
        GrundbetragFahrschulwechsel,
        /// <summary>
        /// Displayed as "Teilprüfung praktisch". Teilpruefung and TeilprüfungPraktisch are aliases
        /// of its value 25, which is distinct from Teilpruefung_Praktisches_Fahren at 18.
        /// </summary>
        [Display(Name = "Teilprüfung praktisch")]
        TeilpruefungPraktischBene,
        [Display(Name = "ASF-Kursgebühr")]
        ASFKursgebuehr,
        [Display(Name = "ASF-Sitzung")]
        ASFSitzung,
        [Display(Name = "ASP-Kursgebühr")]
        ASPKursgebuehr,
        [Display(Name = "ASP-Sitzung")]
        ASPSitzung,
        [Display(Name = "FSF-Kursgebühr")]
        FSFKursgebuehr,
        [Display(Name = "FSF-Sitzung")]
        FSFSitzung,
        [Display(Name = "FES-Kursgebühr")]
        FESKursgebuehr,
        [Display(Name = "FES-Sitzung")]
        FESSitzung,
        [Display(Name = "Bus-Grundausbildung")]
        BusGrundausbildung,
        /// <summary>
        /// From here on the members have no Display attribute. The values keep counting implicitly,
        /// with TaxichefTheorie at 35 and Anhaengerausbildung at 73.
        /// </summary>
        TaxichefTheorie,
        Fahrprobe,
        Grundbetrag_WeiterePruefung,
        Grundlage,
        Kontrollfahrt,
        Alkoholfahrt,
        Weiterbildung,
        Weiterbildungspunkte,
        VordringlicherArbeitsbedarf,
        Glaeserne_LE,
        Langzeitfahrt,
        Einzelfahrschule,
        Sonderfahrt,
        Nachschulung,
        ADFC,
        Anhaenger_Klasse_BE,
        Anhaenger_Klasse_A_75ccm,
        Anhaenger_Klasse_T_30kmh,
        Anhaenger_Klasse_L,
        /// <summary>
        /// Fahrpr_fung (54) and Pr_fungsnebenkosten (55) have their own numbers, whereas
        /// Pr_fungsfahrt and Theoriepr_fung below are aliases of 8 and 9.
        /// </summary>
        Fahrpr_fung,
        Pr_fungsnebenkosten,
        Benutzerdefiniert,
        EcoDri,
        ABPrüfungBetriebssicherheit,
        ABPrüfungVerkehrssicherheit,
        BPAnfang,
        Stundengrundgeb,
        BeginnderAusbildung,
        Überfahrt,
        ÜberfahrtExtra,
        Schadenpauschale50,
        Schadenpauschale100,
        Schadenpauschale200,
        Schadenpauschale500,
        Schadenpauschale1000,
        Schadenpauschale2000,
        PKWFührerschein,
        Motorradausbildung,
        Anhaengerausbildung,
        /// <summary>
        /// Every member from here on is set to an earlier member, so none adds a number; for
        /// example, GRUNDGEBUEHR, Grundgebuehr and Grundbetrag are all 1. Enum.ToString on a shared
        /// value may return any of its names, and aliases carry no Display attribute, so a Display
        /// lookup by that name can come back empty.
        /// </summary>
        GRUNDGEBUEHR = Grundbetrag,
        LEHRMATERIAL = Lehrmaterial,
        GRUNDFAHRT = Grundfahraufgabe,
        NACHTFAHRT = Nachtfahrt,
        AUTOBAHNFAHRT = Autobahnfahrt,
        UEBERLANDFAHRT = Ueberlandfahrt,
        /// <summary>
        /// TaxichefPraktisch is 7, the same as TuesVPraktisch, while TaxichefTheorie above has its
        /// own number, 35.
        /// </summary>
        TaxichefPraktisch = TuesVPraktisch,
        Pruefungsgebuehr = PraktischePruefung,
        Theoriepruefungsgebuehr = TheoretischePruefung,
        ToleranzfahrtAGO = FahrstundeaGO,
        ToleranzfahrtIGO = FahrstundeiGO,
        Praxislehrgang = Sicherheitsuebungen,
        Teilpruefung_AK = Teilpruefung_Abfahrtskontrolle,
        Teilpruefung_F = Teilpruefung_Praktisches_Fahren,
        Teilpruefung_VT = Teilpruefung_Verbinden_und_Trennen,
        Pruefungsgebuehr_Wdh = wdh_Praktische_Pruefung,
        Theoriepruefungsgebuehr_Wdh = wdh_Theoretische_Pruefung,
        /// <summary>
        /// TheoretischesLernen (22) has the most aliases: Theorieunterricht, Theoriestunde,
        /// Lehrstunde, TheoretischerUnterricht and Theoretischer_Unterricht all parse to 22.
        /// </summary>
        Theorieunterricht = TheoretischesLernen,
        Unterweisung = UnterweisungAusbildungsfahrzeug,
        ASF_Kursgebuehr = ASFKursgebuehr,
        ASP_Kursgebuehr = ASPKursgebuehr,
        FSF_Kursgebuehr = FSFKursgebuehr,
        ASF_Sitzung = ASFSitzung,
        ASP_Sitzung = ASPSitzung,
        FSF_Sitzung = FSFSitzung,
        Teilpruefung = TeilpruefungPraktischBene,
        /// <summary>
        /// KeineStandardleistung is 0, so it equals default(StandardLeistung), and an unset field
        /// reads as Keine.
        /// </summary>
        KeineStandardleistung = Keine,
        Ausbildungsunterlagen = Lehrmaterial,
        Theoriestunde = TheoretischesLernen,
        Theoriepr_fung = TheoretischePruefung,
        Pr_fungsfahrt = PraktischePruefung,
        Lehrstunde = TheoretischesLernen,
        Beobachtungasfahrt = Beobachtungsfahrt,
        FahrstundeAgO = FahrstundeaGO,
        FahrstundeIgO = FahrstundeiGO,
        FesSitzung = FESSitzung,
        FsfSitzung = FSFSitzung,
        Grundfahraufgaben = Grundfahraufgabe,
        PraktischePrüfung = PraktischePruefung,
        Sicherheitsübungen = Sicherheitsuebungen,
        SonstigeTätigkeiten = SonstigeTaetigkeiten,
        TeilprüfungAbfahrtskontrolle = Teilpruefung_Abfahrtskontrolle,
        TeilprüfungPraktisch = TeilpruefungPraktischBene,
        TeilprüfungPraktischesFahren = Teilpruefung_Praktisches_Fahren,
        TeilprüfungVerbindenTrennen = Teilpruefung_Verbinden_und_Trennen,
        TheoretischerUnterricht = TheoretischesLernen,
        Überlandfahrt = Ueberlandfahrt,
        UnterweisungAmAusbildungsfahrzeug = UnterweisungAusbildungsfahrzeug,
        WdhPraktischePrüfung = wdh_Praktische_Pruefung,
        Mahngebuehren = Mahngebuehr,
        Grundgebuehr = Grundbetrag,
        Grundfahruebung = Grundfahraufgabe,
        UebungsstundeigO = FahrstundeiGO,
        UebungsstundeagO = FahrstundeaGO,
        Praktische_Pruefung = PraktischePruefung,
        Theoretische_Pruefung = TheoretischePruefung,
        Theoretischer_Unterricht = TheoretischesLernen,
        /// <summary>
        /// Fahrprobe_ASF shares 36 with Fahrprobe, which is implicitly numbered, so it moves with
        /// Fahrprobe if any members are inserted before it.
        /// </summary>
        Fahrprobe_ASF = Fahrprobe
    }
}
