/*
 * Loads default training guidelines from a CSV resource embedded in the assembly and turns the
 * names in it into database IDs. The constructor builds lookups from class designation to KlasseID
 * and from StandardLeistung to LeistungID, using only non-deleted rows. GetAusbildungsrichtlinien
 * then reads the CSV through CsvReader, skips the header and maps each row to an
 * Ausbildungsrichtlinie with its practice entries. A row that names a class or service not in
 * these lookups is dropped.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace lorleRix.Logik
{
    class Ausbildungsrichtlinien
    {
        /// <summary>
        /// Maps each class designation to its KlasseID, so CSV rows can name classes as text.
        /// </summary>
        private Dictionary<string, int> klassen = new Dictionary<string, int>();
        private Dictionary<StandardLeistung, int> leistungen = new Dictionary<StandardLeistung, int>();

        internal Ausbildungsrichtlinien(FahrschulContext fc)
        {
            foreach (Fuehrerscheinklasse k in fc.Fuehrerscheinklasse.Where(x => !x.Geloescht))
            {
                // For a duplicate designation the first class the query returns is kept, since Add
                // alone would throw on a second one.
                if (!klassen.ContainsKey(k.KlassenBezeichnung))
                    klassen.Add(k.KlassenBezeichnung, k.KlasseID);
            }

            // Only non-deleted standard services are keyed, by their StandardLeistung value, and
            // duplicates keep the first LeistungID.
            foreach (Leistung l in fc.Leistung.Where(x => !x.Geloescht && x.Ist_Standardleistung))
            {
                if (!leistungen.ContainsKey(l.Standardleistung))
                    leistungen.Add(l.Standardleistung, l.LeistungID);
            }


        }

        public List<Ausbildungsrichtlinie> GetAusbildungsrichtlinien()
        {
            List<Ausbildungsrichtlinie> retVal = new List<Ausbildungsrichtlinie>();

            CsvReader reader = new CsvReader();
            reader.OpenResource("lorleRix.Logik.Standardwerte.Ausbildungsrichtlinien.csv");
            reader.ReadLine(); // Skip Header Line;

            while (true)
            {
                string[] line = reader.ReadLine();
                if (line == null)
                    break;

                try
                {
                    Ausbildungsrichtlinie r = new Ausbildungsrichtlinie();
                    r.Antragsart = GetAntragsart(line[0]);
                    // A designation missing from klassen throws KeyNotFoundException, and the
                    // catch below then skips the whole row.
                    r.KlasseID = klassen[line[1]];

                    // An empty optional column leaves its property at the default value.
                    if (line[2] != "")
                        r.VorhandeneKlasseID = klassen[line[2]];
                    if (line[3] != "")
                        r.AnzahlGrundunterricht = int.Parse(line[3]);
                    if (line[4] != "")
                        r.DauerGrundunterricht = int.Parse(line[4]);
                    if (line[5] != "")
                        r.AnzahlErweiterungsunterricht = int.Parse(line[5]);
                    if (line[6] != "")
                        r.DauerErweiterungsunterricht = int.Parse(line[6]);
                    if (line[7] != "")
                        r.PraktischePruefung = bool.Parse(line[7]);
                    r.AusbildungsrichtliniePraxis = new List<AusbildungsrichtliniePraxis>();
                    // Column 8 holds comma-separated practice entries of the form
                    // name;count;duration. The surrounding quotes are still there because the
                    // splitter keeps them. For example, Name;5;45 gives Anzahl 5 and Dauer 45 for
                    // the service whose StandardLeistung is Name.
                    string[] praxisFelder = line[8].Trim('"').Split(',');
                    if (!string.IsNullOrWhiteSpace(line[8].Trim('"')))
                    {
                        foreach (string pfi in praxisFelder)
                        {
                            string[] pf = pfi.Split(';');
                            r.AusbildungsrichtliniePraxis.Add(new AusbildungsrichtliniePraxis
                                {
                                    LeistungID = leistungen[(StandardLeistung)Enum.Parse(typeof(StandardLeistung), pf[0])],
                                    Anzahl = int.Parse(pf[1]),
                                    Dauer = int.Parse(pf[2])
                                }
                            );
                        }
                    }
                    retVal.Add(r);
                }
                catch (KeyNotFoundException)
                {
                }
                
            }
            return retVal;
        }

        private Antragsart GetAntragsart(string name)
        {
            return (Antragsart)Enum.Parse(typeof(Antragsart), name);
        }
    }


    class CsvReader
    {
        TextReader reader;
        /// <summary>
        /// The pattern splits on a semicolon only when an even number of double quotes follows it
        /// up to the line end. So it splits only outside quoted fields, and the inner semicolons of
        /// a quoted practice list stay in one field.
        /// </summary>
        Regex csvParser = new Regex(";(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))");

        public void OpenResource(string name)
        {
            var asm = System.Reflection.Assembly.GetExecutingAssembly();
            var resNames = asm.GetManifestResourceNames();

            // The resource is looked up by its full manifest name in the assembly that defines
            // CsvReader. The reader stays open for the later ReadLine calls.
            Stream stream = this.GetType().Assembly.
                GetManifestResourceStream(name);
            reader = new StreamReader(stream);
        }

        public string[] ReadLine()
        {
            string line = reader.ReadLine();
            // null marks the end of the stream and ends the caller's loop.
            if (line == null)
                return null;
            return csvParser.Split(line);
        }
    }
}
