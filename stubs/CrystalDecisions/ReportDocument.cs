// Stand-in for Crystal Reports (a report renderer that can't be had here): the report document.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// A report with the data set and parameter values it was given. There is no layout: exporting
    /// writes a PDF that lists the report's name (its class name), its parameters, its visible text
    /// objects and the rows of every table of its data set.
    /// </summary>
    public class ReportDocument : IDisposable
    {
        private readonly List<KeyValuePair<string, object>> parameter = new List<KeyValuePair<string, object>>();
        private DataSet daten;

        public PrintOptions PrintOptions { get; } = new PrintOptions();

        public ReportDefinition ReportDefinition { get; } = new ReportDefinition();

        public void SetDataSource(DataSet dataSet)
        {
            daten = dataSet;
        }

        /// <summary>
        /// Sets a parameter; a second value for the same name replaces the first.
        /// </summary>
        public void SetParameterValue(string name, object val)
        {
            parameter.RemoveAll(p => p.Key == name);
            parameter.Add(new KeyValuePair<string, object>(name, val));
        }

        public Stream ExportToStream(ExportFormatType formatType)
        {
            if (formatType != ExportFormatType.PortableDocFormat)
            {
                throw new NotSupportedException("Only PDF export is supported: " + formatType);
            }
            bool quer = PrintOptions.PaperOrientation == PaperOrientation.Landscape;
            return new MemoryStream(PdfListe.Schreiben(GetType().Name, Zeilen(), quer), false);
        }

        /// <summary>
        /// Nothing to release: the document holds no native resources.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Adds a section to the layout, for a report class that names its sections.
        /// </summary>
        protected Section AddSection(string name)
        {
            return new Section(name);
        }

        /// <summary>
        /// Adds a text object to the layout and, when given, to one of its sections.
        /// </summary>
        protected TextObject AddTextObject(string name, string text, Section section = null, bool unterdrueckt = false)
        {
            var objekt = new TextObject(name, text);
            objekt.ObjectFormat.EnableSuppress = unterdrueckt;
            ReportDefinition.ReportObjects.Add(objekt);
            section?.ReportObjects.Add(objekt);
            return objekt;
        }

        /// <summary>
        /// The lines of the export; a line starting with "#" is a heading.
        /// </summary>
        private IEnumerable<string> Zeilen()
        {
            yield return "#Bericht " + GetType().Name;
            if (parameter.Count > 0)
            {
                yield return "#Parameter";
                foreach (var p in parameter)
                {
                    yield return "  " + p.Key + " = " + Wert(p.Value);
                }
            }
            var texte = ReportDefinition.ReportObjects.Cast<TextObject>()
                .Where(t => !t.ObjectFormat.EnableSuppress && !string.IsNullOrEmpty(t.Text)).ToList();
            if (texte.Count > 0)
            {
                yield return "#Textfelder";
                foreach (var t in texte)
                {
                    yield return "  " + t.Name + " = " + Wert(t.Text);
                }
            }
            if (daten == null)
            {
                yield return "#Keine Daten";
                yield break;
            }
            foreach (DataTable tabelle in daten.Tables)
            {
                var zeilen = tabelle.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted).ToList();
                yield return "#Tabelle " + tabelle.TableName + " (" + zeilen.Count + (zeilen.Count == 1 ? " Zeile)" : " Zeilen)");
                for (int i = 0; i < zeilen.Count; i++)
                {
                    var spalten = tabelle.Columns.Cast<DataColumn>()
                        .Select(c => c.ColumnName + "=" + Wert(zeilen[i][c]));
                    yield return "  " + (i + 1) + ": " + string.Join("; ", spalten);
                }
            }
        }

        private static string Wert(object wert)
        {
            if (wert == null || wert is DBNull)
            {
                return "";
            }
            if (wert is byte[] bytes)
            {
                return "(" + bytes.Length + " Bytes)";
            }
            // Line breaks inside a value are shown as "/", so each row stays one (wrapped) line.
            string text = Convert.ToString(wert, CultureInfo.CurrentCulture);
            return text.Replace("\r\n", "/").Replace('\n', '/').Replace('\r', '/');
        }
    }
}
