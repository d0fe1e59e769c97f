/*
 * Declares an empty MVC controller whose Authorize attribute requires an authenticated user for
 * its actions.
 */
using lorleRix.DataAccess;
using lorleRix.DatenVertrag;
using lorleRix.MVC.Models;
using System.Data.Entity;
using System.Web;
using System.Web.Mvc;

namespace lorleRix.MVC.Controllers
{
    [Authorize]
    public class AccountController : Controller
    {
    }
}
