/*
 * Flattens data-contract entities into anonymous objects for a mobile data-capture client, and
 * writes the client's confirmations back. Each read opens its own FahrschulContext for the user
 * name and Fahrschule, filters the records, and maps each one through the matching single-entity
 * overload. GetSchueler fills a set of student IDs through an out parameter, and
 * GetLeistungListe(int, HashSet<int>, int) takes that set as input, so students must be loaded
 * first. ConfirmTermine, ConfirmFahrtenbuecher and ConfirmUnterrichte clear the Dirty flag that
 * the matching reads filter on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lorleRix.DatenVertrag;
using lorleRix.DataAccess.FSDaten;
using System.Data.Entity;
using lorleRix.DataAccess;

namespace lorleRix.Logik
{
	public class MobileDatenerfassung : LogikBase
    {
		public MobileDatenerfassung(string benutzername)
            : base(benutzername)
        {
        }

		#region Parsing

		/// <summary>
		/// Dates go out as yyyy-MM-dd and the start time as hours and minutes with a literal colon,
		/// e.g. "08:30". A missing Anfangszeit becomes an empty string. A null Preis becomes "0"
		/// through GetValueOrDefault and is formatted with the current culture.
		/// </summary>
		public object GetLeistungListe(LeistungListe l)
		{
			return 
				new
				{
					l.LeistungListeID,
					l.LeistungID,
					Anfangszeit = l.Anfangszeit.HasValue ? l.Anfangszeit.Value.ToString(@"hh\:mm") : "",
					l.Dauer,
					l.KlasseID,
					l.FahrzeugID,
					l.Bestanden,
					l.SchuelerID,
					Preis = l.Preis.GetValueOrDefault().ToString(),
					l.FahrlehrerID,
					l.Lohn,
					l.Bezahlt,
					l.BezahltAm,
					l.BezahltMit,
					l.PrueferID,
					l.RechnungID,
					l.MwStID,
					l.DatumLehrer,
					l.AnhaengerID,
					l.TerminID,
					l.UnterschriftID,
					Datum = l.Datum.ToString("yyyy-MM-dd"),
					l.Geloescht
				};
		}

		public object GetFahrtenbuch(DatenVertrag.Fahrtenbuch f)
		{
			return new
			{
				f.FahrtenbuchID,
				Datum = f.Datum.ToString("yyyy-MM-dd"),
				Anfangszeit = f.Anfangszeit.ToString(@"hh\:mm"),
				Endzeit = f.Endzeit.ToString(@"hh\:mm"),
				f.KM_Anfang,
				f.KM_Ende,
				f.FahrzeugID,
				f.FahrtTyp,
				f.Zweck,
				f.Zielort,
				f.FahrlehrerID,
				f.Geloescht
			};
		}

		/// <summary>
		/// Reads ZeitVon.Value and ZeitBis.Value without checking them, so a null time throws. The
		/// list overload only passes rows where both are set. The key for the start time is spelled
		/// "Zeitvon", and the client sees that name.
		/// </summary>
		public object GetTerminplaner(DatenVertrag.Terminplaner t)
		{
			return new
			{
				t.TerminID,
				Datum = t.Datum.ToString("yyyy-MM-dd"),
				t.FahrlehrerID,
				t.SchuelerID,
				t.KlasseID,
				t.LeistungID,
				t.FahrzeugID,
				t.SeminarID,
				t.FilialeID,
				t.ThemaID,
				t.TerminTitel,
				t.TerminDetails,
				t.Ist_Fahrstunde,
				t.TerminErledigt,
				t.Abgleichen,
				Zeitvon = t.ZeitVon.Value.ToString(@"hh\:mm"),
				ZeitBis = t.ZeitBis.Value.ToString(@"hh\:mm"),
				t.Geloescht
			};
		}

		public object GetUnterricht(Unterricht u)
		{
			return new
			{
				u.UnterrichtID,
				Datum = u.Datum.ToString("yyyy-MM-dd"),
				u.FilialeID,
				Anfangszeit = u.Anfangszeit.ToString(@"hh\:mm"),
				u.Dauer,
				u.FahrlehrerID,
				u.Unterrichtstyp,
				u.SeminarID,
				u.KlasseID,
				u.ThemaID,
				u.LeistungListeID,
				u.IstEUThema,
				u.Geloescht
			};
		}

		/// <summary>
		/// The cutoff is today minus maxAgeMonths, and the comparison is strict. With 3 months on
		/// 15 May, a lesson stored as 15 Feb at midnight is excluded. Only Fahrstunde lessons are
		/// returned, and deleted or Dirty ones are skipped.
		/// </summary>
		public object GetUnterricht(int fahrlehrerID, int maxAgeMonths)
		{
			using (var context = new FahrschulContext(this.Benutzername, this.Fahrschule))
			{
				DateTime maxAge = DateTime.Today.AddMonths(-maxAgeMonths);
				var list = new List<object>();

				foreach (var unterricht in context.Unterricht.Where(x => !x.Geloescht && !x.Dirty && x.Datum > maxAge && x.FahrlehrerID == fahrlehrerID && x.Unterrichtstyp == Unterrichtstyp.Fahrstunde))
				{
					list.Add(this.GetUnterricht(unterricht));
				}
				return list;
			}
		}

		public object GetAnwesenheit(Anwesenheit a)
		{
			return new { a.AnwesenheitID, a.UnterrichtID, a.SchuelerID, a.UnterschriftID };
		}

		/// <summary>
		/// Filters through the parent Unterricht with the same conditions as GetUnterricht(int,
		/// int), so the attendance rows belong to the lessons that overload returns.
		/// </summary>
		public object GetAnwesenheit(int fahrlehrerID, int maxAgeMonths)
		{
			using (var context = new FahrschulContext(this.Benutzername, this.Fahrschule))
			{
				DateTime maxAge = DateTime.Today.AddMonths(-maxAgeMonths);
				var list = new List<object>();

				foreach (var anwesenheit in context.Anwesenheit.Where(x => !x.Unterricht.Geloescht && !x.Unterricht.Dirty && x.Unterricht.Datum > maxAge && x.Unterricht.FahrlehrerID == fahrlehrerID && x.Unterricht.Unterrichtstyp == Unterrichtstyp.Fahrstunde))
				{
					list.Add(this.GetAnwesenheit(anwesenheit));
				}
				return list;
			}
		}

		public object GetDiagrammkarte(Diagrammkarte d)
		{
			return new
			{
				d.DiagrammkarteID,
				d.SchuelerID,
				d.KlasseID,
				d.UebungsthemaID,
				d.Ergebnis
			};
		}

		/// <summary>
		/// Returns every Diagrammkarte row with no filter for deletion, instructor or student.
		/// </summary>
		public object GetDiagrammkarte()
		{
			using (var context = new FahrschulContext(this.Benutzername, this.Fahrschule))
			{
				var list = new List<object>();

				foreach (var diagrammkarte in context.Diagrammkarte.Where(x => true))
				{
					list.Add(this.GetDiagrammkarte(diagrammkarte));
				}
				return list;
			}
		}

		public object GetUebungsthema(Uebungsthema u, int[] klassenIDs)
		{
			return new
			{
				u.UebungsthemaID,
				u.Leistungsstufe,
				u.Bezeichnung,
				klassenIDs
			};
		}

		/// <summary>
		/// Include loads the class assignments together with the themes. Each theme's assigned
		/// class IDs are gathered into an array and sent along with it.
		/// </summary>
		public object GetUebungsthema()
		{
			using (var context = new FahrschulContext(this.Benutzername, this.Fahrschule))
			{
				var list = new List<object>();

				foreach (var uebungsthema in context.Uebungsthema.Include("UebungsthemaKlassenzuordnungen").Where(x => !x.Geloescht))
				{
					var klassenIDs = new List<int>();
					foreach (var klassenzuordnung in uebungsthema.UebungsthemaKlassenzuordnungen)
					{
						klassenIDs.Add(klassenzuordnung.KlasseID);
					}
					list.Add(this.GetUebungsthema(uebungsthema, klassenIDs.ToArray()));
				}
				return list;
			}
		}

		/// <summary>
		/// Works in two passes. The first finds which of the given students have at least one
		/// qualifying entry by this instructor inside the age window. The second returns all
		/// qualifying entries of those students, with no instructor or date filter. Example:
		/// student 7 has one entry by instructor 2 last month and five older entries by instructor
		/// 3, so a call with fahrlehrerID 2 returns all six. Students not in schuelerIDs are
		/// ignored.
		/// </summary>
		public object GetLeistungListe(int fahrlehrerID, HashSet<int> schuelerIDs, int maxAgeMonths)
		{
			using (var context = new FahrschulContext(this.Benutzername, this.Fahrschule))
			{
				var maxAge = DateTime.Today.AddMonths(-maxAgeMonths);
				var list = new List<object>();
				var schuelerIDsMitLeistungen = new HashSet<int>();

				foreach (var leistungListe in context.LeistungListe.Where(x => !x.Geloescht && !x.Dirty && x.SchuelerID.HasValue && x.Leistung.ZeitAbhaengig && x.Leistung.FahrzeugAbhaengig && x.Leistung.SchuelerAbhaengig && x.Leistung.LehrerAbhaengig && x.Datum > maxAge && x.FahrlehrerID == fahrlehrerID))
				{
					if (schuelerIDs.Contains(leistungListe.SchuelerID.Value))
					{
						schuelerIDsMitLeistungen.Add(leistungListe.SchuelerID.Value);
					}
				}

				foreach (var leistungListe in context.LeistungListe.Where(x => !x.Geloescht && !x.Dirty && x.SchuelerID.HasValue && x.Leistung.ZeitAbhaengig && x.Leistung.FahrzeugAbhaengig && x.Leistung.SchuelerAbhaengig && x.Leistung.LehrerAbhaengig && schuelerIDsMitLeistungen.Contains(x.SchuelerID.Value)))
				{
					list.Add(this.GetLeistungListe(leistungListe));
				}
				return list;
			}
		}

		/// <summary>
		/// Trips for inactive vehicles are left out, as are deleted, Dirty and too-old entries.
		/// </summary>
		public object GetFahrtenbuch(int fahrlehrerID, int maxAgeMonths)
		{
			using (var context = new FahrschulContext(this.Benutzername, this.Fahrschule))
			{
				var maxAge = DateTime.Today.AddMonths(-maxAgeMonths);
				var list = new List<object>();
				foreach (var fahrtenbuch in context.Fahrtenbuch.Where(x => !x.Geloescht && !x.Dirty && !x.Fahrzeug.Inaktiv && x.Datum > maxAge && x.FahrlehrerID == fahrlehrerID))
				{
					list.Add(this.GetFahrtenbuch(fahrtenbuch));
				}
				return list;
			}
		}

		/// <summary>
		/// Requires ZeitVon, ZeitBis, SchuelerID, LeistungID and FahrzeugID to be set. This
		/// guarantees the .Value calls in GetTerminplaner(Terminplaner) succeed.
		/// </summary>
		public object GetTerminplaner(int fahrlehrerID, int maxAgeMonths)
		{
			using (var context = new FahrschulContext(this.Benutzername, this.Fahrschule))
			{
				var maxAge = DateTime.Today.AddMonths(-maxAgeMonths);
				var list = new List<object>();
				foreach (var terminplaner in context.Terminplaner.Where(x => !x.Geloescht && !x.Dirty && x.Datum > maxAge && x.ZeitVon.HasValue && x.ZeitBis.HasValue && x.SchuelerID.HasValue && x.LeistungID.HasValue && x.FahrzeugID.HasValue && x.FahrlehrerID == fahrlehrerID))
				{
					list.Add(this.GetTerminplaner(terminplaner));
				}
				return list;
			}
		}

		/// <summary>
		/// Selects students who are not deleted, have no SeminarID, and have an Ausbildungsstatus
		/// at or below Ausgebildet in enum order, sorted by surname and then first name. Each
		/// student's ID is also put into the out set.
		/// </summary>
		public object GetSchueler(out HashSet<int> schuelerIDs)
		{
			using (var context = new FahrschulContext(this.Benutzername, this.Fahrschule))
			{
				var list = new List<object>();

				schuelerIDs = new HashSet<int>();

				var rw = new Logik.Rechnungswesen.Rechnungswesen(Benutzer);
				var bh = new Logik.Buchhaltung.Buchhaltung(Benutzer);

				foreach (var schueler in context.Schueler.Include("Leistungen").Include("Buchungen").Include("Filiale").Include("KontaktListe").Include("BeantragteKlasse.MehrfachklassenGrundklassen").Where(x => !x.Geloescht && x.SeminarID == null && x.Ausbildungsstatus <= Ausbildungsstatus.Ausgebildet).OrderBy(x => x.Name).ThenBy(x => x.Vorname))
				{
					// The classes are the requested class followed by its
					// MehrfachklassenGrundklassen. A student with no requested class gets an empty
					// class list and an empty string.
					var klassen = new List<Fuehrerscheinklasse>();
					if (schueler.BeantragteKlasse != null)
					{
						klassen.Add(schueler.BeantragteKlasse);
						klassen.AddRange(schueler.BeantragteKlasse.MehrfachklassenGrundklassen);
					}
					var klassenIDs = klassen.Select(k => k.KlasseID);
					var klassenString = "";
					// Each designation is followed by a space, so two classes give a string like
					// "B BE " with a trailing space.
					foreach (var klasse in klassen.Select(k => k.KlassenBezeichnung))
					{
						klassenString += klasse + " ";
					}

					var leistungen = 0M;

					try
					{
						// Sums the prices of entries that are neither deleted nor Dirty, counting
						// null prices as 0. If the sum throws InvalidOperationException, the total
						// stays 0.
						leistungen = schueler.Leistungen.Where(l => !l.Geloescht && !l.Dirty).Sum(l => l.Preis.GetValueOrDefault());
					}
					catch (InvalidOperationException) { }

					var bezahlt = 0M;
					DateTime? letzteZahlung = null;
					try
					{
						// Sums SollBetrag over non-deleted bookings without a split reference. The
						// last payment is the latest date among Zahlungseingang bookings. If Max
						// throws, letzteZahlung stays null but bezahlt keeps its already computed
						// sum. If the sum throws, neither value is set.
						bezahlt = schueler.Buchungen.Where(l => !l.Geloescht && l.SplittBuchungID == null).Sum(l => l.SollBetrag.GetValueOrDefault());
						letzteZahlung = schueler.Buchungen.Where(l => !l.Geloescht && l.SplittBuchungID == null && (l.Vorgang == (Vorgang)Enum.Parse(typeof(Vorgang), "Zahlungseingang"))).Max(l => l.Datum);
					}
					catch (InvalidOperationException) { }

					// Example: entries worth 1200 minus bookings of 800 gives 400. It is formatted
					// below as currency in the current culture.
					var restbetrag = leistungen - bezahlt;

					// Each contact's kind gets its remark appended in parentheses when one exists,
					// and a null value becomes an empty string.
					var kontakte = schueler.KontaktListe.Select(x => new { Art = x.KontaktArt + (string.IsNullOrEmpty(x.Bemerkung) ? "" : " (" + x.Bemerkung + ")"), Wert = x.KontaktWert ?? "" });

					list.Add(new
					{
						SchuelerID = schueler.SchuelerID,
						Name = schueler.Name + ", " + schueler.Vorname,
						Vorname = schueler.Vorname,
						Nachname = schueler.Name,
						Klassen = klassenIDs,
						PreisListeID = schueler.PreislisteID,
						KlassenString = klassenString,
						FilialNr = (schueler.Filiale != null ? schueler.Filiale.FilialNr.ToString() : ""),
						Restbetrag = restbetrag.ToString("c"),
						Anmeldedatum = schueler.Anmeldedatum.HasValue ? schueler.Anmeldedatum.Value.ToShortDateString() : "",
						Geburtsdatum = schueler.Geburtsdatum.ToShortDateString(),
						Letzte_Zahlung = letzteZahlung.HasValue ? letzteZahlung.Value.ToShortDateString() : "-",
						Sehhilfen = schueler.Sehhilfen ? "ja" : "nein",
						Koerperbehinderung = schueler.Koerperbehinderung ?? "nein",
						Strasse = schueler.Strasse,
						Plz = schueler.Plz,
						Ort = schueler.Ort,
						Anschrift = kontakte
					});

					// Adds the ID of every returned student. GetLeistungListe later uses this set
					// to restrict entries to students the client actually holds.
					schuelerIDs.Add(schueler.SchuelerID);
				}
				return list;
			}
		}

		public object GetFahrlehrer()
		{
			using (var context = new FahrschulContext(this.Benutzername, this.Fahrschule))
			{
				// ToList runs the query while the context is still open. Returning the deferred
				// query would fail after disposal. Only active, non-deleted staff marked
				// Ist_Fahrlehrer are listed.
				return context.Fahrlehrer.Where(x => !x.Geloescht && !x.Inaktiv && x.Ist_Fahrlehrer).OrderBy(x => x.Name).ThenBy(x => x.Vorname).Select(x => new { x.FahrlehrerID, String = x.Name + ", " + x.Vorname, x.Vorname, x.Name, x.Grundlohn }).ToList();
			}
		}

		public object GetKlasse()
		{
			using (var context = new FahrschulContext(this.Benutzername, this.Fahrschule))
			{
				return context.Fuehrerscheinklasse.Where(x => !x.Geloescht).Select(x => new { x.KlasseID, String = x.KlassenBezeichnung }).ToList();
			}
		}

		public object GetFahrzeug()
		{
			using (var context = new FahrschulContext(this.Benutzername, this.Fahrschule))
			{
				// The display text is the vehicle name, with the plate in parentheses when one is
				// set.
				return context.Fahrzeug.Where(x => !x.Geloescht && !x.Inaktiv).Select(x => new { x.FahrzeugID, String = x.Bezeichnung + (string.IsNullOrEmpty(x.Kennzeichen) ? "" : " (" + x.Kennzeichen + ")") }).ToList();
			}
		}

		public object GetLeistung()
		{
			using (var context = new FahrschulContext(this.Benutzername, this.Fahrschule))
			{
				// Lists only services flagged as depending on time, vehicle, student and
				// instructor. GetLeistungListe(int, HashSet<int>, int) uses the same flag filter.
				return context.Leistung.Where(x => !x.Geloescht && x.ZeitAbhaengig && x.FahrzeugAbhaengig && x.SchuelerAbhaengig && x.LehrerAbhaengig).OrderBy(x => x.LeistungNr).Select(x => new { x.LeistungID, String = x.LeistungName, x.FahrzeugAbhaengig, x.ZeitAbhaengig, NameKurz = x.LeistungNameKurz, x.Theoriepruefung, x.Praxispruefung }).ToList();
			}
		}

		public object GetPreisLeistung()
		{
			using (var context = new FahrschulContext(this.Benutzername, this.Fahrschule))
			{
				// Leaves out price rows whose Preis is null or zero.
				return context.PreisLeistung.Where(x => (x.Preis != null && x.Preis != 0)).Select(s => new { s.LeistungID, s.KlasseID, s.PreislisteID, s.MwStID, Preis = s.Preis }).ToArray();
			}
		}

		public object GetPruefer()
		{
			using (var context = new FahrschulContext(this.Benutzername, this.Fahrschule))
			{
				return context.Fahrpruefer.Where(x => !x.Geloescht).OrderBy(x => x.Name).ThenBy(x => x.Vorname).Select(s => new { PrueferID = s.FahrprueferID, String = s.Name + ", " + s.Vorname }).ToArray();
			}
		}

		public object GetThema()
		{
			using (var context = new FahrschulContext(this.Benutzername, this.Fahrschule))
			{
				// ToArray runs the query first, so the projection runs in memory. The display text
				// is the first letter of the ThemaTyp name, then ThemaNr, then " - " and the theme
				// name.
				return context.Thema.Include("Klassenzuordnungen").Where(x => !x.Geloescht).OrderBy(x => x.ThemaTyp).ThenBy(x => x.ThemaNr).ToArray().Select(s => new { ThemaID = s.ThemaID, String = s.ThemaTyp.ToString().Substring(0, 1) + s.ThemaNr + " - " + s.ThemaName, Klassenzuordnungen = s.Klassenzuordnungen.Select(x => x.KlasseID).ToList() }).ToArray();
			}
		}

		public object GetFiliale()
		{
			using (var context = new FahrschulContext(this.Benutzername, this.Fahrschule))
			{
				return context.Filiale.Where(x => !x.Geloescht).Select(s => new { s.FilialID, String = s.FilialName }).ToArray();
			}
		}

		#endregion

		#region Updates

		/// <summary>
		/// An ID of 0 marks a record created on the client. It first looks for an existing row with
		/// the same student, class and topic, and only updates Ergebnis there, so no second row is
		/// created. Otherwise it inserts the record. A nonzero ID attaches the object as Modified,
		/// so all its columns overwrite the stored row. Everything is written in one SaveChanges.
		/// </summary>
		public void UpdateDiagrammkarte(Diagrammkarte diagrammkarte)
		{
			using (var context = new FahrschulContext(this.Benutzername, this.Fahrschule))
			{
				if (diagrammkarte.DiagrammkarteID == 0)
				{
					var diagrammkarteEntity = context.Diagrammkarte.FirstOrDefault(d => d.SchuelerID == diagrammkarte.SchuelerID && d.KlasseID == diagrammkarte.KlasseID && d.UebungsthemaID == diagrammkarte.UebungsthemaID);
					if(diagrammkarteEntity != null)
					{
						diagrammkarteEntity.Ergebnis = diagrammkarte.Ergebnis;
					}
					else
					{
						context.Entry(diagrammkarte).State = EntityState.Added;
					}
				}
				else
				{
					context.Entry(diagrammkarte).State = EntityState.Modified;
				}
				context.SaveChanges();
			}
		}

		/// <summary>
		/// The result has the same length as the input. A position whose confirmation throws keeps
		/// 0, so callers compare index by index. Example: ids [5, 9, 12] with 9 failing return [5,
		/// 0, 12].
		/// </summary>
		public int[] ConfirmLeistungen(int[] ids)
		{
			var leistungserfassung = new Leistungserfassung.Leistungserfassung(Benutzer);
			var confirmedIDs = new int[ids.Length];
			for (int i = 0; i < ids.Length; i++)
			{
				try
				{
					leistungserfassung.setClean(ids[i]);
					confirmedIDs[i] = ids[i];
				}
				catch (Exception)
				{
				}
			}
			return confirmedIDs;
		}

		public int[] ConfirmTermine(int[] ids)
		{
			using (var context = new FahrschulContext(this.Benutzername, this.Fahrschule))
			{
				var confirmedIDs = new int[ids.Length];
				for (int i = 0; i < ids.Length; i++)
				{
					try
					{
						int id = ids[i];
						// Single throws when the ID is missing or matches more than one row. The
						// exception is swallowed and that slot stays 0.
						var termin = context.Terminplaner.Single(t => t.TerminID == id);
						termin.Dirty = false;
						// Saving after each ID keeps earlier confirmations stored even if a later
						// one fails.
						context.SaveChanges();
						confirmedIDs[i] = ids[i];
					}
					catch (Exception)
					{
					}
				}
				return confirmedIDs;
			}
		}

		public int[] ConfirmFahrtenbuecher(int[] ids)
		{
			using (var context = new FahrschulContext(this.Benutzername, this.Fahrschule))
			{
				var confirmedIDs = new int[ids.Length];
				for (int i = 0; i < ids.Length; i++)
				{
					try
					{
						int id = ids[i];
						// Same pattern as ConfirmTermine, applied to trip log entries.
						var termin = context.Fahrtenbuch.Single(f => f.FahrtenbuchID == id);
						termin.Dirty = false;
						context.SaveChanges();
						confirmedIDs[i] = ids[i];
					}
					catch (Exception)
					{
					}
				}
				return confirmedIDs;
			}
		}

		public int[] ConfirmUnterrichte(int[] ids)
		{
			using (var context = new FahrschulContext(this.Benutzername, this.Fahrschule))
			{
				var confirmedIDs = new int[ids.Length];
				for (int i = 0; i < ids.Length; i++)
				{
					try
					{
						int id = ids[i];
						// Include loads the linked LeistungListe, so its Dirty flag is cleared in
						// the same SaveChanges as the lesson's. A lesson without a linked entry
						// only clears its own flag.
						var unterricht = context.Unterricht.Include("LeistungListe").Single(u => u.UnterrichtID == id);
						unterricht.Dirty = false;
						if(unterricht.LeistungListe != null)
						{
							unterricht.LeistungListe.Dirty = false;
						}
						context.SaveChanges();
						confirmedIDs[i] = ids[i];
					}
					catch (Exception)
					{
					}
				}
				return confirmedIDs;
			}
		}

		#endregion
	}
}
