/*
 * Serves Web API endpoints for mobile registration (OTP issue, input checks, verification mails)
 * and for stock checks, stock blocking and address-proof lookup. Each endpoint passes its input
 * plus GetEnvironment to a matching method on SSDal.SSDal.Instance.CommonService and maps the
 * returned DataSet or DataTable rows into the string fields of an output model. The mail helpers
 * load an XML template file, replace CDATA placeholders with call values, and send the resulting
 * body with settings from SetSMTPAloeSettingsOnlyForRegi. Most endpoints catch every exception and
 * turn it into a message string or a null result; GenerateOrderTemp and GetAddressProof let
 * exceptions reach the framework.
 */
using SyneLin.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Net.Http.Formatting;
using System.IO;
using Newtonsoft.Json;
using System.Net.Http;
using System.Xml.Linq;
using System.Web;
using System.Web.Hosting;
using SSDal;
using System.Security.Cryptography;
using System.Data.SqlTypes;

namespace SyneLin.Controllers
{
    public partial class CommonController : ApiController
    {
        /// <summary>
        /// Test endpoint that mails the given address and reports back. The call on the next lines
        /// binds to the string overload below because obj.EmailId is a string.
        /// </summary>
        [HttpPost]
        [Route("EmailTesting")]
        public EmailTestingOutput EmailTesting(EmailTestinginput obj)
        {
            EmailTestingOutput objj = new EmailTestingOutput();
            try
            {
                // The returned IHttpActionResult is not inspected, so the "received" message is
                // produced whenever the send returns without throwing, not on confirmed delivery.
                var retcd = EmailTesting(obj.EmailId);
                objj.Msg = "YES MAIL RECEIVED TO :" + obj.EmailId + ", Time: " + DateTime.Now.ToString() + "";

            }
            catch (Exception ex)
            {
                // The exception text is appended straight after "Error occured" with no separator,
                // e.g. "Error occuredFailure sending mail."
                objj.Msg = "Error occured" + ex.Message;
            }
            return objj;

        }
        /// <summary>
        /// Issues a registration OTP. Reads the first row of the first table for the result, OTP,
        /// SMSMessage, MobileNo, Msg and EmailOTP columns. The OTP column value is returned in the
        /// response while EmailOTP is blanked, and the email OTP is only delivered by mail.
        /// </summary>
        [HttpPost]
        [Route("MOBRegistationOTP")]
        public MOBRegistationOTPOutput MOBRegistationOTP(MOBRegistationOTPInput obj)
        {
            MOBRegistationOTPOutput Objj = new MOBRegistationOTPOutput();

            try
            {

                string Email = obj.Email;
                string DistName = obj.DistName;
                // Email and DistName are captured beforehand because only they are needed later,
                // for the verification mail.
                DataSet ds = SSDal.SSDal.Instance.CommonService.MOBRegistationOTP(GetEnvironment, obj);

               

                // An empty DataSet and a table with no rows give the same reply: Msg stays
                // "Success" and result carries the retry text, so callers must read result, not
                // Msg, to detect this case.
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        Objj.Msg = "Success";
                        // Indexing a DataRow by a column name the procedure did not return throws,
                        // which lands in the catch below and replaces the whole reply with the
                        // generic message.
                        Objj.result = ds.Tables[0].Rows[0]["result"].ToString();
                        Objj.OTP = ds.Tables[0].Rows[0]["OTP"].ToString();
                        Objj.EmailOTP = "";
                        var OTP = ds.Tables[0].Rows[0]["OTP"].ToString();
                        var SMSMessage = ds.Tables[0].Rows[0]["SMSMessage"].ToString();
                        var MobileNo = ds.Tables[0].Rows[0]["MobileNo"].ToString();
                        Objj.DisplayMsg = ds.Tables[0].Rows[0]["Msg"].ToString();

                        var EmailOTP = ds.Tables[0].Rows[0]["EmailOTP"].ToString();

                        // The mail is gated on the MobileNo column, not on Email, and DistName is
                        // used as the recipient's name in the template's @SponFname slot.
                        if (MobileNo != "")
                        {
                            EmailverificationMailThroughApp(DistName, EmailOTP, Email);
                        }
                    
                    }
                    else
                    {
                        Objj.Msg = "Success";
                        Objj.result = "Please try again after sometime";
                        Objj.OTP = "";
                        Objj.EmailOTP = "";
                        Objj.DisplayMsg = "";

                    }
                }
                else
                {
                    Objj.Msg = "Success";
                    Objj.result = "Please try again after sometime";
                    Objj.OTP = "";
                    Objj.EmailOTP = "";
                    Objj.DisplayMsg = "";
                }


              
            }

           
            catch (Exception ex)
            {
                // Only Msg is set here; result, OTP and the other fields keep whatever the output
                // model starts with.
                Objj.Msg = "Something Went Wrong Please Try Again";
            }
            return Objj;

        }
        /// <summary>
        /// Variant of MOBRegistationOTP whose mail depends on obj.Type. Unlike that method, it has
        /// no else branches, so an empty DataSet or empty table returns a reply with no Msg or
        /// result set at all.
        /// </summary>
        [HttpPost]
        [Route("MOBRegistationOTPEmail")]
        public MOBRegistationOTPOutput MOBRegistationOTPEmail(MOBRegistationOTPInput obj)
        {
            MOBRegistationOTPOutput Objj = new MOBRegistationOTPOutput();

            try
            {

                string Email = obj.Email;
                string DistName = obj.DistName;               
                DataSet ds = SSDal.SSDal.Instance.CommonService.MOBRegistationOTPEmail(GetEnvironment, obj);
                
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        Objj.Msg = "Success";
                        Objj.result = ds.Tables[0].Rows[0]["result"].ToString();

                        Objj.OTP = ds.Tables[0].Rows[0]["OTP"].ToString();
                        Objj.EmailOTP = "";
                        var SMSMessage = ds.Tables[0].Rows[0]["SMSMessage"].ToString();
                        var MobileNo = ds.Tables[0].Rows[0]["MobileNo"].ToString();
                        Objj.DisplayMsg = ds.Tables[0].Rows[0]["Msg"].ToString();
                       
                        var EmailOTP = ds.Tables[0].Rows[0]["EmailOTP"].ToString();
                        var OTP = ds.Tables[0].Rows[0]["OTP"].ToString();
                        // Both comparisons are case sensitive; a Type such as "EmailOTP" matches
                        // neither branch and no mail is sent.
                        if (obj.Type == "Mobileotp")
                        {
                            if (MobileNo != "")
                            {
                            }


                        } else if (obj.Type == "Emailotp") {
                          

                            // Here the mail depends on a non-empty Email, whereas
                            // MOBRegistationOTP checks MobileNo.
                            if (Email != "")
                            {
                                EmailverificationMailThroughApp(DistName, EmailOTP, Email);
                            }

                        }
                    }

                   

                }

             
               

            }
            catch (Exception ex)
            {
                Objj.Msg = "Something Went Wrong Please Try Again";
            }
            return Objj;

        }

        /// <summary>
        /// Checks registration inputs through the data layer and, when that succeeds and an email
        /// was supplied, confirms the address with an external email-validation service before
        /// returning the stored OTP expiry and dispatch values.
        /// </summary>
        [HttpPost]
        [Route("MOBRegCheckInputs")]
        public MOBRegCheckInputsOutput MOBRegCheckInputs(MOBRegCheckInputs obj)
        {
            MOBRegCheckInputsOutput objj = new MOBRegCheckInputsOutput();
            try
            {           

                
                // This call returns a DataTable directly, not a DataSet, so there is no
                // table-count check.
                var dt = SSDal.SSDal.Instance.CommonService.MOBRegCheckInputs(GetEnvironment, obj);
                

                // With no rows the method falls through and returns an output object with nothing
                // assigned.
                if (dt.Rows.Count > 0)
                {
                    var result = dt.Rows[0]["result"].ToString();

                    // The match is exact and case sensitive; any other text, e.g. "FAILED", goes
                    // to the else branch.
                    if (result == "SUCCESS")
                    {

                        if (!string.IsNullOrEmpty(obj.Email))
                        {
                            // The endpoint is the InfobipHost app setting with
                            // "/email/2/validation" appended, so the setting must not end in a
                            // slash to avoid a doubled separator.
                            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(System.Configuration.ConfigurationManager.AppSettings["InfobipHost"] + "/email/2/validation");
                            httpWebRequest.ContentType = "application/json";
                            httpWebRequest.Method = "POST";
                            httpWebRequest.Headers.Add("Authorization", "App YOUR_INFOBIP_API_KEY");
                            httpWebRequest.Headers.Add("IPaddress", "203.0.113.10");

                            // Opening the request stream starts the request, so ContentType,
                            // Method and headers must all be set before this point.
                            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                            {
                                string json = JsonConvert.SerializeObject(new { to = obj.Email });
                               

                                streamWriter.Write(json);
                            }

                            // This assignment is process-wide and replaces the enabled protocols
                            // with TLS 1.2 alone, so it affects every later HttpWebRequest in the
                            // application, not only this call.
                            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                            // GetResponse throws a WebException for error status codes or network
                            // failures; that is caught by the outer catch and reported as the
                            // generic message.
                            using (var response = (HttpWebResponse)httpWebRequest.GetResponse())
                            {
                                using (var streamReader = new StreamReader(response.GetResponseStream()))
                                {
                                    string json = streamReader.ReadToEnd();
                                    MyEmailData mydata = JsonConvert.DeserializeObject<MyEmailData>(json);
                                    // All five flags must match exactly. A mailbox that exists but
                                    // is role-based (roleBased "true") or catch-all is still
                                    // rejected, and a field missing from the reply (null) also
                                    // fails the check.
                                    if (mydata.validMailbox == "true" && mydata.validSyntax == "true" && mydata.catchAll == "false" && mydata.disposable == "false" && mydata.roleBased == "false")
                                    {
                                        // Only an accepted address gets the database values; this
                                        // mirrors the mapping after the if block, which is skipped
                                        // by the return below.
                                        objj.result = dt.Rows[0]["result"].ToString();
                                        objj.MOBILEOTPExpired = dt.Rows[0]["MOBILEOTPExpired"].ToString();
                                        objj.EMAILOTPExpired = dt.Rows[0]["EMAILOTPExpired"].ToString();
                                        objj.MailingDispatch = dt.Rows[0]["MailingDispatch"].ToString();
                                    }
                                    else
                                    {
                                        // The database's SUCCESS result is overridden with this
                                        // text, so the caller sees a validation failure even
                                        // though the data-layer check passed.
                                        objj.result = "Please enter a valid email address";
                                        objj.MOBILEOTPExpired = "";
                                        objj.EMAILOTPExpired = "";
                                        objj.MailingDispatch = "";
                                    }

                                }
                            }



                            // Returning here keeps the unconditional mapping below from
                            // overwriting the rejection message.
                            return objj;

                        }
                        // Reached only when no email was supplied, so those values pass through
                        // without any external validation.
                        objj.result = dt.Rows[0]["result"].ToString();
                        objj.MOBILEOTPExpired = dt.Rows[0]["MOBILEOTPExpired"].ToString();
                        objj.EMAILOTPExpired = dt.Rows[0]["EMAILOTPExpired"].ToString();
                        objj.MailingDispatch = dt.Rows[0]["MailingDispatch"].ToString();
                    }
                    else
                    {
                        // On a non-SUCCESS result only the database message is returned; the
                        // expiry and dispatch fields stay unset.
                        objj.result = dt.Rows[0]["result"].ToString();
                    }
                }

               
            }
            catch (Exception ex)
            {


                // Any failure, whether database, missing column, HTTP or JSON, collapses to this
                // one message.
                objj.result = "Something Went Wrong Please Try Again";
               
            }
            return objj;
        }

        /// <summary>
        /// Sends a fixed-subject test mail to the given address using the registration SMTP
        /// settings and SendMail_SOLSANIX. It always returns Ok with an empty string, since result
        /// is never reassigned.
        /// </summary>
        public IHttpActionResult EmailTesting(string Email)
        {
            string result = "";

            // DateTime.Now.ToString() uses the server's local time and current culture format, so
            // the timestamp layout depends on server configuration.
            EmailData emailData = new EmailData
            {
                To = Email,
                Subject = "EMAIL TESTING SOLSANIX",
                MailBody = "YES MAIL RECEIVED TO :" + Email + ", Time: " + DateTime.Now.ToString() + ""
            };



           

            SMTPSettings obj_SMTP = SetSMTPAloeSettingsOnlyForRegi();

            SendMail_SOLSANIX(obj_SMTP, emailData);

            

            return Ok(result);
        }

        
        [NonAction]
        public IHttpActionResult EmailverificationMailThroughApp(string SponFname, string EOTP, string Email)
        {
            string result = "";

            // The template file is read on every call and edited only in memory, so the
            // placeholders on disk stay intact for the next call.
            var doc = XDocument.Load(HostingEnvironment.MapPath(@"~/XmlSource/PelleNixEmailTemplates.config"));

            // The query is deferred and is enumerated only after the CDATA loop, so the
            // description it reads already contains the substituted values.
            var newTempDesc = from template in doc.Descendants("EmailTemplates").Descendants("EmailverificationMailThroughApp")
                              select template;

            // Every CDATA node in the whole file is scanned, not just this template's, so
            // placeholders in other templates are also replaced in this in-memory copy.
            IEnumerable<XCData> cdatas = doc.DescendantNodes().OfType<XCData>();

            foreach (XCData cdata in cdatas)
            {
                // ToString() gives the serialized node, so a placeholder matches only when it is
                // the entire CDATA content; a node such as <![CDATA[Dear @SponFname]]> is left
                // untouched.
                if (cdata.ToString() == "<![CDATA[@SponFname]]>")
                {
                    cdata.Value = SponFname;

                }

                if (cdata.ToString() == "<![CDATA[@EOTP]]>")
                {
                    cdata.Value = EOTP;


                }
                if (cdata.ToString() == "<![CDATA[@Email]]>")
                {
                    cdata.Value = Email;


                }

            };

            // If several template elements share the name, the last one's description wins. If
            // none exist, result stays "" and an empty body is sent. A template with no
            // description element yields null, because casting a null XElement to string returns
            // null.
            foreach (var el in newTempDesc)
            {
                result = (string)el.Element("description");
            }

            // All three helpers use this same subject, including the mobile-verification one.
            string Subject = "EMAIL VERIFICATION – APP (ONLINE JOINING)";

            EmailData emailData = new EmailData
            {
                To = Email,
                Subject = Subject,
                MailBody = result
            };





            // The same SMTP settings method is used by every mail path in this class.
            SMTPSettings obj_SMTP = SetSMTPAloeSettingsOnlyForRegi();

            SendMail_FLPEMAILOTP(obj_SMTP, emailData);

            

            return Ok(result);
        }

        [NonAction]
        public IHttpActionResult EmailverificationMailThroughAppMobile(string SponFname, string EOTP, string Email,string MobileOTP)
        {
            string result = "";

            var doc = XDocument.Load(HostingEnvironment.MapPath(@"~/XmlSource/PelleNixEmailTemplates.config"));

            var newTempDesc = from template in doc.Descendants("EmailTemplates").Descendants("EmailverificationMailThroughAppMobile")
                              select template;

            IEnumerable<XCData> cdatas = doc.DescendantNodes().OfType<XCData>();

            foreach (XCData cdata in cdatas)
            {
                if (cdata.ToString() == "<![CDATA[@SponFname]]>")
                {
                    cdata.Value = SponFname;

                }

                if (cdata.ToString() == "<![CDATA[@EOTP]]>")
                {
                    cdata.Value = EOTP;


                }
                if (cdata.ToString() == "<![CDATA[@Email]]>")
                {
                    cdata.Value = Email;


                }
                // This fourth placeholder is the only difference in substitution from the
                // email-only helper.
                if (cdata.ToString() == "<![CDATA[@MobileOTP]]>")
                {
                    cdata.Value = MobileOTP;
                }

            };

            foreach (var el in newTempDesc)
            {
                result = (string)el.Element("description");
            }

            string Subject = "EMAIL VERIFICATION – APP (ONLINE JOINING)";

            EmailData emailData = new EmailData
            {
                To = Email,
                Subject = Subject,
                MailBody = result
            };





            SMTPSettings obj_SMTP = SetSMTPAloeSettingsOnlyForRegi();

            SendMail_SOLSANIX(obj_SMTP, emailData);

            

            return Ok(result);
        }


        [NonAction]
        public IHttpActionResult MobileverificationMailThroughApp(string SponFname,string MobileOTP, string Email)
        {
            string result = "";

            var doc = XDocument.Load(HostingEnvironment.MapPath(@"~/XmlSource/PelleNixEmailTemplates.config"));

            var newTempDesc = from template in doc.Descendants("EmailTemplates").Descendants("MobileverificationMailThroughApp")
                              select template;

            IEnumerable<XCData> cdatas = doc.DescendantNodes().OfType<XCData>();

            foreach (XCData cdata in cdatas)
            {
                if (cdata.ToString() == "<![CDATA[@SponFname]]>")
                {
                    cdata.Value = SponFname;

                }

                if (cdata.ToString() == "<![CDATA[@Email]]>")
                {
                    cdata.Value = Email;


                }
                if (cdata.ToString() == "<![CDATA[@MobileOTP]]>")
                {
                    cdata.Value = MobileOTP;
                }

            };

            foreach (var el in newTempDesc)
            {
                result = (string)el.Element("description");
            }

            string Subject = "EMAIL VERIFICATION – APP (ONLINE JOINING)";

            EmailData emailData = new EmailData
            {
                To = Email,
                Subject = Subject,
                MailBody = result
            };





            SMTPSettings obj_SMTP = SetSMTPAloeSettingsOnlyForRegi();

            SendMail_SOLSANIX(obj_SMTP, emailData);

            

            return Ok(result);
        }

        /// <summary>
        /// Returns the data layer's stock table for an encrypted request. It returns null when Info
        /// is null or empty, or on any exception, including a null encInfo.
        /// </summary>
        [HttpPost]
        [Route("CheckAvailStock")]
        public DataTable CheckAvailStock(EncParam encInfo)
        {
            try
            {

                // The guard only checks that Info is present; decoding and validating it are left
                // to the data layer.
                if (!string.IsNullOrEmpty((encInfo).Info))
                {
                    DataTable ds = SSDal.SSDal.Instance.CommonService.CheckAvailStock(GetEnvironment, encInfo);

                    return ds;
                }
                else
                {
                    return null;
                }

            }
            catch (Exception)
            {

                return null;
            }
        }
        /// <summary>
        /// Maps stock rows into MobCheckAvailStockOP items. With OfferAction "CHECKOFFER", every
        /// row is mapped with offer fields. Otherwise only rows whose result is exactly SUCCESS or
        /// FAILED are kept. An empty table yields an empty reply, and any exception yields null.
        /// </summary>
        [HttpPost]
        [Route("MobCheckAvailStock")]
        public MobCheckAvailStockoutput MobCheckAvailStock(MobCheckAvailStock obj)
        {
            MobCheckAvailStockoutput objj = new MobCheckAvailStockoutput();
            try
            {


              
                    // The same MobCheckAvailStock model is also accepted by MobBlockAvailStock.
                    DataTable ds = SSDal.SSDal.Instance.CommonService.MobCheckAvailStock(GetEnvironment, obj);
                if (ds.Rows.Count > 0)
                {
                    // The comparison is case sensitive, so "CheckOffer" takes the plain stock path
                    // instead.
                    if (obj.OfferAction == "CHECKOFFER")
                    {
                        foreach (DataRow dr in ds.Rows)
                        {
                            MobCheckAvailStockOP output = new MobCheckAvailStockOP();
                            output.posProductOfferName = dr["posProductOfferName"].ToString();
                           output.posProductType = dr["posProductType"].ToString();
                            output.pincode= dr["pincode"].ToString();
                           output.delvid = dr["delvid"].ToString();
                           output.buyProductID = dr["buyProductID"].ToString();
                            output.productId = dr["productId"].ToString();
                            output.productName = dr["productName"].ToString();
                            output.actualproductSKUNo = dr["actualproductSKUNo"].ToString();
                            output.productSKUNo = dr["productSKUNo"].ToString();
                             output.skuId = dr["skuId"].ToString();
                            output.baseBranch = dr["baseBranch"].ToString();
                            output.branchID = dr["branchID"].ToString();
                            output.caseCreditsPerUnit = dr["caseCreditsPerUnit"].ToString();
                            output.availQty = dr["availQty"].ToString();
                            output.saleQty = dr["saleQty"].ToString();
                            output.prdUsedQty = dr["prdUsedQty"].ToString();
                            output.prdSaleLimit = dr["prdSaleLimit"].ToString();
                            output.ncpmrp = dr["ncpmrp"].ToString();
                            output.whpPrice = dr["whpPrice"].ToString();
                            output.totalMRP = dr["totalMRP"].ToString();
                            output.discountPer = dr["discountPer"].ToString();
                           output.discountAmt = dr["discountAmt"].ToString();
                          output.cgstPer = dr["cgstPer"].ToString();
                            output.sgstPer = dr["sgstPer"].ToString();
                            output.igstPer = dr["igstPer"].ToString();
                            output.grossAmt = dr["grossAmt"].ToString();
                            output.gstAmt = dr["gstAmt"].ToString();
                            output.netAmt = dr["netAmt"].ToString();
                            output.invoiceCCtotal = dr["invoiceCCtotal"].ToString();
                            output.deliveryCharges = dr["deliveryCharges"].ToString();
                            output.finalNetAmt = dr["finalNetAmt"].ToString();
                            output.prdType = dr["prdType"].ToString();
                            output.imgUrl = dr["imgUrl"].ToString();
                            output.offerGen = dr["offerGen"].ToString();
                            output.offerItemSno = dr["offerItemSno"].ToString();
                            output.offerTypeID = dr["offerTypeID"].ToString();
                            output.offerDiscountPer = dr["offerDiscountPer"].ToString();
                            output.offerDiscountAmt = dr["offerDiscountAmt"].ToString();
                             output.isCart = dr["isCart"].ToString();
                            output.saleStatus = dr["saleStatus"].ToString();
                            output.ActualOfferName = dr["ActualOfferName"].ToString();
                            output.IsSaleVegType = dr["isSaleVegType"].ToString();
                            output.ASHSNCode = dr["ASHSNCode"].ToString();                          
                            // In the offer path, result is always "" and msg is never set. Callers
                            // cannot use result to tell success from failure here, unlike in the
                            // else branch.
                            output.result = "";
                            output.aS_NEWGUID = "";
                            output.sales_NCPFlag = "";
                            output.deliveryTypeID = "";
                            // These fields are not read from the row in this branch; they get
                            // fixed defaults so every item carries values, e.g. invoiceMinValue
                            // "0.00", isSaleLimit "0" and MBLFBOOfferGen "0".
                            output.invoiceMinValue = "0.00";
                         output.bulkPurchaseApprovedBy = "0.00";
                        output.bulkPurchaseCCLimitPM = "0.00";
                        output.maximumCCAllowedPM = "0.00";
                        output.currentMonthCCs = "0.00";                          

                            output.isSaleLimit = "0";
                            output.pgName = "";
                            output.MBLFBOOfferGen = "0";

                            // Order-limit and delivery-charge columns are read in both the offer
                            // path and the SUCCESS path.
                            output.MaxOrdLmt = dr["MaxOrdLmt"].ToString();
                            output.MaxOrdLmtMsg = dr["MaxOrdLmtMsg"].ToString();

                            output.DeliveryChargeName = dr["DeliveryChargeName"].ToString();
                            output.AddDeliveryCharges = dr["AddDeliveryCharges"].ToString();

                            output.Delv_Type = dr["Delv_Type"].ToString();

                            objj.MobCheckAvailStockOP.Add(output);
                         
                        }


                    }
                    else
                    {
                        // Rows are filtered one by one, so a table can mix SUCCESS and FAILED
                        // items in the reply while rows with any other result are dropped
                        // silently.
                        foreach (DataRow dr in ds.Rows)
                        {
                            if (dr["result"].ToString() == "SUCCESS")
                            {
                                MobCheckAvailStockOP output = new MobCheckAvailStockOP();
                                output.result = dr["result"].ToString();
                                output.pincode = dr["pincode"].ToString();
                                output.delvid = dr["delvid"].ToString();
                                output.buyProductID = dr["buyProductID"].ToString();
                                output.productId = dr["productId"].ToString();
                                output.productName = dr["productName"].ToString();
                                output.actualproductSKUNo = dr["actualproductSKUNo"].ToString();
                                output.productSKUNo = dr["productSKUNo"].ToString();
                                output.skuId = dr["skuId"].ToString();
                                output.baseBranch = dr["baseBranch"].ToString();
                                output.branchID = dr["branchID"].ToString();
                                output.caseCreditsPerUnit = dr["caseCreditsPerUnit"].ToString();
                                output.availQty = dr["availQty"].ToString();
                                output.saleQty = dr["saleQty"].ToString();
                                output.prdUsedQty = dr["prdUsedQty"].ToString();
                                output.prdSaleLimit = dr["prdSaleLimit"].ToString();
                                output.ncpmrp = dr["ncpmrp"].ToString();
                                output.whpPrice = dr["whpPrice"].ToString();
                                output.totalMRP = dr["totalMRP"].ToString();
                                output.discountPer = dr["discountPer"].ToString();
                                output.discountAmt = dr["discountAmt"].ToString();
                                output.cgstPer = dr["cgstPer"].ToString();
                                output.sgstPer = dr["sgstPer"].ToString();
                                output.igstPer = dr["igstPer"].ToString();
                                output.grossAmt = dr["grossAmt"].ToString();
                                output.gstAmt = dr["gstAmt"].ToString();
                                output.netAmt = dr["netAmt"].ToString();
                                output.saleStatus = dr["saleStatus"].ToString();
                                output.invoiceCCtotal = dr["invoiceCCtotal"].ToString();
                                output.deliveryCharges = dr["deliveryCharges"].ToString();
                                output.finalNetAmt = dr["finalNetAmt"].ToString();
                                // The SUCCESS path is the only one that reads every order and
                                // bulk-purchase column, including MBLFBOOfferGen and the MaxOrdLmt
                                // pair.
                                output.msg = dr["msg"].ToString();
                                output.aS_NEWGUID = dr["aS_NEWGUID"].ToString();
                                output.sales_NCPFlag = dr["sales_NCPFlag"].ToString();
                                output.deliveryTypeID = dr["deliveryTypeID"].ToString();
                                output.invoiceMinValue = dr["invoiceMinValue"].ToString();
                                output.bulkPurchaseApprovedBy = dr["bulkPurchaseApprovedBy"].ToString();
                                output.bulkPurchaseCCLimitPM = dr["bulkPurchaseCCLimitPM"].ToString();
                                output.maximumCCAllowedPM = dr["maximumCCAllowedPM"].ToString();
                                output.currentMonthCCs = dr["currentMonthCCs"].ToString();
                                output.prdType = dr["prdType"].ToString();
                                output.imgUrl = dr["imgUrl"].ToString();
                                output.posProductType = dr["posProductType"].ToString();
                                output.isSaleLimit = dr["isSaleLimit"].ToString();
                                output.offerGen = dr["offerGen"].ToString();
                                output.pgName = dr["pgName"].ToString();
                                output.IsSaleVegType = dr["IsSaleVegType"].ToString();
                                output.ASHSNCode = dr["ASHSNCode"].ToString();

                                output.MBLFBOOfferGen = dr["MBLFBOOfferGen"].ToString();
                                output.MaxOrdLmt = dr["MaxOrdLmt"].ToString();
                                output.MaxOrdLmtMsg = dr["MaxOrdLmtMsg"].ToString();

                                output.DeliveryChargeName = dr["DeliveryChargeName"].ToString();
                                output.AddDeliveryCharges = dr["AddDeliveryCharges"].ToString();

                                output.Delv_Type = dr["Delv_Type"].ToString();

                                objj.MobCheckAvailStockOP.Add(output);
                            }
                            else if (dr["result"].ToString() == "FAILED")
                            {
                                // FAILED rows map the same columns as SUCCESS, except that
                                // MBLFBOOfferGen is forced to "0" and MaxOrdLmt and MaxOrdLmtMsg
                                // are not read or set.
                                MobCheckAvailStockOP output = new MobCheckAvailStockOP();
                                output.result = dr["result"].ToString();
                                output.pincode = dr["pincode"].ToString();
                                output.delvid = dr["delvid"].ToString();
                                output.buyProductID = dr["buyProductID"].ToString();
                                output.productId = dr["productId"].ToString();
                                output.productName = dr["productName"].ToString();
                                output.actualproductSKUNo = dr["actualproductSKUNo"].ToString();
                                output.productSKUNo = dr["productSKUNo"].ToString();
                                output.skuId = dr["skuId"].ToString();
                                output.baseBranch = dr["baseBranch"].ToString();
                                output.branchID = dr["branchID"].ToString();
                                output.caseCreditsPerUnit = dr["caseCreditsPerUnit"].ToString();
                                output.availQty = dr["availQty"].ToString();
                                output.saleQty = dr["saleQty"].ToString();
                                output.prdUsedQty = dr["prdUsedQty"].ToString();
                                output.prdSaleLimit = dr["prdSaleLimit"].ToString();
                                output.ncpmrp = dr["ncpmrp"].ToString();
                                output.whpPrice = dr["whpPrice"].ToString();
                                output.totalMRP = dr["totalMRP"].ToString();
                                output.discountPer = dr["discountPer"].ToString();
                                output.discountAmt = dr["discountAmt"].ToString();
                                output.cgstPer = dr["cgstPer"].ToString();
                                output.sgstPer = dr["sgstPer"].ToString();
                                output.igstPer = dr["igstPer"].ToString();
                                output.grossAmt = dr["grossAmt"].ToString();
                                output.gstAmt = dr["gstAmt"].ToString();
                                output.netAmt = dr["netAmt"].ToString();
                                output.saleStatus = dr["saleStatus"].ToString();
                                output.invoiceCCtotal = dr["invoiceCCtotal"].ToString();
                                output.deliveryCharges = dr["deliveryCharges"].ToString();
                                output.finalNetAmt = dr["finalNetAmt"].ToString();
                                output.msg = dr["msg"].ToString();
                                output.aS_NEWGUID = dr["aS_NEWGUID"].ToString();
                                output.sales_NCPFlag = dr["sales_NCPFlag"].ToString();
                                output.deliveryTypeID = dr["deliveryTypeID"].ToString();
                                output.invoiceMinValue = dr["invoiceMinValue"].ToString();
                                output.bulkPurchaseApprovedBy = dr["bulkPurchaseApprovedBy"].ToString();
                                output.bulkPurchaseCCLimitPM = dr["bulkPurchaseCCLimitPM"].ToString();
                                output.maximumCCAllowedPM = dr["maximumCCAllowedPM"].ToString();
                                output.currentMonthCCs = dr["currentMonthCCs"].ToString();
                                output.prdType = dr["prdType"].ToString();
                                output.imgUrl = dr["imgUrl"].ToString();
                                output.posProductType = dr["posProductType"].ToString();
                                output.isSaleLimit = dr["isSaleLimit"].ToString();
                                output.offerGen = dr["offerGen"].ToString();
                                output.pgName = dr["pgName"].ToString();
                                output.IsSaleVegType = dr["IsSaleVegType"].ToString();
                                output.ASHSNCode = dr["ASHSNCode"].ToString();

                                output.MBLFBOOfferGen = "0";
                                output.DeliveryChargeName = dr["DeliveryChargeName"].ToString();
                                output.AddDeliveryCharges = dr["AddDeliveryCharges"].ToString();

                                output.Delv_Type = dr["Delv_Type"].ToString();

                                objj.MobCheckAvailStockOP.Add(output);

                            }


                        }
                    }

                  

                }
                // Reached with an empty item list when the table has no rows, so an empty list
                // means nothing matched, while null means an error occurred.
                return objj;

            }
            catch (Exception)
            {               

                // One row missing any named column throws here, and the whole reply becomes null
                // rather than a partial list.
                return null;
            }
        }

        /// <summary>
        /// Passes the request straight to the data layer with no Info check or catch, so exceptions
        /// surface as a framework error response rather than a null body.
        /// </summary>
        [HttpPost]
        [Route("GenerateOrderTemp")]
        public IHttpActionResult GenerateOrderTemp(EncParam encInfo)
        {
            DataTable ds = SSDal.SSDal.Instance.CommonService.GenerateOrderTemp(GetEnvironment, encInfo);

            return Ok(ds);
        }

        /// <summary>
        /// Same guard-and-null pattern as CheckAvailStock, but it calls the data layer's block
        /// operation.
        /// </summary>
        [HttpPost]
        [Route("BlockAvailStock")]
        public DataTable BlockAvailStock(EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty((encInfo).Info))
                {
                    DataTable ds = SSDal.SSDal.Instance.CommonService.BlockAvailStock(GetEnvironment, encInfo);

                    return ds;
                }
                else
                {
                    return null;
                }

            }
            catch (Exception)
            {

                return null;
            }
        }
        /// <summary>
        /// Blocks stock for the mobile model with no input guard; any exception, including a null
        /// encInfo reaching the data layer, returns null.
        /// </summary>
        [HttpPost]
        [Route("MobBlockAvailStock")]
        public DataTable MobBlockAvailStock(MobCheckAvailStock encInfo)
        {
            try
            {
               

                    DataTable ds = SSDal.SSDal.Instance.CommonService.MobBlockAvailStock(GetEnvironment, encInfo);

                    return ds;
                

            }
            catch (Exception)
            {

                return null;
            }
        }

        /// <summary>
        /// Same guard-and-null pattern as BlockAvailStock, but against the data layer's temporary
        /// block call.
        /// </summary>
        [HttpPost]
        [Route("BlockAvailStockTemp")]
        public DataTable BlockAvailStockTemp(EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty((encInfo).Info))
                {
                    DataTable ds = SSDal.SSDal.Instance.CommonService.BlockAvailStockTemp(GetEnvironment, encInfo);

                    return ds;
                }
                else
                {
                    return null;
                }

            }
            catch (Exception)
            {

                return null;
            }
        }
        /// <summary>
        /// Lists address-proof types as id, name and type. There is no catch, so a data-layer error
        /// or a bad id propagates to the framework.
        /// </summary>
        [HttpPost]
        [Route("GetAddressProof")]
        public GetAddressProofOP GetAddressProof(GetAddressProofinput obj)
        {
            GetAddressProofOP objj = new GetAddressProofOP();

          

                    DataTable ds = SSDal.SSDal.Instance.CommonService.GetAddressProof(GetEnvironment, obj);

            // With no rows, the reply holds whatever list the output model starts with.
            if (ds.Rows.Count > 0)
            {                

                {                   

                    foreach (DataRow dr in ds.Rows)
                    {
                        GetAddressProofoutput o = new GetAddressProofoutput();

                        // A DBNull or non-numeric id becomes "" or text, and Convert.ToInt32
                        // throws FormatException for it, failing the whole request.
                        o.AddressProofId= Convert.ToInt32(dr["AddressProofId"].ToString());
                        o.Name = dr["Name"].ToString();
                        o.Type = dr["Type"].ToString();
                      
                        objj.GetAddressProofoutput.Add(o);
                    }
                }

            }

            


            return objj;
        }

        /// <summary>
        /// Writes uploaded KYC bytes to the folder named by the KYCUploadFolder app setting. It
        /// returns "OK" on success or the exception message on failure, so callers must compare the
        /// result to "OK" rather than catch.
        /// </summary>
        public static string UploadKYCFiles(byte[] Filedata, string filename)
        {
            try
            {
                MemoryStream ms = new MemoryStream(Filedata);
                // The file name is appended without adding a separator, so the mapped folder path
                // must end with one. For example, a folder ending "KYC" and name "a.jpg" would
                // produce "KYCa.jpg".
                var FPath = HostingEnvironment.MapPath(System.Configuration.ConfigurationManager.AppSettings["KYCUploadFolder"]) + filename;

                // FileMode.Create overwrites any existing file with the same name.
                FileStream stream = new FileStream(FPath, FileMode.Create);
                // WriteTo copies the whole buffer regardless of the stream position, so all of
                // Filedata is written.
                ms.WriteTo(stream);
                ms.Close();

                stream.Close();
                stream.Dispose();
                return "OK";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

        }
    }
}
