/*
 * Manages the vehicle records of a driving school. Each method opens and disposes its own
 * FahrschulContext, built from the Benutzername and Fahrschule kept by LogikBase, so no state is
 * shared between calls. Reads return one vehicle with its class assignments, dropdown lists
 * filtered by activity, licence class, gearbox and trailer flags, or string-array overview rows.
 * Writes create, update or soft-delete vehicles through the Geloescht flag. Class assignments
 * travel both as FahrzeugKlassenzuordnung entities in Klassenzuordnung and as plain IDs in
 * KlassenzuordnungIDs: fahrzeugDetail fills the IDs, and fahrzeugAnlegen and fahrzeugAendern turn
 * them back into entities.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.Entity;

using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;

namespace lorleRix.Logik.Fahrzeuge
{
	public class Fahrzeuge : LogikBase
	{
		public Fahrzeuge(string benutzername) : base(benutzername)
		{ 
		}

		/// <summary>
		///   ruft die Daten eines Fahrzeuges ab
		/// </summary>
		/// <param name="fahrzeugID">ID des Fahrzeuges</param>
		/// <returns>Fahrzeug</returns>
		public Fahrzeug fahrzeugDetail (int fahrzeugID)
		{
			using(FahrschulContext db = new FahrschulContext (Benutzername, Fahrschule))
			{
				Fahrzeug ret = db.Fahrzeug.SingleOrDefault(e => e.FahrzeugID == fahrzeugID);
				// The assignment collection is loaded explicitly while the context is still open,
				// so the returned entity carries it after the context is disposed.
				db.Entry (ret).Collection ("Klassenzuordnung").Load();
				// A null KlasseID becomes 0 in the ID list.
				ret.KlassenzuordnungIDs = ret.Klassenzuordnung.Select(e => e.KlasseID.GetValueOrDefault()).ToList();

				return ret;
			}
		}

		/// <summary>
		///   Ruft die aktiven Fahrzeuge als Dropdownliste ab
		/// </summary>
		/// <returns>Fahrzeuge</returns>
		public IEnumerable<AuswahlItem<int, string>> getAuswahlListe()
		{
			using(FahrschulContext db = new FahrschulContext (Benutzername, Fahrschule))
			{
				// The first ToList pulls the rows into memory, so the formatting runs outside the
				// query. FahrzeugNr 7 becomes "007" and 1234 stays "1234". Bezeichnung is shown,
				// or Kennzeichen when Bezeichnung is null.
				return db.Fahrzeug.Where(e => !e.Geloescht && !e.Inaktiv).OrderBy(e => e.FahrzeugNr).ToList()
						.Select(e => new AuswahlItem<int, string>{Key=e.FahrzeugID, Value=e.FahrzeugNr.ToString("#000") + " " + (e.Bezeichnung ?? e.Kennzeichen)}).ToList();
			}
		}

		/// <summary>
		/// nurAutomatik wins over nurSchaltgetriebe when both are true. mitKfz and mitAnhaenger
		/// only take effect when the class exists.
		/// </summary>
		public IEnumerable<AuswahlItem<int, string>> getAuswahlListeNachKlasse(int klassenID, bool nurAutomatik, bool nurSchaltgetriebe, bool mitKfz = true, bool mitAnhaenger = true)
		{
			using(FahrschulContext db = new FahrschulContext (Benutzername, Fahrschule))
			{
				Fuehrerscheinklasse fk = db.Fuehrerscheinklasse.SingleOrDefault(e => e.KlasseID == klassenID);

                List<int> mehrfachklassenIds = new List<int>();
                if ((fk != null) && (fk.MehrfachklassenGrundklassen != null) && (fk.MehrfachklassenGrundklassen.Count > 0))
                {
                    mehrfachklassenIds = fk.MehrfachklassenGrundklassen.Select(e => e.KlasseID).ToList();
                }
                // The requested class ID is always part of the match set, whether or not the class
                // has base classes.
                mehrfachklassenIds.Add(klassenID);

				List<Fahrzeug> fahrzeuge;
                IEnumerable<AuswahlItem<int, string>> ret;

				if (fk == null)
                {
                    // When the class is not found, every active assignment row is used without any
                    // class filter. A vehicle with several assignments therefore yields one entry
                    // per assignment row.
                    fahrzeuge = db.FahrzeugKlassenzuordnung.Where(e =>
                        e.Fahrzeug.Geloescht == false && e.Fahrzeug.Inaktiv == false).Select(e => e.Fahrzeug).ToList();

                    if (nurAutomatik)
                    {
                        fahrzeuge = fahrzeuge.Where(x => x.Ist_Automatik).ToList();
                    }
                    else if (nurSchaltgetriebe)
                    {
                        fahrzeuge = fahrzeuge.Where(x => x.Ist_Automatik == false).ToList();
                    }

                    ret = fahrzeuge.Select(e => new AuswahlItem<int, string>
                    {
                        Key = e.FahrzeugID,
                        Value = e.FahrzeugNr.ToString("#000") + " (" + e.Kennzeichen + ") " + e.Bezeichnung
                    });
				}
				else
				{
                    // KlasseID null is matched as 0. Example: with mitKfz false, only trailers
                    // pass. If the class is also not Ist_Anhaengerabhaengig, the trailers are
                    // dropped as well and the list is empty.
                    fahrzeuge = db.FahrzeugKlassenzuordnung.Where(e =>
                        mehrfachklassenIds.Contains(e.KlasseID ?? 0) &&
                        e.Fahrzeug.Geloescht == false &&
                        e.Fahrzeug.Inaktiv == false &&
                        (mitKfz || e.Fahrzeug.Ist_Anhaenger) &&
                        // ignoriere alle Anhänger, wenn diese nicht mit Anhängern benutzt werden sollen
                        ((fk.Ist_Anhaengerabhaengig && mitAnhaenger) || e.Fahrzeug.Ist_Anhaenger == false)).Select(e => e.Fahrzeug).ToList();

                    if (nurAutomatik)
                    {
                        fahrzeuge = fahrzeuge.Where(x => x.Ist_Automatik).ToList();
                    }
                    else if (nurSchaltgetriebe)
                    {
                        fahrzeuge = fahrzeuge.Where(x => x.Ist_Automatik == false).ToList();
                    }

                    // The Select is deferred but runs over the already loaded list, so it can be
                    // enumerated after the context is disposed. Each entry is formatted as "007
                    // (Kennzeichen) Bezeichnung".
                    ret = fahrzeuge.Select(e => new AuswahlItem<int, string>
                    {
                        Key = e.FahrzeugID,
                        Value = e.FahrzeugNr.ToString("#000") + " (" + e.Kennzeichen + ") " + e.Bezeichnung
                    });
				}
                
				
                return ret;
			}
		}


		/// <summary>
		///   Ruft die Übersichten der Fahrzeuge ab
		/// </summary>
		/// <param name="filter">Suchbegriff. Falls whitespace Suche nach allen</param>
		/// <param name="aktiv">Aktiv: true = nur aktive, false = nur inaktive, null = alle Fahrzeuge </param>
		/// <returns>Übersichtsdaten der Fahrzeuge</returns>
		public string[][] fahrzeugUebersicht(string filter, bool? aktiv)
		{
			// A null filter is turned into "" so that the filter == "" branch of the query matches
			// every vehicle.
			if (filter == null)
			{
				filter = "";
			}

			using(FahrschulContext db = new FahrschulContext (Benutzername, Fahrschule))
			{
				int intFilter;
				// A non-numeric filter leaves intFilter at 0. Filter "12" matches FahrzeugNr 12
				// plus any Bezeichnung or Kennzeichen containing "12".
				int.TryParse(filter, out intFilter);

				// aktiv null keeps all vehicles, true keeps those with Inaktiv false, and false
				// keeps those with Inaktiv true. Deleted vehicles are always excluded.
				var queryfahrzeuge = db.Fahrzeug.Where (t => t.Geloescht == false && (aktiv == null || aktiv == !t.Inaktiv) &&
					(filter == "" || t.Bezeichnung.Contains(filter) ||  t.Kennzeichen.Contains(filter) || t.FahrzeugNr == intFilter));
				
				var fahrzeuge = new List<string[]>();
				foreach (var e in queryfahrzeuge)
				{
					// The column order is ID, Nr, Kennzeichen, Hersteller, Bezeichnung, Typ. Null
					// text fields become "", except Kennzeichen, which is passed through as is.
					fahrzeuge.Add(new string[] { e.FahrzeugID.ToString () ?? "", e.FahrzeugNr.ToString() ?? "", e.Kennzeichen, e.Hersteller ?? "", e.Bezeichnung ?? "", e.Typ ?? ""});
				}
				
				return fahrzeuge.ToArray();
			}
		}
		
		/// <summary>
		///   Legt ein neues Fahrzeug an.
		/// </summary>
		/// <param name="fahrzeug">Fahrzeug</param>
		/// <returns>true, falls erfolgreich</returns>
		public bool fahrzeugAnlegen(Fahrzeug fahrzeug)
		{
			try
			{
				using (FahrschulContext db = new FahrschulContext (Benutzername, Fahrschule))
				{
					// The ID list is converted into new assignment entities, which are inserted
					// together with the vehicle by the single SaveChanges.
					if (fahrzeug.Klassenzuordnung == null)
					{
						fahrzeug.Klassenzuordnung = new List<FahrzeugKlassenzuordnung>();
					}
					if (fahrzeug.KlassenzuordnungIDs != null)
					{
						foreach (int klassenID in fahrzeug.KlassenzuordnungIDs)
						{
							FahrzeugKlassenzuordnung fkz = new FahrzeugKlassenzuordnung{ KlasseID = klassenID };
							fahrzeug.Klassenzuordnung.Add (fkz);
						}
					}

					// New vehicles are always stored as not deleted.
					fahrzeug.Geloescht = false;
					db.Fahrzeug.Add(fahrzeug);
					db.SaveChanges();
					return true;
				}
			}
			catch (System.Data.Entity.Validation.DbEntityValidationException dbEx)
			{
				throw new Exception (getValidationErrorString(dbEx), dbEx);
			}
		}

		/// <summary>
		///   Ändert ein Fahrzeug.
		/// </summary>
		/// <param name="fahrzeug">Fahrzeug</param>
		/// <returns>true, falls erfolgreich</returns>
		public bool fahrzeugAendern(Fahrzeug fahrzeug)
		{
			using (FahrschulContext db = new FahrschulContext (Benutzername, Fahrschule))
			{
				try
				{
					fahrzeug.Geloescht = false;

					// Attaching the vehicle and marking it Modified writes every scalar column
					// from the passed object. This first SaveChanges stores the vehicle before its
					// assignments are reconciled.
					db.Fahrzeug.Attach(fahrzeug);
					db.Entry(fahrzeug).State = EntityState.Modified;
					db.SaveChanges();

					if (fahrzeug.Klassenzuordnung == null)
					{
						fahrzeug.Klassenzuordnung = new List<FahrzeugKlassenzuordnung>();
					}
					if (fahrzeug.KlassenzuordnungIDs == null)
					{
						fahrzeug.KlassenzuordnungIDs = new List<int>();
					}

					// Klassenzuordnungenprüfen
					List<FahrzeugKlassenzuordnung> klassenzuordnungDB = db.FahrzeugKlassenzuordnung.Where (e => e.FahrzeugID == fahrzeug.FahrzeugID).ToList();
					// enthalteneIDs collects the class IDs already stored, so the loop at 225 only
					// creates rows for classes not yet assigned.
					List<int> enthalteneIDs = new List<int>();
					// Example: stored assignments {1,2} and wanted IDs {2,3}. The row for 1 is
					// removed, the row for 2 is kept, and the loop below adds a row for 3.
					foreach (FahrzeugKlassenzuordnung klasse in klassenzuordnungDB)
					{
						if(fahrzeug.KlassenzuordnungIDs.Contains((int) klasse.KlasseID))
						{
							fahrzeug.Klassenzuordnung.Add (klasse);
							enthalteneIDs.Add ((int) klasse.KlasseID);
						}
						else
						{
							db.FahrzeugKlassenzuordnung.Remove (klasse);
						}
					}

					foreach (int klassenID in fahrzeug.KlassenzuordnungIDs.Where (e => !enthalteneIDs.Contains (e)))
                    {
						fahrzeug.Klassenzuordnung.Add (new FahrzeugKlassenzuordnung{KlasseID = klassenID});
                    }

					// The second save commits the removals and additions as a separate call from
					// the vehicle update.
					db.SaveChanges();

					return true;
				}
				catch (System.Data.Entity.Validation.DbEntityValidationException dbEx)
				{
					throw new Exception (getValidationErrorString(dbEx), dbEx);
				}
			}
		}

		/// <summary>
		///   Markiert ein Fahrzeug als gelöscht.
		/// </summary>
		/// <param name="fahrzeugID">ID des Fahrzeuges</param>
		/// <returns>true, falls erfolgreich</returns>
		public bool fahrzeugLoeschen(int fahrzeugID)
		{
			using (FahrschulContext db = new FahrschulContext (Benutzername, Fahrschule))
			{
				// Deleting only sets the flag; the row and its assignments stay in the table. An
				// unknown ID returns false.
				Fahrzeug fahrzeug = db.Fahrzeug.SingleOrDefault (e => e.FahrzeugID == fahrzeugID);

				if (fahrzeug != null)
				{
					fahrzeug.Geloescht = true;
					db.SaveChanges ();
					return true;
				}
				else
				{
					return false;
				}
			}
		}
		
		/// <summary>
		///   Ruft die nächste verfügbare Nummer ab
		/// </summary>
		/// <returns>nächste verfügbare Nummer</returns>
		public int getNaechsteNr ()
		{
			using (FahrschulContext db = new FahrschulContext (Benutzername, Fahrschule))
			{
				// The emptiness check keeps Max from running on an empty table. Otherwise the
				// result is the highest FahrzeugNr plus one, deleted vehicles included, so numbers
				// 1, 2 and 5 give 6.
				if (db.Fahrzeug.FirstOrDefault () != null)
				{
					return db.Fahrzeug.Max (e => e.FahrzeugNr) + 1;
				}
				else
				{
					return 1;
				}
			}
		}
	}
}
