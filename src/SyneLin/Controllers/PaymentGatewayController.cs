using SyneLin.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SSDal;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.Hosting;
using System.Xml.Linq;
using Paytm;



namespace SyneLin.Controllers
{
    /// <summary>
    /// PaymentGatewayController
    /// </summary>
    [RoutePrefix("api/PaymentGateway")]
    public class PaymentGatewayController : ApiController
    {
        /// <summary>
        /// GetEnvironment
        /// </summary>
        public string GetEnvironment { get; set; }
        /// <summary>
        /// constructor
        /// </summary>
        public PaymentGatewayController()
        {
            // Runs in the constructor, which Web API calls for each request, so a missing
            // Environment setting makes ToString throw NullReferenceException and no action in
            // this class can run. The value is passed as the first argument of every PGTransLog
            // and PGTransLogWithEmail call below.
            GetEnvironment = ConfigurationManager.AppSettings["Environment"].ToString();
        }
        /// <summary>
        /// card_name
        /// </summary>
        private string card_name = string.Empty;
        /// <summary>
        /// status_code
        /// </summary>
        private string status_code = string.Empty;
        /// <summary>
        /// billing_email
        /// </summary>
        private string billing_email = string.Empty;
        /// <summary>
        /// merchant_param1
        /// </summary>
        private string merchant_param1 = string.Empty;
        /// <summary>
        /// merchant_param2
        /// </summary>
        private string merchant_param2 = string.Empty;
        /// <summary>
        /// merchant_param3
        /// </summary>
        private string merchant_param3 = string.Empty;
        /// <summary>
        /// merchant_param4
        /// </summary>
        private string merchant_param4 = string.Empty;
        /// <summary>
        /// merchant_param5
        /// </summary>
        private string merchant_param5 = string.Empty;
        /// <summary>
        /// mer_amount
        /// </summary>
        private string mer_amount = string.Empty;
        /// <summary>
        /// discount_value
        /// </summary>
        private string discount_value = string.Empty;
        /// <summary>
        /// EncDecValue
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("EncDecValue")]
        public string EncDecValue(EncDec_input data)
        {
            // Starts empty so that any action other than the two recognised words yields an empty
            // string rather than an error.
            string Response = "";
            // The comparison is exact and case-sensitive: "Decript" goes to AESEncrytDecry.Decrypt
            // and "Encript" to AESEncrytDecry.Encrypt, while spellings such as "decript" or
            // "Decrypt" fall through to the empty result. A null data argument throws
            // NullReferenceException here before either branch runs.
            if (data.action == "Decript")
                Response = SSDal.AESEncrytDecry.Decrypt(data.value);
            else if (data.action == "Encript")
                Response = SSDal.AESEncrytDecry.Encrypt(data.value);

            // Returns the transformed text, or the empty string when action matched neither
            // branch.
            return Response;
        }

        /// <summary>
        /// ReturnResponsePAYTM
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Route("ReturnResponsePAYTM")]
        public IHttpActionResult ReturnResponsePAYTM()
        {
            string description = "";
            // Blocks on .Result until the URL-encoded form body is parsed into a
            // NameValueCollection; a field absent from the post reads as null, which is why each
            // value below is defaulted to an empty string.
            var Params = Request.Content.ReadAsFormDataAsync().Result;
            // With zero posted fields the whole block below is skipped: nothing is logged and the
            // caller is redirected to the bare PayMentStatus address with no query string.
            int cnt = Params.Count;
            // redirect_API_Page_url must be present; calling ToString on a missing setting throws
            // NullReferenceException before any form field is examined.
            var ValidateURL = ConfigurationManager.AppSettings["redirect_API_Page_url"].ToString();
            // Plain concatenation adds no separator, so the setting must end with a slash: a base
            // of "X/" gives "X/PayMentStatus", while "X" gives "XPayMentStatus".
            string url = ValidateURL + "PayMentStatus";
            if (cnt > 0)
            {
                // Each Paytm field is read by name and a missing one becomes "", so the logging
                // calls below receive empty text instead of null for these values. CHECKSUMHASH
                // read here is only used for logging; verification uses receivedChecksum from the
                // loop.
                string ORDERID = Params["ORDERID"] == null ? "" : Params["ORDERID"];
                string MID = Params["MID"] == null ? "" : Params["MID"];
                string TXNID = Params["TXNID"] == null ? "" : Params["TXNID"];
                string TXNAMOUNT = Params["TXNAMOUNT"] == null ? "" : Params["TXNAMOUNT"];
                string PAYMENTMODE = Params["PAYMENTMODE"] == null ? "" : Params["PAYMENTMODE"];
                string CURRENCY = Params["CURRENCY"] == null ? "" : Params["CURRENCY"];
                string TXNDATE = Params["TXNDATE"] == null ? "" : Params["TXNDATE"];
                string STATUS = Params["STATUS"] == null ? "" : Params["STATUS"];
                string RESPCODE = Params["RESPCODE"] == null ? "" : Params["RESPCODE"];
                string RESPMSG = Params["RESPMSG"] == null ? "" : Params["RESPMSG"];
                string GATEWAYNAME = Params["GATEWAYNAME"] == null ? "" : Params["GATEWAYNAME"];
                string BANKTXNID = Params["BANKTXNID"] == null ? "" : Params["BANKTXNID"];
                string BANKNAME = Params["BANKNAME"] == null ? "" : Params["BANKNAME"];
                string CHECKSUMHASH = Params["CHECKSUMHASH"] == null ? "" : Params["CHECKSUMHASH"];
                // Collects every posted field except CHECKSUMHASH, keys and values trimmed,
                // because this exact set is what the signature is checked against; fields not
                // named above are included too if they were posted.
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                // The merchant key from configuration is the key the checksum is verified with; a
                // missing setting throws NullReferenceException at ToString.
                string merchantKey = ConfigurationManager.AppSettings["PaytmMerchantKey"].ToString();
                string receivedChecksum = "";
                foreach (string key in Params.Keys)
                {
                    // The key comparison is ordinal and case-sensitive, so only a field named
                    // exactly CHECKSUMHASH is separated out; a differently cased variant would be
                    // treated as an ordinary field and included in the signed set.
                    if (key.Equals("CHECKSUMHASH"))
                    {
                        receivedChecksum = Params[key];
                    }
                    else
                    {
                        // Dictionary.Add throws ArgumentException if two posted keys become equal
                        // after trimming, and for a key posted more than once the indexer returns
                        // its values joined with commas, so that joined text is what gets
                        // verified.
                        parameters.Add(key.Trim(), Params[key].Trim());
                    }
                }

                // The Paytm library decides whether the posted values match the received checksum
                // under the merchant key; when no CHECKSUMHASH was posted, receivedChecksum is
                // still "" and is passed as such.
                Boolean checkSumValidation = Paytm.Checksum.verifySignature(parameters, merchantKey, receivedChecksum);
                // Three outcomes follow: a valid checksum with TXN_SUCCESS logs with email data
                // and sends mails, a valid checksum with any other status only logs, and an
                // invalid checksum logs the row as PENDING and reports failure.
                if (checkSumValidation)
                {
                    // Only the exact text TXN_SUCCESS takes the mail path; TXN_FAILURE, PENDING,
                    // an empty STATUS or any other value goes to the plain PGTransLog branch.
                    if (STATUS == "TXN_SUCCESS")
                    {
                        // The returned DataSet's first table holds one row with Msg, Status, POS,
                        // Email, FBOName, FBONo, OrderNo, Address, WalAmt, NewWalletBalance and
                        // OTP, and its third table lists invoices with InvNo and InvUrl. ORDERID
                        // is passed twice, the second time in the position between merchant_param2
                        // and merchant_param4, and the form's ToString text is stored as the raw
                        // response.
                        DataSet PGTOM = SSDal.SSDal.Instance.ShoppingCartService.PGTransLogWithEmail(GetEnvironment, MID, ORDERID, TXNID, BANKNAME, TXNAMOUNT, card_name, status_code, PAYMENTMODE, CURRENCY, GATEWAYNAME, "NA", "NA", BANKTXNID, TXNDATE, STATUS, "NA", merchant_param1, merchant_param2, ORDERID, merchant_param4, merchant_param5, "", "", RESPCODE, RESPMSG, "", CHECKSUMHASH, Params.ToString(), RESPMSG, billing_email, discount_value, mer_amount);

                        // If Msg or Status cannot be read, for example because the DataSet has no
                        // table or no row, the catch at the end of this block replaces the query
                        // with a FAILED status and the exception message.
                        try
                        {
                            // Msg and Status are appended exactly as returned, without URL
                            // encoding: Msg "Done" and Status "S" give
                            // "PayMentStatus?Msg=Done&Status=S". This happens before any mail
                            // work, so the redirect reports the logged result even when mailing
                            // fails.
                            url = url + "?Msg=" + Convert.ToString(PGTOM.Tables[0].Rows[0]["Msg"]) + "&Status=" + Convert.ToString(PGTOM.Tables[0].Rows[0]["Status"]);
                            // Both mails sit inside this one try, whose catch discards the
                            // exception, so a template, data or SMTP failure never changes the
                            // redirect.
                            try
                            {
                                // True for any POS of zero or more, so only a negative POS skips
                                // the order mail; a DBNull POS makes Convert.ToInt32 throw
                                // InvalidCastException, which also skips the wallet mail because
                                // both share the try.
                                if ((Convert.ToInt32(PGTOM.Tables[0].Rows[0]["POS"]) > 0) || (Convert.ToInt32(PGTOM.Tables[0].Rows[0]["POS"]) == 0))
                                {
                                    string InnerHtml = "";
                                    // The template file is loaded from disk on every call,
                                    // resolved with MapPath against the application root; a
                                    // missing or malformed file throws into the discarding catch
                                    // and no mail is sent.
                                    XDocument xml_Doc = XDocument.Load(System.Web.Hosting.HostingEnvironment.MapPath("~/XmlSource/PelleNixEmailTemplates.config"));
                                    IEnumerable<XElement> allElements = null;
                                    // POS 0 selects the NonCounterEmail template and a positive
                                    // POS selects CounterEmail; the subject further down follows
                                    // the same split. Descendants is deferred, so these elements
                                    // are read only when the description loop enumerates them,
                                    // after the placeholders are filled.
                                    if (Convert.ToInt32(PGTOM.Tables[0].Rows[0]["POS"]) == 0)
                                        allElements = xml_Doc.Descendants("EmailTemplates").Descendants("NonCounterEmail");
                                    else if (Convert.ToInt32(PGTOM.Tables[0].Rows[0]["POS"]) > 0)
                                        allElements = xml_Doc.Descendants("EmailTemplates").Descendants("CounterEmail");


                                    // Selects every CDATA section in the whole document, not only
                                    // those of the chosen template, so placeholders in all
                                    // templates are replaced in memory; the file on disk is left
                                    // unchanged.
                                    IEnumerable<XCData> queryCDATAXML = from node in xml_Doc.DescendantNodes().OfType<XCData>() select node;
                                    // Both accumulators are cleared at the top of each iteration
                                    // so that a list built for one placeholder cannot leak into
                                    // the next CDATA node.
                                    string InvLink = string.Empty, InvNos = string.Empty;
                                    foreach (XCData xCD in queryCDATAXML)
                                    {
                                        InvLink = string.Empty;
                                        InvNos = string.Empty;
                                        // XCData.ToString returns the section wrapped in its CDATA
                                        // markers, so a node matches only when its entire content
                                        // is the placeholder; any text around @FBOName in the same
                                        // section prevents the match. Once replaced, the node's
                                        // text changes, so the later checks in this iteration no
                                        // longer match it.
                                        if (xCD.ToString() == "<![CDATA[@FBOName]]>")
                                        {
                                            xCD.Value = Convert.ToString(PGTOM.Tables[0].Rows[0]["FBOName"]);
                                        }
                                        if (xCD.ToString() == "<![CDATA[@OrderNo]]>")
                                        {
                                            xCD.Value = Convert.ToString(PGTOM.Tables[0].Rows[0]["OrderNo"]);
                                        }
                                        if (xCD.ToString() == "<![CDATA[@FBOID]]>")
                                        {
                                            // The @FBOID placeholder is filled from the FBONo
                                            // column, not from a column named FBOID.
                                            xCD.Value = Convert.ToString(PGTOM.Tables[0].Rows[0]["FBONo"]);
                                        }
                                        if (xCD.ToString() == "<![CDATA[@Address]]>")
                                        {
                                            xCD.Value = Convert.ToString(PGTOM.Tables[0].Rows[0]["Address"]);
                                        }
                                        if (xCD.ToString() == "<![CDATA[@InvNos]]>")
                                        {
                                            // Reads the third table of the DataSet, one row per
                                            // invoice, in the order the data layer returned them.
                                            foreach (DataRow dr in PGTOM.Tables[2].Rows)
                                            {
                                                InvNos = InvNos + Convert.ToString(dr["InvNo"]) + ", ";
                                            }
                                            // Removes the trailing ", ": rows I1 and I2 build "I1,
                                            // I2, " and leave "I1, I2". At least one invoice row
                                            // is required, since an empty table gives Substring(0,
                                            // -2), which throws ArgumentOutOfRangeException into
                                            // the discarding catch and stops both mails.
                                            InvNos = InvNos.Substring(0, InvNos.Length - 2);
                                            xCD.Value = InvNos;
                                        }
                                        if (xCD.ToString() == "<![CDATA[@InvLink]]>")
                                        {
                                            foreach (DataRow dr in PGTOM.Tables[2].Rows)
                                            {
                                                // Each invoice becomes an anchor whose href is
                                                // InvUrl and whose text is InvNo, separated by ", ";
                                                // both values are inserted into the HTML as they
                                                // come from the table.
                                                InvLink = InvLink + "<a href=\"" + Convert.ToString(dr["InvUrl"]) + "\">" + Convert.ToString(dr["InvNo"]) + "</a>, ";
                                            }
                                            // Strips the final separator as with the invoice list,
                                            // and likewise needs at least one invoice row.
                                            InvLink = InvLink.Substring(0, InvLink.Length - 2);
                                            xCD.Value = InvLink;
                                        }
                                    }
                                    // If several elements match, only the last one's description
                                    // survives; if none match, InnerHtml stays "".
                                    foreach (var result in allElements)
                                    {
                                        // The explicit string conversion concatenates all text
                                        // inside the description element, including the filled
                                        // CDATA content, so the HTML kept in the template becomes
                                        // the mail body; a missing description element converts to
                                        // null.
                                        InnerHtml = (string)result.Element("description");
                                    }
                                    EmailData objEmailData = new EmailData();
                                    // The recipient is the Email column of the logged order, not
                                    // the billing_email field, which holds an empty string here.
                                    objEmailData.To = Convert.ToString(PGTOM.Tables[0].Rows[0]["Email"]);
                                    // The subject uses the same POS split as the template choice:
                                    // order number 1001 with POS 2 gives a subject ending "1001
                                    // (Pick Up at Counter)", with POS 0 one ending "1001 (Home
                                    // Delivery)".
                                    if (Convert.ToInt32(PGTOM.Tables[0].Rows[0]["POS"]) > 0)
                                    {
                                        objEmailData.Subject = "Your Aloe Store Order: " + Convert.ToString(PGTOM.Tables[0].Rows[0]["OrderNo"]) + " (Pick Up at Counter)";
                                    }
                                    else if (Convert.ToInt32(PGTOM.Tables[0].Rows[0]["POS"]) == 0)
                                    {
                                        objEmailData.Subject = "Your Aloe Store Order: " + Convert.ToString(PGTOM.Tables[0].Rows[0]["OrderNo"]) + " (Home Delivery)";
                                    }
                                    objEmailData.MailBody = InnerHtml;
                                    CommonController cntMail = new CommonController();
                                    // The order mail uses the settings from SetSMTPAloeSettings,
                                    // while the wallet mail below uses SetSMTPWalSettings; both go
                                    // through the static SendMail_SOLSANIX.
                                    SMTPSettings objEmailSetting = CommonController.SetSMTPAloeSettings();
                                    CommonController.SendMail_SOLSANIX(objEmailSetting, objEmailData);
                                }
                                // The wallet mail is independent of POS and is sent only when
                                // WalAmt is above zero, so 0 or 0.00 skips it; it runs after the
                                // order mail, so an exception there prevents it.
                                if (Convert.ToDecimal(PGTOM.Tables[0].Rows[0]["WalAmt"]) > 0)
                                {
                                    string InnerHtml = "";
                                    // The document is loaded again because the previous pass
                                    // overwrote its placeholders in memory; reusing that instance
                                    // would leave no placeholder sections to match.
                                    XDocument xml_Doc = XDocument.Load(System.Web.Hosting.HostingEnvironment.MapPath("~/XmlSource/PelleNixEmailTemplates.config"));
                                    // Selects the WalletUsage template; as before, the CDATA loop
                                    // fills placeholders across the whole document.
                                    IEnumerable<XElement> allElements = xml_Doc.Descendants("EmailTemplates").Descendants("WalletUsage");
                                    IEnumerable<XCData> queryCDATAXML = from node in xml_Doc.DescendantNodes().OfType<XCData>() select node;
                                    string InvNos = string.Empty;
                                    foreach (XCData xCD in queryCDATAXML)
                                    {
                                        InvNos = string.Empty;
                                        if (xCD.ToString() == "<![CDATA[@FBOName]]>")
                                        {
                                            xCD.Value = Convert.ToString(PGTOM.Tables[0].Rows[0]["FBOName"]);
                                        }
                                        if (xCD.ToString() == "<![CDATA[@WalAmt]]>")
                                        {
                                            // Round-trips through a two-decimal string so the
                                            // shown amount keeps two places: 150.5 formats as
                                            // "150.50", parses back to decimal 150.50, and that
                                            // decimal's ToString keeps the scale and gives
                                            // "150.50". Both steps use the current culture.
                                            xCD.Value = Convert.ToDecimal(string.Format("{0:0.00}", PGTOM.Tables[0].Rows[0]["WalAmt"])).ToString();
                                        }
                                        if (xCD.ToString() == "<![CDATA[@NewWalletBalance]]>")
                                        {
                                            xCD.Value = Convert.ToDecimal(string.Format("{0:0.00}", PGTOM.Tables[0].Rows[0]["NewWalletBalance"])).ToString();
                                        }
                                        if (xCD.ToString() == "<![CDATA[@OTP]]>")
                                        {
                                            // OTP from the first row appears in the mail only
                                            // where the template contains an @OTP section.
                                            xCD.Value = Convert.ToString(PGTOM.Tables[0].Rows[0]["OTP"]);
                                        }
                                        if (xCD.ToString() == "<![CDATA[@FBOID]]>")
                                        {
                                            xCD.Value = Convert.ToString(PGTOM.Tables[0].Rows[0]["FBONo"]);
                                        }
                                        if (xCD.ToString() == "<![CDATA[@Address]]>")
                                        {
                                            xCD.Value = Convert.ToString(PGTOM.Tables[0].Rows[0]["Address"]);
                                        }
                                        // Builds the plain invoice list as in the order mail,
                                        // again needing at least one invoice row; @OrderNo and
                                        // @InvLink sections are not filled in this pass.
                                        if (xCD.ToString() == "<![CDATA[@InvNos]]>")
                                        {
                                            foreach (DataRow dr in PGTOM.Tables[2].Rows)
                                            {
                                                InvNos = InvNos + Convert.ToString(dr["InvNo"]) + ", ";
                                            }
                                            InvNos = InvNos.Substring(0, InvNos.Length - 2);
                                            xCD.Value = InvNos;
                                        }
                                    }
                                    foreach (var result in allElements)
                                    {
                                        InnerHtml = (string)result.Element("description");
                                    }
                                    EmailData objEmailData = new EmailData();
                                    objEmailData.To = Convert.ToString(PGTOM.Tables[0].Rows[0]["Email"]);
                                    // The wallet subject is fixed text and carries no order
                                    // number.
                                    objEmailData.Subject = "Your SOLSANIX Wallet has been utilized";
                                    objEmailData.MailBody = InnerHtml;
                                    CommonController cntMail = new CommonController();
                                    SMTPSettings objEmailSetting = CommonController.SetSMTPWalSettings();
                                    CommonController.SendMail_SOLSANIX(objEmailSetting, objEmailData);
                                }
                            }
                            catch
                            {
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure to read Msg or Status appends the raw exception message
                            // after a fixed FAILED status, without encoding.
                            url = url + "?Status=FAILED&Msg=" + ex.Message;
                        }
                    }
                    else
                    {
                        // With a valid checksum but a status other than TXN_SUCCESS, the row is
                        // logged through PGTransLog, which returns a list of PGProcessOrderResult
                        // instead of a DataSet, and no mail is sent.
                        List<PGProcessOrderResult> PGTOM = SSDal.SSDal.Instance.ShoppingCartService.PGTransLog(GetEnvironment, MID, ORDERID, TXNID, BANKNAME, TXNAMOUNT, card_name, status_code, PAYMENTMODE, CURRENCY, GATEWAYNAME, "NA", "NA", BANKTXNID, TXNDATE, STATUS, "NA", merchant_param1, merchant_param2, ORDERID, merchant_param4, merchant_param5, "", "", RESPCODE, RESPMSG, "", CHECKSUMHASH, Params.ToString(), RESPMSG, billing_email, discount_value, mer_amount);
                        if (STATUS == "TXN_FAILURE")
                        {
                            description = RESPMSG;
                        }
                        else
                        {
                            description = RESPMSG;
                        }
                        try
                        {
                            // Uses the first result's Msg and Status; an empty list makes PGTOM[0]
                            // throw ArgumentOutOfRangeException, which the catch below turns into
                            // a query string.
                            url = url + "?Msg=" + PGTOM[0].Msg + "&Status=" + PGTOM[0].Status;
                        }
                        catch (Exception ex1)
                        {
                            // The query then consists of the exception message followed by the
                            // inner exception text, with no parameter names.
                            url = url + "?" + ex1.Message + ex1.InnerException?.ToString();
                        }
                    }
                }
                else
                {
                    //If checksum fails while return
                    SSDal.SSDal.Instance.ShoppingCartService.PGTransLog(GetEnvironment, MID, ORDERID, TXNID, BANKNAME, TXNAMOUNT, card_name, status_code, PAYMENTMODE, CURRENCY, GATEWAYNAME, "NA", "NA", BANKTXNID, TXNDATE, "PENDING", "NA", merchant_param1, merchant_param2, ORDERID, merchant_param4, merchant_param5, "", "", RESPCODE, RESPMSG, "", CHECKSUMHASH, Params.ToString(), "CheckSum Mismatched", billing_email, discount_value, mer_amount);
                    // A checksum mismatch is still logged, with STATUS forced to PENDING and
                    // "CheckSum Mismatched" in the position the other calls fill with RESPMSG; the
                    // data layer's reply is discarded and the caller always sees this fixed
                    // failure message.
                    url = url + "?Status=FAILED&Msg=Invalid Request Data";
                }
            }
            // new Uri needs an absolute address; a relative configured base makes the constructor
            // throw UriFormatException, which nothing here catches.
            Uri redirect_success = new Uri(url);

            // Redirect answers with 302 Found and the built address as Location.
            return Redirect(redirect_success);

        }

        /// <summary>
        /// MobReturnResponsePAYTM
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Route("MobReturnResponsePAYTM")]
        public IHttpActionResult MobReturnResponsePAYTM()
        {
            string description = "";
            var ValidateURL = ConfigurationManager.AppSettings["redirect_API_Page_url"].ToString();
            // PGWConnectionType must be present, since ToString on a missing setting throws
            // NullReferenceException.
            var PGWConnectionType = System.Configuration.ConfigurationManager.AppSettings["PGWConnectionType"].ToString();
            string RootURL = string.Empty;
            string url = string.Empty;
            // The comparison is exact: "Staging" takes AtomFields_Staging.RootURL and "Live" takes
            // AtomFields_Live.RootURL. Any other value leaves RootURL empty, url becomes the
            // relative "PGOrderResponse.aspx", and new Uri at the end throws UriFormatException.
            if (PGWConnectionType == "Staging")
            {
                AtomFields_Staging pg = new AtomFields_Staging();
                RootURL = pg.RootURL;
            }
            else if (PGWConnectionType == "Live")
            {
                AtomFields_Live pg = new AtomFields_Live();
                RootURL = pg.RootURL;
            }
            // The result page here is PGOrderResponse.aspx under the gateway configuration's
            // RootURL, not PayMentStatus under redirect_API_Page_url as in ReturnResponsePAYTM.
            url = RootURL + "PGOrderResponse.aspx";
            // From here the handling matches ReturnResponsePAYTM step for step: form parsing,
            // checksum check, the three outcomes, the data-layer calls, the email templates and
            // the query format.
            var Params = Request.Content.ReadAsFormDataAsync().Result;
            int cnt = Params.Count;
            // With no posted fields nothing is logged and the redirect goes to
            // PGOrderResponse.aspx without a query string.
            if (cnt > 0)
            {
                // Missing fields become "" so the log calls receive empty text rather than null.
                string ORDERID = Params["ORDERID"] == null ? "" : Params["ORDERID"];
                string MID = Params["MID"] == null ? "" : Params["MID"];
                string TXNID = Params["TXNID"] == null ? "" : Params["TXNID"];
                string TXNAMOUNT = Params["TXNAMOUNT"] == null ? "" : Params["TXNAMOUNT"];
                string PAYMENTMODE = Params["PAYMENTMODE"] == null ? "" : Params["PAYMENTMODE"];
                string CURRENCY = Params["CURRENCY"] == null ? "" : Params["CURRENCY"];
                string TXNDATE = Params["TXNDATE"] == null ? "" : Params["TXNDATE"];
                string STATUS = Params["STATUS"] == null ? "" : Params["STATUS"];
                string RESPCODE = Params["RESPCODE"] == null ? "" : Params["RESPCODE"];
                string RESPMSG = Params["RESPMSG"] == null ? "" : Params["RESPMSG"];
                string GATEWAYNAME = Params["GATEWAYNAME"] == null ? "" : Params["GATEWAYNAME"];
                string BANKTXNID = Params["BANKTXNID"] == null ? "" : Params["BANKTXNID"];
                string BANKNAME = Params["BANKNAME"] == null ? "" : Params["BANKNAME"];
                string CHECKSUMHASH = Params["CHECKSUMHASH"] == null ? "" : Params["CHECKSUMHASH"];
                // The signed set is every posted field except CHECKSUMHASH, trimmed; two keys
                // equal after trimming throw ArgumentException at Add.
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                string merchantKey = ConfigurationManager.AppSettings["PaytmMerchantKey"].ToString();
                string receivedChecksum = "";
                foreach (string key in Params.Keys)
                {
                    if (key.Equals("CHECKSUMHASH"))
                    {
                        receivedChecksum = Params[key];
                    }
                    else
                    {
                        parameters.Add(key.Trim(), Params[key].Trim());
                    }
                }

                // Verified with the same merchant key setting as the browser handler.
                Boolean checkSumValidation = Paytm.Checksum.verifySignature(parameters, merchantKey, receivedChecksum);
                if (checkSumValidation)
                {
                    if (STATUS == "TXN_SUCCESS")
                    {
                        // Same DataSet shape as in ReturnResponsePAYTM: one row of order and
                        // wallet columns in the first table, invoices in the third.
                        DataSet PGTOM = SSDal.SSDal.Instance.ShoppingCartService.PGTransLogWithEmail(GetEnvironment, MID, ORDERID, TXNID, BANKNAME, TXNAMOUNT, card_name, status_code, PAYMENTMODE, CURRENCY, GATEWAYNAME, "NA", "NA", BANKTXNID, TXNDATE, STATUS, "NA", merchant_param1, merchant_param2, ORDERID, merchant_param4, merchant_param5, "", "", RESPCODE, RESPMSG, "", CHECKSUMHASH, Params.ToString(), RESPMSG, billing_email, discount_value, mer_amount);

                        try
                        {
                            // Msg and Status are attached unencoded before any mail work, so later
                            // mail failures cannot remove them from the redirect.
                            url = url + "?Msg=" + Convert.ToString(PGTOM.Tables[0].Rows[0]["Msg"]) + "&Status=" + Convert.ToString(PGTOM.Tables[0].Rows[0]["Status"]);
                            try
                            {
                                // A non-negative POS sends an order mail and a negative one skips
                                // it; a DBNull POS throws into the discarding catch and skips the
                                // wallet mail as well.
                                if ((Convert.ToInt32(PGTOM.Tables[0].Rows[0]["POS"]) > 0) || (Convert.ToInt32(PGTOM.Tables[0].Rows[0]["POS"]) == 0))
                                {
                                    string InnerHtml = "";
                                    // The template file is read fresh from disk for this request.
                                    XDocument xml_Doc = XDocument.Load(System.Web.Hosting.HostingEnvironment.MapPath("~/XmlSource/PelleNixEmailTemplates.config"));
                                    IEnumerable<XElement> allElements = null;
                                    // POS 0 picks NonCounterEmail and a positive POS picks
                                    // CounterEmail.
                                    if (Convert.ToInt32(PGTOM.Tables[0].Rows[0]["POS"]) == 0)
                                        allElements = xml_Doc.Descendants("EmailTemplates").Descendants("NonCounterEmail");
                                    else if (Convert.ToInt32(PGTOM.Tables[0].Rows[0]["POS"]) > 0)
                                        allElements = xml_Doc.Descendants("EmailTemplates").Descendants("CounterEmail");


                                    // Every CDATA section of the file is visited, so placeholders
                                    // are filled in all templates, not only the chosen one.
                                    IEnumerable<XCData> queryCDATAXML = from node in xml_Doc.DescendantNodes().OfType<XCData>() select node;
                                    string InvLink = string.Empty, InvNos = string.Empty;
                                    foreach (XCData xCD in queryCDATAXML)
                                    {
                                        InvLink = string.Empty;
                                        InvNos = string.Empty;
                                        // Matches only sections whose whole content is the
                                        // placeholder; a replaced node no longer matches the later
                                        // checks.
                                        if (xCD.ToString() == "<![CDATA[@FBOName]]>")
                                        {
                                            xCD.Value = Convert.ToString(PGTOM.Tables[0].Rows[0]["FBOName"]);
                                        }
                                        if (xCD.ToString() == "<![CDATA[@OrderNo]]>")
                                        {
                                            xCD.Value = Convert.ToString(PGTOM.Tables[0].Rows[0]["OrderNo"]);
                                        }
                                        if (xCD.ToString() == "<![CDATA[@FBOID]]>")
                                        {
                                            // @FBOID takes the FBONo column.
                                            xCD.Value = Convert.ToString(PGTOM.Tables[0].Rows[0]["FBONo"]);
                                        }
                                        if (xCD.ToString() == "<![CDATA[@Address]]>")
                                        {
                                            xCD.Value = Convert.ToString(PGTOM.Tables[0].Rows[0]["Address"]);
                                        }
                                        if (xCD.ToString() == "<![CDATA[@InvNos]]>")
                                        {
                                            foreach (DataRow dr in PGTOM.Tables[2].Rows)
                                            {
                                                InvNos = InvNos + Convert.ToString(dr["InvNo"]) + ", ";
                                            }
                                            // Drops the final ", ": three rows A, B, C build "A,
                                            // B, C, " and leave "A, B, C"; an empty invoice table
                                            // makes Substring throw and no mail is sent.
                                            InvNos = InvNos.Substring(0, InvNos.Length - 2);
                                            xCD.Value = InvNos;
                                        }
                                        if (xCD.ToString() == "<![CDATA[@InvLink]]>")
                                        {
                                            foreach (DataRow dr in PGTOM.Tables[2].Rows)
                                            {
                                                // One anchor per invoice, href from InvUrl and link
                                                // text from InvNo.
                                                InvLink = InvLink + "<a href=\"" + Convert.ToString(dr["InvUrl"]) + "\">" + Convert.ToString(dr["InvNo"]) + "</a>, ";
                                            }
                                            InvLink = InvLink.Substring(0, InvLink.Length - 2);
                                            xCD.Value = InvLink;
                                        }
                                    }
                                    // The last matching element's description becomes the body;
                                    // with no match the body stays "".
                                    foreach (var result in allElements)
                                    {
                                        InnerHtml = (string)result.Element("description");
                                    }
                                    EmailData objEmailData = new EmailData();
                                    // Sent to the Email column returned for this order.
                                    objEmailData.To = Convert.ToString(PGTOM.Tables[0].Rows[0]["Email"]);
                                    // Counter pickup and home delivery subjects follow the same
                                    // POS split as the template.
                                    if (Convert.ToInt32(PGTOM.Tables[0].Rows[0]["POS"]) > 0)
                                    {
                                        objEmailData.Subject = "Your Aloe Store Order: " + Convert.ToString(PGTOM.Tables[0].Rows[0]["OrderNo"]) + " (Pick Up at Counter)";
                                    }
                                    else if (Convert.ToInt32(PGTOM.Tables[0].Rows[0]["POS"]) == 0)
                                    {
                                        objEmailData.Subject = "Your Aloe Store Order: " + Convert.ToString(PGTOM.Tables[0].Rows[0]["OrderNo"]) + " (Home Delivery)";
                                    }
                                    objEmailData.MailBody = InnerHtml;
                                    CommonController cntMail = new CommonController();
                                    // Order mails use SetSMTPAloeSettings; the wallet mail uses
                                    // SetSMTPWalSettings.
                                    SMTPSettings objEmailSetting = CommonController.SetSMTPAloeSettings();
                                    CommonController.SendMail_SOLSANIX(objEmailSetting, objEmailData);
                                }
                                // Sent only when WalAmt is positive, after and independent of the
                                // order mail, but inside the same discarding try.
                                if (Convert.ToDecimal(PGTOM.Tables[0].Rows[0]["WalAmt"]) > 0)
                                {
                                    string InnerHtml = "";
                                    // Reloaded because the earlier pass already replaced the
                                    // placeholder sections in memory.
                                    XDocument xml_Doc = XDocument.Load(System.Web.Hosting.HostingEnvironment.MapPath("~/XmlSource/PelleNixEmailTemplates.config"));
                                    IEnumerable<XElement> allElements = xml_Doc.Descendants("EmailTemplates").Descendants("WalletUsage");
                                    IEnumerable<XCData> queryCDATAXML = from node in xml_Doc.DescendantNodes().OfType<XCData>() select node;
                                    string InvNos = string.Empty;
                                    foreach (XCData xCD in queryCDATAXML)
                                    {
                                        InvNos = string.Empty;
                                        if (xCD.ToString() == "<![CDATA[@FBOName]]>")
                                        {
                                            xCD.Value = Convert.ToString(PGTOM.Tables[0].Rows[0]["FBOName"]);
                                        }
                                        if (xCD.ToString() == "<![CDATA[@WalAmt]]>")
                                        {
                                            // Shown with two decimals: 75 formats as "75.00" and
                                            // keeps that scale after the decimal round-trip.
                                            xCD.Value = Convert.ToDecimal(string.Format("{0:0.00}", PGTOM.Tables[0].Rows[0]["WalAmt"])).ToString();
                                        }
                                        if (xCD.ToString() == "<![CDATA[@NewWalletBalance]]>")
                                        {
                                            xCD.Value = Convert.ToDecimal(string.Format("{0:0.00}", PGTOM.Tables[0].Rows[0]["NewWalletBalance"])).ToString();
                                        }
                                        if (xCD.ToString() == "<![CDATA[@OTP]]>")
                                        {
                                            xCD.Value = Convert.ToString(PGTOM.Tables[0].Rows[0]["OTP"]);
                                        }
                                        if (xCD.ToString() == "<![CDATA[@FBOID]]>")
                                        {
                                            xCD.Value = Convert.ToString(PGTOM.Tables[0].Rows[0]["FBONo"]);
                                        }
                                        if (xCD.ToString() == "<![CDATA[@Address]]>")
                                        {
                                            xCD.Value = Convert.ToString(PGTOM.Tables[0].Rows[0]["Address"]);
                                        }
                                        // Same comma-separated invoice list, needing at least one
                                        // invoice row.
                                        if (xCD.ToString() == "<![CDATA[@InvNos]]>")
                                        {
                                            foreach (DataRow dr in PGTOM.Tables[2].Rows)
                                            {
                                                InvNos = InvNos + Convert.ToString(dr["InvNo"]) + ", ";
                                            }
                                            InvNos = InvNos.Substring(0, InvNos.Length - 2);
                                            xCD.Value = InvNos;
                                        }
                                    }
                                    foreach (var result in allElements)
                                    {
                                        InnerHtml = (string)result.Element("description");
                                    }
                                    EmailData objEmailData = new EmailData();
                                    objEmailData.To = Convert.ToString(PGTOM.Tables[0].Rows[0]["Email"]);
                                    // Fixed subject for the wallet notice.
                                    objEmailData.Subject = "Your SOLSANIX Wallet has been utilized";
                                    objEmailData.MailBody = InnerHtml;
                                    CommonController cntMail = new CommonController();
                                    SMTPSettings objEmailSetting = CommonController.SetSMTPWalSettings();
                                    CommonController.SendMail_SOLSANIX(objEmailSetting, objEmailData);
                                }
                            }
                            catch
                            {
                            }
                        }
                        catch (Exception ex)
                        {
                            // The raw exception message follows a FAILED status in the query.
                            url = url + "?Status=FAILED&Msg=" + ex.Message;
                        }
                    }
                    else
                    {
                        // A valid checksum with a non-success status is only logged; no mail is
                        // sent.
                        List<PGProcessOrderResult> PGTOM = SSDal.SSDal.Instance.ShoppingCartService.PGTransLog(GetEnvironment, MID, ORDERID, TXNID, BANKNAME, TXNAMOUNT, card_name, status_code, PAYMENTMODE, CURRENCY, GATEWAYNAME, "NA", "NA", BANKTXNID, TXNDATE, STATUS, "NA", merchant_param1, merchant_param2, ORDERID, merchant_param4, merchant_param5, "", "", RESPCODE, RESPMSG, "", CHECKSUMHASH, Params.ToString(), RESPMSG, billing_email, discount_value, mer_amount);
                        if (STATUS == "TXN_FAILURE")
                        {
                            description = RESPMSG;
                        }
                        else
                        {
                            description = RESPMSG;
                        }
                        try
                        {
                            // Takes Msg and Status from the first logged result; an empty list
                            // throws into the catch below.
                            url = url + "?Msg=" + PGTOM[0].Msg + "&Status=" + PGTOM[0].Status;
                        }
                        catch (Exception ex1)
                        {
                            // Exception and inner exception text become the whole query string.
                            url = url + "?" + ex1.Message + ex1.InnerException?.ToString();
                        }
                    }
                }
                else
                {
                    //If checksum fails while return
                    SSDal.SSDal.Instance.ShoppingCartService.PGTransLog(GetEnvironment, MID, ORDERID, TXNID, BANKNAME, TXNAMOUNT, card_name, status_code, PAYMENTMODE, CURRENCY, GATEWAYNAME, "NA", "NA", BANKTXNID, TXNDATE, "PENDING", "NA", merchant_param1, merchant_param2, ORDERID, merchant_param4, merchant_param5, "", "", RESPCODE, RESPMSG, "", CHECKSUMHASH, Params.ToString(), "CheckSum Mismatched", billing_email, discount_value, mer_amount);
                    // Logged as PENDING with "CheckSum Mismatched" in the RESPMSG position; the
                    // caller sees a fixed failure.
                    url = url + "?Status=FAILED&Msg=Invalid Request Data";
                }
            }
            // Throws UriFormatException when RootURL was left empty or is not absolute.
            Uri redirect_success = new Uri(url);

            // 302 redirect to PGOrderResponse.aspx with the built query.
            return Redirect(redirect_success);

        }

        /// <summary>
        /// CRReturnResponsePAYTM
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Route("CRReturnResponsePAYTM")]
        public IHttpActionResult CRReturnResponsePAYTM()
        {
            string description = "";
            string url = "";
            // The base for every destination below; the page path after it is chosen from the
            // logged order type rather than fixed.
            var ValidateURL = ConfigurationManager.AppSettings["redirect_API_Page_url"].ToString();
            // Blocks until the posted form is parsed; missing fields read as null.
            var Params = Request.Content.ReadAsFormDataAsync().Result;
            int cnt = Params.Count;
            // When no fields are posted, url stays "" and new Uri("") at the end throws
            // UriFormatException.
            if (cnt > 0)
            {
                // Fields are read as in the other Paytm handlers; here CHECKSUMHASH only goes into
                // the log and the branch depends on STATUS alone.
                string ORDERID = Params["ORDERID"] == null ? "" : Params["ORDERID"];
                string MID = Params["MID"] == null ? "" : Params["MID"];
                string TXNID = Params["TXNID"] == null ? "" : Params["TXNID"];
                string TXNAMOUNT = Params["TXNAMOUNT"] == null ? "" : Params["TXNAMOUNT"];
                string PAYMENTMODE = Params["PAYMENTMODE"] == null ? "" : Params["PAYMENTMODE"];
                string CURRENCY = Params["CURRENCY"] == null ? "" : Params["CURRENCY"];
                string TXNDATE = Params["TXNDATE"] == null ? "" : Params["TXNDATE"];
                string STATUS = Params["STATUS"] == null ? "" : Params["STATUS"];
                string RESPCODE = Params["RESPCODE"] == null ? "" : Params["RESPCODE"];
                string RESPMSG = Params["RESPMSG"] == null ? "" : Params["RESPMSG"];
                string GATEWAYNAME = Params["GATEWAYNAME"] == null ? "" : Params["GATEWAYNAME"];
                string BANKTXNID = Params["BANKTXNID"] == null ? "" : Params["BANKTXNID"];
                string BANKNAME = Params["BANKNAME"] == null ? "" : Params["BANKNAME"];
                string CHECKSUMHASH = Params["CHECKSUMHASH"] == null ? "" : Params["CHECKSUMHASH"];
                // Both branches log through StoresService.PGTransLog instead of
                // ShoppingCartService, with identical arguments; they differ only in the query
                // string they build.
                if (STATUS == "TXN_SUCCESS")
                {
                    // li must hold at least one PGProcessOrderResult; an empty list throws
                    // ArgumentOutOfRangeException at li[0], outside any try, so the request fails
                    // without a redirect.
                    List<PGProcessOrderResult> li = SSDal.SSDal.Instance.StoresService.PGTransLog(GetEnvironment, MID, ORDERID, TXNID, BANKNAME, TXNAMOUNT, card_name, status_code, PAYMENTMODE, CURRENCY, GATEWAYNAME, "NA", "NA", BANKTXNID, TXNDATE, STATUS, "NA", merchant_param1, merchant_param2, ORDERID, merchant_param4, merchant_param5, "", "", RESPCODE, RESPMSG, "", CHECKSUMHASH, Params.ToString(), RESPMSG, billing_email, discount_value, mer_amount);
                    // OrderType's text picks the page: 1 gives superstockists/EWalletRequest, 2
                    // gives stockist/EWalletRequest, 3 gives stockist/SecurityDepositRequest, and
                    // anything else falls back to stockist/login.
                    if (li[0].OrderType.ToString() == "1")
                    {
                        url = ValidateURL + "superstockists/EWalletRequest";
                    }
                    else if (li[0].OrderType.ToString() == "2")
                    {
                        url = ValidateURL + "stockist/EWalletRequest";

                    }
                    else if (li[0].OrderType.ToString() == "3")
                    {
                        url = ValidateURL + "stockist/SecurityDepositRequest";
                    }
                    else
                    {
                        url = ValidateURL + "stockist/login";
                    }
                    // For OrderType 2, Msg "Done", Status "S" and BillID 55 the address ends
                    // "stockist/EWalletRequest?OrderType=2&Msg=Done&Status=S&BillID=55"; values
                    // are not URL-encoded.
                    url = url + "?OrderType=" + li[0].OrderType.ToString() + "&Msg=" + li[0].Msg + "&Status=" + li[0].Status + "&BillID=" + li[0].BillID;
                }
                else
                {
                    // Failed, pending or unknown statuses are logged with exactly the same call as
                    // a success.
                    List<PGProcessOrderResult> li = SSDal.SSDal.Instance.StoresService.PGTransLog(GetEnvironment, MID, ORDERID, TXNID, BANKNAME, TXNAMOUNT, card_name, status_code, PAYMENTMODE, CURRENCY, GATEWAYNAME, "NA", "NA", BANKTXNID, TXNDATE, STATUS, "NA", merchant_param1, merchant_param2, ORDERID, merchant_param4, merchant_param5, "", "", RESPCODE, RESPMSG, "", CHECKSUMHASH, Params.ToString(), RESPMSG, billing_email, discount_value, mer_amount);


                    // The destination page still follows the stored order type, even though the
                    // query below reports OrderType 0.
                    if (li[0].OrderType.ToString() == "1")
                    {
                        url = ValidateURL + "superstockists/EWalletRequest";
                    }
                    else if (li[0].OrderType.ToString() == "2")
                    {
                        url = ValidateURL + "stockist/EWalletRequest";

                    }
                    else if (li[0].OrderType.ToString() == "3")
                    {
                        url = ValidateURL + "stockist/SecurityDepositRequest";
                    }
                    else
                    {
                        url = ValidateURL + "stockist/login";
                    }
                    // description ends up as RESPMSG whichever branch runs, so the gateway's own
                    // message is shown rather than the data layer's Msg.
                    if (STATUS == "TXN_FAILURE")
                    {
                        description = RESPMSG;
                    }
                    else
                    {
                        description = RESPMSG;
                    }
                    try
                    {
                        // OrderType and BillID are fixed at 0 while Status comes from the data
                        // layer: RESPMSG "Txn Failed" with Status "F" gives "?OrderType=0&Msg=Txn
                        // Failed&Status=F&BillID=0".
                        url = url + "?OrderType=0&Msg=" + description + "&Status=" + li[0].Status + "&BillID=0";
                    }
                    catch (Exception ex1)
                    {
                        // Falls back to the exception and inner exception text as the query.
                        url = url + "?" + ex1.Message + ex1.InnerException?.ToString();
                    }
                }
            }
            // Throws UriFormatException when url is empty or relative.
            Uri redirect_success = new Uri(url);
            // 302 redirect to the chosen page.
            return Redirect(redirect_success);

        }
        /// <summary>
        /// byteToHexString
        /// </summary>
        /// <param name="byData"></param>
        /// <returns></returns>
        public static String byteToHexString(byte[] byData)
        {
            // Capacity is two characters per byte, so a 64-byte HMAC needs 128.
            StringBuilder sb = new StringBuilder((byData.Length * 2));
            for (int i = 0; i < byData.Length; i++)
            {
                // Masking with 0xff keeps the value in 0 to 255 as an int.
                int v = byData[i] & 0xff;
                // "X" alone writes a single digit below 16, so a zero is prefixed: 0x0A becomes
                // "0A" rather than "A", while 0xFF stays "FF".
                if (v < 16)
                    sb.Append('0');
                // Digits are uppercase; the Atom handlers lowercase the whole string afterwards.
                sb.Append(v.ToString("X"));
            }
            // For bytes 0x01 and 0xAB the result is "01AB".
            return sb.ToString();
        }
        /// <summary>
        /// ReturnResponseAtomWithEmail
        /// </summary>
        /// <returns></returns>
        public IHttpActionResult ReturnResponseAtomWithEmail()
        {
            // Blocks until the posted form is parsed into a NameValueCollection.
            var Params = Request.Content.ReadAsFormDataAsync().Result;
            int cnt = Params.Count;

            // Read without ToString, so a missing setting yields null, matches neither branch
            // below, and leaves RootURL and RespHashKey empty.
            string PGWConnectionType = ConfigurationManager.AppSettings["PGWConnectionType"];
            string RootURL = string.Empty;
            string RespHashKey = string.Empty;
            string url = string.Empty;

            // Missing Atom fields default to "", except amt and surcharge, which default to "0";
            // these defaults flow into both the hash input and the log.
            string mmp_txn = Params["mmp_txn"] != null ? Params["mmp_txn"] : ""; // Atom generated unique id
            string mer_txn = Params["mer_txn"] != null ? Params["mer_txn"] : ""; // Merchant generated unique id
            string amt = Params["amt"] != null ? Params["amt"] : "0";
            string surcharge = Params["surcharge"] != null ? Params["surcharge"] : "0"; // If bank charges any surcharge for transaction
            string prodid = Params["prod"] != null ? Params["prod"] : "";
            string date = Params["date"] != null ? Params["date"] : "";
            string bank_txn = Params["bank_txn"] != null ? Params["bank_txn"] : "";
            string f_code = Params["f_code"] != null ? Params["f_code"] : "";
            string clientcode = Params["clientcode"] != null ? Params["clientcode"] : "";
            string bank_name = Params["bank_name"] != null ? Params["bank_name"] : "";
            string discriminator = Params["discriminator"] != null ? Params["discriminator"] : "";
            string CardNumber = Params["CardNumber"] != null ? Params["CardNumber"] : "";
            string udf1 = Params["udf1"] != null ? Params["udf1"] : "";
            string udf2 = Params["udf2"] != null ? Params["udf2"] : "";
            string udf3 = Params["udf3"] != null ? Params["udf3"] : "";
            string udf4 = Params["udf4"] != null ? Params["udf4"] : "";
            string udf5 = Params["udf5"] != null ? Params["udf5"] : "";
            string desc = Params["desc"] != null ? Params["desc"] : "";
            // The posted signature is taken from the field named "signature".
            string PostSignature = Params["signature"] != null ? Params["signature"] : "";
            // The form's ToString text is kept as the raw response for the log.
            string ReturnParams = Params.ToString();

            // Picks RootURL and the response hash key from the staging or live configuration
            // class; any other setting leaves both empty.
            if (PGWConnectionType == "Staging")
            {
                AtomFields_Staging pg = new AtomFields_Staging();
                RootURL = pg.RootURL;
                RespHashKey = pg.RespHashKey;
            }
            else if (PGWConnectionType == "Live")
            {
                AtomFields_Live pg = new AtomFields_Live();
                RootURL = pg.RootURL;
                RespHashKey = pg.RespHashKey;
            }

            // PayMentStatus under the gateway's RootURL; with an empty RootURL this address is
            // relative and the final new Uri throws.
            url = RootURL + "PayMentStatus";
            //Generate Hash
            string RespSignature = "";
            // Fields are joined in a fixed order with no separators: mmp_txn "11", mer_txn "M1",
            // f_code "Ok", prodid "P", discriminator "NB", amt "10.00", bank_txn "B2" give
            // "11M1OkPNB10.00B2". A missing field adds nothing, except amt, which adds "0".
            string strsignature = mmp_txn + mer_txn + f_code + prodid + discriminator + amt + bank_txn;
            // The response hash key is used as UTF-8 bytes; an empty key still produces a digest.
            byte[] bytes = Encoding.UTF8.GetBytes(RespHashKey);
            // HMAC-SHA512 over the UTF-8 bytes of the joined text yields 64 bytes.
            byte[] b = new HMACSHA512(bytes).ComputeHash(Encoding.UTF8.GetBytes(strsignature));
            // byteToHexString gives 128 uppercase hex characters, which are then lowercased.
            RespSignature = byteToHexString(b).ToLower();

            // Logged before f_code is checked, so every Atom response is recorded. Compared with
            // the Paytm calls, mer_txn takes the order-id position and the later duplicate one,
            // f_code the STATUS and RESPCODE positions, desc the RESPMSG positions, currency is
            // fixed to "INR", and ReturnParams fills the CHECKSUMHASH position.
            DataSet Li = SSDal.SSDal.Instance.ShoppingCartService.PGTransLogWithEmail(GetEnvironment, "", mer_txn, mmp_txn, bank_txn, amt, bank_name, status_code, "", "INR", prodid, "NA", CardNumber, "", date, f_code, discriminator, udf1, udf2, mer_txn, udf4, udf5, "", "", f_code, desc, "", ReturnParams, Params.ToString(), desc, billing_email, discount_value, mer_amount);
            // ToUpper makes the check case-insensitive, so "Ok", "ok" and "OK" all pass; any other
            // f_code, including "", takes the status-only branch.
            if (f_code.ToUpper() == "OK")
            {
                try
                {
                    // Msg and Status from the first table row are attached before the mail is
                    // built, so mail errors cannot remove them.
                    url = url + "?Msg=" + Convert.ToString(Li.Tables[0].Rows[0]["Msg"]) + "&Status=" + Convert.ToString(Li.Tables[0].Rows[0]["Status"]);
                    // Any exception while building or sending the mail is discarded here.
                    try
                    {
                        // The mail body is assembled inline rather than from the template file: a
                        // greeting with the HTML-encoded FBOName and the OrderNo from the first
                        // table row, then an item table that the loop below fills.
                        string InnerHtml = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head><body><div marginwidth=\"0\" marginheight=\"0\">" +
                            "<table width=\"100%\" border=\"0\" align=\"center\" cellpadding=\"0\" cellspacing=\"0\"><tbody><tr><td align=\"center\" valign=\"top\">" +
                            "<table width=\"100%\" border=\"0\" align=\"center\" cellpadding=\"0\" cellspacing=\"0\"><tbody><tr><td align=\"center\" valign=\"top\">" +
                            "<table width=\"600\" border=\"0\" align=\"center\" cellpadding=\"0\" cellspacing=\"0\"><tbody><tr><td align=\"left\" valign=\"top\" bgcolor=\"#ffcc00\">" +
                            "<table width=\"560\" border=\"0\" align=\"center\" cellpadding=\"0\" cellspacing=\"0\"><tbody><tr><td height=\"10\" align=\"right\" valign=\"top\" style=\"font-size:20px;line-height:10px\">&nbsp;</td></tr>" +
                            "<tr><td align=\"left\" valign=\"top\"><table border=\"0\" align=\"right\" cellpadding=\"0\" cellspacing=\"0\"><tbody><tr><td align=\"center\" valign=\"middle\">" +
                            "<table width=\"210\" border=\"0\" align=\"center\" cellpadding=\"0\" cellspacing=\"0\"><tbody><tr>" +
                            "<td width=\"30\" align=\"center\" valign=\"middle\"><img src=\"http://images/facebook.png\" width=\"24\" height=\"24\" alt=\"\"></td>" +
                            "<td width=\"30\" align=\"center\" valign=\"middle\"><img src=\"http://images/twitter.png\" width=\"24\" height=\"24\" alt=\"\"></td>" +
                            "<td width=\"30\" align=\"center\" valign=\"middle\"><img src=\"http://images/google.png\" width=\"24\" height=\"24\" alt=\"\"></td>" +
                            "<td width=\"30\" align=\"center\" valign=\"middle\"><img src=\"http://images/rss.png\" width=\"24\" height=\"24\" alt=\"\"></td>" +
                            "<td width=\"30\" align=\"center\" valign=\"middle\"><img src=\"http://images/youtube.png\" width=\"24\" height=\"24\" alt=\"\"></td>" +
                            "<td width=\"30\" align=\"center\" valign=\"middle\"><img src=\"http://images/dribbble.png\" width=\"24\" height=\"24\" alt=\"\"></td>" +
                            "<td width=\"30\" align=\"center\" valign=\"middle\"><img src=\"http://images/instagram.png\" width=\"24\" height=\"24\" alt=\"\"></td>" +
                            "</tr></tbody></table></td></tr>" +
                            "<tr><td height=\"10\" align=\"left\" valign=\"top\" style=\"font-size:18px;line-height:10px\">&nbsp;</td></tr></tbody></table>" +
                            "<table border=\"0\" align=\"left\" cellpadding=\"0\" cellspacing=\"0\"><tbody><tr><td align=\"center\" valign=\"middle\" style=\"font-family:'Open Sans',Verdana,Arial;font-size:14px;color:#fff;font-weight:normal;line-height:20px\"><a href=\"http://shop.example\" target=\"_blank\">shop.example</a></td></tr>" +
                            "<tr><td height=\"10\" align=\"left\" valign=\"top\" style=\"font-size:18px;line-height:10px\">&nbsp;</td></tr></tbody></table></td></tr></tbody></table></td></tr>" +
                            "<tr><td align=\"center\" valign=\"top\" bgcolor=\"#FFFFFF\"><table width=\"500\" border=\"0\" align=\"center\" cellpadding=\"0\" cellspacing=\"0\"><tbody><tr><td height=\"15\" align=\"left\" valign=\"top\" style=\"font-size:25px;line-height:15px\">&nbsp;</td></tr>" +
                            "<tr><td align=\"left\" valign=\"top\"><table border=\"0\" align=\"center\" cellpadding=\"0\" cellspacing=\"0\"><tbody><tr><td align=\"center\" valign=\"top\">" +
                            "<table width=\"135\" border=\"0\" align=\"center\" cellpadding=\"0\" cellspacing=\"0\"><tbody><tr><td align=\"center\" valign=\"middle\"><img src=\"http://staging.shop.example/assets/images/logo.png\" width=\"125\" alt=\"\"></td></tr>" +
                            "<tr><td height=\"15\" align=\"left\" valign=\"top\" style=\"font-size:25px;line-height:15px\">&nbsp;</td></tr></tbody></table></td></tr></tbody></table></td></tr></tbody></table></td></tr></tbody></table></td></tr></tbody></table>" +
                            "<table width=\"100%\" border=\"0\" align=\"center\" cellpadding=\"0\" cellspacing=\"0\"><tbody><tr><td align=\"center\" valign=\"top\">" +
                            "<table width=\"600\" border=\"0\" align=\"center\" cellpadding=\"0\" cellspacing=\"0\"><tbody><tr><td align=\"center\" valign=\"top\" bgcolor=\"#f8f8f8\">" +
                            "<table width=\"550\" border=\"0\" align=\"center\" cellpadding=\"0\" cellspacing=\"0\"><tbody><tr><td height=\"60\" align=\"center\" valign=\"top\" style=\"font-size:60px;line-height:60px\">&nbsp;</td></tr>" +
                            "<tr><td align=\"center\" valign=\"top\"><table width=\"100%\" border=\"0\" align=\"center\" cellpadding=\"0\" cellspacing=\"0\"><tbody><tr><td valign=\"top\" style=\"font-family:'Open Sans',Verdana,Arial;font-size:16px;font-weight:normal;line-height:30px\"><strong>Hello " + HttpUtility.HtmlEncode(Convert.ToString(Li.Tables[0].Rows[0]["FBOName"])) + ",</strong><br>Greetings from PELLENIX<br>We are pleased to inform you that your order no. " + Convert.ToString(Li.Tables[0].Rows[0]["OrderNo"]) + "is currently shipped.</td></tr>" +
                            "<tr><td align=\"center\" valign=\"top\" height=\"30\">&nbsp;</td></tr></tbody></table></td></tr>" +
                            "<tr><td align=\"center\" valign=\"top\" bgcolor=\"#FFFFFF\"><table width=\"560\" border=\"1\" style=\"border-color:#cccccc\" align=\"center\" cellpadding=\"10\" cellspacing=\"0\"><tbody>";

                        // The second table supplies one row per product line with ProductName, Qty
                        // and Amount; Amount is printed with two decimals, so 99.5 shows as
                        // "99.50".
                        foreach (DataRow dr2 in Li.Tables[1].Rows)
                        {
                            InnerHtml = InnerHtml + "<tr><td align=\"left\" valign=\"top\"><table width=\"255\" border=\"0\" align=\"left\" cellpadding=\"0\" cellspacing=\"0\"><tbody><tr><td align=\"left\" valign=\"top\" style=\"font-family:'Open Sans',Verdana,Arial;font-size:13px;color:#555857;font-weight:normal;line-height:20px\"><strong>" + Convert.ToString(dr2["ProductName"]) + "</strong></td></tr></tbody></table>" +
                                "<table width=\"120\" border=\"0\" align=\"left\" cellpadding=\"0\" cellspacing=\"0\"><tbody><tr><td align=\"right\" valign=\"top\" style=\"font-family:'Open Sans',Verdana,Arial;font-size:13px;color:#181818;font-weight:bold;text-transform:uppercase;line-height:30px\">" + Convert.ToString(dr2["Qty"]) + " Qty </td></tr></tbody></table>" +
                                "<table width=\"120\" border=\"0\" align=\"right\" cellpadding=\"0\" cellspacing=\"0\"><tbody><tr><td align=\"right\" valign=\"top\"><table width=\"100%\" border=\"0\" align=\"left\" cellpadding=\"0\" cellspacing=\"0\"><tbody><tr><td align=\"right\" valign=\"top\" style=\"font-family:'Open Sans',Verdana,Arial;font-size:13px;color:#181818;font-weight:bold;text-transform:uppercase;line-height:30px\">RS. " + String.Format("{0:0.00}", Convert.ToDecimal(dr2["Amount"])) + "/-</td></tr></tbody></table></td></tr>" +
                                "<tr><td align=\"left\" valign=\"top\">&nbsp;</td></tr></tbody></table></td></tr>";
                        }
                        // Totals come from the first row's GrossAmount, TaxAmt, DiscountAmt,
                        // DelCharges, BillAmount and PGAmt, each with two decimals; a DBNull in
                        // any of them makes Convert.ToDecimal throw InvalidCastException into the
                        // discarding catch, and no mail is sent.
                        InnerHtml = InnerHtml + "</tbody></table></td></tr><tr><td height=\"60\" align=\"right\" valign=\"top\" style=\"font-family:'Open Sans',Verdana,Arial;font-size:13px;color:#555857;padding:10px\">Item Subtotal: Rs." + String.Format("{0:0.00}", Convert.ToDecimal(Li.Tables[0].Rows[0]["GrossAmount"])) +
                            "<br><br>Tax: Rs." + String.Format("{0:0.00}", Convert.ToDecimal(Li.Tables[0].Rows[0]["TaxAmt"])) +
                            "<br><br>Discount: Rs." + String.Format("{0:0.00}", Convert.ToDecimal(Li.Tables[0].Rows[0]["DiscountAmt"])) +
                            "<br><br>Delivery: -Rs." + String.Format("{0:0.00}", Convert.ToDecimal(Li.Tables[0].Rows[0]["DelCharges"])) +
                            "<br><br>Shipment Total: Rs." + String.Format("{0:0.00}", Convert.ToDecimal(Li.Tables[0].Rows[0]["BillAmount"])) +
                            "<br><br>Paid using Payment Gateway: Rs." + String.Format("{0:0.00}", Convert.ToDecimal(Li.Tables[0].Rows[0]["PGAmt"])) + "<br><br><br></td></tr>" +
                            "<tr><td height=\"60\" align=\"left\" valign=\"top\" style=\"font-family:'Open Sans',Verdana,Arial;font-size:13px;color:#555857;padding:15px\"><hr><br><br>Track your order with the our App.<br>If you need further assistance with your order, please visit Customer Service.<br>We hope to see you again soon!<br>PELLENIX</td></tr></tbody></table></td></tr></tbody></table></td></tr></tbody></table>" +
                            "<table width=\"100%\" border=\"0\" align=\"center\" cellpadding=\"0\" cellspacing=\"0\"><tbody><tr><td align=\"center\" valign=\"top\"><table width=\"600\" border=\"0\" align=\"center\" cellpadding=\"0\" cellspacing=\"0\"><tbody><tr><td align=\"center\" valign=\"top\" bgcolor=\"#333333\">" +
                            "<table width=\"500\" border=\"0\" align=\"center\" cellpadding=\"0\" cellspacing=\"0\"><tbody><tr><td height=\"25\" align=\"center\" valign=\"top\" style=\"font-size:25px;line-height:25px\">&nbsp;</td></tr>" +
                            "<tr><td align=\"left\" valign=\"top\"><table border=\"0\" align=\"center\" cellpadding=\"0\" cellspacing=\"0\"><tbody><tr><td align=\"center\" valign=\"top\" style=\"font-family:'Open Sans',Verdana,Arial;font-size:13px;color:#fff;font-weight:normal;line-height:32px\">Example Retail Pvt.Ltd © shop.example -  Unsubscribe</td></tr></tbody></table></td></tr>" +
                            "<tr><td height=\"20\" align=\"center\" valign=\"top\" style=\"font-size:20px;line-height:20px\">&nbsp;</td></tr></tbody></table></td></tr></tbody></table></td></tr></tbody></table></td></tr></tbody></table></div></body></html>";
                        EmailData objEmailData = new EmailData();
                        // Sent to a fixed address, not to the order's Email column.
                        objEmailData.To = "orders@mailhost.example";
                        objEmailData.Subject = "SOLSANIX Order Confirmation";
                        objEmailData.MailBody = InnerHtml;
                        CommonController cntMail = new CommonController();
                        // Uses CommonController's instance SendEmail, not SendMail_SOLSANIX with
                        // explicit SMTP settings as the other handlers do.
                        cntMail.SendEmail(objEmailData);
                    }
                    catch (Exception)
                    {
                    }

                }
                catch (Exception ex)
                {
                    // A failure reading Msg or Status replaces the query with FAILED and the raw
                    // exception message.
                    url = url + "?Status=FAILED&Msg=" + ex.Message;
                }
            }
            else
            {
                // A non-OK f_code only reports the logged result; no mail is sent.
                try
                {
                    url = url + "?Msg=" + Convert.ToString(Li.Tables[0].Rows[0]["Msg"]) + "&Status=" + Convert.ToString(Li.Tables[0].Rows[0]["Status"]);
                }
                catch (Exception ex)
                {
                    // Without a usable first row the query reports FAILED with the exception
                    // message.
                    url = url + "?Status=FAILED&Msg=" + ex.Message;
                }

            }
            // Throws UriFormatException when RootURL was left empty.
            Uri redirect_success = new Uri(url);

            // 302 redirect to PayMentStatus with the built query.
            return Redirect(redirect_success);

        }
        /// <summary>
        /// ReturnResponseAtom
        /// </summary>
        /// <returns></returns>
        public async Task<IHttpActionResult> ReturnResponseAtom()
        {
            // Declared async, yet nothing is awaited: the form is read by blocking on .Result and
            // the method completes synchronously.
            var Params = Request.Content.ReadAsFormDataAsync().Result;
            int cnt = Params.Count;

            // Returns null for a missing setting, which matches neither branch and leaves RootURL
            // and RespHashKey empty.
            string PGWConnectionType = ConfigurationManager.AppSettings["PGWConnectionType"];
            string Billno = string.Empty;
            string ActionName = string.Empty;
            string RootURL = string.Empty;
            string RespHashKey = string.Empty;
            string url = string.Empty;

            // Defaults match ReturnResponseAtomWithEmail: "" for missing fields, "0" for amt and
            // surcharge.
            string mmp_txn = Params["mmp_txn"] != null ? Params["mmp_txn"] : ""; // Atom generated unique id
            string mer_txn = Params["mer_txn"] != null ? Params["mer_txn"] : ""; // Merchant generated unique id
            string amt = Params["amt"] != null ? Params["amt"] : "0";
            string surcharge = Params["surcharge"] != null ? Params["surcharge"] : "0"; // If bank charges any surcharge for transaction
            string prodid = Params["prod"] != null ? Params["prod"] : "";
            string date = Params["date"] != null ? Params["date"] : "";
            string bank_txn = Params["bank_txn"] != null ? Params["bank_txn"] : "";
            string f_code = Params["f_code"] != null ? Params["f_code"] : "";
            string clientcode = Params["clientcode"] != null ? Params["clientcode"] : "";
            string bank_name = Params["bank_name"] != null ? Params["bank_name"] : "";
            string discriminator = Params["discriminator"] != null ? Params["discriminator"] : "";
            string CardNumber = Params["CardNumber"] != null ? Params["CardNumber"] : "";
            string udf1 = Params["udf1"] != null ? Params["udf1"] : "";
            string udf2 = Params["udf2"] != null ? Params["udf2"] : "";
            string udf3 = Params["udf3"] != null ? Params["udf3"] : "";
            string udf4 = Params["udf4"] != null ? Params["udf4"] : "";
            string udf5 = Params["udf5"] != null ? Params["udf5"] : "";
            string desc = Params["desc"] != null ? Params["desc"] : "";
            string PostSignature = Params["signature"] != null ? Params["signature"] : "";
            // Raw form text kept for the log.
            string ReturnParams = Params.ToString();

            // Staging and Live each supply their own RootURL and response hash key.
            if (PGWConnectionType == "Staging")
            {
                AtomFields_Staging pg = new AtomFields_Staging();
                RootURL = pg.RootURL;
                RespHashKey = pg.RespHashKey;
            }
            else if (PGWConnectionType == "Live")
            {
                AtomFields_Live pg = new AtomFields_Live();
                RootURL = pg.RootURL;
                RespHashKey = pg.RespHashKey;
            }

            // Result page under the gateway RootURL; relative when RootURL is empty.
            url = RootURL + "PayMentStatus";
            //Generate Hash
            string RespSignature = "";
            // Same hash input order as ReturnResponseAtomWithEmail: mmp_txn, mer_txn, f_code,
            // prodid, discriminator, amt, bank_txn.
            string strsignature = mmp_txn + mer_txn + f_code + prodid + discriminator + amt + bank_txn;
            byte[] bytes = Encoding.UTF8.GetBytes(RespHashKey);
            // Keyed HMAC-SHA512 over the UTF-8 text.
            byte[] b = new HMACSHA512(bytes).ComputeHash(Encoding.UTF8.GetBytes(strsignature));
            // Lowercase hex, 128 characters for the 64-byte digest.
            RespSignature = byteToHexString(b).ToLower();

            // Every response is logged with the same argument layout as
            // ReturnResponseAtomWithEmail before the outcome is checked.
            DataSet Li = SSDal.SSDal.Instance.ShoppingCartService.PGTransLogWithEmail(GetEnvironment, "", mer_txn, mmp_txn, bank_txn, amt, bank_name, status_code, "", "INR", prodid, "NA", CardNumber, "", date, f_code, discriminator, udf1, udf2, mer_txn, udf4, udf5, "", "", f_code, desc, "", ReturnParams, Params.ToString(), desc, billing_email, discount_value, mer_amount);
            // Case-insensitive OK check decides whether mails are sent.
            if (f_code.ToUpper() == "OK")
            {
                try
                {
                    // The query carries the logged Msg and Status whether or not the mails
                    // succeed.
                    url = url + "?Msg=" + Convert.ToString(Li.Tables[0].Rows[0]["Msg"]) + "&Status=" + Convert.ToString(Li.Tables[0].Rows[0]["Status"]);
                    try
                    {
                        // Unlike ReturnResponseAtomWithEmail, the order mail here comes from the
                        // XmlSource templates and goes to the customer's Email column; any
                        // non-negative POS sends it.
                        if (Convert.ToInt32(Li.Tables[0].Rows[0]["POS"]) > 0 || Convert.ToInt32(Li.Tables[0].Rows[0]["POS"]) == 0)
                        {
                            string InnerHtml = "";
                            // Template file read from disk for this request; a missing file throws
                            // into the discarding catch.
                            XDocument xml_Doc = XDocument.Load(System.Web.Hosting.HostingEnvironment.MapPath("~/XmlSource/PelleNixEmailTemplates.config"));
                            IEnumerable<XElement> allElements = null;
                            // POS 0 chooses NonCounterEmail and a positive POS chooses
                            // CounterEmail.
                            if (Convert.ToInt32(Li.Tables[0].Rows[0]["POS"]) == 0)
                                allElements = xml_Doc.Descendants("EmailTemplates").Descendants("NonCounterEmail");
                            else if (Convert.ToInt32(Li.Tables[0].Rows[0]["POS"]) > 0)
                                allElements = xml_Doc.Descendants("EmailTemplates").Descendants("CounterEmail");

                            
                            // Covers every CDATA section in the file, so placeholders in all
                            // templates are filled in memory.
                            IEnumerable<XCData> queryCDATAXML = from node in xml_Doc.DescendantNodes().OfType<XCData>() select node;
                            string InvLink = string.Empty, InvNos = string.Empty;
                            foreach (XCData xCD in queryCDATAXML)
                            {
                                InvLink = string.Empty;
                                InvNos = string.Empty;
                                // Whole-section match: a section containing more than the
                                // placeholder is left untouched.
                                if (xCD.ToString() == "<![CDATA[@FBOName]]>")
                                {
                                    xCD.Value = Convert.ToString(Li.Tables[0].Rows[0]["FBOName"]);
                                }
                                if (xCD.ToString() == "<![CDATA[@OrderNo]]>")
                                {
                                    xCD.Value = Convert.ToString(Li.Tables[0].Rows[0]["OrderNo"]);
                                }
                                if (xCD.ToString() == "<![CDATA[@FBOID]]>")
                                {
                                    // @FBOID is taken from the FBONo column.
                                    xCD.Value = Convert.ToString(Li.Tables[0].Rows[0]["FBONo"]);
                                }
                                if (xCD.ToString() == "<![CDATA[@Address]]>")
                                {
                                    xCD.Value = Convert.ToString(Li.Tables[0].Rows[0]["Address"]);
                                }
                                if (xCD.ToString() == "<![CDATA[@InvNos]]>")
                                {
                                    foreach (DataRow dr in Li.Tables[2].Rows)
                                    {
                                        InvNos = InvNos + Convert.ToString(dr["InvNo"]) + ", ";
                                    }
                                    // Strips the last ", "; an empty invoice table makes Substring
                                    // throw and both mails are skipped.
                                    InvNos = InvNos.Substring(0, InvNos.Length - 2);
                                    xCD.Value = InvNos;
                                }
                                if (xCD.ToString() == "<![CDATA[@InvLink]]>")
                                {
                                    foreach (DataRow dr in Li.Tables[2].Rows)
                                    {
                                        // Builds comma-separated invoice links from InvUrl and
                                        // InvNo.
                                        InvLink = InvLink + "<a href=\"" + Convert.ToString(dr["InvUrl"]) + "\">" + Convert.ToString(dr["InvNo"]) + "</a>, ";
                                    }
                                    InvLink = InvLink.Substring(0, InvLink.Length - 2);
                                    xCD.Value = InvLink;
                                }
                            }
                            // Keeps the description of the last matching element, or "" if none
                            // matched.
                            foreach (var result in allElements)
                            {
                                InnerHtml = (string)result.Element("description");
                            }
                            EmailData objEmailData = new EmailData();
                            // Recipient from the Email column of the logged order.
                            objEmailData.To = Convert.ToString(Li.Tables[0].Rows[0]["Email"]);
                            // Subject wording follows the same POS split as the template.
                            if (Convert.ToInt32(Li.Tables[0].Rows[0]["POS"]) > 0)
                            {
                                objEmailData.Subject = "Your Aloe Store Order: " + Convert.ToString(Li.Tables[0].Rows[0]["OrderNo"]) + " (Pick Up at Counter)";
                            }
                            else if (Convert.ToInt32(Li.Tables[0].Rows[0]["POS"]) == 0)
                            {
                                objEmailData.Subject = "Your Aloe Store Order: " + Convert.ToString(Li.Tables[0].Rows[0]["OrderNo"]) + " (Home Delivery)";
                            }
                            objEmailData.MailBody = InnerHtml;
                            CommonController cntMail = new CommonController();
                            // Order mail through SetSMTPAloeSettings and the static
                            // SendMail_SOLSANIX.
                            SMTPSettings objEmailSetting = CommonController.SetSMTPAloeSettings();
                            CommonController.SendMail_SOLSANIX(objEmailSetting, objEmailData);
                        }
                        // The wallet notice goes out only when WalAmt is positive and the order
                        // mail did not throw.
                        if (Convert.ToDecimal(Li.Tables[0].Rows[0]["WalAmt"]) > 0)
                        {
                            string InnerHtml = "";
                            // A fresh load restores the placeholder sections the order pass
                            // replaced.
                            XDocument xml_Doc = XDocument.Load(System.Web.Hosting.HostingEnvironment.MapPath("~/XmlSource/PelleNixEmailTemplates.config"));
                            IEnumerable<XElement> allElements = xml_Doc.Descendants("EmailTemplates").Descendants("WalletUsage");
                            IEnumerable<XCData> queryCDATAXML = from node in xml_Doc.DescendantNodes().OfType<XCData>() select node;
                            string InvNos = string.Empty;
                            foreach (XCData xCD in queryCDATAXML)
                            {
                                InvNos = string.Empty;
                                if (xCD.ToString() == "<![CDATA[@FBOName]]>")
                                {
                                    xCD.Value = Convert.ToString(Li.Tables[0].Rows[0]["FBOName"]);
                                }
                                if (xCD.ToString() == "<![CDATA[@WalAmt]]>")
                                {
                                    // Two-decimal display: 20.5 becomes "20.50".
                                    xCD.Value = Convert.ToDecimal(string.Format("{0:0.00}", Li.Tables[0].Rows[0]["WalAmt"])).ToString();
                                }
                                if (xCD.ToString() == "<![CDATA[@NewWalletBalance]]>")
                                {
                                    xCD.Value = Convert.ToDecimal(string.Format("{0:0.00}", Li.Tables[0].Rows[0]["NewWalletBalance"])).ToString();
                                }
                                if (xCD.ToString() == "<![CDATA[@OTP]]>")
                                {
                                    xCD.Value = Convert.ToString(Li.Tables[0].Rows[0]["OTP"]);
                                }
                                if (xCD.ToString() == "<![CDATA[@FBOID]]>")
                                {
                                    xCD.Value = Convert.ToString(Li.Tables[0].Rows[0]["FBONo"]);
                                }
                                if (xCD.ToString() == "<![CDATA[@Address]]>")
                                {
                                    xCD.Value = Convert.ToString(Li.Tables[0].Rows[0]["Address"]);
                                }
                                // Plain invoice list, with the same need for at least one invoice
                                // row.
                                if (xCD.ToString() == "<![CDATA[@InvNos]]>")
                                {
                                    foreach (DataRow dr in Li.Tables[2].Rows)
                                    {
                                        InvNos = InvNos + Convert.ToString(dr["InvNo"]) + ", ";
                                    }
                                    InvNos = InvNos.Substring(0, InvNos.Length - 2);
                                    xCD.Value = InvNos;
                                }
                            }
                            foreach (var result in allElements)
                            {
                                InnerHtml = (string)result.Element("description");
                            }
                            EmailData objEmailData = new EmailData();
                            objEmailData.To = Convert.ToString(Li.Tables[0].Rows[0]["Email"]);
                            // Fixed wallet subject.
                            objEmailData.Subject = "Your SOLSANIX Wallet has been utilized";
                            objEmailData.MailBody = InnerHtml;
                            CommonController cntMail = new CommonController();
                            SMTPSettings objEmailSetting = CommonController.SetSMTPWalSettings();
                            CommonController.SendMail_SOLSANIX(objEmailSetting, objEmailData);
                        }
                    }
                    catch
                    {
                    }
                }
                catch (Exception ex)
                {
                    // The raw exception message after FAILED when Msg or Status cannot be read.
                    url = url + "?Status=FAILED&Msg=" + ex.Message;
                }
            }
            else
            {
                // Non-OK responses get only the logged Msg and Status.
                try
                {
                    url = url + "?Msg=" + Convert.ToString(Li.Tables[0].Rows[0]["Msg"]) + "&Status=" + Convert.ToString(Li.Tables[0].Rows[0]["Status"]);
                }
                catch (Exception ex)
                {
                    url = url + "?Status=FAILED&Msg=" + ex.Message;
                }

            }
            // Throws UriFormatException if RootURL was left empty.
            Uri redirect_success = new Uri(url);

            // 302 redirect with the built query.
            return Redirect(redirect_success);

        }

        /// <summary>
        /// MobReturnResponseAtom
        /// </summary>
        /// <returns></returns>
        public IHttpActionResult MobReturnResponseAtom()
        {
            // Follows ReturnResponseAtom step for step; only the result page differs,
            // PGOrderResponse.aspx instead of PayMentStatus.
            var Params = Request.Content.ReadAsFormDataAsync().Result;
            int cnt = Params.Count;

            // A missing setting gives null and leaves RootURL and RespHashKey empty.
            string PGWConnectionType = ConfigurationManager.AppSettings["PGWConnectionType"];
            string Billno = string.Empty;
            string ActionName = string.Empty;
            string RootURL = string.Empty;
            string RespHashKey = string.Empty;
            string url = string.Empty;

            // Missing fields default to "", with amt and surcharge defaulting to "0".
            string mmp_txn = Params["mmp_txn"] != null ? Params["mmp_txn"] : ""; // Atom generated unique id
            string mer_txn = Params["mer_txn"] != null ? Params["mer_txn"] : ""; // Merchant generated unique id
            string amt = Params["amt"] != null ? Params["amt"] : "0";
            string surcharge = Params["surcharge"] != null ? Params["surcharge"] : "0"; // If bank charges any surcharge for transaction
            string prodid = Params["prod"] != null ? Params["prod"] : "";
            string date = Params["date"] != null ? Params["date"] : "";
            string bank_txn = Params["bank_txn"] != null ? Params["bank_txn"] : "";
            string f_code = Params["f_code"] != null ? Params["f_code"] : "";
            string clientcode = Params["clientcode"] != null ? Params["clientcode"] : "";
            string bank_name = Params["bank_name"] != null ? Params["bank_name"] : "";
            string discriminator = Params["discriminator"] != null ? Params["discriminator"] : "";
            string CardNumber = Params["CardNumber"] != null ? Params["CardNumber"] : "";
            string udf1 = Params["udf1"] != null ? Params["udf1"] : "";
            string udf2 = Params["udf2"] != null ? Params["udf2"] : "";
            string udf3 = Params["udf3"] != null ? Params["udf3"] : "";
            string udf4 = Params["udf4"] != null ? Params["udf4"] : "";
            string udf5 = Params["udf5"] != null ? Params["udf5"] : "";
            string desc = Params["desc"] != null ? Params["desc"] : "";
            string PostSignature = Params["signature"] != null ? Params["signature"] : "";
            string ReturnParams = Params.ToString();

            // Configuration class chosen by exact text "Staging" or "Live".
            if (PGWConnectionType == "Staging")
            {
                AtomFields_Staging pg = new AtomFields_Staging();
                RootURL = pg.RootURL;
                RespHashKey = pg.RespHashKey;
            }
            else if (PGWConnectionType == "Live")
            {
                AtomFields_Live pg = new AtomFields_Live();
                RootURL = pg.RootURL;
                RespHashKey = pg.RespHashKey;
            }

            // With an empty RootURL this is the relative "PGOrderResponse.aspx" and new Uri at the
            // end throws.
            url = RootURL + "PGOrderResponse.aspx";
            //Generate Hash
            string RespSignature = "";
            // Same field order for the hash input as the other Atom handlers.
            string strsignature = mmp_txn + mer_txn + f_code + prodid + discriminator + amt + bank_txn;
            byte[] bytes = Encoding.UTF8.GetBytes(RespHashKey);
            // HMAC-SHA512 keyed with the response hash key.
            byte[] b = new HMACSHA512(bytes).ComputeHash(Encoding.UTF8.GetBytes(strsignature));
            // Hex digest lowercased.
            RespSignature = byteToHexString(b).ToLower();

            // Logged before branching, with the Atom argument layout.
            DataSet Li = SSDal.SSDal.Instance.ShoppingCartService.PGTransLogWithEmail(GetEnvironment, "", mer_txn, mmp_txn, bank_txn, amt, bank_name, status_code, "", "INR", prodid, "NA", CardNumber, "", date, f_code, discriminator, udf1, udf2, mer_txn, udf4, udf5, "", "", f_code, desc, "", ReturnParams, Params.ToString(), desc, billing_email, discount_value, mer_amount);
            // "OK" in any letter case sends the mails; anything else only reports.
            if (f_code.ToUpper() == "OK")
            {
                try
                {
                    // Msg and Status are fixed in the query before mailing starts.
                    url = url + "?Msg=" + Convert.ToString(Li.Tables[0].Rows[0]["Msg"]) + "&Status=" + Convert.ToString(Li.Tables[0].Rows[0]["Status"]);
                    try
                    {
                        // Non-negative POS sends the template order mail; DBNull POS throws into
                        // the discarding catch.
                        if (Convert.ToInt32(Li.Tables[0].Rows[0]["POS"]) > 0 || Convert.ToInt32(Li.Tables[0].Rows[0]["POS"]) == 0)
                        {
                            string InnerHtml = "";
                            // Template file loaded per request.
                            XDocument xml_Doc = XDocument.Load(System.Web.Hosting.HostingEnvironment.MapPath("~/XmlSource/PelleNixEmailTemplates.config"));
                            IEnumerable<XElement> allElements = null;
                            // Zero POS selects NonCounterEmail, positive selects CounterEmail.
                            if (Convert.ToInt32(Li.Tables[0].Rows[0]["POS"]) == 0)
                                allElements = xml_Doc.Descendants("EmailTemplates").Descendants("NonCounterEmail");
                            else if (Convert.ToInt32(Li.Tables[0].Rows[0]["POS"]) > 0)
                                allElements = xml_Doc.Descendants("EmailTemplates").Descendants("CounterEmail");


                            // All CDATA sections in the file are candidates for replacement.
                            IEnumerable<XCData> queryCDATAXML = from node in xml_Doc.DescendantNodes().OfType<XCData>() select node;
                            string InvLink = string.Empty, InvNos = string.Empty;
                            foreach (XCData xCD in queryCDATAXML)
                            {
                                InvLink = string.Empty;
                                InvNos = string.Empty;
                                // Exact placeholder match on the serialized section.
                                if (xCD.ToString() == "<![CDATA[@FBOName]]>")
                                {
                                    xCD.Value = Convert.ToString(Li.Tables[0].Rows[0]["FBOName"]);
                                }
                                if (xCD.ToString() == "<![CDATA[@OrderNo]]>")
                                {
                                    xCD.Value = Convert.ToString(Li.Tables[0].Rows[0]["OrderNo"]);
                                }
                                if (xCD.ToString() == "<![CDATA[@FBOID]]>")
                                {
                                    // FBONo feeds @FBOID.
                                    xCD.Value = Convert.ToString(Li.Tables[0].Rows[0]["FBONo"]);
                                }
                                if (xCD.ToString() == "<![CDATA[@Address]]>")
                                {
                                    xCD.Value = Convert.ToString(Li.Tables[0].Rows[0]["Address"]);
                                }
                                if (xCD.ToString() == "<![CDATA[@InvNos]]>")
                                {
                                    foreach (DataRow dr in Li.Tables[2].Rows)
                                    {
                                        InvNos = InvNos + Convert.ToString(dr["InvNo"]) + ", ";
                                    }
                                    // Trailing separator removed; requires at least one invoice
                                    // row.
                                    InvNos = InvNos.Substring(0, InvNos.Length - 2);
                                    xCD.Value = InvNos;
                                }
                                if (xCD.ToString() == "<![CDATA[@InvLink]]>")
                                {
                                    foreach (DataRow dr in Li.Tables[2].Rows)
                                    {
                                        // One link per invoice row.
                                        InvLink = InvLink + "<a href=\"" + Convert.ToString(dr["InvUrl"]) + "\">" + Convert.ToString(dr["InvNo"]) + "</a>, ";
                                    }
                                    InvLink = InvLink.Substring(0, InvLink.Length - 2);
                                    xCD.Value = InvLink;
                                }
                            }
                            // Last matching template description is the body.
                            foreach (var result in allElements)
                            {
                                InnerHtml = (string)result.Element("description");
                            }
                            EmailData objEmailData = new EmailData();
                            // Customer Email column as recipient.
                            objEmailData.To = Convert.ToString(Li.Tables[0].Rows[0]["Email"]);
                            // Counter pickup or home delivery subject by POS.
                            if (Convert.ToInt32(Li.Tables[0].Rows[0]["POS"]) > 0)
                            {
                                objEmailData.Subject = "Your Aloe Store Order: " + Convert.ToString(Li.Tables[0].Rows[0]["OrderNo"]) + " (Pick Up at Counter)";
                            }
                            else if (Convert.ToInt32(Li.Tables[0].Rows[0]["POS"]) == 0)
                            {
                                objEmailData.Subject = "Your Aloe Store Order: " + Convert.ToString(Li.Tables[0].Rows[0]["OrderNo"]) + " (Home Delivery)";
                            }
                            objEmailData.MailBody = InnerHtml;
                            CommonController cntMail = new CommonController();
                            // Order SMTP settings from SetSMTPAloeSettings.
                            SMTPSettings objEmailSetting = CommonController.SetSMTPAloeSettings();
                            CommonController.SendMail_SOLSANIX(objEmailSetting, objEmailData);
                        }
                        // Wallet notice only for a positive WalAmt.
                        if (Convert.ToDecimal(Li.Tables[0].Rows[0]["WalAmt"]) > 0)
                        {
                            string InnerHtml = "";
                            // Reloaded so the wallet template's placeholders are intact.
                            XDocument xml_Doc = XDocument.Load(System.Web.Hosting.HostingEnvironment.MapPath("~/XmlSource/PelleNixEmailTemplates.config"));
                            IEnumerable<XElement> allElements = xml_Doc.Descendants("EmailTemplates").Descendants("WalletUsage");
                            IEnumerable<XCData> queryCDATAXML = from node in xml_Doc.DescendantNodes().OfType<XCData>() select node;
                            string InvNos = string.Empty;
                            foreach (XCData xCD in queryCDATAXML)
                            {
                                InvNos = string.Empty;
                                if (xCD.ToString() == "<![CDATA[@FBOName]]>")
                                {
                                    xCD.Value = Convert.ToString(Li.Tables[0].Rows[0]["FBOName"]);
                                }
                                if (xCD.ToString() == "<![CDATA[@WalAmt]]>")
                                {
                                    // WalAmt shown with two decimals after the decimal round-trip.
                                    xCD.Value = Convert.ToDecimal(string.Format("{0:0.00}", Li.Tables[0].Rows[0]["WalAmt"])).ToString();
                                }
                                if (xCD.ToString() == "<![CDATA[@NewWalletBalance]]>")
                                {
                                    xCD.Value = Convert.ToDecimal(string.Format("{0:0.00}", Li.Tables[0].Rows[0]["NewWalletBalance"])).ToString();
                                }
                                if (xCD.ToString() == "<![CDATA[@OTP]]>")
                                {
                                    xCD.Value = Convert.ToString(Li.Tables[0].Rows[0]["OTP"]);
                                }
                                if (xCD.ToString() == "<![CDATA[@FBOID]]>")
                                {
                                    xCD.Value = Convert.ToString(Li.Tables[0].Rows[0]["FBONo"]);
                                }
                                if (xCD.ToString() == "<![CDATA[@Address]]>")
                                {
                                    xCD.Value = Convert.ToString(Li.Tables[0].Rows[0]["Address"]);
                                }
                                // Same invoice list rule: an empty table throws and the notice is
                                // not sent.
                                if (xCD.ToString() == "<![CDATA[@InvNos]]>")
                                {
                                    foreach (DataRow dr in Li.Tables[2].Rows)
                                    {
                                        InvNos = InvNos + Convert.ToString(dr["InvNo"]) + ", ";
                                    }
                                    InvNos = InvNos.Substring(0, InvNos.Length - 2);
                                    xCD.Value = InvNos;
                                }
                            }
                            foreach (var result in allElements)
                            {
                                InnerHtml = (string)result.Element("description");
                            }
                            EmailData objEmailData = new EmailData();
                            objEmailData.To = Convert.ToString(Li.Tables[0].Rows[0]["Email"]);
                            // Fixed subject for the wallet notice.
                            objEmailData.Subject = "Your SOLSANIX Wallet has been utilized";
                            objEmailData.MailBody = InnerHtml;
                            CommonController cntMail = new CommonController();
                            SMTPSettings objEmailSetting = CommonController.SetSMTPWalSettings();
                            CommonController.SendMail_SOLSANIX(objEmailSetting, objEmailData);
                        }
                    }
                    catch
                    {
                    }
                }
                catch (Exception ex)
                {
                    // FAILED with the raw exception message.
                    url = url + "?Status=FAILED&Msg=" + ex.Message;
                }
            }
            else
            {
                // Non-OK result reported without mails.
                try
                {
                    url = url + "?Msg=" + Convert.ToString(Li.Tables[0].Rows[0]["Msg"]) + "&Status=" + Convert.ToString(Li.Tables[0].Rows[0]["Status"]);
                }
                catch (Exception ex)
                {
                    url = url + "?Status=FAILED&Msg=" + ex.Message;
                }

            }
            // Throws UriFormatException on an empty RootURL.
            Uri redirect_success = new Uri(url);

            // 302 redirect to PGOrderResponse.aspx.
            return Redirect(redirect_success);

        }


        /// <summary>
        /// MobReturnResponsePAYTMUPDATE
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Route("MobReturnResponsePAYTMUPDATE")]
        public PaymentPGWResponseOP MobReturnResponsePAYTMUPDATE(PaymentPGWResponse resp)
        {
            // The response body; when resp is null or the logging path fails early, its Msg and
            // Status keep their defaults.
            PaymentPGWResponseOP obj = new PaymentPGWResponseOP();
            string description = "";
            var ValidateURL = ConfigurationManager.AppSettings["redirect_API_Page_url"].ToString();
            // ToString on a missing PGWConnectionType throws NullReferenceException.
            var PGWConnectionType = System.Configuration.ConfigurationManager.AppSettings["PGWConnectionType"].ToString();
            string RootURL = string.Empty;
            string url = string.Empty;
            // RootURL chosen as in MobReturnResponsePAYTM; other values leave it empty.
            if (PGWConnectionType == "Staging")
            {
                AtomFields_Staging pg = new AtomFields_Staging();
                RootURL = pg.RootURL;
            }
            else if (PGWConnectionType == "Live")
            {
                AtomFields_Live pg = new AtomFields_Live();
                RootURL = pg.RootURL;
            }
            // Built only for the Uri constructed at the end; the caller receives obj.
            url = RootURL + "PGOrderResponse.aspx";
            // A null resp skips logging and mailing entirely and returns obj unfilled.
            if ((resp != null))
            {
                // Fields come from the JSON-bound object; null values stay null except the three
                // defaulted below.
                string ORDERID = resp.ORDERID;
                string MID = resp.MID;
                string TXNID = resp.TXNID;
                string TXNAMOUNT = "";
                // A missing TXNAMOUNT is logged as "0".
                if (resp.TXNAMOUNT == null)
                {
                    TXNAMOUNT = "0";
                }
                else
                {
                    TXNAMOUNT = resp.TXNAMOUNT;
                }
                string PAYMENTMODE = resp.PAYMENTMODE;
                string CURRENCY = resp.CURRENCY;
                string TXNDATE = resp.TXNDATE;
                string STATUS = resp.STATUS;
                string RESPCODE = resp.RESPCODE;
                string RESPMSG = "";
                // A missing RESPMSG becomes "", which is also what obj carries if the data layer
                // echoes it.
                if (resp.RESPMSG == null)
                {
                    RESPMSG = "";
                }
                else
                {
                    RESPMSG = resp.RESPMSG;
                }
                string GATEWAYNAME = "";
                // A missing GATEWAYNAME becomes "".
                if (resp.GATEWAYNAME == null)
                {
                    GATEWAYNAME = "";
                }
                else
                {
                    GATEWAYNAME = resp.GATEWAYNAME;
                }
                string BANKTXNID = resp.BANKTXNID;
                string BANKNAME = resp.BANKNAME;
                // CHECKSUMHASH only goes into the log; the branch below depends on STATUS alone.
                string CHECKSUMHASH = resp.CHECKSUMHASH;

                // A null STATUS fails this comparison and is logged through PGTransLog like any
                // non-success.
                if (STATUS == "TXN_SUCCESS")
                {
                    // The raw response stored is resp serialized to JSON with Newtonsoft, not form
                    // text.
                    DataSet PGTOM = SSDal.SSDal.Instance.ShoppingCartService.PGTransLogWithEmail(GetEnvironment, MID, ORDERID, TXNID, BANKNAME, TXNAMOUNT, card_name, status_code, PAYMENTMODE, CURRENCY, GATEWAYNAME, "NA", "NA", BANKTXNID, TXNDATE, STATUS, "NA", merchant_param1, merchant_param2, ORDERID, merchant_param4, merchant_param5, "", "", RESPCODE, RESPMSG, "", CHECKSUMHASH, JsonConvert.SerializeObject(resp), RESPMSG, billing_email, discount_value, mer_amount);
                    try
                    {
                        // The same Msg and Status go into both the query and obj, so obj reports
                        // what the data layer returned.
                        url = url + "?Msg=" + Convert.ToString(PGTOM.Tables[0].Rows[0]["Msg"]) + "&Status=" + Convert.ToString(PGTOM.Tables[0].Rows[0]["Status"]);
                        obj.Msg = Convert.ToString(PGTOM.Tables[0].Rows[0]["Msg"]);
                        obj.Status = Convert.ToString(PGTOM.Tables[0].Rows[0]["Status"]);

                        // Mail failures are discarded; obj keeps the Msg and Status already set.
                        try
                        {
                            if ((Convert.ToInt32(PGTOM.Tables[0].Rows[0]["POS"]) > 0) || (Convert.ToInt32(PGTOM.Tables[0].Rows[0]["POS"]) == 0))
                            {
                                string InnerHtml = "";
                                XDocument xml_Doc = XDocument.Load(System.Web.Hosting.HostingEnvironment.MapPath("~/XmlSource/PelleNixEmailTemplates.config"));
                                IEnumerable<XElement> allElements = null;
                                // Tests the positive case first, with the same mapping as the
                                // other handlers: positive picks CounterEmail, zero picks
                                // NonCounterEmail.
                                if (Convert.ToInt32(PGTOM.Tables[0].Rows[0]["POS"]) > 0)
                                    allElements = xml_Doc.Descendants("EmailTemplates").Descendants("CounterEmail");
                                else if (Convert.ToInt32(PGTOM.Tables[0].Rows[0]["POS"]) == 0)
                                    allElements = xml_Doc.Descendants("EmailTemplates").Descendants("NonCounterEmail");


                                IEnumerable<XCData> queryCDATAXML = from node in xml_Doc.DescendantNodes().OfType<XCData>() select node;
                                // Reset in each iteration so lists from one CDATA node do not
                                // carry over.
                                string InvNos = string.Empty;
                                string InvLink = string.Empty;
                                foreach (XCData xCD in queryCDATAXML)
                                {
                                    InvNos = string.Empty;
                                    InvLink = string.Empty;
                                    // Only sections consisting solely of the placeholder are
                                    // replaced.
                                    if (xCD.ToString() == "<![CDATA[@FBOName]]>")
                                    {
                                        xCD.Value = Convert.ToString(PGTOM.Tables[0].Rows[0]["FBOName"]);
                                    }
                                    if (xCD.ToString() == "<![CDATA[@OrderNo]]>")
                                    {
                                        xCD.Value = Convert.ToString(PGTOM.Tables[0].Rows[0]["OrderNo"]);
                                    }
                                    if (xCD.ToString() == "<![CDATA[@FBOID]]>")
                                    {
                                        // FBONo fills @FBOID.
                                        xCD.Value = Convert.ToString(PGTOM.Tables[0].Rows[0]["FBONo"]);
                                    }
                                    if (xCD.ToString() == "<![CDATA[@Address]]>")
                                    {
                                        xCD.Value = Convert.ToString(PGTOM.Tables[0].Rows[0]["Address"]);
                                    }
                                    if (xCD.ToString() == "<![CDATA[@InvNos]]>")
                                    {
                                        foreach (DataRow dr in PGTOM.Tables[2].Rows)
                                        {
                                            InvNos = InvNos + Convert.ToString(dr["InvNo"]) + ", ";
                                        }
                                        // Drops the last ", "; at least one invoice row is needed
                                        // or Substring throws.
                                        InvNos = InvNos.Substring(0, InvNos.Length - 2);
                                        xCD.Value = InvNos;
                                    }
                                    if (xCD.ToString() == "<![CDATA[@InvLink]]>")
                                    {
                                        foreach (DataRow dr in PGTOM.Tables[2].Rows)
                                        {
                                            // Invoice anchors from InvUrl and InvNo.
                                            InvLink = InvLink + "<a href=\"" + Convert.ToString(dr["InvUrl"]) + "\">" + Convert.ToString(dr["InvNo"]) + "</a>, ";
                                        }
                                        InvLink = InvLink.Substring(0, InvLink.Length - 2);
                                        xCD.Value = InvLink;
                                    }
                                }
                                // Last matching description wins.
                                foreach (var result in allElements)
                                {
                                    InnerHtml = (string)result.Element("description");
                                }
                                EmailData objEmailData = new EmailData();
                                // Recipient from the Email column.
                                objEmailData.To = Convert.ToString(PGTOM.Tables[0].Rows[0]["Email"]);
                                // Subject follows POS.
                                if (Convert.ToInt32(PGTOM.Tables[0].Rows[0]["POS"]) > 0)
                                {
                                    objEmailData.Subject = "Your Aloe Store Order: " + Convert.ToString(PGTOM.Tables[0].Rows[0]["OrderNo"]) + " (Pick Up at Counter)";
                                }
                                else if (Convert.ToInt32(PGTOM.Tables[0].Rows[0]["POS"]) == 0)
                                {
                                    objEmailData.Subject = "Your Aloe Store Order: " + Convert.ToString(PGTOM.Tables[0].Rows[0]["OrderNo"]) + " (Home Delivery)";
                                }
                                objEmailData.MailBody = InnerHtml;
                                CommonController cntMail = new CommonController();
                                // Order mail SMTP settings.
                                SMTPSettings objEmailSetting = CommonController.SetSMTPAloeSettings();
                                CommonController.SendMail_SOLSANIX(objEmailSetting, objEmailData);
                            }
                            // Wallet mail only for a positive WalAmt.
                            if (Convert.ToDecimal(PGTOM.Tables[0].Rows[0]["WalAmt"]) > 0)
                            {
                                string InnerHtml = "";
                                // Fresh load restores placeholders.
                                XDocument xml_Doc = XDocument.Load(System.Web.Hosting.HostingEnvironment.MapPath("~/XmlSource/PelleNixEmailTemplates.config"));
                                IEnumerable<XElement> allElements = xml_Doc.Descendants("EmailTemplates").Descendants("WalletUsage");
                                IEnumerable<XCData> queryCDATAXML = from node in xml_Doc.DescendantNodes().OfType<XCData>() select node;
                                string InvNos = string.Empty;
                                foreach (XCData xCD in queryCDATAXML)
                                {
                                    InvNos = string.Empty;
                                    if (xCD.ToString() == "<![CDATA[@FBOName]]>")
                                    {
                                        xCD.Value = Convert.ToString(PGTOM.Tables[0].Rows[0]["FBOName"]);
                                    }
                                    if (xCD.ToString() == "<![CDATA[@WalAmt]]>")
                                    {
                                        // Two decimals kept through the decimal round-trip.
                                        xCD.Value = Convert.ToDecimal(string.Format("{0:0.00}", PGTOM.Tables[0].Rows[0]["WalAmt"])).ToString();
                                    }
                                    if (xCD.ToString() == "<![CDATA[@NewWalletBalance]]>")
                                    {
                                        xCD.Value = Convert.ToDecimal(string.Format("{0:0.00}", PGTOM.Tables[0].Rows[0]["NewWalletBalance"])).ToString();
                                    }
                                    if (xCD.ToString() == "<![CDATA[@OTP]]>")
                                    {
                                        xCD.Value = Convert.ToString(PGTOM.Tables[0].Rows[0]["OTP"]);
                                    }
                                    if (xCD.ToString() == "<![CDATA[@FBOID]]>")
                                    {
                                        xCD.Value = Convert.ToString(PGTOM.Tables[0].Rows[0]["FBONo"]);
                                    }
                                    if (xCD.ToString() == "<![CDATA[@Address]]>")
                                    {
                                        xCD.Value = Convert.ToString(PGTOM.Tables[0].Rows[0]["Address"]);
                                    }
                                    // Invoice list, needing at least one row.
                                    if (xCD.ToString() == "<![CDATA[@InvNos]]>")
                                    {
                                        foreach (DataRow dr in PGTOM.Tables[2].Rows)
                                        {
                                            InvNos = InvNos + Convert.ToString(dr["InvNo"]) + ", ";
                                        }
                                        InvNos = InvNos.Substring(0, InvNos.Length - 2);
                                        xCD.Value = InvNos;
                                    }
                                }
                                foreach (var result in allElements)
                                {
                                    InnerHtml = (string)result.Element("description");
                                }
                                EmailData objEmailData = new EmailData();
                                objEmailData.To = Convert.ToString(PGTOM.Tables[0].Rows[0]["Email"]);
                                // Fixed wallet subject.
                                objEmailData.Subject = "Your SOLSANIX Wallet has been utilized";
                                objEmailData.MailBody = InnerHtml;
                                CommonController cntMail = new CommonController();
                                SMTPSettings objEmailSetting = CommonController.SetSMTPWalSettings();
                                CommonController.SendMail_SOLSANIX(objEmailSetting, objEmailData);
                            }
                        }
                        catch
                        {
                        }
                    }
                    catch (Exception ex)
                    {
                        // The query gets FAILED with the exception message.
                        url = url + "?Status=FAILED&Msg=" + ex.Message;
                        // obj.Msg carries the exception message while obj.Status stays unset.
                        obj.Msg = ex.Message;
                    }

                }
                else
                {
                    // Non-success statuses are logged with the JSON text as the raw response; no
                    // mail is sent.
                    List<PGProcessOrderResult> PGTOM = SSDal.SSDal.Instance.ShoppingCartService.PGTransLog(GetEnvironment, MID, ORDERID, TXNID, BANKNAME, TXNAMOUNT, card_name, status_code, PAYMENTMODE, CURRENCY, GATEWAYNAME, "NA", "NA", BANKTXNID, TXNDATE, STATUS, "NA", merchant_param1, merchant_param2, ORDERID, merchant_param4, merchant_param5, "", "", RESPCODE, RESPMSG, "", CHECKSUMHASH, JsonConvert.SerializeObject(resp), RESPMSG, billing_email, discount_value, mer_amount);
                    if (STATUS == "TXN_FAILURE")
                    {
                        description = RESPMSG;
                    }
                    else
                    {
                        description = RESPMSG;
                    }
                    try
                    {
                        // First result's Msg and Status; an empty list throws into the catch
                        // below.
                        url = url + "?Msg=" + PGTOM[0].Msg + "&Status=" + PGTOM[0].Status;
                        // obj mirrors the first logged result.
                        obj.Msg = PGTOM[0].Msg;
                        obj.Status = PGTOM[0].Status;
                    }
                    catch (Exception ex1)
                    {
                        // Exception text becomes the whole query.
                        url = url + "?" + ex1.Message + ex1.InnerException?.ToString();
                        // obj.Msg gets the exception and inner exception text; obj.Status stays
                        // unset.
                        obj.Msg = ex1.Message + ex1.InnerException?.ToString();
                    }
                }
            }
            // Constructed even though obj is what gets returned, so a relative url still throws
            // UriFormatException and the caller receives an error instead of obj.
            Uri redirect_success = new Uri(url);
            // obj is serialized by Web API content negotiation as the response body.
            return obj;


        }


        /// <summary>
        /// MobReturnResponsePAYTMUPDATETest
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Route("MobReturnResponsePAYTMUPDATETest")]
        public PaymentPGWResponseOP MobReturnResponsePAYTMUPDATETest(PaymentPGWResponse resp)
        {
            // Same input handling as MobReturnResponsePAYTMUPDATE; only the TXN_SUCCESS path
            // differs.
            PaymentPGWResponseOP obj = new PaymentPGWResponseOP();
            string description = "";
            var ValidateURL = ConfigurationManager.AppSettings["redirect_API_Page_url"].ToString();
            var PGWConnectionType = System.Configuration.ConfigurationManager.AppSettings["PGWConnectionType"].ToString();
            string RootURL = string.Empty;
            string url = string.Empty;
            // RootURL selected by exact configuration text, empty otherwise.
            if (PGWConnectionType == "Staging")
            {
                AtomFields_Staging pg = new AtomFields_Staging();
                RootURL = pg.RootURL;
            }
            else if (PGWConnectionType == "Live")
            {
                AtomFields_Live pg = new AtomFields_Live();
                RootURL = pg.RootURL;
            }
            url = RootURL + "PGOrderResponse.aspx";
            // A null resp returns obj unfilled.
            if ((resp != null))
            {
                string ORDERID = resp.ORDERID;
                string MID = resp.MID;
                string TXNID = resp.TXNID;
                string TXNAMOUNT = "";
                // A missing TXNAMOUNT is treated as "0".
                if (resp.TXNAMOUNT == null)
                {
                    TXNAMOUNT = "0";
                }
                else
                {
                    TXNAMOUNT = resp.TXNAMOUNT;
                }
                string PAYMENTMODE = resp.PAYMENTMODE;
                string CURRENCY = resp.CURRENCY;
                string TXNDATE = resp.TXNDATE;
                string STATUS = resp.STATUS;
                string RESPCODE = resp.RESPCODE;
                string RESPMSG = "";
                if (resp.RESPMSG == null)
                {
                    RESPMSG = "";
                }
                else
                {
                    RESPMSG = resp.RESPMSG;
                }
                string GATEWAYNAME = "";
                if (resp.GATEWAYNAME == null)
                {
                    GATEWAYNAME = "";
                }
                else
                {
                    GATEWAYNAME = resp.GATEWAYNAME;
                }
                string BANKTXNID = resp.BANKTXNID;
                string BANKNAME = resp.BANKNAME;
                string CHECKSUMHASH = resp.CHECKSUMHASH;

                // On TXN_SUCCESS nothing is logged and the data layer is not called; obj.Msg and
                // obj.Status remain unset.
                if (STATUS == "TXN_SUCCESS")
                {
                    DataSet PGTOM = new DataSet();
                    try
                    {
                        // Any mail failure is discarded.
                        try
                        {
                            string InnerHtml = "";
                            // Always uses the NonCounterEmail template, with no POS check.
                            XDocument xml_Doc = XDocument.Load(System.Web.Hosting.HostingEnvironment.MapPath("~/XmlSource/PelleNixEmailTemplates.config"));
                            IEnumerable<XElement> allElements = xml_Doc.Descendants("EmailTemplates").Descendants("NonCounterEmail");
                            // All CDATA sections of the file are scanned for placeholders.
                            IEnumerable<XCData> queryCDATAXML = from node in xml_Doc.DescendantNodes().OfType<XCData>() select node;
                            string InvNos = string.Empty;
                            string InvLink = string.Empty;
                            foreach (XCData xCD in queryCDATAXML)
                            {
                                InvNos = string.Empty;
                                InvLink = string.Empty;
                                // Placeholders are filled with fixed sample values instead of
                                // data-layer columns.
                                if (xCD.ToString() == "<![CDATA[@FBOName]]>")
                                {
                                    xCD.Value = "Sample User";
                                }
                                if (xCD.ToString() == "<![CDATA[@OrderNo]]>")
                                {
                                    xCD.Value = "123456789";
                                }
                                if (xCD.ToString() == "<![CDATA[@FBOID]]>")
                                {
                                    xCD.Value = "11223344";
                                }
                                if (xCD.ToString() == "<![CDATA[@Address]]>")
                                {
                                    xCD.Value = "HYD";
                                }
                                // @InvNos gets one fixed value with no separator trimming, and
                                // @InvLink is left as its placeholder.
                                if (xCD.ToString() == "<![CDATA[@InvNos]]>")
                                {
                                    xCD.Value = "123123456";
                                }
                            }
                            // Last matching description becomes the body.
                            foreach (var result in allElements)
                            {
                                InnerHtml = (string)result.Element("description");
                            }
                            EmailData objEmailData = new EmailData();
                            // Recipient and subject are fixed and do not depend on resp.
                            objEmailData.To = "sample.user@mailhost.example";
                            objEmailData.Subject = "Your Aloe Store Order: 456123 (Pick Up at Counter)";
                            objEmailData.MailBody = InnerHtml;
                            CommonController cntMail = new CommonController();
                            // Sent with the order-mail SMTP settings.
                            SMTPSettings objEmailSetting = CommonController.SetSMTPAloeSettings();
                            CommonController.SendMail_SOLSANIX(objEmailSetting, objEmailData);
                        }
                        catch
                        {
                        }
                    }
                    catch (Exception ex)
                    {
                        url = url + "?Status=FAILED&Msg=" + ex.Message;
                        obj.Msg = ex.Message;
                    }

                }
                else
                {
                    // Non-success statuses are logged for real, exactly as in
                    // MobReturnResponsePAYTMUPDATE.
                    List<PGProcessOrderResult> PGTOM = SSDal.SSDal.Instance.ShoppingCartService.PGTransLog(GetEnvironment, MID, ORDERID, TXNID, BANKNAME, TXNAMOUNT, card_name, status_code, PAYMENTMODE, CURRENCY, GATEWAYNAME, "NA", "NA", BANKTXNID, TXNDATE, STATUS, "NA", merchant_param1, merchant_param2, ORDERID, merchant_param4, merchant_param5, "", "", RESPCODE, RESPMSG, "", CHECKSUMHASH, JsonConvert.SerializeObject(resp), RESPMSG, billing_email, discount_value, mer_amount);
                    if (STATUS == "TXN_FAILURE")
                    {
                        description = RESPMSG;
                    }
                    else
                    {
                        description = RESPMSG;
                    }
                    try
                    {
                        // Query and obj take the first result; an empty list throws into the
                        // catch.
                        url = url + "?Msg=" + PGTOM[0].Msg + "&Status=" + PGTOM[0].Status;
                        obj.Msg = PGTOM[0].Msg;
                        obj.Status = PGTOM[0].Status;
                    }
                    catch (Exception ex1)
                    {
                        url = url + "?" + ex1.Message + ex1.InnerException?.ToString();
                        // obj.Msg carries the exception text when no result could be read.
                        obj.Msg = ex1.Message + ex1.InnerException?.ToString();
                    }
                }
            }
            // Throws UriFormatException if RootURL was left empty.
            Uri redirect_success = new Uri(url);
            // Returns obj as the response body.
            return obj;


        }

    }
}
