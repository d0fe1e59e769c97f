/*
 * Fills a typed dataset for a Crystal Reports pupil data sheet, with one row for each selected
 * pupil. It reads each pupil from FahrschulContext, along with the pupil's branch, licence class,
 * main instructor and contact entries. The report object comes from the caller and
 * GetEmptyReportDocument hands it back unchanged, while CreateDataSet builds the data that goes
 * into it. Optional values that are missing are shown as "-" or "Keine", so the sheet has no blank
 * fields. After each pupil's data row, a text row tied to that pupil's SchuelerID is added.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.DatenVertrag;
using lorleRix.DataAccess.FSDaten;
using System.Reflection;

namespace lorleRix.Logik.Drucken
{
    class FahrschuelerDatenblatt : DruckenBase
    {
        /// <summary>
        /// Report object passed in by the caller, kept so that GetEmptyReportDocument can return
        /// the same instance.
        /// </summary>
        ReportDocument doc;

        public FahrschuelerDatenblatt(string benutzername, CrystalDecisions.CrystalReports.Engine.ReportDocument doc)
            : base(benutzername)
        {
            this.doc = doc;
        }

        protected override ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
            // The context exists only for this call, so every lookup below must finish before the
            // dataset is returned.
            using (var db = new FahrschulContext(Benutzername, Fahrschule))
            {
                var ds = new lorleRix.Drucken.DataSources.Fahrschueler.FahrschuelerDatenblatt();
                // An id that matches no pupil is skipped without error, and an id listed twice
                // produces two rows.
                foreach (var id in parameter.AuswahlDatensaetze)
                {
                    var schueler = db.Schueler.Include("BeantragteKlasse").Include("Stammfahrlehrer").Include("Filiale").SingleOrDefault(x => x.SchuelerID == id);
                    if (schueler != null)
                    {
                        var schuelerRow = ds.Schueler.NewSchuelerRow();

                        schuelerRow.Anmeldedatum = schueler.Anmeldedatum == null ? "-" : Convert.ToDateTime(schueler.Anmeldedatum).ToShortDateString();
                        schuelerRow.Anrede = schueler.Anrede;
                        schuelerRow.Arbeitgeber = schueler.Arbeitgeber != null ? schueler.Arbeitgeber : "-";
                        // Reads the DisplayAttribute on the enum member that matches the current
                        // Ausbildungsstatus and prints its Name; if the member has no such
                        // attribute, indexing with [0] throws.
                        var configObject = (DisplayAttribute)schueler.Ausbildungsstatus.GetType().GetMember(schueler.Ausbildungsstatus.ToString()).First().GetCustomAttributes(typeof(DisplayAttribute), false)[0];
                        schuelerRow.AusbildungsStatus = configObject.Name;
                        schuelerRow.Beruf = schueler.Beruf != null ? schueler.Beruf : "-";
                        schuelerRow.Familienstand = Enum.GetName(typeof(Familienstand), schueler.Familienstand) != "" ? Enum.GetName(typeof(Familienstand), schueler.Familienstand) : "-";
                        // The branch is shown as "Nr. ", the id and the branch name, so id 3 with
                        // name Mitte gives "Nr. 3 Mitte"; Single throws if no Filiale row has that
                        // id.
                        schuelerRow.Filiale = schueler.FilialID == null ? "-" : "Nr. " + schueler.FilialID.ToString() +" "+ db.Filiale.Single(x => x.FilialID == schueler.FilialID).FilialName;
                        schuelerRow.Geburtsdatum = schueler.Geburtsdatum.ToShortDateString();
                        schuelerRow.Geburtsname = schueler.Geburtsname != null ? schueler.Geburtsname : "-";
                        schuelerRow.Geburtsort = schueler.Geburtsort != null ? schueler.Geburtsort : "-";
                        // BeantragteKlassenID must match exactly one Fuehrerscheinklasse,
                        // otherwise Single throws and the whole dataset fails.
                        schuelerRow.Klasse = db.Fuehrerscheinklasse.Single(x => x.KlasseID == schueler.BeantragteKlassenID).KlassenBezeichnung;
                        schuelerRow.Koerperbehinderung = schueler.Koerperbehinderung != null ? schueler.Koerperbehinderung : "Keine";
                        // Takes the first mobile contact with a value; there is no OrderBy, so if
                        // there are several, which one is printed is not fixed here.
                        var mobil = db.Kontakt.FirstOrDefault(x => x.SchuelerID == schueler.SchuelerID && x.KontaktArt == Kontaktart.Mobil && x.KontaktWert != null);
                        schuelerRow.MobilKontakt = mobil != null ? mobil.KontaktWert : "-";
                        schuelerRow.Name = schueler.Name;
                        schuelerRow.PlzOrt = schueler.Plz + " " + schueler.Ort;
                        schuelerRow.SchuelerCode = schueler.SchuelerCode;

                        schuelerRow.SchuelerNr = schueler.SchuelerNr;
                        schuelerRow.Sehhilfen = !schueler.Sehhilfen ? "Nein" : "Ja";
                        // The instructor is looked up twice, once for Vorname and once for Name,
                        // and both lookups must find exactly one Fahrlehrer.
                        schuelerRow.Stammfahrlehrer = schueler.StammfahrlehrerID == null ? "-" : db.Fahrlehrer.Single(x => x.FahrlehrerID == schueler.StammfahrlehrerID).Vorname + db.Fahrlehrer.Single(x => x.FahrlehrerID == schueler.StammfahrlehrerID).Name;
                        schuelerRow.Staatsangehoerigkeit = schueler.Staatsangehoerigkeit;
                        schuelerRow.Strasse = schueler.Strasse;
                        schuelerRow.SVADatum = schueler.SVADatum == null ? "-" : Convert.ToDateTime(schueler.SVADatum).ToShortDateString();
                        schuelerRow.SVAListenNr = schueler.SVAListenNr ?? "-";
                        var telefonKontakt = db.Kontakt.FirstOrDefault(x => x.SchuelerID == schueler.SchuelerID && x.KontaktArt == Kontaktart.Telefon && x.KontaktWert != null);
                        schuelerRow.TelefonKontakt = telefonKontakt != null ? telefonKontakt.KontaktWert : "-";
                        schuelerRow.Vorname = schueler.Vorname;
                        schuelerRow.SchuelerID = schueler.SchuelerID;
                        schuelerRow.Bemerkung = schueler.Bemerkungen == null ? "Keine" : schueler.Bemerkungen;
                        // The e-mail address is taken from the pupil record itself, not from the
                        // Kontakt table used for phone and mobile.
                        var eMailKontakt = schueler.EMail;
                        schuelerRow.EMailKontakt = eMailKontakt != null ? eMailKontakt : "-";
                        ds.Schueler.AddSchuelerRow(schuelerRow);
                        // Texts are loaded again for every pupil and attached under that pupil's
                        // SchuelerID, so each data row gets its own text row.
                        var texte = new Logik.Texte.Texte(this.Benutzer).GetText();
                        this.AddTexteRow(ds, texte, schueler.SchuelerID, parameter);
                    }
                }
                return ds;
            }
        }
    }
}
