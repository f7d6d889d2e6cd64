/*
 * Holds everything needed to compose one message: recipients, sender, subject, three body
 * variants, attachments, priority, server, credentials, retry intervals and display flags.
 * Concrete senders derive from it and override Send, which throws NotSupportedException here. The
 * static TextToHtml helper turns plain text into an HTML page that keeps its line breaks. Senders
 * use it for the FormattedText body.
 */
using System;
using System.Net.Mail;
using System.Web;

namespace Mellator.Mail
{
    /// <summary>
    /// This is a handler to data that will be provided for the email file.
    /// </summary>

    public class GenericMailClient
    {

        /// <summary>
        /// The collections are created up front, so callers can add to them without null checks.
        /// </summary>
        public MailRecipients Recipients { get; set; } = new MailRecipients();
        public MailRecipients RecipientsCC { get; set; } = new MailRecipients();
        public MailRecipients RecipientsBCC { get; set; } = new MailRecipients();
        public MailAddress From { get; set; }
        public string ReturnReceiptTo { get; set; }
        public MailPriority Priority { get; set; }
        /// <summary>
        /// Returns the enum name, such as "High".
        /// </summary>
        public string GetPriority
        {
            get { return Priority.ToString(); }
        }
        /// <summary>
        /// Case-insensitive: "HIGH" gives High, while null, "urgent" or any other value gives
        /// Normal.
        /// </summary>
        public void SetPriority(string value)
        {
            switch (value?.ToLower())
            {
                case "high":
                    this.Priority = MailPriority.High;
                    break;
                case "low":
                    this.Priority = MailPriority.Low;
                    break;

                default:
                    this.Priority = MailPriority.Normal;
                    break;
            }
        }
        public bool IncludeSignature { get; set; }
        public string Subject { get; set; }
        public MailBody Body { get; set; } = new MailBody();
        public MailAttachments Attachments { get; set; } = new MailAttachments();
        /// <summary>
        /// OutlookMail sends the item directly when Hidden is set, and otherwise displays it,
        /// modally if Modal is set.
        /// </summary>
        public bool Hidden { get; set; }
        /// <summary>
        /// SmtpMail honours this only when the HTML body is used.
        /// </summary>
        public bool EmbedFiles { get; set; }
        public bool Modal { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public string Server { get; set; }
        /// <summary>
        /// SmtpMail falls back to 25 again when this is zero or negative.
        /// </summary>
        public int Port { get; set; } = 25;

        /// <summary>
        /// The SMTPRETRY text; MailProcessor turns it into RetryIntervals, which Send uses.
        /// </summary>
        public string Retry { get; set; }
        private double[] _RetryIntervals;
        public double[] RetryIntervals
        {
            get
            {
                // Never returns null. An empty array means a single send attempt with no retries.
                return _RetryIntervals == null ? new double[0] : _RetryIntervals;

            }
            set
            {
                _RetryIntervals = value;
            }
        }
        public bool UseSsl { get; set; }

        public virtual void Send()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// text must not be null, because Replace is called on it directly. For "a&lt;b\nc", the
        /// result is &lt;html&gt;&lt;body&gt;&lt;pre&gt;a&amp;lt;b, a newline, then
        /// c&lt;/pre&gt;&lt;/body&gt;&lt;/html&gt;. The pre element keeps the whitespace and line
        /// breaks.
        /// </summary>
        public static string TextToHtml(string text)
        {
            string value = text;

            //convert \r\n and \n to system endline
            value = value.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);


            value =
                 string.Format("<html><body><pre>{0}</pre></body></html>"
                    , HttpUtility.HtmlEncode(value));
            return value;
        }
    }
}
