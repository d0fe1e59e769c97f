/*
 * Fills a DsAusbildung data set that a caller-supplied Crystal Reports document prints as a
 * training record for each selected student. GetEmptyReportDocument hands that document back
 * instead of creating one. CreateDataSet loads each student with contacts, held and applied
 * classes, achievements and attendances. It splits the applied class into its base classes and
 * writes one Schueler row for each pair of them. For each class it looks up the training guideline
 * and its three practice requirements, then either prints the guideline's target counts or sums
 * attended theory minutes and driven practice minutes and marks completion boxes. Any exception
 * while filling a pair becomes a Fehlermeldung row in place of that pair's Schueler row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Drucken;
using lorleRix.DatenVertrag;
using lorleRix.Drucken.DataSources.DsAusbildung;
using CrystalDecisions.CrystalReports.Engine;
using System.Data;

namespace lorleRix.Logik.Drucken
{
	/// <summary>
	/// The two flags passed at construction choose what each row holds: header data only (nurKopf),
	/// computed progress (ausLeistungenBerechnet), or the guideline's required counts.
	/// </summary>
	public class Ausbildung : DruckenBase
	{
		/// <summary>
		/// Report document given by the caller; it is returned as-is by GetEmptyReportDocument.
		/// </summary>
		private CrystalDecisions.CrystalReports.Engine.ReportDocument doc;
		/// <summary>
		/// When true, rows show progress computed from attendances and achievements; when false,
		/// they show the guideline's required counts.
		/// </summary>
		private bool ausLeistungenBerechnet;
		/// <summary>
		/// When true, the whole guideline and progress block is skipped, so rows carry personal
		/// data and all boxes stay unmarked. The first constructor leaves it false.
		/// </summary>
		private bool nurKopf;



		/// <summary>
		/// Leaves nurKopf at its default false, so full training details are filled.
		/// </summary>
		public Ausbildung(string benutzername, ReportDocument doc, bool ausLeistungenBerechnet) : base(benutzername)
		{
			this.doc = doc;
			this.ausLeistungenBerechnet = ausLeistungenBerechnet;
		}



		public Ausbildung(string benutzername, ReportDocument doc, bool ausLeistungenBerechnet, bool nurKopf) : base(benutzername)
		{
			this.doc = doc;
			this.ausLeistungenBerechnet = ausLeistungenBerechnet;
			this.nurKopf = nurKopf;
		}



		/// <summary>
		/// Returns the injected document rather than building a new one.
		/// </summary>
		protected override ReportDocument GetEmptyReportDocument()
		{
			return doc;
		}



		/// <summary>
		/// In-memory snapshot of one licence class: its ID, name, first character and whether the
		/// second and third characters are 'E'.
		/// </summary>
		private struct Klasse
		{
			public int klasseID;
			public string klassenBezeichnung;
			/// <summary>
			/// First character of the class name, used as the group letter.
			/// </summary>
			public char zeichen1;
			/// <summary>
			/// Holds 'E' when the second character is 'E'; any other value means it is not.
			/// </summary>
			public char zeichen2;
			/// <summary>
			/// Holds 'E' when the third character is 'E'; any other value means it is not.
			/// </summary>
			public char zeichen3;

			public Klasse(int id, string b, char z1, char z2, char z3)
			{
				klasseID = id;
				klassenBezeichnung = b;
				zeichen1 = z1;
				zeichen2 = z2;
				zeichen3 = z3;
			}
		}



		/// <summary>
		/// Returns the class with KlassenID first, followed by the other classes that share its
		/// first letter and its 'E' pattern. Example: "C1E" has 'E' third, so it is grouped with
		/// classes whose second character is 'E', such as "CE". "CE" is grouped with "C1E", and a
		/// plain "C" with "C1". The name must be non-empty, because ElementAt(0) is read
		/// unconditionally.
		/// </summary>
		List<Fuehrerscheinklasse> GruppenKlasseID(string klassenBezeichnung, int KlassenID)
		{
			char gruppe = klassenBezeichnung.ElementAt(0);
			// 'x' only means "not E"; both values are compared against 'E' alone.
			char zeichen2 = 'x', zeichen3 = 'x';

			if (klassenBezeichnung.Length >= 2 && klassenBezeichnung.ElementAt(1) == 'E')
			{
				zeichen2 = klassenBezeichnung.ElementAt(1);
			}

			if (klassenBezeichnung.Length >= 3 && klassenBezeichnung.ElementAt(2) == 'E')
			{
				zeichen3 = klassenBezeichnung.ElementAt(2);
			}


			using (FahrschulContext fc = new FahrschulContext(Benutzername, this.Fahrschule))
			{
				// The query has no Geloescht filter, so deleted classes also take part in
				// grouping.
				var klassen = fc.Fuehrerscheinklasse;
				List<Klasse> listK = new List<Klasse>();

				// Each class name is reduced to its letter and E flags. 'z' plays the same "not E"
				// role as 'x' above.
				foreach (Fuehrerscheinklasse item in klassen)
				{
					char zeichen1 = item.KlassenBezeichnung.ElementAt(0);
					char itemZeichen2 = 'z';
					char itemZeichen3 = 'z';

					if (item.KlassenBezeichnung.Length >= 2 && item.KlassenBezeichnung.ElementAt(1) == 'E')
					{
						itemZeichen2 = item.KlassenBezeichnung.ElementAt(1);
					}

					if (item.KlassenBezeichnung.Length >= 3 && item.KlassenBezeichnung.ElementAt(2) == 'E')
					{
						itemZeichen3 = item.KlassenBezeichnung.ElementAt(2);
					}

					Klasse neu = new Klasse(item.KlasseID, item.KlassenBezeichnung, zeichen1, itemZeichen2, itemZeichen3);
					listK.Add(neu);
				}

				List<Fuehrerscheinklasse> list = new List<Fuehrerscheinklasse>();

				// The requested class always comes first. Single throws if the ID is absent or not
				// unique; inside CreateDataSet that failure becomes an error row.
				list.Add(fc.Fuehrerscheinklasse.Single(f => f.KlasseID == KlassenID));

				// Plain class, neither second nor third character 'E'. Take same-letter classes
				// without an 'E' in those positions, excluding the class itself, which is already
				// in the list.
				if (zeichen2 != 'E' && zeichen3 != 'E')
				{
					// Because zeichen2 and zeichen3 must differ from 'E', E classes of the same
					// letter never join a plain class's group.
					var gruppeklassen = listK.Where(k => (k.zeichen1 == gruppe && k.zeichen2 != 'E' && k.zeichen3 != 'E' && k.klasseID != KlassenID)).ToList();
					foreach (var gruppenklasse in gruppeklassen)
					{
						var k = fc.Fuehrerscheinklasse.Single(f => f.KlasseID == gruppenklasse.klasseID);
						list.Add(k);
					}
				}
				else if (zeichen2 == 'E')
				{
					// 'E' in second place, as in "CE". Pair it with same-letter classes that have
					// 'E' in third place, as in "C1E". The class itself fails this filter, so it
					// is not added twice.
					var gruppeklassen = listK.Where(k => (k.zeichen1 == gruppe && k.zeichen2 != 'E' && k.zeichen3 == 'E')).ToList();
					foreach (var gruppenklasse in gruppeklassen)
					{
						var k = fc.Fuehrerscheinklasse.Single(f => f.KlasseID == gruppenklasse.klasseID);
						list.Add(k);
					}

				}
				else if (zeichen3 == 'E')
				{
					// 'E' in third place, as in "C1E". Pair it with same-letter classes that have
					// 'E' in second place.
					var gruppeklassen = listK.Where(k => (k.zeichen1 == gruppe && k.zeichen2 == 'E' && k.zeichen3 != 'E')).ToList();
					foreach (var gruppenklasse in gruppeklassen)
					{
						var k = fc.Fuehrerscheinklasse.Single(f => f.KlasseID == gruppenklasse.klasseID);
						list.Add(k);
					}
				}



				return list;
			}

		}



		/// <summary>
		/// Builds the whole data set for every ID in parameter.AuswahlDatensaetze. It adds a
		/// leading text row with key 1, then for each student one Schueler row per class pair,
		/// followed by a text row keyed by the student's ID.
		/// </summary>
		protected override DataSet CreateDataSet(DruckParameter parameter)
		{
			using (FahrschulContext fc = new FahrschulContext(this.Benutzername, this.Fahrschule))
			{
				DsAusbildung ds = new DsAusbildung();
				var db = new Texte.Texte(this.Benutzer);
				var t = db.GetText();
				base.AddTexteRow(ds, t, 1, parameter);

				foreach (int id in parameter.AuswahlDatensaetze)
				{
					// Eager loading pulls in the navigation collections that the minute
					// calculations later read in memory. Single here is outside the try block, so
					// an unknown student ID ends the whole build with an exception.
					var schueler = fc.Schueler.Include("KontaktListe").Include("VorhandeneKlassen").Include("BeantragteKlasse.MehrfachklassenGrundklassen").Include("Leistungen.Leistung").Include("Anwesenheiten.Unterricht.Thema").Single(x => x.SchuelerID == id);

					List<Fuehrerscheinklasse> listeAllerPruefungsklassen = new List<Fuehrerscheinklasse>();
					// A multi-class application is expanded into its base classes; otherwise the
					// applied class alone is used. An empty base-class list produces no Schueler
					// rows for that student, but its text row is still added.
					if (schueler.BeantragteKlasse.Ist_Mehrfachklasse)
					{
						listeAllerPruefungsklassen.AddRange(schueler.BeantragteKlasse.MehrfachklassenGrundklassen);
					}
					else
					{
						listeAllerPruefungsklassen.Add(schueler.BeantragteKlasse);
					}

					// Classes are handled two at a time, each pair filling columns 1 and 2 of one
					// row. With three base classes A, B and C, the rows are (A,B) and (C,null).
					for (int i = 0; i < listeAllerPruefungsklassen.Count; i += 2)
					{
						Fuehrerscheinklasse gKlasse1 = listeAllerPruefungsklassen[i];
						Fuehrerscheinklasse gKlasse2 = (i + 1 < listeAllerPruefungsklassen.Count) ? listeAllerPruefungsklassen[i + 1] : null;

						DsAusbildung.SchuelerRow s = ds.Schueler.NewSchuelerRow();
						// Adding i keeps the row keys of one student apart. Student 10 with four
						// base classes gets rows 10 and 12.
						s.SchuelerID = schueler.SchuelerID + i;
						s.Vorname = schueler.Vorname;
						s.Nachname = schueler.Name;
						s.Strasse = schueler.Strasse;
						s.Ort = schueler.Ort;
						s.PLZ = schueler.Plz;
						s.BeantragteKlassen = schueler.BeantragteKlasse.KlassenBezeichnung;
						s.Geburtsdatum = schueler.Geburtsdatum.ToShortDateString();
						s.Geburtsort = schueler.Geburtsort;
						s.Staatsangehoerigkeit = schueler.Staatsangehoerigkeit;
						s.TelefonMobil = schueler.FindeKontakt(Kontaktart.Mobiltelefon);
						s.Telefon = schueler.FindeKontakt(Kontaktart.Telefon);
						s.EMail = schueler.EMail;
						s.Anrede = schueler.Anrede;
						s.Ausbildungsstatus = schueler.Ausbildungsstatus.ToString();
						// Links the row to the leading text row added with key 1.
						s.ParentID = 1;
						string TKlasse = "";
						// Joins the non-empty held classes with ", ". For example, held classes
						// "A" and "B" give "A, B".
						for (int j = 0; j < schueler.VorhandeneKlassen.Count; j++)
						{
							if (!string.IsNullOrEmpty(schueler.VorhandeneKlassen[j].Klasse))
							{
								TKlasse += (TKlasse.Length > 0 ? ", " : "") + schueler.VorhandeneKlassen[j].Klasse;
							}
						}
						s.VorbesitzKlassen = TKlasse;
						// Every box starts with 111. In nurKopf mode, in the target-count branch,
						// or where a check fails, boxes keep this value. Code 254 is written later
						// on the side that applies.
						s.TK1AbgeschlossenJa = Convert.ToChar(111);
						s.TK1AbgeschlossenNein = Convert.ToChar(111);
						s.TK2AbgeschlossenJa = Convert.ToChar(111);
						s.TK2AbgeschlossenNein = Convert.ToChar(111);
						s.PK1AbgeschlossenJa = Convert.ToChar(111);
						s.PK1AbgeschlossenNein = Convert.ToChar(111);
						s.PK2AbgeschlossenJa = Convert.ToChar(111);
						s.PK2AbgeschlossenNein = Convert.ToChar(111);

						if (!nurKopf)
						{

							// Every exception in this block is caught below, including missing
							// guidelines, Single failures and zero divisors.
							try
							{
								Ausbildungsrichtlinie AR1 = null;
								if (gKlasse1 != null)
								{
									// Resolves the guideline for this student and the first class
									// of the pair.
									var sLogik = new Schuelerkonto.Schuelerkonto(this.Benutzer);
									AR1 = sLogik.GetAusbildungsrichtlinie(fc, schueler, gKlasse1.KlasseID);
								}

								Ausbildungsrichtlinie AR2 = null;
								if (gKlasse2 != null)
								{
									var sLogik = new Schuelerkonto.Schuelerkonto(this.Benutzer);
									AR2 = sLogik.GetAusbildungsrichtlinie(fc, schueler, gKlasse2.KlasseID);
								}

								// The first class of a pair must have a guideline; a missing
								// second guideline is tolerated and skips the second-class checks
								// that depend on AR2.
								if (AR1 == null)
									throw new Exception("Keine Übereinstimmung oder Ausbildungsrichtlinie fehlt!");


								bool ohneTheorieMinimum1 = false;
								bool ohneTheorieMinimum2 = false;
								// ohneTheorieMinimum1 waives the theory minimums: Klasse and Nachpruefung
								// applications, or a guideline whose class is an undeleted BE, DE
								// or D1E.
								if (AR1 != null)
									ohneTheorieMinimum1 = (schueler.Antragsart == Antragsart.Klasse || schueler.Antragsart == Antragsart.Nachpruefung || fc.Fuehrerscheinklasse.Any(k => !k.Geloescht && (k.KlassenBezeichnung == "BE" || k.KlassenBezeichnung == "DE" || k.KlassenBezeichnung == "D1E") && k.KlasseID == AR1.KlasseID));
								if (AR2 != null)
									ohneTheorieMinimum2 = (schueler.Antragsart == Antragsart.Klasse || schueler.Antragsart == Antragsart.Nachpruefung || fc.Fuehrerscheinklasse.Any(k => !k.Geloescht && (k.KlassenBezeichnung == "BE" || k.KlassenBezeichnung == "DE" || k.KlassenBezeichnung == "D1E") && k.KlasseID == AR2.KlasseID));

								if (this.ausLeistungenBerechnet)
								{
									// Theoretische Ausbildung


									int minuten1 = BerechneAnwesenheitenMinuten(schueler.Anwesenheiten, ThemaTyp.Grundstoff);
									s.TGDoppelstunden = Min2String(minuten1, AR1.DauerGrundunterricht);


									s.TEKlasse1 = gKlasse1.KlassenBezeichnung;
									// Extension theory minutes are summed over the class and its
									// group. A "CE" student therefore also gets credit for "C1E"
									// lessons.
									List<Fuehrerscheinklasse> Gruppenklassen = GruppenKlasseID(gKlasse1.KlassenBezeichnung, gKlasse1.KlasseID);
									int minuten2 = 0;
									foreach (Fuehrerscheinklasse art in Gruppenklassen)
									{
										minuten2 += BerechneAnwesenheitenMinuten(schueler.Anwesenheiten, ThemaTyp.Klassenabhaengig, art.KlasseID);
									}
									s.TEDoppelstunden1 = Min2String(minuten2, AR1.DauerErweiterungsunterricht);


									int minuten3 = 0;
									if (gKlasse2 != null)
									{
										s.TEKlasse2 = gKlasse2.KlassenBezeichnung;
										Gruppenklassen = GruppenKlasseID(gKlasse2.KlassenBezeichnung, gKlasse2.KlasseID);
										foreach (Fuehrerscheinklasse art in Gruppenklassen)
										{
											minuten3 += BerechneAnwesenheitenMinuten(schueler.Anwesenheiten, ThemaTyp.Klassenabhaengig, art.KlasseID);
										}
										if (AR2 != null)
											s.TEDoppelstunden2 = Min2String(minuten3, AR2.DauerErweiterungsunterricht);
									}

									bool TK1Berechtigt = false;
									bool TK2Berechtigt = false;
									// Required number of extension lessons. It stays 0 for the
									// second class when either the class or its guideline is
									// missing.
									int aDauerGruppe1 = AR1.AnzahlErweiterungsunterricht;
									int aDauerGruppe2 = 0;
									if (gKlasse2 != null && AR2 != null)
										aDauerGruppe2 = AR2.AnzahlErweiterungsunterricht;

									// The division below is integer minutes by lesson length; a
									// zero length is only allowed when ohneTheorieMinimum1 makes the division
									// unnecessary, since || short-circuits it.
									if (AR1.DauerGrundunterricht == 0 && !ohneTheorieMinimum1)
										throw new Exception("Dauer Grundunterricht darf nicht null sein!");
									// Integer division counts only whole lessons. For example, 530
									// minutes at 90 per lesson gives 5, which is compared with
									// AnzahlGrundunterricht. The extension checks are reached only
									// once base theory passes.
									if (ohneTheorieMinimum1 || (minuten1 / AR1.DauerGrundunterricht) >= AR1.AnzahlGrundunterricht)
									{

										if (AR1.DauerErweiterungsunterricht == 0 && !ohneTheorieMinimum1)
											throw new Exception("Dauer Erweiterungsunterricht darf nicht null sein!");

										if (ohneTheorieMinimum1 || ((minuten2 / AR1.DauerErweiterungsunterricht) >= aDauerGruppe1))
										{
											TK1Berechtigt = true;

											// The cast makes the comparison work against the
											// nullable class ID on Unterricht. The completion date
											// is the latest lesson date of this student in this
											// class; Count is checked first so that Max is never
											// taken over an empty set.
											var sub = fc.Anwesenheit.Include("Unterricht").Where(a => a.SchuelerID == id && a.Unterricht.KlasseID == (int?)gKlasse1.KlasseID);
											if (sub.Count() > 0)
											{
												DateTime max = sub.Max(a => a.Unterricht.Datum);
												s.TK1AbgeschlossenDatum = max.ToShortDateString();
											}
										}

										if (gKlasse2 != null && AR2 != null)
										{

											if (AR2.DauerErweiterungsunterricht == 0 && !ohneTheorieMinimum2)
												throw new Exception("Dauer Erweiterungsunterricht darf nicht null sein!");

											if (ohneTheorieMinimum2 || ((minuten3 / AR2.DauerErweiterungsunterricht) >= aDauerGruppe2))
											{
												TK2Berechtigt = true;

												var sub = fc.Anwesenheit.Include("Unterricht").Where(a => a.SchuelerID == id && a.Unterricht.KlasseID == (int?)gKlasse2.KlasseID);
												if (sub.Count() > 0)
												{
													DateTime max = sub.Max(a => a.Unterricht.Datum);
													s.TK2AbgeschlossenDatum = max.ToShortDateString();
												}
											}
										}
									}

									// The No box is marked only for a class that exists. A missing
									// second class leaves both TK2 boxes at 111.
									if (TK1Berechtigt)
									{
										s.TK1AbgeschlossenJa = Convert.ToChar(254);
										s.TK1AbgeschlossenNein = Convert.ToChar(111);
									}
									else if (gKlasse1 != null)
									{
										s.TK1AbgeschlossenJa = Convert.ToChar(111);
										s.TK1AbgeschlossenNein = Convert.ToChar(254);
									}

									if (TK2Berechtigt)
									{
										s.TK2AbgeschlossenJa = Convert.ToChar(254);
										s.TK2AbgeschlossenNein = Convert.ToChar(111);
									}
									else if (gKlasse2 != null)
									{
										s.TK2AbgeschlossenJa = Convert.ToChar(111);
										s.TK2AbgeschlossenNein = Convert.ToChar(254);
									}


									// Each class looks up its practice requirements under its own
									// guideline's ID; without AR2 the second class uses AR1's.
									int ARID = AR1.AusbildungsrichtlinieID;
									int ARID2 = AR2 != null ? AR2.AusbildungsrichtlinieID : ARID;
									DatenVertrag.AusbildungsrichtliniePraxis aPraxis1ArtLeistung1 = null;
									DatenVertrag.AusbildungsrichtliniePraxis aPraxis1ArtLeistung2 = null;
									DatenVertrag.AusbildungsrichtliniePraxis aPraxis1ArtLeistung3 = null;
									// Each of the three practice requirements must exist for the
									// guideline. Their Dauer and Anzahl values later serve as
									// divisor and minimum count.
									if (gKlasse1 != null)
									{
										// Die drei Überherschungsprüfungen müssen vorhanden sein (Daueranzahl!)

										aPraxis1ArtLeistung1 = fc.AusbildungsrichtliniePraxis.Include("Leistung").FirstOrDefault(a => a.Leistung.Ist_Standardleistung && a.Leistung.Standardleistung == StandardLeistung.Überlandfahrt && a.AusbildungsrichtlinieID == ARID);
										if (aPraxis1ArtLeistung1 == null)
											throw new Exception("Ausbildungsrichtlinie Praxis: Überlandfahrt fehlt!");

										aPraxis1ArtLeistung2 = fc.AusbildungsrichtliniePraxis.Include("Leistung").FirstOrDefault(a => a.Leistung.Ist_Standardleistung && a.Leistung.Standardleistung == StandardLeistung.Autobahnfahrt && a.AusbildungsrichtlinieID == ARID);
										if (aPraxis1ArtLeistung2 == null)
											throw new Exception("Ausbildungsrichtlinie Praxis: Autobahnfahrt fehlt!");

										aPraxis1ArtLeistung3 = fc.AusbildungsrichtliniePraxis.Include("Leistung").FirstOrDefault(a => a.Leistung.Ist_Standardleistung && a.Leistung.Standardleistung == StandardLeistung.Nachtfahrt && a.AusbildungsrichtlinieID == ARID);
										if (aPraxis1ArtLeistung3 == null)
											throw new Exception("Ausbildungsrichtlinie Praxis: Nachtfahrt fehlt!");
									}


									DatenVertrag.AusbildungsrichtliniePraxis aPraxis2ArtLeitung1 = null;
									DatenVertrag.AusbildungsrichtliniePraxis aPraxis2ArtLeitung2 = null;
									DatenVertrag.AusbildungsrichtliniePraxis aPraxis2ArtLeitung3 = null;
									if (gKlasse2 != null)
									{
										// Die drei Überherschungsprüfungen müssen vorhanden sein (Daueranzahl!)

										aPraxis2ArtLeitung1 = fc.AusbildungsrichtliniePraxis.Include("Leistung").FirstOrDefault(a => a.Leistung.Ist_Standardleistung && a.Leistung.Standardleistung == StandardLeistung.Überlandfahrt && a.AusbildungsrichtlinieID == ARID2);
										if (aPraxis2ArtLeitung1 == null)
											throw new Exception("Ausbildungsrichtlinie Praxis: Überlandfahrt fehlt!");


										aPraxis2ArtLeitung2 = fc.AusbildungsrichtliniePraxis.Include("Leistung").FirstOrDefault(a => a.Leistung.Ist_Standardleistung && a.Leistung.Standardleistung == StandardLeistung.Autobahnfahrt && a.AusbildungsrichtlinieID == ARID2);
										if (aPraxis2ArtLeitung2 == null)
											throw new Exception("Ausbildungsrichtlinie Praxis: Autobahnfahrt fehlt!");

										aPraxis2ArtLeitung3 = fc.AusbildungsrichtliniePraxis.Include("Leistung").FirstOrDefault(a => a.Leistung.Ist_Standardleistung && a.Leistung.Standardleistung == StandardLeistung.Nachtfahrt && a.AusbildungsrichtlinieID == ARID2);
										if (aPraxis2ArtLeitung3 == null)
											throw new Exception("Ausbildungsrichtlinie Praxis: Nachtfahrt fehlt!");
									}


									s.PGKlasse1 = gKlasse1.KlassenBezeichnung;
									s.PEKlasse1 = gKlasse1.KlassenBezeichnung;

									// Praktische Ausbildung

									var minuten6 = BerechnePraktischeMinuten(schueler.Leistungen, StandardLeistung.Überlandfahrt, gKlasse1.KlasseID);

									// Shown as the number of drive units, for example 270 minutes
									// at 45 per unit gives 6.0.
									s.PELandstrasse1 = Min2String(minuten6, aPraxis1ArtLeistung1.Dauer);


									var minuten7 = BerechnePraktischeMinuten(schueler.Leistungen, StandardLeistung.Autobahnfahrt, gKlasse1.KlasseID);
									s.PEAutobahn1 = Min2String(minuten7, aPraxis1ArtLeistung2.Dauer);


									var minuten8 = BerechnePraktischeMinuten(schueler.Leistungen, StandardLeistung.Nachtfahrt, gKlasse1.KlasseID);
									s.PENacht1 = Min2String(minuten8, aPraxis1ArtLeistung3.Dauer);



									int minuten9 = 0;
									int minuten10 = 0;
									int minuten11 = 0;
									if (gKlasse2 != null)
									{
										s.PGKlasse2 = gKlasse2.KlassenBezeichnung;
										s.PEKlasse2 = gKlasse2.KlassenBezeichnung;

										minuten9 = BerechnePraktischeMinuten(schueler.Leistungen, StandardLeistung.Überlandfahrt, gKlasse2.KlasseID);
										s.PELandstrasse2 = Min2String(minuten9, aPraxis2ArtLeitung1.Dauer);


										minuten10 = BerechnePraktischeMinuten(schueler.Leistungen, StandardLeistung.Autobahnfahrt, gKlasse2.KlasseID);
										s.PEAutobahn2 = Min2String(minuten10, aPraxis2ArtLeitung2.Dauer);


										minuten11 = BerechnePraktischeMinuten(schueler.Leistungen, StandardLeistung.Nachtfahrt, gKlasse2.KlasseID);
										s.PENacht2 = Min2String(minuten11, aPraxis2ArtLeitung3.Dauer);
									}

									bool PK1Berechtigt = false;
									bool PK2Berechtigt = false;

									// The minimum counts are read before being checked for zero.
									// All three must be nonzero before the division checks below.
									int anzahlArt1 = aPraxis1ArtLeistung1.Anzahl;
									int anzahlArt2 = aPraxis1ArtLeistung2.Anzahl;
									int anzahlArt3 = aPraxis1ArtLeistung3.Anzahl;

									int anzahl2Art1 = 0;
									int anzahl2Art2 = 0;
									int anzahl2Art3 = 0;

									if (gKlasse2 != null)
									{
										anzahl2Art1 = aPraxis2ArtLeitung1.Anzahl;
										anzahl2Art2 = aPraxis2ArtLeitung2.Anzahl;
										anzahl2Art3 = aPraxis2ArtLeitung3.Anzahl;
									}

									if (anzahlArt1 == 0)
										throw new Exception("Mindestanzahl Überlandfahrten darf nicht null sein!");
									if (anzahlArt2 == 0)
										throw new Exception("Mindestanzahl Autobahnfahrten darf nicht null sein!");
									if (anzahlArt3 == 0)
										throw new Exception("Mindestanzahl Nachtfahrten darf nicht null sein!");

									// Instruction boxes are reset to 111 here, so only the
									// outcomes below can mark them.
									s.PK1UnterweisungJa = Convert.ToChar(111);
									s.PK1UnterweisungNein = Convert.ToChar(111);
									s.PK2UnterweisungJa = Convert.ToChar(111);
									s.PK2UnterweisungNein = Convert.ToChar(111);

									// Each drive type must reach its minimum count in whole units.
									// All three must pass before practice for the first class
									// counts as complete.
									if ((minuten6 / aPraxis1ArtLeistung1.Dauer) >= anzahlArt1 && (minuten7 / aPraxis1ArtLeistung2.Dauer) >= anzahlArt2 && (minuten8 / aPraxis1ArtLeistung3.Dauer) >= anzahlArt3)
									{
										PK1Berechtigt = true;

										var pSub = fc.LeistungListe.Include("Leistung").Where(l => l.SchuelerID == id);
										// The completion date is the latest of the listed standard
										// achievements for this class, not only the three drive
										// types.
										pSub = pSub.Where(f => f.Leistung.Ist_Standardleistung == true && f.KlasseID == gKlasse1.KlasseID && (f.Leistung.Standardleistung == StandardLeistung.ABPrüfungBetriebssicherheit || f.Leistung.Standardleistung == StandardLeistung.ABPrüfungVerkehrssicherheit || f.Leistung.Standardleistung == StandardLeistung.Nachtfahrt || f.Leistung.Standardleistung == StandardLeistung.Überlandfahrt || f.Leistung.Standardleistung == StandardLeistung.Autobahnfahrt || f.Leistung.Standardleistung == StandardLeistung.Unterweisung));

										DateTime max = pSub.Max(a => a.Datum);
										s.PK1AbgeschlossenDatum = max.ToShortDateString();

										// Ja when any instruction achievement exists for the
										// class. Nein is marked only for C, C1, C1E, CE and T. For
										// other classes both boxes stay at 111.
										if (fc.LeistungListe.Include("Leistung").Where(f => f.SchuelerID == id && f.Leistung.Ist_Standardleistung == true && f.KlasseID == gKlasse1.KlasseID && f.Leistung.Standardleistung == StandardLeistung.Unterweisung).Count() > 0)
										{
											s.PK1UnterweisungJa = Convert.ToChar(254);
											s.PK1UnterweisungNein = Convert.ToChar(111);
										}
										else if (gKlasse1.KlassenBezeichnung == "C" || gKlasse1.KlassenBezeichnung == "C1" || gKlasse1.KlassenBezeichnung == "C1E" || gKlasse1.KlassenBezeichnung == "CE" || gKlasse1.KlassenBezeichnung == "T")
										{
											s.PK1UnterweisungJa = Convert.ToChar(111);
											s.PK1UnterweisungNein = Convert.ToChar(254);
										}

									}

									if (gKlasse2 != null)
									{
										s.PK2UnterweisungJa = Convert.ToChar(111);
										s.PK2UnterweisungNein = Convert.ToChar(111);

										if (anzahl2Art1 == 0)
											throw new Exception("Mindestanzahl Überlandfahrten darf nicht null sein!");
										if (anzahl2Art2 == 0)
											throw new Exception("Mindestanzahl Autobahnfahrten darf nicht null sein!");
										if (anzahl2Art3 == 0)
											throw new Exception("Mindestanzahl Nachtfahrten darf nicht null sein!");


										// The second class is divided by its own Dauer values and
										// compared with its own counts.
										if ((minuten9 / aPraxis2ArtLeitung1.Dauer) >= anzahl2Art1 && (minuten10 / aPraxis2ArtLeitung2.Dauer) >= anzahl2Art2 && (minuten11 / aPraxis2ArtLeitung3.Dauer) >= anzahl2Art3)
										{
											PK2Berechtigt = true;

											var pSub = fc.LeistungListe.Include("Leistung").Where(l => l.SchuelerID == id);
											pSub = pSub.Where(f => f.Leistung.Ist_Standardleistung == true && f.KlasseID == gKlasse2.KlasseID && (f.Leistung.Standardleistung == StandardLeistung.ABPrüfungBetriebssicherheit || f.Leistung.Standardleistung == StandardLeistung.ABPrüfungVerkehrssicherheit || f.Leistung.Standardleistung == StandardLeistung.Nachtfahrt || f.Leistung.Standardleistung == StandardLeistung.Überlandfahrt || f.Leistung.Standardleistung == StandardLeistung.Autobahnfahrt || f.Leistung.Standardleistung == StandardLeistung.Unterweisung));

											DateTime max = pSub.Max(a => a.Datum);
											s.PK2AbgeschlossenDatum = max.ToShortDateString();

											if (fc.LeistungListe.Include("Leistung").Where(f => f.SchuelerID == id && f.Leistung.Ist_Standardleistung == true && f.KlasseID == gKlasse2.KlasseID && f.Leistung.Standardleistung == StandardLeistung.Unterweisung).Count() > 0)
											{
												s.PK2UnterweisungJa = Convert.ToChar(254);
												s.PK2UnterweisungNein = Convert.ToChar(111);
											}
											else if (gKlasse2.KlassenBezeichnung == "C" || gKlasse2.KlassenBezeichnung == "C1" || gKlasse2.KlassenBezeichnung == "C1E" || gKlasse2.KlassenBezeichnung == "CE" || gKlasse2.KlassenBezeichnung == "T")
											{
												s.PK2UnterweisungJa = Convert.ToChar(111);
												s.PK2UnterweisungNein = Convert.ToChar(254);
											}
										}
									}

									// Unlike the theory boxes, these are always decided. A row
									// without a second class therefore gets the PK2 No box marked.
									if (PK1Berechtigt)
									{
										s.PK1AbgeschlossenJa = Convert.ToChar(254);
										s.PK1AbgeschlossenNein = Convert.ToChar(111);
									}
									else
									{
										s.PK1AbgeschlossenJa = Convert.ToChar(111);
										s.PK1AbgeschlossenNein = Convert.ToChar(254);
									}

									if (PK2Berechtigt)
									{
										s.PK2AbgeschlossenJa = Convert.ToChar(254);
										s.PK2AbgeschlossenNein = Convert.ToChar(111);
									}
									else
									{
										s.PK2AbgeschlossenJa = Convert.ToChar(111);
										s.PK2AbgeschlossenNein = Convert.ToChar(254);
									}

								}
								else
								{
									// Target-count mode prints the guideline's required lesson
									// counts instead of attended minutes.
									s.TGDoppelstunden = AR1.AnzahlGrundunterricht.ToString();
									s.TEKlasse1 = gKlasse1.KlassenBezeichnung;
									s.TEDoppelstunden1 = AR1.AnzahlErweiterungsunterricht.ToString();
									if (gKlasse2 != null)
									{
										s.TEDoppelstunden2 = AR2.AnzahlErweiterungsunterricht.ToString();
									}

									// In target-count mode all completion and instruction boxes
									// stay at 111.
									s.TK1AbgeschlossenJa = Convert.ToChar(111);
									s.TK1AbgeschlossenNein = Convert.ToChar(111);
									s.TK2AbgeschlossenJa = Convert.ToChar(111);
									s.TK2AbgeschlossenNein = Convert.ToChar(111);

									// The practice requirements are looked up exactly as in the
									// computed branch, so a missing requirement fails here too.
									int ARID = AR1.AusbildungsrichtlinieID;
									int ARID2 = AR2 != null ? AR2.AusbildungsrichtlinieID : ARID;
									DatenVertrag.AusbildungsrichtliniePraxis aPraxis1ArtLeistung1 = null;
									DatenVertrag.AusbildungsrichtliniePraxis aPraxis1ArtLeistung2 = null;
									DatenVertrag.AusbildungsrichtliniePraxis aPraxis1ArtLeistung3 = null;
									if (gKlasse1 != null)
									{
										// Die drei Überherschungsprüfungen müssen vorhanden sein (Daueranzahl!)

										aPraxis1ArtLeistung1 = fc.AusbildungsrichtliniePraxis.Include("Leistung").FirstOrDefault(a => a.Leistung.Ist_Standardleistung && a.Leistung.Standardleistung == StandardLeistung.Überlandfahrt && a.AusbildungsrichtlinieID == ARID);
										if (aPraxis1ArtLeistung1 == null)
											throw new Exception("Ausbildungsrichtlinie Praxis: Überlandfahrt fehlt!");


										aPraxis1ArtLeistung2 = fc.AusbildungsrichtliniePraxis.Include("Leistung").FirstOrDefault(a => a.Leistung.Ist_Standardleistung && a.Leistung.Standardleistung == StandardLeistung.Autobahnfahrt && a.AusbildungsrichtlinieID == ARID);
										if (aPraxis1ArtLeistung2 == null)
											throw new Exception("Ausbildungsrichtlinie Praxis: Autobahnfahrt fehlt!");

										aPraxis1ArtLeistung3 = fc.AusbildungsrichtliniePraxis.Include("Leistung").FirstOrDefault(a => a.Leistung.Ist_Standardleistung && a.Leistung.Standardleistung == StandardLeistung.Nachtfahrt && a.AusbildungsrichtlinieID == ARID);
										if (aPraxis1ArtLeistung3 == null)
											throw new Exception("Ausbildungsrichtlinie Praxis: Nachtfahrt fehlt!");
									}



									DatenVertrag.AusbildungsrichtliniePraxis aPraxis2ArtLeitung1 = null;
									DatenVertrag.AusbildungsrichtliniePraxis aPraxis2ArtLeitung2 = null;
									DatenVertrag.AusbildungsrichtliniePraxis aPraxis2ArtLeitung3 = null;
									if (gKlasse2 != null)
									{
										// Die drei Überherschungsprüfungen müssen vorhanden sein (Daueranzahl!)

										aPraxis2ArtLeitung1 = fc.AusbildungsrichtliniePraxis.Include("Leistung").FirstOrDefault(a => a.Leistung.Ist_Standardleistung && a.Leistung.Standardleistung == StandardLeistung.Überlandfahrt && a.AusbildungsrichtlinieID == ARID2);
										if (aPraxis2ArtLeitung1 == null)
											throw new Exception("Ausbildungsrichtlinie Praxis: Überlandfahrt fehlt!");


										aPraxis2ArtLeitung2 = fc.AusbildungsrichtliniePraxis.Include("Leistung").FirstOrDefault(a => a.Leistung.Ist_Standardleistung && a.Leistung.Standardleistung == StandardLeistung.Autobahnfahrt && a.AusbildungsrichtlinieID == ARID2);
										if (aPraxis2ArtLeitung2 == null)
											throw new Exception("Ausbildungsrichtlinie Praxis: Autobahnfahrt fehlt!");

										aPraxis2ArtLeitung3 = fc.AusbildungsrichtliniePraxis.Include("Leistung").FirstOrDefault(a => a.Leistung.Ist_Standardleistung && a.Leistung.Standardleistung == StandardLeistung.Nachtfahrt && a.AusbildungsrichtlinieID == ARID2);
										if (aPraxis2ArtLeitung3 == null)
											throw new Exception("Ausbildungsrichtlinie Praxis: Nachtfahrt fehlt!");

									}


									s.PGKlasse1 = gKlasse1.KlassenBezeichnung;
									s.PEKlasse1 = gKlasse1.KlassenBezeichnung;
									// Required counts are printed instead of driven units.
									s.PELandstrasse1 = aPraxis1ArtLeistung1.Anzahl.ToString();
									s.PEAutobahn1 = aPraxis1ArtLeistung2.Anzahl.ToString();
									s.PENacht1 = aPraxis1ArtLeistung3.Anzahl.ToString();

									if (gKlasse2 != null)
									{
										s.PGKlasse2 = gKlasse2.KlassenBezeichnung;
										s.PEKlasse2 = gKlasse2.KlassenBezeichnung;
										s.PELandstrasse2 = aPraxis2ArtLeitung1.Anzahl.ToString();
										s.PEAutobahn2 = aPraxis2ArtLeitung2.Anzahl.ToString();
										s.PENacht2 = aPraxis2ArtLeitung3.Anzahl.ToString();
									}

									s.PK1UnterweisungJa = Convert.ToChar(111);
									s.PK1UnterweisungNein = Convert.ToChar(111);

									s.PK2UnterweisungJa = Convert.ToChar(111);
									s.PK2UnterweisungNein = Convert.ToChar(111);

									s.PK1AbgeschlossenJa = Convert.ToChar(111);
									s.PK1AbgeschlossenNein = Convert.ToChar(111);

									s.PK2AbgeschlossenJa = Convert.ToChar(111);
									s.PK2AbgeschlossenNein = Convert.ToChar(111);
								}
							}
							catch (Exception e)
							{
								// The failure is recorded with the student, the first class of the
								// pair and the application type. Continue skips AddSchuelerRow for
								// this pair only; later pairs and students still run.
								DsAusbildung.FehlermeldungRow f = ds.Fehlermeldung.NewFehlermeldungRow();
								f.ParentID = 1;
								f.Meldung = "Fehler: " + e.Message;
								f.Betroffen = "Schüler: " + schueler.Name + ", " + schueler.Vorname + "; Klasse: " + gKlasse1.KlassenBezeichnung + "; Antragsart: " + schueler.Antragsart.ToString();
								ds.Fehlermeldung.AddFehlermeldungRow(f);
								continue;
							}




						}
						ds.Schueler.AddSchuelerRow(s);
					}

					// Text data is fetched again for each student and stored under the student's
					// ID, after that student's Schueler rows.
					var db2 = new Texte.Texte(this.Benutzer);
					var t2 = db2.GetText();
					base.AddTexteRow(ds, t2, id, parameter);

				}

				return ds;
			}
		}



		/// <summary>
		/// Divides as doubles and formats with one decimal in the current culture, for example 135
		/// minutes at 90 gives "1.5" or "1,5". A zero divisor does not throw here; it formats
		/// infinity or NaN.
		/// </summary>
		private string Min2String(int minuten, int minProStunde)
		{
			return string.Format("{0:F1}", ((double)minuten / (double)minProStunde));
		}



		/// <summary>
		/// Sums the lesson Dauer of Uek attendances whose topic has the given type. Attendances
		/// without a topic are ignored. With no klasseID, lessons of every class count; otherwise
		/// only those of that class count.
		/// </summary>
		private int BerechneAnwesenheitenMinuten(IEnumerable<Anwesenheit> anwesenheiten, ThemaTyp themaTyp, int? klasseID = null)
		{
			return anwesenheiten.Where(x => x.Unterricht.Unterrichtstyp == Unterrichtstyp.Uek
				&& x.Unterricht.Thema != null && x.Unterricht.Thema.ThemaTyp == themaTyp
				&& (!klasseID.HasValue || klasseID == x.Unterricht.KlasseID)
				).Sum(x => x.Unterricht.Dauer);
		}



		/// <summary>
		/// Sums the durations of achievements of the given standard type for one class, treating a
		/// null Dauer as 0. Entries marked Geloescht or Dirty are left out.
		/// </summary>
		private int BerechnePraktischeMinuten(IEnumerable<LeistungListe> leistungen, StandardLeistung leistungsTyp, int klasseID)
		{
			return leistungen.Where(x => !x.Geloescht && !x.Dirty
				&& x.Leistung.Standardleistung == leistungsTyp && x.KlasseID == klasseID
				).Sum(x => x.Dauer ?? 0);
		}
	}
}
