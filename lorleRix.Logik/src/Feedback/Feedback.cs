/*
 * Formats a feedback message from the current time, the Benutzer value, the URL and the message
 * into a fixed mail template, and sends it through EMail.HerstellerEMail.HerstellerMailSenden.
 */
using lorleRix.DataAccess.FSDaten;
using System;

namespace lorleRix.Logik.Feedback
{
    public class Feedback : LogikBase
    {
        public Feedback(string benutzername) : base(benutzername)
        {
        
        }

        public bool FeedbackGeben(string url, string nachricht)
        {
            // A null or empty argument, or any exception from formatting or sending, ends as
            // false, so callers only see success or failure.
            try
            {
                if(String.IsNullOrEmpty(url) || String.IsNullOrEmpty(nachricht))
                {
                    return false;
                }

                string format = "Feedback aus dem branelia-System!\n\nZeitpunkt: {0} \nBenutzer:{1}\nURL:{2}\nNachricht:\n{3}\n\nDies ist eine automatisch verschickte E-Mail!";
                return EMail.HerstellerEMail.HerstellerMailSenden("[branelia7] Feedback", String.Format(format, DateTime.Now.ToString(), Benutzer, url, nachricht));
            }
            catch
            {
                return false;
            }
        }
    }
}
