// Stand-in for System.Web.Optimization (not served by the package registry here): only the members the project calls.
namespace System.Web.Optimization
{
    /// <summary>
    /// A bundle of scripts or styles served under one virtual path.
    /// </summary>
    public class Bundle
    {
        public string Path { get; set; }
    }
}
