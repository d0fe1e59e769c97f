/*
 * Rebuilds the many-to-many link between combined license classes and their basic classes. Each
 * TMehrfachklassenzuordnung row adds the mapped Einzelklasse to the mapped Mehrfachklasse's
 * MehrfachklassenGrundklassen and saves. A row that fails for any reason is skipped without
 * raising an error.
 */
using lorleRix.DatenVertrag;
using System;
using System.Data;
using System.Data.Entity;
using System.Linq;

namespace lorleRix.Import.Daten
{
    public class Mehrfachklassenzuordnung : BaseImport
    {
        public Mehrfachklassenzuordnung(ImportIDZuordnungen idz, string cStr) : base(idz,cStr) { }

        public override System.Data.DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TMehrfachklassenzuordnung;");
        }

        public override void ImportDataRow(DataRow r, DataAccess.FSDaten.FahrschulContext fc)
        {
            try
            {
				int? mk = I(r["MehrfachklasseKey"],this.idz.Fuehrerscheinklasse);
				int? ek = I(r["EinzelklasseKey"],this.idz.Fuehrerscheinklasse);

                // Include loads the existing collection so that the Add below extends it. Single
                // throws if either mapped ID has no class, and the catch turns that into a skipped
                // row.
                var mehrfachKlasse = fc.Fuehrerscheinklasse.Include("MehrfachklassenGrundklassen").Single(x => x.KlasseID == mk);
                var einzelKlasse = fc.Fuehrerscheinklasse.Single(x => x.KlasseID == ek);
                mehrfachKlasse.MehrfachklassenGrundklassen.Add(einzelKlasse);
                fc.Entry(mehrfachKlasse).State = EntityState.Modified;

                fc.SaveChanges();
            }
            catch (Exception)
            {
                // Every pending entry in the context is detached, not only this row's. This keeps
                // a failed change from being sent again by the next row's SaveChanges.
                foreach (var e in fc.ChangeTracker.Entries().Where(x => x.State != EntityState.Unchanged).ToList())
                    e.State = EntityState.Detached;
            }

        }
    }
}
