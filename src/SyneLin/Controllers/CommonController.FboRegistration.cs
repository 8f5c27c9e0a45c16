/*
 * Exposes Web API endpoints for registering an FBO and for fetching a stored registration back.
 * Base64 image proofs are decoded and written to the RegDocs folder by UploadFiles under a
 * generated name. The request object, now carrying that name instead of the image data, is passed
 * to the SSDal common service. Every data-layer result is read from the first row of the first
 * table, and only a "result" column equal to "Success" unlocks further work. The
 * stored-registration lookup feeds two paths: one passes the row to CongratulateSponsorApp and a
 * PDF welcome method, and the other stamps it onto the pdfTemplate form and streams the flattened
 * PDF back inline.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using Newtonsoft.Json;
using SSDal;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;

using System.Web.Http;



namespace SyneLin.Controllers
{
    public partial class CommonController : ApiController
    {

        /// <summary>
        /// Registers an FBO from a mobile request. It first uploads the optional age proof, then
        /// checks PAN, mobile and email lengths, then calls MobInsUpdFBO. The response carries the
        /// database's result text, and on "Success" also the new FBONo and PurchaseLimitFromMaster.
        /// Any exception, including a null PANNo, Mobile1 or Email, ends up in the catch and is
        /// reported as "Error occured" with the exception message appended.
        /// </summary>
        [HttpPost]
        [Route("MobInsUpdFBORegi")]
        public MobInsUpdFBOOutput MobInsUpdFBOReg(MobInsUpdFBOIn obj)
        {
            MobInsUpdFBOOutput output = new MobInsUpdFBOOutput();
            try
            {
                string guid, strres, fullName, salutation, motherMaidenName, fboaddress, DOB, aadhaar, pan;
                string Latitude, Longitude, IpAddress;

                // The age proof arrives as base64 text. An invalid string makes
                // Convert.FromBase64String throw, and the outer catch turns that into an error
                // result before anything reaches the database.
                if (!string.IsNullOrEmpty(obj.AgeProof))
                {

                    guid = Guid.NewGuid().ToString();
                    byte[] bytes = Convert.FromBase64String(obj.AgeProof);

                    // "panpr_" is 6 characters, so Substring(0, 18) keeps the first 12 characters
                    // of the hyphenated GUID. For a GUID "3f2a9c1b-7d4e-…" the name becomes
                    // "panpr_3f2a9c1b-7d4.jpg".
                    string GUnID = "panpr_" + guid;
                    // AgeProof is overwritten in place, so the object handed to the data layer
                    // below holds the stored file name rather than the image bytes.
                    obj.AgeProof = GUnID.Substring(0, 18) + ".jpg";

                    // UploadFiles returns the literal "OK" on success and otherwise the exception
                    // message. In the failure case that message becomes the result and
                    // registration stops before any database call.
                    strres = UploadFiles(bytes, obj.AgeProof);
                    if (strres != "OK")
                    {
                        output.result = strres;
                        return output;
                    }
                }
                else
                {
                    // With no proof supplied, AgeProof is normalised to an empty string so the
                    // data layer never receives null for it.
                    obj.AgeProof = "";
                    strres = null;
                }
                fullName = obj.Salutation + " " + obj.FirstName + " " + obj.LastName;
                salutation = obj.Salutation;
                motherMaidenName = obj.mothermedian;
                string strmrd = "";
                if (obj.MaritalStatus == 0)
                {
                    strmrd = "Single";
                }
                else if (obj.MaritalStatus == 1)
                {
                    strmrd = "Married";
                }
                else
                {
                    strmrd = "Single";
                }

                fboaddress = obj.Address1 + "," + obj.Address2 + "," + obj.Address3 + "," + obj.Address4;
                DOB = obj.DateOfBirth;
                aadhaar = obj.AAdharCardNo;
                pan = obj.PANNo;
                Latitude = obj.Latitude;
                Longitude = obj.Longitude;
                IpAddress = obj.IpAddress;
                // The precondition for calling the database is that PAN and Mobile1 are exactly 10
                // characters and Email is at least 3. For example, a 9-digit mobile skips the
                // insert and returns the "PAN/Mobile/Email is Empty" message even though the field
                // is not empty.
                if (obj.PANNo.Length == 10 && obj.Mobile1.Length == 10 && obj.Email.Length > 2)
                {
                    // GetEnvironment is passed through so the data layer can choose its target.
                    // The whole request object, including the rewritten AgeProof, goes in
                    // unchanged.
                    DataSet ds = SSDal.SSDal.Instance.CommonService.MobInsUpdFBO(GetEnvironment, obj);

                    // If the data layer returns no tables or no rows, neither branch runs.
                    // output.result is then left as the freshly constructed object has it.
                    if (ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {

                            // The database's own result text is returned verbatim, so any message
                            // other than "Success" reaches the client as written.
                            output.result = ds.Tables[0].Rows[0]["result"].ToString();
                            if (ds.Tables[0].Rows[0]["result"].ToString() == "Success")
                            {
                                // Each column is read by name. A missing column makes the DataRow
                                // indexer throw, which the outer catch reports as an error result.
                                output.FBONo = ds.Tables[0].Rows[0]["FBONo"].ToString();
                                output.PurchaseLimitFromMaster = ds.Tables[0].Rows[0]["PurchaseLimitFromMaster"].ToString();
                                string FBONo = ds.Tables[0].Rows[0]["FBONo"].ToString();
                                string SponsorName = ds.Tables[0].Rows[0]["SponFname"].ToString() + " " + ds.Tables[0].Rows[0]["SponLname"].ToString();
                                string SponsorLastName = ds.Tables[0].Rows[0]["SponLname"].ToString();
                                string DirectorName = ds.Tables[0].Rows[0]["DistFname"].ToString() + " " + ds.Tables[0].Rows[0]["DistLname"].ToString();
                                string DirectorLastName = ds.Tables[0].Rows[0]["DistLname"].ToString();
                                string State = ds.Tables[0].Rows[0]["Statename"].ToString();
                                string City = ds.Tables[0].Rows[0]["Cityname"].ToString();
                                string Nationality = ds.Tables[0].Rows[0]["CountryName"].ToString();
                                string Mobile = ds.Tables[0].Rows[0]["Mobile1"].ToString();
                                string AlternativeContact = ds.Tables[0].Rows[0]["Mobile2"].ToString();
                                string PostalCode = ds.Tables[0].Rows[0]["PinCode"].ToString();
                                string FBOEmail = ds.Tables[0].Rows[0]["Email"].ToString();
                                string SecondApplicantCode = ds.Tables[0].Rows[0]["FBOSpouseId"].ToString();
                                string SponsorEmail = ds.Tables[0].Rows[0]["SponEmail"].ToString();
                                string SponsorMobile = ds.Tables[0].Rows[0]["SponMobile"].ToString();
                                string SponsorSalutation = ds.Tables[0].Rows[0]["SponSalutation"].ToString();
                                string PostalOffice = ds.Tables[0].Rows[0]["PostalOfficeName"].ToString();
                                string SponsorFathersName = ds.Tables[0].Rows[0]["SponMname"].ToString();
                                string DirectorFathersname = ds.Tables[0].Rows[0]["DistMname"].ToString();
                                string Address1 = ds.Tables[0].Rows[0]["FboAddress1"].ToString();
                                string Address2 = ds.Tables[0].Rows[0]["FboAddress2"].ToString();
                                string Address3 = ds.Tables[0].Rows[0]["FboAddress3"].ToString();
                                string Address4 = ds.Tables[0].Rows[0]["FboAddress4"].ToString();
                                string SponsorAddress = ds.Tables[0].Rows[0]["SponAddress"].ToString();
                                string SponsorFName = ds.Tables[0].Rows[0]["SponFname"].ToString();
                                string DirectorFName = ds.Tables[0].Rows[0]["DistFname"].ToString();
                                string MailerDispatch = ds.Tables[0].Rows[0]["MailerDispatch"].ToString();
                            }
                            else
                            {
                                // Any non-"Success" result clears FBONo, so clients see an empty
                                // number alongside the database message.
                                output.FBONo = "";
                            }
                        }
                    }
                }
                else
                {
                    // This message is returned for any length failure, not only for empty values.
                    output.result = "PAN/Mobile/Email is Empty Please try again";
                }
            }
            catch (Exception ex)
            {
                // The exception message is concatenated with no separator after "Error occured".
                output.result = "Error occured" + ex.Message;
            }

            return output;
        }

        /// <summary>
        /// Submits the registration object straight to MobInsUpdFBOJson. There is no proof upload
        /// and no length check beforehand. The result, FBONo and PurchaseLimitFromMaster are mapped
        /// exactly as in MobInsUpdFBOReg.
        /// </summary>
        [HttpPost]
        [Route("InsUpdFBOJson")]
        public MobInsUpdFBOOutput InsUpdFBOJson(MobInsUpdFBOIn obj)
        {
            MobInsUpdFBOOutput output = new MobInsUpdFBOOutput();

            try
            {

                // Unlike the mobile endpoint, obj is passed as received, so any AgeProof content
                // goes to the data layer untouched.
                DataSet ds = SSDal.SSDal.Instance.CommonService.MobInsUpdFBOJson(GetEnvironment, obj);

                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // When the data layer returns no rows, result stays unset rather than
                        // carrying an error text.
                        output.result = ds.Tables[0].Rows[0]["result"].ToString();
                        if (ds.Tables[0].Rows[0]["result"].ToString() == "Success")
                        {
                            output.FBONo = ds.Tables[0].Rows[0]["FBONo"].ToString();
                            output.PurchaseLimitFromMaster = ds.Tables[0].Rows[0]["PurchaseLimitFromMaster"].ToString();
                        }
                        else
                        {
                            // Blanks FBONo for any result other than the exact string "Success",
                            // since the comparison is case-sensitive.
                            output.FBONo = "";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures from the data layer surface only through this result text, not through
                // an HTTP error status.
                output.result = "Error occured" + ex.Message;
            }

            return output;
        }


        /// <summary>
        /// Runs the same proof upload and field derivation as MobInsUpdFBOReg but makes no database
        /// call. It fills the response and the sponsor and welcome details with fixed literal
        /// values. It then calls CongratulateSponsorApp and
        /// NewFBOWelcomeEmailJoiningThroughAppwithPDF12 with those values plus the name, address,
        /// DOB, Aadhaar and PAN taken from the request.
        /// </summary>
        [HttpPost]
        [Route("MobInsUpdFBOTest")]
        public MobInsUpdFBOOutput MobInsUpdFBOTest(MobInsUpdFBOIn obj)
        {
            MobInsUpdFBOOutput output = new MobInsUpdFBOOutput();

            try
            {

                string guid, strres, fullName, salutation, motherMaidenName, fboaddress, DOB, aadhaar, pan;
                // The upload step matches the registration endpoint: base64 decode, "panpr_" plus
                // 12 GUID characters, and an early return if UploadFiles does not answer "OK".
                if (!string.IsNullOrEmpty(obj.AgeProof))
                {

                    guid = Guid.NewGuid().ToString();
                    byte[] bytes = Convert.FromBase64String(obj.AgeProof);

                    string GUnID = "panpr_" + guid;
                    obj.AgeProof = GUnID.Substring(0, 18) + ".jpg";

                    strres = UploadFiles(bytes, obj.AgeProof);
                    if (strres != "OK")
                    {
                        output.result = strres;
                        return output;
                    }
                }
                else
                {
                    obj.AgeProof = "";
                    strres = null;
                }
                // fullName joins salutation, first and last name with single spaces. A null part
                // simply contributes nothing, so "Mr", null, "Rao" gives "Mr  Rao".
                fullName = obj.Salutation + " " + obj.FirstName + " " + obj.LastName;
                salutation = obj.Salutation;
                motherMaidenName = obj.mothermedian;
                string strmrd = "";
                // MaritalStatus 1 maps to "Married". Both 0 and any other value, such as 7, map to
                // "Single". This text is what the PDF12 method receives.
                if (obj.MaritalStatus == 0)
                {
                    strmrd = "Single";
                }
                else if (obj.MaritalStatus == 1)
                {
                    strmrd = "Married";
                }
                else
                {
                    strmrd = "Single";
                }

                // The four address lines are joined with commas and no spaces. Empty lines still
                // leave their comma, for example "A,B,,".
                fboaddress = obj.Address1 + "," + obj.Address2 + "," + obj.Address3 + "," + obj.Address4;
                DOB = obj.DateOfBirth;
                aadhaar = obj.AAdharCardNo;
                pan = obj.PANNo;

                // The response fields are fixed literals here and do not depend on the request.
                output.result = "Sucess";
                output.FBONo = "910700000311";
                output.PurchaseLimitFromMaster = "10cc";
                string FBONo = "910700000311";
                string SponsorName = "SponFname SponLname";
                string SponsorLastName = "SponLname";
                string DirectorName = "DistFname DistLname";
                string DirectorLastName = "DistLname";
                string State = "Statename";
                string City = "Cityname";
                string Nationality = "CountryName";
                string Mobile = "9000000001";
                string AlternativeContact = "9000000002";
                string PostalCode = "505609";
                string FBOEmail = "applicant@mail.example";
                string SecondApplicantCode = "910010010010";
                string SponsorEmail = "sponsor@mail.example";
                string SponsorMobile = "9000000003";
                string SponsorSalutation = "MR";
                string PostalOffice = "Begumpet S.O";
                string SponsorFathersName = "SponMname";
                string DirectorFathersname = "DistMname";
                string Address1 = "FboAddress1";
                string Address2 = "FboAddress2";
                string Address3 = "FboAddress3";
                string Address4 = "FboAddress4";
                string SponsorAddress = "SponAddressSponAddressSponAddress";
                string SponsorFName = "SponFname";
                string DirectorFName = "DistFname";
                string MailerDispatch = "AHMEDABAD";
                string Latitude = "78.639";
                string Longitude = "60.525";
                string IpAddress = "203.0.113.16";

                // CongratulateSponsorApp runs first. If it throws, the PDF12 call is skipped and
                // the catch replaces the result with the error text.
                CongratulateSponsorApp(FBONo, SponsorName, SponsorLastName, DirectorName, DirectorLastName, Address1, State, City, Nationality, Mobile, AlternativeContact, PostalCode, FBOEmail, SponsorEmail);

                // The argument order must match the PDF12 signature exactly, because many
                // parameters are adjacent strings. Address1 is passed twice: once in the sponsor
                // block and once as the first address line.
                NewFBOWelcomeEmailJoiningThroughAppwithPDF12(SecondApplicantCode, SponsorName, DirectorName, DirectorLastName, Address1, State,
                 City, Nationality, Mobile, AlternativeContact, PostalCode, FBOEmail, SponsorEmail, SponsorMobile, fullName, motherMaidenName, strmrd,
                 fboaddress, DOB, aadhaar, pan, SponsorLastName, FBONo, salutation, SponsorSalutation, PostalOffice, SponsorFathersName,
                 DirectorFathersname, Address1, Address2, Address3, Address4,
                 SponsorAddress, SponsorFName, DirectorFName, MailerDispatch, Latitude, Longitude, IpAddress);


            }
            catch (Exception ex)
            {
                output.result = "Error occured" + ex.Message;
            }

            return output;
        }


        /// <summary>
        /// Looks up a stored registration through the data layer's MOBGETRegistation. On "Success"
        /// it rebuilds every detail from the returned row and passes them to CongratulateSponsorApp
        /// and NewFBOWelcomeEmailJoiningThroughAppwithPDF18. The response carries only result and
        /// FBONo.
        /// </summary>
        [HttpPost]
        [Route("MOBGETRegistation")]
        public MobInsUpdFBOOutput MOBGETRegistation(MobInsUpdFBOIn obj)
        {
            MobInsUpdFBOOutput output = new MobInsUpdFBOOutput();

            try
            {

                // The request object serves as the lookup key. Which of its fields the data layer
                // reads is decided there.
                DataSet ds = SSDal.SSDal.Instance.CommonService.MOBGETRegistation(GetEnvironment, obj);

                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // result is set to the database text before the row is parsed. A later
                        // exception overwrites it with the error message.
                        output.result = ds.Tables[0].Rows[0]["result"].ToString();
                        if (ds.Tables[0].Rows[0]["result"].ToString() == "Success")
                        {

                            // FBONo is assigned before the remaining columns are parsed. If a
                            // later step throws, the response can carry a real FBONo alongside an
                            // "Error occured" result.
                            output.FBONo = ds.Tables[0].Rows[0]["FBONo"].ToString();
                            string FBONo = ds.Tables[0].Rows[0]["FBONo"].ToString();
                            string SponsorName = ds.Tables[0].Rows[0]["SponFname"].ToString() + " " + ds.Tables[0].Rows[0]["SponLname"].ToString();
                            string SponsorLastName = ds.Tables[0].Rows[0]["SponLname"].ToString();
                            string DirectorName = ds.Tables[0].Rows[0]["DistFname"].ToString() + " " + ds.Tables[0].Rows[0]["DistLname"].ToString();
                            string DirectorLastName = ds.Tables[0].Rows[0]["DistLname"].ToString();
                            string State = ds.Tables[0].Rows[0]["Statename"].ToString();
                            string City = ds.Tables[0].Rows[0]["Cityname"].ToString();
                            string Nationality = ds.Tables[0].Rows[0]["CountryName"].ToString();
                            string Mobile = ds.Tables[0].Rows[0]["Mobile1"].ToString();
                            string AlternativeContact = ds.Tables[0].Rows[0]["Mobile2"].ToString();
                            string PostalCode = ds.Tables[0].Rows[0]["PinCode"].ToString();
                            string FBOEmail = ds.Tables[0].Rows[0]["Email"].ToString();
                            string SecondApplicantCode = ds.Tables[0].Rows[0]["FBOSpouseId"].ToString();
                            string SponsorEmail = ds.Tables[0].Rows[0]["SponEmail"].ToString();
                            string SponsorMobile = ds.Tables[0].Rows[0]["SponMobile"].ToString();
                            string SponsorSalutation = ds.Tables[0].Rows[0]["SponSalutation"].ToString();
                            string PostalOffice = ds.Tables[0].Rows[0]["PostalOfficeName"].ToString();
                            string SponsorFathersName = ds.Tables[0].Rows[0]["SponMname"].ToString();
                            string DirectorFathersname = ds.Tables[0].Rows[0]["DistMname"].ToString();
                            string Address1 = ds.Tables[0].Rows[0]["FboAddress1"].ToString();
                            string Address2 = ds.Tables[0].Rows[0]["FboAddress2"].ToString();
                            string Address3 = ds.Tables[0].Rows[0]["FboAddress3"].ToString();
                            string Address4 = ds.Tables[0].Rows[0]["FboAddress4"].ToString();
                            string SponsorAddress = ds.Tables[0].Rows[0]["SponAddress"].ToString();
                            string SponsorFName = ds.Tables[0].Rows[0]["SponFname"].ToString();
                            string DirectorFName = ds.Tables[0].Rows[0]["DistFname"].ToString();
                            string MailerDispatch = ds.Tables[0].Rows[0]["MailerDispatch"].ToString();
                            string salutation = ds.Tables[0].Rows[0]["FBOSalutation"].ToString();
                            string motherMaidenName = ds.Tables[0].Rows[0]["FBOMotherMaidenName"].ToString();
                            string DOB = ds.Tables[0].Rows[0]["FBODateOfBirth"].ToString();
                            string aadhaar = ds.Tables[0].Rows[0]["FBOAAdharCardNo"].ToString();
                            string pan = ds.Tables[0].Rows[0]["FBOPANNo"].ToString();
                            string Latitude = ds.Tables[0].Rows[0]["FBOLatitude"].ToString();
                            string Longitude = ds.Tables[0].Rows[0]["FBOLongitude"].ToString();
                            string IpAddress = ds.Tables[0].Rows[0]["FBOIpAddress"].ToString();
                            string FboCreatedDate = ds.Tables[0].Rows[0]["FBoCreatedDate"].ToString();
                            // Convert.ToInt32 throws on an empty or non-numeric FBOMaritalStatus,
                            // for example a DBNull read as "". That aborts both calls below and
                            // yields an error result.
                            int? maritalStatus = Convert.ToInt32(ds.Tables[0].Rows[0]["FBOMaritalStatus"].ToString());
                            string strmrd = "";
                            // The stored codes differ from the mobile input mapping: here 1 is
                            // "Single", 2 is "Married", and any other value becomes a single space
                            // rather than an empty string.
                            if (maritalStatus == 1)
                            {
                                strmrd = "Single";
                            }
                            else if (maritalStatus == 2)
                            {
                                strmrd = "Married";
                            }
                            else
                            {
                                strmrd = " ";
                            }

                            // Both calls run inside the try block, so an exception in either one
                            // replaces the already-set "Success" result with the error text.
                            CongratulateSponsorApp(FBONo, SponsorName, SponsorLastName, DirectorName, DirectorLastName, Address1, State, City, Nationality, Mobile, AlternativeContact, PostalCode, FBOEmail, SponsorEmail);

                            // Unlike PDF12, this signature takes FboCreatedDate and the stored
                            // salutation, DOB, Aadhaar and PAN from the database row. It has no
                            // fullName or joined address.
                            NewFBOWelcomeEmailJoiningThroughAppwithPDF18(SecondApplicantCode, SponsorName, DirectorName, DirectorLastName, Address1, State,
                             City, Nationality, Mobile, AlternativeContact, PostalCode, FBOEmail, SponsorEmail, SponsorMobile, motherMaidenName, strmrd, DOB, aadhaar, pan,
                             SponsorLastName, FBONo, salutation, SponsorSalutation, PostalOffice, SponsorFathersName, DirectorFathersname, Address1, Address2, Address3,
                             Address4, SponsorAddress, SponsorFName, DirectorFName, MailerDispatch, Latitude, Longitude, IpAddress, FboCreatedDate);



                        }
                        else
                        {
                            // A non-"Success" lookup returns the database text with an empty FBONo
                            // and makes neither call.
                            output.FBONo = "";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are reported in the body. The HTTP status stays the normal success
                // response for this action.
                output.result = "Error occured" + ex.Message;
            }

            return output;
        }

        /// <summary>
        /// Renders a stored registration as a PDF. It fetches the row by FBoNumber, fills the
        /// AcroForm fields of pdfTemplate, flattens the form and returns the bytes inline. Every
        /// failure, whether a failed lookup, a missing row, an unparsable date or an exception,
        /// returns the initial BadRequest response with no body.
        /// </summary>
        [HttpGet]
        [Route("MOBGETRegistationDisplaypdf")]
        public HttpResponseMessage MOBGETRegistationDisplaypdf(string FBoNumber)
        {
            HttpResponseMessage httpResponseMessageRes;
            // This BadRequest response is what the method returns unless the full success path
            // below replaces it.
            HttpResponseMessage httpResponseMessage = Request.CreateResponse(HttpStatusCode.BadRequest);
            httpResponseMessageRes = Request.CreateResponse(HttpStatusCode.OK);
            MobInsUpdFBOIn obj = new MobInsUpdFBOIn();
            obj.FBoNumber = FBoNumber;
            try
            {

                // Only FBoNumber is set on the request object, so the lookup depends on the data
                // layer keying on that field.
                DataSet ds = SSDal.SSDal.Instance.CommonService.MOBGETRegistation(GetEnvironment, obj);

                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // Anything other than an exact "Success" skips PDF generation and falls
                        // through to the BadRequest response.
                        if (ds.Tables[0].Rows[0]["result"].ToString() == "Success")
                        {

                            string FBONo = ds.Tables[0].Rows[0]["FBONo"].ToString();
                            string SponsorName = ds.Tables[0].Rows[0]["SponFname"].ToString() + " " + ds.Tables[0].Rows[0]["SponLname"].ToString();
                            string SponsorLastName = ds.Tables[0].Rows[0]["SponLname"].ToString();
                            string DirectorName = ds.Tables[0].Rows[0]["DistFname"].ToString() + " " + ds.Tables[0].Rows[0]["DistLname"].ToString();
                            string DirectorLastName = ds.Tables[0].Rows[0]["DistLname"].ToString();
                            string State = ds.Tables[0].Rows[0]["Statename"].ToString();
                            string City = ds.Tables[0].Rows[0]["Cityname"].ToString();
                            string Nationality = ds.Tables[0].Rows[0]["CountryName"].ToString();
                            string Mobile = ds.Tables[0].Rows[0]["Mobile1"].ToString();
                            string AlternativeContact = ds.Tables[0].Rows[0]["Mobile2"].ToString();
                            string PostalCode = ds.Tables[0].Rows[0]["PinCode"].ToString();
                            string FBOEmail = ds.Tables[0].Rows[0]["Email"].ToString();
                            string SecondApplicantCode = ds.Tables[0].Rows[0]["FBOSpouseId"].ToString();
                            string SponsorEmail = ds.Tables[0].Rows[0]["SponEmail"].ToString();
                            string SponsorMobile = ds.Tables[0].Rows[0]["SponMobile"].ToString();
                            string SponsorSalutation = ds.Tables[0].Rows[0]["SponSalutation"].ToString();
                            string PostalOffice = ds.Tables[0].Rows[0]["PostalOfficeName"].ToString();
                            string SponsorFathersName = ds.Tables[0].Rows[0]["SponMname"].ToString();
                            string DirectorFathersname = ds.Tables[0].Rows[0]["DistMname"].ToString();
                            string Address1 = ds.Tables[0].Rows[0]["FboAddress1"].ToString();
                            string Address2 = ds.Tables[0].Rows[0]["FboAddress2"].ToString();
                            string Address3 = ds.Tables[0].Rows[0]["FboAddress3"].ToString();
                            string Address4 = ds.Tables[0].Rows[0]["FboAddress4"].ToString();
                            string SponsorAddress = ds.Tables[0].Rows[0]["SponAddress"].ToString();
                            string SponsorFName = ds.Tables[0].Rows[0]["SponFname"].ToString();
                            string DirectorFName = ds.Tables[0].Rows[0]["DistFname"].ToString();
                            string MailerDispatch = ds.Tables[0].Rows[0]["MailerDispatch"].ToString();
                            string salutation = ds.Tables[0].Rows[0]["FBOSalutation"].ToString();
                            string motherMaidenName = ds.Tables[0].Rows[0]["FBOMotherMaidenName"].ToString();
                            string DOB = ds.Tables[0].Rows[0]["FBODateOfBirth"].ToString();
                            string aadhaar = ds.Tables[0].Rows[0]["FBOAAdharCardNo"].ToString();
                            string pan = ds.Tables[0].Rows[0]["FBOPANNo"].ToString();
                            string Latitude = ds.Tables[0].Rows[0]["FBOLatitude"].ToString();
                            string Longitude = ds.Tables[0].Rows[0]["FBOLongitude"].ToString();
                            string IpAddress = ds.Tables[0].Rows[0]["FBOIpAddress"].ToString();
                            string FboCreatedDate = ds.Tables[0].Rows[0]["FBoCreatedDate"].ToString();
                            int? maritalStatus = Convert.ToInt32(ds.Tables[0].Rows[0]["FBOMaritalStatus"].ToString());
                            string strmrd = "";
                            // This is the empty default. It is replaced only after the stamper has
                            // written the finished document into the memory stream.
                            byte[] bytes = new byte[0];
                            if (maritalStatus == 1)
                            {
                                strmrd = "Single";
                            }
                            else if (maritalStatus == 2)
                            {
                                strmrd = "Married";
                            }
                            else
                            {
                                strmrd = " ";
                            }

                            // The stamper writes into this in-memory stream. Its contents are
                            // copied out with ToArray before the using block disposes it.
                            using (MemoryStream memoryStream = new MemoryStream())
                            {
                                // pdfTemplate must point to a readable PDF that has the named
                                // AcroForm fields. A missing file or unreadable template throws
                                // and ends up as BadRequest.
                                PdfReader reader = new PdfReader(pdfTemplate);
                                PdfStamper stamper = new PdfStamper(reader, memoryStream);

                                iTextSharp.text.pdf.AcroFields pdfFormFields = stamper.AcroFields;

                                // Both dates go through Convert.ToDateTime with the current
                                // culture. Day and month are written without padding, so a day of
                                // 5 fills the field with "5", not "05".
                                DateTime dtFCD = Convert.ToDateTime(FboCreatedDate);
                                string dt_join_DD = dtFCD.Day.ToString();
                                string dt_join_MM = dtFCD.Month.ToString();
                                string dt_join_YYYY = dtFCD.Year.ToString();

                                DateTime dtDOB = Convert.ToDateTime(DOB);
                                string DOB_DD = dtDOB.Day.ToString();
                                string DOB_MM = dtDOB.Month.ToString();
                                string DOB_YYYY = dtDOB.Year.ToString();
                                // Each text field's size is set before its value, so the
                                // appearance generated by SetField uses that size.
                                stamper.AcroFields.SetFieldProperty("Applicant_Title", "textsize", 10f, null);
                                pdfFormFields.SetField("Applicant_Title", salutation);

                                stamper.AcroFields.SetFieldProperty("Dt_Join_YYYY", "textsize", 10f, null);
                                pdfFormFields.SetField("Dt_Join_YYYY", dt_join_YYYY);
                                stamper.AcroFields.SetFieldProperty("Dt_Join_DD", "textsize", 10f, null);
                                pdfFormFields.SetField("Dt_Join_DD", dt_join_DD);
                                stamper.AcroFields.SetFieldProperty("SponsorAddress", "textsize", 10f, null);
                                pdfFormFields.SetField("SponsorAddress", SponsorAddress);
                                stamper.AcroFields.SetFieldProperty("AddressLN2", "textsize", 10f, null);
                                // Address3 and Address4 are concatenated with no separator into
                                // the second address line.
                                pdfFormFields.SetField("AddressLN2", Address3 + Address4);

                                //******** To fill "Check Box Program" fields ********
                                BaseFont btn = BaseFont.CreateFont("ZapfDingbats", BaseFont.ZAPFDINGBATS,
                                                    BaseFont.NOT_EMBEDDED);

                                //*****************
                                pdfFormFields.SetFieldProperty("chkEmail", "textsize", 7f, null);
                                // Each check field gets a 7-point ZapfDingbats font and is
                                // regenerated before its value is set, so the stamped character is
                                // drawn in that font.
                                pdfFormFields.SetFieldProperty("chkEmail", "textfont", btn, null);
                                pdfFormFields.RegenerateField("chkEmail");
                                // The value "4" is drawn in the ZapfDingbats font configured just
                                // above, not as a digit in the form's text font.
                                pdfFormFields.SetField("chkEmail", "4");
                                //*******************
                                pdfFormFields.SetFieldProperty("chkPAN", "textsize", 7f, null);
                                pdfFormFields.SetFieldProperty("chkPAN", "textfont", btn, null);
                                pdfFormFields.RegenerateField("chkPAN");
                                pdfFormFields.SetField("chkPAN", "4");
                                //*************************
                                if (AlternativeContact != "")
                                {
                                    // The alternative-contact mark is drawn only when Mobile2 is
                                    // non-empty. Otherwise the field gets a single space, which
                                    // clears it.
                                    pdfFormFields.SetFieldProperty("chkAltCnt", "textsize", 7f, null);
                                    pdfFormFields.SetFieldProperty("chkAltCnt", "textfont", btn, null);
                                    pdfFormFields.RegenerateField("chkAltCnt");
                                    pdfFormFields.SetField("chkAltCnt", "4");
                                }
                                else
                                {
                                    pdfFormFields.SetField("chkAltCnt", " ");
                                }
                                //*************************
                                pdfFormFields.SetFieldProperty("chkMobile", "textsize", 7f, null);
                                pdfFormFields.SetFieldProperty("chkMobile", "textfont", btn, null);
                                pdfFormFields.RegenerateField("chkMobile");
                                pdfFormFields.SetField("chkMobile", "4");
                                //**************************
                                pdfFormFields.SetFieldProperty("chkConfirm", "textsize", 7f, null);
                                pdfFormFields.SetFieldProperty("chkConfirm", "textfont", btn, null);
                                pdfFormFields.RegenerateField("chkConfirm");
                                pdfFormFields.SetField("chkConfirm", "4");
                                stamper.AcroFields.SetFieldProperty("SponsorFBOID", "textsize", 10f, null);

                                //********* END *****************
                                pdfFormFields.SetField("SponsorFBOID", SecondApplicantCode);
                                stamper.AcroFields.SetFieldProperty("SponserEmail", "textsize", 10f, null);
                                pdfFormFields.SetField("SponserEmail", SponsorEmail);
                                stamper.AcroFields.SetFieldProperty("Email", "textsize", 10f, null);
                                pdfFormFields.SetField("Email", FBOEmail);
                                stamper.AcroFields.SetFieldProperty("Applicant_LastName", "textsize", 10f, null);
                                pdfFormFields.SetField("Applicant_LastName", DirectorLastName);
                                stamper.AcroFields.SetFieldProperty("SponsorMobile", "textsize", 10f, null);
                                pdfFormFields.SetField("SponsorMobile", SponsorMobile);
                                stamper.AcroFields.SetFieldProperty("GeoLocation", "textsize", 6f, null);
                                // The location text has the form "(Lat,Lag):(" + latitude + "," +
                                // longitude + ")" and is set at 6 points to fit the small field.
                                pdfFormFields.SetField("GeoLocation", "(Lat,Lag):(" + Latitude + "," + Longitude + ")");
                                stamper.AcroFields.SetFieldProperty("PostalCode", "textsize", 10f, null);
                                pdfFormFields.SetField("PostalCode", PostalCode);
                                stamper.AcroFields.SetFieldProperty("SponsorTitle", "textsize", 10f, null);
                                pdfFormFields.SetField("SponsorTitle", SponsorSalutation);
                                stamper.AcroFields.SetFieldProperty("Dt_Join_MM", "textsize", 10f, null);
                                pdfFormFields.SetField("Dt_Join_MM", dt_join_MM);
                                stamper.AcroFields.SetFieldProperty("DOB_MM", "textsize", 10f, null);
                                pdfFormFields.SetField("DOB_MM", DOB_MM);
                                stamper.AcroFields.SetFieldProperty("Maritial Status", "textsize", 10f, null);
                                pdfFormFields.SetField("Maritial Status", strmrd);
                                stamper.AcroFields.SetFieldProperty("DOB_YYYY", "textsize", 10f, null);
                                pdfFormFields.SetField("DOB_YYYY", DOB_YYYY);
                                stamper.AcroFields.SetFieldProperty("IPAddress", "textsize", 6f, null);
                                pdfFormFields.SetField("IPAddress", "IP:" + IpAddress);
                                stamper.AcroFields.SetFieldProperty("State", "textsize", 10f, null);
                                pdfFormFields.SetField("State", State);
                                stamper.AcroFields.SetFieldProperty("SponsorFirstName", "textsize", 10f, null);
                                pdfFormFields.SetField("SponsorFirstName", SponsorFName);
                                stamper.AcroFields.SetFieldProperty("SponsorLastName", "textsize", 10f, null);
                                pdfFormFields.SetField("SponsorLastName", SponsorLastName);
                                stamper.AcroFields.SetFieldProperty("Nationality", "textsize", 10f, null);
                                pdfFormFields.SetField("Nationality", Nationality);
                                stamper.AcroFields.SetFieldProperty("PostalOffice", "textsize", 10f, null);
                                pdfFormFields.SetField("PostalOffice", PostalOffice);
                                stamper.AcroFields.SetFieldProperty("Submission_DtTime", "textsize", 6f, null);
                                // The submission stamp uses DateTime.ToString with the current
                                // culture, prefixed by "DTS:".
                                pdfFormFields.SetField("Submission_DtTime", "DTS:" + dtFCD.ToString());
                                stamper.AcroFields.SetFieldProperty("Mothers Maiden Name", "textsize", 10f, null);
                                pdfFormFields.SetField("Mothers Maiden Name", motherMaidenName);
                                stamper.AcroFields.SetFieldProperty("Mailer Dispatch Mode", "textsize", 10f, null);
                                pdfFormFields.SetField("Mailer Dispatch Mode", MailerDispatch);
                                stamper.AcroFields.SetFieldProperty("AddressLN1", "textsize", 10f, null);
                                pdfFormFields.SetField("AddressLN1", Address2);
                                stamper.AcroFields.SetFieldProperty("Address", "textsize", 10f, null);
                                pdfFormFields.SetField("Address", Address1);
                                stamper.AcroFields.SetFieldProperty("PAN", "textsize", 10f, null);
                                pdfFormFields.SetField("PAN", pan);
                                stamper.AcroFields.SetFieldProperty("Applicant_F_M_Name", "textsize", 10f, null);
                                pdfFormFields.SetField("Applicant_F_M_Name", DirectorFName);
                                stamper.AcroFields.SetFieldProperty("Mobile", "textsize", 10f, null);
                                pdfFormFields.SetField("Mobile", Mobile);
                                stamper.AcroFields.SetFieldProperty("FBOID", "textsize", 10f, null);
                                pdfFormFields.SetField("FBOID", FBONo);
                                stamper.AcroFields.SetFieldProperty("Alt Contact", "textsize", 10f, null);
                                pdfFormFields.SetField("Alt Contact", AlternativeContact);
                                stamper.AcroFields.SetFieldProperty("City", "textsize", 10f, null);
                                pdfFormFields.SetField("City", City);
                                stamper.AcroFields.SetFieldProperty("DOB_DD", "textsize", 10f, null);
                                pdfFormFields.SetField("DOB_DD", DOB_DD);
                                // Flattening turns the filled fields into static page content, so
                                // the returned PDF cannot be edited as a form.
                                stamper.FormFlattening = true;

                                pdfFormFields.GenerateAppearances = true;

                                // The stamper must be closed before the bytes are read. Otherwise
                                // the memory stream does not hold the complete document.
                                stamper.Close();
                                bytes = memoryStream.ToArray();

                                var dataLength = bytes.Length;

                                var statusCode = HttpStatusCode.OK;
                                httpResponseMessage = Request.CreateResponse(statusCode);
                                // The bytes are wrapped in a fresh MemoryStream, so the response
                                // body does not depend on the stream the using block disposes.
                                httpResponseMessage.Content = new StreamContent(new MemoryStream(bytes));
                                httpResponseMessage.Content.Headers.ContentType =
                                    new MediaTypeHeaderValue("application/pdf");
                                httpResponseMessage.Content.Headers.ContentLength = dataLength;
                                // The header is cleared first and then set only if the built value
                                // parses.
                                ContentDispositionHeaderValue contentDisposition = null;
                                httpResponseMessage.Content.Headers.ContentDisposition = contentDisposition;
                                // The header reads, for example, "inline;
                                // filename=910700000311.pdf". Inline asks the browser to display
                                // the PDF rather than download it. If parsing fails, the response
                                // goes out without a Content-Disposition header.
                                if (ContentDispositionHeaderValue.TryParse("inline; filename=" + FBONo + ".pdf", out contentDisposition))
                                {
                                    httpResponseMessage.Content.Headers.ContentDisposition = contentDisposition;
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Either the PDF response built above or the original BadRequest is returned.
            // Exceptions are swallowed, so callers get no error detail.
            return httpResponseMessage;
        }

        /// <summary>
        /// Uploads a single base64 address-proof image on its own. It returns the upload status
        /// and, on success, the generated file name so the caller can refer to the stored file.
        /// </summary>
        [HttpPost]
        [Route("MobInsUpdFBOAddressProof")]
        public MobInsUpdFBOInAddressProofName MobInsUpdFBOAddressProof(MobInsUpdFBOInAddressProof obj)
        {
            MobInsUpdFBOInAddressProofName output = new MobInsUpdFBOInAddressProofName();

            try
            {
                string guid, strres;

                // Only the empty string is treated as "no proof". A null AddressProof reaches
                // Convert.FromBase64String, which throws, and the catch returns an error result.
                if (obj.AddressProof != "")
                {

                    guid = Guid.NewGuid().ToString();
                    byte[] bytes = Convert.FromBase64String(obj.AddressProof);

                    // This uses the same naming as the age proof but with the "aadpr_" prefix,
                    // also 6 characters, so the name is "aadpr_" plus the first 12 GUID characters
                    // plus ".jpg".
                    string GUnID = "aadpr_" + guid;
                    obj.AddressProof = GUnID.Substring(0, 18) + ".jpg";

                    // A failed write returns UploadFiles' exception message with an empty
                    // AddressProofName, so clients cannot mistake a failure for a stored file.
                    strres = UploadFiles(bytes, obj.AddressProof);
                    if (strres != "OK")
                    {
                        output.result = strres;
                        output.AddressProofName = "";
                        return output;
                    }
                    else
                    {
                        // On success, result is the literal "OK" and AddressProofName is the
                        // generated name.
                        output.result = strres;
                        output.AddressProofName = obj.AddressProof;
                        return output;
                    }
                }
                else
                {
                    // With an empty proof, both output fields stay as the constructor left them.
                    obj.AddressProof = "";
                    strres = null;
                }
            }
            catch (Exception ex)
            {
                // Bad base64 and null input both end here, with the exception message appended
                // directly after "Error occured".
                output.result = "Error occured" + ex.Message;
            }

            return output;
        }


        /// <summary>
        /// Writes raw bytes to the site's RegDocs folder under the given name. It returns "OK" on
        /// success or the exception message on any failure, and callers compare that result against
        /// the exact string "OK".
        /// </summary>
        public static string UploadFiles(byte[] bytes, string filename)
        {
            try
            {
                MemoryStream MS = new MemoryStream(bytes);
                // MapPath resolves the site-relative "/RegDocs/" to a physical folder.
                // FileMode.Create overwrites any existing file with the same name, and the folder
                // must already exist.
                FileStream FS = new FileStream(System.Web.Hosting.HostingEnvironment.MapPath("/RegDocs/") + filename, FileMode.Create);
                MS.WriteTo(FS);

                MS.Close();
                FS.Close();
                FS.Dispose();
                // The files are closed before returning, so the written image is complete when
                // callers continue.
                return "OK";
            }
            catch (Exception ex)
            {
                // The exception text is returned instead of thrown, so callers treat any string
                // other than "OK" as an error message.
                return ex.Message;
            }
        }

        /// <summary>
        /// Returns the DataTable from the data layer's GetNCPInvCC as the serialized Ok body. An
        /// empty or null Info yields 404, and a thrown exception yields 500.
        /// </summary>
        [HttpPost]
        [Route("GetNCPInvCC")]
        public IHttpActionResult GetNCPInvCC(EncParam encInfo)
        {
            try
            {
                // IsNullOrEmpty covers both null and "" for Info. A null encInfo itself throws
                // here and is answered by the 500 handler below.
                if(!string.IsNullOrEmpty(encInfo.Info))
                {
                    // The whole EncParam is passed on, and how Info is interpreted is left to the
                    // data layer.
                    DataTable ds = SSDal.SSDal.Instance.CommonService.GetNCPInvCC(GetEnvironment, encInfo);
                    return Ok(ds);
                }
                // NotFound is used for missing input rather than BadRequest.
                return NotFound();
            }
            catch (Exception ex)
            {
                // The exception message is sent as the HTTP reason phrase of a 500 response with
                // no body.
                HttpResponseMessage message = new HttpResponseMessage
                {
                    StatusCode = HttpStatusCode.InternalServerError,
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(message);

            }
            
        }

    }
}
