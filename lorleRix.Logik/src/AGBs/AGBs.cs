/*
 * Binds the AGBs logic to a user name through LogikBase and adds no behaviour.
 */
namespace lorleRix.Logik.AGBs
{
    using lorleRix.DataAccess.FSDaten;
    using lorleRix.DatenVertrag;

    internal class AGBs : LogikBase
    {
        public AGBs(string benutzername)
            : base(benutzername)
        {
        }
    }
}
