/*
 * Checks the FBO profile, store and dashboard endpoints against a running server. Each test
 * registers fresh FBOs through RegistrationTests, calls the web endpoints through PostInfo and the
 * app endpoints through PostJson, and compares the answers with values from the seeded data or
 * with database reads. Some tests also depend on fixed fixture content, such as notices, policies
 * and branch addresses.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace SyneLin.Tests
{
    public class ProfileTests
    {
        [Fact]
        public void Profiles_read_and_change()
        {
            var a = RegistrationTests.NewFbo();
            var b = RegistrationTests.NewFbo();
            var web = Api.PostInfo("getFBODetails", new { FBONo = (string)a["FBONo"] })[0];
            // The office name is read from PostOffice so the expected "Koramangala" is checked
            // against the seeded table as well as the profile.
            Assert.Equal(((string)a["FirstName"], "Koramangala", "Karnataka", "New FBO"), ((string)web["FirstName"], Api.Sql("SELECT OfficeName FROM PostOffice WHERE OfficeId = 3"), (string)web["StateName"], (string)web["Level"]));
            Assert.Equal((string)b["PANNo"], (string)Api.PostJson("api/Common/MobgetFBODetails", new { FBONo = (string)b["FBONo"] })["getFBODetails"][0]["PANNo"]);

            // Changing only the pincode also changes the city: 400050 comes back as Mumbai in the
            // reread profile.
            Assert.Equal("Profile updated", (string)Api.PostInfo("UpdateFBODetails", new { FBONo = (string)a["FBONo"], Address2 = "Floor 2", Pincode = "400050" }));
            var changed = Api.PostJson("api/Common/MobgetFBODetailsPwd", new { FBONo = (string)a["FBONo"] })["getFBODetails"][0];
            Assert.Equal(("Floor 2", "Mumbai", "400050"), ((string)changed["Address2"], (string)changed["CityName"], (string)changed["Pincode"]));
            // An e-mail address already used by another FBO is refused.
            Assert.Equal("Invalid or used e-mail", (string)Api.PostInfo("UpdateFBODetails", new { FBONo = (string)a["FBONo"], Email = (string)b["Email"] }));
            // The plain route with an empty Info answers 404, so getFBODetails is only reached
            // through PostInfo.
            Assert.Equal(HttpStatusCode.NotFound, Api.Post("api/Common/getFBODetails", new { Info = "" }).StatusCode);
        }

        [Fact]
        public void MobUpdateProfilePic_saves_the_picture_at_the_returned_URL()
        {
            string fbo = (string)RegistrationTests.NewFbo()["FBONo"];
            byte[] picture = { 0xFF, 0xD8, 0xFF, 9, 8, 7 };
            var answer = Api.PostJson("api/Common/MobUpdateProfilePic", new { FBONo = fbo, ImageData = Convert.ToBase64String(picture) });
            Assert.Equal("SUCCESS", (string)answer["Status"]);
            // The saved picture is fetched from the returned URL and must match the uploaded bytes
            // exactly.
            Assert.Equal(picture, new HttpClient().GetByteArrayAsync((string)answer["imagePath"]).Result);
            // The profile's ProfPic holds the end part of the returned image path.
            Assert.EndsWith((string)Api.PostJson("api/Common/MobgetFBODetails", new { FBONo = fbo })["getFBODetails"][0]["ProfPic"], (string)answer["imagePath"]);
            // An empty FBONo is refused as invalid input.
            Assert.Equal("Invalid Input", (string)Api.PostJson("api/Common/MobUpdateProfilePic", new { FBONo = "", ImageData = "x" })["Msg"]);
        }

        [Fact]
        public void Store_name_link_and_payment_gateway()
        {
            string a = (string)RegistrationTests.NewFbo()["FBONo"], b = (string)RegistrationTests.NewFbo()["FBONo"], store = "shop-" + Api.Unique();
            Assert.Equal("Store name saved", (string)Api.PostJson("api/Common/MobStoreName", new { FBONo = a, StoreName = store })["Result"]);
            // Store names are unique, so a second FBO cannot claim the same name.
            Assert.Equal("Store name already taken", (string)Api.PostJson("api/Common/MobStoreName", new { FBONo = b, StoreName = store })["Result"]);
            Assert.Equal(a, (string)Api.PostInfo("GetStoreFBODetails", new { StoreName = store })[0]["FBONo"]);
            Assert.Equal("http://127.0.0.1:8080/store/" + store, (string)Api.PostInfo("FBOLinkShare", new { FBONo = a })[0]["LinkUrl"]);
            // An FBO without a store name gets a link built from its FBONo instead.
            Assert.Equal("http://127.0.0.1:8080/store/" + b, (string)Api.PostInfo("FBOLinkShare", new { FBONo = b })[0]["LinkUrl"]);
            // "3" is refused as a gateway type, while "1" is accepted and echoed back.
            Assert.Equal("Invalid payment gateway", (string)Api.PostInfo("UpdateFBOPaymentGateway", new { FBONo = a, PGType = "3" })[0]["Msg"]);
            Assert.Equal("1", (string)Api.PostInfo("UpdateFBOPaymentGateway", new { FBONo = a, PGType = "1" })[0]["PGType"]);
        }

        [Fact]
        public void MobDashboard_adds_up_orders_wallet_and_sponsorships_with_the_page_notices()
        {
            var fbo = OrderTests.FboWithWallet(20000);
            string no = (string)fbo["FBONo"];
            // Registering a new FBO under this one makes the sponsor count 1.
            RegistrationTests.NewFbo(no);
            var order = Api.PostJson("api/Common/MobGenerateOrder", new { CustID = no, aS_NEWGUID = OrderTests.Hold(no, (1, 10)), UseWallet = "1", WalletOTP = OrderTests.WalletOtp(no) });
            var board = Api.PostJson("api/Common/MobDashboard", new { FBONo = no });
            Assert.Equal(("SUCCESS", "0.800", "0.800", "1", "New FBO"), ((string)board["Msg"], (string)board["CurrCC"], (string)board["totalCC"], (string)board["SponsorCount"], (string)board["Rankname"]));
            // The wallet order spent 20000 - 3800 = 16200, leaving 3800 available, while
            // TotalBonus still reports the 20000 credited.
            Assert.Equal(("0.800", "Order " + order["OrderNo"] + ": PAID", "3800.00", "20000.00"), ((string)board["LastpurchaseCC"], (string)board["Orderstatus"], (string)board["FBOAvalBal"], (string)board["TotalBonus"]));
            Assert.StartsWith("INV", (string)board["InvNo"]);
            Assert.Equal(("Welcome to the new store", "Read the label before use"), ((string)board["HomePagemsg"], (string)board["productsinglemsg"]));
            // An unknown FBO gets an answer with no Msg.
            Assert.Null((string)Api.PostJson("api/Common/MobDashboard", new { FBONo = "nobody" })["Msg"]);
        }

        [Fact]
        public void Notices_policies_and_branch_addresses()
        {
            // With a PageID, only that page's notices are listed. Without one, all six seeded
            // notices are listed.
            Assert.Equal(new[] { "Welcome to the new store" }, Api.PostInfo("NoticeBoardMessagesSelect", new { PageID = 1 }).Select(n => (string)n["NoticeMsg"]));
            Assert.Equal(6, Api.PostInfo("NoticeBoardMessagesSelect", new { }).Count());
            Assert.StartsWith("Goods are sold at MRP", (string)Api.PostJson("api/Common/MObAleoStrPolicie", "")["Terms"]);
            Assert.Equal(new[] { "Returns", "Shipping" }, Api.PostInfo("GetTorviRioPolicies", new { }).Select(p => (string)p["Title"]));
            // A pincode narrows the branch addresses to one, and no pincode lists all three.
            Assert.Equal("Mumbai RDO", (string)Api.PostInfo("GetRDOAddress", new { Pincode = "400050" }).Single()["BranchName"]);
            Assert.Equal(3, Api.PostInfo("GetRDOAddress", new { }).Count());
        }
    }
}
