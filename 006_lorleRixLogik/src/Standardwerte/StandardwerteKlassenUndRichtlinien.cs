using System.Collections.Generic;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;

namespace lorleRix.Logik.Standardwerte
{
    public partial class Standardwerte : LogikBase
    {
        /// <summary>
        /// The default licence class with the given name from Klassen; throws if there is none.
        /// </summary>
        private Fuehrerscheinklasse getStandardKlasse(string klassenBezeichnung)
        {
            return Klassen.Single(k => k.KlassenBezeichnung == klassenBezeichnung);
        }

        /// <summary>
        /// Replaces all training guidelines of the school, with their practice entries, by the
        /// standard guidelines from the bundled list and returns the number of records written.
        /// </summary>
        public int StandardRichtlinienWiederherstellen()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var richtlinien = new Ausbildungsrichtlinien(context).GetAusbildungsrichtlinien();

                context.AusbildungsrichtliniePraxis.RemoveRange(context.AusbildungsrichtliniePraxis);
                context.Ausbildungsrichtlinie.RemoveRange(context.Ausbildungsrichtlinie);
                context.Ausbildungsrichtlinie.AddRange(richtlinien);
                return context.SaveChanges();
            }
        }

        /// <summary>
        /// Brings back the standard ledger accounts: an account whose number is missing is added,
        /// a deleted or inactive one with a standard number is made active again. The standard
        /// VAT number of an account (its MwStID in Konto) is resolved to the school's VAT rate of
        /// that number. Returns the number of records written.
        /// </summary>
        public int StandardKontenWiederherstellen()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var konten = context.Konto.ToList();
                var mwSts = context.MwSt.Where(m => !m.Geloescht).ToList();
                foreach (var standard in Konto)
                {
                    var konto = konten.FirstOrDefault(k => k.KontoNr == standard.KontoNr);
                    if (konto == null)
                    {
                        var mwSt = mwSts.FirstOrDefault(m => m.MwStNr == standard.MwStID);
                        standard.MwStID = mwSt == null ? (int?)null : mwSt.MwStID;
                        context.Konto.Add(standard);
                    }
                    else
                    {
                        konto.Geloescht = false;
                        konto.Inaktiv = false;
                    }
                }
                return context.SaveChanges();
            }
        }

        /// <summary>
        /// Brings back the standard licence classes, theory topics and practice topics with their
        /// class assignments. A standard record that the school lacks is added (classes matched
        /// by name, theory topics by type and number, practice topics by name and stage), a
        /// deleted one is undeleted, and each standard assignment between them that is missing is
        /// added. Returns the number of records written.
        /// </summary>
        public int StandardThemenUeThemenUndKlassenWiederherstellen()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Changes are detected once before saving, not on every one of the many adds.
                context.Configuration.AutoDetectChangesEnabled = false;
                var vorhandeneKlassen = context.Fuehrerscheinklasse.ToList();
                var klassen = new Dictionary<int, Fuehrerscheinklasse>();
                foreach (var standard in Klassen)
                    klassen[standard.KlasseID] = wiederherstellen(context.Fuehrerscheinklasse, vorhandeneKlassen, standard,
                        k => k.KlassenBezeichnung == standard.KlassenBezeichnung, k => k.Geloescht = k.Geloescht && standard.Geloescht);

                var vorhandeneThemen = context.Thema.ToList();
                var themen = new Dictionary<int, Thema>();
                foreach (var standard in Themen)
                    themen[standard.ThemaID] = wiederherstellen(context.Thema, vorhandeneThemen, standard,
                        t => t.ThemaTyp == standard.ThemaTyp && t.ThemaNr == standard.ThemaNr, t => t.Geloescht = false);

                var vorhandeneUebungsthemen = context.Uebungsthema.ToList();
                var uebungsthemen = new Dictionary<int, Uebungsthema>();
                foreach (var standard in Uebungsthemen)
                    uebungsthemen[standard.UebungsthemaID] = wiederherstellen(context.Uebungsthema, vorhandeneUebungsthemen, standard,
                        t => t.Bezeichnung == standard.Bezeichnung && t.Leistungsstufe == standard.Leistungsstufe, t => t.Geloescht = false);

                var themaZuordnungen = new HashSet<string>(context.ThemaKlassenzuordnung.Select(z => z.ThemaID + "/" + z.KlasseID));
                foreach (var z in ThemaKlassenzuordnung.Where(z => themen.ContainsKey(z.ThemaID) && klassen.ContainsKey(z.KlasseID)))
                {
                    Thema thema = themen[z.ThemaID];
                    Fuehrerscheinklasse klasse = klassen[z.KlasseID];
                    if (neu(context, thema, klasse) || themaZuordnungen.Add(thema.ThemaID + "/" + klasse.KlasseID))
                        context.ThemaKlassenzuordnung.Add(new ThemaKlassenzuordnung { Thema = thema, Klasse = klasse });
                }

                var uebungsthemaZuordnungen = new HashSet<string>(context.UebungsthemaKlassenzuordnung.Select(z => z.UebungsthemaID + "/" + z.KlasseID));
                foreach (var z in UebungsthemaZuordnungen.Where(z => uebungsthemen.ContainsKey(z.UebungsthemaID) && klassen.ContainsKey(z.KlasseID)))
                {
                    Uebungsthema thema = uebungsthemen[z.UebungsthemaID];
                    Fuehrerscheinklasse klasse = klassen[z.KlasseID];
                    if (neu(context, thema, klasse) || uebungsthemaZuordnungen.Add(thema.UebungsthemaID + "/" + klasse.KlasseID))
                        context.UebungsthemaKlassenzuordnung.Add(new UebungsthemaKlassenzuordnung { Uebungsthema = thema, Klasse = klasse });
                }
                context.ChangeTracker.DetectChanges();
                return context.SaveChanges();
            }
        }

        /// <summary>
        /// Whether one of the two records is added by this restore, so no assignment of them
        /// can exist yet.
        /// </summary>
        private static bool neu(FahrschulContext context, object a, object b)
        {
            return context.Entry(a).State == System.Data.Entity.EntityState.Added || context.Entry(b).State == System.Data.Entity.EntityState.Added;
        }

        /// <summary>
        /// The school's record that matches the standard one, undeleted by the given action, or
        /// the standard record added to the set if the school has none.
        /// </summary>
        private static T wiederherstellen<T>(System.Data.Entity.DbSet<T> set, List<T> vorhandene, T standard, System.Func<T, bool> passt, System.Action<T> wiederherstellen) where T : class
        {
            T datensatz = vorhandene.FirstOrDefault(passt);
            if (datensatz == null)
            {
                set.Add(standard);
                vorhandene.Add(standard);
                return standard;
            }
            wiederherstellen(datensatz);
            return datensatz;
        }
    }
}
