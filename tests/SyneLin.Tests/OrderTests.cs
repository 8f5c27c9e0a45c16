/*
 * Drives the cart-to-order flow. MobCheckAvailStock prices and checks lines; MobBlockAvailStock
 * and BlockAvailStock hold stock under an aS_NEWGUID; MobGenerateOrder and GenerateOrder turn a
 * held cart into an order, paid from the wallet or through the gateway set for the FBO. The
 * helpers build that state in the order the API needs: FboWithWallet credits the wallet through
 * SQL and picks the gateway, Hold reserves stock, WalletOtp asks for the OTP and reads it from the
 * mail, and ShipTo saves a default address. Gateway traffic is checked through Api.StandInRequests
 * and the PGTransLog table, and Paytm signatures through paytm.CheckSum.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SyneLin.Tests
{
    public class OrderTests
    {
        /// <summary>A new FBO whose wallet holds a bonus (a client cannot credit a wallet).</summary>
        internal static JObject FboWithWallet(decimal bonus, string pgType = "2")
        {
            var fbo = RegistrationTests.NewFbo();
            string no = (string)fbo["FBONo"];
            Api.Sql("INSERT INTO WalletTxn (UserNo, Amount, TxnType) VALUES ('" + no + "', " + bonus + ", 'BONUS');");
            Api.PostInfo("UpdateFBOPaymentGateway", new { FBONo = no, PGType = pgType });
            return fbo;
        }

        /// <summary>Holds the items for the user and returns the cart's aS_NEWGUID.</summary>
        internal static string Hold(string user, params (int ProductId, int Qty)[] items)
        {
            var held = Api.PostJson("api/Common/MobBlockAvailStock", new { FBONo = user, Items = items.Select(i => new { i.ProductId, i.Qty }) });
            // Asserts the hold at once, so a refused hold fails here rather than later at the
            // order; only the first answer row is read.
            Assert.Equal("SUCCESS", (string)held[0]["result"]);
            return (string)held[0]["aS_NEWGUID"];
        }

        /// <summary>The wallet OTP that MobSOLSANIXWalletDeskTop mails to the user.</summary>
        internal static string WalletOtp(string user)
        {
            string email = Api.Sql("SELECT Email FROM Users WHERE UserNo = '" + user + "';");
            // Count 0 makes Api.Mails return without waiting; the following call then waits for
            // exactly one more mail.
            int mails = Api.Mails(email, 0).Length;
            // The OTP field in the answer stays empty, so the code can only be read from the mail.
            Assert.Equal("", (string)Api.PostJson("api/Common/MobSOLSANIXWalletDeskTop", new { FBONo = user })["OTP"]);
            return AccountTests.OtpIn(Api.Mails(email, mails + 1).Last());
        }

        internal static int ShipTo(string user, string pincode = "560034")
        {
            // IsDefault "1" makes this the default address; the ID of the new row is returned for
            // use as ShipID.
            return (int)Api.PostJson("api/Common/MobShippingAddress", new { FBONo = user, Name = "Home", Residence = "9 Park St", MobileNo = "9000000000", Pincode = pincode, PostOfficeId = "3", IsDefault = "1" })["MobShippingAddin"][0]["ID"];
        }

        /// <summary>The parameters that the store signs for a Paytm payment of an order.</summary>
        static Dictionary<string, string> PaytmSigned(string orderNo, string custId, string amount)
        {
            // The fields the store signs for Paytm. The web GenerateOrder check adds MOBILE_NO and
            // EMAIL to them before verifying.
            return new Dictionary<string, string>
            {
                { "MID", "YOUR_PAYTM_MID" }, { "ORDER_ID", orderNo }, { "CUST_ID", custId }, { "TXN_AMOUNT", amount }, { "CHANNEL_ID", "WAP" }, { "INDUSTRY_TYPE_ID", "Retail" },
                { "WEBSITE", "APPSTAGING" }, { "CALLBACK_URL", "http://127.0.0.1:8080/api/PaymentGateway/ReturnResponsePAYTM" }
            };
        }

        static JToken Line(JToken check, int productId)
        {
            // Single throws unless the product appears on exactly one line.
            return check["MobCheckAvailStockOP"].Single(l => (int)l["productId"] == productId);
        }

        [Fact]
        public void MobCheckAvailStock_prices_each_line_and_refuses_too_little_stock()
        {
            string user = (string)RegistrationTests.NewFbo()["FBONo"];
            var check = Api.PostJson("api/Common/MobCheckAvailStock", new { FBONo = user, Items = new[] { new { ProductId = 1, Qty = 2 }, new { ProductId = 5, Qty = 1 } } });
            var gel = Line(check, 1);
            // Two gels: MRP 3600 (1800 each), a 360 discount (10%), net 3240, and GST included at
            // 12%: 3240 × 12 / 112 = 347.14.
            Assert.Equal(("SUCCESS", "3600.00", "360.00", "3240.00", "347.14"), ((string)gel["result"], (string)gel["totalMRP"], (string)gel["discountAmt"], (string)gel["netAmt"], (string)gel["gstAmt"]));
            Assert.Equal((6m, 6m, 0.21m, 0m), ((decimal)gel["cgstPer"], (decimal)gel["sgstPer"], (decimal)gel["invoiceCCtotal"], (decimal)gel["deliveryCharges"]));
            // Product 5 has none at this user's branch, so its line is refused while the gel line
            // still succeeds.
            Assert.Equal(("FAILED", "Only 0 in stock"), ((string)Line(check, 5)["result"], (string)Line(check, 5)["msg"]));

            var small = Line(Api.PostJson("api/Common/MobCheckAvailStock", new { FBONo = user, Items = new[] { new { ProductId = 4, Qty = 1 } } }), 4);
            // A 900 lotion alone draws a delivery charge of 100, making a final net of 1000.
            Assert.Equal(("100.00", "1000.00"), ((string)small["deliveryCharges"], (string)small["finalNetAmt"]));
            var counter = Line(Api.PostJson("api/Common/MobCheckAvailStock", new { FBONo = user, DeliveryType = "Counter", Items = new[] { new { ProductId = 4, Qty = 1 } } }), 4);
            // Counter pickup drops the delivery charge.
            Assert.Equal(("0.00", "Counter"), ((string)counter["deliveryCharges"], (string)counter["Delv_Type"]));
            // Product 4 is limited to 10 a month, so 11 are refused with this message.
            Assert.Equal("You can buy 10 a month", (string)Line(Api.PostJson("api/Common/MobCheckAvailStock", new { FBONo = user, Items = new[] { new { ProductId = 4, Qty = 11 } } }), 4)["msg"]);
        }

        [Fact]
        public void MobCheckAvailStock_answers_an_unknown_product_as_invalid()
        {
            // An unknown product is still answered with a line under its own id, marked invalid.
            var line = Line(Api.PostJson("api/Common/MobCheckAvailStock", new { FBONo = RegistrationTests.RootSponsor, Items = new[] { new { ProductId = 999, Qty = 1 } } }), 999);
            Assert.Equal(("FAILED", "Invalid product"), ((string)line["result"], (string)line["msg"]));
        }

        [Fact]
        public void A_held_cart_counts_its_hold_back_only_at_the_branch_that_holds_it()
        {
            string user = (string)RegistrationTests.NewFbo()["FBONo"];
            // The hold is made at the branch that serves pincode 560001.
            string guid = (string)Api.PostJson("api/Common/MobBlockAvailStock", new { FBONo = user, Pincode = "560001", Items = new[] { new { ProductId = 2, Qty = 1 } } })[0]["aS_NEWGUID"];
            // Rechecking at the same pincode with the cart's guid succeeds, because the cart's own
            // hold is added back.
            Assert.Equal("SUCCESS", (string)Line(Api.PostJson("api/Common/MobCheckAvailStock", new { FBONo = user, Pincode = "560001", aS_NEWGUID = guid }), 2)["result"]);
            // At the branch for 600002 the hold is not added back, and that branch has none of
            // product 2.
            var elsewhere = Line(Api.PostJson("api/Common/MobCheckAvailStock", new { FBONo = user, Pincode = "600002", aS_NEWGUID = guid }), 2);
            Assert.Equal(("FAILED", "Only 0 in stock"), ((string)elsewhere["result"], (string)elsewhere["msg"]));
        }

        [Fact]
        public void MobCheckAvailStock_CHECKOFFER_lists_the_free_items_that_the_cart_earns()
        {
            // CHECKOFFER returns only the free lines the cart earns: four gels earn two of product
            // 6 at 0.00, under the named offer.
            var offers = Api.PostJson("api/Common/MobCheckAvailStock", new { OfferAction = "CHECKOFFER", FBONo = RegistrationTests.RootSponsor, Items = new[] { new { ProductId = 1, Qty = 4 }, new { ProductId = 4, Qty = 1 } } })["MobCheckAvailStockOP"];
            var free = offers.Single();
            Assert.Equal(("Gel pair: free brochure", "1", "6", "2", "0.00"), ((string)free["posProductOfferName"], (string)free["buyProductID"], (string)free["productId"], (string)free["offerGen"], (string)free["netAmt"]));
            // One gel earns no offer, so the list is empty.
            Assert.Empty(Api.PostJson("api/Common/MobCheckAvailStock", new { OfferAction = "CHECKOFFER", FBONo = RegistrationTests.RootSponsor, Items = new[] { new { ProductId = 1, Qty = 1 } } })["MobCheckAvailStockOP"]);
        }

        [Fact]
        public void CheckAvailStock_checks_a_web_cart_from_the_delivery_pincodes_branch()
        {
            var line = Api.PostInfo("CheckAvailStock", new { UserNo = RegistrationTests.RootSponsor, Pincode = "400050", Items = new[] { new { ProductId = 5, Qty = 1 } } })[0];
            // Pincode 400050 is served by branch 2, where product 5 is in stock.
            Assert.Equal(("SUCCESS", 2), ((string)line["result"], (int)line["branchID"]));
            // An empty Info may come back as an empty string or as null; trimming quotes and
            // removing "null" lets either pass.
            Assert.Equal("", Api.Post("api/Common/CheckAvailStock", new { Info = "" }).Content.ReadAsStringAsync().Result.Trim('"', ' ').Replace("null", ""));
        }

        [Fact]
        public void Holding_stock_takes_it_from_what_others_see_and_refuses_too_much()
        {
            string a = (string)RegistrationTests.NewFbo()["FBONo"], b = (string)RegistrationTests.NewFbo()["FBONo"];
            // The stock that another user sees before the hold.
            int before = (int)Line(Api.PostJson("api/Common/MobCheckAvailStock", new { FBONo = b, Items = new[] { new { ProductId = 3, Qty = 1 } } }), 3)["availQty"];
            string guid = Hold(a, (3, 2));
            // After user a holds 2, user b sees 2 fewer.
            Assert.Equal(before - 2, (int)Line(Api.PostJson("api/Common/MobCheckAvailStock", new { FBONo = b, Items = new[] { new { ProductId = 3, Qty = 1 } } }), 3)["availQty"]);

            var refused = Api.PostInfo("BlockAvailStock", new { UserNo = b, Items = new[] { new { ProductId = 3, Qty = 1000 } } })[0];
            // A refused hold returns no guid.
            Assert.Equal(("FAILED", ""), ((string)refused["result"], (string)refused["aS_NEWGUID"]));
            var temp = Api.PostInfo("BlockAvailStockTemp", new { UserNo = b, Items = new[] { new { ProductId = 1, Qty = 1 } } })[0];
            Assert.Equal("SUCCESS", (string)temp["result"]);
            var order = Api.PostInfo("GenerateOrderTemp", new { UserNo = b, aS_NEWGUID = (string)temp["aS_NEWGUID"] })[0];
            // A temporary order for one gel: 1800 less 10% gives 1620, under an order number
            // starting "TMP".
            Assert.Equal(("SUCCESS", 1620m), ((string)order["Status"], (decimal)order["BillAmount"]));
            Assert.StartsWith("TMP", (string)order["OrderNo"]);
            Assert.Equal("Nothing is held for this cart", (string)Api.PostInfo("GenerateOrderTemp", new { UserNo = b, aS_NEWGUID = "none" })[0]["Msg"]);
        }

        [Fact]
        public void Shipping_addresses_are_saved_and_listed_default_first()
        {
            string user = AccountTests.NewCustomer().UserNo;
            // The office address is saved first, through the web route and without IsDefault.
            Api.PostInfo("ShippingAddress", new { UserNo = user, Name = "Office", Residence = "1 Work Rd", MobileNo = "9000000001", Pincode = "560001", PostOfficeId = "2" });
            int home = ShipTo(user);
            Assert.Equal("Invalid pincode", (string)Api.PostJson("api/Common/MobShippingAddress", new { FBONo = user, Name = "X", Residence = "Y", Pincode = "000000" })["MobShippingAddin"][0]["MSG"]);
            // The default Home address is listed first even though it was saved second.
            Assert.Equal(new[] { "Home", "Office" }, Api.PostInfo("GetShippingDetails", new { UserNo = user }).Select(a => (string)a["Name"]));
            var list = Api.PostJson("api/Common/MobGetShippingDetails", new { FBONo = user });
            // The app listing marks the default with "checked" and shows the post office for
            // pincode 560034.
            Assert.Equal((home.ToString(), "checked", "Koramangala"), ((string)list[0]["ShipID"], (string)list[0]["Checked"], (string)list[0]["PostOffice"]));
            Assert.Equal("Museum Road", (string)Api.PostJson("api/Common/MobGetShippingDetailsPwd", new { FBONo = user })[1]["PostOffice"]);
        }

        [Fact]
        public void MobGenerateOrder_paid_by_the_wallet_is_settled_and_mailed()
        {
            var fbo = FboWithWallet(5000);
            string user = (string)fbo["FBONo"];
            // The branch 1 stock of product 4, read straight from the table, so the order's
            // deduction can be checked.
            int stock = int.Parse(Api.Sql("SELECT Qty FROM Stock WHERE BranchId = 1 AND ProductId = 4"));
            // Members of an anonymous object are evaluated left to right, so the hold and the
            // address exist before the OTP is requested.
            var order = Api.PostJson("api/Common/MobGenerateOrder", new { CustID = user, aS_NEWGUID = Hold(user, (4, 1), (6, 1)), ShipID = ShipTo(user).ToString(), UseWallet = "1", WalletOTP = WalletOtp(user) });
            // MopType "0" with nothing left to pay means the wallet covered the whole bill, so
            // there is no gateway post data.
            Assert.Equal(("SUCCESS", "0", "0.00", ""), ((string)order["Status"], (string)order["MopType"], (string)order["BalPmtAmt"], (string)order["PostMsg"]));
            // Three mails: the wallet OTP, the order confirmation and the wallet debit.
            var mails = Api.Mails((string)fbo["Email"], 3);
            Assert.Contains("Subject: Your Aloe Store Order: " + order["OrderNo"] + " (Home Delivery)", mails[1]);
            Assert.Contains("will be delivered to:</p><p>Home, 9 Park St 560034</p><p>Invoices: INV", mails[1]);
            Assert.Contains("Rs. 1050.00 of your SOLSANIX wallet paid for invoices INV", mails[2]);
            // 5000 − 1050 = 3950 left in the wallet.
            Assert.Contains("Your wallet balance is now Rs. 3950.00", mails[2]);
            Assert.Equal((stock - 1).ToString(), Api.Sql("SELECT Qty FROM Stock WHERE BranchId = 1 AND ProductId = 4"));
            // The bill is PAID and carries two invoices.
            Assert.Equal("PAID 2", Api.Sql("SELECT CONCAT(BillStatus, ' ', (SELECT COUNT(*) FROM Invoice i WHERE i.BillID = b.BillID)) FROM Bill b WHERE OrderNo = '" + order["OrderNo"] + "'"));
        }

        [Fact]
        public void MobGenerateOrder_by_Paytm_gets_a_token_and_by_Atom_the_post_data()
        {
            // An empty wallet and the default PGType "2" send the order to Paytm.
            var fbo = FboWithWallet(0);
            string user = (string)fbo["FBONo"];
            var paytm = Api.PostJson("api/Common/MobGenerateOrder", new { CustID = user, aS_NEWGUID = Hold(user, (3, 1)) });
            Assert.Equal(("SUCCESS", "2", "1425.00"), ((string)paytm["Status"], (string)paytm["MopType"], (string)paytm["BalPmtAmt"]));
            // The last request logged for this order number, whose answer must carry the token
            // returned as PostMsg.
            var initiated = Api.StandInRequests().Last(r => ((string)r["path"]).Contains("orderId=" + paytm["OrderNo"]));
            Assert.Contains("\"txnToken\":\"" + paytm["PostMsg"] + "\"", (string)initiated["answer"]);
            // The same token is stored as the REQUEST stage of the transaction log.
            Assert.Equal((string)paytm["PostMsg"], Api.Sql("SELECT PostData FROM PGTransLog WHERE ORDERID = '" + paytm["OrderNo"] + "' AND Stage = 'REQUEST'"));

            // Switching the FBO to PGType "1" sends the next order to Atom.
            Api.PostInfo("UpdateFBOPaymentGateway", new { FBONo = user, PGType = "1" });
            var atom = Api.PostJson("api/Common/MobGenerateOrder", new { CustID = user, aS_NEWGUID = Hold(user, (3, 1)) });
            Assert.Equal("1", (string)atom["MopType"]);
            // For Atom, PostMsg is a query-style post string whose txnid is the order number.
            Assert.Contains("&txnid=" + atom["OrderNo"] + "&", (string)atom["PostMsg"]);
            Assert.Equal("1425.00", Api.Sql("SELECT TXNAMOUNT FROM PGTransLog WHERE ORDERID = '" + atom["OrderNo"] + "'"));
        }

        [Fact]
        public void GenerateOrder_on_the_web_takes_each_payment_path()
        {
            var fbo = FboWithWallet(500);
            string user = (string)fbo["FBONo"];
            // A 900 lotion with 500 in the wallet leaves 400.00 to pay through Paytm.
            var partial = Api.PostInfo("GenerateOrder", new { CustID = user, aS_NEWGUID = Hold(user, (4, 1)), UseWallet = "1", WalletOTP = WalletOtp(user) })[0];
            Assert.Equal(("SUCCESS", "2", "400.00"), ((string)partial["Status"], (string)partial["MopType"], (string)partial["BalPmtAmt"]));
            var signed = PaytmSigned((string)partial["OrderNo"], user, "400.00");
            signed.Add("MOBILE_NO", (string)partial["Mobile"]);
            signed.Add("EMAIL", (string)partial["EMail"]);
            // PostMsg must be a valid checksum over the signed fields plus the mobile number and
            // e-mail the order returns.
            Assert.True(paytm.CheckSum.verifyCheckSum("YOUR_PAYTM_MERCHANT_KEY", signed, (string)partial["PostMsg"]));

            Api.PostInfo("UpdateFBOPaymentGateway", new { FBONo = user, PGType = "1" });
            var atom = Api.PostInfo("GenerateOrder", new { CustID = user, aS_NEWGUID = Hold(user, (4, 1)) })[0];
            Assert.Equal("1", (string)atom["MopType"]);
            Assert.StartsWith("login=YOUR_ATOM_STAGING_LOGIN&pass=", (string)atom["PostMsg"]);

            // A third FBO with enough in its wallet; no ShipID is given, and its order mail says
            // pick up at the counter.
            string wallet = (string)FboWithWallet(5000)["FBONo"];
            var paid = Api.PostInfo("GenerateOrder", new { CustID = wallet, aS_NEWGUID = Hold(wallet, (4, 1)), UseWallet = "1", WalletOTP = WalletOtp(wallet) })[0];
            Assert.Equal(("0", ""), ((string)paid["MopType"], (string)paid["PostMsg"]));
            // The second mail to this FBO, after the OTP mail.
            Assert.Contains("(Pick Up at Counter)", Api.Mails((string)paid["EMail"], 2)[1]);
            Assert.Equal(HttpStatusCode.NotFound, Api.Post("api/Common/GenerateOrder", new { Info = "" }).StatusCode);
        }

        [Fact]
        public void An_order_needs_a_held_cart_and_the_wallet_OTP()
        {
            string user = (string)FboWithWallet(5000)["FBONo"];
            string guid = Hold(user, (4, 1));
            // A wrong OTP is refused.
            Assert.Equal("Invalid wallet OTP", (string)Api.PostJson("api/Common/MobGenerateOrder", new { CustID = user, aS_NEWGUID = guid, UseWallet = "1", WalletOTP = "000000" })["Msg"]);
            // Back-dates the hold so it has expired, which no client route can do.
            Api.Sql("UPDATE StockBlock SET ExpiresAt = NOW() - INTERVAL 1 MINUTE WHERE aS_NEWGUID = '" + guid + "';");
            var expired = Api.PostJson("api/Common/MobGenerateOrder", new { CustID = user, aS_NEWGUID = guid });
            // With the hold expired there is nothing to order: FAILED, and BillID "0".
            Assert.Equal(("FAILED", "Nothing is held for this cart", "0"), ((string)expired["Status"], (string)expired["Msg"], (string)expired["BillID"]));
        }

        [Fact]
        public void Paytm_helpers_sign_and_get_tokens_from_the_gateway()
        {
            // The checksum returned for these three fields must verify against the same signed
            // fields that orders use.
            string sum = (string)Api.PostJson("api/Common/Mobchecksum", new { OrderNo = "ORD1", CustID = "C1", BalPmtAmt = "10.00" })["checksum"];
            Assert.True(paytm.CheckSum.verifyCheckSum("YOUR_PAYTM_MERCHANT_KEY", PaytmSigned("ORD1", "C1", "10.00"), sum));
            // The test and live token routes both relay the gateway's result, with resultStatus
            // "S"; unique order ids keep each call apart.
            Assert.Equal("S", (string)Api.PostJson("api/Common/PaytmtokenTesting", new { OrderID = "T" + Api.Unique() })["body"]["resultInfo"]["resultStatus"]);
            Assert.Equal("S", (string)Api.PostJson("api/Common/PaytmTokenLive", new { OrderID = "L" + Api.Unique() })["body"]["resultInfo"]["resultStatus"]);
        }

        [Fact]
        public void InsofferMissinginsert_records_a_missed_offer_once()
        {
            string user = (string)FboWithWallet(5000)["FBONo"];
            // A paid order for two gels, to attach a missed offer to.
            var order = Api.PostJson("api/Common/MobGenerateOrder", new { CustID = user, aS_NEWGUID = Hold(user, (1, 2)), UseWallet = "1", WalletOTP = WalletOtp(user) });
            Assert.Equal("SUCCESS", (string)Api.PostInfo("InsofferMissinginsert", new { OrderNo = (string)order["OrderNo"], OfferId = 1, UserNo = user })[0]["Result"]);
            // A second record for the same order and offer is refused as already recorded.
            Assert.Equal("Already recorded", (string)Api.PostInfo("InsofferMissinginsert", new { OrderNo = (string)order["OrderNo"], OfferId = 1, UserNo = user })[0]["Msg"]);
        }
    }
}
