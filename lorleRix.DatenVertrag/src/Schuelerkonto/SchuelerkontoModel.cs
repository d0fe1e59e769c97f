/*
 * Gathers everything one student account view needs: the student, contacts, services, exams,
 * bookings, training topics and attendance, plus money totals and grouped summary rows. The
 * classes carry no mapping or serialization attributes. They are plain containers that a caller
 * fills.
 */
using System.Collections.Generic;

namespace lorleRix.DatenVertrag.Schuelerkonto
{
    public class SchuelerkontoModel
    {
        public Schueler schueler { get; set; }
        public List<Kontakt> kontakte { get; set; }
        public List<LeistungListe> leistungen { get; set; }
        
        public List<Buchung> buchungen { get; set; }
        public List<LeistungListe> pruefungen { get; set; }
        /// <summary>
        /// decimal keeps money amounts exact. The three totals are set by whoever fills the model
        /// and are not computed here.
        /// </summary>
        public decimal  summeLeistungen { get; set; }
        public decimal  summeBereitsgezahlt { get; set; }
        public decimal  zuZahlen { get; set; }
        public Leistungsstufe leistungsstufe { get; set; }
        public List<Diagrammkarte> diagrammkarten { get; set; }
        public List<Uebungsthema> uebungsthemen { get; set; }
        public List<Anwesenheit> unterricht { get; set; }

        public List<SummenAnzeigeUnterricht> summeUnterricht { get; set; }
        public List<SummenAnzeigeLeistungen> summenanzeige { get; set; }
        public List<SummenAnzeigeBuchungen> summeBuchungen { get; set; }
       
    }
    
    /// <summary>
    /// One grouped row of bookings, holding how many there are of one kind (art) and their amount.
    /// </summary>
    public class SummenAnzeigeBuchungen
    {
        public int anzahl { get; set; }
        public string art { get; set; }
        public decimal betrag { get; set; }
    }

    /// <summary>
    /// One grouped row of services per licence class, with a count and a price.
    /// </summary>
    public class SummenAnzeigeLeistungen
    {
        public int anzahl { get; set; }
        public int min { get; set; }
        public string leistung { get; set; }
        public string klasse { get; set; }
        public decimal preis { get; set; }
    }
    /// <summary>
    /// Counts lessons per kind and licence class and carries no money value.
    /// </summary>
    public class SummenAnzeigeUnterricht
    {
        public int anzahl { get; set; }
        public string art { get; set; }
        public string klasse { get; set; }
    }
    
}
