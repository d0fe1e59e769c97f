/*
 * Builds the default catalogue of practice topics that Standardwerte exposes through a getter-only
 * property. Each read of the property creates a new list and fills it with 245 Uebungsthema
 * objects whose IDs run without gaps from 1 to 245 in insertion order. Each object gets a display
 * text and one Leistungsstufe member between Fertigkeitsstufe1 and Fertigkeitsstufe12. No state is
 * cached or shared between reads, so each caller gets its own objects. Entries are grouped in
 * blocks but not ordered by level, and several texts recur under different levels, so the ID is
 * what tells such entries apart.
 */
using System.Collections.Generic;
using lorleRix.DatenVertrag;
using lorleRix.DataAccess;

namespace lorleRix.Logik.Standardwerte
{
    public partial class Standardwerte : LogikBase
    {
        /// <summary>
        /// Diese Liste stellt die im Standard voreingestellten Übungsthemen bereit. 
        /// </summary>
        public IEnumerable<DatenVertrag.Uebungsthema> Uebungsthemen
        {
            // The getter has no backing field, so every access runs the whole body again and
            // allocates a new List and 245 new Uebungsthema objects. Two reads therefore return
            // separate object sets with equal values, and changing a property on an object from
            // one read does not affect the next read. A caller that needs the topics several times
            // should keep the returned reference rather than reading the property in a loop,
            // because each read repeats all the allocations.
            get
            {
                // Enumeration follows exactly the order of the Add calls below, and that order is
                // ascending by UebungsthemaID. For every entry, therefore, its position in the
                // list equals its ID minus one; ID 100, for example, sits at index 99. The list is
                // created without an initial capacity and grows while the calls run.
                List<Uebungsthema> uthemen = new List<Uebungsthema>();

                // Each initializer sets exactly three properties: the numeric ID, the display text
                // in Bezeichnung and the Leistungsstufe. Any other members of Uebungsthema keep
                // whatever the parameterless constructor leaves them with. IDs 1 to 15 cover
                // getting in, adjusting the vehicle, the controls, and first moving off, shifting
                // and steering, all at Fertigkeitsstufe1. That level ends up with 16 entries,
                // because ID 166 is added much further down.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 1, Bezeichnung = "Einsteigen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe1 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 2, Bezeichnung = "Einstellen: Sitz", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe1 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 3, Bezeichnung = "Einstellen: Lenkrad", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe1 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 4, Bezeichnung = "Einstellen: Spiegel", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe1 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 5, Bezeichnung = "Einstellen: Kopfstütze", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe1 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 6, Bezeichnung = "Lenkradhaltung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe1 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 7, Bezeichnung = "Pedale", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe1 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 8, Bezeichnung = "Gurt anpassen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe1 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 9, Bezeichnung = "Schalt / Wählhebel", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe1 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 10, Bezeichnung = "Zündschloss", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe1 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 11, Bezeichnung = "Motor anlassen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe1 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 12, Bezeichnung = "Anfahren und Halten", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe1 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 13, Bezeichnung = "Schaltübungen: hoch", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe1 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 14, Bezeichnung = "Schaltübungen: runter", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe1 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 15, Bezeichnung = "Lenkübungen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe1 });

                // IDs 16 to 26 open Fertigkeitsstufe2 with reversing, turning and parking, and
                // each parking manoeuvre is split into its own entry per direction and side. This
                // level is not contiguous: IDs 167 to 174 and 234 also carry Fertigkeitsstufe2,
                // for 20 entries in all. Collecting a level therefore means filtering on
                // Leistungsstufe, not taking a range of positions.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 16, Bezeichnung = "Rückwärtsfahren", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe2 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 17, Bezeichnung = "Wenden", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe2 });
                // The same text appears again as ID 243 under Fertigkeitsstufe5. A lookup keyed on
                // Bezeichnung would find both entries, while their IDs stay distinct.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 18, Bezeichnung = "Umkehren", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe2 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 19, Bezeichnung = "Parken: vorwärts-links", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe2 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 20, Bezeichnung = "Parken: vorwärts-rechts", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe2 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 21, Bezeichnung = "Parken: rückwärts-links", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe2 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 22, Bezeichnung = "Parken: rückwärts-rechts", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe2 });
                // IDs 23 to 26 repeat the four direction-and-side combinations of IDs 19 to 22
                // under a different text prefix. Each combination is its own entry with its own ID
                // rather than a parameter of one topic.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 23, Bezeichnung = "Parkbox: vorwärts-links", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe2 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 24, Bezeichnung = "Parkbox: vorwärts-rechts", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe2 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 25, Bezeichnung = "Parkbox: rückwärts-links", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe2 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 26, Bezeichnung = "Parkbox: rückwärts-rechts", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe2 });

                // Fertigkeitsstufe3 starts here with IDs 27 to 42, on braking, slopes and control
                // devices. IDs 175 to 187, 195 to 206 and 240 add to it later, which gives 42
                // entries in all and makes it the largest level in the list.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 27, Bezeichnung = "Ausrollen und Schalten", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 28, Bezeichnung = "Abbremsen und Schalten", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 29, Bezeichnung = "Bremsüb.: degressiv", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 30, Bezeichnung = "Bremsüb.: Zielbremsung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 31, Bezeichnung = "Bremsüb.: Gefahrensituationen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                // IDs 32 to 35 and 36 to 39 mirror each other: the same four actions, once for
                // downhill and once for uphill. The direction is held only in the text prefix
                // before the colon.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 32, Bezeichnung = "Gefälle: Anhalten", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 33, Bezeichnung = "Gefälle: Anfahren", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 34, Bezeichnung = "Gefälle: Rückwärts", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 35, Bezeichnung = "Gefälle: Sichern", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 36, Bezeichnung = "Steigung: Anhalten", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 37, Bezeichnung = "Steigung: Anfahren", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 38, Bezeichnung = "Steigung: Rückwärts", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 39, Bezeichnung = "Steigung: Sichern", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 40, Bezeichnung = "Tastgeschwindigkeit", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 41, Bezeichnung = "Bed.-Kontrolleinrichtungen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 42, Bezeichnung = "Örtliche Besonderheiten", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });

                // Fertigkeitsstufe4 runs from ID 43 through 75 without a change of level, and only
                // ID 188 adds to it later, for 34 entries in total. The shortened prefixes ending
                // in a period or colon are plain display text; nothing in this getter splits or
                // interprets them.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 43, Bezeichnung = "Fahrbahnen: Einordnen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 44, Bezeichnung = "Fahrbahnen: Markierungen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 45, Bezeichnung = "Spurwechsel links", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 46, Bezeichnung = "Spurwechsel rechts", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 47, Bezeichnung = "Vorbeif.-Überholen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 48, Bezeichnung = "Abb.: links", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 49, Bezeichnung = "Abb.: rechts", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 50, Bezeichnung = "Abb.: mehrspurig", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 51, Bezeichnung = "Abb.: Radweg", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 52, Bezeichnung = "Abb.: Sonderstraße", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 53, Bezeichnung = "Abb.: Straßenbahn", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 54, Bezeichnung = "Vorf.: Vorfahrtsstraße", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 55, Bezeichnung = "Vorf.: Abknickende V.", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 56, Bezeichnung = "Vorf.: rechts vor links", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 57, Bezeichnung = "Vorf.: Rakete", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 58, Bezeichnung = "Vorf.: Vorfahrt gewähren", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 59, Bezeichnung = "Vorf.: Stoppschild", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 60, Bezeichnung = "Vorf.: Ampel", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 61, Bezeichnung = "Vorf.: Polizeibeamte", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 62, Bezeichnung = "Vorf.: Grünpfeil-Schild", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 63, Bezeichnung = "Geschwindigkeit - Abstand", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 64, Bezeichnung = "And. VT: Fußgängerüberwege", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 65, Bezeichnung = "And. VT: öffentl. Verkehrsmittel", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 66, Bezeichnung = "And. VT: Schulbus", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 67, Bezeichnung = "And. VT: Kinder", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 68, Bezeichnung = "And. VT: Ältere-Behinderte", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 69, Bezeichnung = "And. VT: Radfahrer-MoFa", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });

                // The blank line above does not start a new level: IDs 70 to 75 still use
                // Fertigkeitsstufe4. The spacing in this method carries no meaning for the data.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 70, Bezeichnung = "Schw. Verkehrsführung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 71, Bezeichnung = "Engpaß", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 72, Bezeichnung = "Kreisverkehr", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 73, Bezeichnung = "Bahnübergang warten", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 74, Bezeichnung = "Krit. Verkehrssituationen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 75, Bezeichnung = "Fußg. Schutzbereich", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });

                // IDs 76 to 80 are the only entries with Fertigkeitsstufe8, and they are added
                // before the Fertigkeitsstufe5, 6 and 7 blocks. List position therefore does not
                // follow the numeric suffix of the level names. Code that walks the list assuming
                // levels arrive in suffix order would meet Fertigkeitsstufe8 directly after
                // Fertigkeitsstufe4.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 76, Bezeichnung = "Selbst. Fahren: innerorts", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe8 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 77, Bezeichnung = "Selbst. Fahren: außerorts", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe8 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 78, Bezeichnung = "Verantwortliches Fahren", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe8 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 79, Bezeichnung = "Vorprüfungsfahrt", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe8 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 80, Bezeichnung = "Wiederholung-Vertiefung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe8 });

                // Fertigkeitsstufe5 begins with IDs 81 to 98 and later receives 189, 207 to 213
                // and 243, 27 entries altogether. Several texts in this block recur under later
                // levels with different IDs: the three distance entries, overtaking and the
                // closing discussion.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 81, Bezeichnung = "Angepasste Geschwindigkeit", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 82, Bezeichnung = "Gangwahl (alle Gänge)", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 83, Bezeichnung = "Abstand: vorne", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 84, Bezeichnung = "Abstand: hinten", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 85, Bezeichnung = "Abstand: seitlich", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 86, Bezeichnung = "Beobachtung-Spiegel", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 87, Bezeichnung = "Verkehrszeichen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 88, Bezeichnung = "Kreuzungen - Einmündungen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 89, Bezeichnung = "Kurven", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 90, Bezeichnung = "Steigungen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 91, Bezeichnung = "Gefälle", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });
                // This text and the next two match IDs 83 to 85 exactly; only the ID and the level
                // differ.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 92, Bezeichnung = "Überholen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 93, Bezeichnung = "Bes. Situationen: Fußgänger", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 94, Bezeichnung = "Bes. Situationen: Wild-Tiere", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });
                // The text is identical to that of ID 92, which is at Fertigkeitsstufe5.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 95, Bezeichnung = "Bes. Situationen: Ortseinfahrt", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 96, Bezeichnung = "Bes. Anford.:Leistungsgrenze", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 97, Bezeichnung = "Bes. Anford.:Ablenkung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 98, Bezeichnung = "Abschlussbesprechung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });

                // Fertigkeitsstufe6 covers IDs 99 to 111 here, and IDs 214 to 216 and 244 join it
                // later, for 17 in total. Its texts centre on lighting and driving in the dark.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 99, Bezeichnung = "Beleuchtung: Kontrolle", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe6 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 100, Bezeichnung = "Beleuchtung: Benutzen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe6 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 101, Bezeichnung = "Beleuchtung: Einstellen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe6 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 102, Bezeichnung = "Beleuchtete Straße", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe6 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 103, Bezeichnung = "Unbeleuchtete Straße", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe6 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 104, Bezeichnung = "Parken", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe6 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 105, Bezeichnung = "Bes. Sit.: Schlechte Witterung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe6 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 106, Bezeichnung = "Bes. Sit.: Tiere", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe6 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 107, Bezeichnung = "Bes. Sit.: Bahnübergang", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe6 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 108, Bezeichnung = "Bes. Sit.: Unbeleuchtete VT", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe6 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 109, Bezeichnung = "Bes. Anford.: Blendung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe6 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 110, Bezeichnung = "Bes. Anford.: Orientierung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe6 });
                // ID 98 at Fertigkeitsstufe5 has this same text, so the two entries differ only in
                // ID and level.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 111, Bezeichnung = "Abschlussbesprechung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe6 });

                // Fertigkeitsstufe7 holds IDs 112 to 128 here, then 217 to 220 and 245, for 22
                // entries. IDs 116 to 118 reuse the three distance texts of IDs 83 to 85, and ID
                // 119 reuses the text of ID 92, each under this level instead of
                // Fertigkeitsstufe5.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 112, Bezeichnung = "Fahrplanung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe7 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 113, Bezeichnung = "Einfahren in BAB", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe7 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 114, Bezeichnung = "Fahrstreifenwahl", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe7 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 115, Bezeichnung = "Geschwindigkeit", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe7 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 116, Bezeichnung = "Abstand: vorne", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe7 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 117, Bezeichnung = "Abstand: hinten", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe7 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 118, Bezeichnung = "Abstand: seitlich", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe7 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 119, Bezeichnung = "Überholen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe7 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 120, Bezeichnung = "Schilder - Markierungen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe7 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 121, Bezeichnung = "Vorbeifahren - Anschlussst.", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe7 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 122, Bezeichnung = "Rast- & Parkplätze", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe7 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 123, Bezeichnung = "Verhalten bei Unfällen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe7 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 124, Bezeichnung = "Dichter Verkehr - Stau", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe7 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 125, Bezeichnung = "Besondere Situationen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe7 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 126, Bezeichnung = "Bes. Anford.: Leistungsgrenze", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe7 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 127, Bezeichnung = "Bes. Anford.: Ablenkung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe7 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 128, Bezeichnung = "Verlassen der BAB", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe7 });

                // Fertigkeitsstufe9 starts with IDs 129 to 147, a checklist of fluids, equipment,
                // exterior checks and function checks grouped by text prefix. IDs 190 to 194 and
                // 221 to 233 extend it, for 37 entries in total, which makes it the second-largest
                // level after Fertigkeitsstufe3.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 129, Bezeichnung = "Motorraum: Flüssigkeit", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 130, Bezeichnung = "Motorraum: Batterie", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 131, Bezeichnung = "Tanken", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 132, Bezeichnung = "Sicherungsmittel", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 133, Bezeichnung = "Warndreieck", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 134, Bezeichnung = "Verbandskasten", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 135, Bezeichnung = "Reifenwechselwerkzeug", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 136, Bezeichnung = "Zusätzliche Ausrüstung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 137, Bezeichnung = "Außenktr.: Schäden-Sauberkeit", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 138, Bezeichnung = "Außenktr.: Scheiben/Wischer", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 139, Bezeichnung = "Außenktr.: Spiegel", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 140, Bezeichnung = "Außenktr.: Reifen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 141, Bezeichnung = "Außenktr.: Beleuchtung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 142, Bezeichnung = "Außenktr.: Kennz.(HU/AU)", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 143, Bezeichnung = "Funktionsk.: Beleuchtung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 144, Bezeichnung = "Funktionsk.: Bremslicht", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 145, Bezeichnung = "Funktionsk.: Blinklicht", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 146, Bezeichnung = "Funktionsk.: Hupe/Lichthupe", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 147, Bezeichnung = "Funktionsk.: Bremsen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });

                // IDs 148 to 165 are the only Fertigkeitsstufe10 entries. No later block returns
                // to this level, so they form a single contiguous run of 18.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 148, Bezeichnung = "Hauptverkehrszeiten", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe10 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 149, Bezeichnung = "Sonderrechte", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe10 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 150, Bezeichnung = "Hineintasten", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe10 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 151, Bezeichnung = "Partner. Verhalten", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe10 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 152, Bezeichnung = "Zeichensprache", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe10 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 153, Bezeichnung = "Verzicht auf Vorfahrt", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe10 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 154, Bezeichnung = "Fahren bei schlechter Witterung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe10 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 155, Bezeichnung = "Lüftung - Scheibenwischer", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe10 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 156, Bezeichnung = "Beleuchtung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe10 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 157, Bezeichnung = "Heizung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe10 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 158, Bezeichnung = "Beheizte Sonderausstattung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe10 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 159, Bezeichnung = "Energiesparende Nutzung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe10 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 160, Bezeichnung = "Witterung: Regen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe10 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 161, Bezeichnung = "Witterung: Aquaplaning", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe10 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 162, Bezeichnung = "Witterung: Wind", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe10 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 163, Bezeichnung = "Witterung: Nebel", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe10 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 164, Bezeichnung = "Witterung: Schnee", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe10 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 165, Bezeichnung = "Witterung: Eis", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe10 });

                // From ID 166 on, the list goes back to levels already used above, starting with a
                // single Fertigkeitsstufe1 entry. Fertigkeitsstufe1 thus ends with 16 entries, at
                // IDs 1 to 15 and 166. Past this point the blocks are smaller and their levels
                // jump back and forth, so position says nothing about level.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 166, Bezeichnung = "Handhabung des Kraftrades", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe1 });

                // IDs 167 to 174 add eight exercises to Fertigkeitsstufe2. The last two texts
                // recur as IDs 184 and 187 under Fertigkeitsstufe3, so the same wording exists at
                // two levels with separate IDs.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 167, Bezeichnung = "Geradeausfahrten mit Schritt", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe2 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 168, Bezeichnung = "Stop and Go", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe2 });
                // The measurement in parentheses, like the one in ID 172, is part of the display
                // text only; the object gets no numeric field for it here.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 169, Bezeichnung = "Kreisfahrten (9m)", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe2 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 170, Bezeichnung = "Anfahren in einer Steigung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe2 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 171, Bezeichnung = "Bremsen mit Verzögerung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe2 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 172, Bezeichnung = "Slalom (4x7m)", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe2 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 173, Bezeichnung = "Ausweichen nach Abbremsen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe2 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 174, Bezeichnung = "Ausweichen ohne Abbremsen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe2 });

                // IDs 175 to 187 add thirteen entries to Fertigkeitsstufe3. The turning and
                // moving-off variants use the same prefix-and-colon pattern as the first blocks,
                // with the place or slope after the colon.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 175, Bezeichnung = "Geradeausfahren mit Schritt", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 176, Bezeichnung = "Fahren eines Kreises", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 177, Bezeichnung = "Wenden: auf der Fahrbahn", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 178, Bezeichnung = "Wenden: in der Ebene", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 179, Bezeichnung = "Wenden: an Steigungen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 180, Bezeichnung = "Wenden: im Gefälle", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 181, Bezeichnung = "Anfahren: an Steigungen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 182, Bezeichnung = "Anfahren: im Gefälle", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 183, Bezeichnung = "Vollbremsen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                // The text is identical to that of ID 173, which is at Fertigkeitsstufe2; ID 187
                // below likewise matches ID 174.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 184, Bezeichnung = "Ausweichen nach Abbremsen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 185, Bezeichnung = "Gleichgewichtsübungen bei Schritt", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 186, Bezeichnung = "Fahren eines Slaloms", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 187, Bezeichnung = "Ausweichen ohne Abbremsen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });

                // ID 188 is a single addition to Fertigkeitsstufe4, placed far from the run at IDs
                // 43 to 75, and it is the only Fertigkeitsstufe4 entry outside that run.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 188, Bezeichnung = "Umweltschonendes Fahren", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe4 });

                // ID 189 likewise stands alone: one more Fertigkeitsstufe5 entry between the
                // Fertigkeitsstufe4 and Fertigkeitsstufe9 additions.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 189, Bezeichnung = "Lärmschutz", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });

                // IDs 190 to 194 extend Fertigkeitsstufe9 with five mechanical checks, and they
                // sit apart from the level's first run at IDs 129 to 147.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 190, Bezeichnung = "Bowdenzüge", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 191, Bezeichnung = "Lager: Lenkkopflager", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 192, Bezeichnung = "Lager: Schwingenlager", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 193, Bezeichnung = "Lager: Radlager", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 194, Bezeichnung = "Kette und Zahnriemen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });

                // IDs 195 to 206 all belong to Fertigkeitsstufe3 and share one text prefix before
                // the colon. That prefix is only part of Bezeichnung, and Uebungsthema gets no
                // separate category field here. Grouping these twelve entries therefore means
                // either matching the text or relying on the ID range.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 195, Bezeichnung = "Fahren mit Zügen: igO", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 196, Bezeichnung = "Fahren mit Zügen: agO", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 197, Bezeichnung = "Fahren mit Zügen: BAB", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 198, Bezeichnung = "Fahren mit Zügen: Kraftfahrstraße", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 199, Bezeichnung = "Fahren mit Zügen: besondere Situationen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 200, Bezeichnung = "Fahren mit Zügen: Kurven", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 201, Bezeichnung = "Fahren mit Zügen: Gefälle", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 202, Bezeichnung = "Fahren mit Zügen: Steigung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 203, Bezeichnung = "Fahren mit Zügen: Rangieren", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 204, Bezeichnung = "Fahren mit Zügen: Rückwärtsfahrten", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 205, Bezeichnung = "Fahren mit Zügen: Bahnübergang", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 206, Bezeichnung = "Fahren mit Zügen: Grundfahrübungen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });

                // IDs 207 to 213 add seven entries to Fertigkeitsstufe5. The text of ID 210
                // appears again as ID 218 under Fertigkeitsstufe7.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 207, Bezeichnung = "Abb.: enge Straßen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 208, Bezeichnung = "Abb.: Vorfahrtsstraßen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 209, Bezeichnung = "Queren von Vorfahrtsstraßen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 210, Bezeichnung = "Überholtwerden", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 211, Bezeichnung = "Kurvenreiche Strecken", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 212, Bezeichnung = "Benutzung des Seitenstreifens", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 213, Bezeichnung = "Entgegenkommen breiter Fahrzeuge", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });

                // IDs 214 and 217 share this text, the first at Fertigkeitsstufe6 and the second
                // at Fertigkeitsstufe7. IDs 214 to 216 are three of the four later
                // Fertigkeitsstufe6 additions; ID 244 is the fourth.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 214, Bezeichnung = "Geschwindigkeitsregelanlage", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe6 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 215, Bezeichnung = "Queren und Abbiegen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe6 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 216, Bezeichnung = "Rückwärtsfahren bei Dunkelheit", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe6 });

                // IDs 217 to 220 extend Fertigkeitsstufe7. Two of the four reuse texts already
                // listed under lower-numbered levels, those of IDs 214 and 210.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 217, Bezeichnung = "Geschwindigkeitsregelanlage", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe7 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 218, Bezeichnung = "Überholtwerden", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe7 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 219, Bezeichnung = "Entfernungsschätzung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe7 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 220, Bezeichnung = "Umkehrung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe7 });

                // IDs 221 to 233 form the largest late block: thirteen Fertigkeitsstufe9 entries
                // on coupling, checking and loading. Text prefixes repeated before the colons
                // group them visually within the block.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 221, Bezeichnung = "Anhänger an- und abkuppeln", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 222, Bezeichnung = "Prüfen: Verkehrssicherheit", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 223, Bezeichnung = "Prüfen: Elektrische Anlage", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 224, Bezeichnung = "Prüfen: Bremsanlage", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 225, Bezeichnung = "Zusammenstellen des Zuges", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 226, Bezeichnung = "Prüfen der Zugmasse: Leermasse", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 227, Bezeichnung = "Prüfen der Zugmasse: zul. Gesamtgewicht", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 228, Bezeichnung = "Prüfen der Zugmasse: Stützlast", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 229, Bezeichnung = "Ladung: Ladungssicherung", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 230, Bezeichnung = "Ladung: Prüfung des Aufbaus", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 231, Bezeichnung = "Ladung: Unterlegkeile", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 232, Bezeichnung = "Anhänger abstellen: Sichern gegen Wegrollen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 233, Bezeichnung = "Anhänger abstellen: Kenntlichmachen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe9 });

                // This block mixes levels entry by entry. ID 234 is Fertigkeitsstufe2, 235 to 239
                // are Fertigkeitsstufe11, 240 is Fertigkeitsstufe3, and 241 and 242 are
                // Fertigkeitsstufe12. An entry inserted here needs its level chosen explicitly,
                // because neighbouring lines do not share one.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 234, Bezeichnung = "Halten: ein- und aussteigen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe2 });
                // IDs 235 to 239 are the only entries with Fertigkeitsstufe11 in the whole list.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 235, Bezeichnung = "Rundgang um den Anhänger", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe11 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 236, Bezeichnung = "Zulässigkeit der Fahrzeugkombination prüfen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe11 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 237, Bezeichnung = "Sicherheitskontrollen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe11 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 238, Bezeichnung = "Ladungssicherung Anhänger", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe11 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 239, Bezeichnung = "Einweisung ins Zugfahrzeug", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe11 });
                // ID 240 returns to Fertigkeitsstufe3 between the Fertigkeitsstufe11 and
                // Fertigkeitsstufe12 entries, and it is the last entry of that level.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 240, Bezeichnung = "Enge Kurve mit Anhänger", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe3 });
                // IDs 241 and 242 are the only Fertigkeitsstufe12 entries, and Fertigkeitsstufe12
                // is the highest-numbered level name used in the list.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 241, Bezeichnung = "Übungen zum Rückwärtsfahren", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe12 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 242, Bezeichnung = "Rückwärts Einparken", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe12 });

                // The final three entries each go to a different level: 5, 6 and 7 in ID order. ID
                // 243 repeats the text of ID 18, which is at Fertigkeitsstufe2, so two entries
                // with the same name sit three levels apart.
                uthemen.Add(new Uebungsthema { UebungsthemaID = 243, Bezeichnung = "Umkehren", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe5 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 244, Bezeichnung = "Problematik des Rückwärtsfahrens", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe6 });
                uthemen.Add(new Uebungsthema { UebungsthemaID = 245, Bezeichnung = "Annäherung an Baustellen", Leistungsstufe = Leistungsstufe.Fertigkeitsstufe7 });

                // Returns the filled List typed as IEnumerable, holding 245 entries whose last ID
                // is 245. A new default topic keeps the rule that position equals ID minus one
                // only if it is appended at the end with ID 246. Nothing in this getter checks IDs
                // for gaps or duplicates, so a repeated number would go into the list unnoticed.
                return (uthemen);
            }
        }
    }
}
