/*
 * Keeps one key map per imported table for as long as the instance lives, so every import step
 * that shares the instance also shares every map. A step must fill its map before any later step
 * looks up foreign keys in it; otherwise the lookup finds nothing.
 */
using System.Collections.Generic;

namespace lorleRix.Import
{
    /// <summary>
    /// Maps the keys of the old backup's rows to the IDs their records got in the school's
    /// database, one table per imported entity; later tables resolve their foreign keys here.
    /// </summary>
    public class ImportIDZuordnungen
    {
        /// <summary>
        /// The properties are get-only, so the dictionaries cannot be swapped out, only filled or
        /// cleared, and they start empty. Add throws ArgumentException for a key already present,
        /// and the indexer throws KeyNotFoundException for a missing key. An old key imported
        /// twice, or a reference to a row that was never imported, therefore fails with an
        /// exception unless TryGetValue or ContainsKey is used.
        /// </summary>
        public Dictionary<int, int> Ausbildungsrichtlinie { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> AusbildungsrichtliniePraxis { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> Buchung { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> Fahrlehrer { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> FahrlehrerZahlung { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> Fahrpruefer { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> Fahrtenbuch { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> Fahrzeug { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> Filiale { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> Fuehrerscheinklasse { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> Gutschein { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> Kategorie { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> Konto { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> Leistung { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> LeistungListe { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> LohnListe { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> Lohngruppe { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> Mahnung { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> Mwst { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> Nachschulung { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> Preisliste { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> Rechnung { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> Schueler { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> SchuelerRechnungsadresse { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> Terminplaner { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> TextverarbeitungDokument { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> Thema { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> Uebungsthema { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> Unterricht { get; } = new Dictionary<int, int>();

        public Dictionary<int, int> Zahlungsbedingung { get; } = new Dictionary<int, int>();
    }
}
