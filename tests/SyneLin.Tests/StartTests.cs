/*
 * Checks that EncDecValue encrypts and decrypts round trip, that routes given an undecryptable
 * Info answer HTTP 500, and that GetCountries answers once Info is present.
 */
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
            // "Encript" and "Decript" spelled as the endpoint expects. Any other action gives an
            // empty string, and undecryptable input gives 500.
            string cipher = (string)Api.PostJson("api/PaymentGateway/EncDecValue", new { action = "Encript", value = "{\"Id\":1}" });
            Assert.NotEqual("{\"Id\":1}", cipher);
            Assert.Equal("{\"Id\":1}", (string)Api.PostJson("api/PaymentGateway/EncDecValue", new { action = "Decript", value = cipher }));
            Assert.Equal("", (string)Api.PostJson("api/PaymentGateway/EncDecValue", new { action = "Other", value = cipher }));
            Assert.Equal(HttpStatusCode.InternalServerError, Api.Post("api/PaymentGateway/EncDecValue", new { action = "Decript", value = "AAAA" }).StatusCode);
        }

        [Fact]
        public void A_failing_route_answers_500_and_not_a_200_that_carries_the_error()
        {
            // Each route gets an Info that is not a cipher. Putting the route in the compared
            // tuple makes a failure name the route.
            foreach (string route in new[] { "InvoicePrintOrder", "GetPincodes", "GetPostalCodes", "ShippingAddress", "EmailSubscription", "InsofferMissinginsert",
                                             "NoticeBoardMessagesSelect", "UpdateFBOPaymentGateway", "GetNCPInvCC", "GenerateOrder", "SOLSANIXFavorites", "CustLogin" })
                Assert.Equal((route, HttpStatusCode.InternalServerError), (route, Api.Post("api/Common/" + route, new { Info = "notacipher" }).StatusCode));
        }

        [Fact]
        public void GetCountries_lists_the_countries_and_needs_Info()
        {
            var rows = Api.PostInfo("GetCountries", new { });
            Assert.Contains("India", rows.Select(r => (string)r["CountryName"]));
            // An empty Info answers 404, not 500.
            Assert.Equal(HttpStatusCode.NotFound, Api.Post("api/Common/GetCountries", new { Info = "" }).StatusCode);
        }
    }
}
