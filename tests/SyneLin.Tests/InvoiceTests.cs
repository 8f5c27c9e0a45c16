/*
 * Checks the invoice, order, bulk-approval, case-credit and subscription routes after real orders.
 * TwoOrders builds the shared state: a new FBO with 10000 in its wallet from
 * OrderTests.FboWithWallet, then two wallet-paid orders. Each order needs a stock hold from
 * OrderTests.Hold and a fresh wallet OTP from OrderTests.WalletOtp, obtained in that order. State
 * that no client route can set, such as purchase limits and bulk approvals, is written with
 * Api.Sql.
 */
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SyneLin.Tests
{
    public class InvoiceTests
    {
        /// <summary>A new FBO with two orders paid from its wallet: a gel and two brochures, then a lotion.</summary>
        static (string User, string First, string Second) TwoOrders()
        {
            string user = (string)OrderTests.FboWithWallet(10000)["FBONo"];
            // One unit of product 1 and two of product 6; the lists below show this order as two
            // invoices, one Regular and one NCP. Each order asks for its own wallet OTP.
            string first = (string)Api.PostJson("api/Common/MobGenerateOrder", new { CustID = user, aS_NEWGUID = OrderTests.Hold(user, (1, 1), (6, 2)), UseWallet = "1", WalletOTP = OrderTests.WalletOtp(user) })["OrderNo"];
            string second = (string)Api.PostJson("api/Common/MobGenerateOrder", new { CustID = user, aS_NEWGUID = OrderTests.Hold(user, (4, 1)), UseWallet = "1", WalletOTP = OrderTests.WalletOtp(user) })["OrderNo"];
            return (user, first, second);
        }

        [Fact]
        public void Invoice_and_order_lists_show_each_paid_order()
        {
            var o = TwoOrders();
            var app = Api.PostJson("api/Common/MobGetFBOInvList", new { FBONo = o.User })["MobGetFBOInvList"];
            // Newest first: the second order's single invoice, then the first order's two.
            Assert.Equal(new[] { o.Second, o.First, o.First }, app.Select(i => (string)i["OrderNo"]));
            Assert.Equal(new[] { "Regular", "NCP", "Regular" }, app.Select(i => (string)i["InvPriceType"]));
            // The lotion order nets 900.00 with no delivery charge and is marked as paid from the
            // wallet.
            Assert.Equal(("900.00", "0.00", "Paid from the wallet"), ((string)app[0]["NetAmt"], (string)app[0]["DeliveryCharges"], (string)app[0]["PaymentStatusResult"]));
            // The Pwd variant must list the same vouchers in the same order.
            Assert.Equal(app.Select(i => (string)i["VoucherNo"]), Api.PostJson("api/Common/MobGetFBOInvListPwd", new { FBONo = o.User })["MobGetFBOInvList"].Select(i => (string)i["VoucherNo"]));
            Assert.Equal(3, Api.PostInfo("GetFBOInvList", new { FBONo = o.User })["Table"].Count());
            var orders = Api.PostInfo("GetFBOOrders", new { UserNo = o.User });
            Assert.Equal((o.Second, "PAID"), ((string)orders[0]["OrderNo"], (string)orders[0]["BillStatus"]));
            // The first order lists its two invoice numbers joined by a comma, each prefix
            // followed by eight digits.
            Assert.Matches("^INV\\d{8}, NCP\\d{8}$", (string)orders[1]["Invoices"]);
            Assert.Equal(HttpStatusCode.NotFound, Api.Post("api/Common/GetFBOOrders", new { Info = "" }).StatusCode);
        }

        [Fact]
        public void Printing_an_order_and_an_invoice()
        {
            var o = TwoOrders();
            var print = Api.PostInfo("InvoicePrintOrder", new { UserNo = o.User, OrderNo = o.First });
            // A bill of 1720 for the first order, with two rows in each of the next two tables.
            Assert.Equal((1720m, 2, 2), ((decimal)print["Table"][0]["BillAmount"], print["Table1"].Count(), print["Table2"].Count()));
            // The last row is the oldest invoice, the first order's Regular one with the gel.
            var invoice = Api.PostJson("api/Common/MobGetFBOInvList", new { FBONo = o.User })["MobGetFBOInvList"].Last();
            var lines = Api.PostInfo("GetFBOInvPrint", new { EncryInvId = (string)invoice["EncryInvId"] });
            // GST is included at 6% + 6%: 1620 × 12 / 112 = 173.57, split as 86.79 and 86.78 so
            // the halves add up to the rounded total.
            Assert.Equal(("Aloe Vera Gel 1 L", 1620m, 86.79m, 86.78m), ((string)lines.Single()["ProductName"], (decimal)lines[0]["Amount"], (decimal)lines[0]["CGSTAmt"], (decimal)lines[0]["SGSTAmt"]));
            // The lookup goes by the encrypted id; the plain InvId finds nothing.
            Assert.Empty(Api.PostInfo("GetFBOInvPrint", new { EncryInvId = (string)invoice["InvId"] }));
            // Another user asking for this order gets an empty bill table.
            Assert.Empty(Api.PostInfo("InvoicePrintOrder", new { UserNo = RegistrationTests.RootSponsor, OrderNo = o.First })["Table"]);
        }

        [Fact]
        public void MobGetFAILEDInvoices_lists_the_orders_whose_payment_failed()
        {
            // An empty wallet means the orders go to the payment gateway and stay unpaid until its
            // callback.
            string user = (string)OrderTests.FboWithWallet(0)["FBONo"];
            var failed = Api.PostJson("api/Common/MobGenerateOrder", new { CustID = user, aS_NEWGUID = OrderTests.Hold(user, (4, 1)) });
            Api.PostJson("api/Common/MobGenerateOrder", new { CustID = user, aS_NEWGUID = OrderTests.Hold(user, (4, 1)) });
            // Only the first order gets a failed Paytm callback; the second stays pending and must
            // not be listed.
            Api.PostJson("api/PaymentGateway/MobReturnResponsePAYTMUPDATE", new { ORDERID = (string)failed["OrderNo"], STATUS = "TXN_FAILURE" });
            var list = Api.PostJson("api/Common/MobGetFAILEDInvoices", new { FBONo = user })["GetFAILEDInvoices"];
            // Single confirms that the failed order is the only one listed, with its 900.00
            // amount.
            Assert.Equal(((string)failed["OrderNo"], "FAILED", "900.00"), ((string)list.Single()["OrderNo"], (string)list[0]["BillStatus"], (string)list[0]["BillAmount"]));
        }

        [Fact]
        public void Bulk_approvals_raise_the_monthly_case_credits_that_an_order_may_reach()
        {
            string user = (string)OrderTests.FboWithWallet(0)["FBONo"];
            // The purchase limit is raised so that only the monthly case-credit limit can refuse
            // this cart.
            Api.Sql("UPDATE FBO SET PurchaseLimit = 100000 WHERE FBONo = '" + user + "';");
            var cart = new { FBONo = user, Items = new[] { new { ProductId = 1, Qty = 10 }, new { ProductId = 2, Qty = 10 }, new { ProductId = 3, Qty = 5 }, new { ProductId = 4, Qty = 10 } } };
            var refused = Api.PostJson("api/Common/MobCheckAvailStock", cart)["MobCheckAvailStockOP"][0];
            // Without an approval the cart is refused against a limit of 2.000 CC a month.
            Assert.Equal(("FAILED", "2.000"), ((string)refused["result"], (string)refused["maximumCCAllowedPM"]));
            Assert.Contains("bulk purchase approval", (string)refused["msg"]);

            // One approved row of 5 CC and one pending row of 8 CC. Only the approved limit lets
            // the cart through.
            Api.Sql("INSERT INTO BulkApproval (UserNo, CCLimitPM, Status, ApprovedBy, ApprovedDate) VALUES ('" + user + "', 5, 'Approved', 'Store Manager', NOW()), ('" + user + "', 8, 'Pending', '', NULL);");
            var allowed = Api.PostJson("api/Common/MobCheckAvailStock", cart)["MobCheckAvailStockOP"][0];
            Assert.Equal(("SUCCESS", "Store Manager", "5.000"), ((string)allowed["result"], (string)allowed["bulkPurchaseApprovedBy"], (string)allowed["bulkPurchaseCCLimitPM"]));
            var lines = Api.PostJson("api/Common/MobGetBulkApproval", new { FBONo = user })["MobGetBulkApproval"].Select(l => (string)l["BulkApprovalResponse"]).ToArray();
            Assert.Equal(2, lines.Length);
            // The pending request is listed before the approved one.
            Assert.StartsWith("Pending: 8.000 CC a month", lines[0]);
            Assert.StartsWith("Approved: 5.000 CC a month by Store Manager", lines[1]);
            var web = Api.PostInfo("GetBulkApproval", new { UserNo = user });
            // The web view's maximum is the approved 5, not the pending 8.
            Assert.Equal((2, 5m), (web["Table"].Count(), (decimal)web["Table1"][0]["MaximumCCAllowedPM"]));
        }

        [Fact]
        public void GetNCPInvCC_gives_the_months_regular_case_credits_and_NCP_amounts()
        {
            var o = TwoOrders();
            var month = Api.PostInfo("GetNCPInvCC", new { UserNo = o.User }).Single();
            // Two Regular invoices (gel and lotion) worth 0.12 CC, and one NCP invoice for the two
            // brochures, amounting to 100.
            Assert.Equal((2m, 0.12m, 1m, 2m, 100m), ((decimal)month["RegularInvoices"], (decimal)month["RegularCC"], (decimal)month["NCPInvoices"], (decimal)month["NCPQty"], (decimal)month["NCPAmount"]));
        }

        [Fact]
        public void EmailSubscription_subscribes_an_address_once()
        {
            string email = "n" + Api.Unique() + "@mail.example";
            Assert.Equal("Subscribed", (string)Api.PostInfo("EmailSubscription", new { Email = email })["Msg"]);
            // The upper-cased address counts as already subscribed, so the check ignores case.
            Assert.Equal(("FAILED", "Already subscribed"), ((string)Api.PostInfo("EmailSubscription", new { Email = email.ToUpper() })["Result"], (string)Api.PostInfo("EmailSubscription", new { Email = email })["Msg"]));
            // A string without the form of an address is refused with this message.
            Assert.Equal("Enter a valid e-mail address", (string)Api.PostInfo("EmailSubscription", new { Email = "x" })["Msg"]);
        }
    }
}
