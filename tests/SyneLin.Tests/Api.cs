using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

// The tests share one running app and its stock, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SyneLin.Tests
{
    /// <summary>Calls the running API as its clients do, and reads what it left behind (mails, rows).</summary>
    public static class Api
    {
        /// <summary>
        /// CatalogueTests builds its expected image and banner URLs from this same host and port.
        /// </summary>
        public const string Root = "http://127.0.0.1:8080/";
        /// <summary>The checkout, whose .run folder holds the maildir, the stand-in's log and the database socket.</summary>
        public static readonly string Checkout = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
        /// <summary>
        /// Redirects are not followed, so the status codes the tests assert are the API's own.
        /// </summary>
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

        public static HttpResponseMessage Post(string path, object body)
        {
            // A string body is sent as it is (for example "" for an empty body). Anything else is
            // serialised to JSON.
            var content = new StringContent(body as string ?? JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            return client.PostAsync(Root + path, content).Result;
        }

        public static JToken PostJson(string path, object body)
        {
            // Throws when the body is not JSON, as on a 404 with an empty body, so use Post for
            // those.
            return JToken.Parse(Post(path, body).Content.ReadAsStringAsync().Result);
        }

        /// <summary>POST with the parameters in the query string, as the conventional routes take them.</summary>
        public static HttpResponseMessage PostQuery(string path, params (string Name, string Value)[] query)
        {
            // Only values are escaped, so names must be plain.
            string q = string.Join("&", query.Select(p => p.Name + "=" + Uri.EscapeDataString(p.Value)));
            return client.PostAsync(Root + path + "?" + q, new StringContent("")).Result;
        }

        public static JToken PostQueryJson(string path, params (string Name, string Value)[] query)
        {
            return JToken.Parse(PostQuery(path, query).Content.ReadAsStringAsync().Result);
        }

        /// <summary>EncParam.Info for a request, encrypted by the API's own EncDecValue.</summary>
        public static string Encrypt(object request)
        {
            // "Encript" is the action name the API matches.
            return (string)PostJson("api/PaymentGateway/EncDecValue", new { action = "Encript", value = JsonConvert.SerializeObject(request) });
        }

        /// <summary>POST {"Info": encrypted request} to api/Common/{action}.</summary>
        public static JToken PostInfo(string action, object request)
        {
            return PostJson("api/Common/" + action, new { Info = Encrypt(request) });
        }

        /// <summary>The mails that the SMTP stand-in kept for an address, oldest first (waits a little for the first count).</summary>
        public static string[] Mails(string to, int count = 1)
        {
            string dir = Path.Combine(Checkout, ".run/maildir/new");
            // Up to 21 passes 100 ms apart, about two seconds. After that it returns whatever was
            // found, even fewer than count, so the callers' own asserts report the shortfall.
            for (int i = 0; ; i++)
            {
                var mails = Directory.GetFiles(dir).OrderBy(Delivered).Select(File.ReadAllText)
                    .Where(m => m.Contains("X-RcptTo: " + to)).Select(Decoded).ToArray();
                if (mails.Length >= count || i == 20) return mails;
                Thread.Sleep(100);
            }
        }

        /// <summary>What the HTTP stand-in was sent, one JSON object per request.</summary>
        public static JObject[] StandInRequests()
        {
            using (var reader = new StreamReader(new FileStream(Path.Combine(Checkout, ".run/httpstandin.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd().Split('\n').Where(l => l.Trim() != "").Select(JObject.Parse).ToArray();
        }

        /// <summary>When a maildir file arrived: its name is "seconds.Mmicroseconds...".</summary>
        static decimal Delivered(string file)
        {
            var m = Regex.Match(Path.GetFileName(file), @"^(\d+)\.M(\d+)");
            // For example "12.M500000" gives 12.5.
            return decimal.Parse(m.Groups[1].Value) + decimal.Parse(m.Groups[2].Value) / 1000000;
        }

        /// <summary>A mail with its body decoded from base64 or quoted-printable.</summary>
        static string Decoded(string mail)
        {
            // Splits at the first blank line and expects "\n" line ends. With no blank line,
            // IndexOf gives -1 and Substring throws.
            int split = mail.IndexOf("\n\n");
            string head = mail.Substring(0, split), body = mail.Substring(split + 2);
            if (head.Contains("Content-Transfer-Encoding: base64"))
                body = Encoding.UTF8.GetString(Convert.FromBase64String(body));
            else if (head.Contains("Content-Transfer-Encoding: quoted-printable"))
                body = Encoding.UTF8.GetString(Regex.Replace(body.Replace("=\n", ""), "=([0-9A-F]{2})|.", m => m.Groups[1].Success ? ((char)Convert.ToByte(m.Groups[1].Value, 16)).ToString() : m.Value,
                    RegexOptions.Singleline).Select(c => (byte)c).ToArray());
            return head + "\n\n" + body;
        }

        /// <summary>Runs SQL on the test database, for what a client cannot do (let an OTP expire).</summary>
        public static string Sql(string sql)
        {
            // -N drops the column names so the output is bare values. The socket path is relative
            // to WorkingDirectory.
            var psi = new ProcessStartInfo("mariadb", "--no-defaults -N -S .run/mysql.sock -u root synelin")
            {
                WorkingDirectory = Checkout, RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
            };
            using (var p = Process.Start(psi))
            {
                p.StandardInput.Write(sql);
                // Closing stdin ends the input so the client runs the statements and exits.
                p.StandardInput.Close();
                // Output is read before WaitForExit, so a full pipe cannot stall both processes.
                string output = p.StandardOutput.ReadToEnd().Trim();
                p.WaitForExit();
                return output;
            }
        }

        public static string Unique()
        {
            // Eight hex characters of a new GUID are enough to keep the test addresses and texts
            // apart.
            return Guid.NewGuid().ToString("N").Substring(0, 8);
        }
    }
}
