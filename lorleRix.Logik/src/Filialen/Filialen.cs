using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.Entity;

using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.Logik.Helper;

namespace lorleRix.Logik.Filialen
{
	public class Filialen : LogikBase
	{
		public Filialen(string benutzername) : base (benutzername)
		{ 
		}

		/// <summary>
		///   Erstellt eine Auswahlliste aller Filialen.
		/// </summary>
		public IEnumerable<AuswahlItem<int, string>> getAuswahlListe()
		{
			using (FahrschulContext db = new FahrschulContext (this.Benutzername, this.Fahrschule))
			{
				// ToArray runs the query before the context is disposed; a deferred query would
				// fail once the using block ends.
				return db.Filiale
					.Where(e => !e.Geloescht)
					.OrderBy(e => e.FilialNr)
					.Select(e => new AuswahlItem<int, string>{ Key = e.FilialID, Value = e.FilialName})
					.ToArray();
			}
		}

		/// <summary>
		///   Ruft die Daten einer Filiale ab
		/// </summary>
		/// <param name="filialID">ID der Filiale</param>
		/// <returns>Filiale</returns>
		public Filiale filialDetail (int filialID)
		{
			using(FahrschulContext db = new FahrschulContext(Benutzername, Fahrschule))
			{
				Filiale ret = db.Filiale.SingleOrDefault (e => e.FilialID == filialID);

				// Loads the contacts explicitly because they are read after the query and the
				// context is disposed before the caller sees the entity.
				db.Entry (ret).Collection ("Kontakte").Load ();

				if (ret.Kontakte == null)
				{
					ret.Kontakte = new List<Kontakt>();
				}
				// Pads the list to at least three contacts so the caller always gets three
				// entries; extra empty ones are new entities with KontaktID 0.
				while (ret.Kontakte.Count < 3)
				{
					ret.Kontakte.Add (new Kontakt());
				}

				return ret;
			}
		}

		/// <summary>
		///   Ruft die Übersichten der Filialen ab
		/// </summary>
		/// <param name="filter">Suchbegriff. Falls whitespace Suche nach allen</param>
		/// <param name="inaktiv">Inaktiv: true = nur inaktive, false = nur aktive, null = alle Filialen </param>
		/// <returns>Übersichtsdaten der Filialen</returns>
		public string[][] filialUebersicht (string filter, bool? inaktiv)
		{
			if (filter == null)
			{
				filter = "";
			}

			using(FahrschulContext db = new FahrschulContext(Benutzername, Fahrschule))
			{
				// Returns null only when the table has no rows at all, counting deleted ones; a
				// filter that matches nothing returns an empty array.
				if (db.Filiale.Count() == 0)
				{
					return null;
				}

				int intFilter;
				// For non-numeric text TryParse leaves 0, so "abc" also matches a branch whose
				// FilialNr is 0.
				int.TryParse(filter, out intFilter);

				IQueryable<Filiale> filialiale = db.Filiale.Where (t => t.Geloescht == false && 
					(filter == "" || t.FilialName.Contains(filter) ||  t.FilialNameKurz.Contains(filter) || t.FilialNr == intFilter));
				
				List<string[]> ret = new List<string[]>();
				foreach (Filiale filiale in filialiale)
				{
					// The active/inactive filter runs in memory on the rows already loaded from
					// the database.
					if (inaktiv == null || (bool)inaktiv == filiale.inaktiv)
					{
						ret.Add (DatenUebersichtsHelper.getUebersichtsArray (filiale));	
					}
				}
				return ret.ToArray();
			}
		}

		/// <summary>
		///   Legt eine neue Filiale an.
		/// </summary>
		/// <param name="filiale">Filiale</param>
		/// <returns>true, falls erfolgreich</returns>
		public bool filialeAnlegen(Filiale filiale)
		{
			try
			{
				using (FahrschulContext db = new FahrschulContext (Benutzername, Fahrschule))
				{
					filiale.Geloescht = false;

					db.Filiale.Add(filiale);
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
		///   Ändert eine Filiale.
		/// </summary>
		/// <param name="filiale">Filiale</param>
		/// <returns>true, falls erfolgreich</returns>
		public bool filialeAendern(Filiale filiale)
		{
			using (FahrschulContext db = new FahrschulContext (Benutzername, Fahrschule))
			{
				try
				{
					// Saving an edit always clears the deleted flag, so a branch marked deleted
					// becomes visible again when it is saved.
					filiale.Geloescht = false;

					// Kontakte speichern
					if (filiale.Kontakte != null)
					{
						// Every contact is tied to this branch before saving, so new entries added
						// on the client need no FilialID of their own.
						foreach (Kontakt kontakt in filiale.Kontakte)
						{
							kontakt.FilialID = filiale.FilialID;

							db.Kontakt.Attach (kontakt);
							// A positive KontaktID marks a stored contact, which is updated; 0 or
							// less is inserted as a new row.
							if (kontakt.KontaktID > 0)
							{
								db.Entry(kontakt).State = EntityState.Modified;
							}
							else
							{
								db.Entry(kontakt).State = EntityState.Added;
							}
						}
					}

					// Daten der Filiale speichern
					db.Filiale.Attach(filiale);
					db.Entry(filiale).State = EntityState.Modified;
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
		///   Markiert eine Filiale als gelöscht.
		/// </summary>
		/// <param name="filialID">ID der Filiale</param>
		/// <returns>true, falls erfolgreich</returns>
		public bool filialeLoeschen(int filialID)
		{
			using (FahrschulContext db = new FahrschulContext (Benutzername, Fahrschule))
			{
				Filiale filiale = db.Filiale.SingleOrDefault (e => e.FilialID == filialID);

				if (filiale != null)
				{
					// Soft delete only; the row and its number stay in the table.
					filiale.Geloescht = true;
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
				// Max over an empty table of non-nullable numbers throws, hence the check first.
				// Deleted branches still count, so with numbers 1, 4 and 7 the next is 8 and freed
				// numbers are not reused.
				if (db.Filiale.FirstOrDefault () != null)
				{
					return db.Filiale.Max (e => e.FilialNr) + 1;
				}
				else
				{
					return 1;
				}
			}
		}
	}
}
