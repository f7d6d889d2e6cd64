/*
 * Sends a message over SMTP from the settings inherited from GenericMailClient. Send checks From
 * and recipients, copies addresses, subject, priority, body and attachments into an
 * ExtendedMailMessage, then configures an SmtpClient for server, port, SSL and credentials.
 * Delivery is retried after each wait in RetryIntervals; message and client are disposed in the
 * finally block whether or not sending worked. If every attempt fails, the last error text is
 * thrown after cleanup.
 */
using System;
using System.IO;
using System.Net.Mail;
using System.Net;
using System.Net.Mime;
using System.Threading;
using System.Web;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace Mellator.Mail
{
    /// <summary>
    /// Configuration to send email using an SMTP server.
    /// </summary>
    public class SmtpMail : GenericMailClient
    {
        public override void Send()
        {
            bool mailSent = false;

            var msg = new ExtendedMailMessage();
            System.Net.Mail.SmtpClient c = null;
            string lastExceptionMessage = null;
            try
            {

            // Thrown inside the try, so the finally block still disposes the message.
            if (From == null || string.IsNullOrWhiteSpace(From.Address))
                throw new Exception("The 'From' address must be set when sending an email via SMTP.");

            msg.From = From;
            // This header asks the receiving client to send a read notification to
            // ReturnReceiptTo.
            if (!string.IsNullOrEmpty(ReturnReceiptTo))
                msg.Headers.Add("Disposition-Notification-To", ReturnReceiptTo);

            if (Recipients.Count + RecipientsCC.Count + RecipientsBCC.Count == 0)
                throw new Exception("There must be at least one To, CC, or BCC recipient when sending via SMTP.");

            // Unlike the Outlook path, the MailAddress values are used, keeping display names.
            foreach (MailAddress recipient in Recipients.Values)
                msg.To.Add(recipient);
            foreach (MailAddress recipient in RecipientsCC.Values)
                msg.CC.Add(recipient);
            foreach (MailAddress recipient in RecipientsBCC.Values)
                msg.Bcc.Add(recipient);

            msg.Priority = Priority;
            msg.Subject = Subject;

            // Only an HTML body goes through EmbedFiles; FormattedText is converted to HTML, and
            // otherwise Text is sent as plain text, even when empty.
            if (!string.IsNullOrEmpty(Body.HTML))
            {
                msg.Body = Body.HTML;
                msg.IsBodyHtml = true;

                if (EmbedFiles)
                    msg.EmbedFiles();
            }
            else if (!string.IsNullOrEmpty(Body.FormattedText))
            {
                msg.IsBodyHtml = true;
                msg.Body = TextToHtml(Body.FormattedText);
            }
            else
            {
                msg.Body = Body.Text;
                msg.IsBodyHtml = false;
            }

            foreach (MailAttachment attachment in Attachments.Values)
            {
                // Every attachment goes as application/unknown, not inline, under its chosen name.
                var att = new System.Net.Mail.Attachment(attachment.File.FullName, new System.Net.Mime.ContentType("application/unknown"));
                att.ContentDisposition.FileName = attachment.Name;
                att.Name = attachment.Name;
                att.ContentDisposition.Inline = false;
                
                msg.Attachments.Add(att);
            }

            // Replaces the static, process-wide callback: a server certificate is accepted only
            // when there are no policy errors.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = delegate (object s, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) { return sslPolicyErrors == SslPolicyErrors.None; };

            c = new System.Net.Mail.SmtpClient(Server);
            c.EnableSsl = UseSsl;

            // SecurityProtocol is also static and is changed only when SSL is requested.
            if (UseSsl)
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12 | System.Net.SecurityProtocolType.Tls13;

            // Zero or negative ports fall back to 25.
            if (Port <= 0)
                c.Port = 25;
            else
                c.Port = Port;

            // Without a user name, the running account's default network credentials are sent.
            if (!string.IsNullOrEmpty(User))
                c.Credentials = new System.Net.NetworkCredential(User, Password);
            else
                c.Credentials = System.Net.CredentialCache.DefaultNetworkCredentials;

            // One first try plus one retry per RetryIntervals entry, each wait in seconds: with
            // {5, 30}, failures sleep 5 s, then 30 s, and the third failure ends the loop with
            // attempt 3; an empty array allows a single try.
            var attempt = 0;

            do
            {
                try
                {
                    c.Send(msg);
                    mailSent = true;
                }
                catch (Exception ex)
                {
                    attempt++;
                    // Keeps only the latest failure, adding the inner exception's message on a new
                    // line.
                    lastExceptionMessage = ex.Message + (ex.InnerException != null ? Environment.NewLine + ex.InnerException.Message : "");

                    if (attempt <= RetryIntervals.Length)
                        Thread.Sleep((int)(RetryIntervals[attempt - 1] * 1000));
                }
            } while (!mailSent && attempt <= RetryIntervals.Length);
            }
            finally
            {
                msg.Dispose();
                if (c != null) c.Dispose();
            }
        
            // Raised after the finally block, so message and client are already disposed.
            if (!mailSent)
                throw new Exception("Email was not sent." + (string.IsNullOrEmpty(lastExceptionMessage) ? "" : Environment.NewLine + lastExceptionMessage));
        }
    }
}
