using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using System.Data.Entity.Validation;

namespace lorleRix.Logik.ErsteSchritte
{
    public class ErsteSchritte: LogikBase
    {
        public ErsteSchritte(string benutzername) : base(benutzername) { }

        /// <summary>
        /// Always reports onboarding as finished.
        /// </summary>
        public bool Fertig()
        {
            return true;
        }
        /// <summary>
        /// Always reports the same status index.
        /// </summary>
        public int Statusindex()
        {
            return 4;
        }
    }
}
