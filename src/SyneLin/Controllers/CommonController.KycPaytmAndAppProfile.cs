/*
 * Web API actions on the shared CommonController that serve a mobile client. They cover KYC
 * document upload, state/city/postal and proof-type lookups, policy text, security answers, app
 * notification updates, profile pictures, logout, and starting Paytm transactions. Most actions
 * pass the request model and GetEnvironment to SSDal.SSDal.Instance.CommonService and copy columns
 * of the returned DataTable or DataSet into response models. The two e-mail methods load one XML
 * template file, replace CDATA placeholders and send through the settings from
 * SetSMTPAloeSettings. The app-test e-mail also renders its HTML to a PDF that
 * SendMail_SOLSANIXAppRegi attaches.
 */
using iTextSharp.text.pdf;
using iTextSharp.text.html.simpleparser;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Paytm;
using SSDal;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Mail;
using System.Web;
using System.Web.Http;
using System.Xml.Linq;
using SyneLin.Models;


namespace SyneLin.Controllers
{
    public partial class CommonController : ApiController
    {
        /// <summary>
        /// Saves up to five base64 KYC images, then records the KYC row through the DAL. Each
        /// present image is decoded, written by UploadKYCFiles under a fresh generated name, and
        /// its field on obj is overwritten with that name, so the DAL receives file names rather
        /// than image data. Uploads run in order (address front, address back, age front, age back,
        /// scan copy). The first status other than "OK" is returned as result, which stops the
        /// remaining uploads and skips the DAL call.
        /// </summary>
        [HttpPost]
        [Route("GetMobFBOKYCNew")]
        public GetMobFBOKYCOP GetMobFBOKYCNew(GetMobFBOKYCIN obj)
        {
            GetMobFBOKYCOP kycResponse = new GetMobFBOKYCOP();
            try
            {
                string guid;
                string imgstatus, imgstatus1, imgstatus2, imgstatus3, imgstatus4;
                // Only this first branch tests obj for null; the later branches read obj directly,
                // so a null obj ends in the catch below.
                if (obj != null && !string.IsNullOrEmpty(obj.ImageAddressAliasName))
                {
                    guid = System.Guid.NewGuid().ToString();
                    var base64Data = Convert.FromBase64String(obj.ImageAddressAliasName);
                    string filename = "Addrprf" + guid;
                    // The prefix plus GUID text is cut to 18 characters, so the 7-character prefix
                    // keeps 11 GUID characters. For example, "Addrprf3f2a9c1e-7b4d-..." becomes
                    // "Addrprf3f2a9c1e-7b.jpg".
                    obj.ImageAddressAliasName = filename.Substring(0, 18) + ".jpg";
                    // UploadKYCFiles reports success as the exact string "OK"; any other text is
                    // passed straight back to the client as result.
                    imgstatus = UploadKYCFiles(base64Data, obj.ImageAddressAliasName);
                    if (imgstatus != "OK")
                    {
                        kycResponse.result = imgstatus;
                        return kycResponse;
                    }
                }
                else
                {
                    // A missing image is sent to the DAL as an empty name rather than null.
                    obj.ImageAddressAliasName = "";
                    imgstatus = null;
                }
                if (!string.IsNullOrEmpty(obj.ImageAddressAliasNameback))
                {
                    guid = System.Guid.NewGuid().ToString();
                    var base64Data = Convert.FromBase64String(obj.ImageAddressAliasNameback);
                    string filename = "AddrprfBack" + guid;
                    // The 11-character prefix leaves only 7 GUID characters in the 18-character
                    // name, so these names carry less randomness than the 7-character-prefix ones.
                    obj.ImageAddressAliasNameback = filename.Substring(0, 18) + ".jpg";
                    imgstatus1 = UploadKYCFiles(base64Data, obj.ImageAddressAliasNameback);
                    if (imgstatus1 != "OK")
                    {
                        kycResponse.result = imgstatus1;
                        return kycResponse;
                    }
                }
                else
                {
                    obj.ImageAddressAliasNameback = "";
                    imgstatus1 = null;
                }

                if (!string.IsNullOrEmpty(obj.ImageAgeAliasName))
                {
                    guid = System.Guid.NewGuid().ToString();
                    var base64Data = Convert.FromBase64String(obj.ImageAgeAliasName);
                    string filename = "Ageprf_" + guid;
                    obj.ImageAgeAliasName = filename.Substring(0, 18) + ".jpg";
                    imgstatus2 = UploadKYCFiles(base64Data, obj.ImageAgeAliasName);
                    if (imgstatus2 != "OK")
                    {
                        kycResponse.result = imgstatus2;
                        return kycResponse;
                    }
                }
                else
                {
                    obj.ImageAgeAliasName = "";
                    imgstatus2 = null;
                }
                if (!string.IsNullOrEmpty(obj.ImageAgeAliasNameback))
                {
                    guid = System.Guid.NewGuid().ToString();
                    var base64Data = Convert.FromBase64String(obj.ImageAgeAliasNameback);

                    string filename = "AgeprfBack_" + guid;
                    // "AgeprfBack_" is also 11 characters, leaving 7 GUID characters before
                    // ".jpg".
                    obj.ImageAgeAliasNameback = filename.Substring(0, 18) + ".jpg";
                    imgstatus3 = UploadKYCFiles(base64Data, obj.ImageAgeAliasNameback);
                    if (imgstatus3 != "OK")
                    {
                        kycResponse.result = imgstatus3;
                        return kycResponse;
                    }
                }
                else
                {
                    obj.ImageAgeAliasNameback = "";
                    imgstatus3 = null;
                }
                if (!string.IsNullOrEmpty(obj.Imagescancopy))
                {
                    guid = System.Guid.NewGuid().ToString();
                    var base64Data = Convert.FromBase64String(obj.Imagescancopy);
                    string filename = "Scancopy_" + guid;
                    // The scan copy is saved with a .pdf extension; "Scancopy_" (9 characters)
                    // keeps 9 GUID characters.
                    obj.Imagescancopy = filename.Substring(0, 18) + ".pdf";
                    imgstatus4 = UploadKYCFiles(base64Data, obj.Imagescancopy);
                    if (imgstatus4 != "OK")
                    {
                        kycResponse.result = imgstatus4;
                        return kycResponse;
                    }
                }
                else
                {
                    obj.Imagescancopy = "";
                    imgstatus4 = null;
                }

                // The FBOID is captured before the DAL call so the response can echo it back
                // unchanged on success.
                string tempfid = obj.FBOID;
                DataTable dt = SSDal.SSDal.Instance.CommonService.GetMobFBOKYC(GetEnvironment, obj);
                if (dt.Rows.Count > 0)
                {
                    string Result = dt.Rows[0]["result"].ToString();
                    // Only an exact "SUCCESS" returns the FBOID; any other result clears FBOId.
                    // With no rows at all, the response keeps its defaults.
                    if (Result == "SUCCESS")
                    {
                        kycResponse.Msg = dt.Rows[0]["Msg"].ToString();
                        kycResponse.result = dt.Rows[0]["result"].ToString();
                        kycResponse.FBOId = tempfid;
                    }
                    else
                    {
                        kycResponse.Msg = dt.Rows[0]["Msg"].ToString();
                        kycResponse.result = dt.Rows[0]["result"].ToString();
                        kycResponse.FBOId = "";
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception ends here, including the FormatException from
                // Convert.FromBase64String on malformed image data. Only Msg is set, so result
                // stays at its default.
                kycResponse.Msg = "Something Went Wrong Please Try Again";
            }
            return kycResponse;
        }


        /// <summary>
        /// Builds the app e-mail-verification message from the
        /// "EmailverificationMailThroughApptest" template, renders the same HTML to a PDF, and
        /// mails both to Email. It returns the filled HTML.
        /// </summary>
        [NonAction]
        public IHttpActionResult EmailverificationMailThroughApptest(string SponFname, string EOTP, string Email)
        {
            string description = "";
            XDocument doc = XDocument.Load(System.Web.Hosting.HostingEnvironment.MapPath("~/XmlSource/PelleNixEmailTemplates.config"));
            var items = from template in
               doc.Descendants("EmailTemplates").Descendants("EmailverificationMailThroughApptest")
                        select template;

            // The search covers CDATA nodes in the whole loaded file, not only the selected
            // template, so placeholders in other templates are rewritten too. The change exists
            // only in this in-memory copy.
            var embeddedvariables = doc.DescendantNodes().OfType<XCData>();
            foreach (var node in embeddedvariables)
            {

                // Each test compares the node's current text. Once a node is rewritten, later
                // tests no longer match it unless the new value is itself the placeholder. So the
                // @SponFname and @Email values set here are what those nodes keep.
                if (node.ToString() == "<![CDATA[@SponFname]]>") { node.Value = SponFname; }
                if (node.ToString() == "<![CDATA[@EOTP]]>") { node.Value = EOTP; }

                if (node.ToString() == "<![CDATA[@Email]]>") { node.Value = Email; }
                // Placeholders this message has no data for are replaced with their own name as
                // plain text.
                if (node.ToString() == "<![CDATA[@FBOSpouseId]]>") { node.Value = "FBOSpouseId"; }
                if (node.ToString() == "<![CDATA[@SponFname]]>") { node.Value = "SponFname"; }
                if (node.ToString() == "<![CDATA[@DistFname]]>") { node.Value = "DistFname"; }
                if (node.ToString() == "<![CDATA[@Address1]]>") { node.Value = "Address1"; }
                if (node.ToString() == "<![CDATA[@Statename]]>") { node.Value = "Statename"; }
                if (node.ToString() == "<![CDATA[@Cityname]]>") { node.Value = "Cityname"; }
                if (node.ToString() == "<![CDATA[@CountryName]]>") { node.Value = "CountryName"; }
                if (node.ToString() == "<![CDATA[@Mobile1]]>") { node.Value = "Mobile1"; }
                if (node.ToString() == "<![CDATA[@Mobile2]]>") { node.Value = "Mobile2"; }
                if (node.ToString() == "<![CDATA[@PinCode]]>") { node.Value = "PinCode"; }
                if (node.ToString() == "<![CDATA[@Email]]>") { node.Value = "Email"; }
                if (node.ToString() == "<![CDATA[@SponEmail]]>") { node.Value = "SponEmail"; }
                if (node.ToString() == "<![CDATA[@SponMobile]]>") { node.Value = "SponMobile"; }
            }

            // If several templates share the element name, the last one's description wins. The
            // string cast returns the element's text with the substituted CDATA values.
            foreach (var item in items)
            {
                description = (string)item.Element("description");
            }


            StringReader se = new StringReader(description.ToString());
            // An A4 page with 10-point left, right and top margins and no bottom margin.
            iTextSharp.text.Document doc1 = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4, 10f, 10f, 10f, 0f);

            HTMLWorker obHtmlWorker = new HTMLWorker(doc1);
            PdfWriter writer;
            byte[] bytes;
            using (var memoryStream = new MemoryStream())
            {

                // GetInstance ties the writer to the stream before Open, so everything HTMLWorker
                // adds to doc1 is written as PDF into memoryStream.
                writer = PdfWriter.GetInstance(doc1, memoryStream);
                doc1.Open();
                obHtmlWorker.Parse(se);
                // Close writes the end of the PDF, so the bytes are taken only afterwards.
                // MemoryStream.ToArray still works if the writer has already closed the stream.
                doc1.Close();
                bytes = memoryStream.ToArray();
                memoryStream.Close();
            }

            EmailData sMail = new EmailData();
            sMail.To = Email;
            sMail.Subject = "EMAIL VERIFICATION – APP (ONLINE JOINING)";
            // The same HTML is used both as the message body and as the source of the attached
            // PDF.
            sMail.MailBody = description;
            SMTPSettings obj = SetSMTPAloeSettings();

            SendMail_SOLSANIXAppRegi(obj, sMail, bytes);
            return Ok<string>(description);
        }
        /// <summary>
        /// Appends one empty cell spanning 10 columns, which fills one blank row in a 10-column
        /// table.
        /// </summary>
        private void BlankLine10(ref iTextSharp.text.Table tblMain)
        {
            iTextSharp.text.Cell celBlank = new iTextSharp.text.Cell(new iTextSharp.text.Chunk(""));
            celBlank.Colspan = 10;
            tblMain.AddCell(celBlank);
        }
        /// <summary>
        /// Same as BlankLine10 but spans 25 columns, for the wider table layout.
        /// </summary>
        private void BlankLine(ref iTextSharp.text.Table tblMain)
        {
            iTextSharp.text.Cell celBlank = new iTextSharp.text.Cell(new iTextSharp.text.Chunk(""));
            celBlank.Colspan = 25;
            tblMain.AddCell(celBlank);
        }
        /// <summary>
        /// Sends one HTML mail with the given bytes attached as "SOLSANIX_Registration.pdf", using
        /// the host, port, SSL flag and credentials in objEmailSettings.
        /// </summary>
        public static void SendMail_SOLSANIXAppRegi(SMTPSettings objEmailSettings, EmailData ObjEmailData, byte[] bytes)
        {
            System.Net.Mail.MailMessage message = new System.Net.Mail.MailMessage();
            message.From = new System.Net.Mail.MailAddress(objEmailSettings.FromEmailAddress);

            if (!string.IsNullOrEmpty(ObjEmailData.To))
            {
                // To, CC and BCC each accept several addresses separated by ';'. Each segment is
                // added as its own recipient, and a null or empty field adds no one.
                if (ObjEmailData.To.Contains(';'))
                {
                    foreach (string toEmail in ObjEmailData.To.Split(';'))
                    {
                        message.To.Add(toEmail);
                    }
                }
                else
                {
                    message.To.Add(ObjEmailData.To);
                }
            }
            if (!string.IsNullOrEmpty(ObjEmailData.CC))
            {
                if (ObjEmailData.CC.Contains(';'))
                {
                    foreach (string toEmail in ObjEmailData.CC.Split(';'))
                    {
                        message.CC.Add(toEmail);
                    }
                }
                else
                {
                    message.CC.Add(ObjEmailData.CC);
                }
            }
            if (!string.IsNullOrEmpty(ObjEmailData.BCC))
            {
                if (ObjEmailData.BCC.Contains(';'))
                {
                    foreach (string toEmail in ObjEmailData.BCC.Split(';'))
                    {
                        message.Bcc.Add(toEmail);
                    }
                }
                else
                {
                    message.Bcc.Add(ObjEmailData.BCC);
                }
            }

            // Replies go to the configured ReplyTo address, shown with the display name
            // "reply-to".
            message.ReplyToList.Add(new System.Net.Mail.MailAddress(objEmailSettings.ReplyTo, "reply-to"));
            message.Subject = ObjEmailData.Subject;
            message.IsBodyHtml = true;
            message.Body = ObjEmailData.MailBody;
            // The byte array is wrapped in a new MemoryStream; disposing the message below also
            // disposes this attachment.
            message.Attachments.Add(new System.Net.Mail.Attachment(new MemoryStream(bytes), "SOLSANIX_Registration.pdf"));
            // This setting is process-wide, so it also forces TLS 1.2 on every later
            // ServicePointManager connection in the application.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            System.Net.Mail.SmtpClient smtp = new System.Net.Mail.SmtpClient();
            smtp.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;
            smtp.EnableSsl = objEmailSettings.EnableSSL;
            smtp.Host = objEmailSettings.SMTPServer;
            smtp.Port = Convert.ToInt32(objEmailSettings.Port);
            // Explicit credentials and the 10-minute timeout (600000 ms) are applied only when a
            // from-address is configured; otherwise the default credentials and timeout are used.
            if (!string.IsNullOrEmpty(objEmailSettings.FromEmailAddress))
            {
                smtp.UseDefaultCredentials = false;
                System.Net.NetworkCredential credentials = new System.Net.NetworkCredential(objEmailSettings.Username, objEmailSettings.password);
                smtp.Credentials = credentials;
                smtp.Timeout = 600000;
            }
            else
                smtp.UseDefaultCredentials = true;
            // Send failures are caught and discarded, so callers continue as if the mail was sent.
            try
            {
                smtp.Send(message);
            }
            catch (Exception ex)
            {
            }
            // The client and message are disposed after the send attempt, whether or not it
            // succeeded.
            smtp.Dispose();
            message.Dispose();
        }

        /// <summary>
        /// Fills the "NewFBOWelcomeEmailJoiningThroughApp" template with the new member's details
        /// and sends it as HTML to Email, with no attachment. It returns the filled HTML.
        /// </summary>
        public IHttpActionResult NewFBOWelcomeEmailJoiningThroughApp(string FBOSpouseId, string SponFname, string DistFname, string DistLname, string Address1, string Statename, string Cityname, string CountryName, string Mobile1, string Mobile2, string PinCode, string Email, string SponEmail, string SponMobile)
        {
            string description = "";
            XDocument doc = XDocument.Load(System.Web.Hosting.HostingEnvironment.MapPath("~/XmlSource/PelleNixEmailTemplates.config"));
            var items = from template in
               doc.Descendants("EmailTemplates").Descendants("NewFBOWelcomeEmailJoiningThroughApp")
                        select template;

            // Same placeholder pass as the verification mail, but every placeholder takes a caller
            // value. Placeholders without a matching test stay as they are.
            var embeddedvariables = doc.DescendantNodes().OfType<XCData>();
            foreach (var node in embeddedvariables)
            {
                if (node.ToString() == "<![CDATA[@FBOSpouseId]]>") { node.Value = FBOSpouseId; }
                if (node.ToString() == "<![CDATA[@SponFname]]>") { node.Value = SponFname; }
                if (node.ToString() == "<![CDATA[@DistFname]]>") { node.Value = DistFname; }
                if (node.ToString() == "<![CDATA[@Address1]]>") { node.Value = Address1; }
                if (node.ToString() == "<![CDATA[@Statename]]>") { node.Value = Statename; }
                if (node.ToString() == "<![CDATA[@Cityname]]>") { node.Value = Cityname; }
                if (node.ToString() == "<![CDATA[@CountryName]]>") { node.Value = CountryName; }
                if (node.ToString() == "<![CDATA[@Mobile1]]>") { node.Value = Mobile1; }
                if (node.ToString() == "<![CDATA[@Mobile2]]>") { node.Value = Mobile2; }
                if (node.ToString() == "<![CDATA[@PinCode]]>") { node.Value = PinCode; }
                if (node.ToString() == "<![CDATA[@Email]]>") { node.Value = Email; }
                if (node.ToString() == "<![CDATA[@SponEmail]]>") { node.Value = SponEmail; }
                if (node.ToString() == "<![CDATA[@SponMobile]]>") { node.Value = SponMobile; }
            }

            // The last matching template's description is used, read after substitution so it
            // carries the new values.
            foreach (var item in items)
            {
                description = (string)item.Element("description");
            }

            EmailData sMail = new EmailData();
            sMail.To = Email;
            sMail.Subject = "NEW FBO WELCOME EMAIL - JOINING THROUGH APP";
            sMail.MailBody = description;
            SMTPSettings obj = SetSMTPAloeSettings();
            // SendMail_SOLSANIX is the sender variant without the PDF attachment.
            SendMail_SOLSANIX(obj, sMail);
            return Ok<string>(description);
        }


        /// <summary>
        /// Returns one state/city/postal entry for each row the DAL returns; no rows give an empty
        /// result object.
        /// </summary>
        [HttpPost]
        [Route("Getstatecitypostal")]
        public Getstatecitypostal Getstatecitypostal(GetstatecitypostalIn obj)
        {
            Getstatecitypostal stateCityPostal = new Getstatecitypostal();
            DataTable dt = SSDal.SSDal.Instance.CommonService.Getstatecitypostal(GetEnvironment, obj);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    GetstatecitypostalOp postalLocation = new GetstatecitypostalOp();
                    postalLocation.StateName = dr["StateName"].ToString();
                    postalLocation.CityName = dr["CityName"].ToString();
                    postalLocation.PostalName = dr["PostalName"].ToString();
                    stateCityPostal.GetstatecitypostalOp.Add(postalLocation);
                }
            }
            return stateCityPostal;
        }


        /// <summary>
        /// Reads three result tables: table 0 lists address proofs, table 1 lists age proofs, and
        /// table 2 holds the per-item KYC status. Tables 1 and 2 are read whenever the set has any
        /// table.
        /// </summary>
        [HttpPost]
        [Route("MOBGetAddressAgeProof")]
        public MOBGetAddressAgeProofop MOBGetAddressAgeProof(MOBGetAddressAgeProof obj)
        {
            MOBGetAddressAgeProofop addressAgeProof = new MOBGetAddressAgeProofop();
            DataSet ds = SSDal.SSDal.Instance.CommonService.MOBGetAddressAgeProof(GetEnvironment, obj);
            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        MOBGetAddressProofop addressProof = new MOBGetAddressProofop();
                        // DBNull.ToString() gives "", which Convert.ToInt32 rejects with a
                        // FormatException that this method does not catch.
                        addressProof.AddressProofId = Convert.ToInt32(dr["AddressProofId"].ToString());
                        addressProof.Name = dr["Name"].ToString();
                        addressProof.Type = dr["Type"].ToString();
                        addressAgeProof.MOBGetAddressProofop.Add(addressProof);
                    }
                }
                if (ds.Tables[1].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[1].Rows)
                    {
                        MOBGetAgeProofop ageProof = new MOBGetAgeProofop();
                        // The age-proof id comes from the column named AddressProofId in table 1.
                        ageProof.AgeProofId = Convert.ToInt32(dr["AddressProofId"].ToString());
                        ageProof.Name = dr["Name"].ToString();
                        ageProof.Type = dr["Type"].ToString();
                        addressAgeProof.MOBGetAgeProofop.Add(ageProof);
                    }
                }
                // Each KYC status row becomes one KYCItemsStatus entry, with TypeId and
                // KYCItemStatusId parsed as integers.
                if (ds.Tables[2].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[2].Rows)
                    {
                        KYCItemsStatus kycItemStatus = new KYCItemsStatus();
                        kycItemStatus.Result = dr["Result"].ToString();
                        kycItemStatus.Msg = dr["Msg"].ToString();
                        kycItemStatus.TypeId = Convert.ToInt32(dr["TypeId"].ToString());
                        kycItemStatus.KYCItemStatus = dr["KYCItemStatus"].ToString();
                        kycItemStatus.KYCItemStatusId = Convert.ToInt32(dr["KYCItemStatusId"].ToString());
                        kycItemStatus.KYCStatus = dr["KYCStatus"].ToString();
                        kycItemStatus.Remarks = dr["Remarks"].ToString();
                        kycItemStatus.TypeName = dr["TypeName"].ToString();
                        addressAgeProof.KYCItemsStatusop.Add(kycItemStatus);
                    }
                }
            }
            return addressAgeProof;
        }


        /// <summary>
        /// Starts a Paytm staging transaction for encInfo.OrderID and returns Paytm's JSON reply.
        /// The request is {body, head}, where head.signature is a checksum over the serialized body
        /// alone.
        /// </summary>
        [System.Web.Http.AcceptVerbs("POST")]
        [System.Web.Http.ActionName("PaytmtokenTesting")]
        public JObject PaytmTesting(PaytmTestingInput encInfo)
        {

            //Obj - For Intitatiated Transactions
            Dictionary<string, object> body1 = new Dictionary<string, object>();
            //Head - for Checksum
            Dictionary<string, string> head = new Dictionary<string, string>();
            //For getting the main Object
            Dictionary<string, object> main1 = new Dictionary<string, object>();


            //Nested Object
            Dictionary<string, string> transAmountTest = new Dictionary<string, string>();
            // Amount and currency are fixed at 1.00 INR, and the customer id is fixed, whatever
            // the input.
            transAmountTest.Add("value", "1.00");
            transAmountTest.Add("currency", "INR");


            // For User Info
            Dictionary<string, string> userInfoTest = new Dictionary<string, string>();
            userInfoTest.Add("custId", "cust_001");


            body1.Add("requestType", "Payment");
            body1.Add("mid", "YOUR_STAGING_MID");
            body1.Add("websiteName", "APPSTAGING");
            // OrderID is placed in the body, the callback URL and the query string, so all three
            // always name the same order.
            body1.Add("orderId", encInfo.OrderID);
            body1.Add("txnAmount", transAmountTest);
            body1.Add("userInfo", userInfoTest);
            body1.Add("callbackUrl", "https://securegw-stage.paytm.in/theia/paytmCallback?ORDER_ID" + encInfo.OrderID);

            // The signature covers JSON of body1 as it stands now. Any field added to body1 after
            // this line would not be covered.
            string paytmChecksum = Paytm.Checksum.generateSignature(JsonConvert.SerializeObject(body1), "YOUR_STAGING_MERCHANT_KEY");
            head.Add("signature", paytmChecksum);

            // body1 is serialized again inside main1, and it must produce the same JSON that was
            // signed.
            main1.Add("body", body1);
            main1.Add("head", head);

            string json1 = JsonConvert.SerializeObject(main1);

            // The host comes from the PaytmStagingHost app setting; the path and query are built
            // here.
            string url1 = System.Configuration.ConfigurationManager.AppSettings["PaytmStagingHost"] + "/theia/api/v1/initiateTransaction?mid=YOUR_STAGING_MID&orderId=" + encInfo.OrderID;
            var webRequest1 = (HttpWebRequest)WebRequest.Create(url1);

            webRequest1.Method = "POST";
            webRequest1.ContentType = "application/json";
            webRequest1.ContentLength = json1.Length;
            using (var streamWriter = new StreamWriter(webRequest1.GetRequestStream()))
            {
                streamWriter.Write(json1);
            }

            string response1 = string.Empty;
            // GetResponse throws a WebException on a non-success status, and this method does not
            // catch it.
            using (var streamReader = new StreamReader(webRequest1.GetResponse().GetResponseStream()))
            {
                response1 = streamReader.ReadToEnd();
            }
            // The reply must be a JSON object, or JObject.Parse throws.
            return JObject.Parse(response1);

        }

        /// <summary>
        /// The live counterpart of PaytmTesting. It builds the same signed {body, head} request
        /// with the live mid, website name, key and callback host, and posts it to the
        /// PaytmLiveHost setting.
        /// </summary>
        [System.Web.Http.AcceptVerbs("POST")]
        [System.Web.Http.ActionName("PaytmTokenLive")]
        public JObject PaytmLive(PaytmTestingInput encInfo)
        {

            //Obj - For Intitatiated Transactions
            Dictionary<string, object> body1 = new Dictionary<string, object>();

            //Head - for Checksum
            Dictionary<string, string> head = new Dictionary<string, string>();

            //For getting the main Object
            Dictionary<string, object> main1 = new Dictionary<string, object>();


            //Nested Object
            Dictionary<string, string> transAmount = new Dictionary<string, string>();
            transAmount.Add("value", "1.00");
            transAmount.Add("currency", "INR");


            // For User Info
            Dictionary<string, string> userInfo = new Dictionary<string, string>();
            userInfo.Add("custId", "cust_001");


            body1.Add("requestType", "Payment");
            body1.Add("mid", "YOUR_LIVE_MID");
            body1.Add("websiteName", "DEFAULT");
            body1.Add("orderId", encInfo.OrderID);
            body1.Add("txnAmount", transAmount);
            body1.Add("userInfo", userInfo);
            body1.Add("callbackUrl", "https://securegw.paytm.in/theia/paytmCallback?ORDER_ID" + encInfo.OrderID);

            // As in staging, the checksum covers only the serialized body and is carried in
            // head.signature.
            string paytmChecksum = Paytm.Checksum.generateSignature(JsonConvert.SerializeObject(body1), "YOUR_LIVE_MERCHANT_KEY");
            head.Add("signature", paytmChecksum);

            main1.Add("body", body1);
            main1.Add("head", head);

            string json1 = JsonConvert.SerializeObject(main1);

            // The live host is read from the PaytmLiveHost app setting.
            string url1 = System.Configuration.ConfigurationManager.AppSettings["PaytmLiveHost"] + "/theia/api/v1/initiateTransaction?mid=YOUR_LIVE_MID&orderId=" + encInfo.OrderID;
            var webRequest1 = (HttpWebRequest)WebRequest.Create(url1);

            webRequest1.Method = "POST";
            webRequest1.ContentType = "application/json";
            webRequest1.ContentLength = json1.Length;
            using (var streamWriter = new StreamWriter(webRequest1.GetRequestStream()))
            {
                streamWriter.Write(json1);
            }

            string response1 = string.Empty;
            using (var streamReader = new StreamReader(webRequest1.GetResponse().GetResponseStream()))
            {
                response1 = streamReader.ReadToEnd();
            }

            // A non-object reply makes JObject.Parse throw; HTTP errors surface from GetResponse.
            return JObject.Parse(response1);

        }

        /// <summary>
        /// Returns policy text. Each row overwrites Terms, so the last row's PolicyDescription is
        /// what the client gets.
        /// </summary>
        [HttpPost]
        [Route("MObAleoStrPolicie")]
        public MObAleoStrPolicie MObAleoStrPolicie()
        {
            MObAleoStrPolicie obj1 = new MObAleoStrPolicie();
            DataTable dt = SSDal.SSDal.Instance.CommonService.MObAleoStrPolicie(GetEnvironment);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {                  

                    obj1.Terms = dr["PolicyDescription"].ToString();

                }
            }
            return obj1;
        }

        /// <summary>
        /// Copies the security question and answer fields. With several rows, the last row's values
        /// are returned; with none, all fields stay at defaults.
        /// </summary>
        [HttpPost]
        [Route("MobSecuAnswer")]
        public MobSecuAnswerop MobSecuAnswer(MobSecuAnswer obj)
        {
            MobSecuAnswerop obj1 = new MobSecuAnswerop();
            DataTable dt = SSDal.SSDal.Instance.CommonService.MobSecuAnswer(GetEnvironment,obj);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    obj1.result = dr["result"].ToString();
                    obj1.QuestionId = dr["QuestionId"].ToString();
                    obj1.Question = dr["Question"].ToString();
                    obj1.Answer = dr["Answer"].ToString();
                }
            }
            return obj1;
        }

        /// <summary>
        /// Returns the DAL table as the response for a non-empty UserId, and 404 otherwise. Any
        /// exception, including a null encInfo, becomes a 500 whose reason phrase is the exception
        /// message.
        /// </summary>
        [HttpPost]
        [Route("MobUpdateAppNot")]
        public IHttpActionResult MobUpdateAppNot(CustLogin_Input encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.UserId))
                {
                    DataTable dt = (SSDal.SSDal.Instance.CommonService.MobUpdateAppNot(GetEnvironment, encInfo));
                    return Ok(dt);
                }
                else
                {
                    return NotFound();
                }
            }
            catch (Exception ex)
            {
                HttpResponseMessage resp = new HttpResponseMessage
                {
                    StatusCode = System.Net.HttpStatusCode.InternalServerError,
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }
        }

        /// <summary>
        /// Decodes a base64 profile picture, writes it to the ProfilePicFolder app-setting path
        /// under a generated name, then records that name through the DAL. Status is "OK" from the
        /// DAL or "FAILED" with a message.
        /// </summary>
        [HttpPost]
        [Route("MobUpdateProfilePic")]
        public PaymentPGWResponseOP MobUpdateProfilePic(MobProfilePic obj)
        {
            PaymentPGWResponseOP profilePicResponse = new PaymentPGWResponseOP();
            try
            {
                if (!string.IsNullOrEmpty(obj.FBONo))
                {
                    // A null ImageData passes this check; FromBase64String then throws, and the
                    // outer catch reports FAILED with the exception text.
                    if (obj.ImageData != "")
                    {
                        string guid = System.Guid.NewGuid().ToString();
                        var base64Data = Convert.FromBase64String(obj.ImageData);

                        string filename = "ProfPic_" + guid;
                        // "ProfPic_" is 8 characters, so the name keeps 10 GUID characters before
                        // ".jpg".
                        obj.ImageData = filename.Substring(0, 18) + ".jpg";

                        try
                        {
                            MemoryStream ms = new MemoryStream(base64Data);
                            // The mapped folder path is joined to the file name with no separator
                            // added, so the configured folder must end with one.
                            FileStream file = new FileStream(System.Web.Hosting.HostingEnvironment.MapPath(System.Configuration.ConfigurationManager.AppSettings["ProfilePicFolder"]) + obj.ImageData, FileMode.Create);
                            ms.WriteTo(file);
                            ms.Close();
                            file.Close();
                            file.Dispose();
                            profilePicResponse.Status = "OK";
                        }
                        catch (Exception ex)
                        {
                            profilePicResponse.Status = "FAILED";
                            profilePicResponse.Msg = ex.Message;
                        }

                        // The DAL is called only after the file was written; a write failure
                        // returns FAILED with the I/O message.
                        if (profilePicResponse.Status == "OK")
                        {
                            DataTable dt = SSDal.SSDal.Instance.CommonService.MobUpdateProfilePic(GetEnvironment, obj);
                            if (dt.Rows.Count > 0)
                            {
                                profilePicResponse.Status = Convert.ToString(dt.Rows[0]["Result"]);
                                profilePicResponse.Msg = Convert.ToString(dt.Rows[0]["Message"]);
                                // imagePath joins the profilepiclocation field with the saved file
                                // name, and the DAL's Result and Message replace the interim "OK".
                                profilePicResponse.imagePath = profilepiclocation + obj.ImageData;
                            }
                            else
                            {
                                // With no DAL row the response reports failure, although the image
                                // file has already been written.
                                profilePicResponse.Status = "FAILED";
                                profilePicResponse.Msg = "Something Went Wrong";
                                profilePicResponse.imagePath = "";
                            }
                        }
                    }
                    else
                    {
                        profilePicResponse.Status = "FAILED";
                        profilePicResponse.Msg = "Invalid Input";
                    }
                }
                else
                {
                    profilePicResponse.Status = "FAILED";
                    profilePicResponse.Msg = "Invalid Input";
                }

            }
            catch (Exception ex)
            {
                // Any other exception, such as a null obj or bad base64, is reported as FAILED
                // with its message.
                profilePicResponse.Status = "FAILED";
                profilePicResponse.Msg = ex.Message;
            }
            return profilePicResponse;
        }


        /// <summary>
        /// Passes the logout request to the DAL and returns its table as the response without
        /// checking it.
        /// </summary>
        [HttpPost]
        [Route("MobCustLogout")]
        public IHttpActionResult MobCustLogout(MobCustLogoutIn obj)
        {
            DataTable dt = SSDal.SSDal.Instance.CommonService.MobCustLogout(GetEnvironment, obj);
            return Ok(dt);
        }
    }
}
