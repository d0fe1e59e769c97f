using System;
using lorleRix.DataAccess.FSDaten;

namespace lorleRix.Logik
{
    /// <summary>
    /// Writes log entries into the Log table of the user's school. Logging never throws: if the
    /// entry cannot be written (for example for a user name without school), it is dropped, so
    /// the action being logged goes on.
    /// </summary>
    public class Logger
    {
        private const int TypDebug = 0;
        private const int TypInfo = 1;
        private const int TypError = 2;

        private readonly string benutzer;

        private Logger(string benutzer)
        {
            this.benutzer = benutzer;
        }

        /// <summary>
        /// Logger for a user in the form Benutzername@Fahrschule.
        /// </summary>
        public static Logger For(string benutzer)
        {
            return new Logger(benutzer);
        }

        public void Debug(string message)
        {
            Schreiben(TypDebug, message, null);
        }

        public void Info(string message)
        {
            Schreiben(TypInfo, message, null);
        }

        public void Error(string message, Exception exception)
        {
            Schreiben(TypError, message, exception);
        }

        /// <summary>
        /// Message holds the message, followed by the exception if there is one; Text holds the
        /// user who logged it.
        /// </summary>
        private void Schreiben(int typ, string message, Exception exception)
        {
            try
            {
                string[] user = LogikBase.ParseBenutzer(benutzer);
                using (var context = new FahrschulContext(user[0], user[1]))
                {
                    context.Log.Add(new DatenVertrag.Log
                    {
                        TS = DateTime.Now,
                        Type = typ,
                        Text = benutzer,
                        Message = (message ?? "") + (exception == null ? "" : Environment.NewLine + exception)
                    });
                    context.SaveChanges();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
