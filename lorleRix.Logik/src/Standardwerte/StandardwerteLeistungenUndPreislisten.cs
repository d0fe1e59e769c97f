/*
 * Supplies default services (Leistung) and a default price list (Preisliste) for the partial
 * Standardwerte class. The Leistungen getter opens its own FahrschulContext and looks up the MwSt
 * row whose MwStSatz is 19 for every entry. It returns fifteen Leistung objects numbered 1 to 15.
 * The Preislisten getter builds one price list without touching the database. Both getters create
 * new objects on every read, and nothing here adds them to a context or saves them, so callers get
 * independent lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lorleRix.Logik.Standardwerte;
using lorleRix.DatenVertrag;
using lorleRix.DataAccess.FSDaten;

namespace lorleRix.Logik.Standardwerte
{
    public partial class Standardwerte : LogikBase
    {
        #region Properties

        /// <summary>
        /// Each Leistung is marked as a standard service with UrsprungBranelia6 true and Geloescht
        /// false. Entries differ mainly in which dependency flags they set, and flags not assigned
        /// are left at the Leistung defaults. LeistungNr runs from 1 to 15 in list order, so a new
        /// entry needs the next unused number to keep the numbers unique.
        /// </summary>
        public IEnumerable<Leistung> Leistungen
        {
            // Every read queries the database again and builds a fresh list, so changing the
            // returned objects does not affect later reads.
            get
            {
                // The context is created with the Benutzername and Fahrschule values and disposed
                // when the getter returns. That is safe only because the list is built completely,
                // with every MwStID already resolved, before the return.
                using (FahrschulContext fs = new FahrschulContext(Benutzername, Fahrschule))
                {
                    // Built eagerly as a List rather than yielded, so no query runs after the
                    // context has been disposed.
                    List<Leistung> l = new List<Leistung>();
                    // The MwStID lookup below is repeated for every entry. SingleOrDefault throws
                    // if more than one MwSt row has MwStSatz 19. If no such row exists it yields
                    // null, and reading MwStID then throws, so the whole getter fails rather than
                    // returning a partial list.
                    l.Add(new Leistung()
                    {
                        Ist_Standardleistung = true,
                        UrsprungBranelia6 = true,
                        Standardleistung = StandardLeistung.Grundbetrag,
                        Geloescht = false,
                        LeistungName = "Grundbetrag",
                        LeistungNr = 1,
                        LeistungNameKurz = "GB",
                        MwStID = fs.MwSt.SingleOrDefault(m => m.MwStSatz == 19).MwStID,
                        KlassenBezogen = true,
                        DoppelklassenBezogen = true,
                        SchuelerAbhaengig = true
                    });
                    // Grundfahrübung is class-bound but not double-class-bound. It depends on
                    // trailer, vehicle, student, teacher and time. Nachtfahrt, Überlandfahrt and
                    // Autobahnfahrt use the same flag set.
                    l.Add(new Leistung()
                    {
                        Ist_Standardleistung = true,
                        UrsprungBranelia6 = true,
                        Standardleistung = StandardLeistung.Grundfahruebung,
                        Geloescht = false,
                        LeistungName = "Grundfahrübung",
                        LeistungNr = 2,
                        LeistungNameKurz = "GFÜ",
                        MwStID = fs.MwSt.SingleOrDefault(m => m.MwStSatz == 19).MwStID,
                        KlassenBezogen = true,
                        Ist_Anhaengerabhaengig = true,
                        FahrzeugAbhaengig = true,
                        SchuelerAbhaengig = true,
                        LehrerAbhaengig = true,
                        ZeitAbhaengig = true
                    });
                    // Übungsstunde i.g.O. sets every dependency flag, including
                    // DoppelklassenBezogen, which Grundfahrübung leaves unset.
                    l.Add(new Leistung()
                    {
                        Ist_Standardleistung = true,
                        UrsprungBranelia6 = true,
                        Standardleistung = StandardLeistung.UebungsstundeigO,
                        Geloescht = false,
                        LeistungName = "Übungsstunde i.g.O.",
                        LeistungNr = 3,
                        LeistungNameKurz = "ÜigO",
                        MwStID = fs.MwSt.SingleOrDefault(m => m.MwStSatz == 19).MwStID,
                        KlassenBezogen = true,
                        DoppelklassenBezogen = true,
                        Ist_Anhaengerabhaengig = true,
                        FahrzeugAbhaengig = true,
                        SchuelerAbhaengig = true,
                        LehrerAbhaengig = true,
                        ZeitAbhaengig = true
                    });
                    // Same flag set as the i.g.O. entry above; only the enum value, name, number
                    // and short name differ.
                    l.Add(new Leistung()
                    {
                        Ist_Standardleistung = true,
                        UrsprungBranelia6 = true,
                        Standardleistung = StandardLeistung.UebungsstundeagO,
                        Geloescht = false,
                        LeistungName = "Übungsstunde a.g.O.",
                        LeistungNr = 4,
                        LeistungNameKurz = "ÜagO",
                        MwStID = fs.MwSt.SingleOrDefault(m => m.MwStSatz == 19).MwStID,
                        KlassenBezogen = true,
                        DoppelklassenBezogen = true,
                        Ist_Anhaengerabhaengig = true,
                        FahrzeugAbhaengig = true,
                        SchuelerAbhaengig = true,
                        LehrerAbhaengig = true,
                        ZeitAbhaengig = true
                    });
                    // Same flags as Grundfahrübung, so it is not double-class-bound.
                    l.Add(new Leistung()
                    {
                        Ist_Standardleistung = true,
                        UrsprungBranelia6 = true,
                        Standardleistung = StandardLeistung.Nachtfahrt,
                        Geloescht = false,
                        LeistungName = "Nachtfahrt",
                        LeistungNr = 5,
                        LeistungNameKurz = "NF",
                        MwStID = fs.MwSt.SingleOrDefault(m => m.MwStSatz == 19).MwStID,
                        KlassenBezogen = true,
                        Ist_Anhaengerabhaengig = true,
                        FahrzeugAbhaengig = true,
                        SchuelerAbhaengig = true,
                        LehrerAbhaengig = true,
                        ZeitAbhaengig = true
                    });
                    // Identical flag set to Nachtfahrt, distinguished only by its enum value,
                    // name, number 6 and short name.
                    l.Add(new Leistung()
                    {
                        Ist_Standardleistung = true,
                        UrsprungBranelia6 = true,
                        Standardleistung = StandardLeistung.Ueberlandfahrt,
                        Geloescht = false,
                        LeistungName = "Überlandfahrt",
                        LeistungNr = 6,
                        LeistungNameKurz = "ÜL",
                        MwStID = fs.MwSt.SingleOrDefault(m => m.MwStSatz == 19).MwStID,
                        KlassenBezogen = true,
                        Ist_Anhaengerabhaengig = true,
                        FahrzeugAbhaengig = true,
                        SchuelerAbhaengig = true,
                        LehrerAbhaengig = true,
                        ZeitAbhaengig = true
                    });
                    // Identical flag set to Nachtfahrt and Überlandfahrt, with number 7.
                    l.Add(new Leistung()
                    {
                        Ist_Standardleistung = true,
                        UrsprungBranelia6 = true,
                        Standardleistung = StandardLeistung.Autobahnfahrt,
                        Geloescht = false,
                        LeistungName = "Autobahnfahrt",
                        LeistungNr = 7,
                        LeistungNameKurz = "AB",
                        MwStID = fs.MwSt.SingleOrDefault(m => m.MwStSatz == 19).MwStID,
                        KlassenBezogen = true,
                        Ist_Anhaengerabhaengig = true,
                        FahrzeugAbhaengig = true,
                        SchuelerAbhaengig = true,
                        LehrerAbhaengig = true,
                        ZeitAbhaengig = true
                    });
                    // Practical exam: the Grundfahrübung flag set plus Praxispruefung true. It is
                    // the only entry here that sets that flag.
                    l.Add(new Leistung()
                    {
                        Ist_Standardleistung = true,
                        UrsprungBranelia6 = true,
                        Standardleistung = StandardLeistung.Praktische_Pruefung,
                        Geloescht = false,
                        LeistungName = "Praktische Prüfung",
                        LeistungNr = 8,
                        LeistungNameKurz = "PP",
                        MwStID = fs.MwSt.SingleOrDefault(m => m.MwStSatz == 19).MwStID,
                        KlassenBezogen = true,
                        Ist_Anhaengerabhaengig = true,
                        FahrzeugAbhaengig = true,
                        SchuelerAbhaengig = true,
                        LehrerAbhaengig = true,
                        ZeitAbhaengig = true,
                        Praxispruefung = true
                    });
                    // Theory exam: depends only on class and student. Trailer, vehicle, teacher
                    // and time dependence are explicitly false, and Theoriepruefung is true. It is
                    // the only entry here that sets Theoriepruefung.
                    l.Add(new Leistung()
                    {
                        Ist_Standardleistung = true,
                        UrsprungBranelia6 = true,
                        Standardleistung = StandardLeistung.Theoretische_Pruefung,
                        Geloescht = false,
                        LeistungName = "Theoretische Prüfung",
                        LeistungNr = 9,
                        LeistungNameKurz = "TP",
                        MwStID = fs.MwSt.SingleOrDefault(m => m.MwStSatz == 19).MwStID,
                        KlassenBezogen = true,
                        Ist_Anhaengerabhaengig = false,
                        FahrzeugAbhaengig = false,
                        SchuelerAbhaengig = true,
                        LehrerAbhaengig = false,
                        ZeitAbhaengig = false,
                        Theoriepruefung = true
                    });
                    // Lehrmaterial has the same minimal flag set as Grundbetrag: class-bound,
                    // double-class-bound and student-dependent only, with no vehicle, teacher or
                    // time dependence.
                    l.Add(new Leistung()
                    {
                        Ist_Standardleistung = true,
                        UrsprungBranelia6 = true,
                        Standardleistung = StandardLeistung.Lehrmaterial,
                        Geloescht = false,
                        LeistungName = "Lehrmaterial",
                        LeistungNr = 10,
                        LeistungNameKurz = "LM",
                        MwStID = fs.MwSt.SingleOrDefault(m => m.MwStSatz == 19).MwStID,
                        KlassenBezogen = true,
                        DoppelklassenBezogen = true,
                        SchuelerAbhaengig = true
                    });
                    // Uses the same three flags as Grundbetrag and Lehrmaterial.
                    l.Add(new Leistung()
                    {
                        Ist_Standardleistung = true,
                        UrsprungBranelia6 = true,
                        Standardleistung = StandardLeistung.FESKursgebuehr,
                        Geloescht = false,
                        LeistungName = "FES-Kursgebühr",
                        LeistungNr = 11,
                        LeistungNameKurz = "FESK",
                        MwStID = fs.MwSt.SingleOrDefault(m => m.MwStSatz == 19).MwStID,
                        KlassenBezogen = true,
                        DoppelklassenBezogen = true,
                        SchuelerAbhaengig = true
                    });
                    // Same flags as the FES course fee entry above, with number 12 and short name
                    // FESS.
                    l.Add(new Leistung()
                    {
                        Ist_Standardleistung = true,
                        UrsprungBranelia6 = true,
                        Standardleistung = StandardLeistung.FESSitzung,
                        Geloescht = false,
                        LeistungName = "FES-Sitzung",
                        LeistungNr = 12,
                        LeistungNameKurz = "FESS",
                        MwStID = fs.MwSt.SingleOrDefault(m => m.MwStSatz == 19).MwStID,
                        KlassenBezogen = true,
                        DoppelklassenBezogen = true,
                        SchuelerAbhaengig = true
                    });
                    // BusGrundausbildung carries the full flag set, like the two Übungsstunde
                    // entries, including DoppelklassenBezogen.
                    l.Add(new Leistung()
                    {
                        Ist_Standardleistung = true,
                        UrsprungBranelia6 = true,
                        Standardleistung = StandardLeistung.BusGrundausbildung,
                        Geloescht = false,
                        LeistungName = "BusGrundausbildung",
                        LeistungNr = 13,
                        LeistungNameKurz = "BusG",
                        MwStID = fs.MwSt.SingleOrDefault(m => m.MwStSatz == 19).MwStID,
                        KlassenBezogen = true,
                        DoppelklassenBezogen = true,
                        Ist_Anhaengerabhaengig = true,
                        FahrzeugAbhaengig = true,
                        SchuelerAbhaengig = true,
                        LehrerAbhaengig = true,
                        ZeitAbhaengig = true
                    });
                    // Theory lessons depend on teacher and time but explicitly not on the student.
                    // This is the only entry here with SchuelerAbhaengig false, and trailer and
                    // vehicle dependence are false as well.
                    l.Add(new Leistung()
                    {
                        Ist_Standardleistung = true,
                        UrsprungBranelia6 = true,
                        Standardleistung = StandardLeistung.Theoretischer_Unterricht,
                        Geloescht = false,
                        LeistungName = "Theoretischer Unterricht",
                        LeistungNr = 14,
                        LeistungNameKurz = "ThUn",
                        MwStID = fs.MwSt.SingleOrDefault(m => m.MwStSatz == 19).MwStID,
                        KlassenBezogen = true,
                        DoppelklassenBezogen = true,
                        Ist_Anhaengerabhaengig = false,
                        FahrzeugAbhaengig = false,
                        SchuelerAbhaengig = false,
                        LehrerAbhaengig = true,
                        ZeitAbhaengig = true
                    });
                    // Fahrprobe ASF depends on student, teacher and time but explicitly not on
                    // trailer or vehicle. It is both class-bound and double-class-bound.
                    l.Add(new Leistung()
                    {
                        Ist_Standardleistung = true,
                        UrsprungBranelia6 = true,
                        Standardleistung = StandardLeistung.Fahrprobe_ASF,
                        Geloescht = false,
                        LeistungName = "Fahrprobe ASF",
                        LeistungNr = 15,
                        LeistungNameKurz = "FP",
                        MwStID = fs.MwSt.SingleOrDefault(m => m.MwStSatz == 19).MwStID,
                        KlassenBezogen = true,
                        DoppelklassenBezogen = true,
                        Ist_Anhaengerabhaengig = false,
                        FahrzeugAbhaengig = false,
                        SchuelerAbhaengig = true,
                        LehrerAbhaengig = true,
                        ZeitAbhaengig = true
                    });
                    // Returned inside the using block, so disposal happens after the list is
                    // handed over; all fifteen entries are already populated.
                    return l;
                }
            }
        }

        /// <summary>
        /// Returns a single price list, numbered 1 and not marked as unfinished. It uses no context
        /// and so cannot fail on database state.
        /// </summary>
        public IEnumerable<Preisliste> Preislisten
        {
            // A new list and Preisliste are created on every read, so two reads never share an
            // instance.
            get
            {
                // Only one entry is produced, with PreislisteNr 1; adding more would need distinct
                // numbers to keep them apart.
                return new List<Preisliste>()
                {
                    new Preisliste()
                    {
                        // DateTime.Now is local time taken at the moment of each read. GueltigAb
                        // therefore differs between calls: two reads a second apart give two
                        // validity starts a second apart.
                        GueltigAb = DateTime.Now,
                        PreislisteName = "Test-Preisliste",
                        PreislisteNr = 1,
                        Unfertig = false
                    }
                };
            }
        }
        #endregion
    }
}
