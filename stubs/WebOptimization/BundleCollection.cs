// Stand-in for System.Web.Optimization (not served by the package registry here): only the members the project calls.
using System.Collections;
using System.Collections.Generic;

namespace System.Web.Optimization
{
    /// <summary>
    /// The registered bundles, and the URLs under which they are served.
    /// </summary>
    public class BundleCollection : IEnumerable<Bundle>
    {
        private readonly List<Bundle> bundles = new List<Bundle>();

        /// <summary>
        /// The absolute URL of a bundle's virtual path (~/bundles/x becomes /app/bundles/x);
        /// bundles here have no content to hash, so includeContentHash adds nothing.
        /// </summary>
        public string ResolveBundleUrl(string bundleVirtualPath, bool includeContentHash)
        {
            return VirtualPathUtility.ToAbsolute(bundleVirtualPath);
        }

        public IEnumerator<Bundle> GetEnumerator()
        {
            return bundles.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
