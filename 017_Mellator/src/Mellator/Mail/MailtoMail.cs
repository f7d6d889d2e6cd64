using System.Net.Mail;
using System.Linq;

namespace Mellator.Mail {
    internal class MailtoMail : GenericMailClient  {
        public override void Send() {
            // Only the first recipient is used; with none, the mailto address stays empty.
            string recipient = this.Recipients.Count > 0 ? this.Recipients.ElementAt(0).Value.Address : string.Empty;
            string subject = this.Subject;
            string body = string.Empty;
            // The first non-empty body wins: HTML, then formatted text, then plain text. If all
            // are empty, the body is empty.
            if (!string.IsNullOrEmpty(this.Body.HTML)) {
                body = this.Body.HTML; // html is best to send as event the UNIX client can read it
            }
            else if (!string.IsNullOrEmpty(this.Body.FormattedText)) {
                body = this.Body.FormattedText;
            }
            else if (!string.IsNullOrEmpty(this.Body.Text)) {
                body = this.Body.Text;
            }

            string url = @"mailto:" + recipient + "?Subject=" + EscapeField(subject) + "&Body=" + EscapeField(body);
            // Only the first attachment's full path is added.
            if (this.Attachments.Count > 0) url = url + "&Attachment=" + this.Attachments.ElementAt(0).Value.File.FullName;
            // Starting a mailto URL hands it to whatever program is registered for that scheme.
            System.Diagnostics.Process.Start(url);
        }

        // "&", "?", "#" and line breaks would end the field or the link, so they are percent-encoded.
        static string EscapeField(string text) {
            return (text ?? string.Empty).Replace("&", "%26").Replace("?", "%3F").Replace("#", "%23").Replace("\r", "%0D").Replace("\n", "%0A");
        }
    }
}
