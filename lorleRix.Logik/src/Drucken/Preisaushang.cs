/*
 * Fills the typed DsPreisaushang dataset behind a price-list notice report, and returns the
 * ReportDocument given to the constructor as the report to print. For each selected price list,
 * CreateDataSet copies the displayable prices that have a class and a positive amount, and
 * collects their Leistungen and classes. It then lays the standard classes out in rows of up to
 * eight columns (PreisaushangKlassenSpalten) and fills twelve matching price rows per list through
 * Zeileanlegen. Mofa, B96 and non-standard classes go into MehrfachklassenSeminareMofa instead;
 * PreiseMehrfachklassenMofa then prices those rows, and SeminarSuchen appends seminar rows built
 * from prices that have no class. All tables are shared by every selected list, so the helpers
 * filter by PreislisteID and run only after that list's price rows exist.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.Drucken.DataSources.DsAusbildung;
using System.Linq;
using System;
using System.Collections.Generic;
using lorleRix.Logik.Drucken;
using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Logik.Drucken
{
    class Preisaushang : DruckenBase
    {
        /// <summary>
        /// Report document supplied by the caller; GetEmptyReportDocument returns this same
        /// instance instead of building one.
        /// </summary>
        ReportDocument doc;

        /// <summary>
        /// benutzername is handed to DruckenBase; the inherited Benutzername and Fahrschule are
        /// used below to open each FahrschulContext.
        /// </summary>
        public Preisaushang(string benutzername, ReportDocument doc) : base(benutzername)
        {
            this.doc = doc;
        }

        /// <summary>
        /// Projection of one price for one class and one Standardleistung code, used for lookups in
        /// Zeileanlegen and PreiseMehrfachklassenMofa. As a struct, its default has preis null, so
        /// a SingleOrDefault or FirstOrDefault miss reads as "no price" and leaves the target cell
        /// untouched.
        /// </summary>
        private struct PreisKlasseStandardleistung
        {
            public decimal? preis;
            public string klasse;
            public int standardleistung;
        }

        /// <summary>
        /// No new report is built here; the instance from the constructor is reused.
        /// </summary>
        protected override ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        /// <summary>
        /// All selected price lists are written into one dataset. Klasse and Leistung rows are
        /// checked for duplicates by id across the whole dataset, not per price list.
        /// MehrfachklassenSeminareMofa rows are checked per price list.
        /// </summary>
        protected override System.Data.DataSet CreateDataSet(DruckParameter parameter)
        {
            // Each id in parameter.AuswahlDatensaetze is handled in turn within one context;
            // Single throws if an id matches no price list or more than one.
            using (var db = new FahrschulContext(Benutzername, Fahrschule))
            {
                DsPreisaushang ds = new DsPreisaushang();

                // Base filters: prices marked for display on the price list, Leistungen that are
                // not deleted and are flagged as standard, and current, non-deleted classes split
                // into standard classes and the rest.
                var preisleistungen = db.PreisLeistung.Where(pl => pl.AnzeigenPreisliste == true);
                var leistungen = db.Leistung.Where(l => l.Geloescht == false && l.Ist_Standardleistung == true);
                var standardklassen = db.Fuehrerscheinklasse.Where(k => k.Geloescht == false && k.Aktuell == true && k.Ist_Standardklasse == true);
                var mehrfachklassen = db.Fuehrerscheinklasse.Where(k => k.Geloescht == false && k.Aktuell == true && k.Ist_Standardklasse == false);

                foreach (int id in parameter.AuswahlDatensaetze)
                {
                    // Alternation flag for the Links column of MFK rows. It restarts at true for
                    // every price list, so the first multi-class row of each list is marked left,
                    // the next right, and so on.
                    bool links = true;

                    var preisliste = db.Preisliste.Single(p => p.PreislisteID == id);
                    DsPreisaushang.PreislisteRow pr = ds.Preisliste.NewPreislisteRow();
                    pr.PreisllisteID = preisliste.PreislisteID;
                    pr.PreislisteNr = preisliste.PreislisteNr;
                    ds.Preisliste.AddPreislisteRow(pr);

                    // Standardleistungen und deren Preise
                    foreach (var preisleistung in preisleistungen.Where(pl => pl.PreislisteID == preisliste.PreislisteID))
                    {
                        // The row is prepared for every price but added only if the price has a
                        // class and a positive amount. Prices without a class are picked up later
                        // by SeminarSuchen, and null, zero or negative prices add no
                        // PreisLeistung, Leistung or class row.
                        DsPreisaushang.PreisLeistungRow plr = ds.PreisLeistung.NewPreisLeistungRow();
                        plr.PreisLeistungID = preisleistung.PreisLeistungID;
                        plr.LeistungID = preisleistung.LeistungID;
                        if (preisleistung.KlasseID.HasValue)
                        {

                            plr.KlasseID = preisleistung.KlasseID.Value;
                            plr.PreisListeID = preisleistung.PreislisteID;

                            if (preisleistung.Preis.HasValue)
                            {
                                plr.Preis = preisleistung.Preis.Value;
                                if (plr.Preis > 0)
                                {
                                    // Preis nur eintragen, wenn er größer 0 ist

                                    ds.PreisLeistung.AddPreisLeistungRow(plr);

                                    // Leistung hinzufügen
                                    if (ds.Leistung.SingleOrDefault(l => l.LeistungID == preisleistung.LeistungID) == null)
                                    {
                                        // The Leistung is added to the dataset at most once, and
                                        // only if it passes the standard and not-deleted filter. A
                                        // price whose Leistung fails the filter stays in
                                        // PreisLeistung but drops out of the later joins.
                                        var leistung = leistungen.SingleOrDefault(l => l.LeistungID == preisleistung.LeistungID);
                                        if (leistung != null)
                                        {
                                            DsPreisaushang.LeistungRow dsl = ds.Leistung.NewLeistungRow();
                                            dsl.LeistungID = leistung.LeistungID;
                                            dsl.LeistungName = leistung.LeistungName;
                                            // The Standardleistung enum is stored as its integer
                                            // value, which is what Zeileanlegen and
                                            // PreiseMehrfachklassenMofa compare against.
                                            dsl.Standardleistung = (int)leistung.Standardleistung;
                                            ds.Leistung.AddLeistungRow(dsl);
                                        }
                                    }

                                    // Standardklasse in die Klassenliste hinzufügen
                                    if (preisleistung.KlasseID.HasValue && ds.Klasse.SingleOrDefault(l => l.KlasseID == preisleistung.KlasseID) == null)
                                    {
                                        // If the class is not a current standard class, klasse is
                                        // null here, and the final else branch looks it up among
                                        // the non-standard classes.
                                        var klasse = standardklassen.SingleOrDefault(k => k.KlasseID == preisleistung.KlasseID);
                                        // Mofa and B96 are standard classes but are kept out of
                                        // the Klasse table, so they get no column in the class
                                        // grid and become MehrfachklassenSeminareMofa rows
                                        // instead.
                                        if (klasse != null && klasse.KlassenBezeichnung != "Mofa" && klasse.KlassenBezeichnung != "B96")
                                        {
                                            DsPreisaushang.KlasseRow dc = ds.Klasse.NewKlasseRow();
                                            dc.KlasseID = klasse.KlasseID;
                                            dc.Klassenbezeichnung = klasse.KlassenBezeichnung;
                                            ds.Klasse.AddKlasseRow(dc);
                                        }
                                        else if (klasse != null && klasse.KlassenBezeichnung == "Mofa")
                                        {
                                            // Mofa never enters ds.Klasse, so the outer check
                                            // passes for every Mofa price; this per-list check is
                                            // what stops a second Mofa row for the same class and
                                            // price list.
                                            if (ds.MehrfachklassenSeminareMofa.SingleOrDefault(l => l.KlasseID == preisleistung.KlasseID && l.PreislisteID == preisliste.PreislisteID) == null)
                                            {
                                                DsPreisaushang.MehrfachklassenSeminareMofaRow dmm = ds.MehrfachklassenSeminareMofa.NewMehrfachklassenSeminareMofaRow();
                                                // Bezeichnung carries the class name, and
                                                // PreiseMehrfachklassenMofa later matches prices to
                                                // this row by that name, not by KlasseID.
                                                dmm.Bezeichnung = klasse.KlassenBezeichnung;
                                                dmm.Typ = "Mofa";
                                                dmm.KlasseID = klasse.KlasseID;
                                                dmm.PreislisteID = preisliste.PreislisteID;
                                                // 999999 stays in Preis only if
                                                // PreiseMehrfachklassenMofa finds no price for this
                                                // row's Bezeichnung.
                                                dmm.Preis = 999999;
                                                ds.MehrfachklassenSeminareMofa.AddMehrfachklassenSeminareMofaRow(dmm);
                                            }
                                        }
                                        else if (klasse != null && klasse.KlassenBezeichnung == "B96")
                                        {
                                            if (ds.MehrfachklassenSeminareMofa.SingleOrDefault(l => l.KlasseID == preisleistung.KlasseID && l.PreislisteID == preisliste.PreislisteID) == null)
                                            {
                                                DsPreisaushang.MehrfachklassenSeminareMofaRow dmm = ds.MehrfachklassenSeminareMofa.NewMehrfachklassenSeminareMofaRow();
                                                dmm.Bezeichnung = klasse.KlassenBezeichnung;
                                                dmm.Typ = "B96";
                                                dmm.KlasseID = klasse.KlasseID;
                                                dmm.PreislisteID = preisliste.PreislisteID;
                                                // B96 keeps its amount in PreisNachAnlage7aFeVB96
                                                // instead of Preis; this 999999 is likewise
                                                // overwritten once a price is found.
                                                dmm.PreisNachAnlage7aFeVB96 = 999999;
                                                ds.MehrfachklassenSeminareMofa.AddMehrfachklassenSeminareMofaRow(dmm);
                                            }
                                        }
                                        else
                                        {
                                            // Reached only when klasse is null. If the class is
                                            // not a current non-standard class either, the price
                                            // adds no class row at all.
                                            klasse = mehrfachklassen.SingleOrDefault(k => k.KlasseID == preisleistung.KlasseID);
                                            if (klasse != null && ds.MehrfachklassenSeminareMofa.SingleOrDefault(l => l.KlasseID == preisleistung.KlasseID && l.PreislisteID == preisliste.PreislisteID) == null)
                                            {
                                                DsPreisaushang.MehrfachklassenSeminareMofaRow dmm = ds.MehrfachklassenSeminareMofa.NewMehrfachklassenSeminareMofaRow();
                                                dmm.Bezeichnung = klasse.KlassenBezeichnung;
                                                dmm.Typ = "MFK";
                                                // Assign, then flip: three multi-class rows in one
                                                // list get Links true, false, true.
                                                dmm.Links = links;
                                                links = !links;
                                                dmm.PreislisteID = preisliste.PreislisteID;
                                                dmm.Preis = 999999;
                                                dmm.KlasseID = klasse.KlasseID;
                                                ds.MehrfachklassenSeminareMofa.AddMehrfachklassenSeminareMofaRow(dmm);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // ds.Klasse holds every class added so far for all selected lists, not only
                    // this one, so later lists also get columns for earlier lists' classes.
                    // Ordering by name gives the column order that Zeileanlegen repeats.
                    var standardklassenInPreisliste = ds.Klasse.ToList().OrderBy(k => k.Klassenbezeichnung);
                    // sortiertes array für die Klassen
                    int anzahlSpalten = standardklassenInPreisliste.Count() / 8 + 1;
                    // Example with 10 classes: anzahlSpalten starts at 10 / 8 + 1 = 2. The first
                    // row takes indices 0 to 7 with SetID 2 and lowers anzahlSpalten to 1; the
                    // second takes 8 and 9 with SetID 1 and stops when the count reaches 0. With 8
                    // classes, one row with SetID 2 is written; with none, no row.
                    int anzahlKlassenInArray = standardklassenInPreisliste.Count();

                    // The while loop runs until every class is placed, so all rows come from the
                    // first pass of this for loop; later passes find the count at 0 and only count
                    // anzahlSpalten down.
                    for (; anzahlSpalten > 0; anzahlSpalten--)
                    {
                        int klassenIndex = 0;
                        while (anzahlKlassenInArray > 0)
                        {
                            DsPreisaushang.PreisaushangKlassenSpaltenRow ks = ds.PreisaushangKlassenSpalten.NewPreisaushangKlassenSpaltenRow();

                            // Each slot takes the next class and decrements the remaining count.
                            // When the count hits 0, the partly filled row gets its SetID and
                            // PreislisteID, is added, and the loop is left, so the unused Klasse
                            // columns stay unset.
                            ks.Klasse1 = standardklassenInPreisliste.ElementAt(klassenIndex).Klassenbezeichnung;
                            if (--anzahlKlassenInArray == 0)
                            {
                                ks.SetID = anzahlSpalten;
                                ks.PreislisteID = preisliste.PreislisteID;
                                ds.PreisaushangKlassenSpalten.AddPreisaushangKlassenSpaltenRow(ks);
                                break;
                            }
                            klassenIndex++;

                            ks.Klasse2 = standardklassenInPreisliste.ElementAt(klassenIndex).Klassenbezeichnung;
                            if (--anzahlKlassenInArray == 0)
                            {
                                ks.SetID = anzahlSpalten;
                                ks.PreislisteID = preisliste.PreislisteID;
                                ds.PreisaushangKlassenSpalten.AddPreisaushangKlassenSpaltenRow(ks);
                                break;
                            }
                            klassenIndex++;

                            ks.Klasse3 = standardklassenInPreisliste.ElementAt(klassenIndex).Klassenbezeichnung;
                            if (--anzahlKlassenInArray == 0)
                            {
                                ks.SetID = anzahlSpalten;
                                ks.PreislisteID = preisliste.PreislisteID;
                                ds.PreisaushangKlassenSpalten.AddPreisaushangKlassenSpaltenRow(ks);
                                break;
                            }
                            klassenIndex++;

                            ks.Klasse4 = standardklassenInPreisliste.ElementAt(klassenIndex).Klassenbezeichnung;
                            if (--anzahlKlassenInArray == 0)
                            {
                                ks.SetID = anzahlSpalten;
                                ks.PreislisteID = preisliste.PreislisteID;
                                ds.PreisaushangKlassenSpalten.AddPreisaushangKlassenSpaltenRow(ks);
                                break;
                            }
                            klassenIndex++;

                            ks.Klasse5 = standardklassenInPreisliste.ElementAt(klassenIndex).Klassenbezeichnung;
                            if (--anzahlKlassenInArray == 0)
                            {
                                ks.SetID = anzahlSpalten;
                                ks.PreislisteID = preisliste.PreislisteID;
                                ds.PreisaushangKlassenSpalten.AddPreisaushangKlassenSpaltenRow(ks);
                                break;
                            }
                            klassenIndex++;

                            ks.Klasse6 = standardklassenInPreisliste.ElementAt(klassenIndex).Klassenbezeichnung;
                            if (--anzahlKlassenInArray == 0)
                            {
                                ks.SetID = anzahlSpalten;
                                ks.PreislisteID = preisliste.PreislisteID;
                                ds.PreisaushangKlassenSpalten.AddPreisaushangKlassenSpaltenRow(ks);
                                break;
                            }
                            klassenIndex++;

                            ks.Klasse7 = standardklassenInPreisliste.ElementAt(klassenIndex).Klassenbezeichnung;
                            if (--anzahlKlassenInArray == 0)
                            {
                                ks.SetID = anzahlSpalten;
                                ks.PreislisteID = preisliste.PreislisteID;
                                ds.PreisaushangKlassenSpalten.AddPreisaushangKlassenSpaltenRow(ks);
                                break;
                            }
                            klassenIndex++;

                            // The eighth slot closes a full row; anzahlSpalten is lowered so the
                            // next row gets the next smaller SetID.
                            ks.Klasse8 = standardklassenInPreisliste.ElementAt(klassenIndex).Klassenbezeichnung;
                            anzahlKlassenInArray--;
                            ks.SetID = anzahlSpalten;
                            ks.PreislisteID = preisliste.PreislisteID;
                            ds.PreisaushangKlassenSpalten.AddPreisaushangKlassenSpaltenRow(ks);
                            anzahlSpalten--;
                            klassenIndex++;
                        }
                    }

                    int j;
                    // One set of price rows per row number 1 to 12; Zeileanlegen maps each number
                    // to a fixed Standardleistung code.
                    for (j = 1; j <= 12; j++)
                    {
                        Zeileanlegen(ds, j, preisliste.PreislisteID);
                    }


                    // Runs after the class rows, so this list's Mofa, B96 and MFK rows already
                    // exist. Seminar rows are added afterwards and are not touched by this price
                    // pass.
                    PreiseMehrfachklassenMofa(ds, preisliste.PreislisteID);

                    SeminarSuchen(ds, preisliste.PreislisteID);
                }
                return ds;
            }
        }


        /// <summary>
        /// Copies this list's prices for Standardleistung code 1 onto its Mofa, B96 and MFK rows,
        /// then pairs the Mofa and B96 prices on one row.
        /// </summary>
        private void PreiseMehrfachklassenMofa(DsPreisaushang ds, int preislisteID)
        {

            // The query below matches MehrfachklassenSeminareMofa rows of any list by KlasseID, so
            // one price can appear several times. Only prices whose Leistung has code 1 are kept,
            // and rows are later matched by Bezeichnung.
            using (var db = new FahrschulContext(Benutzername, Fahrschule))
            {

                // Zuerst alle Standardleistungen in der Preisliste suchen
                List<PreisKlasseStandardleistung> liste = (from pl in ds.PreisLeistung
                                                           join l in ds.Leistung on pl.LeistungID equals l.LeistungID
                                                           join k in ds.MehrfachklassenSeminareMofa on pl.KlasseID equals k.KlasseID
                                                           where pl.PreisListeID == preislisteID && l.Standardleistung == 1
                                                           select new { pl, l, k }
                ).Select(a => new PreisKlasseStandardleistung
                {
                    preis = a.pl.Preis,
                    klasse = a.k.Bezeichnung,
                    standardleistung = a.l.Standardleistung
                }).ToList();


                // preisb96 keeps the last B96 price seen in this list; b96ueberschrieben becomes
                // true once a Mofa row has received a price.
                decimal preisb96 = 0;
                bool b96ueberschrieben = false;
                // The table is shared across all selected lists, so rows of other price lists
                // are skipped.
                foreach (DsPreisaushang.MehrfachklassenSeminareMofaRow msm in ds.MehrfachklassenSeminareMofa)
                {
                    if (msm.PreislisteID != preislisteID)
                    {
                        continue;
                    }
                    msm.BeginEdit();
                    // FirstOrDefault takes the first matching price; on a miss, the default struct
                    // has no price and the row keeps its 999999.
                    var klasse = liste.FirstOrDefault(p => p.klasse == msm.Bezeichnung);
                    if (klasse.preis.HasValue)
                    {
                        if (msm.Typ.Equals("B96"))
                        {
                            msm.PreisNachAnlage7aFeVB96 = klasse.preis.Value;
                            preisb96 = klasse.preis.Value;
                        }
                        else
                        {
                            // Mofa and MFK rows take the amount in Preis; only a Mofa price sets
                            // b96ueberschrieben.
                            msm.Preis = klasse.preis.Value;
                            if (msm.Typ.Equals("Mofa"))
                            {
                                b96ueberschrieben = true;
                            }
                        }
                    }
                    // AcceptChanges ends the edit opened by BeginEdit and commits the new values.
                    msm.AcceptChanges();
                }

                // Example: Mofa 300 and B96 500 gives the first Mofa row Preis 300 and
                // PreisNachAnlage7aFeVB96 500, and the B96 row remains as well. With no Mofa
                // price, the first B96 row is retyped to Mofa and keeps 500 in
                // PreisNachAnlage7aFeVB96.
                if (preisb96 > 0)
                {
                    // B96 ist möglich, falls, MOFA keinen Preis hat, preis der B96 in MOFA umbenennen und Preis eintragen
                    if (b96ueberschrieben)
                    {
                        // Preis der B96 in MOFA eintragen falls MOFA eingetragen wurde
                        foreach (DsPreisaushang.MehrfachklassenSeminareMofaRow msm in ds.MehrfachklassenSeminareMofa)
                        {
                            if (msm.Typ.Equals("Mofa") && msm.PreislisteID == preislisteID)
                            {
                                msm.BeginEdit();
                                msm.PreisNachAnlage7aFeVB96 = preisb96;
                                msm.AcceptChanges();
                                // Only the first Mofa row of this price list is updated.
                                break;
                            }
                        }
                    } else {
                        // Preis MOFA/B96 in MOFA eintragen, B96 zu MOFA umbenennen
                        foreach (DsPreisaushang.MehrfachklassenSeminareMofaRow msm in ds.MehrfachklassenSeminareMofa)
                        {
                            // The B96 row already carries preisb96 from the first loop; here only
                            // the first B96 row of this list changes its Typ to Mofa.
                            if (msm.Typ.Equals("B96") && msm.PreislisteID == preislisteID)
                            {
                                msm.BeginEdit();
                                msm.Typ = "Mofa";
                                msm.PreisNachAnlage7aFeVB96 = preisb96;
                                msm.AcceptChanges();
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends seminar rows for this list from displayable prices that have no class and a
        /// positive amount, when their Leistung is a standard Leistung of kind ASFKursgebuehr,
        /// FESKursgebuehr or FSFKursgebuehr.
        /// </summary>
        private void SeminarSuchen(DsPreisaushang ds, int preislisteID)
        {

            using (var db = new FahrschulContext(Benutzername, Fahrschule))
            {
                var preisleistungen = db.PreisLeistung.Where(pl => pl.AnzeigenPreisliste == true);
                var leistungen = db.Leistung.Where(l => l.Geloescht == false && l.Ist_Standardleistung == true);

                // Prices with a class were handled in CreateDataSet; here only class-less ones
                // count.
                foreach (var preisleistung in preisleistungen.Where(pl => pl.PreislisteID == preislisteID))
                {
                    if (!preisleistung.KlasseID.HasValue)
                    {
                        if (preisleistung.Preis.HasValue)
                        {
                            decimal preis = preisleistung.Preis.Value;
                            if (preis > 0)
                            {
                                // Preis nur eintragen, wenn er größer 0 ist

                                var leistung = leistungen.SingleOrDefault(l => l.LeistungID == preisleistung.LeistungID && l.Standardleistung == StandardLeistung.ASFKursgebuehr);
                                // For a LeistungID held by a single Leistung, at most one of the
                                // three lookups can match a given price. There is no duplicate
                                // check, so each matching price adds its own row.
                                if (leistung != null)
                                {
                                    DsPreisaushang.MehrfachklassenSeminareMofaRow dmm = ds.MehrfachklassenSeminareMofa.NewMehrfachklassenSeminareMofaRow();
                                    dmm.Bezeichnung = "ASF";
                                    dmm.Typ = "Seminar";
                                    // Each seminar kind gets its own fixed KlasseID (100001,
                                    // 100002, 100003) and a constant Bezeichnung instead of a
                                    // class name.
                                    dmm.KlasseID = 100001;
                                    dmm.PreislisteID = preislisteID;
                                    dmm.Preis = preis;
                                    ds.MehrfachklassenSeminareMofa.AddMehrfachklassenSeminareMofaRow(dmm);
                                }
                                leistung = leistungen.SingleOrDefault(l => l.LeistungID == preisleistung.LeistungID && l.Standardleistung == StandardLeistung.FESKursgebuehr);
                                if (leistung != null)
                                {
                                    DsPreisaushang.MehrfachklassenSeminareMofaRow dmm = ds.MehrfachklassenSeminareMofa.NewMehrfachklassenSeminareMofaRow();
                                    dmm.Bezeichnung = "FES";
                                    dmm.Typ = "Seminar";
                                    dmm.KlasseID = 100002;
                                    dmm.PreislisteID = preislisteID;
                                    dmm.Preis = preis;
                                    ds.MehrfachklassenSeminareMofa.AddMehrfachklassenSeminareMofaRow(dmm);
                                }
                                leistung = leistungen.SingleOrDefault(l => l.LeistungID == preisleistung.LeistungID && l.Standardleistung == StandardLeistung.FSFKursgebuehr);
                                if (leistung != null)
                                {
                                    DsPreisaushang.MehrfachklassenSeminareMofaRow dmm = ds.MehrfachklassenSeminareMofa.NewMehrfachklassenSeminareMofaRow();
                                    dmm.Bezeichnung = "FSF";
                                    dmm.Typ = "Seminar";
                                    dmm.KlasseID = 100003;
                                    dmm.PreislisteID = preislisteID;
                                    dmm.Preis = preis;
                                    ds.MehrfachklassenSeminareMofa.AddMehrfachklassenSeminareMofaRow(dmm);
                                }
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Adds the price rows for one row number of this list, in the same order and with the same
        /// SetIDs as PreisaushangKlassenSpalten, so each KlasseNPreis lines up with KlasseN of the
        /// class row that has the same SetID.
        /// </summary>
        private void Zeileanlegen(DsPreisaushang ds, int zeilenNr, int preislisteID)
        {
            int standardleistung = 0;

            // Row numbers 1 to 12 map to fixed Standardleistung codes in display order; any other
            // number keeps 0.
            switch (zeilenNr)
            {
                case 1:
                    standardleistung = 1;
                    break;
                case 2:
                    standardleistung = 21;
                    break;
                case 3:
                    standardleistung = 10;
                    break;
                case 4:
                    standardleistung = 9;
                    break;
                case 5:
                    standardleistung = 17;
                    break;
                case 6:
                    standardleistung = 18;
                    break;
                case 7:
                    standardleistung = 19;
                    break;
                case 8:
                    standardleistung = 13;
                    break;
                case 9:
                    standardleistung = 6;
                    break;
                case 10:
                    standardleistung = 5;
                    break;
                case 11:
                    standardleistung = 4;
                    break;
                case 12:
                    standardleistung = 23;
                    break;
                    // Rest wird auf 0 gesetzt
            }

            // Same sorted ds.Klasse and same column arithmetic as in CreateDataSet, which keeps
            // the two tables aligned; with no classes, no row is added.
            var standardklassen = ds.Klasse.ToList().OrderBy(k => k.Klassenbezeichnung);
            int anzahlSpalten = standardklassen.Count() / 8 + 1;
            int anzahlKlassenInArray = standardklassen.Count();

            // liste pairs each price of this list with its Leistung code and class name; prices
            // whose Leistung or class is not in the dataset drop out of the join.
            List<PreisKlasseStandardleistung> liste = (from pl in ds.PreisLeistung
                                                       join l in ds.Leistung on pl.LeistungID equals l.LeistungID
                                                       join k in ds.Klasse on pl.KlasseID equals k.KlasseID
                                                       where pl.PreisListeID == preislisteID
                                                       select new { pl, l, k }
                ).Select(a => new PreisKlasseStandardleistung
                {
                    preis = a.pl.Preis,
                    klasse = a.k.Klassenbezeichnung,
                    standardleistung = a.l.Standardleistung
                }).ToList();

            // j indexes the sorted classes and carries on across rows; as in CreateDataSet, all
            // rows are produced in the first pass.
            for (int j = 0; anzahlSpalten > 0; anzahlSpalten--)
            {
                while (anzahlKlassenInArray > 0)
                {
                    DsPreisaushang.PreisaushangZeilenRow pr = ds.PreisaushangZeilen.NewPreisaushangZeilenRow();
                    // für jede Leistung erstellen mit Standardklassen

                    var klasse = liste.SingleOrDefault(p => p.standardleistung == standardleistung && p.klasse == standardklassen.ElementAt(j).Klassenbezeichnung);
                    // SingleOrDefault throws if two prices in this list share the code and the
                    // class name; with no match, the cell stays unset.
                    if (klasse.preis.HasValue)
                    {
                        pr.Klasse1Preis = klasse.preis.Value;
                    }
                    // As in the class grid, a row ends early once the last class is placed, and
                    // its remaining price columns stay unset.
                    if (--anzahlKlassenInArray == 0)
                    {
                        pr.SetID = anzahlSpalten;
                        pr.PreislisteID = preislisteID;
                        pr.ZeilenNr = zeilenNr;
                        ds.PreisaushangZeilen.AddPreisaushangZeilenRow(pr);
                        break;
                    }
                    j++;

                    klasse = liste.SingleOrDefault(p => p.standardleistung == standardleistung && p.klasse == standardklassen.ElementAt(j).Klassenbezeichnung);
                    if (klasse.preis.HasValue)
                    {
                        pr.Klasse2Preis = klasse.preis.Value;
                    }
                    if (--anzahlKlassenInArray == 0)
                    {
                        pr.SetID = anzahlSpalten;
                        pr.PreislisteID = preislisteID;
                        pr.ZeilenNr = zeilenNr;
                        ds.PreisaushangZeilen.AddPreisaushangZeilenRow(pr);
                        break;
                    }
                    j++;

                    klasse = liste.SingleOrDefault(p => p.standardleistung == standardleistung && p.klasse == standardklassen.ElementAt(j).Klassenbezeichnung);
                    if (klasse.preis.HasValue)
                    {
                        pr.Klasse3Preis = klasse.preis.Value;
                    }
                    if (--anzahlKlassenInArray == 0)
                    {

                        pr.SetID = anzahlSpalten;
                        pr.PreislisteID = preislisteID;
                        pr.ZeilenNr = zeilenNr;
                        ds.PreisaushangZeilen.AddPreisaushangZeilenRow(pr);
                        break;
                    }
                    j++;

                    klasse = liste.SingleOrDefault(p => p.standardleistung == standardleistung && p.klasse == standardklassen.ElementAt(j).Klassenbezeichnung);
                    if (klasse.preis.HasValue)
                    {
                        pr.Klasse4Preis = klasse.preis.Value;
                    }
                    if (--anzahlKlassenInArray == 0)
                    {

                        pr.SetID = anzahlSpalten;
                        pr.PreislisteID = preislisteID;
                        pr.ZeilenNr = zeilenNr;
                        ds.PreisaushangZeilen.AddPreisaushangZeilenRow(pr);
                        break;
                    }
                    j++;

                    klasse = liste.SingleOrDefault(p => p.standardleistung == standardleistung && p.klasse == standardklassen.ElementAt(j).Klassenbezeichnung);
                    if (klasse.preis.HasValue)
                    {
                        pr.Klasse5Preis = klasse.preis.Value;
                    }
                    if (--anzahlKlassenInArray == 0)
                    {
                        pr.SetID = anzahlSpalten;
                        pr.PreislisteID = preislisteID;
                        pr.ZeilenNr = zeilenNr;
                        ds.PreisaushangZeilen.AddPreisaushangZeilenRow(pr);
                        break;
                    }
                    j++;

                    klasse = liste.SingleOrDefault(p => p.standardleistung == standardleistung && p.klasse == standardklassen.ElementAt(j).Klassenbezeichnung);
                    if (klasse.preis.HasValue)
                    {
                        pr.Klasse6Preis = klasse.preis.Value;
                    }
                    if (--anzahlKlassenInArray == 0)
                    {
                        pr.SetID = anzahlSpalten;
                        pr.PreislisteID = preislisteID;
                        pr.ZeilenNr = zeilenNr;
                        ds.PreisaushangZeilen.AddPreisaushangZeilenRow(pr);
                        break;
                    }
                    j++;

                    klasse = liste.SingleOrDefault(p => p.standardleistung == standardleistung && p.klasse == standardklassen.ElementAt(j).Klassenbezeichnung);
                    if (klasse.preis.HasValue)
                    {
                        pr.Klasse7Preis = klasse.preis.Value;
                    }
                    if (--anzahlKlassenInArray == 0)
                    {
                        pr.SetID = anzahlSpalten;
                        pr.PreislisteID = preislisteID;
                        pr.ZeilenNr = zeilenNr;
                        ds.PreisaushangZeilen.AddPreisaushangZeilenRow(pr);
                        break;
                    }
                    j++;

                    klasse = liste.SingleOrDefault(p => p.standardleistung == standardleistung && p.klasse == standardklassen.ElementAt(j).Klassenbezeichnung);
                    if (klasse.preis.HasValue)
                    {
                        pr.Klasse8Preis = klasse.preis.Value;
                    }
                    // A full row of eight is added and anzahlSpalten lowered, so the next row's
                    // SetID matches the next class row's SetID.
                    anzahlKlassenInArray--;
                    pr.SetID = anzahlSpalten;
                    pr.PreislisteID = preislisteID;
                    pr.ZeilenNr = zeilenNr;
                    ds.PreisaushangZeilen.AddPreisaushangZeilenRow(pr);
                    anzahlSpalten--;
                    j++;
                }
            }
        }
    }
}
