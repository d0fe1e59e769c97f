/*
 * Receives and answers the requests of a mobile data-entry client. Most actions only render a view
 * of the same name. StoreData takes batches of Leistungen, Termine, Fahrtenbücher, Unterrichte,
 * Anwesenheiten and Diagrammkarten and saves each through the Logik classes. It returns, for every
 * input slot, a ResponseMessage holding the reloaded object or the error text. Leistungen are
 * handled first and take over the Termin and Fahrtenbuch entries they reference, so the later
 * passes skip those entries. Other actions confirm stored IDs, deliver the full sync data set,
 * write client log lines, serve an offline cache manifest, and refresh Meldungen from an update
 * server at most hourly per session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Optimization;
using System.Xml;
using lorleRix.DatenVertrag;
using lorleRix.Logik;
using lorleRix.Logik.Leistungserfassung;
using lorleRix.Logik.Meldungen;
using lorleRix.MVC.Filters;
using System.IO;
using System.Net;
using System.Web.Script.Serialization;

namespace lorleRix.MVC.Controllers
{
    /// <summary>
    /// Controller for the mobile data-entry area. Every public action carries BerechtigungFilter
    /// with Modul "MDE".
    /// </summary>
    public class MDEController : Controller
    {
        /// <summary>
        /// Input arrays copied from the current StoreData call. The Verarbeite* methods set entries
        /// to null once they take them, so a later pass can tell which entries were already handled
        /// by another pass.
        /// </summary>
        private LeistungListe[] leistungInput;
        private Terminplaner[] terminInput;
        private Fahrtenbuch[] fahrtenbuchInput;
        private Unterricht[] unterrichtInput;
        private Anwesenheit[] anwesenheitInput;
        private Diagrammkarte[] diagrammkarteInput;
        /// <summary>
        /// Output arrays parallel to the input arrays: slot i answers input slot i. Slots that no
        /// pass writes stay null in the JSON result.
        /// </summary>
        private ResponseMessage[] leistungOutput; 
        private ResponseMessage[] terminOutput;
        private ResponseMessage[] fahrtenbuchOutput;
        private ResponseMessage[] unterrichtOutput;
        private ResponseMessage[] anwesenheitOutput;
        private ResponseMessage[] diagrammkarteOutput;

        /// <summary>
        /// Runs for every action, so each view gets the same two breadcrumb names and link targets
        /// on the ViewBag through BCHelper.
        /// </summary>
        public MDEController()
        {
            BCHelper.SetBcNames(ViewBag, "Hauptmenü", "Mobile Datenerfassung");
            BCHelper.SetBcLinks(ViewBag, "Hauptmenü", "MDE");
        }

        /// <summary>
        /// Entry page. It first fetches Meldungen from the update server, then renders the view.
        /// </summary>
        [BerechtigungFilter(Modul = "MDE")]
        // GET: MDE
        public ActionResult Index()
        {
            Meldungpruefen();
            return View();
        }

        /// <summary>
        /// Renders the EditLeistung view. The view-only actions below follow the same pattern, each
        /// returning the view named like the action.
        /// </summary>
        [BerechtigungFilter(Modul = "MDE")]
        public ActionResult EditLeistung()
        {
            return View();
        }

        [BerechtigungFilter(Modul = "MDE")]
        public ActionResult EditUnterschrift()
        {
            return View();
        }

        [BerechtigungFilter(Modul = "MDE")]
        public ActionResult Einstellungen()
        {
            return View();
        }

        [BerechtigungFilter(Modul = "MDE")]
        public ActionResult SchuelerInfo()
        {
            return View();
        }

        [BerechtigungFilter(Modul = "MDE")]
        public ActionResult FahrstundenInfo()
        {
            return View();
        }

        [BerechtigungFilter(Modul = "MDE")]
        public ActionResult FahrstundenInfoDetails()
        {
            return View();
        }

        [BerechtigungFilter(Modul = "MDE")]
        public ActionResult TheoriestundenInfo()
        {
            return View();
        }

        [BerechtigungFilter(Modul = "MDE")]
        public ActionResult TheoriestundenInfoDetails()
        {
            return View();
        }

        [BerechtigungFilter(Modul = "MDE")]
        public ActionResult PruefungenInfo()
        {
            return View();
        }

        [BerechtigungFilter(Modul = "MDE")]
        public ActionResult Fahrtenbuch()
        {
            return View();
        }

        [BerechtigungFilter(Modul = "MDE")]
        public ActionResult EditFahrtenbuch()
        {
            return View();
        }

        [BerechtigungFilter(Modul = "MDE")]
        public ActionResult EditTermin()
        {
            return View();
        }

        [BerechtigungFilter(Modul = "MDE")]
        public ActionResult EditUnterricht()
        {
            return View();
        }

        [BerechtigungFilter(Modul = "MDE")]
        public ActionResult Anwesenheitsliste()
        {
            return View();
        }

        [BerechtigungFilter(Modul = "MDE")]
        public ActionResult EditUnterschriftTheorie()
        {
            return View();
        }

        [BerechtigungFilter(Modul = "MDE")]
        public ActionResult Diagrammkarten()
        {
            return View();
        }

        /// <summary>
        /// Null arrays become empty arrays, so every pass can loop without null checks and a
        /// missing category returns an empty result array. The order of the passes matters.
        /// Leistungen must run before Termine and Fahrten, because they take linked entries out of
        /// terminInput and fahrtenbuchInput. Unterrichte take their Anwesenheiten out of
        /// anwesenheitInput. No pass of its own handles Anwesenheiten.
        /// </summary>
        [BerechtigungFilter(Modul = "MDE")]
        public JsonResult StoreData(LeistungListe[] leistungen, Terminplaner[] termine, Fahrtenbuch[] fahrtenbuecher, Unterricht[] unterrichte, Anwesenheit[] anwesenheiten, Diagrammkarte[] diagrammkarten)
        {
            leistungInput = leistungen ?? new LeistungListe[0];
            terminInput = termine ?? new Terminplaner[0];
            fahrtenbuchInput = fahrtenbuecher ?? new Fahrtenbuch[0];
            unterrichtInput = unterrichte ?? new Unterricht[0];
            anwesenheitInput = anwesenheiten ?? new Anwesenheit[0];
            diagrammkarteInput = diagrammkarten ?? new Diagrammkarte[0];
            leistungOutput = new ResponseMessage[leistungInput.Length];
            terminOutput = new ResponseMessage[terminInput.Length];
            fahrtenbuchOutput = new ResponseMessage[fahrtenbuchInput.Length];
            unterrichtOutput = new ResponseMessage[unterrichtInput.Length];
            anwesenheitOutput = new ResponseMessage[anwesenheitInput.Length];
            diagrammkarteOutput = new ResponseMessage[diagrammkarteInput.Length];
            VerarbeiteLeistungen();
            VerarbeiteTermine();
            VerarbeiteFahrten();
            VerarbeiteUnterrichte();
            VerarbeiteDiagrammkarten();
            return Json(new
                            {
                                Leistungen = leistungOutput,
                                Termine = terminOutput,
                                Fahrtenbuecher = fahrtenbuchOutput,
                                Unterrichte = unterrichtOutput,
                                Anwesenheiten = anwesenheitOutput,
                                Diagrammkarten = diagrammkarteOutput
                            });
        }
        
        /// <summary>
        /// Saves each Leistung together with the Termin and Fahrtenbuch it references. Example: a
        /// Leistung with TerminID -3 and a Termin with TerminID -3 at terminInput[1]. The Termin is
        /// attached to the Leistung, and both IDs are set to 0. The Termin is marked Dirty and
        /// saved along with the Leistung. terminOutput[1] receives the result, and
        /// VerarbeiteTermine then skips slot 1.
        /// </summary>
        private void VerarbeiteLeistungen()
        {
            var leistungsLogik = new Leistungserfassung(User.Identity.Name);
            var mde = new MobileDatenerfassung(User.Identity.Name);
            for (int i = 0; i < leistungInput.Length; i++)
            {
                LeistungListe l = leistungInput[i];
                leistungInput[i] = null;
                // Index -1 means no linked entry was found. The output code below uses this index
                // to decide whether to write into terminOutput or fahrtenbuchOutput.
                int terminIndex = -1;
                int fahrtIndex = -1;
                try
                {
                    if (l.TerminID != null)
                    {
                        // Only the first still-unclaimed Termin with an equal TerminID is taken.
                        // The null check skips entries already claimed by an earlier Leistung.
                        terminIndex = Array.FindIndex(terminInput, x => x != null && x.TerminID == l.TerminID);
                        if (terminIndex != -1)
                        {
                            l.Termin = terminInput[terminIndex];
                            terminInput[terminIndex] = null;
                            // A TerminID of zero or below is treated as not yet stored. Resetting
                            // it to 0 on both the Leistung and the Termin keeps the two consistent
                            // for the create path.
                            if (l.TerminID <= 0)
                            {
                                l.TerminID = 0;
                                l.Termin.TerminID = 0;
                                l.Termin.Dirty = true; // marks a new termin in the database
                            }
                        }
                    }
                    if (l.FahrtenbuchID != null)
                    {
                        fahrtIndex = Array.FindIndex(fahrtenbuchInput, x => x != null && x.FahrtenbuchID == l.FahrtenbuchID);
                        if (fahrtIndex != -1)
                        {
                            l.Fahrtenbuch = fahrtenbuchInput[fahrtIndex];
                            fahrtenbuchInput[fahrtIndex] = null;
                            if (l.FahrtenbuchID <= 0)
                            {
                                l.FahrtenbuchID = 0;
                                l.Fahrtenbuch.FahrtenbuchID = 0;
                                l.Fahrtenbuch.Dirty = true; // marks a new fahrtenbuch in the database
                            }
                        }
                    }
                    // An ID of zero or below selects anlegen, with the ID reset to 0 and the
                    // Leistung marked Dirty. Any positive ID selects aendern.
                    if (l.LeistungListeID <= 0)
                    {
                        l.LeistungListeID = 0;
                        l.Dirty = true;
                        try
                        {
                            leistungsLogik.anlegen(l);
                        }
                        catch (Exception e)
                        {
                            // An exception whose message starts with the maximum-working-time text
                            // only becomes a TempData warning. The Leistung then counts as a
                            // success. Any other exception is rethrown to the outer catch, which
                            // marks it failed.
                            if (e.Message.IndexOf("Die zulässige maximale Arbeitszeit") == 0)
                            {
                                TempData["Warning"] = e.Message;
                            }
                            else
                            {
                                throw e;
                            }
                            
                        }
                    }
                    else
                    {
                        try
                        {
                            leistungsLogik.aendern(l);
                        }
                        catch (Exception e)
                        {
                            if (e.Message.IndexOf("Die zulässige maximale Arbeitszeit") == 0)
                            {
                                TempData["Warning"] = e.Message;
                            }
                            else
                            {
                                throw e;
                            }
                        }
                    }
                    // Each returned object is reloaded through MobileDatenerfassung. A Leistung,
                    // Termin or Fahrtenbuch flagged Geloescht keeps null here, so its response
                    // carries a null NewObject.
                    object leistung = null;
                    object termin = null;
                    object fahrt = null;
                    if (!l.Geloescht)
                    {
                        leistung = mde.GetLeistungListe(l);
                    }
                    // Because terminIndex is not -1, l.Termin was set above, so reading Geloescht
                    // on it is valid. The same holds for l.Fahrtenbuch below.
                    if (terminIndex != -1 && !l.Termin.Geloescht)
                    {
                        termin = mde.GetTerminplaner(l.Termin);
                    }
                    if (fahrtIndex != -1 && !l.Fahrtenbuch.Geloescht)
                    {
                        fahrt = mde.GetFahrtenbuch(l.Fahrtenbuch);
                    }
                    // The linked Termin and Fahrtenbuch slots get the same success state as the
                    // Leistung, because they were saved in the same call.
                    leistungOutput[i] = new ResponseMessage { Success = true, Message = "Erfolg!", NewObject = leistung };
                    if (terminIndex != -1)
                    {
                        terminOutput[terminIndex] = new ResponseMessage { Success = true, Message = "Erfolg!", NewObject = termin };
                    }
                    if (fahrtIndex != -1)
                    {
                        fahrtenbuchOutput[fahrtIndex] = new ResponseMessage { Success = true, Message = "Erfolg!", NewObject = fahrt };
                    }

                    // The debug log sits in its own try block with an empty catch, so a failure
                    // while serializing or logging cannot turn a saved Leistung into a reported
                    // failure.
                    try
                    {
                        string logMessage = "";
                        var jss = new JavaScriptSerializer();
                        logMessage += "Leistung ERFOLGREICH verarbeitet " + l.LeistungListeID;
                        logMessage += "\r\nNeue Leistung: " + jss.Serialize(leistung);
                        Logger.For(User.Identity.Name).Debug(logMessage);
                    }
                    catch (Exception)
                    {

                    }
                
                }
                catch (Exception e)
                {
                    // The error log writes the submitted Leistung and the stored version from
                    // detail(l.LeistungListeID). Any exception while building this log is
                    // swallowed, so the failure response below is still written.
                    try
                    {
                        string logMessage = "";
                        var jss = new JavaScriptSerializer();
                        logMessage += "FEHLER beim Verarbeiten einer Leistung " + l.LeistungListeID;
                        logMessage += "\r\nNeue Leistung: " + jss.Serialize(l);
                        logMessage += "\r\nAlte Leistung: " + jss.Serialize(leistungsLogik.detail(l.LeistungListeID));
                        Logger.For(User.Identity.Name).Error(logMessage, e);
                    }
                    catch (Exception)
                    {

                    }
                    // A failed Leistung also marks its linked Termin and Fahrtenbuch slots as
                    // failed, with the same message. Those entries were already removed from the
                    // input arrays, so no later pass retries them.
                    leistungOutput[i] = new ResponseMessage { Success = false, Message = e.Message }; ;
                    if (terminIndex != -1)
                    {
                        terminOutput[terminIndex] = new ResponseMessage { Success = false, Message = e.Message };
                    }
                    if (fahrtIndex != -1)
                    {
                        fahrtenbuchOutput[fahrtIndex] = new ResponseMessage { Success = false, Message = e.Message };
                    }
                }
            }
        }
        /// <summary>
        /// Saves the Fahrtenbücher no Leistung claimed. Null slots were taken in
        /// VerarbeiteLeistungen, and their output was written there. IDs of zero or below are
        /// created, and positive IDs are changed. Any exception marks only that slot as failed.
        /// </summary>
        private void VerarbeiteFahrten()
        {
            var fahrtenLogik = new lorleRix.Logik.Fahrtenbuch.Fahrtenbuch(User.Identity.Name);
            var mde = new MobileDatenerfassung(User.Identity.Name);
            for (int i = 0; i < fahrtenbuchInput.Length; i++)
            {
                if (fahrtenbuchInput[i] == null)
                {
                    continue;
                }
                try
                {
                    var f = fahrtenbuchInput[i];
                    fahrtenbuchInput[i] = null;
                    if (f.FahrtenbuchID <= 0)
                    {
                        f.FahrtenbuchID = 0;
                        f.Dirty = true;
                        fahrtenLogik.fahrtenbuchAnlegen(f);
                    }
                    else
                    {
                        fahrtenLogik.fahrtenbuchAendern(f);
                    }
                    fahrtenbuchOutput[i] = new ResponseMessage { Success = true, Message = "Erfolg", NewObject = mde.GetFahrtenbuch(f) };
                }
                catch (Exception e)
                {
                    fahrtenbuchOutput[i] = new ResponseMessage { Success = false, Message = e.Message };
                }
            }
        }
        /// <summary>
        /// Saves the Termine no Leistung claimed, with the same rule: IDs of zero or below are
        /// created, and positive IDs are changed. As in VerarbeiteLeistungen, a
        /// maximum-working-time exception becomes a TempData warning and the Termin is reported as
        /// a success.
        /// </summary>
        private void VerarbeiteTermine()
        {
            var terminLogik = new lorleRix.Logik.Terminplaner.Terminplaner(User.Identity.Name);
            var mde = new MobileDatenerfassung(User.Identity.Name);
            for (int i = 0; i < terminInput.Length; i++)
            {
                if (terminInput[i] == null)
                {
                    continue;
                }
                try
                {
                    var t = terminInput[i];
                    terminInput[i] = null;
                    if (t.TerminID <= 0)
                    {
                        t.TerminID = 0;
                        t.Dirty = true;
                        try
                        {
                            terminLogik.terminAnlegen(t);
                        }
                        catch (Exception e)
                        {
                            if (e.Message.IndexOf("Die zulässige maximale Arbeitszeit") == 0)
                            {
                                TempData["Warning"] =  e.Message;
                            }
                            else
                            {
                                // Every other exception is rethrown to the outer catch, which
                                // marks this slot as failed.
                                throw e;
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            terminLogik.terminAendern(t);
                        }
                        catch (Exception e)
                        {
                            if (e.Message.IndexOf("Die zulässige maximale Arbeitszeit") == 0)
                            {
                                TempData["Warning"] = e.Message;
                            }
                            else
                            {
                                throw e;
                            }
                        }
                    }
                    // The response object is reloaded through mde.GetTerminplaner after the save,
                    // so it reflects what the Logik layer stored, including a newly assigned ID.
                    terminOutput[i] = new ResponseMessage { Success = true, Message = "Erfolg", NewObject = mde.GetTerminplaner(t) };
                }
                catch (Exception e)
                {
                    terminOutput[i] = new ResponseMessage { Success = false, Message = e.Message };
                }
            }
        }        
        /// <summary>
        /// Saves each Unterricht together with the Anwesenheiten that carry its UnterrichtID.
        /// Matching happens before any ID is reset, so an Unterricht with ID -2 collects the
        /// Anwesenheiten with UnterrichtID -2, and both are then stored as new. Anwesenheiten whose
        /// UnterrichtID matches no Unterricht in this batch are never taken, so their output slots
        /// stay null.
        /// </summary>
        private void VerarbeiteUnterrichte()
        {
            var unterrichtLogik = new lorleRix.Logik.TheoretischerUnterricht.TheoretischerUnterricht(User.Identity.Name);
            var mde = new MobileDatenerfassung(User.Identity.Name);
            for (int i = 0; i < unterrichtInput.Length; i++)
            {
                if (unterrichtInput[i] == null)
                {
                    continue;
                }
                Unterricht ut = unterrichtInput[i];
                unterrichtInput[i] = null;
                try
                {
                    // The parallel list of original indices lets each Anwesenheit result be
                    // written back to the slot it came from in anwesenheitInput.
                    List<lorleRix.DatenVertrag.Anwesenheit> tempAnwList = new List<lorleRix.DatenVertrag.Anwesenheit>();
                    List<int> tempAnwListIndices = new List<int>();
                    for (int y = 0; y < anwesenheitInput.Length; y++)
                    {
                        if (anwesenheitInput[y] != null && anwesenheitInput[y].UnterrichtID == ut.UnterrichtID)
                        {
                            var anw = anwesenheitInput[y];
                            anwesenheitInput[y] = null;
                            if (anw.AnwesenheitID <= 0)
                            {
                                anw.AnwesenheitID = 0;
                            }
                            if (anw.UnterrichtID <= 0)
                            {
                                anw.UnterrichtID = 0;
                            }
                            tempAnwList.Add(anw);
                            tempAnwListIndices.Add(y);
                        }
                    }
                    // ToList gives the Unterricht its own list, separate from tempAnwList. Any
                    // change Anlegen or Aendern makes to ut.Anwesenheitsliste therefore shows up
                    // in the check after the save.
                    ut.Anwesenheitsliste = tempAnwList.ToList();
                    if (ut.UnterrichtID <= 0)
                    {
                        ut.UnterrichtID = 0;
                        ut.Dirty = true;
                        try
                        {
                            unterrichtLogik.Anlegen(ut);
                        }
                        catch (Exception e)
                        {
                            if (e.Message.IndexOf("Die zulässige maximale Arbeitszeit") == 0)
                            {
                                TempData["Warning"] =  e.Message;
                            }
                            else
                            {
                                throw e;
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            unterrichtLogik.Aendern(ut);
                        }
                        catch (Exception e)
                        {
                            if (e.Message.IndexOf("Die zulässige maximale Arbeitszeit") == 0)
                            {
                                TempData["Warning"] =  e.Message;
                            }
                            else
                            {
                                throw e;
                            }
                        }
                    }
                    // An Anwesenheit no longer found in ut.Anwesenheitsliste after the save still
                    // gets Success but a null NewObject. Those still present are reloaded through
                    // mde.GetAnwesenheit. If the save throws, this loop does not run, and the
                    // matched Anwesenheit slots stay null.
                    for (int x = 0; x < tempAnwList.Count; x++)
                    {
                        lorleRix.DatenVertrag.Anwesenheit anw = tempAnwList[x];
                        if (!(ut.Anwesenheitsliste).Contains(anw))
                        {
                            anwesenheitOutput[tempAnwListIndices[x]] = new ResponseMessage { Success = true, Message = "Erfolg", NewObject = null };
                        }
                        else
                        {
                            anwesenheitOutput[tempAnwListIndices[x]] = new ResponseMessage { Success = true, Message = "Erfolg", NewObject = mde.GetAnwesenheit(anw) };
                        }
                    }
                    unterrichtOutput[i] = new ResponseMessage { Success = true, Message = "Erfolg", NewObject = mde.GetUnterricht(ut) };
                }
                catch (Exception e)
                {
                    unterrichtOutput[i] = new ResponseMessage { Success = false, Message = e.Message };
                }
            }
        }

        /// <summary>
        /// Diagrammkarten are not claimed by any other pass, so no slot is skipped. Create and
        /// update are not split here. An ID of zero or below is reset to 0, and UpdateDiagrammkarte
        /// is called in both cases. A null entry throws inside the try and is reported as a
        /// failure.
        /// </summary>
        private void VerarbeiteDiagrammkarten()
        {
            var mde = new MobileDatenerfassung(User.Identity.Name);
            for (int i = 0; i < diagrammkarteInput.Length; i++)
            {
                try
                {
                    var d = diagrammkarteInput[i];
                    if (d.DiagrammkarteID <= 0)
                    {
                        d.DiagrammkarteID = 0;
                    }
                    mde.UpdateDiagrammkarte(d);
                    diagrammkarteOutput[i] = new ResponseMessage { Success = true, Message = "Erfolg", NewObject = mde.GetDiagrammkarte(d) };
                }
                catch (Exception e)
                {
                    diagrammkarteOutput[i] = new ResponseMessage { Success = false, Message = e.Message };
                }
            }
        }

        /// <summary>
        /// Per-item answer to the client. NewObject is the object reloaded after saving, or null
        /// for deleted items and for failures. Message is "Erfolg" or the exception text.
        /// </summary>
        private class ResponseMessage
        {
            public bool Success { get; set; }
            public object NewObject { get; set; }
            public string Message { get; set; }
        }

        /// <summary>
        /// Null ID arrays become empty before each Confirm* call. The arrays those calls return are
        /// sent back unchanged. Any exception produces HTTP 400, with the exception message as
        /// status description and a JSON body of false.
        /// </summary>
        [BerechtigungFilter(Modul = "MDE")]
        public JsonResult ConfirmData(int[] leistungIDs, int[] terminIDs, int[] fahrtenbuchIDs, int[] unterrichtIDs)
        {
            try
            {
                MobileDatenerfassung mde = new MobileDatenerfassung(User.Identity.Name);
                if (leistungIDs == null)
                {
                    leistungIDs = new int[0];
                }
                if (terminIDs == null)
                {
                    terminIDs = new int[0];
                }
                if (fahrtenbuchIDs == null)
                {
                    fahrtenbuchIDs = new int[0];
                }
                if (unterrichtIDs == null)
                {
                    unterrichtIDs = new int[0];
                }
                leistungIDs = mde.ConfirmLeistungen(leistungIDs);
                terminIDs = mde.ConfirmTermine(terminIDs);
                fahrtenbuchIDs = mde.ConfirmFahrtenbuecher(fahrtenbuchIDs);
                unterrichtIDs = mde.ConfirmUnterrichte(unterrichtIDs);
                return Json(new
                {
                    LeistungIDs = leistungIDs,
                    TerminIDs = terminIDs,
                    FahrtenbuchIDs = fahrtenbuchIDs,
                    UnterrichtIDs = unterrichtIDs,
                });
            }
            catch (Exception e)
            {
                this.Response.StatusCode = 400;
                this.Response.StatusDescription = e.Message;
                return Json(false);
            }
        }

        /// <summary>
        /// Builds the complete sync payload. The master data lists are always loaded. The five
        /// fahrlehrer-dependent lists are loaded only when fahrlehrerID is given, otherwise they
        /// serialize as null. GetSchueler also fills usedSchueler, which is then passed to
        /// GetLeistungListe, so GetSchueler must run first.
        /// </summary>
        [BerechtigungFilter(Modul = "MDE")]
        public ContentResult GetSyncData(int? fahrlehrerID)
        {
            var result = "";
            try
            {
                MobileDatenerfassung mde = new MobileDatenerfassung(User.Identity.Name);

                HashSet<int> usedSchueler;
                var schueler = mde.GetSchueler(out usedSchueler);
                var fahrlehrer = mde.GetFahrlehrer();
                var klasse = mde.GetKlasse();
                var fahrzeug = mde.GetFahrzeug();
                var leistung = mde.GetLeistung();
                var preisLeistung = mde.GetPreisLeistung();
                var pruefer = mde.GetPruefer();
                var thema = mde.GetThema();
                var filiale = mde.GetFiliale();
                var diagrammkarte = mde.GetDiagrammkarte();
            var uebungsthema = mde.GetUebungsthema();
                // fahrlehrerabhaengige Daten
    
                object leistungListe = null, fahrtenbuch = null, terminplaner = null, unterricht = null, anwesenheit = null;
    
                // Each fahrlehrer-dependent call receives the ID and the value 12. usedSchueler
                // comes from the GetSchueler call above.
                if (fahrlehrerID != null)
                {
                    leistungListe = mde.GetLeistungListe((int)fahrlehrerID, usedSchueler, 12);
                    fahrtenbuch = mde.GetFahrtenbuch((int)fahrlehrerID, 12);
                    terminplaner = mde.GetTerminplaner((int)fahrlehrerID, 12);
                    unterricht = mde.GetUnterricht((int)fahrlehrerID, 12);
                    anwesenheit = mde.GetAnwesenheit((int)fahrlehrerID, 12);
                }
                var data = new
                {
                    schueler,
                    klasse,
                    fahrlehrer,
                    fahrzeug,
                    leistung,
                    preisLeistung,
                    pruefer,
                    leistungListe,
                    fahrtenbuch,
                    terminplaner,
                    thema,
                    filiale,
                    unterricht,
                    anwesenheit,
                    diagrammkarte,
                    uebungsthema,
                };
                // JavaScriptSerializer is used directly instead of Json(), so MaxJsonLength can be
                // raised to 10,000,000 characters and large data sets do not fail serialization.
                // The logged count is the string length in characters.
                var jss = new JavaScriptSerializer();
                jss.MaxJsonLength = 10000000;
                result = jss.Serialize(data);
                int count = result.Length;
                Logger.For(User.Identity.Name).Info("Daten synchronisiert: " + count + " bytes");
                return new ContentResult { Content = result, ContentType = "application/json" };
            }
            catch(Exception e)
            {
                // On any failure the message is logged, and result is still returned with status
                // 200. Result is empty unless the failure happened after serialization, for
                // example in the Info log call.
                Logger.For(User.Identity.Name).Info("Fehler: " + e.Message + "; innerMessage: " + (e.InnerException != null ? e.InnerException.Message : ""));
                return new ContentResult { Content = result, ContentType = "application/json" };
            }
        }

        /// <summary>
        /// Writes client-supplied text unchanged to this user's log at Info level, and always
        /// answers true.
        /// </summary>
        [BerechtigungFilter(Modul = "MDE")]
        public JsonResult Log(string text)
        {
            Logger.For(User.Identity.Name).Info(text);
            return Json(true);
        }


        /// <summary>
        /// Serves the offline cache manifest. The headers come first so the manifest itself is
        /// never cached. The file list is every registered bundle URL. The timestamp changes
        /// whenever the assembly or any MDE view file is rewritten, which changes the manifest
        /// text.
        /// </summary>
        [BerechtigungFilter(Modul = "MDE")]
        public ActionResult CacheManifest()
        {
            SetHeaders();

            var model = new CacheManifestModel();
            model.FilesToCache = GetFilesToCache();
            model.AssemblyTimestamp = GetTimestamp();
            return PartialView("CacheManifest", model);
        }
        private List<string> GetFilesToCache()
        {
            var result = new List<string>();

            // Every bundle in BundleTable is listed. ResolveBundleUrl is called with
            // includeContentHash set to false, so the URLs carry no version hash.
            var cachedBundles = BundleTable.Bundles.Select(b => BundleTable.Bundles.ResolveBundleUrl(b.Path, false)).ToList();
            result.AddRange(cachedBundles);

            

            return result;
        }
        /// <summary>
        /// Joins the assembly's last write time with the last write time of every .cshtml file in
        /// ~/Views/MDE, separated by spaces. Assembly.CodeBase is a file URI, so it goes through
        /// Uri.LocalPath before FileInfo.
        /// </summary>
        private string GetTimestamp()
        {
            string time = "";

            string assemblyPath = this.GetType().Assembly.CodeBase;
            var fileInfo = new FileInfo(new Uri(assemblyPath).LocalPath);
            time += fileInfo.LastWriteTime.ToString();

            // Errors while reading the view folder are swallowed. The timestamp then holds the
            // assembly time plus whatever view times were appended before the failure.
            try
            {
                string viewFolder = System.Web.HttpContext.Current.Server.MapPath("~/Views/MDE");
                var dirInfo = new DirectoryInfo(viewFolder);
                foreach (FileInfo cshtmlFilesInfo in dirInfo.GetFiles("*.cshtml"))
                {
                    time += " " + cshtmlFilesInfo.LastWriteTime;
                }
            }
            catch (Exception)
            {
            }
            return time;
        }


        /// <summary>
        /// Sets the content type for a cache manifest. The expiry lies in the past, and caching is
        /// disabled with revalidation on all caches, so clients and proxies fetch the manifest
        /// again each time.
        /// </summary>
        private void SetHeaders()
        {
            Response.ContentType = "text/cache-manifest";
            Response.Cache.SetExpires(DateTime.UtcNow.AddDays(-1));
            Response.Cache.SetSlidingExpiration(false);
            Response.Cache.SetValidUntilExpires(false);
            Response.Cache.SetRevalidation(HttpCacheRevalidation.AllCaches);
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
        }
        /// <summary>
        /// Checks at most once per hour per session. The check time is stored before the request,
        /// so a failed or slow request also waits a full hour before the next try.
        /// </summary>
        private void Meldungpruefen()
        {
            if (Session["Meldung_LastCheck"] == null || ((DateTime)Session["Meldung_LastCheck"]).AddHours(1) < DateTime.Now)
            {
                Session["Meldung_LastCheck"] = DateTime.Now;
                try
                {
                    // The URL is the UpdateServer app setting with a fixed path appended. Both
                    // timeouts are 3000 ms, which keeps the Index page from waiting long when the
                    // server is unreachable.
                    var request = (HttpWebRequest)WebRequest.Create(System.Configuration.ConfigurationManager.AppSettings["UpdateServer"] + "wordpress/wp-content/uploads/meldungen.xml");
                    request.Timeout = 3000;
                    request.ReadWriteTimeout = 3000;
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    // A declared length above 1000 bytes aborts through a WebException that the
                    // empty catch below absorbs. An unknown length of -1 passes this check.
                    if (response.ContentLength > 1000)
                    {
                        throw new WebException();
                    }
                    var sr = new StreamReader(response.GetResponseStream());
                    string xml = sr.ReadToEnd();
                    response.Close();
                    XmlDocument xmlDocument = new XmlDocument();
                    // With XmlResolver set to null, no external entities or DTDs are fetched while
                    // parsing.
                    xmlDocument.XmlResolver = null;
                    xmlDocument.LoadXml(xml);
                    // Each child of a meldungen element must contain datum, text and typ child
                    // elements. A missing element or an unparsable date throws, which stops the
                    // remaining entries, but entries already stored stay stored. Each entry is
                    // passed to meldungAnlegen.
                    foreach (XmlNode xn in xmlDocument.SelectNodes("//meldungen/*"))
                    {
                        var m = new lorleRix.DatenVertrag.braneliaDB.Meldung();
                        m.ErstellungsDatum = DateTime.Parse(xn["datum"].InnerText);
                        m.Text = xn["text"].InnerText;
                        m.MeldungTyp = xn["typ"].InnerText;
                        new Meldungen(User.Identity.Name).meldungAnlegen(m);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
    /// <summary>
    /// Model for the CacheManifest partial view.
    /// </summary>
    public class CacheManifestModel
    {
        /// <summary>
        /// FilesToCache holds the resolved bundle URLs. AssemblyTimestamp holds the combined
        /// assembly and view write times from GetTimestamp.
        /// </summary>
        public List<string> FilesToCache { get; set; }
        public string AssemblyTimestamp { get; set; }
    }
}
