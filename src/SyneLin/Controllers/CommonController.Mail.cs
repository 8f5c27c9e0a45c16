/*
 * Sends the application's HTML mail through one shared SMTP server. Each sender uses its own
 * account, which SMTPSettingsFor reads from appSettings under a prefix. SendTemplateMail loads the
 * XML template file and replaces each @name CDATA placeholder with its HTML-encoded value. It then
 * mails the named template's description through the store account. The OTP and sponsor helpers
 * only choose a template, a subject and the values.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Web.Hosting;
using System.Web.Http;
using System.Xml.Linq;
using SyneLin.Models;

namespace SyneLin.Controllers
{
    public partial class CommonController : ApiController
    {
        #region Mail settings
        /// <summary>Store mails: orders, OTPs, welcome and sponsor mails.</summary>
        public static SMTPSettings SetSMTPAloeSettings()
        {
            return SMTPSettingsFor("Aloe");
        }

        /// <summary>Wallet mails.</summary>
        public static SMTPSettings SetSMTPWalSettings()
        {
            return SMTPSettingsFor("Wal");
        }

        /// <summary>Registration mails.</summary>
        public static SMTPSettings SetSMTPAloeSettingsOnlyForRegi()
        {
            return SMTPSettingsFor("Regi");
        }

        /// <summary>The SMTP server is shared; each sender has its own account (appSettings "{sender}SMTP...").</summary>
        private static SMTPSettings SMTPSettingsFor(string sender)
        {
            var settings = ConfigurationManager.AppSettings;
            // With sender "Wal", the keys read are WalSMTPUsername, WalSMTPPassword and
            // WalSMTPFromEmailAddress. A missing SMTPEnableSSL converts to false.
            return new SMTPSettings
            {
                SMTPServer = settings["SMTPServer"],
                Port = settings["SMTPPort"],
                EnableSSL = Convert.ToBoolean(settings["SMTPEnableSSL"]),
                ReplyTo = settings["SMTPReplyTo"],
                Username = settings[sender + "SMTPUsername"],
                password = settings[sender + "SMTPPassword"],
                FromEmailAddress = settings[sender + "SMTPFromEmailAddress"]
            };
        }
        #endregion

        #region Mail sending
        /// <summary>
        /// Builds and sends one HTML message, and any send failure is discarded.
        /// </summary>
        public static void SendMail_SOLSANIX(SMTPSettings objEmailSettings, EmailData ObjEmailData)
        {
            using (MailMessage message = new MailMessage())
            using (SmtpClient smtp = new SmtpClient(objEmailSettings.SMTPServer, Convert.ToInt32(objEmailSettings.Port)))
            {
                // The From and ReplyTo addresses are parsed outside the try, so an invalid address
                // throws to the caller.
                message.From = new MailAddress(objEmailSettings.FromEmailAddress);
                // Entries are split on semicolons, and empty ones are dropped: "a@x;;b@x;" gives
                // two recipients, and a null field gives none.
                foreach (string toEmail in (ObjEmailData.To ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    message.To.Add(toEmail);
                foreach (string ccEmail in (ObjEmailData.CC ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    message.CC.Add(ccEmail);
                foreach (string bccEmail in (ObjEmailData.BCC ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    message.Bcc.Add(bccEmail);
                message.ReplyToList.Add(new MailAddress(objEmailSettings.ReplyTo, "reply-to"));
                message.Subject = ObjEmailData.Subject;
                message.IsBodyHtml = true;
                message.Body = ObjEmailData.MailBody;
                smtp.EnableSsl = objEmailSettings.EnableSSL;
                smtp.Credentials = new System.Net.NetworkCredential(objEmailSettings.Username, objEmailSettings.password);
                try
                {
                    // Only the send itself is guarded.
                    smtp.Send(message);
                }
                catch (Exception ex)
                {
                    // As in SendMail_SOLSANIXAppRegi, a mail that fails does not fail the job that sends it.
                }
            }
        }

        /// <summary>
        /// Sends through the same path and does not change the message.
        /// </summary>
        public static void SendMail_FLPEMAILOTP(SMTPSettings objEmailSettings, EmailData ObjEmailData)
        {
            SendMail_SOLSANIX(objEmailSettings, ObjEmailData);
        }

        /// <summary>
        /// Uses the store account settings.
        /// </summary>
        internal void SendEmail(EmailData objEmailData)
        {
            SendMail_SOLSANIX(SetSMTPAloeSettings(), objEmailData);
        }
        #endregion

        #region Template mails
        private void DynamicOTPSending(string Name, string OTP, string Email)
        {
            // Fills the OTPEmail template's DistName and OTP placeholders.
            SendOTPTemplate("OTPEmail", "Your Greenleaf Shop Login OTP", Name, OTP, Email);
        }

        private void DynamicResendOTP(string Name, string OTP, string Email)
        {
            SendOTPTemplate("ResendOTPEmail", "Your SOLSANIX Wallet OTP", Name, OTP, Email);
        }

        /// <summary>As DynamicForgotOTPSending: the template's @DistName and @OTP filled, mailed to Email.</summary>
        private static void SendOTPTemplate(string template, string subject, string Name, string OTP, string Email)
        {
            // The values line up with the names by index.
            SendTemplateMail(template, subject, Email, new[] { "DistName", "OTP" }, new[] { Name, OTP });
        }

        /// <summary>Tells the sponsor that the new FBO has joined under them.</summary>
        private void CongratulateSponsorApp(string FBONo, string SponFname, string SponLname, string DistFname, string DistLname, string Address1, string Statename, string Cityname, string CountryName, string Mobile1, string Mobile2, string PinCode, string Email, string SponEmail)
        {
            SendTemplateMail("CongratulateSponsorApp", "CONGRATULATIONS - A NEW FBO HAS JOINED YOUR TEAM", SponEmail,
                new[] { "FBONo", "SponFname", "SponLname", "DistFname", "DistLname", "Address1", "Statename", "Cityname", "CountryName", "Mobile1", "Mobile2", "PinCode", "Email", "SponEmail" },
                new[] { FBONo, SponFname, SponLname, DistFname, DistLname, Address1, Statename, Cityname, CountryName, Mobile1, Mobile2, PinCode, Email, SponEmail });
        }

        /// <summary>Mails a template's description with each placeholder <![CDATA[@name]]> filled with its value, HTML-encoded.</summary>
        private static void SendTemplateMail(string template, string subject, string to, string[] names, string[] values)
        {
            // Loaded fresh for each mail, because filling overwrites the placeholders in the
            // loaded document.
            XDocument doc = XDocument.Load(HostingEnvironment.MapPath("~/XmlSource/PelleNixEmailTemplates.config"));
            foreach (var node in doc.DescendantNodes().OfType<XCData>())
            {
                // "@OTP" trims to "OTP", which has index 1 in the DistName/OTP call and so takes
                // values[1]. Nodes without a leading @ or with an unknown name stay as they are.
                int i = Array.IndexOf(names, node.Value.TrimStart('@'));
                if (node.Value.StartsWith("@") && i >= 0) node.Value = WebUtility.HtmlEncode(values[i]);
            }
            EmailData sMail = new EmailData();
            sMail.To = to;
            sMail.Subject = subject;
            // If no element of that template name exists, LastOrDefault gives null and the mail
            // goes with a null body.
            sMail.MailBody = (string)doc.Descendants("EmailTemplates").Descendants(template).Select(node => node.Element("description")).LastOrDefault();
            SendMail_SOLSANIX(SetSMTPAloeSettings(), sMail);
        }
        #endregion
    }
}
