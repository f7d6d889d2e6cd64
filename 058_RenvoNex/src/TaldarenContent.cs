/*
 * Represents a multipart MIME body whose headers are an Outlook header collection. It adds a check
 * for PKCS7 signed or encrypted content and a way to swap the body stream.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using RenvoNex.Outlook;

internal class TaldarenContent : MimeMultipart
{
    internal TaldarenContent(OutlookHeaderCollection outlookHeaders)
    {
        // A null collection is rejected here instead of being stored in Headers.
        if (outlookHeaders == null)
            throw new ArgumentNullException("outlookHeaders");

        Headers = outlookHeaders;
    }

    internal TaldarenContent(OutlookHeaderCollection outlookHeaders, Collection<MailPart> entities)
        : base(outlookHeaders, entities)
    {
    }

    /// <summary>
    /// Gets whether or not the body is signed or encoded to PKCS7.
    /// </summary>
    public bool IsSecured
    {
        get
        {
            // A missing content type counts as not secured. Otherwise the media type is matched,
            // ignoring case, against two PKCS7 types and multipart/signed.
            RenvoNex.ContentType contentType = ContentType();
            if (contentType == null)
                return false;

            if (contentType.MediaType.Equals("application/pkcs7-mime", StringComparison.OrdinalIgnoreCase))
                return true;

            if (contentType.MediaType.Equals("application/x-pkcs7-mime", StringComparison.OrdinalIgnoreCase))
                return true;

            return contentType.MediaType.Equals("multipart/signed", StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Save a stream for the body.
    /// </summary>
    /// <param name="stream">Open, available stream.</param>
    internal void ReplaceStream(Stream stream)
    {
        // Any stream already held is closed before the new one is kept.
        if (bodyStream != null)
        {
            bodyStream.Close();
            bodyStream = null;
        }
        bodyStream = stream;
    }
}
