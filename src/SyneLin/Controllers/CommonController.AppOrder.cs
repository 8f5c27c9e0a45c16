/*
 * Implements the mobile order endpoints. MobGenerateOrder runs the order procedure and reads its
 * first result set. For a gateway order it starts the payment and logs the transaction. For a
 * wallet-only order it fills placeholders in the XML mail templates from the order row and the
 * invoice rows (third result set) and mails the customer. UpdateFBOPaymentGateway passes an
 * encrypted request straight to its procedure. MobGetFiltersCategory turns three result sets into
 * category, size and subcategory lists.
 */
using SyneLin.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Paytm;
using SSDal;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Hosting;
using System.Web.Http;
using System.Xml.Linq;

namespace SyneLin.Controllers
{
    public partial class CommonController : ApiController
    {
        #region Generate Order
        /// <summary>
        /// Places an order and prepares its payment. The procedure decides the outcome, and PGType
        /// and MopType on its first row pick one of three follow-ups. A failure in a gateway branch
        /// is rethrown and ends up as an error Msg. Mail failures in the wallet branch are
        /// swallowed, so the order response is still returned.
        /// </summary>
        [HttpPost]
        [Route("MobGenerateOrder")]
        public MobGenerateOrderop MobGenerateOrder(MobGenerateOrderIn obj)
        {
            // Fields are copied into op only at the end of the try. Any exception before that
            // leaves every field empty except the Msg set in the catch.
            MobGenerateOrderop op = new MobGenerateOrderop();
            try
            {
                // A null obj throws here, and the outer catch reports it through Msg.
                if (string.IsNullOrEmpty(obj.CustID.ToString()) == false)
                {
                    // Builds a one-row table with the same nine fields that op receives below.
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

                    string postResult = "";
                    // Row 0 of table 0 carries the status and order fields. Table 2, read only in
                    // the wallet branch, holds one row per invoice with InvNo and InvUrl.
                    DataSet ds = SSDal.SSDal.Instance.CommonService.MobGenerateOrder(GetEnvironment, obj);

                    // If table 0 has no rows, this indexer throws and the caller gets only the
                    // error Msg. Any Status other than SUCCESS skips all follow-ups but still
                    // copies the row into op.
                    if (Convert.ToString(ds.Tables[0].Rows[0]["Status"]) == "SUCCESS")
                    {
                        // The branches are tested in this order, PGType "2" then "1", then MopType
                        // "0". An order with MopType "0" therefore reaches the wallet mails only
                        // when PGType is neither "2" nor "1".
                        if (Convert.ToString(ds.Tables[0].Rows[0]["PGType"]) == "2")//PayTM
                        {
                            try
                            {
                                Dictionary<string, string> paytmParams = new Dictionary<string, string>();
                                // The AppSettings indexer returns null for a missing key, so
                                // ToString throws here. The rethrow below then turns that into an
                                // error Msg.
                                string paytmMID = ConfigurationManager.AppSettings["PaytmMerchantid"].ToString();
                                string paytmMerchantKey = ConfigurationManager.AppSettings["PaytmMerchantKey"].ToString();
                                string paytmCHANNEL_ID = ConfigurationManager.AppSettings["PaytmCHANNEL_ID"].ToString();
                                string paytmINDUSTRY_TYPE_ID = ConfigurationManager.AppSettings["PaytmINDUSTRY_TYPE_ID"].ToString();
                                string paytmWEBSITE = ConfigurationManager.AppSettings["PaytmWEBSITE"].ToString();
                                
                                string PGW_API_url = ConfigurationManager.AppSettings["redirect_PGW_API_url"].ToString();
                                string paytmURL = ConfigurationManager.AppSettings["PaytmStagingHost"] + "/theia/api/v1/initiateTransaction";
                                string redirect_PGW_API_url = PGW_API_url + "PaymentGateway/MobReturnResponsePAYTM";
                                Dictionary<string, object> body = new Dictionary<string, object>();

                                Dictionary<string, string> head = new Dictionary<string, string>();

                                Dictionary<string, object> paytmdata = new Dictionary<string, object>();

                                // The request body carries the order number, the balance amount as
                                // the INR value, and FBONo as the customer id.
                                body.Add("requestType", "Payment");
                                body.Add("mid", "YOUR_PAYTM_MID");
                                body.Add("websiteName", "APPSTAGING");
                                body.Add("orderId", Convert.ToString(ds.Tables[0].Rows[0]["OrderNo"]));
                                body.Add("txnAmount", new Dictionary<string, string> { { "value", Convert.ToString(ds.Tables[0].Rows[0]["BalPmtAmt"]) }, { "currency", "INR" } });
                                body.Add("userInfo", new Dictionary<string, string> { { "custId", Convert.ToString(ds.Tables[0].Rows[0]["FBONo"]) } });

                                body.Add("callbackUrl", "https://securegw-stage.paytm.in/theia/paytmCallback?ORDER_ID=" + Convert.ToString(ds.Tables[0].Rows[0]["OrderNo"]));

                                // The signature covers exactly this serialisation of body. body is
                                // serialised again inside paytmdata, so it must not change after
                                // this line.
                                string checksumHash = Paytm.Checksum.generateSignature(JsonConvert.SerializeObject(body), "YOUR_PAYTM_MERCHANT_KEY");
                                head.Add("signature", checksumHash);
                                paytmdata.Add("body", body);
                                paytmdata.Add("head", head);
                                string jsonpostData = JsonConvert.SerializeObject(paytmdata);
                                string requestUrl = paytmURL + "?mid=YOUR_PAYTM_MID&orderId=" + Convert.ToString(ds.Tables[0].Rows[0]["OrderNo"]);
                                // Sets TLS 1.2 for the whole process, not just this request.
                                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                               
                                var request = (HttpWebRequest)WebRequest.Create(requestUrl);

                                request.Method = "POST";
                                request.ContentType = "application/json";
                                request.ContentLength = jsonpostData.Length;

                                // The body is written before GetResponse is called. A non-success
                                // HTTP status makes GetResponse throw a WebException, which the
                                // rethrow passes on.
                                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                                {
                                    streamWriter.Write(jsonpostData);
                                }

                                string result = string.Empty;
                                using (var streamReader = new StreamReader(request.GetResponse().GetResponseStream()))
                                {
                                    result = streamReader.ReadToEnd();
                                }

                                // The transaction token becomes PostMsg only when resultStatus is
                                // "S". Otherwise PostMsg is empty, and the log call below still
                                // runs.
                                dynamic paytmResponse = JObject.Parse(result);
                                if (paytmResponse.body.resultInfo.resultStatus == "S")
                                {
                                    postResult = paytmResponse.body.txnToken;
                                }
                                else
                                {
                                    postResult = "";
                                }


                                List<PGProcessOrderResult> objres = new List<PGProcessOrderResult>();
                                // Logs only when MopType is not "0". Of the 32 values, postResult
                                // is the 26th, the position that DbHelper.PGTransLogJson names
                                // PostData. OrderNo goes in 2nd and 19th, BalPmtAmt 5th, MopType
                                // 8th and 10th, CustID 17th.
                                if (Convert.ToString(ds.Tables[0].Rows[0]["MopType"]) != "0")
                                    objres = SSDal.SSDal.Instance.ShoppingCartService.PGTransLog(GetEnvironment, paytmMID, Convert.ToString(ds.Tables[0].Rows[0]["OrderNo"]), "", "", Convert.ToString(ds.Tables[0].Rows[0]["BalPmtAmt"]), "", "", Convert.ToString(ds.Tables[0].Rows[0]["MopType"]), "", Convert.ToString(ds.Tables[0].Rows[0]["MopType"]), "NA", "NA", "", "", "", "NA", Convert.ToString(ds.Tables[0].Rows[0]["CustID"]), "", Convert.ToString(ds.Tables[0].Rows[0]["OrderNo"]), "", "", "", "", "", "", postResult, "", "", "", "", "", "");
                            }
                            catch (Exception ex)
                            { 
                                // Passes the exception up unchanged, so the outer catch sets Msg
                                // and no order fields reach op.
                                throw;
                            }
                        }
                        else if (Convert.ToString(ds.Tables[0].Rows[0]["PGType"]) == "1") //Atom
                        {
                            try
                            {
                                // Item2 of the returned tuple is what this branch stores and
                                // returns as PostMsg.
                                var atomPostData = GetAtomPostData(Convert.ToString(ds.Tables[0].Rows[0]["OrderNo"]), Convert.ToString(ds.Tables[0].Rows[0]["BalPmtAmt"]), Convert.ToString(ds.Tables[0].Rows[0]["FBONo"]),"Atom", Convert.ToString(ds.Tables[0].Rows[0]["Name"]), Convert.ToString(ds.Tables[0].Rows[0]["EMail"]), Convert.ToString(ds.Tables[0].Rows[0]["PGMobile"]));
                                postResult = atomPostData.Item2;
                                // Unlike the PGType "2" branch, this log runs whatever MopType is,
                                // and its first value is empty.
                                List<PGProcessOrderResult> objres = SSDal.SSDal.Instance.ShoppingCartService.PGTransLog(GetEnvironment, "", Convert.ToString(ds.Tables[0].Rows[0]["OrderNo"]), "", "", Convert.ToString(ds.Tables[0].Rows[0]["BalPmtAmt"]), "", "", Convert.ToString(ds.Tables[0].Rows[0]["MopType"]), "", Convert.ToString(ds.Tables[0].Rows[0]["MopType"]), "NA", "NA", "", "", "", "NA", Convert.ToString(ds.Tables[0].Rows[0]["CustID"]), "", Convert.ToString(ds.Tables[0].Rows[0]["OrderNo"]), "", "", "", "", "", "", postResult, "", "", "", "", "", "");
                            }
                            catch (Exception ex)
                            {
                                throw;
                            }
                        }
                        else if (Convert.ToString(ds.Tables[0].Rows[0]["MopType"]) == "0")//Complete wallet order, PGType=0
                        {
                            // The empty catch below swallows any failure in either mail, including
                            // a missing template file or missing columns. The response is still
                            // built from row 0.
                            try
                            {

                                // This test holds whenever POS is zero or more. The inner tests
                                // pick the template: the CounterEmail template for POS above 0,
                                // the NonCounterEmail template for POS 0.
                                if (Convert.ToInt32(ds.Tables[0].Rows[0]["POS"]) > 0 || Convert.ToInt32(ds.Tables[0].Rows[0]["POS"]) == 0)
                                {
                                    string mailBody = "";
                                    // Placeholders are filled by overwriting the loaded document,
                                    // so the file is loaded fresh for each mail.
                                    XDocument xdoc = XDocument.Load(HostingEnvironment.MapPath("~/XmlSource/PelleNixEmailTemplates.config"));
                                    IEnumerable<XElement> emails = null;
                                    if (Convert.ToInt32(ds.Tables[0].Rows[0]["POS"]) > 0)
                                    {
                                        emails = from template in xdoc.Descendants("EmailTemplates").Descendants("CounterEmail") select template;
                                    }
                                    else if (Convert.ToInt32(ds.Tables[0].Rows[0]["POS"]) == 0)
                                    {
                                        emails = from template in xdoc.Descendants("EmailTemplates").Descendants("NonCounterEmail") select template;
                                    }

                                    // Replacement runs over every CDATA node in the whole file,
                                    // not just the chosen template. The chosen template's
                                    // description element then reads back the filled text.
                                    IEnumerable<XCData> cdataNodes = from node in xdoc.DescendantNodes()
                                                                    where node is XCData
                                                                    select (XCData)node;
                                    string links = string.Empty;
                                    string invno = string.Empty;
                                    foreach (XCData cdatamsg in cdataNodes)
                                    {
                                        links = string.Empty;
                                        invno=string.Empty;    
                                        // CDATA ToString gives the node's full markup, so a node
                                        // matches only when its whole text is the placeholder.
                                        if (cdatamsg.ToString() == "<![CDATA[@FBOName]]>")
                                        { cdatamsg.Value = Convert.ToString(ds.Tables[0].Rows[0]["FBOName"]); }

                                        if (cdatamsg.ToString() == "<![CDATA[@OrderNo]]>")
                                        { cdatamsg.Value = Convert.ToString(ds.Tables[0].Rows[0]["OrderNo"]); }

                                        if (cdatamsg.ToString() == "<![CDATA[@FBOID]]>")
                                        { cdatamsg.Value = Convert.ToString(ds.Tables[0].Rows[0]["FBONo"]); }

                                        if (cdatamsg.ToString() == "<![CDATA[@Address]]>")
                                        { cdatamsg.Value = Convert.ToString(ds.Tables[0].Rows[0]["Address"]); }

                                        if (cdatamsg.ToString() == "<![CDATA[@InvNos]]>")
                                        {
                                            foreach (DataRow invs in ds.Tables[2].Rows)
                                            {
                                                // With invoice rows A1 and A2 this builds "A1, A2,
                                                // ", and the Substring below cuts it to "A1, A2".
                                                // With no rows, Substring(0, -2) throws and the
                                                // catch drops the mail.
                                                invno = invno + Convert.ToString(invs["InvNo"]) + ", ";
                                            }
                                            invno = invno.Substring(0, invno.Length - 2);  // commas count -2
                                            cdatamsg.Value = invno;
                                        }

                                        if (cdatamsg.ToString() == "<![CDATA[@InvLink]]>")
                                        {
                                            foreach (DataRow invs in ds.Tables[2].Rows)
                                            {
                                                // Values go in without HTML encoding, so these
                                                // anchors render as links in the HTML body.
                                                links = links + "<a href=\"" + Convert.ToString(invs["InvUrl"]) + "\">" + Convert.ToString(invs["InvNo"]) + "</a>, ";
                                            }
                                            links = links.Substring(0, links.Length - 2);  // commas count -2
                                            cdatamsg.Value = links;
                                        }
                                      
                                    }
                                    // If several templates match, the last one's description wins.
                                    // If none match, mailBody stays empty.
                                    foreach (XElement template in emails)
                                    {
                                        mailBody = (string)template.Element("description");
                                    }

                                    EmailData objEmail = new EmailData();
                                    objEmail.To = Convert.ToString(ds.Tables[0].Rows[0]["Email"]);
                                    // POS above 0 gives the counter pick-up subject; POS 0 gives
                                    // the home-delivery subject.
                                    if (Convert.ToInt32(ds.Tables[0].Rows[0]["POS"]) > 0)
                                    { objEmail.Subject = "Your Aloe Store Order: " + Convert.ToString(ds.Tables[0].Rows[0]["OrderNo"]) + " (Pick Up at Counter)"; }
                                    else if (Convert.ToInt32(ds.Tables[0].Rows[0]["POS"]) == 0)
                                    { objEmail.Subject = "Your Aloe Store Order: " + Convert.ToString(ds.Tables[0].Rows[0]["OrderNo"]) + " (Home Delivery)"; }
                                    objEmail.MailBody = mailBody;
                                    SMTPSettings smtpSet = SetSMTPAloeSettings();
                                    SendMail_SOLSANIX(smtpSet, objEmail);
                                }
                                // This wallet-usage mail is separate from the order mail above, so
                                // a wallet order with POS 0 or more can send both.
                                if (Convert.ToDecimal(ds.Tables[0].Rows[0]["WalAmt"]) > 0)
                                {
                                    string mailBody = "";
                                    // Loaded again so that the placeholders filled for the first
                                    // mail are present unfilled.
                                    XDocument xdoc = XDocument.Load(HostingEnvironment.MapPath("~/XmlSource/PelleNixEmailTemplates.config"));
                                    IEnumerable<XElement> emails = from template in xdoc.Descendants("EmailTemplates").Descendants("WalletUsage") select template;
                                    IEnumerable<XCData> cdataNodes = from node in xdoc.DescendantNodes()
                                                                    where node is XCData
                                                                    select (XCData)node;
                                    string invno = string.Empty;
                                    foreach (XCData cdatamsg in cdataNodes)
                                    {
                                        invno = string.Empty;
                                        if (cdatamsg.ToString() == "<![CDATA[@FBOName]]>")
                                        { cdatamsg.Value = Convert.ToString(ds.Tables[0].Rows[0]["FBOName"]); }

                                        if (cdatamsg.ToString() == "<![CDATA[@WalAmt]]>")
                                        { cdatamsg.Value = Convert.ToDecimal(string.Format("{0:0.00}", ds.Tables[0].Rows[0]["WalAmt"])).ToString(); }

                                        if (cdatamsg.ToString() == "<![CDATA[@NewWalletBalance]]>")
                                        { cdatamsg.Value = Convert.ToDecimal(string.Format("{0:0.00}", ds.Tables[0].Rows[0]["NewWalletBalance"])).ToString(); }

                                        if (cdatamsg.ToString() == "<![CDATA[@OTP]]>")
                                        { cdatamsg.Value = Convert.ToString(ds.Tables[0].Rows[0]["OTP"]); }

                                        if (cdatamsg.ToString() == "<![CDATA[@FBOID]]>")
                                        { cdatamsg.Value = Convert.ToString(ds.Tables[0].Rows[0]["FBONo"]); }

                                        if (cdatamsg.ToString() == "<![CDATA[@Address]]>")
                                        { cdatamsg.Value = Convert.ToString(ds.Tables[0].Rows[0]["Address"]); }

                                        if (cdatamsg.ToString() == "<![CDATA[@InvNos]]>")
                                        {
                                            // As with the order mail, zero invoice rows make the
                                            // Substring throw, and no wallet mail is sent.
                                            foreach (DataRow invs in ds.Tables[2].Rows)
                                            {
                                                invno = invno + Convert.ToString(invs["InvNo"]) + ", ";
                                            }
                                            invno = invno.Substring(0, invno.Length - 2);  // commas count -2
                                            cdatamsg.Value = invno;
                                        }
                                    }
                                    foreach (XElement template in emails)
                                    {
                                        mailBody = (string)template.Element("description");
                                    }

                                    EmailData objEmail = new EmailData();
                                    objEmail.To = Convert.ToString(ds.Tables[0].Rows[0]["Email"]);
                                    objEmail.Subject = "Your SOLSANIX Wallet has been utilized";
                                    objEmail.MailBody = mailBody;
                                    SMTPSettings smtpSet = SetSMTPAloeSettings();
                                    SendMail_SOLSANIX(smtpSet, objEmail);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }

                    // The table row and op carry the same values, with PostMsg set to the gateway
                    // result from whichever branch ran.
                    DataRow dr = dt.NewRow();
                    dr["Status"] = Convert.ToString(ds.Tables[0].Rows[0]["Status"]);
                    dr["Msg"] = Convert.ToString(ds.Tables[0].Rows[0]["Msg"]);
                    dr["BillID"] = Convert.ToString(ds.Tables[0].Rows[0]["BillID"]);
                    dr["OrderNo"] = Convert.ToString(ds.Tables[0].Rows[0]["OrderNo"]);
                    dr["BalPmtAmt"] = Convert.ToString(ds.Tables[0].Rows[0]["BalPmtAmt"]);
                    dr["OrderDate"] = Convert.ToString(ds.Tables[0].Rows[0]["OrderDate"]);
                    dr["MopType"] = Convert.ToString(ds.Tables[0].Rows[0]["MopType"]);
                    dr["CustID"] = Convert.ToString(ds.Tables[0].Rows[0]["CustID"]);
                    dr["PostMsg"] = postResult;
                    dt.Rows.Add(dr);

                    op.Status = Convert.ToString(ds.Tables[0].Rows[0]["Status"]);
                    op.Msg = Convert.ToString(ds.Tables[0].Rows[0]["Msg"]);
                    op.BillID = Convert.ToString(ds.Tables[0].Rows[0]["BillID"]);
                    op.OrderNo = Convert.ToString(ds.Tables[0].Rows[0]["OrderNo"]);
                    op.BalPmtAmt = Convert.ToString(ds.Tables[0].Rows[0]["BalPmtAmt"]);
                    op.OrderDate = Convert.ToString(ds.Tables[0].Rows[0]["OrderDate"]);
                    op.MopType = Convert.ToString(ds.Tables[0].Rows[0]["MopType"]);
                    op.CustID = Convert.ToString(ds.Tables[0].Rows[0]["CustID"]);
                    op.PostMsg = postResult;

                }
                return op;
            }
            catch (Exception ex)
            {
                // Message is appended with no separator, and op keeps whatever fields were set
                // before the failure.
                op.Msg = "Error occured" + ex.Message;
            }
            return op;
        }
        #endregion

        #region UpdateFBOPaymentGateway
        /// <summary>
        /// Sends the encrypted request to the procedure of the same name and returns its first
        /// result table. An empty Info returns 404. Any exception, including a null encInfo,
        /// returns 500 with the exception message as the reason phrase.
        /// </summary>
        [HttpPost]
        [Route("UpdateFBOPaymentGateway")]
        public System.Web.Http.IHttpActionResult UpdateFBOPaymentGateway(EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {

                    DataTable dt = SSDal.SSDal.Instance.CommonService.UpdateFBOPaymentGateway(GetEnvironment, encInfo);

                    return Ok(dt);
                }
                else
                    return NotFound();
            }
            catch (Exception ex)
            {
                var resp = new System.Net.Http.HttpResponseMessage(HttpStatusCode.InternalServerError) { ReasonPhrase = ex.Message };
                return ResponseMessage(resp);
            }
        }
        #endregion

        #region Get Filters Categories
        /// <summary>
        /// Builds filter lists from three result sets. It has no try, so a missing table or a
        /// non-numeric id reaches the caller as an unhandled exception.
        /// </summary>
        [HttpPost]
        [Route("MobGetFiltersCategory")]
        public MobGetFiltersCategoryop MobGetFiltersCategory()
        {
            MobGetFiltersCategoryop op = new MobGetFiltersCategoryop();
            DataSet ds = SSDal.SSDal.Instance.CommonService.MobGetFiltersCategory(GetEnvironment);

            if (ds.Tables.Count > 0)
            {
                // Only table 0 is checked. Tables 1 and 2 are read unguarded once table 0 has
                // rows.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    //Categories
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        MobGetFiltersCategory mobGetFiltersCategory = new MobGetFiltersCategory();
                        mobGetFiltersCategory.Id = Convert.ToInt32(dr["Id"].ToString());
                        mobGetFiltersCategory.Name = dr["Name"].ToString();
                        op.Category.Add(mobGetFiltersCategory);
                    }

                    //Sizes
                    foreach (DataRow dr in ds.Tables[1].Rows)
                    {
                        MobGetFiltersCategoryopSizes mobGetFiltersCategoryopsizes = new MobGetFiltersCategoryopSizes();
                        mobGetFiltersCategoryopsizes.SizesId = Convert.ToInt32(dr["SizesId"].ToString());
                        mobGetFiltersCategoryopsizes.SizesName = dr["SizesName"].ToString();
                        op.Sizes.Add(mobGetFiltersCategoryopsizes);
                    }

                    //SubCategories
                    foreach (DataRow dr in ds.Tables[2].Rows)
                    {
                        // Subcategory rows reuse the Id and Name columns. CatId and CatName tie
                        // each row to a category from table 0.
                        MobGetFiltersCat mobGetFiltersCat = new MobGetFiltersCat();
                        mobGetFiltersCat.subcatId = Convert.ToInt32(dr["Id"].ToString());
                        mobGetFiltersCat.subcatName = dr["Name"].ToString();
                        mobGetFiltersCat.CatId = Convert.ToInt32(dr["CatId"].ToString());
                        mobGetFiltersCat.CatName = dr["CatName"].ToString();
                        op.CategorysubCategory.Add(mobGetFiltersCat);
                    }
                }
            }
            return op;
        }
        #endregion
    }
}
