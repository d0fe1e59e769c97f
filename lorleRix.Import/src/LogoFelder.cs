/*
 * Copies each TLogoFelder row into a new LogoFelder and saves it straight away. A row holds the
 * position, size, colour, font and visibility settings of one named field. No source key is passed
 * to idz, so no other import can translate references to these rows.
 */
using lorleRix.DatenVertrag;
using System.Data;
using System.Data.Entity;

namespace lorleRix.Import.Daten
{
    public class LogoFelder : BaseImport
    {
        public LogoFelder(ImportIDZuordnungen idz, string cStr) : base(idz,cStr) { }

        public override System.Data.DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TLogoFelder;");
        }

        public override void ImportDataRow(DataRow r, DataAccess.FSDaten.FahrschulContext fc)
        {
            var lf = new DatenVertrag.LogoFelder();
            lf.Feldname = (string)N(r["Feldname"]);
            // Links, Oben, Höhe and Breite are copied unchanged as ints, with no unit conversion.
            lf.Links = (int)N(r["Links"]);
            lf.Oben = (int)N(r["Oben"]);
            lf.Hoehe = (int)N(r["Höhe"]);
            lf.Breite = (int)N(r["Breite"]);
            lf.TextFarbe = (int)N(r["Textfarbe"]);
            lf.Schriftart = (string)N(r["Schriftart"]);
            lf.Schriftgroesse = (int)N(r["Schriftgröße"]);
            lf.Kursiv = (bool)N(r["Kursiv"]);
            lf.Unterstrichen = (bool)N(r["Unterstrichen"]);
            lf.Schriftstaerke = (int)N(r["Schriftstärke"]);
            lf.Textausrichtung = (int)N(r["Textausrichtung"]);
            lf.Anzeigen = (bool)N(r["Anzeigen"]);
            fc.Entry(lf).State = EntityState.Added;
            fc.SaveChanges();
        }
    }
}
