/*
 * Names the ways a mail can be handed off for sending.
 */
using System.Net.Mail;
using System.Net.Mime;
using System.Web;

namespace Mellator.Mail
{
    public enum MailClientType
    {
        Auto,
        MAPI,
        SMTP,
        Outlook,
        MailTo
    }
}
