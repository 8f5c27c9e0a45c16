/*
 * Exposes web API endpoints on a partial controller. Most endpoints pass an encrypted parameter
 * object to the shared data-access service and return its result unchanged. Each endpoint that
 * takes EncParam answers NotFound when Info is null or empty, and turns any exception into a 500
 * response whose reason phrase is the exception message. GenerateOrder creates an order, then uses
 * PGType and MopType from the first result row to choose between preparing payment-gateway post
 * data with a transaction log entry, or sending confirmation and wallet e-mails built from an XML
 * template file. MobCustLogin and MobCustLoginchangepassword both call the same login procedure
 * and map its first row into a MobCustLoginResult; only the first sends OTP e-mails.
 */
using SSDal;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Web;
using System.Web.Http;
using System.Web.Http.Results;
using System.Xml.Linq;
using SyneLin.Models;

namespace SyneLin.Controllers
{
    public partial class CommonController : ApiController
    {

        #region Common Api

        /// <summary>
        /// Creates an order through CommonService.GenerateOrder and reshapes the first row of its
        /// first table into a one-row response table. The PostMsg column carries either a gateway
        /// checksum or post string, or an empty value when no gateway branch ran.
        /// </summary>
        [HttpPost]
        [Route("GenerateOrder")]
        public IHttpActionResult GenerateOrder(EncParam encInfo)
        {
            try
            {
                // Info is only checked for content here; the whole EncParam is passed on to the
                // service, which reads it.
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    // Response columns are untyped, so every value copied in below is first
                    // converted with Convert.ToString.
                    DataTable dt = new DataTable();
                    dt.Clear();
                    dt.Columns.Add("Status");
                    dt.Columns.Add("Msg");
                    dt.Columns.Add("BillID");
                    dt.Columns.Add("OrderNo");
                    dt.Columns.Add("BalPmtAmt");
                    dt.Columns.Add("OrderDate");
                    dt.Columns.Add("MopType");
                    dt.Columns.Add("CustID");
                    dt.Columns.Add("PostMsg");
                    dt.Columns.Add("FBONo");
                    dt.Columns.Add("Mobile");
                    dt.Columns.Add("EMail");
                    string PostMsg = "";
                    // Row 0 of table 0 holds the status, order fields and flags read below, and
                    // table 2 holds the invoice rows used by the mail templates. If table 0 has no
                    // rows, the first index throws and the outer catch returns a 500.
                    DataSet dsorder = SSDal.SSDal.Instance.CommonService.GenerateOrder(GetEnvironment, encInfo);
                    // Gateway and mail work runs only on SUCCESS. For any other status, the
                    // response row is still built from the same data row, with PostMsg left empty.
                    if (Convert.ToString(dsorder.Tables[0].Rows[0]["Status"]) == "SUCCESS")
                    {
                        // PGType "2" uses the paytm checksum helper; PGType "1" uses
                        // GetAtomPostData. Any other PGType falls through to the MopType "0" mail
                        // branch.
                        if (Convert.ToString(dsorder.Tables[0].Rows[0]["PGType"]) == "2")
                        {
                            try
                            {
                                Dictionary<string, string> paytmParams = new Dictionary<string, string>();

                                // AppSettings returns null for a missing key, so calling ToString
                                // on it throws here. The rethrow below then sends that error to
                                // the outer catch as a 500.
                                string paytmMID = System.Configuration.ConfigurationManager.AppSettings["PaytmMerchantid"].ToString();
                                string paytmMerchantKey = System.Configuration.ConfigurationManager.AppSettings["PaytmMerchantKey"].ToString();
                                string CHANNEL_ID = System.Configuration.ConfigurationManager.AppSettings["PaytmCHANNEL_ID"].ToString();
                                string INDUSTRY_TYPE_ID = System.Configuration.ConfigurationManager.AppSettings["PaytmINDUSTRY_TYPE_ID"].ToString();
                                string WEBSITE = System.Configuration.ConfigurationManager.AppSettings["PaytmWEBSITE"].ToString();
                                string PgWAPIURL = System.Configuration.ConfigurationManager.AppSettings["redirect_PGW_API_url"].ToString();
                                // The path is appended directly to the setting, so the configured
                                // base URL has to end with a separator for the callback address to
                                // be well formed.
                                string CALLBACK_URL = PgWAPIURL + "PaymentGateway/ReturnResponsePAYTM";

                                // The checksum is computed over exactly these keys and values.
                                // Adding the same key twice would make Dictionary.Add throw before
                                // any checksum is produced.
                                paytmParams.Add("MID", paytmMID);
                                paytmParams.Add("ORDER_ID", Convert.ToString(dsorder.Tables[0].Rows[0]["OrderNo"]));
                                paytmParams.Add("CUST_ID", Convert.ToString(dsorder.Tables[0].Rows[0]["FBONo"]));
                                paytmParams.Add("TXN_AMOUNT", Convert.ToString(dsorder.Tables[0].Rows[0]["BalPmtAmt"]));
                                paytmParams.Add("CHANNEL_ID", CHANNEL_ID);
                                paytmParams.Add("INDUSTRY_TYPE_ID", INDUSTRY_TYPE_ID);
                                paytmParams.Add("WEBSITE", WEBSITE);
                                paytmParams.Add("CALLBACK_URL", CALLBACK_URL);
                                paytmParams.Add("MOBILE_NO", Convert.ToString(dsorder.Tables[0].Rows[0]["PGMobile"]));
                                paytmParams.Add("EMAIL", Convert.ToString(dsorder.Tables[0].Rows[0]["EMail"]));

                                // The checksum string becomes PostMsg and is returned to the
                                // caller in the PostMsg response column.
                                PostMsg = paytm.CheckSum.generateCheckSum(paytmMerchantKey, paytmParams);
                                // Flat comma-separated copy of the same key=value pairs, in
                                // dictionary order, stored in the transaction log as the request
                                // text.
                                string PGreqData = "MID=" + paytmMID + ",ORDER_ID=" + Convert.ToString(dsorder.Tables[0].Rows[0]["OrderNo"]) + ",CUST_ID=" + Convert.ToString(dsorder.Tables[0].Rows[0]["FBONo"]) + ",TXN_AMOUNT=" + Convert.ToString(dsorder.Tables[0].Rows[0]["BalPmtAmt"]) + ",CHANNEL_ID=" + CHANNEL_ID + ",INDUSTRY_TYPE_ID=" + INDUSTRY_TYPE_ID + ",WEBSITE=" + WEBSITE + ",CALLBACK_URL=" + CALLBACK_URL + ",MOBILE_NO=" + Convert.ToString(dsorder.Tables[0].Rows[0]["PGMobile"]) + ",EMAIL=" + Convert.ToString(dsorder.Tables[0].Rows[0]["EMail"]);
                                bool isValidChecksum = paytm.CheckSum.verifyCheckSum(paytmMerchantKey, paytmParams, PostMsg);

                                List<PGProcessOrderResult> obj1 = new List<PGProcessOrderResult>();
                                // A log entry is written in this branch only when MopType is not
                                // "0".
                                if (Convert.ToString(dsorder.Tables[0].Rows[0]["MopType"]) != "0")
                                {
                                    // The order number is passed in two positions and MopType in
                                    // two positions. CustID, the request text and the checksum are
                                    // also recorded, and the remaining arguments are empty or
                                    // "NA".
                                    obj1 = SSDal.SSDal.Instance.ShoppingCartService.PGTransLog(GetEnvironment, paytmMID, Convert.ToString(dsorder.Tables[0].Rows[0]["OrderNo"]), "", "", Convert.ToString(dsorder.Tables[0].Rows[0]["BalPmtAmt"]), "", "", Convert.ToString(dsorder.Tables[0].Rows[0]["MopType"]), "", Convert.ToString(dsorder.Tables[0].Rows[0]["MopType"]), "NA", "NA", "", "", "", "NA", Convert.ToString(dsorder.Tables[0].Rows[0]["CustID"]), "", Convert.ToString(dsorder.Tables[0].Rows[0]["OrderNo"]), PGreqData, "", "", "", "", "", PostMsg, "", "", "", "", "", "");
                                }
                            }
                            catch (Exception ex1)
                            {
                                // Rethrowing sends gateway errors to the outer catch, so the
                                // caller gets a 500 instead of a response row.
                                throw;
                            }
                        }
                        else if (Convert.ToString(dsorder.Tables[0].Rows[0]["PGType"]) == "1")
                        {
                            try
                            {
                                // The returned tuple's second item is the gateway post data. It is
                                // handed back to the caller as PostMsg and also logged.
                                Tuple<string, string> objPGPostData = GetAtomPostData(Convert.ToString(dsorder.Tables[0].Rows[0]["OrderNo"]), Convert.ToString(dsorder.Tables[0].Rows[0]["BalPmtAmt"]), Convert.ToString(dsorder.Tables[0].Rows[0]["FBONo"]), "Atom", Convert.ToString(dsorder.Tables[0].Rows[0]["Name"]), Convert.ToString(dsorder.Tables[0].Rows[0]["EMail"]), Convert.ToString(dsorder.Tables[0].Rows[0]["PGMobile"]));
                                PostMsg = objPGPostData.Item2;

                                // Unlike the PGType "2" branch, this log call is made regardless
                                // of MopType, with an empty merchant id and an empty request
                                // string.
                                List<PGProcessOrderResult> obj1 = SSDal.SSDal.Instance.ShoppingCartService.PGTransLog(GetEnvironment, "", Convert.ToString(dsorder.Tables[0].Rows[0]["OrderNo"]), "", "", Convert.ToString(dsorder.Tables[0].Rows[0]["BalPmtAmt"]), "", "", Convert.ToString(dsorder.Tables[0].Rows[0]["MopType"]), "", Convert.ToString(dsorder.Tables[0].Rows[0]["MopType"]), "NA", "NA", "", "", "", "NA", Convert.ToString(dsorder.Tables[0].Rows[0]["CustID"]), "", Convert.ToString(dsorder.Tables[0].Rows[0]["OrderNo"]), "", "", "", "", "", "", PostMsg, "", "", "", "", "", "");
                            }
                            catch (Exception)
                            {
                                throw;
                            }
                        }
                        else if (Convert.ToString(dsorder.Tables[0].Rows[0]["MopType"]) == "0")
                        {
                            try
                            {
                                // True for any POS of zero or more, so a negative POS skips the
                                // order mail but still allows the wallet mail below.
                                if (Convert.ToInt32(dsorder.Tables[0].Rows[0]["POS"]) > 0 || Convert.ToInt32(dsorder.Tables[0].Rows[0]["POS"]) == 0)
                                {
                                    string MessageBody = "";
                                    // The template file is loaded fresh for each request, so
                                    // placeholder replacement changes only this in-memory copy and
                                    // never the file on disk.
                                    XDocument document = XDocument.Load(System.Web.Hosting.HostingEnvironment.MapPath("~/XmlSource/PelleNixEmailTemplates.config"));
                                    IEnumerable<XElement> emailTemplates = null;

                                    // POS above zero picks the CounterEmail template; POS of zero
                                    // picks NonCounterEmail.
                                    if (Convert.ToInt32(dsorder.Tables[0].Rows[0]["POS"]) > 0)
                                    {
                                        emailTemplates =
                                            from el in document.Descendants("EmailTemplates").Descendants("CounterEmail")
                                            select el;
                                    }
                                    else if (Convert.ToInt32(dsorder.Tables[0].Rows[0]["POS"]) == 0)
                                    {
                                        emailTemplates =
                                            from el in document.Descendants("EmailTemplates").Descendants("NonCounterEmail")
                                            select el;
                                    }

                                    // Placeholders are replaced across every CDATA node in the
                                    // document, not only inside the selected template. A node
                                    // matches only when its entire content is exactly the
                                    // placeholder text.
                                    IEnumerable<XCData> textNodes = document.DescendantNodes().OfType<XCData>();
                                    string InvLink = string.Empty;
                                    string InvNo = string.Empty;

                                    foreach (XCData textNode in textNodes)
                                    {
                                        // Both accumulators are cleared for each node, so a second
                                        // invoice placeholder rebuilds its list instead of
                                        // appending to the first.
                                        InvLink = string.Empty;
                                        InvNo = string.Empty;

                                        if (textNode.ToString() == "<![CDATA[@FBOName]]>")
                                        {
                                            textNode.Value = Convert.ToString(dsorder.Tables[0].Rows[0]["FBOName"]);
                                        }
                                        if (textNode.ToString() == "<![CDATA[@OrderNo]]>")
                                        {
                                            textNode.Value = Convert.ToString(dsorder.Tables[0].Rows[0]["OrderNo"]);
                                        }
                                        if (textNode.ToString() == "<![CDATA[@FBOID]]>")
                                        {
                                            textNode.Value = Convert.ToString(dsorder.Tables[0].Rows[0]["FBONo"]);
                                        }
                                        if (textNode.ToString() == "<![CDATA[@Address]]>")
                                        {
                                            textNode.Value = Convert.ToString(dsorder.Tables[0].Rows[0]["Address"]);
                                        }
                                        if (textNode.ToString() == "<![CDATA[@InvNos]]>")
                                        {
                                            // Each invoice row adds its number plus ", ". For
                                            // invoices A1 and A2 this gives "A1, A2, ", and
                                            // removing the last two characters leaves "A1, A2".
                                            foreach (DataRow dr in dsorder.Tables[2].Rows)
                                            {
                                                InvNo = InvNo + Convert.ToString(dr["InvNo"]) + ", ";
                                            }
                                            // If table 2 has no rows, InvNo is empty and Substring
                                            // gets a negative length and throws. The catch at the
                                            // end of this branch swallows the error, so no mail is
                                            // sent and the response is still returned.
                                            InvNo = InvNo.Substring(0, InvNo.Length - 2);
                                            textNode.Value = InvNo;
                                        }
                                        if (textNode.ToString() == "<![CDATA[@InvLink]]>")
                                        {
                                            foreach (DataRow dr in dsorder.Tables[2].Rows)
                                            {
                                                // Builds one HTML anchor per invoice, with InvUrl as
                                                // the target and InvNo as the link text, trimmed the
                                                // same way as the number list.
                                                InvLink = InvLink + "<a href=\"" + Convert.ToString(dr["InvUrl"]) + "\">" + Convert.ToString(dr["InvNo"]) + "</a>, ";
                                            }
                                            InvLink = InvLink.Substring(0, InvLink.Length - 2);
                                            textNode.Value = InvLink;
                                        }
                                    }

                                    // If several elements match, the description of the last one
                                    // is used. If none match, the mail body stays empty.
                                    foreach (XElement current in emailTemplates)
                                    {
                                        MessageBody = (string)current.Element("description");
                                    }
                                    var data = new EmailData();
                                    data.To = Convert.ToString(dsorder.Tables[0].Rows[0]["Email"]);

                                    // The subject suffix follows the same POS split as the
                                    // template choice.
                                    if (Convert.ToInt32(dsorder.Tables[0].Rows[0]["POS"]) > 0)
                                    {
                                        data.Subject = "Your Aloe Store Order: " + Convert.ToString(dsorder.Tables[0].Rows[0]["OrderNo"]) + " (Pick Up at Counter)";
                                    }
                                    else if (Convert.ToInt32(dsorder.Tables[0].Rows[0]["POS"]) == 0)
                                    {
                                        data.Subject = "Your Aloe Store Order: " + Convert.ToString(dsorder.Tables[0].Rows[0]["OrderNo"]) + " (Home Delivery)";
                                    }
                                    data.MailBody = MessageBody;

                                    // The order mail uses the settings from SetSMTPAloeSettings,
                                    // while the wallet mail below uses SetSMTPWalSettings.
                                    SMTPSettings smtpSettings = SetSMTPAloeSettings();

                                    SendMail_SOLSANIX(smtpSettings, data);


                                }
                                // Sent independently of the order mail whenever some wallet amount
                                // was used. Reloading the template file means values filled in for
                                // the order mail do not carry over.
                                if (Convert.ToDecimal(dsorder.Tables[0].Rows[0]["WalAmt"]) > 0)
                                {
                                    string MessageBody = "";
                                    XDocument document = XDocument.Load(System.Web.Hosting.HostingEnvironment.MapPath("~/XmlSource/PelleNixEmailTemplates.config"));
                                    // Only the WalletUsage template is read from this copy, but
                                    // the loop below still fills matching placeholders anywhere in
                                    // the document.
                                    IEnumerable<XElement> emailTemplates = from el in document.Descendants("EmailTemplates").Descendants("WalletUsage") select el;
                                    IEnumerable<XCData> textNodes = document.DescendantNodes().OfType<XCData>();
                                    string InvNo = string.Empty;

                                    foreach (XCData textNode in textNodes)
                                    {
                                        InvNo = string.Empty;

                                        if (textNode.ToString() == "<![CDATA[@FBOName]]>")
                                        {
                                            textNode.Value = Convert.ToString(dsorder.Tables[0].Rows[0]["FBOName"]);
                                        }
                                        if (textNode.ToString() == "<![CDATA[@WalAmt]]>")
                                        {
                                            // Formats the amount to two decimals and parses it
                                            // back, so a stored 12.5 appears as "12.50" because
                                            // the parsed decimal keeps that scale.
                                            textNode.Value = Convert.ToDecimal(string.Format("{0:0.00}", dsorder.Tables[0].Rows[0]["WalAmt"])).ToString();
                                        }
                                        if (textNode.ToString() == "<![CDATA[@NewWalletBalance]]>")
                                        {
                                            textNode.Value = Convert.ToDecimal(string.Format("{0:0.00}", dsorder.Tables[0].Rows[0]["NewWalletBalance"])).ToString();
                                        }
                                        if (textNode.ToString() == "<![CDATA[@OTP]]>")
                                        {
                                            // The OTP from the order row is inserted into the
                                            // wallet mail text.
                                            textNode.Value = Convert.ToString(dsorder.Tables[0].Rows[0]["OTP"]);
                                        }
                                        if (textNode.ToString() == "<![CDATA[@FBOID]]>")
                                        {
                                            textNode.Value = Convert.ToString(dsorder.Tables[0].Rows[0]["FBONo"]);
                                        }
                                        if (textNode.ToString() == "<![CDATA[@Address]]>")
                                        {
                                            textNode.Value = Convert.ToString(dsorder.Tables[0].Rows[0]["Address"]);
                                        }
                                        if (textNode.ToString() == "<![CDATA[@InvNos]]>")
                                        {
                                            foreach (DataRow dr in dsorder.Tables[2].Rows)
                                            {
                                                InvNo = InvNo + Convert.ToString(dr["InvNo"]) + ", ";
                                            }
                                            // Same trimming as the order mail, and it throws in
                                            // the same way when table 2 is empty.
                                            InvNo = InvNo.Substring(0, InvNo.Length - 2);
                                            textNode.Value = InvNo;
                                        }
                                    }

                                    foreach (XElement current in emailTemplates)
                                    {
                                        // As above, the last matching description becomes the
                                        // body.
                                        MessageBody = (string)current.Element("description");
                                    }
                                    var data = new EmailData();
                                    data.To = Convert.ToString(dsorder.Tables[0].Rows[0]["Email"]);
                                    data.Subject = "Your SOLSANIX Wallet has been utilized";
                                    data.MailBody = MessageBody;

                                    SMTPSettings smtpSettings = SetSMTPWalSettings();

                                    // A sending failure here, or anything else failing in this
                                    // branch, is swallowed by the empty catch below, and the order
                                    // response is returned as usual.
                                    SendMail_SOLSANIX(smtpSettings, data);

                                }
                            }
                            catch (Exception ex)
                            {
                            }

                        }
                    }
                    // The response row is filled for both success and failure statuses. Mobile is
                    // taken from the PGMobile column, not from a separate mobile field.
                    DataRow dr1 = dt.NewRow();
                    dr1["Status"] = Convert.ToString(dsorder.Tables[0].Rows[0]["Status"]);
                    dr1["Msg"] = Convert.ToString(dsorder.Tables[0].Rows[0]["Msg"]);
                    dr1["BillID"] = Convert.ToString(dsorder.Tables[0].Rows[0]["BillID"]);
                    dr1["OrderNo"] = Convert.ToString(dsorder.Tables[0].Rows[0]["OrderNo"]);
                    dr1["BalPmtAmt"] = Convert.ToString(dsorder.Tables[0].Rows[0]["BalPmtAmt"]);
                    dr1["OrderDate"] = Convert.ToString(dsorder.Tables[0].Rows[0]["OrderDate"]);
                    dr1["MopType"] = Convert.ToString(dsorder.Tables[0].Rows[0]["MopType"]);
                    dr1["CustID"] = Convert.ToString(dsorder.Tables[0].Rows[0]["CustID"]);
                    // PostMsg holds a value only if one of the two gateway branches ran and did
                    // not throw.
                    dr1["PostMsg"] = PostMsg;
                    dr1["FBONo"] = Convert.ToString(dsorder.Tables[0].Rows[0]["FBONo"]);
                    dr1["Mobile"] = Convert.ToString(dsorder.Tables[0].Rows[0]["PGMobile"]);
                    dr1["EMail"] = Convert.ToString(dsorder.Tables[0].Rows[0]["EMail"]);

                    dt.Rows.Add(dr1);
                    return Ok(dt);
                }
                // An empty Info produces 404 before any service call is made.
                return NotFound();
            }
            catch (Exception ex)
            {
                // The exception message is exposed to the client as the HTTP reason phrase.
                HttpResponseMessage result = new HttpResponseMessage { StatusCode = HttpStatusCode.InternalServerError, ReasonPhrase = ex.Message };
                return ResponseMessage(result);
            }
        }

        /// <summary>
        /// Returns the filter definitions as a JSON string built by the service.
        /// </summary>
        [HttpPost]
        [Route("Getfilters")]
        public IHttpActionResult Getfilters(EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    // Unlike the other endpoints, EncParam is not passed to the service; a
                    // non-empty Info only decides between answering and returning NotFound.
                    string filtersJson = SSDal.SSDal.Instance.CommonService.Getfilters(GetEnvironment);
                    return Ok(filtersJson);
                }
                return NotFound();
            }
            catch (Exception ex)
            {
                HttpResponseMessage result = new HttpResponseMessage { StatusCode = HttpStatusCode.InternalServerError, ReasonPhrase = ex.Message };
                return ResponseMessage(result);
            }
        }

        /// <summary>
        /// Returns the shipping-details table the service builds from the encrypted parameters.
        /// </summary>
        [HttpPost]
        [Route("GetShippingDetails")]
        public IHttpActionResult GetShippingDetails(EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    DataTable dt = SSDal.SSDal.Instance.CommonService.GetShippingDetails(GetEnvironment, encInfo);
                    return Ok(dt);
                }
                return NotFound();
            }
            catch (Exception ex)
            {
                HttpResponseMessage result = new HttpResponseMessage { StatusCode = HttpStatusCode.InternalServerError, ReasonPhrase = ex.Message };
                return ResponseMessage(result);
            }
        }

        /// <summary>
        /// Returns the banner table from the service for the given encrypted parameters.
        /// </summary>
        [HttpPost]
        [Route("GetBannerDisplay")]
        public IHttpActionResult GetBannerDisplay(EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    DataTable dt = SSDal.SSDal.Instance.CommonService.GetBannerDisplay(GetEnvironment, encInfo);
                    return Ok(dt);
                }
                return NotFound();
            }
            catch (Exception ex)
            {
                HttpResponseMessage result = new HttpResponseMessage { StatusCode = HttpStatusCode.InternalServerError, ReasonPhrase = ex.Message };
                return ResponseMessage(result);
            }
        }

        /// <summary>
        /// Returns the review-details table for the given encrypted parameters.
        /// </summary>
        [HttpPost]
        [Route("SOLSANIXReviewDetails")]
        public IHttpActionResult SOLSANIXReviewDetails(EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    DataTable dt = SSDal.SSDal.Instance.CommonService.SOLSANIXReviewDetails(GetEnvironment, encInfo);
                    return Ok(dt);
                }
                return NotFound();
            }
            catch (Exception ex)
            {
                HttpResponseMessage result = new HttpResponseMessage { StatusCode = HttpStatusCode.InternalServerError, ReasonPhrase = ex.Message };
                return ResponseMessage(result);
            }
        }

        /// <summary>
        /// Returns a whole DataSet rather than a single table, so the caller receives every table
        /// the service produces.
        /// </summary>
        [HttpPost]
        [Route("SOLSANIXGetReviewDetailsByID")]
        public IHttpActionResult SOLSANIXGetReviewDetailsByID(EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    DataSet ds = SSDal.SSDal.Instance.CommonService.SOLSANIXGetReviewDetailsByID(GetEnvironment, encInfo);
                    return Ok(ds);
                }
                return NotFound();
            }
            catch (Exception ex)
            {
                HttpResponseMessage result = new HttpResponseMessage { StatusCode = HttpStatusCode.InternalServerError, ReasonPhrase = ex.Message };
                return ResponseMessage(result);
            }
        }

        /// <summary>
        /// Returns the invoice-print table for the given encrypted parameters.
        /// </summary>
        [HttpPost]
        [Route("GetFBOInvPrint")]
        public IHttpActionResult GetFBOInvPrint(EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    DataTable dt = SSDal.SSDal.Instance.CommonService.GetFBOInvPrint(GetEnvironment, encInfo);
                    return Ok(dt);
                }
                return NotFound();
            }
            catch (Exception ex)
            {
                HttpResponseMessage result = new HttpResponseMessage { StatusCode = HttpStatusCode.InternalServerError, ReasonPhrase = ex.Message };
                return ResponseMessage(result);
            }
        }

        /// <summary>
        /// Returns the details table for the given encrypted parameters.
        /// </summary>
        [HttpPost]
        [Route("getFBODetails")]
        public IHttpActionResult getFBODetails(EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    DataTable dt = SSDal.SSDal.Instance.CommonService.getFBODetails(GetEnvironment, encInfo);
                    return Ok(dt);
                }
                return NotFound();
            }
            catch (Exception ex)
            {
                HttpResponseMessage result = new HttpResponseMessage { StatusCode = HttpStatusCode.InternalServerError, ReasonPhrase = ex.Message };
                return ResponseMessage(result);
            }
        }

        /// <summary>
        /// Passes the update to the service and returns its message string unchanged.
        /// </summary>
        [HttpPost]
        [Route("UpdateFBODetails")]
        public IHttpActionResult UpdateFBODetails(EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    string msg = SSDal.SSDal.Instance.CommonService.UpdateFBODetails(GetEnvironment, encInfo);
                    return Ok(msg);
                }
                return NotFound();
            }
            catch (Exception ex)
            {
                HttpResponseMessage result = new HttpResponseMessage { StatusCode = HttpStatusCode.InternalServerError, ReasonPhrase = ex.Message };
                return ResponseMessage(result);
            }
        }

        /// <summary>
        /// Returns a MobCustLoginResult directly rather than an IHttpActionResult, so failures are
        /// reported through Res and Msg in a normal response instead of an HTTP error status. No
        /// empty-input guard runs before the service call.
        /// </summary>
        [HttpPost]
        [Route("MobCustLogin")]
        public MobCustLoginResult MobCustLogin(MobCustLoginIn obj)
        {
            MobCustLoginResult objClass = new MobCustLoginResult();
            try
            {
                DataSet ds = SSDal.SSDal.Instance.CommonService.MobCustLogin(GetEnvironment, obj);
                // Both an empty DataSet and an empty first table produce the same "No Data Found"
                // failure.
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        if (ds.Tables[0].Rows[0]["Res"].ToString() == "SUCCESS")
                        {
                            objClass.Res = ds.Tables[0].Rows[0]["Res"].ToString();
                            objClass.Msg = ds.Tables[0].Rows[0]["Msg"].ToString();
                            // Id, UserType and MOBILEOTPExpired go through Convert.ToInt32. A
                            // non-numeric value throws, and the catch turns the call into a FAILED
                            // result.
                            objClass.Id = Convert.ToInt32(ds.Tables[0].Rows[0]["Id"].ToString());
                            objClass.UserNo = ds.Tables[0].Rows[0]["UserNo"].ToString();
                            objClass.FirstName = ds.Tables[0].Rows[0]["FirstName"].ToString();
                            objClass.UserType = Convert.ToInt32(ds.Tables[0].Rows[0]["UserType"].ToString());
                            objClass.Pincode = ds.Tables[0].Rows[0]["Pincode"].ToString();
                            // The response never carries the OTP; the OTP is only delivered
                            // through the e-mail calls below.
                            objClass.OTP = "";
                            objClass.FNumber = ds.Tables[0].Rows[0]["FNumber"].ToString();
                            objClass.MOBILEOTPExpired = Convert.ToInt32(ds.Tables[0].Rows[0]["MOBILEOTPExpired"].ToString());
                            objClass.StockRDOID = ds.Tables[0].Rows[0]["StockRDOID"].ToString();
                            // An OTP is sent only when the procedure returned a non-empty one.
                            if (ds.Tables[0].Rows[0]["OTP"].ToString() != "")
                            {
                                string mobNo = ds.Tables[0].Rows[0]["MobileNo"].ToString();
                                string smsMsg = ds.Tables[0].Rows[0]["SMSMessage"].ToString();
                                // Type 1 sends the OTP e-mail through DynamicOTPSending and Type 5
                                // through DynamicForgotOTPSending. Both need a non-empty Email,
                                // and every other Type sends nothing.
                                if (obj.Type == 1)
                                {
                                    if (ds.Tables[0].Rows[0]["Email"].ToString() != "")
                                    {
                                        string FirstName = ds.Tables[0].Rows[0]["FirstName"].ToString();
                                        string OTP = ds.Tables[0].Rows[0]["OTP"].ToString();
                                        string Email = ds.Tables[0].Rows[0]["Email"].ToString();
                                        DynamicOTPSending(FirstName, OTP, Email);
                                    }
                                }
                                if (obj.Type == 5)
                                {
                                    if (ds.Tables[0].Rows[0]["Email"].ToString() != "")
                                    {
                                        string FirstName = ds.Tables[0].Rows[0]["FirstName"].ToString();
                                        string OTP = ds.Tables[0].Rows[0]["OTP"].ToString();
                                        string Email = ds.Tables[0].Rows[0]["Email"].ToString();
                                        DynamicForgotOTPSending(FirstName, OTP, Email);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // On a non-success status, only the message, the status and an empty
                            // OTP are returned; the user fields keep their defaults.
                            objClass.Msg = ds.Tables[0].Rows[0]["MSG"].ToString();
                            objClass.Res = ds.Tables[0].Rows[0]["Res"].ToString();
                            objClass.OTP = "";
                        }
                    }
                    else
                    {
                        // Reached when the first table exists but has no rows.
                        objClass.Res = "FAILED";
                        objClass.Msg = "No Data Found";
                    }
                }
                else
                {
                    objClass.Res = "FAILED";
                    objClass.Msg = "No Data Found";
                }
            }
            catch (Exception ex)
            {
                objClass.Res = "FAILED";
                // The exception text is appended directly, so a format error yields something like
                // "Error occuredInput string was not in a correct format.".
                objClass.Msg = "Error occured" + ex.Message;
            }
            return objClass;
        }

        /// <summary>
        /// Sends one SMS by issuing an HTTP GET to the gateway whose host comes from the
        /// SmsGatewayHost setting. Every failure is swallowed, so callers get no indication of
        /// whether the message was sent.
        /// </summary>
        public void SmsThroughGateWay(string Mobiles, string Message, string TemplateId)
        {
            try
            {
                // This exception is caught by the empty catch at the end, so a null message just
                // makes the method return without sending.
                if (Message == null)
                    throw new ArgumentNullException("Message");

                string url;
                // The fixed path is appended to the configured host, so the setting should not end
                // with a slash if a double slash in the URL is to be avoided.
                string api = ConfigurationManager.AppSettings["SmsGatewayHost"] + "/bulksms/bulksms?";
                // Destination numbers, message text and template id are concatenated into the
                // query string exactly as given.
                url = api + "username=YOUR_SMS_USERNAME&password=YOUR_SMS_PASSWORD&type=0&dlr=1&destination=" + Mobiles + "&message=" + Message + "&source=FLPIND" + "&tempid=" + TemplateId;

                // The request is synchronous and blocks the calling thread until the gateway
                // responds or the request fails.
                WebRequest request = HttpWebRequest.Create(url);
                WebResponse response = request.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream());
                // The response body is read to the end and discarded before both the reader and
                // the response are closed.
                reader.ReadToEnd();
                reader.Close();
                response.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Calls the same login procedure as MobCustLogin and maps a similar set of fields. It adds
        /// cc, leaves out MOBILEOTPExpired and StockRDOID, and sends no OTP mail.
        /// </summary>
        [HttpPost]
        [Route("MobCustLoginchangepassword")]
        public MobCustLoginResult MobCustLoginchangepassword(MobCustLoginIn obj)
        {
            MobCustLoginResult objClass = new MobCustLoginResult();
            try
            {
                // Which operation the procedure performs is decided by the values in obj, since
                // the service call is identical to MobCustLogin's.
                DataSet ds = SSDal.SSDal.Instance.CommonService.MobCustLogin(GetEnvironment, obj);
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        if (ds.Tables[0].Rows[0]["Res"].ToString() == "SUCCESS")
                        {
                            objClass.Res = ds.Tables[0].Rows[0]["Res"].ToString();
                            objClass.Msg = ds.Tables[0].Rows[0]["Msg"].ToString();
                            objClass.Id = Convert.ToInt32(ds.Tables[0].Rows[0]["Id"].ToString());
                            objClass.UserNo = ds.Tables[0].Rows[0]["UserNo"].ToString();
                            objClass.FirstName = ds.Tables[0].Rows[0]["FirstName"].ToString();
                            objClass.UserType = Convert.ToInt32(ds.Tables[0].Rows[0]["UserType"].ToString());
                            // cc is parsed as a double from its string form. An empty or
                            // non-numeric value throws and turns the result into FAILED.
                            objClass.cc = Convert.ToDouble(ds.Tables[0].Rows[0]["cc"].ToString());
                            objClass.Pincode = ds.Tables[0].Rows[0]["Pincode"].ToString();
                            objClass.FNumber = ds.Tables[0].Rows[0]["FNumber"].ToString();
                            objClass.OTP = "";
                            
                        }
                        else
                        {
                            // The failure path copies only the message and status; OTP is not set
                            // here and keeps its default.
                            objClass.Msg = ds.Tables[0].Rows[0]["MSG"].ToString();
                            objClass.Res = ds.Tables[0].Rows[0]["Res"].ToString();
                        }
                    }
                    else
                    {
                        // No rows in the first table produce the same failure text as an empty
                        // DataSet.
                        objClass.Res = "FAILED";
                        objClass.Msg = "No Data Found";
                    }
                }
                else
                {
                    objClass.Res = "FAILED";
                    objClass.Msg = "No Data Found";
                }
            }
            catch (Exception ex)
            {
                objClass.Res = "FAILED";
                // Errors come back in Msg with the exception text appended and no separator.
                objClass.Msg = "Error occured" + ex.Message;
            }
            return objClass;
        }

        #endregion
    }
}
