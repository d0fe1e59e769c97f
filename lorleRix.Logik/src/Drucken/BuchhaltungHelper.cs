/*
 * An empty helper class that has only a parameterless constructor and holds no state.
 */
namespace lorleRix.Logik.Drucken
{
    class BuchhaltungHelper
    {
        public BuchhaltungHelper()
        {
        }
    }
}
