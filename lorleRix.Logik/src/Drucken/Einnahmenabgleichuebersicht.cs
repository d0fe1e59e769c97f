/*
 * Builds the data set for a report on money outstanding per active instructor and on bank account
 * end balances, and hands back the report document given in the constructor. All rows are read
 * from one database context that is open only during CreateDataSet. The Fahrlehrer, Konto and text
 * rows are tied to the single parent row by ParentID 1. The parent row is added last, carrying the
 * sum of all instructors' outstanding amounts.
 */
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.Drucken.DataSources.Buchhaltung;
using lorleRix.Logik.Texte;

namespace lorleRix.Logik.Drucken
{
    class Einnahmenabgleichuebersicht : DruckenBase
    {
        /// <summary>
        /// Held as passed in and returned as is by GetEmptyReportDocument.
        /// </summary>
        private CrystalDecisions.CrystalReports.Engine.ReportDocument doc;
        public Einnahmenabgleichuebersicht(string benutzername, CrystalDecisions.CrystalReports.Engine.ReportDocument doc)
            : base(benutzername)
        {
            this.doc = doc;
        }

        protected override CrystalDecisions.CrystalReports.Engine.ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        protected override System.Data.DataSet CreateDataSet(DruckParameter parameter)
        {
            using (FahrschulContext ctx = new FahrschulContext(Benutzername, Fahrschule))
            {
                DsEinnahmenabgleichuebersicht ds = new DsEinnahmenabgleichuebersicht();

                var row = ds.Parent.NewParentRow();
                row.SummeOffeneGelder = 0.0m;
                decimal summe = 0;

                // Every child row and the AddTexteRow call use this same ID 1 to link to this
                // single parent row.
                row.ParentID = 1;

                // Only instructors that are active, not deleted and flagged as instructors get a
                // row and count towards the sum.
                var fahrlehrer = ctx.Fahrlehrer.Where(f => f.Inaktiv == false && f.Geloescht == false && f.Ist_Fahrlehrer == true);
                // Only bank accounts that are not deleted are included. Their booking collections
                // are loaded here because the account loop further down reads them directly.
                var konten = ctx.Konto.Include("HabenBuchungen").Include("SollBuchungen").Where(k => k.Kontoart == Kontoart.Bank && k.Geloescht == false);
                var buchungen = ctx.Buchung.Where(b => !b.Geloescht);
                var fahrlehrerZahlungen = ctx.FahlehrerZahlung;

                foreach (var f in fahrlehrer)
                {
                    var fl = ds.Fahrlehrer.NewFahrlehrerRow();
                    fl.FahrlehrerID = f.FahrlehrerID;
                    fl.FahrlehrerCode = f.FahrlehrerCode;
                    fl.Name_Vorname = f.Name + ", " + f.Vorname;
                    fl.ParentID = 1;
                    fl.OffeneGelder = 0.0m;
                    // For each bank account, bookings on the account's Soll side and Ust amounts
                    // lower the balance, while Haben and Vst amounts raise it.
                    decimal saldo = 0.0m;
                    
                    foreach (var kto in konten)
                    {
                        int kontoID = kto.KontoID;
                        var buchungenF = buchungen.Where(f1 => f1.FahrlehrerID == f.FahrlehrerID);
                        // A split part is counted only if its parent has a Haben account. The
                        // Haben query below mirrors this with the parent's Soll account.
                        var buchungenS = buchungenF.Where(b => b.SollKontoID == kontoID && b.SollBetrag != null &&  (b.SplittParent == null || b.SplittParent.HabenKontoID != null));
                        foreach (var b in buchungenS)
                        {
                            saldo -= b.SollBetrag ?? 0.0m;
                        }
                        var beuchungenH = buchungenF.Where(b => b.HabenKontoID == kontoID && b.HabenBetrag != null && (b.SplittParent == null || b.SplittParent.SollKontoID != null));
                        foreach (var b in beuchungenH)
                        {
                            saldo += b.HabenBetrag ?? 0.0m;
                        }
                        var buchungenUst = buchungenF.Where(b => b.UstKontoID == kontoID && b.UstBetrag != null);
                        foreach (var b in buchungenUst)
                        {
                            saldo -= b.UstBetrag ?? 0.0m;
                        }
                        var buchungenVst = buchungenF.Where(b => b.VstKontoID == kontoID && b.VstBetrag != null);
                        foreach (var b in buchungenVst)
                        {
                            saldo += b.VstBetrag ?? 0.0m;
                        }
                        
                    }
                    // Payments received lower the balance and payments sent raise it. These are
                    // counted once per instructor, outside the account loop.
                    foreach (var z in fahrlehrerZahlungen.Where(z => z.EmpfaengerFahrlehrerID == f.FahrlehrerID))
                    {
                        saldo -= z.Betrag;
                    }
                    foreach (var z in fahrlehrerZahlungen.Where(z => z.SenderFahrlehrerID == f.FahrlehrerID))
                    {
                        saldo += z.Betrag;
                    }
                    // The balance is flipped so the result reads as money owed. Example: Soll 100,
                    // Haben 30 and a received payment of 20 give -100 + 30 - 20 = -90, which
                    // becomes 90.
                    saldo *= -1;
                    fl.OffeneGelder = saldo;
                    summe += saldo;
                    ds.Fahrlehrer.AddFahrlehrerRow(fl);
                }

                foreach (var kt in konten)
                {
                    var dsKto = ds.Konto.NewKontoRow();
                    dsKto.Konto = kt.KontoNr + " - " + kt.KontoName;
                    dsKto.KontoID = kt.KontoID;
                    dsKto.ParentID = 1;
                    // The end balance is Soll minus Haben over this account's non-deleted
                    // bookings, without Ust or Vst and with no sign flip.
                    decimal saldo = 0.0m;
                    foreach (var b in kt.SollBuchungen)
                    {
                        if(!b.Geloescht && b.SollBetrag.HasValue)
                            saldo += b.SollBetrag.Value;
                    }
                    foreach (var b in kt.HabenBuchungen)
                    {
                        if(!b.Geloescht && b.HabenBetrag.HasValue)
                            saldo -= b.HabenBetrag.Value;
                    }
                    dsKto.EndSaldo = saldo;
                    ds.Konto.AddKontoRow(dsKto);
                }
                
                Text t = new Texte.Texte(Benutzer).GetText();
                AddTexteRow(ds, t, 1, parameter);
                // Overwrites the 0 set at the start. The parent row is added only after all child
                // rows exist.
                row.SummeOffeneGelder = summe;
                ds.Parent.AddParentRow(row);

                return ds;
            }
        }

    }
}
