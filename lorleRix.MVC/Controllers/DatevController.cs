using System;
using System.Web;
using System.Web.Mvc;
using lorleRix.DatenVertrag;
using lorleRix.Logik.DatevSS;
using lorleRix.MVC.Filters;

namespace lorleRix.MVC.Controllers
{
    public class DatevController : Controller
    {
        public DatevController()
        {
            BCHelper.SetBcNames(ViewBag, new string[2] { "Hauptmenü", "Datev-Export" });
            BCHelper.SetBcLinks(ViewBag, new string[2] { "Hauptmenü", "Datev" });
        }

        [BerechtigungFilter(Modul = "Datev")]
        public ActionResult Index()
        {
            return View();
        }

        [HttpPost]
        [BerechtigungFilter(Modul = "Datev")]
        public ActionResult Index(DateTime von, DateTime bis, FormCollection collection)
        {
            try
            {
                DatevExport de = new DatevExport(User.Identity.Name);
                byte[] datei = de.Exportiere(von, bis);
                // ToShortDateString follows the server's current culture, so the date format in
                // the filename depends on it.
                string filename = "DatevExport_" + von.ToShortDateString() + "_bis_" + bis.ToShortDateString() + ".csv";
                // The export is returned as a download named by the range, not rendered as a page;
                // as a stream, since Mono's response refuses to write an empty array.
                return File(new System.IO.MemoryStream(datei), "text/csv", filename);
            }
            catch(Exception e)
            {
                // The exception message is shown to the user, and the form is shown again instead
                // of a file.
                TempData["Error"] = e.Message;
                return View();
            }
        }
    }
}
