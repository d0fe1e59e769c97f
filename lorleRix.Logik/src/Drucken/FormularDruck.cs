/*
 * Fills the fields of a stored print form with data for selected students and the driving school,
 * and renders the result as a PDF. LadeFormulardaten lists the active forms so one can be chosen.
 * CreatePdf loads that form, the chosen students and the school texts into instance fields, and
 * then calls the FelderFuellen overloads. These rebuild the form's page list so that every student
 * gets a filled copy of every active page, which is handed to FormularRenderer. Each field's value
 * depends on its FeldTyp name. Any failure while filling a single field leaves that field blank
 * instead of stopping the print.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DataAccess.GlobalContext;
using lorleRix.Drucken;
using lorleRix.DatenVertrag;
using lorleRix.DatenVertrag.GlobalDB;
using lorleRix.Logik.Benutzerverwaltung;
using System;
using System.Collections.Generic;
using System.Linq;
using lorleRix.Logik.Texte;

namespace lorleRix.Logik.Drucken
{
    /// <summary>
    /// Holds per-call state in its fields: CreatePdf sets them before filling, and the per-field
    /// FelderFuellen reads them.
    /// </summary>
    public class FormularDruck : LogikBase
    {
        /// <summary>
        /// School texts for the current user (name, address, place, Kennziffer), loaded by
        /// CreatePdf.
        /// </summary>
        private Text text;
        /// <summary>
        /// School record used only for the school telephone number.
        /// </summary>
        private lorleRix.DatenVertrag.braneliaDB.Fahrschule fahrschule;
        /// <summary>
        /// Parameters of the current CreatePdf call; the date fields read Druckdatum from here.
        /// </summary>
        private DruckParameter parameter;

        public FormularDruck(string benutzername) : base(benutzername) { }

        /// <summary>
        /// Returns one array per active form, sorted by form name, as [Kategorie, FormularID as
        /// text, FormularName, Bemerkung or ""]; an empty list gives an empty array.
        /// </summary>
        public string[][] LadeFormulardaten()
        {
            using (var context = new GlobalContext(Benutzername, Fahrschule))
            {
                var data = new List<string[]>();
                foreach (var formular in from x in context.Formular 
                                         where x.Aktiv
                                         orderby x.FormularName
                                         select x)
                {
                    data.Add(new string[] { formular.Kategorie, formular.FormularID.ToString(), formular.FormularName, formular.Bemerkung ?? ""});
                }

                return data.ToArray();
            }
        }

        public byte[] CreatePdf(DruckParameter parameter)
        {
            using (var fsContext = new FahrschulContext(Benutzername, Fahrschule))
            using (var globalDb = new GlobalContext(Benutzername, Fahrschule))
            {
                // Loads pages and their fields in the same query because FelderFuellen walks both;
                // Single throws if no form has the requested ID.
                var formular = globalDb.Formular.Include("Seiten.Felder").Single(x => x.FormularID == parameter.DokumentIDInteger);
                var schuelerIDs = parameter.AuswahlDatensaetze;
                // Students whose IDs are not in the database are simply missing from the result;
                // the includes cover every navigation the field switch reads.
                var schueler = fsContext.Schueler.Include("BeantragteKlasse.MehrfachklassenGrundklassen")
                    .Include("KontaktListe")
                    .Include("VorhandeneKlassen")
                    .Include("Leistungen.Leistung")
                    .Where(s => schuelerIDs.Contains(s.SchuelerID)).ToArray();
                // These three assignments must come before FelderFuellen, since the per-field
                // overload reads text, fahrschule and parameter and would fail on every field that
                // uses them.
                text = new Texte.Texte(Benutzer).GetText();
                fahrschule = Grundfunktionen.GetFahrschule(Fahrschule);
                this.parameter = parameter;

                FelderFuellen(formular, schueler);

                // The loaded form object is rendered after its Seiten list has been replaced with
                // the filled copies.
                return FormularRenderer.CreatePdf(formular);

            }
        }

        /// <summary>
        /// Rebuilds formular.Seiten so that it holds one filled copy of each active page per
        /// student, grouped by student. For example, 3 students and active pages 1 and 2 give 6
        /// pages: S1P1, S1P2, S2P1, S2P2, S3P1, S3P2. No students gives an empty page list.
        /// </summary>
        private void FelderFuellen(Formular formular, DatenVertrag.Schueler[] schueler)
        {
            // Takes a snapshot of the active pages in page order before the list is replaced;
            // inactive pages are dropped from the output.
            var seiten = formular.Seiten.Where(x => x.Aktiv).OrderBy(x => x.SeiteNr).ToList();
            formular.Seiten = new List<Seite>();

            foreach (var s in schueler)
            {
                foreach (var seite in seiten)
                {
                    // Copies only offsets and template, so the original page is never changed and
                    // can be reused for the next student.
                    var formularSeite = new Seite()
                    {
                        KorrekturX = seite.KorrekturX,
                        KorrekturY = seite.KorrekturY,
                        Vorlage = seite.Vorlage,
                        Felder = new List<Feld>()

                    };

                    foreach (var feld in seite.Felder)
                    {
                        // Each field copy keeps only position and type; its Text is set by the
                        // per-field overload.
                        var formularFeld = new Feld()
                        {
                            PosX = feld.PosX,
                            PosY = feld.PosY,
                            FeldTyp = feld.FeldTyp
                        };

                        FelderFuellen(formularFeld, s);
                        formularSeite.Felder.Add(formularFeld);
                    }

                    formular.Seiten.Add(formularSeite);

                }

            }
        }

        /// <summary>
        /// Sets f.Text from the field's type name. Text is cleared first, so any exception leaves
        /// an empty field: an unknown type name, a null date read through .Value, a missing
        /// telephone contact, an empty VorhandeneKlassen list, or a null value reaching
        /// wert.ToString().
        /// </summary>
        private void FelderFuellen(Feld f, DatenVertrag.Schueler schueler)
        {
            try
            {
                object wert = "";
                f.Text = "";
                // The stored string must exactly match a FeldTyp member name, because Enum.Parse
                // is case-sensitive here.
                switch ((FeldTyp)System.Enum.Parse(typeof(FeldTyp), f.FeldTyp))
                {
                    case FeldTyp.DatumHeute:
                        // Druckdatum is nullable; if no print date is given, .Value throws and the
                        // field stays blank.
                        wert = parameter.Druckdatum.Value.ToShortDateString();
                        break;
                    case FeldTyp.OrtUndDatumHeute:
                        wert = text.Ort + ", " + parameter.Druckdatum.Value.ToShortDateString();
                        break;
                    case FeldTyp.SchuelerName:
                        wert = schueler.Name;
                        break;
                    case FeldTyp.SchuelerVorname:
                        wert = schueler.Vorname;
                        break;
                    case FeldTyp.SchuelerVornameName:
                        wert = schueler.Name + ", " + schueler.Vorname;
                        break;
                    case FeldTyp.SchuelerAnrede:
                        wert = schueler.Anrede;
                        break;
                    case FeldTyp.SchuelerIstHerr:
                        // Checkbox fields print "X" when true and nothing when false; the
                        // comparison with "Herr" is exact and case-sensitive.
                        wert = X(schueler.Anrede == "Herr");
                        break;
                    case FeldTyp.SchuelerIstFrau:
                        wert = X(schueler.Anrede == "Frau");
                        break;
                    case FeldTyp.StrasseSchueler:
                        // Splits the combined street line at its first digit; see GetStraße and
                        // GetHausnummer.
                        wert = GetStraße(schueler.Strasse);
                        break;
                    case FeldTyp.HausNrSchueler:
                        wert = GetHausnummer(schueler.Strasse);
                        break;
                    case FeldTyp.StrasseUndHausNrSchueler:
                        wert = schueler.Strasse;
                        break;
                    case FeldTyp.PlzSchueler:
                        wert = schueler.Plz;
                        break;
                    case FeldTyp.OrtSchueler:
                        wert = schueler.Ort;
                        break;
                    case FeldTyp.PlzOrtSchueler:
                        wert = schueler.Plz + " " + schueler.Ort;
                        break;
                    case FeldTyp.AdresseSchueler:
                        wert = schueler.Strasse + ", " + schueler.Plz + " " + schueler.Ort;
                        break;
                    case FeldTyp.AnmeldedatumSchueler:
                        wert = schueler.Anmeldedatum.Value.ToShortDateString();
                        break;
                    case FeldTyp.SchuelerSVANummer:
                        wert = schueler.SVAListenNr;
                        break;
                    case FeldTyp.SchuelerSVADatum:
                        wert = schueler.SVADatum.Value.ToShortDateString();
                        break;
                    case FeldTyp.SchuelerGeburtsname:
                        wert = schueler.Geburtsname;
                        break;
                    case FeldTyp.SchuelerGeburtsdatum:
                        wert = schueler.Geburtsdatum.ToShortDateString();
                        break;
                    case FeldTyp.SchuelerGeburtsort:
                        wert = schueler.Geburtsort;
                        break;
                    case FeldTyp.SchuelerStaatsangehoerigkeit:
                        wert = schueler.Staatsangehoerigkeit;
                        break;
                    case FeldTyp.SchuelerIstStaatsangehoerigkeitDeutsch:
                        // "Deutsch" also matches because the comparison ignores case; a null
                        // Staatsangehoerigkeit throws and leaves the field blank.
                        wert = X(schueler.Staatsangehoerigkeit.Equals("deutsch", StringComparison.OrdinalIgnoreCase));
                        break;
                    case FeldTyp.SchuelerIstStaatsangehoerigkeitNichtDeutsch:
                        wert = X(!schueler.Staatsangehoerigkeit.Equals("deutsch", StringComparison.OrdinalIgnoreCase));
                        break;
                    case FeldTyp.SchuelerTelefon:
                        // Uses the first contact of type Telefon; First throws if there is none,
                        // and the field stays blank.
                        wert = schueler.KontaktListe.Where(x => x.KontaktArt == Kontaktart.Telefon).First().KontaktWert;
                        break;
                    case FeldTyp.SchuelerEMail:
                        wert = schueler.EMail;
                        break;
                    case FeldTyp.SchuelerPersonalausweisnummer:
                        wert = schueler.PersonalausweisNr;
                        break;
                    case FeldTyp.SchuelerIstBrille:
                        wert = X(schueler.Sehhilfen);
                        break;
                    case FeldTyp.SchuelerIstKeineBrille:
                        wert = X(!schueler.Sehhilfen);
                        break;
                    case FeldTyp.SchuelerSehtest:
                        wert = X(schueler.Sehtest);
                        break;
                    case FeldTyp.SchuelerPerso:
                        wert = X(schueler.KopiePersonalausweis);
                        break;
                    case FeldTyp.SchuelerEinverstaendnis:
                        wert = X(schueler.Einverstaendniserklaerung);
                        break;
                    case FeldTyp.SchuelerBild:
                        wert = X(schueler.Lichtbild);
                        break;
                    case FeldTyp.SchuelerAmtportal:
                        wert = X(schueler.AmtlicheBedingungen);
                        break;
                    case FeldTyp.SchuelerErsteHilfe:
                        wert = X(schueler.ErsteHilfe);
                        break;
                    case FeldTyp.SchuelerArzt:
                        wert = X(schueler.AerztlicheUntersuchung);
                        break;
                    case FeldTyp.SchuelerTheoriePruefungBestanden:
                        // Counts only passed theory exams from entries that are neither deleted
                        // nor dirty.
                        wert = X(schueler.Leistungen.Any(x => x.Geloescht == false && x.Dirty == false && x.Leistung.Theoriepruefung && x.Bestanden == true));
                        break;
                    case FeldTyp.SchuelerAntragsart:
                        // wert holds the enum value here, so the printed text is the member name.
                        wert = schueler.Antragsart;
                        break;
                    case FeldTyp.SchuelerIstAntragNeu:
                        wert = X(schueler.Antragsart == Antragsart.StEr);
                        break;
                    case FeldTyp.SchuelerIstAntragÜb:
                        wert = X(schueler.Antragsart == Antragsart.StÜb);
                        break;
                    case FeldTyp.SchuelerIstAntragErw:
                        wert = X(schueler.Antragsart == Antragsart.StErw);
                        break;
                    case FeldTyp.SchuelerIstAntragNeuV:
                        wert = X(schueler.Antragsart == Antragsart.StErV);
                        break;
                    case FeldTyp.SchuelerIstAntragWn:
                        wert = X(schueler.Antragsart == Antragsart.StErWn);
                        break;
                    case FeldTyp.SchuelerIstAntragHeben:
                        wert = X(schueler.Antragsart == Antragsart.StHeben);
                        break;
                    case FeldTyp.SchuelerIstAntragZusatzstoff:
                        wert = X(schueler.Antragsart == Antragsart.StZus);
                        break;
                    case FeldTyp.SchuelerBF17:
                        wert = X(schueler.BF17);
                        break;
                    case FeldTyp.SchuelerHatVorhandeneAuflagen:
                        // Only the first existing licence entry is ever read, for this and the
                        // next four field types.
                        wert = X(!string.IsNullOrEmpty(schueler.VorhandeneKlassen[0].Klasse));
                        break;
                    case FeldTyp.SchuelerVorhandeneKlasse:
                        wert = schueler.VorhandeneKlassen[0].Klasse;
                        break;
                    case FeldTyp.SchuelerVorhandenesDatum:
                        wert = schueler.VorhandeneKlassen[0].AustellungsDatum.Value.ToShortDateString();
                        break;
                    case FeldTyp.SchuelerVorhandenesAmt:
                        wert = schueler.VorhandeneKlassen[0].AusstellendesAmt;
                        break;
                    case FeldTyp.SchuelerVorhandenesAzt:
                        wert = schueler.VorhandeneKlassen[0].ListenNr;
                        break;
                    case FeldTyp.SchuelerIstKlasseAM:
                    case FeldTyp.SchuelerIstKlasseA:
                    case FeldTyp.SchuelerIstKlasseA1:
                    case FeldTyp.SchuelerIstKlasseA2:
                    case FeldTyp.SchuelerIstKlasseB:
                    case FeldTyp.SchuelerIstKlasseBE:
                    case FeldTyp.SchuelerIstKlasseB96:
                    case FeldTyp.SchuelerIstKlasseL:
                    case FeldTyp.SchuelerIstKlasseT:
                    case FeldTyp.SchuelerIstKlasseC:
                    case FeldTyp.SchuelerIstKlasseC1:
                    case FeldTyp.SchuelerIstKlasseD:
                    case FeldTyp.SchuelerIstKlasseD1:
                    case FeldTyp.SchuelerIstKlasseCE:
                    case FeldTyp.SchuelerIstKlasseC1E:
                    case FeldTyp.SchuelerIstKlasseDE:
                    case FeldTyp.SchuelerIstKlasseD1E:
                        // Takes the class code from the type name itself, e.g.
                        // "SchuelerIstKlasseC1E" becomes "C1E", so each case name must end in the
                        // exact class name.
                        var klasse = f.FeldTyp.Substring("SchuelerIstKlasse".Length);
                        var grundklassen = schueler.BeantragteKlasse.MehrfachklassenGrundklassen.Select(k => k.KlassenBezeichnung);
                        // Marks the box when the applied class is that class or lists it among its
                        // base classes of a combined class, so a combined application can tick
                        // several boxes.
                        wert = X(schueler.BeantragteKlasse.KlassenBezeichnung == klasse || grundklassen.Contains(klasse));
                        break;
                    case FeldTyp.SchuelerUeberschreibeKlasse:
                        wert = schueler.BeantragteKlasse.KlassenBezeichnung;
                        break;
                    case FeldTyp.SchuelerUeberschreibeKlasseBeiHaupt:
                        // For other application types wert stays "" and the field prints empty.
                        if (schueler.Antragsart == Antragsart.StEr)
                        {
                            wert = schueler.BeantragteKlasse.KlassenBezeichnung;
                        }
                        break;
                    case FeldTyp.SchuelerUeberschreibeKlasseBeiZusatz:
                        if (schueler.Antragsart == Antragsart.StÜb)
                        {
                            wert = schueler.BeantragteKlasse.KlassenBezeichnung;
                        }
                        break;
                    case FeldTyp.SchuleName:
                        wert = text.Fahrschule;
                        break;
                    case FeldTyp.SchuleStrasse:
                        wert = GetStraße(text.Strasse);
                        break;
                    case FeldTyp.SchuleHausNr:
                        wert = GetHausnummer(text.Strasse);
                        break;
                    case FeldTyp.SchuleStrasseUndHausNr:
                        wert = text.Strasse;
                        break;
                    case FeldTyp.SchulePlz:
                        wert = text.Plz;
                        break;
                    case FeldTyp.SchuleOrt:
                        wert = text.Ort;
                        break;
                    case FeldTyp.SchulePlzOrt:
                        wert = text.Plz + " " + text.Ort;
                        break;
                    case FeldTyp.SchuleAdresse:
                        wert = text.Strasse + ", " + text.Plz + " " + text.Ort;
                        break;
                    case FeldTyp.SchuleAdresseMitName:
                        wert = text.Fahrschule + ", " + text.Strasse + ", " + text.Plz + " " + text.Ort;
                        break;
                    case FeldTyp.SchuleTelefon:
                        wert = fahrschule.Telefon;
                        break;
                    case FeldTyp.SchuleKennziffer:
                        // A missing Kennziffer prints as empty text.
                        wert = text.FSKennziffer == null ? "" : text.FSKennziffer;
                        break;
                }

                // Types with no matching case keep the initial "" and print empty.
                f.Text = wert.ToString();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Turns a flag into checkbox text: true gives "X", false gives "".
        /// </summary>
        private string X(bool ist)
        {
            return ist ? "X" : "";
        }

        /// <summary>
        /// Returns the part before the first digit, with trailing whitespace trimmed (an empty trim
        /// array trims whitespace). For example, "Hauptstraße 12a" gives "Hauptstraße", and text
        /// with no digit is returned unchanged; a null argument throws.
        /// </summary>
        private string GetStraße(string strasseHausnummer)
        {
            var nrPosition = strasseHausnummer.IndexOfAny("0123456789".ToCharArray());
            if (nrPosition == -1)
            {
                return strasseHausnummer;
            }

            return strasseHausnummer.Substring(0, nrPosition).TrimEnd(new char[] { });
        }

        /// <summary>
        /// Returns everything from the first digit on, e.g. "Hauptstraße 12a" gives "12a", or ""
        /// when there is no digit.
        /// </summary>
        private string GetHausnummer(string strasseHausnummer)
        {
            var nrPosition = strasseHausnummer.IndexOfAny("0123456789".ToCharArray());
            if (nrPosition == -1)
            {
                return "";
            }

            return strasseHausnummer.Substring(nrPosition);
        }

    }
}
