using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using lorleRix.DataAccess.braneliaContext;
using lorleRix.DatenVertrag.braneliaDB;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// Helpers of the administration tests: the maker's role for a school's user, the page's
    /// messages and the mails the SMTP sink wrote (MAIL_LOG).
    /// </summary>
    public static class Verwaltung
    {
        /// <summary>Gives the user (Benutzername@Fahrschule) the maker's role Admin besides his own.</summary>
        public static void AdminRolleGeben(string login)
        {
            string name = login.Split('@')[0], fahrschule = login.Split('@')[1];
            using (var context = new braneliaContext())
            {
                var b = context.Benutzer.Single(x => x.Benutzername == name && x.Fahrschulname == fahrschule);
                b.Rolle |= Rolle.Admin;
                context.Configuration.ValidateOnSaveEnabled = false;
                context.SaveChanges();
            }
        }

        /// <summary>The TempData messages the layout shows on the page.</summary>
        public static string[] Meldungen(string seite)
        {
            return Regex.Matches(seite, "<div class=\"(?:error|warning|message)\">(.*?)</div>", RegexOptions.Singleline)
                .Cast<Match>().Select(m => System.Net.WebUtility.HtmlDecode(m.Groups[1].Value)).ToArray();
        }

        /// <summary>The length of the mail log now, to read only what comes after it.</summary>
        public static long MailStand()
        {
            string log = MailLog();
            return File.Exists(log) ? new FileInfo(log).Length : 0;
        }

        /// <summary>The mails written since the given length, once one to the given address is in, their base64 bodies decoded.</summary>
        public static string MailsSeit(long stand, string an)
        {
            for (int i = 0; i < 20; i++)
            {
                using (var f = new FileStream(MailLog(), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    f.Seek(stand, SeekOrigin.Begin);
                    string text = new StreamReader(f, Encoding.UTF8).ReadToEnd();
                    if (Regex.IsMatch(text, "To: " + Regex.Escape(an) + "\\s[\\s\\S]*END MESSAGE"))
                        return text + string.Concat(Regex.Matches(text, "\n\n([A-Za-z0-9+/=\r\n]+)\r?\n-----").Cast<Match>()
                            .Select(m => Encoding.UTF8.GetString(Convert.FromBase64String(Regex.Replace(m.Groups[1].Value, "\\s", "")))));
                }
                System.Threading.Thread.Sleep(500);
            }
            return "";
        }

        private static string MailLog()
        {
            return Environment.GetEnvironmentVariable("MAIL_LOG") ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".run", "mail.log");
        }
    }
}
