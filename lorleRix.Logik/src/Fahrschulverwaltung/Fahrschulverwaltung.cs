/*
 * Provides admin functions over driving schools in the central branelia database: an overview
 * list, reading and saving a school's master data, storing a licence code, and exporting all
 * students of one school as a semicolon-separated file. The class is created for a user name and
 * runs a role check in its constructor, so every method works on an instance that has passed that
 * check. Each method opens its own braneliaContext in a using block and disposes it before
 * returning, so no state is shared between calls. The export also opens a per-school
 * FahrschulContext, which it reaches through a user of that school found in the central database.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Text;
using lorleRix.DatenVertrag;
using lorleRix.DatenVertrag.braneliaDB;
using lorleRix.DataAccess.braneliaContext;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag.Registrierung;

namespace lorleRix.Logik.Fahrschulverwaltung
{
	/// <summary>
	/// Builds on LogikBase, which receives the user name and provides the role check and the
	/// Fahrschule member used by LizenzSpeichern.
	/// </summary>
	public class Fahrschulverwaltung : LogikBase
	{
		/// <summary>
		/// Takes the name of the acting user and passes it to the base class before the role check
		/// runs.
		/// </summary>
		public Fahrschulverwaltung(string benutzername)
			: base(benutzername)
		{
			// Runs with Rolle.Admin while the object is being built, so the methods below run only
			// on an instance whose constructor got past this call.
			BerechtigungPruefen(Rolle.Admin);
		}

		/// <summary>
		/// Returns one string array per school, in the order the query yields them, each with four
		/// entries: name, Firma1, an empty third entry and Aktiv converted with ToString.
		/// </summary>
		public string[][] FahrschulenUebersicht()
		{
			using (braneliaContext con = new braneliaContext())
			{
				List<string[]> result = new List<string[]>();
				// The projection loads only the three needed columns instead of whole school
				// entities.
				var query = from x in con.Fahrschule                          
							select new
							{
								x.Fahrschulname,
								x.Firma1,
								x.Aktiv
							};
				// The query runs while the loop enumerates it, which is why the loop stays inside
				// the using block that keeps the context open.
				foreach (var zeile in query)
				{
				    result.Add(new[] { zeile.Fahrschulname, zeile.Firma1, String.Empty, zeile.Aktiv.ToString() });
				}
				return result.ToArray();
			}
		}
		/// <summary>
		/// Reads one school by its exact name and copies its master data into a RegisterInfo, the
		/// same type FahrschuleSpeichern accepts back.
		/// </summary>
		public RegisterInfo FahrschuleDetail(string fahrschulname)
		{
			using (var con = new braneliaContext())
			{
				// Single throws InvalidOperationException when no school or more than one school
				// has this name.
				var query = con.Fahrschule
								.Single(x => x.Fahrschulname == fahrschulname);
				// Fax is filled from Telefon2 and PLZ from Plz, which mirrors how
				// FahrschuleSpeichern writes these fields back.
				return new RegisterInfo { FahrschulAnmeldeName = query.Fahrschulname, Firma1 = query.Firma1, Firma2 = query.Firma2, Strasse = query.Strasse, PLZ = query.Plz, Ort = query.Ort, Telefon = query.Telefon, Fax = query.Telefon2, EMail = query.eMail };
			}
		}

		/// <summary>
		/// Stores the edited data of the school named by FahrschulAnmeldeName; throws if there is
		/// none.
		/// </summary>
		public void FahrschuleSpeichern(RegisterInfo fahrschule)
		{
			using (var con = new braneliaContext())
			{
				// The school is matched by FahrschulAnmeldeName, so that field picks the record
				// and is itself never changed.
				var fs = con.Fahrschule.Single(x => x.Fahrschulname == fahrschule.FahrschulAnmeldeName);
				fs.Firma1 = fahrschule.Firma1;
				fs.Firma2 = fahrschule.Firma2;
				fs.Strasse = fahrschule.Strasse;
				// The same postcode goes into both Plz and Postleitzahl, so the two columns keep
				// equal values after every save through this method.
				fs.Plz = fs.Postleitzahl = fahrschule.PLZ;
				fs.Ort = fahrschule.Ort;
				// Likewise Telefon and Telefon1 both receive the phone number.
				fs.Telefon = fs.Telefon1 = fahrschule.Telefon;
				// A null fax is stored as an empty string, so Telefon2 is never set to null here,
				// while the other fields take the incoming value as it is, null included.
				fs.Telefon2 = fahrschule.Fax ?? "";
				fs.eMail = fahrschule.EMail;
				// Turns off Entity Framework's validation of the changed entity for this context,
				// so SaveChanges sends the update without checking validation attributes first;
				// database constraints still apply.
				con.Configuration.ValidateOnSaveEnabled = false;
				con.SaveChanges();
			}
		}

		/// <summary>
		/// Stores a licence code on the Mandant of a school, after the code has been handed to a
		/// BrimeDorAdapter and loaded.
		/// </summary>
		public void LizenzSpeichern(string lizenzCode)
		{
			using (var con = new braneliaContext())
			{
                BrimeDorAdapter adapter = new BrimeDorAdapter(lizenzCode);
                // Laden runs before the database is touched, so if it throws, the exception leaves
                // the method and no code is saved.
                adapter.Laden();
                // The school is chosen by the inherited Fahrschule member, not by anything in the
                // parameter; Include loads Mandant in the same query so the next line can set its
                // code.
                var fahrschule = con.Fahrschule.Include("Mandant").Single(x => x.Fahrschulname == Fahrschule);
				fahrschule.Mandant.LizenzCode = lizenzCode;
				con.SaveChanges();
			}
		}
		

		/// <summary>
		/// Builds a CSV export of every student of the named school and returns it as Windows-1252
		/// bytes: one header row, then one row per student, each line ended by CRLF and each field
		/// followed by a semicolon.
		/// </summary>
		public Byte[] csvexport(string fahrschulname)
		{
			// The whole file is built in this one StringBuilder, header first, then the student
			// rows appended in the loop.
			StringBuilder retString = new StringBuilder();
			string retStringFinal = "";
			using (braneliaContext braneliaCon = new braneliaContext())
			{
				// Users are looked up in the central branelia database, but the students come from the
				// per-school context opened below.
				var query = braneliaCon.Benutzer.FirstOrDefault(x=>x.Fahrschulname == fahrschulname);
				// If no user of that school exists, FirstOrDefault returned null and reading
				// Benutzername here throws NullReferenceException before any output is built.
				using (FahrschulContext con = new FahrschulContext(query.Benutzername, fahrschulname))
				{
                    //Header
                    

                    #region erster Block Schuelerinformationen

                    retString.Append("SchülerID (Primär Schlüssel der DB);");
					// Header names follow exactly the order in which the loop below appends the
					// values of each row; reordering one side only shifts every later column.
					retString.Append("Vorname;");
					retString.Append("Nachname;");
					retString.Append("Schülercode (frei wählbare Suchhilfe);");
					retString.Append("SchülerNr (Eindeutige, freiwählbare Nummer des Schülers);");
					retString.Append("Anrede;");
					retString.Append("Strasse;");
					retString.Append("PLZ;");
					retString.Append("Ort;");
					retString.Append("Anmeldedatum;");
					retString.Append("SVAListenNr;");
					retString.Append("SVADatum;");
					retString.Append("Ausbildungsstatus;");
					retString.Append("Antragsart;");
					retString.Append("BeantragteKlasse;");
					retString.Append("Begleitetes Fahren mit 17;");
					retString.Append("PersonalausweisNr;");
					retString.Append("PersonalausweisDatum;");
					retString.Append("Personalausweisbehoerde;");
					retString.Append("KopiePersonalausweis (vorhanden);");
					retString.Append("KopiePersonalausweisDatum (datum eingereicht);");
					retString.Append("Einverstaendniserklaerung (vorhanden);");
					retString.Append("EinverstaendniserklaerungDatum (datum eingereicht);");
					retString.Append("Sehtest (vorhanden);");
					retString.Append("SehtestDatum (datum eingereicht);");
					retString.Append("Lichtbild (vorhanden);");
					retString.Append("LichtbildDatum (datum eingereicht);");
					retString.Append("AmtlicheBedingungen (vorhanden);");
					retString.Append("AmtlicheBedingungenDatum (datum eingereicht);");
					retString.Append("ErsteHilfe (vorhanden);");
					retString.Append("ErsteHilfeDatum (datum eingereicht);");
					retString.Append("AerztlicheUntersuchung (vorhanden);");
					retString.Append("AerztlicheUntersuchungDatum (datum eingereicht);");
					retString.Append("SVAGebuehren (Gebühren fürs Strassenverkehrsamt gezahlt);");
					retString.Append("SVAGebuehrenDatum;");
					retString.Append("PapiereSVA (Papiere ans Strassenverkehrsamt gesendet);");
					retString.Append("PapiereSVADatum;");
					retString.Append("PapiereSVAzurueck (Papiere vom Strassenverkehrsamt zurück erhalten);");
					retString.Append("PapiereSVAzurueckDatum;");
					retString.Append("Familienstand;");
					retString.Append("RechnungsAdresseIstSchuelerAdresse (ja oder nein);");
					retString.Append("Geburtsdatum;");
					retString.Append("Geburtsort;");
					retString.Append("Geburtsname;");
					retString.Append("Staatsangehoerigkeit;");
					retString.Append("Beruf;");
					retString.Append("Arbeitgeber;");
					retString.Append("Sehhilfen (benötigt?);");
					retString.Append("Koerperbehinderung;");
					retString.Append("Bemerkungen;");
					retString.Append("Stammfahrlehrer;");
					retString.Append("Preisliste;");
					retString.Append("PreisbindungBis;");
					retString.Append("BemerkungenIntern;");

					//statische Kontakte
					retString.Append("Kontakt 1 Art;");
					// Three fixed contact slots, each an Art/Wert pair, to match the padding of
					// the contact block in each row.
					retString.Append("Kontakt 1 Wert;");
					retString.Append("Kontakt 2 Art;");
					retString.Append("Kontakt 2 Wert;");
					retString.Append("Kontakt 3 Art;");
					retString.Append("Kontakt 3 Wert;");

					//statische Vorhandene Klassen
					retString.Append("Vorhandene Klassen 1;");
					// Three fixed slots of four columns each for classes already held.
					retString.Append("Vorhandene Klassen 1 Ausstellungsdatum;");
					retString.Append("Vorhandene Klassen 1 ListenNr;");
					retString.Append("Vorhandene Klassen 1 Ausstellendes Amt;");
					retString.Append("Vorhandene Klassen 2;");
					retString.Append("Vorhandene Klassen 2 Ausstellungsdatum;");
					retString.Append("Vorhandene Klassen 2 ListenNr;");
					retString.Append("Vorhandene Klassen 2 Ausstellendes Amt;");
					retString.Append("Vorhandene Klassen 3;");
					retString.Append("Vorhandene Klassen 3 Ausstellungsdatum;");
					retString.Append("Vorhandene Klassen 3 ListenNr;");
					retString.Append("Vorhandene Klassen 3 Ausstellendes Amt;");
					#endregion

					#region zweiter Block Anwesenheiten
					//statische Anwesenheiten
					for (int a = 1; a <= 100; a++)
					{
						// A hundred attendance slots of five columns each, 500 header fields in
						// total.
						retString.Append("Theoretische Anwesenheit " + a.ToString() + " Thema;");
						retString.Append("Theoretische Anwesenheit " + a.ToString() + " Datum;");
						retString.Append("Theoretische Anwesenheit " + a.ToString() + " Uhrzeit;");
						retString.Append("Theoretische Anwesenheit " + a.ToString() + " Dauer;");
						retString.Append("Theoretische Anwesenheit " + a.ToString() + " Fahrlehrer;");
					}
					#endregion

					#region dritter Block Leistungsnachweise
					//statische Leistungsnachweise
					for(int a=1;a<=100;a++)
					{
						// A hundred service slots of ten columns each, 1000 header fields in
						// total.
						retString.Append("Leistung "+a.ToString() +" Bezeichnung;");
						retString.Append("Leistung "+a.ToString() +" Datum;");
						retString.Append("Leistung "+a.ToString() +" Anfangszeit;");
						retString.Append("Leistung "+a.ToString() +" Dauer;");
						retString.Append("Leistung "+a.ToString() +" Klasse;");
						retString.Append("Leistung "+a.ToString() +" Preis;");
						retString.Append("Leistung "+a.ToString() +" Fahrlehrer;");
						retString.Append("Leistung "+a.ToString() +" Lohn;");
						retString.Append("Leistung "+a.ToString() +" Bestanden;");
						retString.Append("Leistung "+a.ToString() +" Prüfer;");
					}
					#endregion

					#region vierter Block abweichende Rechnungsadressen
					//statische Extra Rechnungsadressen
					for (int a = 1; a <= 2; a++)
					{
						// Two billing address slots of eleven columns each.
						retString.Append("Rechnungsadresse "+a.ToString()+" Anrede;");
						retString.Append("Rechnungsadresse " + a.ToString() + " Vorname;");
						retString.Append("Rechnungsadresse " + a.ToString() + " Name;");
						retString.Append("Rechnungsadresse " + a.ToString() + " Strasse;");
						retString.Append("Rechnungsadresse " + a.ToString() + " PLZ;");
						retString.Append("Rechnungsadresse " + a.ToString() + " Ort;");
						retString.Append("Rechnungsadresse " + a.ToString() + " Bankname;");
						retString.Append("Rechnungsadresse " + a.ToString() + " Blz;");
						retString.Append("Rechnungsadresse " + a.ToString() + " KontoNr;");
						retString.Append("Rechnungsadresse " + a.ToString() + " KontoInhaber;");
						retString.Append("Rechnungsadresse " + a.ToString() + " Einzugsermächtigung;");
					}
					#endregion

					// Every header name, the last one included, ends with a semicolon, so the
					// header row ends with a trailing semicolon before CRLF.
					retString.Append("\r\n");

					// Each Include loads the listed related data together with the students, so
					// the loop reads those paths from the loaded graph instead of querying each
					// path per student.
					var schueler = con.Schueler
										.Include(x => x.Anwesenheiten.Select(y => y.Unterricht.Fahrlehrer))
										.Include(x => x.Anwesenheiten.Select(y => y.Unterricht.Thema))
										.Include(x => x.BeantragteKlasse)
										.Include(x => x.KontaktListe)
										.Include(x => x.Preisliste).Include(x => x.Stammfahrlehrer)
										.Include(x => x.VorhandeneKlassen)
										.Include(x => x.Leistungen.Select(y => y.Leistung))
										.Include(x => x.Leistungen.Select(y => y.Klasse))
										.Include(x => x.Leistungen.Select(y => y.Fahrlehrer))
										.Include(x => x.Leistungen.Select(y => y.Pruefer));
					
					foreach (DatenVertrag.Schueler s in schueler)
					{						
						// Marks where this student's row starts, so that the line-break
						// replacement at the end touches only this row and never the header or
						// earlier rows.
						int zeilenStart = retString.Length;
						retString.Append(s.SchuelerID);
						retString.Append(";");
						// Text fields follow one pattern: null becomes an empty field and every
						// semicolon becomes a space, so a value can never split into two columns.
						retString.Append(s.Vorname != null ? s.Vorname.Replace(";", " ") : "");
						retString.Append(";");
						retString.Append(s.Name != null ? s.Name.Replace(";", " ") : "");
						retString.Append(";");
						retString.Append(s.SchuelerCode != null ? s.SchuelerCode.Replace(";", " ") : "");
						retString.Append(";");
						retString.Append(s.SchuelerNr != null ? s.SchuelerNr.Replace(";", " ") : "");
						retString.Append(";");
						retString.Append(s.Anrede != null ? s.Anrede.Replace(";", " ") : "");
						retString.Append(";");
						retString.Append(s.Strasse != null ? s.Strasse.Replace(";", " ") : "");
						retString.Append(";");
						retString.Append(s.Plz != null ? s.Plz.Replace(";", " ") : "");
						retString.Append(";");
						retString.Append(s.Ort != null ? s.Ort.Replace(";", " ") : "");
						retString.Append(";");
						// The date is written with its ToString in the current culture, so the
						// exported format depends on the culture the code runs under.
						retString.Append(s.Anmeldedatum.HasValue ? s.Anmeldedatum.ToString().Replace(";", " ") : "");
						retString.Append(";");
						retString.Append(s.SVAListenNr != null ? s.SVAListenNr.Replace(";", " ") : "");
						retString.Append(";");
						// Fields without a guard go through the Append overload for their type; a
						// null reference adds no text and leaves the column empty, and the text is
						// not checked for semicolons.
						retString.Append(s.SVADatum);
						retString.Append(";");
						retString.Append(s.Ausbildungsstatus.ToString().Replace(";", " "));
						retString.Append(";");
						retString.Append(s.Antragsart);
						retString.Append(";");
						// Only the class label is written; a student without a requested class
						// gets an empty field.
						retString.Append((s.BeantragteKlasse != null ? s.BeantragteKlasse.KlassenBezeichnung.Replace(";", " ") : ""));
						retString.Append(";");
						retString.Append(s.BF17);
						retString.Append(";");
						retString.Append(s.PersonalausweisNr != null ? s.PersonalausweisNr.Replace(";", " ") : "");
						retString.Append(";");
						retString.Append(s.PersonalausweisDatum);
						retString.Append(";");
						retString.Append(s.Personalausweisbehoerde != null ? s.Personalausweisbehoerde.Replace(";", " ") : "");
						retString.Append(";");
						retString.Append(s.KopiePersonalausweis);
						retString.Append(";");
						retString.Append(s.KopiePersonalausweisDatum.ToString());
						retString.Append(";");						
						retString.Append(s.Einverstaendniserklaerung);
						retString.Append(";");
						retString.Append(s.EinverstaendniserklaerungDatum);
						retString.Append(";");
						retString.Append(s.Sehtest);
						retString.Append(";");
						retString.Append(s.SehtestDatum);
						retString.Append(";");
						retString.Append(s.Lichtbild);
						retString.Append(";");
						retString.Append(s.LichtbildDatum);
						retString.Append(";");
						retString.Append(s.AmtlicheBedingungen);
						retString.Append(";");
						retString.Append(s.AmtlicheBedingungenDatum);
						retString.Append(";");
						retString.Append(s.ErsteHilfe);
						retString.Append(";");
						retString.Append(s.ErsteHilfeDatum);
						retString.Append(";");
						retString.Append(s.AerztlicheUntersuchung);
						retString.Append(";");
						retString.Append(s.AerztlicheUntersuchungDatum);
						retString.Append(";");
						retString.Append(s.SVAGebuehren);
						retString.Append(";");
						retString.Append(s.SVAGebuehrenDatum);
						retString.Append(";");
						retString.Append(s.PapiereSVA);
						retString.Append(";");
						retString.Append(s.PapiereSVADatum.ToString());
						retString.Append(";");
						retString.Append(s.PapiereSVAzurueck);
						retString.Append(";");
						retString.Append(s.PapiereSVAzurueckDatum.ToString());
						retString.Append(";");
						retString.Append(s.Familienstand);
						retString.Append(";");
						retString.Append(s.RechnungsAdresseIstSchuelerAdresse);
						retString.Append(";");
						retString.Append(s.Geburtsdatum);
						retString.Append(";");
						retString.Append(s.Geburtsort != null ? s.Geburtsort.Replace(";", " ") : "");
						retString.Append(";");
						retString.Append(s.Geburtsname != null ? s.Geburtsname.Replace(";", " ") : "");
						retString.Append(";");
						retString.Append(s.Staatsangehoerigkeit != null ? s.Staatsangehoerigkeit.Replace(";", " ") : "");
						retString.Append(";");
						retString.Append(s.Beruf != null ? s.Beruf.Replace(";", " ") : "");
						retString.Append(";");
						retString.Append(s.Arbeitgeber != null ? s.Arbeitgeber.Replace(";", " ") : "");
						retString.Append(";");
						retString.Append(s.Sehhilfen);
						retString.Append(";");
						retString.Append(s.Koerperbehinderung);
						retString.Append(";");
						retString.Append(s.Bemerkungen != null ? s.Bemerkungen.Replace(";", " ") : "");
						retString.Append(";");
						// The main teacher is written as name, a space and first name; if a
						// teacher is set, both of its name parts must be non-null or Replace
						// throws.
						retString.Append(s.Stammfahrlehrer != null ? s.Stammfahrlehrer.Name.Replace(";", " ") + " " + s.Stammfahrlehrer.Vorname.Replace(";", " ") : "");
						retString.Append(";");
						retString.Append(s.Preisliste != null ? s.Preisliste.PreislisteName : "");
						retString.Append(";");
						retString.Append(s.PreisbindungBis);
						retString.Append(";");
						retString.Append(s.BemerkungenIntern != null ? s.BemerkungenIntern.Replace(";", " ") : "");
						retString.Append(";");

						//statische Kontakte
						if (s.KontaktListe != null && s.KontaktListe.Count() > 0)
						{
						    // Writes at most three contacts as Art/Wert pairs; with five contacts
						    // only the first three in list order appear.
						    for (int a = 0; a < Math.Min(s.KontaktListe.Count(), 3); a++)
						    {
						        retString.Append(s.KontaktListe[a].KontaktArt);
						        retString.Append(";");
						        retString.Append(s.KontaktListe[a].KontaktWert != null ? s.KontaktListe[a].KontaktWert.Replace(";", " ") : "");
						        retString.Append(";");
						    }
						    // Pads up to three pairs: with one contact the loop runs for a = 1 and
						    // 2, adding two empty pairs, so six contact fields are written in
						    // total.
						    for (int a = s.KontaktListe.Count(); a <= 2; a++)
						    {
						        retString.Append(";;");
						    }
						}
						else
						{
							// Without contacts all six contact fields are written empty.
							retString.Append(";;;;;;");
						}

						//statische vorhandene Klassen
						if (s.VorhandeneKlassen != null && s.VorhandeneKlassen.Count() > 0)
						{
						    // Null entries among the first three are skipped and write nothing,
						    // while non-null ones write four fields each.
						    for (int a = 0; a < Math.Min(s.VorhandeneKlassen.Count(), 3); a++)
						    {
						        if (s.VorhandeneKlassen[a] != null)
						        {
						            retString.Append(s.VorhandeneKlassen[a].Klasse != null ? s.VorhandeneKlassen[a].Klasse.Replace(";", " ") : "");
						            retString.Append(";");
						            retString.Append(s.VorhandeneKlassen[a].AustellungsDatum);
						            retString.Append(";");
						            retString.Append(s.VorhandeneKlassen[a].ListenNr != null ? s.VorhandeneKlassen[a].ListenNr.Replace(";", " ") : "");
						            retString.Append(";");
						            retString.Append(s.VorhandeneKlassen[a].AusstellendesAmt != null ? s.VorhandeneKlassen[a].AusstellendesAmt.Replace(";", " ") : "");
						            retString.Append(";");
						        }
						    }
						    // Padding fills the slots the list does not reach: with two classes
						    // one empty group of four is added; with three or more the loop does
						    // not run.
						    for (int a = s.VorhandeneKlassen.Count(); a <= 2; a++)
						    {
						        retString.Append(";;;;");
						    }
						}
						else
						{
							// Without any held classes all twelve fields of the three slots are
							// written empty.
							retString.Append(";;;;;;;;;;;;");
						}

						//statische Anwesenheiten als entsprechende Spalten
						if (s.Anwesenheiten != null && s.Anwesenheiten.Count() > 0)
						{
						    // Up to 100 attendances are written in list order; any beyond the
						    // hundredth are left out of the row.
						    for (int a = 0; a < Math.Min(s.Anwesenheiten.Count(), 100); a++)
						    {
						        // A null attendance still writes its five empty fields, so later
						        // slots stay under their headers.
						        if (s.Anwesenheiten[a] != null)
						        {
						            retString.Append(s.Anwesenheiten[a].Unterricht.Thema != null ? s.Anwesenheiten[a].Unterricht.Thema.ThemaName.Replace(";", " ") : "");
						            retString.Append(";");
						            // Date and start time are written empty when they are null;
						            // otherwise their ToString is used.
						            retString.Append(s.Anwesenheiten[a].Unterricht.Datum == null ? "" : s.Anwesenheiten[a].Unterricht.Datum.ToString());
						            retString.Append(";");
						            retString.Append(s.Anwesenheiten[a].Unterricht.Anfangszeit == null ? "" : s.Anwesenheiten[a].Unterricht.Anfangszeit.ToString());
						            retString.Append(";");
						            retString.Append(s.Anwesenheiten[a].Unterricht.Dauer);
						            retString.Append(";");
						            retString.Append(s.Anwesenheiten[a].Unterricht.Fahrlehrer != null ? s.Anwesenheiten[a].Unterricht.Fahrlehrer.Name + " " + s.Anwesenheiten[a].Unterricht.Fahrlehrer.Vorname : "");
						            retString.Append(";");
						        }
						        else
						        {
						            retString.Append(";;;;;");
						        }
						    }
						    // Pads to 100 slots: with 30 attendances, 70 empty groups of five
						    // follow; with 120, the loop starts at 120 and does not run.
						    for (int a = s.Anwesenheiten.Count(); a < 100; a++)
						    {
						        retString.Append(";;;;;");
						    }
						}
						else
						{
							// Without attendances all 100 slots are written as empty groups of
							// five.
							for (int a=1;a<=100;a++)
							retString.Append(";;;;;");
						}
						//statische Block Leistungen
						if (s.Leistungen != null && s.Leistungen.Count() > 0)
						{
						    // Same scheme for services: up to 100 in list order, ten fields each,
						    // with the name, class label and teacher and examiner names resolved
						    // through the included navigation properties.
						    for (int a = 0; a < Math.Min(s.Leistungen.Count(), 100); a++)
						    {
						        if (s.Leistungen[a] != null)
						        {
						            // A non-null entry must have its Leistung loaded, because
						            // LeistungName is read without a null check on Leistung.
						            retString.Append(s.Leistungen[a].Leistung.LeistungName != null ? s.Leistungen[a].Leistung.LeistungName.Replace(";", " ") : "");
						            retString.Append(";");
						            retString.Append(s.Leistungen[a].Datum);
						            retString.Append(";");
						            retString.Append(s.Leistungen[a].Anfangszeit);
						            retString.Append(";");
						            retString.Append(s.Leistungen[a].Dauer);
						            retString.Append(";");
						            retString.Append(s.Leistungen[a].Klasse != null ? s.Leistungen[a].Klasse.KlassenBezeichnung.Replace(";", " ") : "");
						            retString.Append(";");
						            retString.Append(s.Leistungen[a].Preis);
						            retString.Append(";");
						            retString.Append(s.Leistungen[a].Fahrlehrer != null ? s.Leistungen[a].Fahrlehrer.Name + " " + s.Leistungen[a].Fahrlehrer.Vorname : "");
						            retString.Append(";");
						            retString.Append(s.Leistungen[a].Lohn);
						            retString.Append(";");
						            retString.Append(s.Leistungen[a].Bestanden);
						            retString.Append(";");
						            retString.Append(s.Leistungen[a].Pruefer != null ? s.Leistungen[a].Pruefer.Name + " " + s.Leistungen[a].Pruefer.Vorname : "");
						            retString.Append(";");
						        }
						        else
						        {
						            // A null service keeps its slot with ten empty fields.
						            retString.Append(";;;;;;;;;;");
						        }
						    }
						    // Pads to 100 slots: with 40 services, 60 empty groups of ten follow.
						    for (int a = s.Leistungen.Count(); a < 100; a++)
						    {
						        retString.Append(";;;;;;;;;;");
						    }
						}
						else
						{
							// Without services all 100 slots are written empty.
							for (int a = 0; a <100; a++)
								retString.Append(";;;;;;;;;;");
						}
						//statisch abweichende Rechnungsadressen
						if (s.Rechnungsadressen != null && s.Rechnungsadressen.Count() > 0)
						{
						    // Writes one group per billing address in list order, with semicolons
						    // in its text fields replaced by spaces; Einzugsermaechtigung is
						    // appended as it is.
						    for (int a = 0; a <= s.Rechnungsadressen.Count() - 1; a++)
						    {
						        if (s.Rechnungsadressen[a] != null)
						        {
						            retString.Append(s.Rechnungsadressen[a].RAAnrede != null ? s.Rechnungsadressen[a].RAAnrede.Replace(";", " ") : "");
						            retString.Append(";");
						            retString.Append(s.Rechnungsadressen[a].RAVorname != null ? s.Rechnungsadressen[a].RAVorname.Replace(";", " ") : "");
						            retString.Append(";");
						            retString.Append(s.Rechnungsadressen[a].RAName != null ? s.Rechnungsadressen[a].RAName.Replace(";", " ") : "");
						            retString.Append(";");
						            retString.Append(s.Rechnungsadressen[a].RAStrasse != null ? s.Rechnungsadressen[a].RAStrasse.Replace(";", " ") : "");
						            retString.Append(";");
						            retString.Append(s.Rechnungsadressen[a].RAPlz != null ? s.Rechnungsadressen[a].RAPlz.Replace(";", " ") : "");
						            retString.Append(";");
						            retString.Append(s.Rechnungsadressen[a].RAOrt != null ? s.Rechnungsadressen[a].RAOrt.Replace(";", " ") : "");
						            retString.Append(";");
						            retString.Append(s.Rechnungsadressen[a].Bankname != null ? s.Rechnungsadressen[a].Bankname.Replace(";", " ") : "");
						            retString.Append(";");
						            retString.Append(s.Rechnungsadressen[a].Blz != null ? s.Rechnungsadressen[a].Blz.Replace(";", " ") : "");
						            retString.Append(";");
						            retString.Append(s.Rechnungsadressen[a].KontoNr != null ? s.Rechnungsadressen[a].KontoNr.Replace(";", " ") : "");
						            retString.Append(";");
						            retString.Append(s.Rechnungsadressen[a].Kontoinhaber != null ? s.Rechnungsadressen[a].Kontoinhaber.Replace(";", " ") : "");
						            retString.Append(";");
						            retString.Append(s.Rechnungsadressen[a].Einzugsermaechtigung);
						            retString.Append(";");
						        }
						        else
						        {
						            retString.Append(";;;;;;;;;;;;");
						        }
						    }
						    for (int a = s.Rechnungsadressen.Count(); a <= 2; a++)
						    {
						        retString.Append(";;;;;;;;;;;;");
						    }						
						}
						else
						{
							for(int a =1; a<=2;a++)
							retString.Append(";;;;;;;;;;;;");
						}
						// Carriage returns and line feeds inside this row's values become spaces,
						// so a multi-line remark cannot break the record: "a\r\nb" ends up as "a
						// b".
						retString.Replace("\r", " ", zeilenStart, retString.Length - zeilenStart);
						retString.Replace("\n", " ", zeilenStart, retString.Length - zeilenStart);
						// The CRLF is added only after the replacement, so it is the one line
						// break that survives in the row.
						retString.Append("\r\n");
					}
					retStringFinal = retString.ToString();
					// Encodes with code page 1252; characters outside that code page are replaced
					// by the encoder's fallback character.
					return Encoding.GetEncoding(1252).GetBytes(retStringFinal);
				}
			}


		}

		public static void appendheader(StringBuilder sb)
		{
		}
	}
}
