/*
 * Builds the data behind a student account statement report and computes balances for all
 * students. The caller supplies a prepared ReportDocument, which GetEmptyReportDocument hands back
 * unchanged. CreateDataSet fills one student row per selected ID, together with that student's
 * service rows and payment rows. Depending on the two flags, those rows are listed one per record
 * or merged by key. Each student row carries the service total, the payment total and their
 * difference, and the report's Kontostand text object is relabelled from the sign of that
 * difference. saldoBerechnen applies the same filters and sign rules without building a data set
 * and returns one balance per student.
 */
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.DatenVertrag;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Drucken.DataSources.Fahrschueler;
using lorleRix.Logik.Texte;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace lorleRix.Logik.Drucken
{
    public class KontoauszugSchueler : DruckenBase
    {
        /// <summary>
        /// The report to fill. It is returned by GetEmptyReportDocument and also changed in
        /// CreateDataSet, where its Kontostand text object gets a new label.
        /// </summary>
        private ReportDocument doc=null;

        /// <summary>
        /// When true, each service record becomes its own row. When false, records with the same
        /// service, teacher code and class are merged into one row.
        /// </summary>
        private bool leistungenEinzeln = true;
        /// <summary>
        /// When true, each booking becomes its own payment row. When false, a student's bookings
        /// are merged into one row per payment type.
        /// </summary>
        private bool zahlungenEinzeln = true;

        /// <summary>
        /// Keeps the report and both flags for later CreateDataSet calls; the user name goes to the
        /// base class.
        /// </summary>
        public KontoauszugSchueler(string benutzername, ReportDocument doc, bool leistungenEinzeln, bool zahlungenEinzeln)
            : base(benutzername)
        {
            this.doc = doc;
            this.leistungenEinzeln = leistungenEinzeln;
            this.zahlungenEinzeln = zahlungenEinzeln;

        }
        /// <summary>
        /// One computed balance from saldoBerechnen: positive means services exceed payments,
        /// negative means the student has credit.
        /// </summary>
        public struct Schuelersaldo
        {
            public int schuelerID;
            public decimal schuelersaldo;
        }


        /// <summary>
        /// Returns the document passed to the constructor rather than a new one, so the instance
        /// that receives the data is the same one whose Kontostand label is changed.
        /// </summary>
        protected override ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        /// <summary>
        /// For every ID in parameter.AuswahlDatensaetze a student row is built, and the student's
        /// services and payments are added as rows carrying the same SchuelerID. Both sums are
        /// taken while those rows are added, and the student row goes into its table only once the
        /// balance is known. An empty selection yields no student rows.
        /// </summary>
        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
            using (FahrschulContext db = new FahrschulContext(this.Benutzername, this.Fahrschule))
            {
                DsKontoauszug ds = new DsKontoauszug();

                foreach (int id in parameter.AuswahlDatensaetze)
                {

                    // Single throws when no student or more than one student has this ID, so every
                    // selected ID must exist exactly once. Filiale and BeantragteKlasse are loaded
                    // eagerly because both are read below without null checks.
                    var schueler = db.Schueler.Include("Filiale").Include("BeantragteKlasse").Single(x => x.SchuelerID == id);

                    var row = ds.Schueler.NewSchuelerRow();

                    row.SchuelerID = schueler.SchuelerID;
                    row.Anrede = schueler.Anrede;
                    row.Vorname = schueler.Vorname;
                    row.Name = schueler.Name;
                    row.Strasse = schueler.Strasse;
                    row.PlzOrt = schueler.Plz + " " + schueler.Ort;
                    row.SchuelerNr = schueler.SchuelerNr;
                    // A missing registration date is shown as an empty text.
                    row.Anmeldedatum = schueler.Anmeldedatum.HasValue ? schueler.Anmeldedatum.Value.ToShortDateString() : "";
                    // Branch number and name are joined, so branch 3 named Mitte gives "Nr. 3
                    // Mitte".
                    row.Filiale = "Nr. " + schueler.Filiale.FilialNr.ToString() + " " + schueler.Filiale.FilialName;
                    row.BeantragteKlasse = schueler.BeantragteKlasse.KlassenBezeichnung;
                    // Each existing class is appended with a leading space, so classes B and A1
                    // give " B A1". With no classes the text stays empty.
                    row.VorhandeneKlasse = "";
                    if (schueler.VorhandeneKlassen != null)
                    {
                        foreach (var kl in schueler.VorhandeneKlassen.ToList())
                        {
                            row.VorhandeneKlasse += " " + kl.Klasse;
                        }
                    }
                    row.SchuelerCode = schueler.SchuelerCode;

                    // Every student row gets ParentID 1, the same value passed to AddTexteRow
                    // after the loop.
                    row.ParentID = 1;

                    // Both sums start at zero and grow as the service and payment rows are added
                    // below.
                    row.SummeZuZahlen = 0;
                    row.SummeBereitsGezahlt = 0;



                    if (leistungenEinzeln)
                    {
                        // Only services that are neither deleted nor marked Dirty count. The
                        // grouped branch and saldoBerechnen use the same filter.
                        foreach (var leistung in db.LeistungListe.Include("Klasse").Include("Fahrlehrer").Include("Leistung").
                            Where(e => e.SchuelerID == schueler.SchuelerID && e.Geloescht == false && e.Dirty == false))
                        {

                            var rowLeistung = ds.Leistungen.NewLeistungenRow();
                            rowLeistung.DatumString = leistung.Datum.ToShortDateString();
                            rowLeistung.DatumDateTime = leistung.Datum;
                            if (leistung.Klasse != null)
                            {
                                rowLeistung.Klasse = (leistung.Klasse).KlassenBezeichnung;
                            }
                            else
                            {
                                rowLeistung.Klasse = "";
                            }

                            rowLeistung.Leistungsbeschreibung = leistung.Leistung.LeistungName;
                            if (leistung.Dauer != null)
                            {
                                rowLeistung.Minuten = leistung.Dauer.Value;
                                // Minutes are shown as whole 45-minute lessons followed by the
                                // remaining minutes, so 100 minutes give "2 / 10".
                                rowLeistung.UnterrichtsStunden = (rowLeistung.Minuten / 45).ToString() + " / " + (rowLeistung.Minuten % 45).ToString();
                            }
                            else
                            {
                                rowLeistung.Minuten = 0;
                                rowLeistung.UnterrichtsStunden = "";
                            }

                            if (leistung.Fahrlehrer != null)
                            {
                                rowLeistung.Lehrer = leistung.Fahrlehrer.FahrlehrerCode;
                            }
                            else
                            {
                                rowLeistung.Lehrer = "";
                            }

                            // Preis, SchuelerID and LeistungID are nullable and read with Value,
                            // which throws if a service lacks any of them.
                            rowLeistung.Preis = leistung.Preis.Value;
                            rowLeistung.SchuelerID = leistung.SchuelerID.Value;
                            rowLeistung.LeistungListeID = leistung.LeistungListeID;
                            rowLeistung.LeistungID = leistung.LeistungID.Value;

                            // The price is added to the amount due together with the row, so the
                            // total always matches the listed rows.
                            row.SummeZuZahlen += rowLeistung.Preis;

                            ds.Leistungen.AddLeistungenRow(rowLeistung);

                        }
                    }
                    else
                    {
                        foreach (var leistung in db.LeistungListe.Include("Klasse").Include("Fahrlehrer").Include("Leistung").
                            Where(e => e.SchuelerID == schueler.SchuelerID && e.Geloescht == false && e.Dirty == false))
                        {

                            string fahrlehrercode = "";
                            if (leistung.Fahrlehrer != null)
                            {
                                fahrlehrercode = leistung.Fahrlehrer.FahrlehrerCode.ToString();
                            }
                            string klassenbezeichnung = "";
                            if (leistung.Klasse != null)
                            {
                                klassenbezeichnung = leistung.Klasse.KlassenBezeichnung;
                            }

                            // The Leistungen table holds the rows of every student processed so
                            // far, so the lookup also filters on SchuelerID. The key is service,
                            // teacher code and class. A missing teacher or class is represented by
                            // an empty string, so it matches rows built the same way.
                            var foundRows = from e in ds.Leistungen.Where(e => e.SchuelerID == schueler.SchuelerID
                                                                                     && e.LeistungID == leistung.LeistungID
                                                                                     && e.Lehrer==fahrlehrercode
                                                                                     && e.Klasse==klassenbezeichnung)
                                            select e;

                            // On a match the record is folded into the existing row. The date text
                            // is cleared because the row now covers several dates, and price and
                            // minutes are added. DatumDateTime, LeistungListeID and the
                            // description keep the values of the first record.
                            if (foundRows.Count() > 0)
                            {
                                var rowLeistung = foundRows.First();
                                rowLeistung.BeginEdit();
                                rowLeistung.DatumString = "";
                                if (leistung.Dauer != null)
                                {
                                    // A record without Dauer leaves the minutes unchanged.
                                    // Otherwise the lesson text is recomputed from the new total,
                                    // so 50 plus 45 minutes show "2 / 5".
                                    rowLeistung.Minuten += leistung.Dauer.Value;
                                    rowLeistung.UnterrichtsStunden = (rowLeistung.Minuten / 45).ToString() + " / " + (rowLeistung.Minuten % 45).ToString();
                                }
                                rowLeistung.Preis += leistung.Preis.Value;
                                row.SummeZuZahlen += leistung.Preis.Value;
                                // AcceptChanges ends the edit begun above and commits the row's
                                // new values.
                                rowLeistung.AcceptChanges();
                            }
                            else
                            {
                                // The first record for a key creates a row exactly as in the
                                // per-record branch.
                                var rowLeistung = ds.Leistungen.NewLeistungenRow();
                                rowLeistung.DatumString = leistung.Datum.ToShortDateString();
                                rowLeistung.DatumDateTime = leistung.Datum;
                                if (leistung.Klasse != null)
                                {
                                    rowLeistung.Klasse = (leistung.Klasse).KlassenBezeichnung;
                                }
                                else
                                {
                                    rowLeistung.Klasse = "";
                                }

                                rowLeistung.Leistungsbeschreibung = leistung.Leistung.LeistungName;
                                if (leistung.Dauer != null)
                                {
                                    rowLeistung.Minuten = leistung.Dauer.Value;
                                    rowLeistung.UnterrichtsStunden = (rowLeistung.Minuten / 45).ToString() + " / " + (rowLeistung.Minuten % 45).ToString();
                                }
                                else
                                {
                                    rowLeistung.Minuten = 0;
                                    rowLeistung.UnterrichtsStunden = "";
                                }

                                if (leistung.Fahrlehrer != null)
                                {
                                    rowLeistung.Lehrer = leistung.Fahrlehrer.FahrlehrerCode;
                                }
                                else
                                {
                                    rowLeistung.Lehrer = "";
                                }

                                rowLeistung.Preis = leistung.Preis.Value;
                                rowLeistung.SchuelerID = leistung.SchuelerID.Value;
                                rowLeistung.LeistungListeID = leistung.LeistungListeID;
                                rowLeistung.LeistungID = leistung.LeistungID.Value;

                                row.SummeZuZahlen += rowLeistung.Preis;

                                ds.Leistungen.AddLeistungenRow(rowLeistung);

                            }

                        }

                    }
                    


                    // Only bookings that are not deleted and not tied to an outgoing invoice count
                    // as payments, in both display modes.
                    foreach (var zahlung in db.Buchung
                        .Where(e => e.SchuelerID == schueler.SchuelerID
                            && e.AusgangsrechnungID == null && e.Geloescht == false))
                    {
                        if (zahlungenEinzeln)
                        {
                            var rowZah = ds.Zahlungen.NewZahlungenRow();

                            rowZah.DatumString = zahlung.Datum.ToShortDateString();
                            rowZah.DatumDateTime = zahlung.Datum;
                            // A cancellation is entered with its HabenBetrag negated and lowers
                            // the paid total; any other booking adds its SollBetrag. For example,
                            // bookings of 200 and 100 plus a cancellation of 50 give a paid total
                            // of 250.
                            if(zahlung.Vorgang==Vorgang.Ausgangsstorno)
                            {
                                rowZah.Betrag = -zahlung.HabenBetrag.Value;
                                row.SummeBereitsGezahlt -= zahlung.HabenBetrag.Value;
                            }
                            else
                            {
                                rowZah.Betrag = zahlung.SollBetrag.Value;
                                row.SummeBereitsGezahlt += zahlung.SollBetrag.Value;
                            }
                                
                            rowZah.ZahlungID = zahlung.BuchungID;
                            rowZah.Zahlungsart = zahlung.Zahlungsart.ToString();
                            rowZah.SchuelerID = zahlung.SchuelerID.Value;

                            ds.Zahlungen.AddZahlungenRow(rowZah);
                        }
                        else
                        {
                             // Payments are merged per student and payment type, compared by the
                             // payment type's text. The merged row keeps the first booking's ID
                             // and date value but clears its date text, and its Betrag becomes the
                             // signed sum of all merged bookings.
                             var foundRows = from e in ds.Zahlungen.Where(e => e.SchuelerID == schueler.SchuelerID
                                                                                    && e.Zahlungsart==zahlung.Zahlungsart.ToString())
                                            select e;
                             if (foundRows.Count() > 0)
                            {
                                var rowZah = foundRows.First();
                                rowZah.BeginEdit();
                                rowZah.DatumString = "";

                                if (zahlung.Vorgang == Vorgang.Ausgangsstorno)
                                {
                                    rowZah.Betrag -= zahlung.HabenBetrag.Value;
                                    row.SummeBereitsGezahlt -= zahlung.HabenBetrag.Value;
                                }
                                else
                                {
                                    rowZah.Betrag += zahlung.SollBetrag.Value;
                                    row.SummeBereitsGezahlt += zahlung.SollBetrag.Value;
                                }
                                rowZah.AcceptChanges();
                            }
                            else
                            {
                                var rowZah = ds.Zahlungen.NewZahlungenRow();

                                rowZah.DatumString = zahlung.Datum.ToShortDateString();
                                rowZah.DatumDateTime = zahlung.Datum;
                                if (zahlung.Vorgang == Vorgang.Ausgangsstorno)
                                {
                                    rowZah.Betrag = -zahlung.HabenBetrag.Value;
                                    row.SummeBereitsGezahlt -= zahlung.HabenBetrag.Value;
                                }
                                else
                                {
                                    rowZah.Betrag = zahlung.SollBetrag.Value;
                                    row.SummeBereitsGezahlt += zahlung.SollBetrag.Value;
                                }

                                rowZah.ZahlungID = zahlung.BuchungID;
                                rowZah.Zahlungsart = zahlung.Zahlungsart.ToString();
                                rowZah.SchuelerID = zahlung.SchuelerID.Value;

                                ds.Zahlungen.AddZahlungenRow(rowZah);
                            }
                        }
                    }

                    // A positive balance means the student still owes money; a negative one means
                    // credit. For example, 900 due and 1000 paid give -100.
                    row.Kontostand = row.SummeZuZahlen - row.SummeBereitsGezahlt;
                    // The label belongs to the report definition, not to the data set. It is
                    // reassigned for each student from the sign of that student's balance,
                    // together with today's date.
                    TextObject txt = doc.ReportDefinition.ReportObjects["Kontostand"] as TextObject;
                    
                    if (row.Kontostand >= 0)
                    {
                        txt.Text = "Kontostand (noch zu zahlen) am " + DateTime.Now.ToString("dd.MM.yyy") + ":";
                    }
                    else
                    {
                        txt.Text = "Kontostand (Guthaben) am " + DateTime.Now.ToString("dd.MM.yyy") + ":";
                    }

                    // The row is added only now, so it carries the final sums and balance.
                    ds.Schueler.AddSchuelerRow(row);

                }

                // The texts are loaded and added once, after all students, with the value 1 that
                // matches the students' ParentID.
                var texteLogik = new Texte.Texte(base.Benutzer);
                var texteData = texteLogik.GetText();

                AddTexteRow(ds, texteData, 1, parameter);

                return ds;
            }
        }

        /// <summary>
        /// Computes a balance for every student in the database, using the statement's filters and
        /// sign rule: services count as due, payments as paid, and the result is due minus paid.
        /// Services are summed in full regardless of the flags, and nothing is written to a data
        /// set or to the report.
        /// </summary>
        public List<Schuelersaldo> saldoBerechnen(int schuelerID)
        {

            using (FahrschulContext db = new FahrschulContext(this.Benutzername, this.Fahrschule))
            {


                List<Schuelersaldo> saldolist = new List<Schuelersaldo>();

                foreach (var schueler in db.Schueler)
                {
                    // schuelerID is set to the current student here. It is the key for the payment
                    // query and the ID stored in the result entry.
                    schuelerID = schueler.SchuelerID;
                    decimal sollsumme = 0;
                    decimal habensumme = 0;

                    foreach (var leistung in db.LeistungListe.Include("Klasse").Include("Fahrlehrer").Include("Leistung").
                            Where(e => e.SchuelerID == schueler.SchuelerID && e.Geloescht == false && e.Dirty == false))
                    {
                        decimal leistungpreis = leistung.Preis.Value;
                        
                        schuelerID = leistung.SchuelerID.Value;
                        // Prices simply accumulate, so services of 300 and 200 give a due sum of
                        // 500.
                        sollsumme = sollsumme + leistungpreis;
                    }




                    // Like the statement, only bookings not tied to an outgoing invoice count, and
                    // a cancellation takes its amount from HabenBetrag and is subtracted.
                    foreach (var zahlung in db.Buchung
                        .Where(e => e.SchuelerID == schuelerID
                             && e.AusgangsrechnungID == null && e.Geloescht == false))
                    {
                        // Payments are summed regardless of how they are shown on the statement.
                        schuelerID = zahlung.SchuelerID.Value;

                        if (zahlung.Vorgang == Vorgang.Ausgangsstorno)
                        {
                            habensumme = habensumme - zahlung.HabenBetrag.Value;
                        }
                        else
                        {
                            habensumme = habensumme + zahlung.SollBetrag.Value;
                        }
                    }

                    // Due minus paid, as on the statement: a due sum of 500 and payments of 300
                    // give 200 still owed.
                    decimal brutto = sollsumme - habensumme;

                    Schuelersaldo saldo= new Schuelersaldo();
                        saldo.schuelerID = schuelerID;
                        saldo.schuelersaldo = brutto;

                        // Each student adds exactly one entry. A student with no services and no
                        // payments gets a balance of 0.
                        saldolist.Add(saldo);
                }

                return saldolist;
            }
        }
    }
}
