/*
 * Carries the selection for one print job. Selected record IDs are stored as a comma-separated
 * string, and document IDs are stored as text.
 */
using System;
using System.Linq;

namespace lorleRix.Logik.Drucken
{
    public class DruckParameter
    {
        public String DokumentID { get; set; }
        public DruckDokumentTyp DokumentTyp { get; set; }
        /// <summary>
        /// Splits the CSV again on every read and returns an empty array when it is null.
        /// Int32.Parse throws if any entry is not an integer.
        /// </summary>
        public Int32[] AuswahlDatensaetze { get { if (AuswahlDatensaetzeCsv == null) { return new Int32[] { }; } return AuswahlDatensaetzeCsv.Split(',').Select(s => Int32.Parse(s)).ToArray(); } }
        public String AuswahlDatensaetzeCsv { get; set; }
        /// <summary>
        /// Returns 0 when DokumentID is null or not a number.
        /// </summary>
        public Int32 DokumentIDInteger { get { Int32 ret = 0; Int32.TryParse(DokumentID, out ret); return ret; } }
        public DateTime? Druckdatum { get; set; }
        public String AuswahlTextdokumente { get; set; }

        public DateTime? ZeitraumVon { get; set; }
        public DateTime? ZeitraumBis { get; set; }
        public Int32? Mindestsaldo { get; set; }
        public String DruckBerechtigungen { get; set; }
    }
}
