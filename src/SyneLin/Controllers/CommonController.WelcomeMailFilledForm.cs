/*
 * Sends a new member's welcome email with a filled PDF form attached, and exposes three POST
 * endpoints that pass requests to the data layer. The welcome method works in two halves that
 * share only its parameters. First, it fills placeholders in an XML email template to build the
 * body. Then it stamps the same values into the form fields of the PDF read from pdfTemplate. The
 * email body and the flattened PDF bytes go to SendMail_SOLSANIXAppRegi, using the SMTP settings
 * from SetSMTPAloeSettings. The three endpoints share one pattern: call a CommonService method
 * with GetEnvironment and return the DataTable, or return 500 with the exception message as the
 * reason phrase.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using SSDal;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.Hosting;
using System.Web.Http;
using SyneLin.Models;
using System.Xml;
using System.Xml.Linq;
using System.Security.Cryptography;
using System.Net.Http.Formatting;
using System.Collections;
using System.Web.Http.Results;
using System.Data.SqlClient;

namespace SyneLin.Controllers
{
    public partial class CommonController : ApiController
    {
        #region  New FBO Welcome Email - Joining through App

        
        /// <summary>
        /// Returns the rendered email body, not the PDF. Nothing here catches exceptions, so a bad
        /// date string, a missing template file or a mail failure escapes to Web API. Several
        /// parameters are never read, for example SponMname, DistMname, SAAdharCardNo, DistFname's
        /// sibling DistFirstname is used only in the PDF, and Address1 only in the email.
        /// </summary>
        public IHttpActionResult NewFBOWelcomeEmailJoiningThroughAppwithPDF18(string FBOSpouseId, string SponFname, string DistFname, string DistLname, string Address1, string Statename, string Cityname, string CountryName, string Mobile1, string Mobile2, string PinCode, string Email, string SponEmail, string SponMobile, string smothermedian, string SMaritalStatus, string sDateOfBirth, string SAAdharCardNo, string sPANNo, string SponLname, string FBONo, string Salutations, string SponSalutation, string PostalOfficeName, string SponMname, string DistMname, string FboAddress1, string FboAddress2, string FboAddress3, string FboAddress4, string SponAddress, string sponfirstname, string DistFirstname, string MailerDispatch, string Latitude, string Longitude, string IpAddress, string FBoCreatedDate)
        {

            string bodyContent = "";
            // The template file is loaded again on every call, so placeholder edits made below
            // never touch the file itself or any later request.
            System.Xml.Linq.XDocument xmlIN =
                System.Xml.Linq.XDocument.Load(HostingEnvironment.MapPath("~/XmlSource/PelleNixEmailTemplates.config"));

            // This query is deferred and only runs in the loop further down, after the CDATA
            // replacements are done. Either way it reads the same in-memory document, so the body
            // sees the substituted values.
            IEnumerable<XElement> xmlInfoOut = from template in xmlIN.Descendants("EmailTemplates").Descendants("NewFBOWelcomeEmailJoiningThroughApp") select template;
            // Collects CDATA nodes from the whole document, not only from the selected template.
            // Placeholders in other templates in the file get replaced too, in this in-memory
            // copy.
            var nodes = xmlIN.DescendantNodes().OfType<XCData>();
            foreach (var node in nodes)
            {

                // A match compares the node's full serialized form, so the CDATA must hold exactly
                // "@Name" with no surrounding whitespace. Fourteen placeholders are handled; any
                // other "@..." text stays in the body as written.
                if (node.ToString() == "<![CDATA[@FBOSpouseId]]>")
                    node.Value = FBOSpouseId;
                if (node.ToString() == "<![CDATA[@SponFname]]>")
                    node.Value = SponFname;

                if (node.ToString() == "<![CDATA[@DistFname]]>")
                    node.Value = DistFname;

                if (node.ToString() == "<![CDATA[@Address1]]>")
                    node.Value = Address1;

                if (node.ToString() == "<![CDATA[@Statename]]>")
                    node.Value = Statename;

                if (node.ToString() == "<![CDATA[@Cityname]]>")
                    node.Value = Cityname;

                if (node.ToString() == "<![CDATA[@CountryName]]>")
                    node.Value = CountryName;

                if (node.ToString() == "<![CDATA[@Mobile1]]>")
                    node.Value = Mobile1;

                if (node.ToString() == "<![CDATA[@Mobile2]]>")
                    node.Value = Mobile2;

                if (node.ToString() == "<![CDATA[@PinCode]]>")
                    node.Value = PinCode;

                if (node.ToString() == "<![CDATA[@Email]]>")
                    node.Value = Email;

                if (node.ToString() == "<![CDATA[@SponEmail]]>")
                    node.Value = SponEmail;

                if (node.ToString() == "<![CDATA[@SponMobile]]>")
                    node.Value = SponMobile;

                if (node.ToString() == "<![CDATA[@FBONo]]>")
                    node.Value = FBONo;

            }
            // The cast on the next line joins all text inside "description", including the
            // substituted CDATA. If several template elements match, the last one wins; if none
            // matches, bodyContent stays "".
            foreach (var records in xmlInfoOut)
            {
                bodyContent = (string)records.Element("description");
            }

            byte[] pdfData;
            //Create a Memory Stream
            using (MemoryStream stream = new MemoryStream())
                {
                    //Convert PdfForm to PdfTemplate
                PdfReader reader = new PdfReader(pdfTemplate);
                // The stamper writes the modified PDF into stream. The stream's bytes are only
                // complete after stamper.Close further down.
                PdfStamper stamper = new PdfStamper(reader, stream);
                    //Access the Form fields in the document
                    AcroFields form = stamper.AcroFields;

                // For Date
                string sDate = FBoCreatedDate.ToString();
                // Parsed with the current culture. A null FBoCreatedDate throws at ToString before
                // parsing, and an unparseable string throws FormatException.
                DateTime joiningDate = Convert.ToDateTime(sDate);

                // The parts are not zero-padded: 5 March 2021 gives Day "5", Month "3" and Year
                // "2021" for the DD, MM and YYYY fields.
                string mmDay = joiningDate.Day.ToString();
                string mmMonth = joiningDate.Month.ToString();
                string mmYear = joiningDate.Year.ToString();


                // Parsed the same way as the joining date. Its three parts fill DOB_DD, DOB_MM and
                // DOB_YYYY.
                DateTime dateOfBirth = Convert.ToDateTime(sDateOfBirth.ToString());

                string mmDob_Day = dateOfBirth.Day.ToString();
                string mmDob_Month = dateOfBirth.Month.ToString();
                string mmDob_Year = dateOfBirth.Year.ToString();


                // Each field's text size is set before its value, so the generated appearance uses
                // that size. Most fields use 10pt; the audit fields (GeoLocation, IPAddress,
                // Submission_DtTime) use 6pt.
                stamper.AcroFields.SetFieldProperty("Applicant_Title", "textsize", 10f, null);
                form.SetField("Applicant_Title", Salutations);

                stamper.AcroFields.SetFieldProperty("Dt_Join_YYYY", "textsize", 10f, null);
                form.SetField("Dt_Join_YYYY", mmYear);

                stamper.AcroFields.SetFieldProperty("Dt_Join_DD", "textsize", 10f, null);
                form.SetField("Dt_Join_DD", mmDay);
                //sponsor Address

                stamper.AcroFields.SetFieldProperty("SponsorAddress", "textsize", 10f, null);
                form.SetField("SponsorAddress", SponAddress);

                stamper.AcroFields.SetFieldProperty("AddressLN2", "textsize", 10f, null);
                // The two lines are joined with no separator, so "Flat 2" and "Main Rd" become
                // "Flat 2Main Rd".
                form.SetField("AddressLN2", FboAddress3 + FboAddress4);

                // Header 
                BaseFont font = BaseFont.CreateFont("ZapfDingbats", "ZapfDingbats", false);

                // The checkbox-like text fields are switched to ZapfDingbats at 7pt and
                // regenerated so the new font takes effect. The value "4" in that font draws a
                // check mark.
                form.SetFieldProperty("chkEmail", "textsize", 7f, null);
                form.SetFieldProperty("chkEmail", "textfont", font, null);
                form.RegenerateField("chkEmail");
                form.SetField("chkEmail", "4");

                form.SetFieldProperty("chkPAN", "textsize", 7f, null);
                form.SetFieldProperty("chkPAN", "textfont", font, null);
                form.RegenerateField("chkPAN");
                form.SetField("chkPAN", "4");

                // Only an exact empty string leaves the alternate-contact box blank. A null
                // Mobile2 is not equal to "", so the box gets ticked.
                if (Mobile2 != "")
                {
                    form.SetFieldProperty("chkAltCnt", "textsize", 7f, null);
                    form.SetFieldProperty("chkAltCnt", "textfont", font, null);
                    form.RegenerateField("chkAltCnt");
                    form.SetField("chkAltCnt", "4");

                }
                else {
                    // A single space rather than "" clears any default the template field might
                    // show.
                    form.SetField("chkAltCnt", " ");
                }
                form.SetFieldProperty("chkMobile", "textsize", 7f, null);
                form.SetFieldProperty("chkMobile", "textfont", font, null);
                form.RegenerateField("chkMobile");
                form.SetField("chkMobile", "4");

                form.SetFieldProperty("chkConfirm", "textsize", 7f, null);
                form.SetFieldProperty("chkConfirm", "textfont", font, null);
                form.RegenerateField("chkConfirm");
                form.SetField("chkConfirm", "4");

                stamper.AcroFields.SetFieldProperty("SponsorFBOID", "textsize", 10f, null);
                form.SetField("SponsorFBOID", FBOSpouseId);

                stamper.AcroFields.SetFieldProperty("SponserEmail", "textsize", 10f, null);
                form.SetField("SponserEmail", SponEmail);

                stamper.AcroFields.SetFieldProperty("Email", "textsize", 10f, null);
                form.SetField("Email", Email);

                stamper.AcroFields.SetFieldProperty("Applicant_LastName", "textsize", 10f, null);
                form.SetField("Applicant_LastName", DistLname);

                stamper.AcroFields.SetFieldProperty("SponsorMobile", "textsize", 10f, null);
                form.SetField("SponsorMobile", SponMobile);

                stamper.AcroFields.SetFieldProperty("GeoLocation", "textsize", 6f, null);
                // With Latitude "12.9" and Longitude "77.5", the field reads
                // "(Lat,Lag):(12.9,77.5)". Empty inputs give "(Lat,Lag):(,)".
                form.SetField("GeoLocation", "(Lat,Lag):(" + Latitude + "," + Longitude + ")");

                stamper.AcroFields.SetFieldProperty("PostalCode", "textsize", 10f, null);
                form.SetField("PostalCode", PinCode);

                stamper.AcroFields.SetFieldProperty("SponsorTitle", "textsize", 10f, null);
                form.SetField("SponsorTitle", SponSalutation);

                stamper.AcroFields.SetFieldProperty("Dt_Join_MM", "textsize", 10f, null);
                form.SetField("Dt_Join_MM", mmMonth);

                stamper.AcroFields.SetFieldProperty("DOB_MM", "textsize", 10f, null);
                form.SetField("DOB_MM", mmDob_Month);

                stamper.AcroFields.SetFieldProperty("Maritial Status", "textsize", 10f, null);
                form.SetField("Maritial Status", SMaritalStatus);

                stamper.AcroFields.SetFieldProperty("DOB_YYYY", "textsize", 10f, null);
                form.SetField("DOB_YYYY", mmDob_Year);

                stamper.AcroFields.SetFieldProperty("IPAddress", "textsize", 6f, null);
                form.SetField("IPAddress", "IP:" + IpAddress);

                stamper.AcroFields.SetFieldProperty("State", "textsize", 10f, null);
                form.SetField("State", Statename);

                stamper.AcroFields.SetFieldProperty("SponsorFirstName", "textsize", 10f, null);
                form.SetField("SponsorFirstName", sponfirstname);

                stamper.AcroFields.SetFieldProperty("SponsorLastName", "textsize", 10f, null);
                form.SetField("SponsorLastName", SponLname);

                stamper.AcroFields.SetFieldProperty("Nationality", "textsize", 10f, null);
                form.SetField("Nationality", CountryName);

                stamper.AcroFields.SetFieldProperty("PostalOffice", "textsize", 10f, null);
                form.SetField("PostalOffice", PostalOfficeName);

                stamper.AcroFields.SetFieldProperty("Submission_DtTime", "textsize", 6f, null);
                // Uses the default DateTime format of the current culture, so the text depends on
                // server settings and includes a time part.
                form.SetField("Submission_DtTime", "DTS:" + joiningDate.ToString());

                stamper.AcroFields.SetFieldProperty("Mothers Maiden Name", "textsize", 10f, null);
                form.SetField("Mothers Maiden Name", smothermedian);

                stamper.AcroFields.SetFieldProperty("Mailer Dispatch Mode", "textsize", 10f, null);
                form.SetField("Mailer Dispatch Mode", MailerDispatch);

                stamper.AcroFields.SetFieldProperty("AddressLN1", "textsize", 10f, null);
                form.SetField("AddressLN1", FboAddress2);

                stamper.AcroFields.SetFieldProperty("Address", "textsize", 10f, null);
                form.SetField("Address", FboAddress1);

                stamper.AcroFields.SetFieldProperty("PAN", "textsize", 10f, null);
                form.SetField("PAN", sPANNo);

                stamper.AcroFields.SetFieldProperty("Applicant_F_M_Name", "textsize", 10f, null);
                form.SetField("Applicant_F_M_Name", DistFirstname);

                stamper.AcroFields.SetFieldProperty("Mobile", "textsize", 10f, null);
                form.SetField("Mobile", Mobile1);

                stamper.AcroFields.SetFieldProperty("FBOID", "textsize", 10f, null);
                form.SetField("FBOID", FBONo);

                stamper.AcroFields.SetFieldProperty("Alt Contact", "textsize", 10f, null);
                form.SetField("Alt Contact", Mobile2);

                stamper.AcroFields.SetFieldProperty("City", "textsize", 10f, null);
                form.SetField("City", Cityname);

                stamper.AcroFields.SetFieldProperty("DOB_DD", "textsize", 10f, null);
                form.SetField("DOB_DD", mmDob_Day);

                // Flattening turns every field into static page content, so recipients cannot edit
                // the attached form.
                stamper.FormFlattening = true;
                    stamper.AcroFields.GenerateAppearances = true;
                    // Close must come before ToArray, because closing the stamper finishes writing
                    // the PDF into the stream.
                    stamper.Close();

                    pdfData = stream.ToArray();
                    stream.Close();

                }
            // The message goes only to the applicant's Email; SponEmail is used just as form and
            // body data.
            EmailData email = new EmailData();
            email.To = Email;
            email.Subject = "NEW FBO WELCOME EMAIL - JOINING THROUGH APP";
            email.MailBody = bodyContent;
            
            SMTPSettings setting1 = SetSMTPAloeSettings();
            // The flattened PDF bytes are passed along with the body.
            SendMail_SOLSANIXAppRegi(setting1, email, pdfData);

            return Ok(bodyContent);

        }

        #endregion

        /// <summary>
        /// The encrypted payload in encInfo.Info is passed unchanged to the data layer along with
        /// GetEnvironment; decoding is left to CommonService.
        /// </summary>
        [HttpPost, Route("InsofferMissinginsert")]
        public IHttpActionResult InsofferMissinginsert(SSDal.EncParam encInfo)
        {
            try
            {
                // An empty or null Info returns 404 without calling the data layer. A null encInfo
                // throws here and ends in the catch as a 500.
                if (!string.IsNullOrEmpty(encInfo.Info))
                {

                    DataTable dt;
                    dt = SSDal.SSDal.Instance.CommonService.InsofferMissinginsert(GetEnvironment, encInfo);
                    // The DataTable is serialized by the configured formatter. An empty table is
                    // still returned as 200.
                    return Ok(dt);
                }

                return NotFound();
            }
            catch (Exception e)
            {
                // Any failure, including data-layer errors, becomes a bare 500 response with the
                // exception message as its reason phrase and no body.
                HttpResponseMessage result2 = new HttpResponseMessage()
                {
                    StatusCode = HttpStatusCode.InternalServerError,
                    ReasonPhrase = e.Message
                };
                return ResponseMessage(result2);
            }

        }
        /// <summary>
        /// Follows the same flow as InsofferMissinginsert: an empty Info gives 404, success returns
        /// the DataTable with 200, and any exception gives 500 with the message.
        /// </summary>
        [HttpPost, Route("NoticeBoardMessagesSelect")]
        public IHttpActionResult NoticeBoardMessagesSelect(SSDal.EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {

                    DataTable dt;
                    dt = SSDal.SSDal.Instance.CommonService.NoticeBoardMessagesSelect(GetEnvironment, encInfo);
                    return Ok(dt);
                }

                return NotFound();
            }
            catch (Exception e)
            {
                HttpResponseMessage result2 = new HttpResponseMessage()
                {
                    StatusCode = HttpStatusCode.InternalServerError,
                    ReasonPhrase = e.Message
                };
                return ResponseMessage(result2);
            }

        }


        #region PaymentStatus


        /// <summary>
        /// Takes no request body and has no input check, so every call reaches the data layer. Only
        /// an exception changes the 200 result.
        /// </summary>
        [HttpPost, Route("PAYMENTSELECT")]
        public IHttpActionResult PAYMENTSELECT()
        {
            try
            {
                DataTable dt;
                // Only GetEnvironment is passed, so the rows returned cannot vary by caller input.
                dt = SSDal.SSDal.Instance.CommonService.PAYMENTSELECT(GetEnvironment);
                return Ok(dt);
            }
            catch (Exception e)
            {
                // Builds the same 500 response with the exception message as the other endpoints
                // do.
                HttpResponseMessage result2 = new HttpResponseMessage()
                {
                    StatusCode = HttpStatusCode.InternalServerError,
                    ReasonPhrase = e.Message
                };
                return ResponseMessage(result2);
            }

        }

        #endregion
    }
}
