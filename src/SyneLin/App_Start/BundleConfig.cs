using System.Web;
using System.Web.Optimization;

namespace SyneLin
{
    /// <summary>
    /// Registers no bundles; the collection passed in is left unchanged.
    /// </summary>
    public class BundleConfig
    {
        // For more information on bundling, visit https://go.microsoft.com/fwlink/?LinkId=301862
        public static void RegisterBundles(BundleCollection bundles)
        {
        }
    }
}
