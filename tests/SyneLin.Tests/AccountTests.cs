using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SyneLin.Tests
{
    public class AccountTests
    {
        static readonly Random random = new Random();

        /// <summary>A new customer through CustRegister; returns its e-mail, mobile, password and user number.</summary>
        internal static (string Email, string Mobile, string Password, string UserNo) NewCustomer(object extra = null)
        {
            // E-mail and password carry Api.Unique so every call gets a fresh address, and Mails
            // matches on "X-RcptTo: " plus that address, so mail sent for other tests never shows
            // up here. The mobile is "9" followed by nine digits from 100000000 to 999999998 (the
            // upper bound of Next is exclusive), for example 9123456789. It is unique only by
            // chance, and a repeat fails the SUCCESS assert because CustRegister refuses a
            // registered mobile.
            string email = "c" + Api.Unique() + "@mail.example", mobile = "9" + random.Next(100000000, 999999999), password = "pw" + Api.Unique();
            var request = JObject.FromObject(new { FirstName = "Cust", LastName = "Tester", Email = email, Mobile = mobile, Password = password, Pincode = "560001" });
            // Merge adds or overrides fields, so Pincode "400050" replaces the default "560001",
            // and the security question fields are simply added.
            if (extra != null) request.Merge(JObject.FromObject(extra));
            var row = Api.PostInfo("CustRegister", request)[0];
            Assert.Equal("SUCCESS", (string)row["Res"]);
            return (email, mobile, password, (string)row["UserNo"]);
        }

        internal static string OtpIn(string mail)
        {
            // Takes the first six-digit number set in <b>. It gives an empty string when there is
            // none, which the length and equality asserts then catch.
            return Regex.Match(mail, @"<b>(\d{6})</b>").Groups[1].Value;
        }

        [Fact]
        public void CustLogin_type1_mails_the_login_OTP_that_type2_confirms_once()
        {
            var c = NewCustomer();
            var row = Api.PostInfo("CustLogin", new { Type = 1, UserName = c.Email, Password = c.Password })[0];
            Assert.Equal("SUCCESS", (string)row["Res"]);
            // Single, because a fresh address should have received exactly this one login mail.
            string otp = OtpIn(Api.Mails(c.Email).Single());
            Assert.Equal(6, otp.Length);
            // The OTP must reach the user only by mail, never in the response.
            Assert.DoesNotContain(otp, row.ToString());
            // The OTP mailed to the e-mail address is confirmed with the mobile as user name. The
            // repeat below must fail, because each OTP works only once.
            Assert.Equal("SUCCESS", (string)Api.PostInfo("CustLogin", new { Type = 2, UserName = c.Mobile, OTP = otp })[0]["Res"]);
            Assert.Equal("Invalid OTP", (string)Api.PostInfo("CustLogin", new { Type = 2, UserName = c.Mobile, OTP = otp })[0]["Msg"]);
        }

        [Fact]
        public void CustLogin_refuses_a_wrong_password_or_user_and_an_empty_Info()
        {
            var c = NewCustomer();
            var row = Api.PostInfo("CustLogin", new { Type = 1, UserName = c.Email, Password = "wrong" })[0];
            Assert.Equal(("FAILED", "Invalid password"), ((string)row["Res"], (string)row["Msg"]));
            Assert.Equal("Invalid user name", (string)Api.PostInfo("CustLogin", new { Type = 1, UserName = "nobody" + Api.Unique(), Password = "x" })[0]["Msg"]);
            // Neither refusal may send mail. Mails polls for about two seconds before it returns
            // the empty list.
            Assert.Empty(Api.Mails(c.Email));
            Assert.Equal(HttpStatusCode.NotFound, Api.Post("api/Common/CustLogin", new { Info = "" }).StatusCode);
        }

        [Fact]
        public void CustLogin_type6_mails_a_reset_OTP_that_resets_the_password_until_it_expires()
        {
            var c = NewCustomer();
            var sent = Api.PostInfo("CustLogin", new { Type = 6, UserName = c.Email })[0];
            string mail = Api.Mails(c.Email).Single();
            Assert.Contains("Subject: Your Greenleaf Shop Password Reset", mail);
            Assert.Contains("Dear Cust,</p><p>Your OTP to reset your Greenleaf Shop password is <b>" + OtpIn(mail) + "</b>", mail);
            Assert.Equal("SUCCESS", (string)sent["Res"]);
            Assert.DoesNotContain(OtpIn(mail), sent.ToString());
            Assert.Equal("SUCCESS", (string)Api.PostInfo("CustLogin", new { Type = 4, UserName = c.Email, OTP = OtpIn(mail), NewPassword = "new1" })[0]["Res"]);
            Assert.Equal("SUCCESS", (string)Api.PostInfo("CustLogin", new { Type = 1, UserName = c.Email, Password = "new1" })[0]["Res"]);

            Api.PostInfo("CustLogin", new { Type = 6, UserName = c.Email });
            // Waits for the third mail to this address: the first reset, the login OTP sent by the
            // type 1 login above, then this second reset.
            string otp = OtpIn(Api.Mails(c.Email, 3).Last());
            // Moves the expiry into the past instead of waiting for it. The OTP value is the six
            // digits matched by OtpIn.
            Api.Sql("UPDATE OTP SET ExpiresAt = NOW() - INTERVAL 1 MINUTE WHERE OTP = '" + otp + "' AND UsedAt IS NULL;");
            var row = Api.PostInfo("CustLogin", new { Type = 4, UserName = c.Email, OTP = otp, NewPassword = "new2" })[0];
            // The failure carries MOBILEOTPExpired = 1 besides the message.
            Assert.Equal(("FAILED", "OTP expired", 1), ((string)row["Res"], (string)row["Msg"], (int)row["MOBILEOTPExpired"]));
        }

        [Fact]
        public void The_OTP_mail_helpers_are_no_routes_that_mail_what_a_caller_posts()
        {
            string to = "f" + Api.Unique() + "@mail.example";
            // None of these names may answer as a route, and the address must get no mail from any
            // of them.
            foreach (string helper in new[] { "DynamicForgotOTPSending", "EmailverificationMailThroughApp", "EmailverificationMailThroughAppMobile", "MobileverificationMailThroughApp", "EmailverificationMailThroughApptest" })
                Assert.Equal(HttpStatusCode.NotFound, Api.PostQuery("api/Common/" + helper, ("Name", "Asha"), ("SponFname", "Asha"), ("OTP", "123456"), ("EOTP", "123456"), ("MobileOTP", "123456"), ("Email", to)).StatusCode);
            Assert.Empty(Api.Mails(to));
        }

        [Fact]
        public void MobCustLogin_type1_and_MobCustLoginPwd_type5_mail_their_OTPs()
        {
            var c = NewCustomer();
            var login = Api.PostJson("api/Common/MobCustLogin", new { Type = 1, UserName = c.Mobile, Password = c.Password });
            // Customer user numbers begin with "C".
            Assert.Equal(("SUCCESS", "C"), ((string)login["Res"], ((string)login["UserNo"]).Substring(0, 1)));
            var forgot = Api.PostJson("api/Common/MobCustLoginPwd", new { Type = 5, UserName = c.Mobile });
            var mails = Api.Mails(c.Email);
            // Mails orders by delivery time, so the login OTP comes before the reset.
            Assert.Equal(2, mails.Length);
            Assert.Contains("Subject: Your Greenleaf Shop Login OTP", mails[0]);
            Assert.Contains("Subject: Your Greenleaf Shop Password Reset", mails[1]);
            // The OTP field is still in the responses but must be empty.
            Assert.Equal(("", ""), ((string)login["OTP"], (string)forgot["OTP"]));
            Assert.Equal("SUCCESS", (string)Api.PostJson("api/Common/MobCustLogin", new { Type = 2, UserName = c.Mobile, OTP = OtpIn(mails[0]) })["Res"]);
        }

        [Fact]
        public void MobCustLoginchangepassword_changes_the_password_that_logs_in()
        {
            var c = NewCustomer();
            var changed = Api.PostJson("api/Common/MobCustLoginchangepassword", new { Type = 3, UserName = c.Email, Password = c.Password, NewPassword = "changed" });
            Assert.Equal("Password changed", (string)changed["Msg"]);
            Assert.Equal("Invalid password", (string)Api.PostJson("api/Common/MobCustLogin", new { Type = 1, UserName = c.Email, Password = c.Password })["Msg"]);
            Assert.Equal("SUCCESS", (string)Api.PostJson("api/Common/MobCustLogin", new { Type = 1, UserName = c.Email, Password = "changed" })["Res"]);
            var refused = Api.PostJson("api/Common/MobCustLoginchangepassword", new { Type = 3, UserName = c.Email, Password = "wrong", NewPassword = "x" });
            Assert.Equal(("FAILED", "Invalid password"), ((string)refused["Res"], (string)refused["Msg"]));
        }

        [Fact]
        public void CustRegister_refuses_an_e_mail_or_mobile_already_registered()
        {
            var c = NewCustomer();
            Assert.Equal("E-mail already registered", (string)Api.PostInfo("CustRegister", new { FirstName = "X", Email = c.Email, Password = "p" })[0]["Msg"]);
            Assert.Equal("Mobile already registered", (string)Api.PostInfo("CustRegister", new { FirstName = "X", Mobile = c.Mobile, Password = "p" })[0]["Msg"]);
        }

        [Fact]
        public void App_session_notifications_security_answer_and_logout()
        {
            // The extra fields are merged into the registration; question id 2 is expected to read
            // back as the food question.
            var c = NewCustomer(new { SecurityQuestionId = 2, SecurityAnswer = "dosa" });
            int id = (int)Api.PostJson("api/Common/MobCustLogin", new { Type = 1, UserName = c.Email, Password = c.Password })["Id"];
            var secu = Api.PostJson("api/Common/MobSecuAnswer", new { UserName = c.Mobile });
            Assert.Equal(("SUCCESS", "What is your favourite food?", "dosa"), ((string)secu["result"], (string)secu["Question"], (string)secu["Answer"]));
            Assert.Equal(0, (int)Api.PostJson("api/Common/MobUpdateAppNot", new { UserId = id.ToString(), AppNotification = "0", DeviceId = "d1" })[0]["AppNotification"]);
            Assert.Equal(HttpStatusCode.NotFound, Api.Post("api/Common/MobUpdateAppNot", new { UserId = "" }).StatusCode);
            Assert.Equal("Logged out", (string)Api.PostJson("api/Common/MobCustLogout", new { UserId = id.ToString() })[0]["Msg"]);
            // UserId "0" matches no user.
            Assert.Equal("Invalid user", (string)Api.PostJson("api/Common/MobCustLogout", new { UserId = "0" })[0]["Msg"]);
        }

        [Fact]
        public void EmailTesting_and_checkMailMalli_send_their_test_mails()
        {
            string to = "m" + Api.Unique() + "@mail.example";
            Assert.Contains("YES MAIL RECEIVED TO :" + to, (string)Api.PostJson("api/Common/EmailTesting", new { EmailId = to })["Msg"]);
            Assert.Contains("Subject: EMAIL TESTING SOLSANIX", Api.Mails(to).Single());
            // Takes an empty body and answers 204. Its mail goes to a fixed address, so NotEmpty
            // may also count mail left by earlier runs.
            Assert.Equal(HttpStatusCode.NoContent, Api.Post("api/Common/checkMailMalli", "").StatusCode);
            Assert.NotEmpty(Api.Mails("tester@mail.example"));
        }

        [Fact]
        public void SmsThroughGateWay_sends_the_message_to_the_gateway()
        {
            string text = "Your OTP is " + Api.Unique();
            Api.PostQuery("api/Common/SmsThroughGateWay", ("Mobiles", "9000000001"), ("Message", text), ("TemplateId", "T42"));
            var sent = Api.StandInRequests().Single(r => (string)r["message"] == text);
            Assert.Equal(("9000000001", "T42", 200), ((string)sent["destination"], (string)sent["tempid"], (int)sent["status"]));
            Assert.StartsWith("1701|9000000001|", (string)sent["answer"]);
        }

        [Fact]
        public void DoEncryption_then_doDecryption_give_back_the_JSON()
        {
            // The round trip holds only with the same token on both calls.
            string cipher = (string)Api.PostQueryJson("api/Common/doEncryption", ("jsonstring", "{\"a\":1}"), ("token", "tok"));
            Assert.Equal("{\"a\":1}", (string)Api.PostQueryJson("api/Common/doDecryption", ("encryptedString", cipher), ("token", "tok")));
        }
    }
}
