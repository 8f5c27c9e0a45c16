/*
 * Drives the registration endpoints over HTTP and checks their answers, the mails they send, the
 * rows they write and the files they save under the checkout. FboRequest builds a registration
 * body with fresh PAN, mobile, email and name so that each call registers a new FBO. NewFbo posts
 * that body and adds the returned FBONo, and later tests use the result as a sponsor or as a
 * source of a PAN that is already taken. Saved maps a server-side folder and file name to a path
 * the test can read back from disk.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SyneLin.Tests
{
    public class RegistrationTests
    {
        /// <summary>
        /// One generator shared by every helper and test for PANs and mobile numbers.
        /// </summary>
        static readonly Random random = new Random();
        internal const string RootSponsor = "910700000001";
        /// <summary>
        /// A short fixed byte array as Base64, used as every uploaded image; tests compare saved
        /// files byte for byte against its decoded bytes.
        /// </summary>
        internal static readonly string Image = Convert.ToBase64String(new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 });

        /// <summary>
        /// Builds a ten-character PAN from five letters, four digits and a letter, such as
        /// "ABCDE1234F". Random.Next has an exclusive upper bound, so the letters run A to Z and
        /// the digits 1000 to 9998.
        /// </summary>
        internal static string NewPan()
        {
            string letters = new string(Enumerable.Range(0, 6).Select(_ => (char)random.Next('A', 'Z' + 1)).ToArray());
            return letters.Substring(0, 5) + random.Next(1000, 9999) + letters[5];
        }

        /// <summary>
        /// Unique first name and email plus a fresh PAN and mobile keep repeated calls from hitting
        /// the duplicate checks. The mobile is "9" and nine random digits, ten digits in all, and
        /// the password "fbo1" is what the login check later uses.
        /// </summary>
        internal static JObject FboRequest(string sponsor = RootSponsor)
        {
            return JObject.FromObject(new
            {
                SponsorNo = sponsor, Salutation = "Ms", FirstName = "Fbo" + Api.Unique(), LastName = "Tester", mothermedian = "Devi",
                MaritalStatus = 2, Address1 = "5 Lake Road", Address2 = "Near Park", Address3 = "", Address4 = "", Pincode = "560034",
                PostalOfficeId = "3", DateOfBirth = "1990-04-12", AAdharCardNo = "123412341234", PANNo = NewPan(),
                Mobile1 = "9" + random.Next(100000000, 999999999), Mobile2 = "", Email = "f" + Api.Unique() + "@mail.example",
                Password = "fbo1", MailerDispatch = "1", AgeProof = Image, Latitude = "12.9", Longitude = "77.6", IpAddress = "127.0.0.1"
            });
        }

        /// <summary>A new FBO registered through MobInsUpdFBO; returns the request with its FBONo added.</summary>
        internal static JObject NewFbo(string sponsor = RootSponsor)
        {
            var request = FboRequest(sponsor);
            var answer = Api.PostJson("api/Common/MobInsUpdFBO", request);
            Assert.Equal("Success", (string)answer["result"]);
            // The FBONo is copied in so callers can pass this object on as a sponsor or read its
            // PAN and email.
            request["FBONo"] = answer["FBONo"];
            return request;
        }

        /// <summary>
        /// Path of a file the server saved under src/SyneLin in the checkout, such as
        /// RegDocs/panpr_….jpg.
        /// </summary>
        static string Saved(string folder, string file)
        {
            return Path.Combine(Api.Checkout, "src/SyneLin", folder, file);
        }

        [Fact]
        public void Registration_OTPs_are_mailed_and_resent_by_type()
        {
            // Fresh email and mobile so that Api.Mails sees only this test's mails.
            string email = "r" + Api.Unique() + "@mail.example", mobile = "9" + random.Next(100000000, 999999999);
            var first = Api.PostJson("api/Common/MOBRegistationOTP", new { Email = email, MobileNo = mobile, DistName = "Newbie" });
            // The email OTP is not echoed in the answer; it arrives only in the mail, checked
            // below as a six-digit code.
            Assert.Equal(("SUCCESS", ""), ((string)first["result"], (string)first["EmailOTP"]));
            Assert.Matches("Dear Newbie,</p><p>Your OTP to verify the e-mail address " + email + @" is <b>\d{6}</b>", Api.Mails(email).Single());

            var emailAgain = Api.PostJson("api/Common/MOBRegistationOTPEmail", new { Email = email, MobileNo = mobile, DistName = "Newbie", Type = "Emailotp" });
            // Resending by email leaves both OTP fields empty and adds a second mail to the
            // mailbox.
            Assert.Equal(("", "", 2), ((string)emailAgain["OTP"], (string)emailAgain["EmailOTP"], Api.Mails(email, 2).Length));
            var mobileAgain = Api.PostJson("api/Common/MOBRegistationOTPEmail", new { Email = email, MobileNo = mobile, Type = "Mobileotp" });
            // Resending by mobile returns the six-digit mobile OTP in the answer and still no
            // email OTP.
            Assert.Equal(6, ((string)mobileAgain["OTP"]).Length);
            Assert.Equal("", (string)mobileAgain["EmailOTP"]);

            // A five-digit mobile is refused before any OTP is sent.
            Assert.Equal("Enter a valid mobile number", (string)Api.PostJson("api/Common/MOBRegistationOTP", new { Email = email, MobileNo = "12345" })["result"]);
        }

        [Fact]
        public void MOBRegCheckInputs_checks_the_OTPs_and_the_mailbox()
        {
            string email = "r" + Api.Unique() + "@mail.example", mobile = "9" + random.Next(100000000, 999999999);
            var otp = Api.PostJson("api/Common/MOBRegistationOTP", new { Email = email, MobileNo = mobile, DistName = "N" });
            string emailOtp = AccountTests.OtpIn(Api.Mails(email).Single());
            // The mobile OTP comes from the OTP answer and the email OTP from the mail, and
            // "000000" stands in as a wrong mobile OTP.
            var wrong = Api.PostJson("api/Common/MOBRegCheckInputs", new { Email = email, MobileNo = mobile, MobileOTP = "000000", EmailOTP = emailOtp });
            Assert.Equal("Invalid mobile OTP", (string)wrong["result"]);
            var right = Api.PostJson("api/Common/MOBRegCheckInputs", new { Email = email, MobileNo = mobile, MobileOTP = (string)otp["OTP"], EmailOTP = emailOtp });
            Assert.Equal(("SUCCESS", "0", "Courier to my address"), ((string)right["result"], (string)right["EMAILOTPExpired"], (string)right["MailingDispatch"]));

            // An address with the local part "admin" passes the OTP steps but is refused at the
            // check. The recorded request to /email/2/validation shows the address was sent out
            // for validation.
            string role = "admin@r" + Api.Unique() + ".example", roleMobile = "9" + random.Next(100000000, 999999999);
            otp = Api.PostJson("api/Common/MOBRegistationOTP", new { Email = role, MobileNo = roleMobile, DistName = "N" });
            var refused = Api.PostJson("api/Common/MOBRegCheckInputs", new { Email = role, MobileNo = roleMobile, MobileOTP = (string)otp["OTP"], EmailOTP = AccountTests.OtpIn(Api.Mails(role).Single()) });
            Assert.Equal("Please enter a valid email address", (string)refused["result"]);
            Assert.Contains(Api.StandInRequests(), r => (string)r["path"] == "/email/2/validation" && ((string)r["body"]).Contains(role));
        }

        [Fact]
        public void MobSponsorCheck_knows_a_sponsor_from_an_unknown_number()
        {
            // The root sponsor has FBOId 1. An unknown number answers FAILED with FBOId 0, not an
            // error.
            var known = Api.PostJson("api/Common/MobSponsorCheck", new { SponsorNo = RootSponsor });
            Assert.Equal(("SUCCESS", 1, "Root Sponsor"), ((string)known["Res"], (int)known["FBOId"], (string)known["Name"]));
            var unknown = Api.PostJson("api/Common/MobSponsorCheck", new { SponsorNo = "910799999999" });
            Assert.Equal(("FAILED", 0), ((string)unknown["Res"], (int)unknown["FBOId"]));
        }

        [Fact]
        public void MOBPancheck_asks_TruthScreen_and_MOBNoPancheck_does_not()
        {
            // A PAN the outside lookup knows, returning its holder's name along with the dispatch,
            // question and nationality lists counted below.
            var found = Api.PostJson("api/Common/MOBPancheck", new { PANNo = "DKLPN3456Q" });
            Assert.Equal(("Success", "SUCCESS", "MEERA NAIR"), ((string)found["result"], (string)found["PANResp"], (string)found["PANname"]));
            Assert.Equal(new[] { 2, 3, 3, 3 }, new[] { "FboDispatchdetails", "FboSecuQuestions", "FBONationality", "NationalityOthers" }.Select(l => found[l].Count()));
            Assert.Contains(Api.StandInRequests(), r => (string)r["path"] == "/api/v2.2/idsearch" && (int)r["status"] == 200);

            // A random PAN gets no record from the lookup, while MOBNoPancheck skips the lookup,
            // leaves PANResp null and still returns the dispatch list.
            string pan = NewPan();
            Assert.Equal("No record found for PAN " + pan, (string)Api.PostJson("api/Common/MOBPancheck", new { PANNo = pan })["PANResp"]);
            var noCheck = Api.PostJson("api/Common/MOBNoPancheck", new { PANNo = pan });
            Assert.Equal(("Success", null), ((string)noCheck["result"], (string)noCheck["PANResp"]));
            Assert.Equal(2, noCheck["FboDispatchdetails"].Count());

            // A PAN taken from a newly registered FBO is refused, and a two-character PAN fails
            // the format check.
            Assert.Equal("PAN already registered", (string)Api.PostJson("api/Common/MOBNoPancheck", new { PANNo = (string)NewFbo()["PANNo"] })["result"]);
            Assert.Equal("Invalid PAN number", (string)Api.PostJson("api/Common/MOBPancheck", new { PANNo = "12" })["result"]);
        }

        [Fact]
        public void Pincode_look_ups_give_state_cities_and_post_offices()
        {
            // Pincode 560034 resolves to state 1 with two cities and one post office. An unknown
            // pincode gives "Invalid Pincode" in Msg.
            var reg = Api.PostJson("api/Common/MOBRegInput", new { Action = "StateCities", Pincode = "560034" });
            Assert.Equal(("SUCCESS", 1, "Karnataka", "1"), ((string)reg["Msg"], (int)reg["Stateid"], (string)reg["StateName"], (string)reg["StockRDOID"]));
            Assert.Equal(new[] { "Bengaluru", "Mysuru" }, reg["Citydata"].Select(c => (string)c["CityName"]));
            Assert.Equal("Koramangala", (string)reg["MOBRegOfficeoutput"].Single()["Name"]);
            Assert.Equal("Invalid Pincode", (string)Api.PostJson("api/Common/MOBRegInput", new { Action = "StateCities", Pincode = "999999" })["Msg"]);

            // Pincode 560001 has two post offices, with office ids 1 and 2, and Museum Road comes
            // second in every listing.
            Assert.Equal(new[] { "Bengaluru GPO", "Museum Road" }, Api.PostJson("api/Common/Getstatecitypostal", new { Pincode = "560001" })["GetstatecitypostalOp"].Select(o => (string)o["PostalName"]));
            Assert.Equal(new[] { "560001", "560034" }, Api.PostInfo("GetPincodes", new { CityId = 1 }).Select(p => (string)p["Pincode"]));
            Assert.Equal(new[] { 1, 2 }, Api.PostInfo("GetPostalCodes", new { Pincode = "560001" }).Select(p => (int)p["OfficeId"]));
            Assert.Equal("Museum Road", (string)Api.PostJson("api/Common/MobGetPostalCodes", new { Pincode = "560001" })["MobGetPostalCodesoutput"][1]["Text"]);
        }

        [Fact]
        public void Proof_lists_for_address_and_age()
        {
            var both = Api.PostJson("api/Common/MOBRegAgeAdd", new { Action = "AgeAddressPrfs" });
            // Four address proofs and three age proofs. The root sponsor has no KYC items yet, so
            // that list is empty.
            Assert.Equal((4, 3), (both["MOBRegAddoutput"].Count(), both["MOBRegAgeoutput"].Count()));
            Assert.Equal("Birth Certificate", (string)both["MOBRegAgeoutput"][0]["AgeProofName"]);
            Assert.All(Api.PostJson("api/Common/GetAddressProof", new { Type = "Age" })["GetAddressProofoutput"], p => Assert.Equal("Age", (string)p["Type"]));
            var lists = Api.PostJson("api/Common/MOBGetAddressAgeProof", new { FBOID = RootSponsor });
            Assert.Equal((4, 3, 0), (lists["MOBGetAddressProofop"].Count(), lists["MOBGetAgeProofop"].Count(), lists["KYCItemsStatusop"].Count()));
        }

        [Fact]
        public void MobInsUpdFBO_saves_the_age_proof_registers_and_tells_the_sponsor()
        {
            // The sponsor is a fresh FBO, so its mailbox holds only the join notice checked below.
            var sponsor = NewFbo();
            var request = FboRequest((string)sponsor["FBONo"]);
            var answer = Api.PostJson("api/Common/MobInsUpdFBO", request);
            string fboNo = (string)answer["FBONo"];
            Assert.Equal(("Success", "25000.00"), ((string)answer["result"], (string)answer["PurchaseLimitFromMaster"]));
            string file = Api.Sql("SELECT AgeProof FROM FBO WHERE FBONo = '" + fboNo + "'");
            // The age proof is stored as "panpr_", twelve characters and ".jpg", and the file on
            // disk matches the uploaded bytes.
            Assert.Matches("^panpr_.{12}\\.jpg$", file);
            Assert.Equal(Convert.FromBase64String(Image), File.ReadAllBytes(Saved("RegDocs", file)));
            Assert.Contains("(FBO ID <b>" + fboNo + "</b>) has joined your team", Api.Mails((string)sponsor["Email"]).Single());
            // The new FBO can log in at once with the password from the request.
            Assert.Equal("SUCCESS", (string)Api.PostJson("api/Common/MobCustLogin", new { Type = 1, UserName = fboNo, Password = "fbo1" })["Res"]);

            // Each step below changes the same request. Resending it unchanged hits the PAN check
            // first.
            Assert.Equal("PAN already registered", (string)Api.PostJson("api/Common/MobInsUpdFBO", request)["result"]);
            request["PANNo"] = NewPan();
            request["SponsorNo"] = "910799999999";
            Assert.Equal("Invalid sponsor", (string)Api.PostJson("api/Common/MobInsUpdFBO", request)["result"]);
            // The sponsor is still unknown here, yet the answer is the empty-field message, so a
            // nine-digit mobile is caught before the sponsor check.
            request["Mobile1"] = "920000001";
            Assert.Equal("PAN/Mobile/Email is Empty Please try again", (string)Api.PostJson("api/Common/MobInsUpdFBO", request)["result"]);
        }

        [Fact]
        public void MobInsUpdFBORegi_and_InsUpdFBOJson_register_FBOs()
        {
            var regi = Api.PostJson("api/Common/MobInsUpdFBORegi", FboRequest());
            Assert.Equal("Success", (string)regi["result"]);
            var json = Api.PostJson("api/Common/InsUpdFBOJson", FboRequest());
            Assert.Equal("Success", (string)json["result"]);
            // Both endpoints wrote a row each, so the count over their two FBONos is 2.
            Assert.Equal("2", Api.Sql("SELECT COUNT(*) FROM FBO WHERE FBONo IN ('" + regi["FBONo"] + "', '" + json["FBONo"] + "')"));
        }

        [Fact]
        public void MobInsUpdFBOAddressProof_saves_the_file()
        {
            // Uploads the address proof on its own. The server names the file and returns that
            // name for the read-back.
            var answer = Api.PostJson("api/Common/MobInsUpdFBOAddressProof", new { AddressProof = Image });
            Assert.Equal("OK", (string)answer["result"]);
            Assert.Equal(Convert.FromBase64String(Image), File.ReadAllBytes(Saved("RegDocs", (string)answer["AddressProofName"])));
        }

        [Fact]
        public void GetMobFBOKYCNew_saves_five_files_that_MOBGetAddressAgeProof_lists()
        {
            string fboNo = (string)NewFbo()["FBONo"];
            // Sends both sides of the address and age proofs plus a scan copy, five images in all.
            var answer = Api.PostJson("api/Common/GetMobFBOKYCNew", new
            {
                FBOID = fboNo, AddressProofId = "1", AgeProofId = "6", ImageAddressAliasName = Image, ImageAddressAliasNameback = Image,
                ImageAgeAliasName = Image, ImageAgeAliasNameback = Image, Imagescancopy = Image
            });
            Assert.Equal(("SUCCESS", fboNo), ((string)answer["result"], (string)answer["FBOId"]));
            var items = Api.PostJson("api/Common/MOBGetAddressAgeProof", new { FBOID = fboNo })["KYCItemsStatusop"];
            // The five KYC items come back in TypeId order 1 to 5, each naming a file under
            // FBO_Documents/KYC. The fifth, the scan copy by this order, is stored as a PDF.
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, items.Select(i => (int)i["TypeId"]));
            Assert.All(items, i => Assert.True(File.Exists(Saved("FBO_Documents/KYC", (string)i["Msg"]))));
            Assert.EndsWith(".pdf", (string)items[4]["Msg"]);
            // FBOID "0" with no images answers FAILED.
            Assert.Equal("FAILED", (string)Api.PostJson("api/Common/GetMobFBOKYCNew", new { FBOID = "0" })["result"]);
        }
    }
}
