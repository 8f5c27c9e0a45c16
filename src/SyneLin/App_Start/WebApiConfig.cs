/*
 * Configures Web API at startup: attribute routes first, then two convention routes, JSON output
 * that keeps object references, and a global exception filter. Because the filter is added to the
 * configuration, every Web API action's unhandled exception passes through it.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web.Http;

namespace SyneLin
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // Web API configuration and services
            config.MapHttpAttributeRoutes();

            // Routes are tried in the order added, so this action-named template is checked before
            // the controller-and-id template below.
            config.Routes.MapHttpRoute(
                name: "ActionApi",
                routeTemplate: "api/{controller}/{action}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );

            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );
            var json = config.Formatters.JsonFormatter;
            // With Objects, each serialized object gets an $id and later repeats become $ref
            // pointers, so cyclic object graphs serialize instead of throwing.
            json.SerializerSettings.PreserveReferencesHandling =
                    Newtonsoft.Json.PreserveReferencesHandling.Objects;
            // Without the XML formatter, content negotiation cannot choose XML, even when the
            // client's Accept header asks for it.
            config.Formatters.Remove(config.Formatters.XmlFormatter);
            // Turns unhandled action exceptions into plain-text error responses.
            config.Filters.Add(new Models.CustomExceptionFilter());

        }
    }
}
