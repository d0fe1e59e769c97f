/*
 * Imports every TBuchung row as a ledger entry, resolving invoice, student, instructor, account
 * and tax references through idz maps. The import list places Rechnung, Schueler, Fahrlehrer,
 * KontoPre, Mwst and KontoPost ahead of Buchung. Each entry is saved at once so that its ID can go
 * into idz.Buchung.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using System;
using System.Data;

namespace lorleRix.Import.Daten
{
    public class Buchung : BaseImport
    {
        public Buchung(ImportIDZuordnungen idz, string cStr) : base(idz, cStr)
        {
        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TBuchung;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            DatenVertrag.Buchung g = new DatenVertrag.Buchung();
            // This reads the same map the method fills, so at this point it holds only TBuchung
            // rows already imported, in the order the unordered query returned them.
            g.SplittBuchungID = I(r["SplittBuchungKey"], idz.Buchung);
            g.Vorgang = (Vorgang)N(r["VorgangKey"]);
            g.Datum = (DateTime)N(r["Datum"]);
            g.Beschreibung = (string)N(r["Beschreibung"]);
            g.AusgangsrechnungID = I(r["AusgangsrechnungKey"], idz.Rechnung);
            g.SchuelerID = I(r["SchülerKey"], idz.Schueler);
            g.FahrlehrerID = I(r["FahrlehrerKey"], idz.Fahrlehrer);
            g.Beleg = (string)N(r["Beleg"]);
            // Unboxing to int? first and converting afterwards keeps a missing payment type null
            // instead of forcing an enum value.
            g.Zahlungsart = (Zahlungsart?)(int?)N(r["ZahlungsartKey"]);
            g.SollKontoID = I(r["SollKontoKey"], idz.Konto);
            g.SollBetrag = (decimal?)N(r["SollBetrag"]);
            g.HabenKontoID = I(r["HabenKontoKey"], idz.Konto);
            g.HabenBetrag = (decimal?)N(r["HabenBetrag"]);
            g.MwStID = I(r["MwStKey"], idz.Mwst);
            g.VstKontoID = I(r["VstKontoKey"], idz.Konto);
            g.VstBetrag = (decimal?)N(r["VstBetrag"]);
            g.UstKontoID = I(r["UstKontoKey"], idz.Konto);
            g.UstBetrag = (decimal?)N(r["UstBetrag"]);

            g.Geloescht = (bool)N(r["gelöscht"]);
            // Datum is set above because it is passed to N as the second argument here.
            g.EingabeDatum = (DateTime)N(r["EingabeDatum"], g.Datum);
            fc.Entry(g).State = System.Data.Entity.EntityState.Added;
            fc.SaveChanges();
            idz.Buchung.Add((int)r["BuchungKey"], g.BuchungID);
        }
    }
}
