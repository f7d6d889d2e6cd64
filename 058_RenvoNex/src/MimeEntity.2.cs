/*
 * Extends a MIME entity built on Outlook header collections. It adds a check for whether the
 * content type marks the entity as S/MIME, and a way to replace the entity's source stream.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using RenvoNex.Outlook;

internal class MimeEntity : MimeEntity2 {
    internal MimeEntity(OutlookHeaderCollection outlookHeaders) {
        if (outlookHeaders == null) {
            throw new ArgumentNullException("outlookHeaders");
        }
        // This constructor stores the headers in the inherited field itself and does not pass them
        // to a base constructor.
        headers = outlookHeaders;
    }
    internal MimeEntity(OutlookHeaderCollection outlookHeaders, Collection<MimeEntity3> children)
        : base(outlookHeaders, children) {
    }
    public bool IsSecureMime {
        get {
            RenvoNex.ContentType contentType = GetContentType();
            if (contentType == null) {
                return false;
            }
            // The check is case-insensitive and matches exactly three media types: both PKCS#7
            // MIME forms and multipart/signed.
            return contentType.MediaType.Equals("application/pkcs7-mime", StringComparison.OrdinalIgnoreCase)
                || contentType.MediaType.Equals("application/x-pkcs7-mime", StringComparison.OrdinalIgnoreCase)
                || contentType.MediaType.Equals("multipart/signed", StringComparison.OrdinalIgnoreCase);
        }
    }

    internal void ReplaceStream(Stream s) {
        if (SourceStream != null) {
            // The current stream is closed before the new one is assigned. Passing null therefore
            // just closes and clears the stream.
            SourceStream.Close();
            SourceStream = null;
        }
        SourceStream = s;
    }
}
