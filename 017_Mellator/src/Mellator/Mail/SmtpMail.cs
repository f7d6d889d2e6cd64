/*
 * Sends a message with System.Net.Mail.SmtpClient. Send first checks that From is set and that
 * there is at least one recipient. It copies the fields into an ExtendedMailMessage and chooses
 * the body in the order HTML, FormattedText, Text. When EmbedFiles is set, local files referenced
 * from the HTML are embedded. Each attachment is added as a non-inline application/unknown part.
 * The client is then set up with server, port, SSL and credentials, and sends with a retry after
 * each interval in RetryIntervals. The message and client are disposed in finally. Only after that
 * is a failure raised, carrying the last error.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Threading;

namespace Mellator.Mail
{
    class SmtpMail : GenericMailClient
    {

        public override void Send()
        {
            bool success = false;


            ExtendedMailMessage message = new ExtendedMailMessage();
            SmtpClient smtpClient = null;
            try
            {

            // The checks sit inside the try so the message is disposed even when they throw.
            if (this.From == null || string.IsNullOrWhiteSpace(this.From.Address))
            {
                throw new Exception("The 'From' address must be set when sending an email via SMTP.");
            }

            message.From = this.From;


            if (this.Recipients.Count + this.RecipientsCC.Count + this.RecipientsBCC.Count == 0)
            {
                throw new Exception("There must be at least one To, CC, or BCC recipient when sending via SMTP.");
            }

            foreach (MailAddress address in this.Recipients.Values)
            {
                message.To.Add(address);
            }

            foreach (MailAddress address in this.RecipientsCC.Values)
            {
                message.CC.Add(address);
            }

            foreach (MailAddress address in this.RecipientsBCC.Values)
            {
                message.Bcc.Add(address);
            }


            message.Priority = this.Priority;
            message.Subject = this.Subject;

            if (!string.IsNullOrEmpty(this.Body.HTML))
            {
                message.Body = this.Body.HTML;
                message.IsBodyHtml = true;
                // Embedding adds an HTML alternate view with linked resources; Body still holds
                // the original HTML.
                if (EmbedFiles) message.EmbedFiles();
            }
            
            else if (!string.IsNullOrEmpty(this.Body.FormattedText))
            {

                message.IsBodyHtml = true;
                message.Body = TextToHtml(this.Body.FormattedText);
            }
            else
            {
                message.Body = this.Body.Text;
                message.IsBodyHtml = false;
            }

            foreach (MailAttachment attachment in this.Attachments.Values)
            {

                System.Net.Mail.Attachment attacher = new System.Net.Mail.Attachment(attachment.File.FullName, new System.Net.Mime.ContentType("application/unknown"));
                // The file's own name is used here, not MailAttachment.Name.
                attacher.ContentDisposition.FileName = attachment.File.Name;
                attacher.ContentDisposition.Inline = false;
                message.Attachments.Add(attacher);
            }
            smtpClient = new SmtpClient(this.Server);
            smtpClient.EnableSsl = this.UseSsl;

            // Zero or a negative port falls back to 25.
            if (this.Port <= 0)
                smtpClient.Port = 25;
            else
                smtpClient.Port = this.Port;

            // With no user set, the credentials of the current Windows identity are sent.
            if (!string.IsNullOrEmpty(this.User))
                smtpClient.Credentials = new NetworkCredential(this.User, this.Password);
            else
                smtpClient.Credentials = CredentialCache.DefaultNetworkCredentials;

            // Total attempts are RetryIntervals.Length + 1. With intervals {5, 30}, the first
            // failure waits 5 s and the second waits 30 s. After the third failure retries is 3,
            // which exceeds 2, so there is no wait and the loop ends.
            int retries = 0;

            string error = null;
            do
            {
                try
                {
                    smtpClient.Send(message);
                    success = true;
                }
                catch (Exception exc)
                {
                    retries++;
                    // Only the last attempt's error is kept, including one level of inner
                    // exception.
                    error = exc.Message + (exc.InnerException != null ? (Environment.NewLine + exc.InnerException.Message) : "");
                    if (retries <= this.RetryIntervals.Length)
                        Thread.Sleep((int)(this.RetryIntervals[retries - 1] * 1000));
                }
            } while (!success && retries <= RetryIntervals.Length);
            }
            finally
            {
                if (smtpClient != null) smtpClient.Dispose();
                message.Dispose();
            }

            // Raised after finally, so the client and message are already disposed.
            if (!success)
                throw new Exception("Email was not sent." + (string.IsNullOrEmpty(error) ? "" : Environment.NewLine + error));


        }



    }
}
