/*
 * Shows a feedback page and takes messages through SendFeedback, which gives the page URL and
 * message to Feedback for the current user and returns its result as JSON.
 */
using System;
using System.Web;
using System.Web.Mvc;
using lorleRix.Logik.Feedback;


namespace lorleRix.MVC.Controllers
{
    public class FeedbackController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }

        public JsonResult SendFeedback(string nachricht, string p_url)
        {
            using (Feedback feedback = new Feedback(User.Identity.Name))
            {
                return Json(feedback.FeedbackGeben(p_url,nachricht));
            }
        }

    }
}
