using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Standard service a Leistung stands for; Keine means it is no standard service. The members
    /// after BusGrundausbildung are the other names the callers use.
    /// </summary>
    public enum StandardLeistung
    {
        [Display(Name = "Keine")]
        Keine,
        [Display(Name = "Grundbetrag")]
        Grundbetrag,
        [Display(Name = "Lehrmaterial")]
        Lehrmaterial,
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
        [Display(Name = "Fahrstunde i.g.O.")]
        FahrstundeiGO,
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
        GRUNDGEBUEHR,
        LEHRMATERIAL,
        GRUNDFAHRT,
        NACHTFAHRT,
        AUTOBAHNFAHRT,
        UEBERLANDFAHRT,
        TaxichefPraktisch,
        TaxichefTheorie,
        Pruefungsgebuehr,
        Theoriepruefungsgebuehr,
        Fahrprobe,
        ToleranzfahrtAGO,
        ToleranzfahrtIGO,
        Praxislehrgang,
        Teilpruefung_AK,
        Teilpruefung_F,
        Teilpruefung_VT,
        Pruefungsgebuehr_Wdh,
        Theoriepruefungsgebuehr_Wdh,
        Theorieunterricht,
        Unterweisung,
        Grundbetrag_WeiterePruefung,
        ASF_Kursgebuehr,
        ASP_Kursgebuehr,
        FSF_Kursgebuehr,
        ASF_Sitzung,
        ASP_Sitzung,
        FSF_Sitzung,
        Teilpruefung,
        KeineStandardleistung,
        Grundlage,
        Ausbildungsunterlagen,
        Theoriestunde,
        Kontrollfahrt,
        Alkoholfahrt,
        Weiterbildung,
        Weiterbildungspunkte,
        VordringlicherArbeitsbedarf,
        Glaeserne_LE,
        Langzeitfahrt,
        Einzelfahrschule,
        Theoriepr_fung,
        Pr_fungsfahrt,
        Sonderfahrt,
        Nachschulung,
        ADFC,
        Anhaenger_Klasse_BE,
        Anhaenger_Klasse_A_75ccm,
        Anhaenger_Klasse_T_30kmh,
        Anhaenger_Klasse_L,
        Fahrpr_fung,
        Pr_fungsnebenkosten,
        Benutzerdefiniert,
        EcoDri,
        Lehrstunde,
        Beobachtungasfahrt,
        FahrstundeAgO,
        FahrstundeIgO,
        FesSitzung,
        FsfSitzung,
        Grundfahraufgaben,
        PraktischePrüfung,
        Sicherheitsübungen,
        SonstigeTätigkeiten,
        TeilprüfungAbfahrtskontrolle,
        TeilprüfungPraktisch,
        TeilprüfungPraktischesFahren,
        TeilprüfungVerbindenTrennen,
        TheoretischerUnterricht,
        Überlandfahrt,
        UnterweisungAmAusbildungsfahrzeug,
        WdhPraktischePrüfung,
        ABPrüfungBetriebssicherheit,
        ABPrüfungVerkehrssicherheit,
        BPAnfang,
        Mahngebuehren,
        Stundengrundgeb,
        Grundgebuehr,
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
        Grundfahruebung,
        UebungsstundeigO,
        UebungsstundeagO,
        Praktische_Pruefung,
        Theoretische_Pruefung,
        Theoretischer_Unterricht,
        Fahrprobe_ASF
    }
}
