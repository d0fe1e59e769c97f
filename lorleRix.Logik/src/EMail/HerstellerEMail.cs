using System;
using System.Configuration;
using System.Net.Configuration;
using System.Net.Mail;

namespace lorleRix.Logik.EMail
{
    /// <summary>
    /// Sends plain-text mail through the SMTP server of the application's settings
    /// (system.net/mailSettings: host, port, SSL, credentials and sender address).
    /// </summary>
    public class HerstellerEMail
    {
        /// <summary>
        /// Uses the fixed vendor address as recipient.
        /// </summary>
        public static bool HerstellerMailSenden(string betreff, string nachricht)
        {
            return HerstellerMailSenden("software@hersteller.example", betreff, nachricht);
        }
        /// <summary>
        /// Any failure, including a bad address or an unreachable server, yields false instead of
        /// an exception.
        /// </summary>
        public static bool HerstellerMailSenden(string empfaenger, string betreff, string nachricht)
        {
            try
            {
                var einstellungen = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
                MailMessage msg = new MailMessage(
                    einstellungen.From, //sender
                    empfaenger, //recipient
                    betreff,    //subject
                    nachricht); //body

                using (SmtpClient client = new SmtpClient())
                {
                    client.Send(msg);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
