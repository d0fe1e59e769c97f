/*
 * Collects timestamped import messages, writing each line to a new log file at once and keeping a
 * copy in memory for GetLogLines. The per-row progress text is written only when LogException
 * runs, so the log names the failing record. ImportEnd writes the result, closes the file, and on
 * failure passes the lines to HerstellerEMail.HerstellerMailSenden.
 */
using lorleRix.Logik.EMail;
using System;
using System.Collections.Generic;
using System.IO;

namespace lorleRix.Import
{
    public class Logger
    {
        List<string> logLines = new List<string>();
        DateTime startTime;
        string logfile;
        StreamWriter sw;

        string progress = "";
        int errorCount = 0;
        string loginname;

        public Logger(string logfile, string loginname)
        {
            // CreateNew throws if the file already exists; FileShare.Read lets others read the log
            // during the run.
            var fs = new FileStream(logfile, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.Read);
            sw = new StreamWriter(fs);
            this.logfile = logfile;
            this.loginname = loginname;
        }

        public void Log(string message)
        {
            var m = DateTime.Now.ToString() + ": " + message;
            sw.WriteLine(m);
            // Each line is flushed so the file stays current; the list is locked because
            // GetLogLines locks it too.
            sw.Flush();
            lock (logLines)
            {
                logLines.Add(m);
            }
        }

        internal void LogException(Exception e)
        {
            WriteLastMessage();
            errorCount++;
            Log(e.Message);
        }

        internal void LogProgress(int current, int total)
        {
            progress = "Datensatz " + current + " von " + total;
        }

        public void ImportStart()
        {
            startTime = DateTime.Now;
            ImportRunning = true;
        }

        public void ImportEnd(bool success)
        {
            ImportSuccess = success;
            ImportRunning = false;
            // startTime is set only by ImportStart; 1 h 2 min 3 s prints as 01:02:03.
            var zeit = DateTime.Now.Subtract(startTime);
            if (success)
            {
                Log("Import erfolgreich (" + zeit.ToString("hh\\:mm\\:ss") + ") (" + errorCount + ")");
            }
            else
            {
                Log("Der Import wurde abgebrochen. Die importierten Daten enthalten Fehler. (" + errorCount + ")");
            }
            progress = "";

            // The writer is closed here, so no Log call may follow ImportEnd.
            sw.Close();

            if (!success)
            {
                HerstellerEMail.HerstellerMailSenden("Import-Fehlerbericht " + loginname, GetLogLines());
            }
        }

        private void WriteLastMessage()
        {
            if (!String.IsNullOrEmpty(progress))
            {
                Log(progress);
                progress = "";
            }
        }

        public bool ImportRunning { get; internal set; }

        public bool ImportSuccess { get; internal set; }

        public int ErrorCount
        {
            get
            {
                return errorCount;
            }
        }

        public string GetLogLines()
        {
            lock (logLines)
            {
                string s = "";
                for (int i = 0; i < logLines.Count; i++)
                {
                    s += logLines[i] + Environment.NewLine;
                }
                // Progress is appended without a newline and is empty after ImportEnd.
                s = s + progress;
                return s;
            }
        }
    }
}
