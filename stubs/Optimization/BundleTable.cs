// Stand-in for System.Web.Optimization (Microsoft.AspNet.Web.Optimization, not served here):
// the bundle collection that App_Start/BundleConfig registers into. This API bundles no scripts.
namespace System.Web.Optimization
{
    public class BundleCollection
    {
    }

    public static class BundleTable
    {
        public static BundleCollection Bundles { get; } = new BundleCollection();
    }
}
