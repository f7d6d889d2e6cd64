/*
 * Extracts a message's plain-text and HTML content and builds a filtered copy of the message from
 * load options. For content, it falls back from the Body and HtmlBody properties to the first body
 * part whose media type matches. GetOptions turns the isOpenOnDemand and isStrict flags into
 * LoadOptions, which ApplyOptions then applies to a clone rather than to the message itself. A
 * nested enumerator lets the message be enumerated as a sequence that holds only itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Web.Services.Protocols;
using Spire.License;
internal partial class MailMessage2 : IDisposable, IMailItem, IAttachmentHolder, System.Runtime.Serialization.ISerializable, System.Collections.Generic.IEnumerable<MailMessage2>
{
    /// <summary>
    /// Returns Body when it has text. Otherwise it decodes the first body part whose media type is
    /// exactly "text/plain" (a case-sensitive compare), and returns an empty string when there is
    /// no such part.
    /// </summary>
    private string ReadPlainText()
    {
        string body = this.Body;
        if (!string.IsNullOrEmpty(body))
        {
            return body;
        }

        for (int index = 0; index < this.BodyParts().Count; index++)
        {
            if (string.Compare(this.BodyParts()[index].ContentType().MediaType, "text/plain") != 0)
            {
                continue;
            }

            string text;
            try
            {
                // Seek failures are ignored, so a non-seekable stream is still read from its
                // current position.
                try
                {
                    this.BodyParts()[index].ContentStream().Seek(0L, System.IO.SeekOrigin.Begin);
                }
                catch
                {
                }

                // A part whose charset gives no encoding is read as UTF-8.
                System.Text.Encoding decoder = this.BodyParts()[index].Charset().ToEncoding() ?? System.Text.Encoding.UTF8;
                System.IO.StreamReader reader = new System.IO.StreamReader(this.BodyParts()[index].ContentStream(), decoder);
                text = reader.ReadToEnd();
            }
            finally
            {
                // Rewinding again in finally leaves the stream at its start for later readers,
                // even if decoding throws.
                try
                {
                    this.BodyParts()[index].ContentStream().Seek(0L, System.IO.SeekOrigin.Begin);
                }
                catch
                {
                }
            }

            // Only the first matching part is returned; any later text/plain parts are ignored.
            return text;
        }

        return string.Empty;
    }

    /// <summary>
    /// Mirrors ReadPlainText for "text/html", but checks CanSeek instead of catching Seek errors,
    /// so a non-seekable stream is read from where it is without rewinding.
    /// </summary>
    private string ReadHtmlContent()
    {
        string body = HtmlBody;
        if (!string.IsNullOrEmpty(body))
        {
            return body;
        }

        for (int index = 0; index < this.BodyParts().Count; index++)
        {
            if (string.Compare(this.BodyParts()[index].ContentType().MediaType, "text/html") != 0)
            {
                continue;
            }

            string text;
            try
            {
                if (this.BodyParts()[index].ContentStream().CanSeek)
                {
                    this.BodyParts()[index].ContentStream().Seek(0L, System.IO.SeekOrigin.Begin);
                }

                System.Text.Encoding decoder = this.BodyParts()[index].Charset().ToEncoding() ?? System.Text.Encoding.UTF8;
                System.IO.StreamReader reader = new System.IO.StreamReader(this.BodyParts()[index].ContentStream(), decoder);
                text = reader.ReadToEnd();
            }
            finally
            {
                if (this.BodyParts()[index].ContentStream().CanSeek)
                {
                    this.BodyParts()[index].ContentStream().Seek(0L, System.IO.SeekOrigin.Begin);
                }
            }

            return text;
        }

        return string.Empty;
    }

    /// <summary>
    /// FormatHtml runs the HTML formatter on the clone. Unless KeepAllAttachments is set, every
    /// attachment whose disposition is not inline is dropped from the clone.
    /// </summary>
    private MailMessage2 ApplyOptions(LoadOptions options)
    {
        MailMessage2 copy = Clone();
        if ((options & LoadOptions.FormatHtml) == LoadOptions.FormatHtml)
        {
            new EmailHtmlFormatter().Format(copy);
        }

        if ((options & LoadOptions.KeepAllAttachments) != LoadOptions.KeepAllAttachments)
        {
            // Walking backwards keeps RemoveAt from shifting attachments not yet checked; with
            // three attachments, removing index 2 leaves indices 0 and 1 in place.
            for (int index = copy.Attachments.Count - 1; index >= 0; index--)
            {
                if (!copy.Attachments[index].Headers().Disposition().IsInline())
                {
                    copy.Attachments.RemoveAt(index);
                }
            }
        }

        // The MIME version header is set to "1.0" whatever the options are.
        copy.OutlookHeaders[AttributeKeys.GetKey(SearchScope.MimeVersion)] = "1.0";
        return copy;
    }

    /// <summary>
    /// With both flags false the result is LoadOptions.None, which makes ApplyOptions skip HTML
    /// formatting and drop non-inline attachments.
    /// </summary>
    private LoadOptions GetOptions()
    {
        LoadOptions options = LoadOptions.None;
        if (isOpenOnDemand)
        {
            options |= LoadOptions.FormatHtml;
        }

        if (isStrict)
        {
            options |= LoadOptions.KeepAllAttachments;
        }

        return options;
    }

    static MailMessage2()
    {
        isInitialized = true;
    }

    /// <summary>
    /// Enumerates the message as a one-item sequence: the first MoveNext returns true, and each
    /// later call returns false until Reset.
    /// </summary>
    private class MailMessageEnumerator : System.Collections.Generic.IEnumerator<MailMessage2>
    {
        private MailMessage2 collection;
        private bool started;
        public MailMessageEnumerator(MailMessage2 message)
        {
            collection = message;
            started = false;
        }

        MailMessage2 System.Collections.Generic.IEnumerator<MailMessage2>.Current
        {
            get
            {
                // Current returns the message even before MoveNext is called.
                return collection;
            }
        }

        object System.Collections.IEnumerator.Current
        {
            get
            {
                return collection;
            }
        }

        public bool MoveNext()
        {
            if (!started)
            {
                started = true;
                return true;
            }

            return false;
        }

        public void Reset()
        {
            started = false;
        }

        public void Dispose()
        {
        }
    }
}
