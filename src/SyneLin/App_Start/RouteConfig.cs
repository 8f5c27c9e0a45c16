/*
 * Provides a route registration hook that adds no MVC routes.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace SyneLin
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
        }
    }
}
