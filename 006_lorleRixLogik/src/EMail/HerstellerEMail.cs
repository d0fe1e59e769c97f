using System;
using System.Net;
using System.Net.Mail;

namespace lorleRix.Logik.EMail
{
    /// <summary>
    /// Sends plain-text mail through a fixed SMTP account over SSL.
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
            string benutzer = "versand@mailversand.example";
            string passwort = "<SMTP_PASSWORD>";
            string smtpHost = "smtp.mailversand.example";

            try
            {
                // The account name doubles as sender address.
                MailMessage msg = new MailMessage(
                    benutzer,   //sender
                    empfaenger, //recipient
                    betreff,    //subject
                    nachricht); //body

                NetworkCredential nc = new NetworkCredential(
                    benutzer,   //username
                    passwort); //password

                SmtpClient client = new SmtpClient(smtpHost)
                {
                    Credentials = nc,
                    EnableSsl = true
                };
                client.Send(msg);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
