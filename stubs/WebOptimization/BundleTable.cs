// Stand-in for System.Web.Optimization (not served by the package registry here): only the members the project calls.
namespace System.Web.Optimization
{
    /// <summary>
    /// The application's script and style bundles (System.Web.Optimization is not served by the
    /// package registry here).
    /// </summary>
    public static class BundleTable
    {
        private static readonly BundleCollection bundles = new BundleCollection();

        public static BundleCollection Bundles
        {
            get { return bundles; }
        }
    }
}
