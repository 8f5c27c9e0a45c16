/*
 * Maps an exception raised by a Web API action to an HTTP response. It chooses a status code and
 * message from the exception's exact type. It then replaces the response with plain UTF-8 text
 * carrying that message and copies the message into the reason phrase. Unauthorized access yields
 * 401, a not-implemented exception yields 501, and every other case yields 500. Most branches pass
 * the exception's own message through to the client.
 */
using System;
using System.Data.SqlClient;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace SyneLin.Models
{
    public class CustomExceptionFilter : ExceptionFilterAttribute
    {
        public override void OnException(HttpActionExecutedContext actionExecutedContext)
        {
            HttpStatusCode status = HttpStatusCode.InternalServerError;
            String message = string.Empty;
            // The comparison is by exact type, so a subclass of a listed exception skips its
            // branch and falls to the final else.
            var exceptionType = actionExecutedContext.Exception.GetType();
            if (exceptionType == typeof(UnauthorizedAccessException))
            {
                message = "Access to the Web API is not authorized.";
                status = HttpStatusCode.Unauthorized;
            }
            else if (exceptionType == typeof(DivideByZeroException))
            {
                message = actionExecutedContext.Exception.Message;
                status = HttpStatusCode.InternalServerError;
            }
            else if (exceptionType == typeof(NotImplementedException))
            {
                message = "This method is not implemented";
                status = HttpStatusCode.NotImplemented;
            }
            else if (exceptionType == typeof(SqlException))
            {
                message = actionExecutedContext.Exception.Message;
                status = HttpStatusCode.InternalServerError;
            }
            else if (exceptionType == typeof(FormatException))
            {
                message = actionExecutedContext.Exception.Message;
                status = HttpStatusCode.InternalServerError;
            }
            else if (exceptionType == typeof(ArgumentOutOfRangeException))
            {
                // A fixed text replaces the exception's message here, so the actual argument and
                // value are not sent.
                message = "Index was out of range. Must be non-negative and less than the size of the collection";
                status = HttpStatusCode.InternalServerError;
            }
            else
            {
                // Any unlisted type still gets a 500 with its own message.
                message = actionExecutedContext.Exception.Message;
                status = HttpStatusCode.InternalServerError;
            }
            actionExecutedContext.Response = new HttpResponseMessage()
            {
                Content = new StringContent(message, Encoding.UTF8, "text/plain"),
                StatusCode = status
            };
            // An HTTP status line cannot contain CR or LF, so line breaks become spaces first. For
            // example, "Bad\r\nvalue" becomes "Bad  value".
            actionExecutedContext.Response.ReasonPhrase = message.Replace("\n", " ").Replace("\r", " ").Replace("\n\r", " ");
            actionExecutedContext.Response.StatusCode = status;

            // Runs after the response is set.
            base.OnException(actionExecutedContext);
        }
    }
}
