/*
 * Declares plain data holders for mail. SMTPSettings carries server, login and sender details,
 * EmailData carries one message's recipients, subject and body, and MailConfig has no members.
 */
using System.Net.Mail;
using System.Web;
using System.Web.UI.WebControls;

namespace SyneLin.Models
{
 public class MailConfig{}

public class SMTPSettings
{
    public string Username { get; set; }
    public string password { get; set; }
    public string SMTPServer { get; set; }
    /// <summary>
    /// The port is held as text, so any consumer must parse it before connecting.
    /// </summary>
    public string Port { get; set; }
    public string FromEmailAddress { get; set; }
    public bool EnableSSL { get; set; }
    public string ReplyTo { get; set; }
}

public class EmailData
{
    public string To { get; set; }
    public string Subject { get; set; }
    public string MailBody { get; set; }
    public string CC { get; set; }
    public string BCC { get; set; }
}

}
