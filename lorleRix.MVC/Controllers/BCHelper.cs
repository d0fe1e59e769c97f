/*
 * Builds breadcrumb data in the ViewBag as two parallel arrays: BCNames holds display text and
 * BCLinks holds link targets. SetBcNames fills both, while SetBcLinks sets only BCLinks.
 * AddPrevious appends to both arrays, so it must run after they exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace lorleRix.MVC.Controllers
{
    public class BCHelper
    {
        public static void SetBcNames(dynamic ViewBag, params string[] bcNames) {
            List<string> links = new List<string>();
            foreach(string a in bcNames) {
                if(a.Equals("Hauptmenü")) {
                    links.Add("");
                } else {
                    // Non-ASCII German letters are spelled out for the link, e.g. "Übersicht"
                    // becomes "Uebersicht".
                    links.Add(a.Replace("Ä", "Ae").Replace("Ö", "Oe").Replace("Ü", "Ue").Replace("ä", "ae").Replace("ö", "oe").Replace("ü", "ue").Replace("ß", "ss"));
                }
            }
            ViewBag.BCNames = bcNames;
            ViewBag.BCLinks = links.ToArray();
        }

        public static void SetBcLinks(dynamic ViewBag, params string[] bcNames) {
            List<string> links = new List<string>();
            foreach (string a in bcNames)
            {
                // A null entry ends the list, so any later entries get no link.
                if (a == null)
                    break;

                if (a.Equals("Hauptmenü"))
                {
                    links.Add("");
                }
                else
                {
                    links.Add(a);
                }
            }
            ViewBag.BCLinks = links.ToArray();
        }

        public static void AddPrevious(dynamic ViewBag, string text, string action, int? id = null) {
            // The last link is used as the controller, e.g. a last link "Kunden" with action
            // "Edit" and id 5 yields "Kunden/Edit/5".
            BCHelper.AddPrevious(ViewBag, text, ViewBag.BCLinks[ViewBag.BCLinks.Length - 1], action, id);
        }

        public static void AddPrevious(dynamic ViewBag, string text, string controller, string action, int? id = null)
        {
            List<string> namen = new List<string>(ViewBag.BCNames);
            namen.Add(text);
            ViewBag.BCNames = namen.ToArray();

            List<string> links = new List<string>(ViewBag.BCLinks);
            // A null id leaves out the trailing segment.
            links.Add(controller + "/" + action +  (id == null ? "" : ("/" + id)));
            ViewBag.BCLinks = links.ToArray();
        }
    }
}
