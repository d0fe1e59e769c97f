using lorleRix.DatenVertrag;
using System.Data;
using System.Data.Entity;

namespace lorleRix.Import.Daten
{
    public class Leistung : BaseImport
    {
        public Leistung(ImportIDZuordnungen idz, string cStr) : base(idz,cStr) {}

        public override System.Data.DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TLeistung;");
        }

        public override void ImportDataRow(DataRow r, DataAccess.FSDaten.FahrschulContext fc)
        {
            var l = new DatenVertrag.Leistung();
            l.LeistungNr = (int)N(r["LeistungsNr"]);
            l.LeistungName = (string)N(r["LeistungsName"]);
            l.KlassenBezogen = (bool)N(r["Klassenbezogen"]);
            l.DoppelklassenBezogen = (bool)N(r["Doppelklassenbezogen"]);
            l.ZeitAbhaengig = (bool)N(r["Zeitabhängig"]);
            l.Ist_Standardleistung = (bool)N(r["Standardleistung"]);
            l.Gesetzlich = (bool)N(r["Gesetzlich"]);
            l.FahrzeugAbhaengig = (bool)N(r["Fahrzeugabhängig"]);
            l.SchuelerAbhaengig = (bool)N(r["Schülerabhängig"]);
            l.LehrerAbhaengig = (bool)N(r["Lehrerabhängig"]);
            l.GesonderteAbrechnung = (bool)N(r["gesonderte Abrechnung"]);

            // StandardleistungName is matched exactly and case-sensitively against the lowercase
            // names below. Any spelling not listed, e.g. "Grundbetrag" with a capital G, falls to
            // the default branch as KeineStandardleistung.
            string slname = (string)N(r["StandardleistungName"]);
            if (slname != null)
            {
                switch (slname)
                {
                    case "grundbetrag":
                        l.Standardleistung = StandardLeistung.GRUNDGEBUEHR;
                        break;
                    case "lehrmaterial":
                        l.Standardleistung = StandardLeistung.LEHRMATERIAL;
                        break;
                    case "grundfahr":
                        l.Standardleistung = StandardLeistung.GRUNDFAHRT;
                        break;
                    case "nachtfahrt":
                        l.Standardleistung = StandardLeistung.NACHTFAHRT;
                        break;
                    case "autobahnfahrt":
                        l.Standardleistung = StandardLeistung.AUTOBAHNFAHRT;
                        break;
                    case "überlandfahrt":
                        l.Standardleistung = StandardLeistung.UEBERLANDFAHRT;
                        break;
                    case "tüv_praktisch":
                        l.Standardleistung = StandardLeistung.TaxichefPraktisch;
                        break;
                    case "tüv_theoretisch":
                        l.Standardleistung = StandardLeistung.TaxichefTheorie;
                        break;
                    // Exam-type names set one exam flag. Prüfungsfahrt, the Teilprüfung variants,
                    // Sicherheitsübung and the repeat driving test set Praxispruefung, and the
                    // theory exams set Theoriepruefung. The Prüfung fallback after the switch only
                    // acts when neither flag is set. So a "prüfungsfahrt" row with Prüfung set
                    // stays practical only, while a "grundbetrag" row with Prüfung set becomes a
                    // theory exam.
                    case "prüfungsfahrt":
                        l.Standardleistung = StandardLeistung.Pruefungsgebuehr;
                        l.Praxispruefung = true;
                        break;
                    case "theorieprüfung":
                        l.Standardleistung = StandardLeistung.Theoriepruefungsgebuehr;
                        l.Theoriepruefung = true;
                        break;
                    case "fahrprobe":
                        l.Standardleistung = StandardLeistung.Fahrprobe;
                        break;
                    case "fahrt_ago":
                        l.Standardleistung = StandardLeistung.ToleranzfahrtAGO;
                        break;
                    case "fahrt_igo":
                        l.Standardleistung = StandardLeistung.ToleranzfahrtIGO;
                        break;
                    case "sicherheitsübung":
                        l.Standardleistung = StandardLeistung.Praxislehrgang;
                        l.Praxispruefung = true;
                        break;
                    case "sonstigetaetigkeiten":
                        l.Standardleistung = StandardLeistung.SonstigeTaetigkeiten;
                        break;
                    case "mahngebühr":
                        l.Standardleistung = StandardLeistung.Mahngebuehr;
                        break;
                    case "teilprüfung_ak":
                        l.Standardleistung = StandardLeistung.Teilpruefung_AK;
                        l.Praxispruefung = true;
                        break;
                    case "teilprüfung_f":
                        l.Standardleistung = StandardLeistung.Teilpruefung_F;
                        l.Praxispruefung = true;
                        break;
                    case "teilprüfung_vt":
                        l.Standardleistung = StandardLeistung.Teilpruefung_VT;
                        l.Praxispruefung = true;
                        break;
                    case "wdh_prüfungsfahrt":
                        l.Standardleistung = StandardLeistung.Pruefungsgebuehr_Wdh;
                        l.Praxispruefung = true;
                        break;
                    case "wdh_theorieprüfung":
                        l.Standardleistung = StandardLeistung.Theoriepruefungsgebuehr_Wdh;
                        l.Theoriepruefung = true;
                        break;
                    case "t_unterricht":
                        l.Standardleistung = StandardLeistung.Theorieunterricht;
                        break;
                    case "unterweisung":
                        l.Standardleistung = StandardLeistung.Unterweisung;
                        break;
                    case "grundbetragweiter":
                        l.Standardleistung = StandardLeistung.Grundbetrag_WeiterePruefung;
                        break;
                    case "asf_kursgebühr":
                        l.Standardleistung = StandardLeistung.ASF_Kursgebuehr;
                        break;
                    case "asp_kursgebühr":
                        l.Standardleistung = StandardLeistung.ASP_Kursgebuehr;
                        break;
                    case "fsf_kursgebühr":
                        l.Standardleistung = StandardLeistung.FSF_Kursgebuehr;
                        break;
                    case "asf_sitzung":
                        l.Standardleistung = StandardLeistung.ASF_Sitzung;
                        break;
                    case "asp_sitzung":
                        l.Standardleistung = StandardLeistung.ASP_Sitzung;
                        break;
                    case "fsf_sitzung":
                        l.Standardleistung = StandardLeistung.FSF_Sitzung;
                        break;
                    case "teilprüfung":
                        l.Standardleistung = StandardLeistung.Teilpruefung;
                        l.Praxispruefung = true;
                        break;
                    default:
                        l.Standardleistung = StandardLeistung.KeineStandardleistung;
                        break;
                }
            }
            else
            {
                // A null name ends the same way as an unmatched one, so every row leaves with some
                // StandardLeistung value.
                l.Standardleistung = StandardLeistung.KeineStandardleistung;
            }

			//Ist nur "Prüfung" gesetzt, Theorieprüfung annehmen, wenn nicht schon eine Prüfungsart angegeben ist.
            if ((bool)N(r["Prüfung"]) && l.Theoriepruefung == false && l.Praxispruefung == false)
                l.Theoriepruefung = true;

            l.Geloescht = (bool)N(r["gelöscht"]);
            l.LeistungNameKurz = (string)N(r["LeistungNameKurz"]);
            // MwStID and ErloesKontoID are resolved through idz.Mwst and idz.Konto, so the source
            // keys must already have been registered there by the imports that fill them.
            l.MwStID = I(r["MwStKey"],this.idz.Mwst);
            l.Ist_Anhaengerabhaengig = (bool)N(r["ist_anhängerabhängig"]);
            l.ErloesKontoID = I(r["KontoKey"], this.idz.Konto);
            l.LeistungFarbe = (int?)(N(r["LeistungFarbe"]));

            // The row is saved on its own here because the generated LeistungID is needed on the
            // next line. Without SaveChanges first, no store-generated key would have been
            // assigned yet.
            fc.Entry(l).State = EntityState.Added;
            fc.SaveChanges();

            // LeistungsKey is cast without N, so the source key must be non-null. Registering the
            // pair lets later imports translate old LeistungKey values into the new IDs.
            this.idz.Leistung.Add((int)r["LeistungsKey"], l.LeistungID);
        }
    }
}
