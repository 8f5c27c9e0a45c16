/*
 * Drives the payment gateway callbacks against a running server and checks what each one leaves
 * behind. PendingOrder creates an FBO, holds stock and generates an order that is still waiting
 * for its gateway. PostPaytm then replays a gateway post, signed with a chosen key, and PostForm
 * posts unsigned fields the same way. Both keep the redirect so a test can read where the server
 * sends the browser or app. Each test then reads bill, wallet, stock and mail state through SQL
 * queries and the captured mailboxes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SyneLin.Tests
{
    public class PaymentTests
    {
        /// <summary>
        /// Key used to sign posts that the server must accept; the forged case in the failure test
        /// signs with a different key and expects a mismatch.
        /// </summary>
        const string MerchantKey = "YOUR_PAYTM_MERCHANT_KEY";

        /// <summary>An order of one Forever Fiber (1425.00) by a new FBO, waiting for its gateway; the wallet pays what it holds.</summary>
        static (string User, string Email, string OrderNo, string Amount) PendingOrder(decimal wallet = 0, string pgType = "2")
        {
            // pgType is passed to FboWithWallet unchanged; the Paytm tests keep the default, while
            // the Atom test passes "1".
            var fbo = OrderTests.FboWithWallet(wallet, pgType);
            string user = (string)fbo["FBONo"];
            // The wallet fields are sent only when the wallet holds money, because a wallet order
            // also needs the OTP that WalletOtp supplies.
            var order = Api.PostJson("api/Common/MobGenerateOrder", wallet > 0
                ? (object)new { CustID = user, aS_NEWGUID = OrderTests.Hold(user, (3, 1)), UseWallet = "1", WalletOTP = OrderTests.WalletOtp(user) }
                : new { CustID = user, aS_NEWGUID = OrderTests.Hold(user, (3, 1)) });
            // BalPmtAmt is what the gateway still has to pay: with wallet 500 it is 1425.00 - 500
            // = 925.00, as the first test asserts.
            return (user, (string)fbo["Email"], (string)order["OrderNo"], (string)order["BalPmtAmt"]);
        }

        /// <summary>Posts the form that Paytm posts, signed with the key as the gateway signs it.</summary>
        static HttpResponseMessage PostPaytm(string path, string key, params (string Name, string Value)[] fields)
        {
            var form = fields.ToDictionary(f => f.Name, f => f.Value);
            // The checksum is computed over a fresh copy of the fields before CHECKSUMHASH is
            // added, so the hash never covers itself.
            form["CHECKSUMHASH"] = paytm.CheckSum.generateCheckSum(key, fields.ToDictionary(f => f.Name, f => f.Value));
            // With automatic redirects off, the test sees the 302 Found and its Location header
            // instead of the page it points to.
            return new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }).PostAsync(Api.Root + path, new FormUrlEncodedContent(form)).Result;
        }

        static HttpResponseMessage PostForm(string path, params (string Name, string Value)[] fields)
        {
            // Posts the fields unsigned, for the Atom callbacks, again without following the
            // redirect.
            return new HttpClient(new HttpClientHandler { AllowAutoRedirect = false })
                .PostAsync(Api.Root + path, new FormUrlEncodedContent(fields.ToDictionary(f => f.Name, f => f.Value))).Result;
        }

        /// <summary>
        /// Reads the order's bill status ("PENDING", "PAID" or "FAILED" in these tests) straight
        /// from the database.
        /// </summary>
        static string BillStatus(string orderNo)
        {
            return Api.Sql("SELECT BillStatus FROM Bill WHERE OrderNo = '" + orderNo + "'");
        }

        [Fact]
        public void ReturnResponsePAYTM_success_settles_the_order_debits_the_wallet_and_mails()
        {
            var o = PendingOrder(500);
            Assert.Equal("925.00", o.Amount);
            var answer = PostPaytm("api/PaymentGateway/ReturnResponsePAYTM", MerchantKey, ("ORDERID", o.OrderNo), ("MID", "YOUR_PAYTM_MID"), ("TXNID", "T1"),
                ("TXNAMOUNT", o.Amount), ("STATUS", "TXN_SUCCESS"), ("RESPCODE", "01"), ("RESPMSG", "Txn Success"));
            Assert.Equal(HttpStatusCode.Found, answer.StatusCode);
            Assert.Equal("http://127.0.0.1:8080/PayMentStatus?Msg=Payment%20successful&Status=SUCCESS", answer.Headers.Location.AbsoluteUri);
            Assert.Equal("PAID", BillStatus(o.OrderNo));
            // The FBO received 500 and the order spent it, so the signed amounts in WalletTxn add
            // up to zero.
            Assert.Equal("0.00", Api.Sql("SELECT SUM(Amount) FROM WalletTxn WHERE UserNo = '" + o.User + "'"));
            // In this mailbox, entry 1 is the order confirmation and entry 2 is the wallet debit
            // notice naming the invoice read below.
            var mails = Api.Mails(o.Email, 3);
            Assert.Contains("Your Aloe Store Order: " + o.OrderNo + " (Pick Up at Counter)", mails[1]);
            string invoice = Api.Sql("SELECT InvNo FROM Invoice i JOIN Bill b ON b.BillID = i.BillID WHERE b.OrderNo = '" + o.OrderNo + "'");
            Assert.Contains("Rs. 500.00 of your SOLSANIX wallet paid for invoices " + invoice + ". Your wallet", mails[2]);
        }

        [Fact]
        public void ReturnResponsePAYTM_failure_frees_the_stock_and_a_bad_checksum_changes_nothing()
        {
            // Each pending order holds one unit of the same pair that PendingOrder passes to Hold,
            // so availability drops by one.
            int available = int.Parse(Api.Sql("SELECT AvailQty(3, 1)"));
            var failed = PendingOrder();
            Assert.Equal((available - 1).ToString(), Api.Sql("SELECT AvailQty(3, 1)"));
            var answer = PostPaytm("api/PaymentGateway/ReturnResponsePAYTM", MerchantKey, ("ORDERID", failed.OrderNo), ("TXNAMOUNT", failed.Amount), ("STATUS", "TXN_FAILURE"), ("RESPMSG", "Declined"));
            Assert.EndsWith("Msg=Payment%20failed&Status=FAILED", answer.Headers.Location.AbsoluteUri);
            // A failed payment marks the bill FAILED and returns the held unit, so availability is
            // back to its starting value.
            Assert.Equal(("FAILED", available.ToString()), (BillStatus(failed.OrderNo), Api.Sql("SELECT AvailQty(3, 1)")));

            var forged = PendingOrder();
            // Signed with the wrong key: the server redirects to FAILED but leaves the bill
            // PENDING and records the mismatch in the RESPONSE row of PGTransLog.
            answer = PostPaytm("api/PaymentGateway/ReturnResponsePAYTM", "WRONG_KEY", ("ORDERID", forged.OrderNo), ("TXNAMOUNT", forged.Amount), ("STATUS", "TXN_SUCCESS"));
            Assert.Contains("Status=FAILED", answer.Headers.Location.AbsoluteUri);
            Assert.Equal(("PENDING", "PENDING CheckSum Mismatched"), (BillStatus(forged.OrderNo), Api.Sql("SELECT CONCAT(STATUS, ' ', Description) FROM PGTransLog WHERE ORDERID = '" + forged.OrderNo + "' AND Stage = 'RESPONSE'")));

            // Correctly signed, but the amount 1.00 does not match the order's 1425.00, so the
            // bill becomes FAILED and no mail is sent.
            PostPaytm("api/PaymentGateway/ReturnResponsePAYTM", MerchantKey, ("ORDERID", forged.OrderNo), ("TXNAMOUNT", "1.00"), ("STATUS", "TXN_SUCCESS"));
            Assert.Equal("FAILED", BillStatus(forged.OrderNo));
            Assert.Empty(Api.Mails(forged.Email));
        }

        [Fact]
        public void MobReturnResponsePAYTM_redirects_the_app_to_its_result_page()
        {
            var o = PendingOrder();
            // Same signed form as the web callback, but the redirect goes to the app's result page
            // on the shop host.
            var answer = PostPaytm("api/PaymentGateway/MobReturnResponsePAYTM", MerchantKey, ("ORDERID", o.OrderNo), ("TXNAMOUNT", o.Amount), ("STATUS", "TXN_SUCCESS"));
            Assert.Equal("https://staging.shop.example/PGOrderResponse.aspx?Msg=Payment%20successful&Status=SUCCESS", answer.Headers.Location.AbsoluteUri);
            Assert.Equal("PAID", BillStatus(o.OrderNo));
        }

        [Fact]
        public void MobReturnResponsePAYTMUPDATE_takes_the_apps_result()
        {
            var paid = PendingOrder();
            // The app reports its result as JSON without a checksum, and the server answers in
            // JSON instead of redirecting.
            var answer = Api.PostJson("api/PaymentGateway/MobReturnResponsePAYTMUPDATE", new { ORDERID = paid.OrderNo, MID = "YOUR_PAYTM_MID", TXNAMOUNT = paid.Amount, STATUS = "TXN_SUCCESS", RESPMSG = "Txn Success" });
            Assert.Equal(("SUCCESS", "Payment successful", "PAID"), ((string)answer["Status"], (string)answer["Msg"], BillStatus(paid.OrderNo)));
            Assert.Single(Api.Mails(paid.Email));
            var failed = PendingOrder();
            answer = Api.PostJson("api/PaymentGateway/MobReturnResponsePAYTMUPDATE", new { ORDERID = failed.OrderNo, STATUS = "TXN_FAILURE", RESPMSG = "Declined" });
            Assert.Equal(("FAILED", "FAILED"), ((string)answer["Status"], BillStatus(failed.OrderNo)));
        }

        [Fact]
        public void MobReturnResponsePAYTMUPDATETest_mails_a_sample_on_success_and_logs_a_failure()
        {
            int before = Api.Mails("sample.user@mailhost.example").Length;
            // On success this endpoint answers with no Status and sends one sample mail to a fixed
            // inbox, even for an order number that does not exist.
            Assert.Null((string)Api.PostJson("api/PaymentGateway/MobReturnResponsePAYTMUPDATETest", new { ORDERID = "X1", STATUS = "TXN_SUCCESS" })["Status"]);
            Assert.Equal(before + 1, Api.Mails("sample.user@mailhost.example").Length);
            var failed = PendingOrder();
            // A failure still updates the real bill of the given order.
            Assert.Equal("FAILED", (string)Api.PostJson("api/PaymentGateway/MobReturnResponsePAYTMUPDATETest", new { ORDERID = failed.OrderNo, STATUS = "TXN_FAILURE" })["Status"]);
            Assert.Equal("FAILED", BillStatus(failed.OrderNo));
        }

        [Fact]
        public void Atom_callbacks_settle_orders_at_their_return_URLs()
        {
            var web = PendingOrder(0, "1");
            // Atom fields: mer_txn carries the order number and f_code "Ok" marks success.
            var answer = PostForm("api/PaymentGateway/ReturnResponseAtom", ("mmp_txn", "M1"), ("mer_txn", web.OrderNo), ("amt", web.Amount), ("f_code", "Ok"), ("bank_name", "Bank"), ("desc", "Success"));
            Assert.Equal(("https://staging.shop.example/PayMentStatus?Msg=Payment%20successful&Status=SUCCESS", "PAID"), (answer.Headers.Location.AbsoluteUri, BillStatus(web.OrderNo)));
            Assert.Single(Api.Mails(web.Email));

            var app = PendingOrder(0, "1");
            // f_code "F" is a failure, redirected to the app result page with the bill marked
            // FAILED.
            answer = PostForm("api/PaymentGateway/MobReturnResponseAtom", ("mer_txn", app.OrderNo), ("amt", app.Amount), ("f_code", "F"), ("desc", "Cancelled"));
            Assert.Equal(("https://staging.shop.example/PGOrderResponse.aspx?Msg=Payment%20failed&Status=FAILED", "FAILED"), (answer.Headers.Location.AbsoluteUri, BillStatus(app.OrderNo)));

            var mailed = PendingOrder(0, "1");
            // An ampersand in the last name checks that the HTML order mail escapes it as &amp;.
            Api.Sql("UPDATE Users SET LastName = 'Rose & Lily' WHERE UserNo = '" + mailed.User + "';");
            int before = Api.Mails("orders@mailhost.example").Length;
            PostForm("api/PaymentGateway/ReturnResponseAtomWithEmail", ("mer_txn", mailed.OrderNo), ("amt", mailed.Amount), ("f_code", "Ok"), ("desc", "Success"));
            var mails = Api.Mails("orders@mailhost.example");
            Assert.Equal(before + 1, mails.Length);
            Assert.Contains("your order no. " + mailed.OrderNo, mails.Last());
            Assert.Contains(" Rose &amp; Lily,</strong>", mails.Last());
            Assert.Contains("Forever Fiber", mails.Last());
        }

        [Fact]
        public void CRReturnResponsePAYTM_credits_each_stockist_payment_and_sends_it_to_its_page()
        {
            string stockist = (string)RegistrationTests.NewFbo()["FBONo"], id = Api.Unique();
            // Four stockist payments: types 1 to 3 each once, plus a second type 2 row of 4000
            // that is later failed.
            Api.Sql("INSERT INTO StockistPayment (OrderNo, UserNo, OrderType, Amount) VALUES ('S1" + id + "', '" + stockist + "', 1, 1000), ('S2" + id + "', '" + stockist
                + "', 2, 2000), ('S3" + id + "', '" + stockist + "', 3, 3000), ('S4" + id + "', '" + stockist + "', 2, 4000);");
            // Indexed by OrderType - 1, giving the page each successful type returns to.
            string[] pages = { "superstockists/EWalletRequest", "stockist/EWalletRequest", "stockist/SecurityDepositRequest" };
            for (int type = 1; type <= 3; type++)
            {
                var paid = PostPaytm("api/PaymentGateway/CRReturnResponsePAYTM", MerchantKey, ("ORDERID", "S" + type + id), ("TXNAMOUNT", (type * 1000) + ".00"), ("STATUS", "TXN_SUCCESS"));
                Assert.StartsWith("http://127.0.0.1:8080/" + pages[type - 1] + "?OrderType=" + type + "&Msg=", paid.Headers.Location.AbsoluteUri);
                // The redirect ends with the BillID that the server wrote into the StockistPayment
                // row.
                Assert.EndsWith("&Status=SUCCESS&BillID=" + Api.Sql("SELECT BillID FROM StockistPayment WHERE OrderNo = 'S" + type + id + "'"), paid.Headers.Location.AbsoluteUri);
            }
            // Types 1 and 2 credit EWALLET (1000 + 2000 = 3000), and type 3 credits DEPOSIT
            // (3000). DESC order puts EWALLET first, and the failed S4 row adds nothing.
            Assert.Equal("EWALLET 3000.00, DEPOSIT 3000.00", Api.Sql("SELECT GROUP_CONCAT(CONCAT(Account, ' ', Total) ORDER BY Account DESC SEPARATOR ', ') FROM (SELECT Account, SUM(Amount) AS Total FROM StockistLedger WHERE UserNo = '" + stockist + "' GROUP BY Account) t"));
            var failed = PostPaytm("api/PaymentGateway/CRReturnResponsePAYTM", MerchantKey, ("ORDERID", "S4" + id), ("TXNAMOUNT", "4000.00"), ("STATUS", "TXN_FAILURE"), ("RESPMSG", "Declined"));
            // A failure redirects with OrderType=0, BillID=0 and the gateway's RESPMSG as Msg.
            Assert.EndsWith("stockist/EWalletRequest?OrderType=0&Msg=Declined&Status=FAILED&BillID=0", failed.Headers.Location.AbsoluteUri);
            // An order number that matches no stockist payment sends the browser to the stockist
            // login page.
            Assert.Contains("stockist/login?OrderType=0", PostPaytm("api/PaymentGateway/CRReturnResponsePAYTM", MerchantKey, ("ORDERID", "NONE"), ("STATUS", "TXN_SUCCESS")).Headers.Location.AbsoluteUri);
        }

        [Fact]
        public void PAYMENTSELECT_lists_the_gateways_answers_and_Paymentchecking_the_Atom_post_data()
        {
            var o = PendingOrder();
            PostPaytm("api/PaymentGateway/ReturnResponsePAYTM", MerchantKey, ("ORDERID", o.OrderNo), ("TXNAMOUNT", o.Amount), ("STATUS", "TXN_SUCCESS"));
            // PAYMENTSELECT lists each order with the gateway's STATUS beside the bill's
            // PaymentStatus.
            var row = Api.PostJson("api/Common/PAYMENTSELECT", "").First(p => (string)p["OrderNo"] == o.OrderNo);
            Assert.Equal(("TXN_SUCCESS", "PAID"), ((string)row["STATUS"], (string)row["PaymentStatus"]));
            // Paymentchecking returns the Atom post data as a string, which carries a fixed txnid.
            Assert.Contains("&txnid=ORD12345&", (string)Api.PostJson("api/Common/Paymentchecking", ""));
        }

        [Fact]
        public void Wallet_desks_give_the_balance_and_an_OTP_that_a_new_one_replaces()
        {
            var fbo = OrderTests.FboWithWallet(750);
            string user = (string)fbo["FBONo"];
            string email = (string)fbo["Email"];
            var web = Api.PostInfo("SOLSANIXWalletDeskTop", new { UserNo = user })["Table"][0];
            Assert.Equal((750m, 750m), ((decimal)web["AvlAmount"], (decimal)web["TotalBal"]));
            // The web desk mails the OTP and does not return it.
            Assert.Null(web["OTP"]);
            Assert.Contains("Your OTP to use your SOLSANIX wallet is <b>", Api.Mails(email).Single());

            var app = Api.PostJson("api/Common/MobSOLSANIXWalletDeskTop", new { FBONo = user });
            // The app desk returns the balances with an empty OTP and mails a new one.
            Assert.Equal(("750.00", "750.00", ""), ((string)app["NineMonthsAvl"], (string)app["TotalBal"], (string)app["OTP"]));
            var resent = Api.PostJson("api/Common/MobSOLSANIXWalletDeskTopROTP", new { FBONo = user });
            Assert.Equal("", (string)resent["OTP"]);
            // The three mails are the web desk OTP, the app desk OTP and the resent OTP, in that
            // order.
            var mails = Api.Mails(email, 3);
            string guid = OrderTests.Hold(user, (4, 1));
            // The app desk OTP in entry 1 has been replaced by the resent one, so it is refused,
            // and only the newest OTP in entry 2 is accepted.
            Assert.Equal("Invalid wallet OTP", (string)Api.PostJson("api/Common/MobGenerateOrder", new { CustID = user, aS_NEWGUID = guid, UseWallet = "1", WalletOTP = AccountTests.OtpIn(mails[1]) })["Msg"]);
            Assert.Equal("SUCCESS", (string)Api.PostJson("api/Common/MobGenerateOrder", new { CustID = user, aS_NEWGUID = guid, UseWallet = "1", WalletOTP = AccountTests.OtpIn(mails[2]) })["Status"]);
        }
    }
}
