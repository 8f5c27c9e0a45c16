using System.Linq;
using System.Net;
using Xunit;

namespace SyneLin.Tests
{
    public class StartTests
    {
        [Fact]
        public void EncDecValue_encrypts_and_decrypts_for_clients()
        {
            string cipher = (string)Api.PostJson("api/PaymentGateway/EncDecValue", new { action = "Encript", value = "{\"Id\":1}" });
            Assert.NotEqual("{\"Id\":1}", cipher);
            Assert.Equal("{\"Id\":1}", (string)Api.PostJson("api/PaymentGateway/EncDecValue", new { action = "Decript", value = cipher }));
            Assert.Equal("", (string)Api.PostJson("api/PaymentGateway/EncDecValue", new { action = "Other", value = cipher }));
        }

        [Fact]
        public void GetCountries_lists_the_countries_and_needs_Info()
        {
            var rows = Api.PostInfo("GetCountries", new { });
            Assert.Contains("India", rows.Select(r => (string)r["CountryName"]));
            Assert.Equal(HttpStatusCode.NotFound, Api.Post("api/Common/GetCountries", new { Info = "" }).StatusCode);
        }
    }
}
