using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;

namespace lorleRix.Logik.Standardwerte
{
    public partial class Standardwerte : LogikBase
    {
        /// <summary>
        /// Brings back the standard licence classes, theory topics and practice topics with their
        /// class assignments: each standard record the school lacks is added, records it has (same
        /// name, same topic) are kept as they are. Returns the number of records written.
        /// </summary>
        public int StandardThemenUeThemenUndKlassenWiederherstellen()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // The standard lists refer to each other by their own IDs; these map them to the
                // school's records (existing or newly added, whose IDs are set by SaveChanges).
                var klassen = Wiederherstellen(context.Fuehrerscheinklasse, Klassen, k => k.KlasseID, (v, s) => v.KlassenBezeichnung == s.KlassenBezeichnung && v.Geloescht == s.Geloescht);
                var themen = Wiederherstellen(context.Thema, Themen, t => t.ThemaID, (v, s) => !v.Geloescht && v.ThemaTyp == s.ThemaTyp && v.ThemaNr == s.ThemaNr && v.ThemaName == s.ThemaName);
                var uebungsthemen = Wiederherstellen(context.Uebungsthema, Uebungsthemen, u => u.UebungsthemaID, (v, s) => !v.Geloescht && v.Leistungsstufe == s.Leistungsstufe && v.Bezeichnung == s.Bezeichnung);
                int anzahl = context.SaveChanges();

                // Assignments are added for the pairs not stored yet (HashSet.Add is false for those
                // that are).
                var themaPaare = new HashSet<Tuple<int, int>>(context.ThemaKlassenzuordnung.Select(z => new { z.ThemaID, z.KlasseID }).AsEnumerable().Select(z => Tuple.Create(z.ThemaID, z.KlasseID)));
                context.ThemaKlassenzuordnung.AddRange(ThemaKlassenzuordnung.Select(z => Tuple.Create(themen[z.ThemaID].ThemaID, klassen[z.KlasseID].KlasseID)).Where(themaPaare.Add)
                    .Select(p => new ThemaKlassenzuordnung { ThemaID = p.Item1, KlasseID = p.Item2 }).ToList());
                var uebungsthemaPaare = new HashSet<Tuple<int, int>>(context.UebungsthemaKlassenzuordnung.Select(z => new { z.UebungsthemaID, z.KlasseID }).AsEnumerable().Select(z => Tuple.Create(z.UebungsthemaID, z.KlasseID)));
                context.UebungsthemaKlassenzuordnung.AddRange(UebungsthemaZuordnungen.Select(z => Tuple.Create(uebungsthemen[z.UebungsthemaID].UebungsthemaID, klassen[z.KlasseID].KlasseID)).Where(uebungsthemaPaare.Add)
                    .Select(p => new UebungsthemaKlassenzuordnung { UebungsthemaID = p.Item1, KlasseID = p.Item2 }).ToList());
                return anzahl + context.SaveChanges();
            }
        }

        /// <summary>
        /// Maps each standard record's ID to the first stored record that equals it, adding the
        /// standard record when there is none.
        /// </summary>
        private static Dictionary<int, T> Wiederherstellen<T>(DbSet<T> gespeichert, IEnumerable<T> standard, Func<T, int> id, Func<T, T, bool> gleich) where T : class
        {
            var vorhandene = gespeichert.ToList();
            var ergebnis = standard.ToDictionary(id, s => vorhandene.FirstOrDefault(v => gleich(v, s)) ?? s);
            gespeichert.AddRange(ergebnis.Values.Where(e => !vorhandene.Contains(e)).ToList());
            return ergebnis;
        }

        /// <summary>
        /// Merges licence classes of the same name: of each group of non-deleted classes sharing a
        /// KlassenBezeichnung the one with the lowest KlasseID is kept, every reference to the
        /// others is moved to it, and the others are marked deleted. Returns the number of classes
        /// merged away.
        /// </summary>
        public int Fuehrerscheinklassenzusammenfuehren()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // The columns that refer to a class, from the store model. In a link table the
                // column is part of the key with one other column (vehicle, combined class), and
                // a row that would then exist twice is deleted before the update.
                var workspace = ((IObjectContextAdapter)context).ObjectContext.MetadataWorkspace;
                var tabellen = workspace.GetItems<EntityContainer>(DataSpace.SSpace).Single().EntitySets;
                var klassenTyp = tabellen.Single(t => t.Table == "Fuehrerscheinklasse").ElementType;
                var befehle = new List<string>();
                foreach (var constraint in workspace.GetItems<AssociationType>(DataSpace.SSpace).Select(a => a.Constraint).Where(c => c != null && c.FromRole.GetEntityType() == klassenTyp))
                {
                    var tabelle = tabellen.Single(t => t.ElementType == constraint.ToRole.GetEntityType());
                    string name = "[" + tabelle.Schema + "].[" + tabelle.Table + "]", spalte = "[" + constraint.ToProperties.Single().Name + "]";
                    if (tabelle.ElementType.KeyMembers.Contains(constraint.ToProperties.Single()))
                    {
                        string andere = "[" + tabelle.ElementType.KeyMembers.Single(k => k != constraint.ToProperties.Single()).Name + "]";
                        befehle.Add("DELETE FROM " + name + " WHERE " + spalte + " = @p1 AND " + andere + " IN (SELECT " + andere + " FROM " + name + " WHERE " + spalte + " = @p0)");
                    }
                    befehle.Add("UPDATE " + name + " SET " + spalte + " = @p0 WHERE " + spalte + " = @p1");
                }

                int anzahl = 0;
                foreach (var gruppe in context.Fuehrerscheinklasse.Where(k => !k.Geloescht).ToList().GroupBy(k => k.KlassenBezeichnung).Where(g => g.Count() > 1))
                {
                    Fuehrerscheinklasse behalten = gruppe.OrderBy(k => k.KlasseID).First();
                    foreach (Fuehrerscheinklasse doppelt in gruppe.Where(k => k != behalten))
                    {
                        foreach (string befehl in befehle)
                            context.Database.ExecuteSqlCommand(befehl, behalten.KlasseID, doppelt.KlasseID);
                        doppelt.Geloescht = true;
                        anzahl++;
                    }
                }
                context.SaveChanges();
                return anzahl;
            }
        }
    }
}
