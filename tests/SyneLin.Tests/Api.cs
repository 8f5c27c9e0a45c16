using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyneLin.Tests
{
    /// <summary>Calls the running API as its clients do.</summary>
    public static class Api
    {
        public const string Root = "http://127.0.0.1:8080/";
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

        public static HttpResponseMessage Post(string path, object body)
        {
            var content = new StringContent(body as string ?? JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            return client.PostAsync(Root + path, content).Result;
        }

        public static JToken PostJson(string path, object body)
        {
            return JToken.Parse(Post(path, body).Content.ReadAsStringAsync().Result);
        }

        /// <summary>EncParam.Info for a request, encrypted by the API's own EncDecValue.</summary>
        public static string Encrypt(object request)
        {
            return (string)PostJson("api/PaymentGateway/EncDecValue", new { action = "Encript", value = JsonConvert.SerializeObject(request) });
        }

        /// <summary>POST {"Info": encrypted request} to api/Common/{action}.</summary>
        public static JToken PostInfo(string action, object request)
        {
            return PostJson("api/Common/" + action, new { Info = Encrypt(request) });
        }
    }
}
