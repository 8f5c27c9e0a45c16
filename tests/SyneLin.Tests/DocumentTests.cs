/*
 * Checks the registration PDFs and welcome mails that the API sends or returns. Mails are read
 * back from the maildir through Api.Mails, and each PDF is turned into text by the pdftotext tool
 * so that filled-in fields can be searched for as plain strings. PdfText collapses every run of
 * spaces and tabs into one space, which is why expected strings such as "FBO ID " plus a number
 * use single spaces even though -layout pads the columns.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace SyneLin.Tests
{
    public class DocumentTests
    {
        /// <summary>The text of the PDF attached to a mail, as pdftotext reads it.</summary>
        static string AttachedPdfText(string mail)
        {
            // Takes the base64 body that follows the attachment's filename header and its blank
            // line. The character class stops at the first character outside base64 and line
            // breaks, such as the dash of the next MIME boundary. Convert.FromBase64String skips
            // the line breaks.
            var part = Regex.Match(mail, @"filename=SOLSANIX_Registration\.pdf\r?\n\r?\n([A-Za-z0-9+/=\r\n]+)");
            // Fails with a clear message instead of letting an empty match reach the base64
            // decoder.
            Assert.True(part.Success, "no PDF attached");
            return PdfText(Convert.FromBase64String(part.Groups[1].Value));
        }

        static string PdfText(byte[] pdf)
        {
            // pdftotext reads from a file, so the bytes go to a temporary file first; "-" sends
            // the text to standard output.
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, pdf);
            using (var p = Process.Start(new ProcessStartInfo("pdftotext", "-layout " + file + " -") { RedirectStandardOutput = true, UseShellExecute = false }))
            {
                // Standard output is read to the end before WaitForExit, so a long text cannot
                // fill the pipe and stall the tool. The file is deleted only after the tool has
                // exited.
                string text = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                File.Delete(file);
                return Regex.Replace(text, @"[ \t]+", " ");
            }
        }

        [Fact]
        public void MOBGETRegistation_mails_the_sponsor_and_the_FBO_with_its_filled_form()
        {
            var sponsor = RegistrationTests.NewFbo();
            var fbo = RegistrationTests.FboRequest((string)sponsor["FBONo"]);
            // The ampersand checks HTML escaping: the sponsor mails must carry it as "&amp;".
            fbo["Address1"] = "Rose & Lily Apartments";
            // The FBO is registered first, and the number the API assigns replaces the one in the
            // request.
            fbo["FBONo"] = Api.PostJson("api/Common/MobInsUpdFBO", fbo)["FBONo"];
            Assert.Equal("Success", (string)Api.PostJson("api/Common/MOBGETRegistation", new { FBoNumber = (string)fbo["FBONo"] })["result"]);
            // Waits for two mails to the sponsor; both must show the escaped address.
            var congratulations = Api.Mails((string)sponsor["Email"], 2);
            Assert.Equal(2, congratulations.Length);
            Assert.All(congratulations, m => Assert.Contains("<p>Rose &amp; Lily Apartments<br/>", m));
            string mail = Api.Mails((string)fbo["Email"]).Single();
            Assert.Contains("Subject: NEW FBO WELCOME EMAIL - JOINING THROUGH APP", mail);
            string form = AttachedPdfText(mail);
            Assert.Contains("FBO ID " + fbo["FBONo"], form);
            Assert.Contains("Tester " + fbo["FirstName"], form);
            Assert.Contains("Sponsor FBO ID " + sponsor["FBONo"], form);
            Assert.Contains((string)sponsor["FirstName"], form);
            // FBO number "0" does not exist and is answered with this text, not a mail.
            Assert.Equal("Invalid FBO number", (string)Api.PostJson("api/Common/MOBGETRegistation", new { FBoNumber = "0" })["result"]);
        }

        [Fact]
        public void MOBGETRegistationDisplaypdf_returns_the_flattened_form_or_400()
        {
            var fbo = RegistrationTests.NewFbo();
            // A plain GET, since this route takes its parameter in the query string.
            var answer = new HttpClient().GetAsync(Api.Root + "api/Common/MOBGETRegistationDisplaypdf?FBoNumber=" + fbo["FBONo"]).Result;
            // The PDF is served inline, with a file name made from the FBO number.
            Assert.Equal(("application/pdf", "inline; filename=" + fbo["FBONo"] + ".pdf"), (answer.Content.Headers.ContentType.MediaType, answer.Content.Headers.ContentDisposition.ToString()));
            string form = PdfText(answer.Content.ReadAsByteArrayAsync().Result);
            Assert.Contains("PAN " + fbo["PANNo"], form);
            // -layout spaces the date fields apart, and after the whitespace is collapsed they
            // read "12 4 1990".
            Assert.Contains("Date of Birth 12 4 1990 Marital Status Married", form);
            Assert.Equal(HttpStatusCode.BadRequest, new HttpClient().GetAsync(Api.Root + "api/Common/MOBGETRegistationDisplaypdf?FBoNumber=0").Result.StatusCode);
        }

        [Fact]
        public void MobInsUpdFBOTest_sends_its_sample_mails_with_the_drawn_form()
        {
            // The fixed address collects mails from every run, so the count is taken before the
            // call and exactly one new mail is expected.
            int before = Api.Mails("applicant@mail.example").Length;
            // The sample route answers with the fixed number 910700000311.
            Assert.Equal("910700000311", (string)Api.PostJson("api/Common/MobInsUpdFBOTest", new { AgeProof = RegistrationTests.Image })["FBONo"]);
            string mail = Api.Mails("applicant@mail.example").Last();
            Assert.Equal(before + 1, Api.Mails("applicant@mail.example").Length);
            string form = AttachedPdfText(mail);
            Assert.Contains("Your FBO ID # :", form);
            Assert.Contains("910700000311", form);
            Assert.Contains("YOUR SPONSOR", form);
        }

        [Fact]
        public void Welcome_mails_through_the_conventional_routes()
        {
            // A unique address lets Api.Mails find only this test's mails.
            string to = "w" + Api.Unique() + "@mail.example";
            string[] names = { "FBOSpouseId", "SponFname", "DistFname", "DistLname", "Address1", "Statename", "Cityname", "CountryName", "Mobile1", "Mobile2",
                "PinCode", "Email", "SponEmail", "SponMobile", "sFullname", "smothermedian", "SMaritalStatus", "sAddress1", "sDateOfBirth", "SAAdharCardNo",
                "sPANNo", "SponLname", "FBONo", "Salutations", "SponSalutation", "PostalOfficeName", "SponMname", "DistMname", "FboAddress1", "FboAddress2",
                "FboAddress3", "FboAddress4", "SponAddress", "sponfirstname", "DistFirstname", "MailerDispatch", "Latitude", "Longitude", "IpAddress" };
            // Every parameter gets its name plus "X", except Email, FBONo, FBOSpouseId and the two
            // distributor first names, which get values the assertions look for.
            var values = names.Select(n => (n, n == "Email" ? to : n == "FBONo" ? "910712345678" : n == "FBOSpouseId" ? "910700000001" : n == "DistFname" || n == "DistFirstname" ? "Meera" : n + "X")).ToArray();
            Assert.Equal(HttpStatusCode.OK, Api.PostQuery("api/Common/NewFBOWelcomeEmailJoiningThroughAppwithPDF12", values).StatusCode);
            string form = AttachedPdfText(Api.Mails(to).Single());
            Assert.Contains("910712345678", form);
            Assert.Contains("Meera", form);
            Assert.Contains("910700000001", form);

            // Only the first 14 parameters, FBOSpouseId through SponMobile, are sent. They include
            // Email and the sponsor fields that the second mail must show.
            Api.PostQuery("api/Common/NewFBOWelcomeEmailJoiningThroughApp", values.Take(14).ToArray());
            // The second mail to the address; the first was the one with the PDF.
            Assert.Contains("Dear Meera,</p><p>Welcome!", Api.Mails(to)[1]);
            // The sponsor number shown is the FBOSpouseId value, and the other sponsor fields are
            // their "X" values.
            Assert.Contains("your sponsor is SponFnameX (910700000001, SponEmailX, SponMobileX)", Api.Mails(to)[1]);
        }
    }
}
