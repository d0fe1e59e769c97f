/*
 * Supplies the catalogue of standard services as 34 enum/label pairs in one fixed order, from
 * Keine and the base fee through driving lessons, exams and fees to the course entries. Each of
 * the seminar codes FES, ASF, ASP and FSF from Seminarart has a Kursgebühr and a Sitzung entry
 * here. A seminar kind added there gets no such entries unless matching enum values and items are
 * also added in this list.
 */
namespace lorleRix.Logik.AuswahlfelderFest
{
    using System.Data.Entity;
    using DV = lorleRix.DatenVertrag; 

    /// <summary>
    /// Holds no state; the one static method is its only member.
    /// </summary>
    public class Standardleistungen
    {
        /// <summary>
        /// Each call builds a new array of 34 items, so a caller can filter or sort its copy, for
        /// example dropping Keine, without changing what the next call returns.
        /// </summary>
        public static DV.AuswahlItem<DV.StandardLeistung, string>[] getStandardLeistungen()
        {
            // Labels are not always the enum name with spaces: Grundfahraufgabe shows as
            // Grundfahraufgaben, TheoretischesLernen as Theoretischer Unterricht, TuesVPraktisch
            // as TÜV-Gebühr Praktisch and TeilpruefungPraktischBene as Teilprüfung praktisch, so
            // code that matches by label must use these exact texts. Some pairs read alike but are
            // separate keys: Teilprüfung praktisches Fahren and Teilprüfung praktisch, or
            // Grundbetrag and Grundbetrag Fahrschulwechsel. Entries prefixed wdh carry labels
            // starting with Wdh. and are distinct from the first-attempt exam entries earlier in
            // the list, so the two must not be merged.
            return new DV.AuswahlItem<DV.StandardLeistung, string>[]
            {
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.Keine, Value = "Keine" },
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.Grundbetrag, Value = "Grundbetrag" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.Lehrmaterial, Value = "Lehrmaterial" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.Grundfahraufgabe, Value = "Grundfahraufgaben" },
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.Nachtfahrt, Value = "Nachtfahrt" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.Autobahnfahrt, Value = "Autobahnfahrt" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.Ueberlandfahrt, Value = "Überlandfahrt" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.TuesVPraktisch, Value = "TÜV-Gebühr Praktisch" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.PraktischePruefung, Value = "Praktische Prüfung" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.TheoretischePruefung, Value = "Theoretische Prüfung" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.Beobachtungsfahrt, Value = "Beobachtungsfahrt" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.FahrstundeaGO, Value = "Fahrstunde a.g.O." }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.FahrstundeiGO, Value = "Fahrstunde i.g.O." }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.Sicherheitsuebungen, Value = "Sicherheitsübungen" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.SonstigeTaetigkeiten, Value = "Sonstige Tätigkeiten" },  
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.Mahngebuehr, Value = "Mahngebühr" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.Teilpruefung_Abfahrtskontrolle, Value = "Teilprüfung Abfahrtskontrolle" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.Teilpruefung_Praktisches_Fahren, Value = "Teilprüfung praktisches Fahren" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.Teilpruefung_Verbinden_und_Trennen, Value = "Teilprüfung Verbinden & Trennen" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.wdh_Praktische_Pruefung, Value = "Wdh. praktische Prüfung" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.wdh_Theoretische_Pruefung, Value = "Wdh. theoretische Prüfung" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.TheoretischesLernen, Value = "Theoretischer Unterricht" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.UnterweisungAusbildungsfahrzeug, Value = "Unterweisung am Ausbildungsfahrzeug" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.GrundbetragFahrschulwechsel, Value = "Grundbetrag Fahrschulwechsel" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.TeilpruefungPraktischBene, Value = "Teilprüfung praktisch" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.ASFKursgebuehr, Value = "ASF-Kursgebühr" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.ASFSitzung, Value = "ASF-Sitzung" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.ASPKursgebuehr, Value = "ASP-Kursgebühr" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.ASPSitzung, Value = "ASP-Sitzung" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.FSFKursgebuehr, Value = "FSF-Kursgebühr" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.FSFSitzung, Value = "FSF-Sitzung" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.FESKursgebuehr, Value = "FES-Kursgebühr" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.FESSitzung, Value = "FES-Sitzung" }, 
                new DV.AuswahlItem<DV.StandardLeistung, string>() { Key = DV.StandardLeistung.BusGrundausbildung, Value = "Bus-Grundausbildung" }
            };
        }
    }
}
