/*
 * Fills the Filialliste report dataset with one row per branch whose Geloescht flag is false, and
 * returns the report document given to the constructor unchanged. CreateDataSet opens a
 * FahrschulContext for the base class's Benutzername and Fahrschule. Into each row it copies the
 * address fields, up to three contacts and the remark. After each row it fetches a fresh text and
 * calls AddTexteRow with that branch's FilialID.
 */
using System.Linq;

namespace lorleRix.Logik.Drucken
{
    internal class Filialliste : DruckenBase
    {
        /// <summary>
        /// Report document supplied by the caller; GetEmptyReportDocument returns it as is, so this
        /// class never creates or configures a report itself.
        /// </summary>
        CrystalDecisions.CrystalReports.Engine.ReportDocument doc;

        public Filialliste(string benutzername, CrystalDecisions.CrystalReports.Engine.ReportDocument doc) : base(benutzername)
        {
            this.doc = doc;
        }

        protected override CrystalDecisions.CrystalReports.Engine.ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        protected override System.Data.DataSet CreateDataSet(DruckParameter parameter)
        {
            using (var ctx = new DataAccess.FSDaten.FahrschulContext(Benutzername, Fahrschule))
            {
                var daten = new lorleRix.Drucken.DataSources.DsFahrlehrer.Filialliste();

                // The query runs only when the foreach enumerates it, while the context is still
                // open.
                var filialen = ctx.Filiale.Where(x => x.Geloescht == false);

                foreach (var filiale in filialen)
                {
                    var filialeRow =  daten.Filiale.NewFilialeRow();

                    #region Werte
                    filialeRow.FilialID = filiale.FilialID;
                    // The number gets a fixed prefix, so branch 3 prints as "Nr. 3".
                    filialeRow.FilialNr = "Nr. " + filiale.FilialNr.ToString();

                    // Null text columns become empty strings, so every string column of the row
                    // gets a value.
                    filialeRow.Name = filiale.FilialName ?? "";
                    filialeRow.Straße = filiale.Strasse ?? "";
                    filialeRow.PLZ = filiale.Plz ?? "";
                    filialeRow.Ort = filiale.Ort ?? "";

                    // All nine contact columns start empty, so a branch with fewer than three
                    // contacts still has every column filled.
                    filialeRow.KontaktArt1 = "";
                    filialeRow.KontaktWert1 = "";
                    filialeRow.KontaktBemerkung1 = "";
                    filialeRow.KontaktArt2 = "";
                    filialeRow.KontaktWert2 = "";
                    filialeRow.KontaktBemerkung2 = "";
                    filialeRow.KontaktArt3 = "";
                    filialeRow.KontaktWert3 = "";
                    filialeRow.KontaktBemerkung3 = "";

                    if (filiale.Kontakte != null)
                    {                                       
                        // Three contacts with different KontaktIDs are searched. With an empty
                        // list all three are null. With one contact the second and third are null,
                        // and the third search stops at its first comparison before it reads
                        // zweiterKontakt.
                        DatenVertrag.Kontakt ersterKontakt = filiale.Kontakte.FirstOrDefault();
                        DatenVertrag.Kontakt zweiterKontakt = filiale.Kontakte.FirstOrDefault(x => x.KontaktID != ersterKontakt.KontaktID);
                        DatenVertrag.Kontakt dritterKontakt = filiale.Kontakte.FirstOrDefault(x => x.KontaktID != ersterKontakt.KontaktID && x.KontaktID != zweiterKontakt.KontaktID);
                        
                        // A found contact only decides whether a slot is filled; the values are
                        // read by position, slot 1 from Kontakte[0], slot 2 from Kontakte[1] and
                        // slot 3 from Kontakte[2].
                        if (ersterKontakt != null)
                        {
                            filialeRow.KontaktArt1 = filiale.Kontakte[0].KontaktArt.ToString() ?? "";
                            filialeRow.KontaktWert1 = filiale.Kontakte[0].KontaktWert ?? "";
                            filialeRow.KontaktBemerkung1 = filiale.Kontakte[0].Bemerkung ?? "";
                        }

                        if (zweiterKontakt != null)
                        { 
                            filialeRow.KontaktArt2 = filiale.Kontakte[1].KontaktArt.ToString() ?? "";
                            filialeRow.KontaktWert2 = filiale.Kontakte[1].KontaktWert ?? "";
                            filialeRow.KontaktBemerkung2 = filiale.Kontakte[1].Bemerkung ?? "";
                        }

                        if (dritterKontakt != null)
                        { 
                        filialeRow.KontaktArt3 = filiale.Kontakte[2].KontaktArt.ToString() ?? "";
                        filialeRow.KontaktWert3 = filiale.Kontakte[2].KontaktWert ?? "";
                        filialeRow.KontaktBemerkung3 = filiale.Kontakte[2].Bemerkung ?? "";
                        }
                    }                   

                    filialeRow.Bemerkung = filiale.Bemerkung ?? "";

                    #endregion

                    daten.Filiale.AddFilialeRow(filialeRow);

                    // Texte zuordnen
                    var textController = new lorleRix.Logik.Texte.Texte(Benutzer);
                    DatenVertrag.Text text = textController.GetText();
                    // The branch's FilialID is passed as the id argument, together with the
                    // fetched text and the print parameters.
                    AddTexteRow(daten, text, filiale.FilialID, parameter);
                }

                // The context is disposed when the using block exits, after all lookups above have
                // finished.
                return daten;
            }
        }
    }
}
