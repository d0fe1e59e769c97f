/*
 * Imports TLohnListe rows, one payroll statement per LehrerKey and LohnListeDatum, copying hours,
 * pay components, deductions and day counts column for column. Each row is saved on its own so
 * that the generated LohnListeID can be registered in idz.LohnListe under the source LohnListeKey.
 */
using lorleRix.DatenVertrag;
using System;
using System.Data;
using System.Data.Entity;

namespace lorleRix.Import.Daten
{
    public class LohnListe : BaseImport
    {
        public LohnListe(ImportIDZuordnungen idz, string cStr) : base(idz,cStr) {}

        public override System.Data.DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TLohnListe;");
        }

        public override void ImportDataRow(DataRow r, DataAccess.FSDaten.FahrschulContext fc)
        {
            var l = new DatenVertrag.LohnListe();
            l.FahrlehrerID = I(r["LehrerKey"], idz.Fahrlehrer);
            l.LohnListeDatum = (DateTime)N(r["LohnListeDatum"]);
            // These casts unbox, so the boxed type must match exactly. Money and hour values are
            // cast to decimal and day counts to double, and a double reaching a decimal cast
            // throws InvalidCastException.
            l.Fahrstunden = (decimal)N(r["Fahrstunden"]);
            l.Pruefungsfahrten = (decimal)N(r["Prüfungsfahrten"]);
            l.SonstigeStunden = (decimal)N(r["SonstigeStunden"]);
            l.Grundlohn = (decimal)N(r["Grundlohn"]);
            l.VL = (decimal)N(r["VL"]);
            l.SonstigSteuerpflichtig = (decimal)N(r["SonstigSteuerpflichtig"]);
            l.SonstigSteuerfrei = (decimal)N(r["SonstigSteuerfrei"]);
            l.Kirchensteuer_RK = (decimal)N(r["Kirchensteuer_RK"]);
            // Frei1 to Frei5 are free amounts, each paired with a label text.
            l.Frei1 = (decimal)N(r["Frei1"]);
            l.FreiText1 = (string)N(r["FreiText1"]);
            l.Frei2 = (decimal)N(r["Frei2"]);
            l.FreiText2 = (string)N(r["FreiText2"]);
            l.Frei3 = (decimal)N(r["Frei3"]);
            l.FreiText3 = (string)N(r["FreiText3"]);
            l.Vorauszahlung = (decimal)N(r["Vorauszahlung"]);
            l.Krankenversicherung = (decimal)N(r["Krankenversicherung"]);
            l.Rentenversicherung = (decimal)N(r["Rentenversicherung"]);
            l.Arbeitslosenversicherung = (decimal)N(r["Arbeitslosenversicherung"]);
            l.LohnsteuerFreibetrag = (decimal)N(r["LohnsteuerFreibetrag"]);
            l.Lohnsteuer = (decimal)N(r["Lohnsteuer"]);
            l.Bruttolohn = (decimal)N(r["Bruttolohn"]);
            l.Nettolohn = (decimal)N(r["Nettolohn"]);
            l.Urlaubstage = (double)N(r["Urlaubstage"]);
            l.UrlaubstageBetrag = (decimal)N(r["UrlaubstageBetrag"]);
            l.Krankentage = (double)N(r["Krankentage"]);
            l.KrankentageBetrag = (decimal)N(r["KrankentageBetrag"]);
            l.Feiertage = (double)N(r["Feiertage"]);
            l.FeiertageBetrag = (decimal)N(r["FeiertageBetrag"]);
            l.Resturlaub = (double)N(r["Resturlaub"]);
            l.Frei4 = (decimal)N(r["Frei4"]);
            // For slots 4 and 5 the source columns are FreiText4 and FreiText5, while the
            // properties are named Frei4Text and Frei5Text.
            l.Frei4Text = (string)N(r["FreiText4"]);
            l.Frei5 = (decimal)N(r["Frei5"]);
            l.Frei5Text = (string)N(r["FreiText5"]);
            l.Jahresurlaub = (double)N(r["Jahresurlaub"]);
            l.ThUnterricht = (decimal)N(r["ThUnterricht"]);
            l.Kirchensteuer_EV = (decimal)N(r["Kirchensteuer_EV"]);

            fc.Entry(l).State = EntityState.Added;
            fc.SaveChanges();
            // LohnListeKey is cast without N, so it must be non-null. The ID exists only because
            // of the SaveChanges above.
            this.idz.LohnListe.Add((int)r["LohnListeKey"], l.LohnListeID);
        }
    }
}
