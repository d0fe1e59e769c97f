/*
 * Manages vouchers and their Soll/Haben bookings through FahrschulContext. Creating a voucher
 * books the full amount from the cash account to the voucher account configured in Anpassen.
 * Redeeming books from the voucher account to the receivables account, splits the amount into net
 * and VAT shares, and marks the voucher as redeemed. Deletion only sets a flag, and the list,
 * detail and numbering methods read the same table. Each method opens and disposes its own
 * context, so any entities it returns are detached from it.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using System;
using System.Collections.Generic;
using System.Linq;

namespace lorleRix.Logik.Gutscheine
{
    public class Gutscheine : LogikBase
    {
        public Gutscheine(string benutzername) : base(benutzername) { }

        /// <summary>
        /// AsEnumerable moves the display-text building into memory, because ToShortDateString and
        /// the string concatenation run there rather than in the database query; each item pairs
        /// the voucher id with its date, Fuer and amount.
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getAlle()
        {
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Gutschein
                    .Where(e => e.Geloescht == false)
                    .AsEnumerable()
                    .Select(e =>
                    {
                        return new AuswahlItem<int, string> { Key = e.GutscheinID, Value = e.Datum.ToShortDateString() + " - " + e.Fuer + " - " + e.Betrag.ToString() + "€" };
                    })
                    .ToArray();
            }
        }

        /// <summary>
        /// Returns null for an unknown id and throws if more than one voucher has that id; deleted
        /// vouchers are returned as well.
        /// </summary>
        public Gutschein gutscheinDetail(int gutscheinID)
        {
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Gutschein.SingleOrDefault(e => e.GutscheinID == gutscheinID);
            }
        }

        /// <summary>
        /// Returns null when the table holds no vouchers at all, deleted ones included; otherwise
        /// it returns a possibly empty array of rows with id, number, date, Fuer, Von, amount in
        /// currency format and a True/False redeemed text.
        /// </summary>
        public string[][] gutscheinUebersicht(string filter)
        {
            int intFilter;
            if (filter == null)
            {
                filter = "";
            }

            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                if (context.Gutschein.Count() == 0)
                {
                    return null;
                }
                // A numeric filter also matches the voucher number exactly; a filter that does not
                // parse leaves intFilter at 0, which then matches a voucher numbered 0.
                int.TryParse(filter, out intFilter);
                var list = context.Gutschein.Where(t => t.Geloescht == false &&
                    (filter == "" || t.Fuer.Contains(filter)
                       || t.Von.Contains(filter) || t.GutscheinNr == intFilter)
                           );

                List<string[]> temp = new List<string[]>();

                // The query only runs here, while the context is still open.
                foreach (var gutschein in list)
                {
                    temp.Add(new string[]{  gutschein.GutscheinID.ToString() ?? "",
                                            gutschein.GutscheinNr.ToString() ?? "",
                                            gutschein.Datum.ToShortDateString() ?? "",
                                            gutschein.Fuer ?? "",
                                            gutschein.Von ?? "",
                                            gutschein.Betrag.ToString("c"),
                                            gutschein.Eingeloest ? "True" : "False"});
                }

                return temp.ToArray();
            }
        }

        /// <summary>
        /// Needs a voucher account in Anpassen and at least one of Fuer or SchuelerID, otherwise it
        /// throws. Entity validation failures are rethrown with the readable message from
        /// getValidationErrorString.
        /// </summary>
        public bool gutscheinAnlegen(Gutschein gutschein)
        {
            try
            {
                using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
                {
                    DatenVertrag.Anpassen anpassen = Anpassen.Anpassen.Get(context);

                    if (anpassen.GutscheinKontoID == null)
                    {
                        throw new Exception("Es wurde kein Gutscheinkonto in den Einstellungen festgelegt");
                    }
                    if (gutschein.Fuer == null)
                    {
                        if (gutschein.SchuelerID == null)
                        {
                            throw new Exception("Es wurde kein Gutscheinempfänger angegeben");
                        }
                    }


                    // Without Fuer, the recipient text is built from the pupil as "Name, Vorname"
                    // and the pupil is linked; First throws if SchuelerID matches no pupil.
                    if (gutschein.Fuer == null)
                    {
                        var schueler = context.Schueler.Where(x => x.SchuelerID == gutschein.SchuelerID).First();
                        gutschein.Fuer = schueler.Name + ", " + schueler.Vorname;
                        gutschein.Schueler = schueler;
                    }

                    // Cash intake entry dated today: the cash account is debited and the voucher
                    // account credited with the same full amount, so the voucher value is held on
                    // the voucher account until it is redeemed.
                    Buchung buchung =
                        new Buchung
                        {
                            Datum = System.DateTime.Today,
                            Vorgang = Vorgang.Gutschein,
                            Beschreibung = "Gutschein" + (gutschein.Fuer != null ? " für " + gutschein.Fuer : ""),
                            SollKontoID = anpassen.BarzahlungsKontoID,
                            SollBetrag = gutschein.Betrag,
                            HabenKontoID = anpassen.GutscheinKontoID,
                            HabenBetrag = gutschein.Betrag,
                            Zahlungsart = Zahlungsart.Bar,
                            EingabeDatum = DateTime.Now
                        };
                    gutschein.BuchungZahlung = buchung;
                    // Adding the voucher also inserts the booking attached to it, so both are
                    // written by the single SaveChanges.
                    context.Gutschein.Add(gutschein);

                    context.SaveChanges();
                    return true;
                }
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException exception)
            {
                throw new Exception(LogikBase.getValidationErrorString(exception), exception);
            }
        }

        /// <summary>
        /// True only when a voucher account is configured in Anpassen; otherwise false.
        /// </summary>
        public bool isGutscheinKontoVorhanden()
        {
            try
            {
                using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
                {
                    DatenVertrag.Anpassen anpassen = Anpassen.Anpassen.Get(context);

                    if (anpassen.GutscheinKontoID != null)
                    {
                        return true;
                    }
                }
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException exception)
            {
                throw new Exception(LogikBase.getValidationErrorString(exception), exception);
            }
            return false;
        }

        /// <summary>
        /// Returns false for an unknown voucher id; throws if the voucher is already redeemed, no
        /// voucher account is set or mwStID matches no VAT rate.
        /// </summary>
        public bool gutscheinEinloesen(int gutscheinID, int schuelerID, int mwStID, DateTime Datum)
        {
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                Gutschein gutschein = context.Gutschein.SingleOrDefault(e => e.GutscheinID == gutscheinID);
                if (gutschein != null)
                {
                    if (gutschein.Eingeloest)
                    {
                        throw new Exception("Der Gutschein wurde bereits eingelöst");
                    }

                    DatenVertrag.Anpassen anpassen = Anpassen.Anpassen.Get(context);

                    if (anpassen.GutscheinKontoID == null)
                    {
                        throw new Exception("Kein Gutscheinkonto festgelegt");
                    }

                    DatenVertrag.MwSt mwSt = context.MwSt.Single(m => m.MwStID == mwStID);

                    // Redemption entry: the gross amount leaves the voucher account, the net share
                    // goes to the receivables account, and the VAT share goes to the rate's tax
                    // account. Both shares come from the Rechnungswesen helpers, using the voucher
                    // amount and the chosen rate.
                    Buchung buchung =
                        new Buchung
                        {
                            Datum = System.DateTime.Today,
                            Vorgang = Vorgang.GutscheinEinloesung,
                            Beschreibung = "Gutschein Nr. " + gutschein.GutscheinNr.ToString() + " eingelöst",
                            Zahlungsart = Zahlungsart.Bar,
                            SchuelerID = schuelerID,
                            SollKontoID = anpassen.GutscheinKontoID,
                            SollBetrag = gutschein.Betrag,
                            HabenKontoID = anpassen.ForderungsKontoID,
                            HabenBetrag = Rechnungswesen.Rechnungswesen.berechneNettoAnteil(gutschein.Betrag, mwSt.MwStSatz),
                            MwStID = mwStID,
                            UstKontoID = mwSt.UstKontoID,
                            UstBetrag = Rechnungswesen.Rechnungswesen.berechneMwStAnteil(gutschein.Betrag, mwSt.MwStSatz),
                            EingabeDatum = DateTime.Now

                        };
                    // The redeeming pupil and the VAT rate are stored on the voucher as well as on
                    // the booking.
                    gutschein.BuchungEinloesung = buchung;
                    gutschein.SchuelerID = schuelerID;
                    gutschein.MwStSatzID = mwStID;
                    // Voucher and entry are saved together by the SaveChanges below.
                    gutschein.Eingeloest = true;

                    context.SaveChanges();
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Soft delete that only sets Geloescht, so the row and its cash booking remain; returns
        /// false for an unknown id.
        /// </summary>
        public bool gutscheinLoeschen(int gutscheinID)
        {
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                Gutschein gutschein = context.Gutschein.SingleOrDefault(e => e.GutscheinID == gutscheinID);
                if (gutschein != null)
                {
                    gutschein.Geloescht = true;

                    context.SaveChanges();
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The next number is the highest existing GutscheinNr plus one, counting deleted vouchers
        /// too; for example, numbers 1, 2 and 7 give 8.
        /// </summary>
        public int getNaechsteNr()
        {
            using (FahrschulContext context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // The empty-table check comes first, because Max over no rows of a non-nullable
                // column throws; an empty table gives 1.
                if (context.Gutschein.FirstOrDefault() != null)
                {
                    return context.Gutschein.Max(e => e.GutscheinNr) + 1;
                }
                return 1;
            }
        }
    }
}
