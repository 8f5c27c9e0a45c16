/*
 * Exposes the api/Common endpoints, most of which pass a request object's Info text to the shared
 * CommonService data layer and return its DataTable. They answer 404 when Info is empty and 500
 * with the exception message on failure. Login also decodes the input type: for types 1 and 6 it
 * mails the code from the first result row, then strips the OTP and SMSMessage columns from the
 * response. Two mobile endpoints map rows into model lists and report errors as a list entry
 * instead. The payment helpers build a signed field string for staging or live settings, returned
 * both plain and Base64-encoded; every data-layer call receives the Environment value loaded by
 * the constructor.
 */
using SSDal;
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Configuration;
using System.Data;
using SyneLin.Models;
using System.Xml.Linq;
using System.Web;
using System.Web.Hosting;
using System.Linq;
using iTextSharp.text.pdf;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using static SyneLin.Controllers.CommonController;



namespace SyneLin.Controllers
{
    [RoutePrefix("api/Common")]
    public partial class CommonController : ApiController
    {
        /// <summary>
        /// Set once per controller instance in the constructor and passed unchanged as the first
        /// argument to each CommonService call in this class.
        /// </summary>
        public string GetEnvironment { get; set; }
        public string profilepiclocation = ConfigurationManager.AppSettings["profilepiclocation"];
        /// <summary>
        /// Joined in front of each row's ImgUrl in MobGetProductListAll by plain concatenation, so
        /// it needs its own trailing separator, e.g. prefix 'img/' and 'p1.jpg' give 'img/p1.jpg';
        /// a missing key yields null, which concatenation treats as empty.
        /// </summary>
        public string MobGetProductListAlllocation = ConfigurationManager.AppSettings["MobGetProductListAlllocation"];
        public string Regpdfimageslocation = ConfigurationManager.AppSettings["Regpdfimageslocation"];
        public string MobGetBannerImages = ConfigurationManager.AppSettings["MobGetBannerImages"];
        public string KYCfileupload = @"D:\Inetpub\vhosts\uat.erp.retail.example\erp.retail.example\FBO_Documents\KYC\";
        public string pdfTemplate = ConfigurationManager.AppSettings["pdfTemplate"];
        public string newFile = @"D:\Inetpub\vhosts\uat.erp.retail.example\shop.example\EmailImages\SOLSANIX_Registration.pdf";

        public CommonController()
        {
            // AppSettings returns null for a missing key, so without an Environment entry ToString
            // throws here and the controller cannot be constructed for any request.
            GetEnvironment = ConfigurationManager.AppSettings["Environment"].ToString();
        }

        /// <summary>
        /// Runs the login procedure first and only afterwards decodes encInfo into CustLogin_Input
        /// to decide whether a mail is sent; the decoded Type does not alter the data-layer call
        /// itself. A null encInfo throws on the Info check and ends in the 500 branch.
        /// </summary>
        [HttpPost]
        [Route("CustLogin")]
        public IHttpActionResult CustLogin(SSDal.EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    DataTable dt_result = SSDal.SSDal.Instance.CommonService.CustLogin(GetEnvironment, encInfo);
                    var loginInput = Util.GetObject<CustLogin_Input>(encInfo);

                    // Mail sending sits in its own try so that a decode, template or sending
                    // failure is caught here and the login table is still returned to the client.
                    try
                    {
                        //OTP Email verification for new user login and forgot password.
                        if (loginInput.Type == 1)
                        {
                            // Only the first row is read, and mail goes out only when Res is
                            // exactly SUCCESS (case-sensitive) and Email is non-empty; a DBNull
                            // Email converts to an empty string and so also skips the mail.
                            if (dt_result.Rows.Count > 0)
                            {
                                if (Convert.ToString(dt_result.Rows[0]["Res"]) == "SUCCESS" && Convert.ToString(dt_result.Rows[0]["Email"]) != "")
                                {
                                    string Emailid = dt_result.Rows[0]["Email"].ToString();
                                    string name = dt_result.Rows[0]["FirstName"].ToString();
                                    string OTP = dt_result.Rows[0]["OTP"].ToString();
                                    DynamicOTPSending(name, OTP, Emailid);
                                }
                            }

                        }
                        else if (loginInput.Type == 6)
                        {
                            // Type 6 applies the same checks but uses the password-reset template
                            // through DynamicForgotOTPSending; any Type other than 1 or 6 sends
                            // nothing.
                            if (dt_result.Rows.Count > 0)
                            {
                                if (Convert.ToString(dt_result.Rows[0]["Res"]) == "SUCCESS" && Convert.ToString(dt_result.Rows[0]["Email"]) != "")
                                {
                                    string name = dt_result.Rows[0]["FirstName"].ToString();
                                    string OTP = dt_result.Rows[0]["OTP"].ToString();
                                    string Emailid = dt_result.Rows[0]["Email"].ToString();
                                    DynamicForgotOTPSending(name, OTP, Emailid);
                                }
                            }
                        }

                    }
                    catch (Exception ex)
                    {

                    }

                    //The OTP goes only by mail.
                    dt_result.Columns.Remove("OTP");
                    // Remove throws when a column is absent, which the outer catch turns into a
                    // 500, so the data layer has to return both OTP and SMSMessage columns on
                    // every path, including results with zero rows.
                    dt_result.Columns.Remove("SMSMessage");
                    return Ok(dt_result);
                }
                else
                {
                    // A null or empty Info string is answered with 404; no other validation
                    // happens before the data-layer call.
                    return NotFound();
                }
            }
            catch (Exception ex)
            {
                // The exception message becomes the HTTP reason phrase; every IHttpActionResult
                // endpoint below reports failures in this same 500 shape.
                var resp = new HttpResponseMessage
                {
                    StatusCode = HttpStatusCode.InternalServerError,
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }
        }

        /// <summary>
        /// NonAction keeps Web API from routing requests to this public method; CustLogin is its
        /// caller here and discards the Ok result it returns.
        /// </summary>
        [NonAction]
        public IHttpActionResult DynamicForgotOTPSending(string Name, string OTP, string Email)
        {
            string strdesc = "";
            // The template file is loaded fresh on each call, so the placeholder replacements
            // below change only this in-memory copy and never carry over into the next mail.
            var xdoc = XDocument.Load(HostingEnvironment.MapPath("~/XmlSource/PelleNixEmailTemplates.config"));
            // This query is deferred and enumerated only after the CDATA values are replaced, so
            // reading the description afterwards sees the substituted name and code.
            var nodes = from template in xdoc.Descendants("EmailTemplates").Descendants("ForgotOTPEmail")
                        select template;
            // Every CDATA node in the whole file is scanned, not only those inside ForgotOTPEmail,
            // so matching placeholders in other templates of this copy are filled as well.
            var cdata = xdoc.DescendantNodes().OfType<XCData>();
            foreach (var data in cdata)
            {
                // A node matches only when its entire content is the placeholder, e.g. a CDATA
                // holding exactly @OTP becomes '482913', while one holding '@OTP is your code' is
                // left untouched.
                if (data.ToString() == "<![CDATA[@DistName]]>")
                {
                    data.Value = Name;
                }
                if (data.ToString() == "<![CDATA[@OTP]]>")
                {
                    data.Value = OTP;
                }

            }
            // With several ForgotOTPEmail nodes the last one's description wins; with none,
            // strdesc stays empty, and a node lacking a description element yields null.
            foreach (var node in nodes)
            {
                strdesc = (string)node.Element("description");
            }
            // Subject is fixed here while the body is the filled template; SMTP settings are
            // fetched anew on each call.
            var emailData = new EmailData();
            emailData.To = Email;
            emailData.Subject = "Your Greenleaf Shop Password Reset";
            emailData.MailBody = strdesc;
            var smtpSettings = SetSMTPAloeSettings();
            SendMail_SOLSANIX(smtpSettings, emailData);
            return Ok(strdesc);
        }

        /// <summary>
        /// Returns the registration DataTable unchanged, so every column the data layer returns
        /// reaches the client; unlike login, nothing is removed here.
        /// </summary>
        [HttpPost]
        [Route("CustRegister")]
        public IHttpActionResult CustRegister(SSDal.EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    DataTable dt_result = SSDal.SSDal.Instance.CommonService.CustRegister(GetEnvironment, encInfo);
                    return Ok(dt_result);
                }
                else
                {
                    return NotFound();
                }
            }
            catch (Exception ex)
            {
                var resp = new HttpResponseMessage
                {
                    StatusCode = HttpStatusCode.InternalServerError,
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }
        }

        /// <summary>
        /// Same forward-and-return shape as CustRegister: the Info check is the only validation in
        /// this method and the table is passed to Ok as returned.
        /// </summary>
        [HttpPost]
        [Route("FBOLinkShare")]
        public IHttpActionResult FBOLinkShare (EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    DataTable dt_result = SSDal.SSDal.Instance.CommonService.FBOLinkShare(GetEnvironment, encInfo);
                    return Ok(dt_result);
                }
                else
                {
                    return NotFound();
                }
            }
            catch (Exception ex)
            {
                var resp = new HttpResponseMessage
                {
                    StatusCode = HttpStatusCode.InternalServerError,
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }
        }


        /// <summary>
        /// The result is held with var and handed to Ok unchanged, so whatever type
        /// CommonService.GetProductList returns is what gets serialized.
        /// </summary>
        [HttpPost]
        [Route("GetProductList")]
        public IHttpActionResult GetProductList(SSDal.EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    var dt_result = SSDal.SSDal.Instance.CommonService.GetProductList(GetEnvironment, encInfo);
                    return Ok(dt_result);
                }
                else
                {
                    return NotFound();
                }
            }
            catch (Exception ex)
            {
                var resp = new HttpResponseMessage
                {
                    StatusCode = HttpStatusCode.InternalServerError,
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }
        }

        /// <summary>
        /// Follows the GetProductList pattern; the response body is whatever
        /// CommonService.GetBestSeller returns for this environment and payload.
        /// </summary>
        [HttpPost]
        [Route("GetBestSeller")]
        public IHttpActionResult GetBestSeller(SSDal.EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    var dt_result = SSDal.SSDal.Instance.CommonService.GetBestSeller(GetEnvironment, encInfo);
                    return Ok(dt_result);
                }
                else
                {
                    return NotFound();
                }
            }
            catch (Exception ex)
            {
                var resp = new HttpResponseMessage
                {
                    StatusCode = HttpStatusCode.InternalServerError,
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }
        }

        /// <summary>
        /// Same pattern again, delegating to CommonService.GetProductsLite with no shaping of the
        /// result in this method.
        /// </summary>
        [HttpPost]
        [Route("GetProductsLite")]
        public IHttpActionResult GetProductsLite(SSDal.EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    var dt_result = SSDal.SSDal.Instance.CommonService.GetProductsLite(GetEnvironment, encInfo);
                    return Ok(dt_result);
                }
                else
                {
                    return NotFound();
                }
            }
            catch (Exception ex)
            {
                var resp = new HttpResponseMessage
                {
                    StatusCode = HttpStatusCode.InternalServerError,
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }
        }

        /// <summary>
        /// Same pattern, delegating to CommonService.GetProductDetails; an empty Info gives 404
        /// before any lookup is attempted.
        /// </summary>
        [HttpPost]
        [Route("GetProductDetails")]
        public IHttpActionResult GetProductDetails(EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    var dt_result = SSDal.SSDal.Instance.CommonService.GetProductDetails(GetEnvironment, encInfo);
                    return Ok(dt_result);
                }
                else
                {
                    return NotFound();
                }
            }
            catch (Exception ex)
            {
                var resp = new HttpResponseMessage
                {
                    StatusCode = HttpStatusCode.InternalServerError,
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }
        }

        /// <summary>
        /// Same pattern, delegating to CommonService.GetRelatedProducts and returning its result as
        /// is.
        /// </summary>
        [HttpPost]
        [Route("GetRelatedProducts")]
        public IHttpActionResult GetRelatedProducts(EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    var dt_result = SSDal.SSDal.Instance.CommonService.GetRelatedProducts(GetEnvironment, encInfo);
                    return Ok(dt_result);
                }
                else
                {
                    return NotFound();
                }
            }
            catch (Exception ex)
            {
                var resp = new HttpResponseMessage
                {
                    StatusCode = HttpStatusCode.InternalServerError,
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }
        }


        /// <summary>
        /// Takes a plain model instead of an EncParam, with no empty-input check, and returns the
        /// model type directly, so the response is 200 in every case: rows become
        /// BestsellerProducts entries, zero rows give an empty list, and a failure adds an entry
        /// carrying the exception text.
        /// </summary>
        [HttpPost]
        [Route("MobGetProductListAll")]
        public MobCatTagProdcuts MobGetProductListAll(MobGetProductListAll obj)
        {
            MobCatTagProdcuts mobCatTagProdcuts = new MobCatTagProdcuts();
            try
            {
                DataTable dt = SSDal.SSDal.Instance.CommonService.MobGetProductListAll(GetEnvironment, obj);
                if (dt.Rows.Count > 0)
                {
                    if (dt.Rows.Count > 0)
                    {
                        // Each row[...] read converts DBNull to an empty string, but a column
                        // missing from the result throws ArgumentException into the catch below;
                        // entries added before the failing row remain in the list ahead of the
                        // error entry.
                        foreach (DataRow row in dt.Rows)
                        {
                            BestsellerProducts BestsellerProducts = new BestsellerProducts();
                            BestsellerProducts.ProductId = row["ProductId"].ToString();
                            BestsellerProducts.TradeMarks = row["TradeMarks"].ToString();
                            BestsellerProducts.DisplayName = row["DisplayName"].ToString();
                            BestsellerProducts.MRP = row["MRP"].ToString();
                            // An empty ImgUrl in the row yields just the configured prefix rather
                            // than an empty string.
                            BestsellerProducts.ImgUrl = MobGetProductListAlllocation + row["ImgUrl"].ToString();
                            BestsellerProducts.MasterSKU = row["MasterSKU"].ToString();
                            BestsellerProducts.Rating = row["Rating"].ToString();
                            BestsellerProducts.IsFav = row["IsFav"].ToString();
                            BestsellerProducts.IsStockAvail = row["IsStockAvail"].ToString();
                            BestsellerProducts.StockMsg = row["StockMsg"].ToString();
                            BestsellerProducts.AvailQty = row["AvailQty"].ToString();
                            BestsellerProducts.CategoryId = row["CategoryId"].ToString();
                            BestsellerProducts.SubCatId = row["SubCatId"].ToString();
                            BestsellerProducts.CaseCreditsPerUnit = row["CaseCreditsPerUnit"].ToString();
                            mobCatTagProdcuts.CatTagProdcuts.Add(BestsellerProducts);

                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Error entry: the exception message goes in DisplayName, while ProductId,
                // TradeMarks, AvailQty, CategoryId, SubCatId and CaseCreditsPerUnit are left at
                // their defaults.
                BestsellerProducts BestsellerProducts = new BestsellerProducts();
                BestsellerProducts.DisplayName = ex.Message;
                BestsellerProducts.MRP = "";
                BestsellerProducts.ImgUrl = "";
                BestsellerProducts.MasterSKU = "";
                BestsellerProducts.Rating = "";
                BestsellerProducts.IsFav = "";
                BestsellerProducts.IsStockAvail = "";
                BestsellerProducts.StockMsg = "";
                mobCatTagProdcuts.CatTagProdcuts.Add(BestsellerProducts);
                return mobCatTagProdcuts;
            }
            return mobCatTagProdcuts;
        }


        /// <summary>
        /// Runs the same MobGetProductListAll query with the same input but keeps only DisplayName
        /// and MasterSKU from each row.
        /// </summary>
        [HttpPost]
        [Route("MobGetProductListPname")]
        public MobGetProductListPname MobGetProductListPname(MobGetProductListAll obj)
        {
            MobGetProductListPname mobGetProductListPname = new MobGetProductListPname();
            try
            {
                DataTable dt = SSDal.SSDal.Instance.CommonService.MobGetProductListAll(GetEnvironment, obj);
                if (dt.Rows.Count > 0)
                {
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow row in dt.Rows)
                        {
                            MobGetProductListPnamelist mobGetProductListPnamelist = new MobGetProductListPnamelist();
                            mobGetProductListPnamelist.DisplayName = row["DisplayName"].ToString();
                            mobGetProductListPnamelist.MasterSKU = row["MasterSKU"].ToString();
                            mobGetProductListPname.ProductsList.Add(mobGetProductListPnamelist);

                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // On failure the exception text is returned as a DisplayName with an empty
                // MasterSKU, again with a normal 200 response.
                MobGetProductListPnamelist mobGetProductListPnamelist = new MobGetProductListPnamelist();
                mobGetProductListPnamelist.DisplayName = ex.Message;
                mobGetProductListPnamelist.MasterSKU = "";
                mobGetProductListPname.ProductsList.Add(mobGetProductListPnamelist);
                return mobGetProductListPname;
            }
            return mobGetProductListPname;
        }

        /// <summary>
        /// Pass-through: the filter table from the data layer is returned as is once Info is
        /// non-empty.
        /// </summary>
        [HttpPost]
        [Route("GetCommonDropDownsFilter")]
        public IHttpActionResult GetCommonDropDownsFilter(SSDal.EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    DataTable dt_result = SSDal.SSDal.Instance.CommonService.GetCommonDropDownsFilter(GetEnvironment, encInfo);
                    return Ok(dt_result);
                }
                else
                {
                    return NotFound();
                }
            }
            catch(Exception ex)
            {
                var resp = new HttpResponseMessage
                {
                    StatusCode = HttpStatusCode.InternalServerError,
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }
        }

        /// <summary>
        /// Pass-through for the country list, following the same 404 and 500 rules as the endpoints
        /// above.
        /// </summary>
        [HttpPost]
        [Route("GetCountries")]
        public IHttpActionResult GetCountries(SSDal.EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    DataTable dt_result = SSDal.SSDal.Instance.CommonService.GetCountries(GetEnvironment, encInfo);
                    return Ok(dt_result);
                }
                else
                {
                    return NotFound();
                }
            }
            catch (Exception ex)
            {
                var resp = new HttpResponseMessage
                {
                    StatusCode = HttpStatusCode.InternalServerError,
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }
        }

        public static string byteToHexString(byte[] byData)
        {
            StringBuilder sb = new StringBuilder((byData.Length * 2));
            for (int i = 0; (i < byData.Length); i++)
            {
                // Masking with 0xff leaves a byte's 0 to 255 unchanged; values below 16 get a
                // leading zero because X prints one digit for them, e.g. 0x0A gives 'A', padded to
                // '0A', while 0xC3 gives 'C3'.
                int v = (byData[i] & 0xff);
                if ((v < 16))
                {
                    sb.Append('0');
                }

                sb.Append(v.ToString("X"));

            }

            // Output is uppercase with two characters per byte, so a 64-byte HMAC-SHA512 result
            // becomes 128 characters; the callers lowercase it.
            return sb.ToString();
        }


        /// <summary>
        /// Builds the gateway field string for one order and returns Item1 as Base64 of its UTF-8
        /// bytes and Item2 as the plain text. The setting is read on each call and compared
        /// exactly, so only 'Staging' and 'Live' build anything; any other value or a missing key
        /// returns two empty strings.
        /// </summary>
        protected Tuple<string, string> GetAtomPostData(string OrderNo, string NetAmt, string Regid, string OrderFrom, string firstname, string email, string phone)
        {
            string postEncoded = string.Empty;
            string payNetData = string.Empty;

            string PGWConnectionType = ConfigurationManager.AppSettings["PGWConnectionType"];
            if (PGWConnectionType == "Staging")
            {
                var atomdt = new AtomFields_Staging();

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(atomdt.ATOM_BASE_URL);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; CK={CVxk71YSfgiE6+6P6ftT7lWzblrdvMbRqavYf/6OcMIH8wfE6iK7TNkcwFAsxeChX7qRAlQhvPWso3KI6Jthvnvls9scl+OnAEhsgv+tuvs=}; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";

                string login = atomdt.login; // Merchant ID 
                string pass = atomdt.password; // Merchant Password
                string prodid = atomdt.productid; // Mention Valid Login ID 
                string merchTxnId = OrderNo; // Mention Unique ID 
                string amt = NetAmt;
                string custacc = atomdt.custacc;
                string OrderFrom_ = "SOLSANIX";
                string ru = atomdt.ru; // Merchant Return URL

                string ReqHashKey = atomdt.ReqHashKey; //Your REQUEST_HASH_KEY_VALUE
                // The signed sequence is login, password, transaction type, product id, order
                // number, amount and currency joined with no separators in this order, and the
                // same strings go out as fields, so reformatting NetAmt, e.g. '100' to '100.00',
                // changes the signature.
                string reqHashSequence = login + pass + "NBFundTransfer" + prodid + merchTxnId + amt + "INR";
                string signature = "";
                byte[] hashKeybytes = System.Text.Encoding.UTF8.GetBytes(ReqHashKey);
                // HMAC-SHA512 keyed with the UTF-8 bytes of ReqHashKey gives 64 bytes, which
                // become 128 lowercase hex characters.
                var hmac = new HMACSHA512(hashKeybytes);
                byte[] hmacResult = hmac.ComputeHash(System.Text.Encoding.UTF8.GetBytes(reqHashSequence));
                signature = byteToHexString(hmacResult).ToLower();

                // Fields are joined with & and =; only firstname, email and phone are URL-encoded,
                // so an '&' in a name cannot start a new field, while the other values are
                // inserted as given. Quoted slashes keep the date as dd/MM/yyyy whatever the
                // current culture's date separator is.
                payNetData = "login=" + login +
                    "&pass=" + pass +
                    "&ttype=" + "NBFundTransfer" +
                    "&prodid=" + prodid +
                    "&amt=" + amt +
                    "&txncurr=" + "INR" +
                    "&txnscamt=" + "0" +
                    "&clientcode=" + "001" +
                    "&txnid=" + merchTxnId +
                    "&date=" + DateTime.Now.ToString("dd'/'MM'/'yyyy HH:mm:ss") +
                    "&custacc=" + custacc +
                    "&udf1=" + HttpUtility.UrlEncode(firstname) +
                    "&udf2=" + HttpUtility.UrlEncode(email) +
                    "&udf3=" + HttpUtility.UrlEncode(phone) +
                    "&udf4=" + OrderFrom_ +
                    "&udf5=" + OrderFrom +
                    "&ru=" + ru +
                    "&signature=" + signature;

                // Item1 is this same text Base64-encoded over its UTF-8 bytes; Item2 keeps the
                // readable form.
                byte[] data = Encoding.UTF8.GetBytes(payNetData);
                postEncoded = Convert.ToBase64String(data);



            }
            else if (PGWConnectionType == "Live")
            {
                // Live builds the same layout as Staging except that clientcode carries Regid
                // Base64-encoded instead of '001' and udf4 holds a different fixed tag; a null
                // Regid makes EncodeTo64UTF8 throw here.
                var atomdt = new AtomFields_Live();

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(atomdt.ATOM_BASE_URL);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; CK={CVxk71YSfgiE6+6P6ftT7lWzblrdvMbRqavYf/6OcMIH8wfE6iK7TNkcwFAsxeChX7qRAlQhvPWso3KI6Jthvnvls9scl+OnAEhsgv+tuvs=}; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";

                string login = atomdt.login; // Merchant ID 
                string pass = atomdt.password; // Merchant Password
                string prodid = atomdt.productid; // Mention Valid Login ID 
                string merchTxnId = OrderNo; // Mention Unique ID 
                string amt = NetAmt;
                string custacc = atomdt.custacc;
                string OrderFrom_ = "abc";
                string ru = atomdt.ru; // Merchant Return URL

                string ReqHashKey = atomdt.ReqHashKey; //Your REQUEST_HASH_KEY_VALUE
                string reqHashSequence = login + pass + "NBFundTransfer" + prodid + merchTxnId + amt + "INR";
                string signature = "";
                byte[] hashKeybytes = System.Text.Encoding.UTF8.GetBytes(ReqHashKey);
                var hmac = new HMACSHA512(hashKeybytes);
                byte[] hmacResult = hmac.ComputeHash(System.Text.Encoding.UTF8.GetBytes(reqHashSequence));
                signature = byteToHexString(hmacResult).ToLower();

                payNetData = "login=" + login +
                    "&pass=" + pass +
                    "&ttype=" + "NBFundTransfer" +
                    "&prodid=" + prodid +
                    "&amt=" + amt +
                    "&txncurr=" + "INR" +
                    "&txnscamt=" + "0" +
                    "&clientcode=" + EncodeTo64UTF8(Regid) +
                    "&txnid=" + merchTxnId +
                    "&date=" + DateTime.Now.ToString("dd'/'MM'/'yyyy HH:mm:ss") +
                    "&custacc=" + custacc +
                    "&udf1=" + HttpUtility.UrlEncode(firstname) +
                    "&udf2=" + HttpUtility.UrlEncode(email) +
                    "&udf3=" + HttpUtility.UrlEncode(phone) +
                    "&udf4=" + OrderFrom_ +
                    "&udf5=" + OrderFrom +
                    "&ru=" + ru +
                    "&signature=" + signature;

                byte[] data = Encoding.UTF8.GetBytes(payNetData);
                postEncoded = Convert.ToBase64String(data);
            }
            return Tuple.Create(postEncoded, payNetData);

        }


        /// <summary>
        /// Mobile counterpart of GetAtomPostData: the return URL comes from Mobru, udf4 holds the
        /// same fixed tag in both branches and clientcode stays '001' even for Live; signing and
        /// encoding work the same way.
        /// </summary>
        protected Tuple<string, string> MobGetAtomPostData(string OrderNo, string NetAmt, string Regid, string OrderFrom, string firstname, string email, string phone)
        {
            string postEncoded = string.Empty;
            string payNetData = string.Empty;

            string PGWConnectionType = ConfigurationManager.AppSettings["PGWConnectionType"];
            if (PGWConnectionType == "Staging")
            {
                var atomdt = new AtomFields_Staging();

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(atomdt.ATOM_BASE_URL);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; CK={CVxk71YSfgiE6+6P6ftT7lWzblrdvMbRqavYf/6OcMIH8wfE6iK7TNkcwFAsxeChX7qRAlQhvPWso3KI6Jthvnvls9scl+OnAEhsgv+tuvs=}; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";

                string login = atomdt.login; // Merchant ID 
                string pass = atomdt.password; // Merchant Password
                string prodid = atomdt.productid; // Mention Valid Login ID 
                string merchTxnId = OrderNo; // Mention Unique ID 
                string amt = NetAmt;
                string custacc = atomdt.custacc;
                string ru = atomdt.Mobru; // Merchant Return URL
                string OrderFrom_ = "abc";// Mobile reference hard coded abc.

                string ReqHashKey = atomdt.ReqHashKey; //Your REQUEST_HASH_KEY_VALUE
                // Same signature sequence as the web builder, so with the same settings, order
                // number and amount both produce the same signature.
                string reqHashSequence = login + pass + "NBFundTransfer" + prodid + merchTxnId + amt + "INR";
                string signature = "";
                byte[] hashKeybytes = System.Text.Encoding.UTF8.GetBytes(ReqHashKey);
                var hmac = new HMACSHA512(hashKeybytes);
                byte[] hmacResult = hmac.ComputeHash(System.Text.Encoding.UTF8.GetBytes(reqHashSequence));
                signature = byteToHexString(hmacResult).ToLower();

                payNetData = "login=" + login +
                    "&pass=" + pass +
                    "&ttype=" + "NBFundTransfer" +
                    "&prodid=" + prodid +
                    "&amt=" + amt +
                    "&txncurr=" + "INR" +
                    "&txnscamt=" + "0" +
                    "&clientcode=" + "001" +
                    "&txnid=" + merchTxnId +
                    "&date=" + DateTime.Now.ToString("dd'/'MM'/'yyyy HH:mm:ss") +
                    "&custacc=" + custacc +
                    "&udf1=" + HttpUtility.UrlEncode(firstname) +
                    "&udf2=" + HttpUtility.UrlEncode(email) +
                    "&udf3=" + HttpUtility.UrlEncode(phone) +
                    "&udf4=" + OrderFrom_ +
                    "&udf5=" + OrderFrom +
                    "&ru=" + ru +
                    "&signature=" + signature;

                byte[] data = Encoding.UTF8.GetBytes(payNetData);
                postEncoded = Convert.ToBase64String(data);



            }
            else if (PGWConnectionType == "Live")
            {
                var atomdt = new AtomFields_Live();

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(atomdt.ATOM_BASE_URL);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; CK={CVxk71YSfgiE6+6P6ftT7lWzblrdvMbRqavYf/6OcMIH8wfE6iK7TNkcwFAsxeChX7qRAlQhvPWso3KI6Jthvnvls9scl+OnAEhsgv+tuvs=}; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";

                string login = atomdt.login; // Merchant ID 
                string pass = atomdt.password; // Merchant Password
                string prodid = atomdt.productid; // Mention Valid Login ID 
                string merchTxnId = OrderNo; // Mention Unique ID 
                string amt = NetAmt;
                string custacc = atomdt.custacc;
                string ru = atomdt.Mobru; // Merchant Return URL
                string OrderFrom_ = "abc"; // Mobile reference hard coded abc.

                string ReqHashKey = atomdt.ReqHashKey; //Your REQUEST_HASH_KEY_VALUE
                string reqHashSequence = login + pass + "NBFundTransfer" + prodid + merchTxnId + amt + "INR";
                string signature = "";
                byte[] hashKeybytes = System.Text.Encoding.UTF8.GetBytes(ReqHashKey);
                var hmac = new HMACSHA512(hashKeybytes);
                byte[] hmacResult = hmac.ComputeHash(System.Text.Encoding.UTF8.GetBytes(reqHashSequence));
                signature = byteToHexString(hmacResult).ToLower();

                payNetData = "login=" + login +
                    "&pass=" + pass +
                    "&ttype=" + "NBFundTransfer" +
                    "&prodid=" + prodid +
                    "&amt=" + amt +
                    "&txncurr=" + "INR" +
                    "&txnscamt=" + "0" +
                    "&clientcode=" + "001" +
                    "&txnid=" + merchTxnId +
                    "&date=" + DateTime.Now.ToString("dd'/'MM'/'yyyy HH:mm:ss") +
                    "&custacc=" + custacc +
                    "&udf1=" + HttpUtility.UrlEncode(firstname) +
                    "&udf2=" + HttpUtility.UrlEncode(email) +
                    "&udf3=" + HttpUtility.UrlEncode(phone) +
                    "&udf4=" + OrderFrom_ +
                    "&udf5=" + OrderFrom +
                    "&ru=" + ru +
                    "&signature=" + signature;

                byte[] data = Encoding.UTF8.GetBytes(payNetData);
                postEncoded = Convert.ToBase64String(data);
            }
            return Tuple.Create(postEncoded, payNetData);

        }

        /// <summary>
        /// For example '123' becomes the bytes 31 32 33 and then 'MTIz'; non-ASCII characters take
        /// several UTF-8 bytes before encoding, and a null input throws.
        /// </summary>
        private static string EncodeTo64UTF8(string str)
        {
            byte[] encbuff = System.Text.Encoding.UTF8.GetBytes(str);
            return Convert.ToBase64String(encbuff);
        }

        /// <summary>
        /// Runs GetAtomPostData with fixed sample values and returns Item2, the plain field string,
        /// so the output follows the configured PGWConnectionType and is empty for any value other
        /// than Staging or Live.
        /// </summary>
        [HttpPost]
        [Route("Paymentchecking")]
        public IHttpActionResult Paymentchecking()
        {
            string returnval = string.Empty;
            try
            {
                var atomPostData = GetAtomPostData("ORD12345", "100", "123", "Atom", "testuser", "testuser", "5550100000");
                returnval = atomPostData.Item2;
                return Ok(returnval);
            }
            catch (Exception ex)
            {
                var resp = new HttpResponseMessage
                {
                    StatusCode = HttpStatusCode.InternalServerError,
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }
        }

        /// <summary>
        /// Sends one fixed message through the same SMTP settings helper used for the reset mail;
        /// the method is void and catches everything, so the caller gets the same empty response
        /// whether or not the mail went out.
        /// </summary>
        [HttpPost]
        [Route("checkMailMalli")]
        public void checkMailMalli()
        {

            try
            {

                var emailData = new EmailData();
                emailData.To = "tester@mail.example";
                emailData.Subject = "Your Greenleaf Shop Order1:  (Pick Up at Counter)";
                emailData.MailBody = "Test Mail Func";
                var smtpSettings = SetSMTPAloeSettings();
                SendMail_SOLSANIX(smtpSettings, emailData);
            }
            catch
            {

            }
        }
    }
}
