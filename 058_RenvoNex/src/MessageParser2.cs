/*
 * Validates the structure of a MIME message read from a stream and returns the problems it finds
 * as a MailAddressList of AttachmentInfo entries, each tagged with a kind and the current
 * lineNumber. ParseMessage checks the top-level content, transfer-encoding and address headers.
 * For a multipart message it then calls ParseBodyPart once per part. ParseBodyPart checks a part's
 * headers and recurses with the nested boundary when that part is itself multipart. The errors
 * list and the allowsEightBit flag are shared state: ParseMessage resets both, each body part
 * resets allowsEightBit, and the overridden ValidateUnencodedText reads them to report non-ASCII
 * bytes.
 */
using System;
using System.IO;
using System.Text;

/// <summary>
/// Overrides two MimeReaderBase hooks so that line counting and character checks feed the same
/// errors list that ParseMessage fills.
/// </summary>
internal sealed class MessageParser2 : MimeReaderBase
{
    /// <summary>
    /// Incremented by ReadCountedByte each time the base read returns a positive count, and stamped
    /// on every error recorded, so each entry carries the count reached when it was found.
    /// </summary>
    private int lineNumber;
    /// <summary>
    /// Starts as a new empty list on each ParseMessage call; ValidateUnencodedText also reads its
    /// last entry to avoid duplicate reports.
    /// </summary>
    private MailAddressList errors;
    /// <summary>
    /// True means bytes above 0x7F are accepted; any Content-Transfer-Encoding other than 8bit or
    /// binary sets it false.
    /// </summary>
    private bool allowsEightBit = true;

    public MessageParser2(Stream stream)
        : base(stream)
    {
    }

    /// <summary>
    /// Reads header fields until pgk() returns true or pgq() returns null, so only headers before
    /// that point are checked; the returned list is empty when nothing was recorded.
    /// </summary>
    public MailAddressList ParseMessage()
    {
        /*
		 This method checks the structure of a MIME message. The format of a MIME message is as follows.

		         multipart-body := [dash-boundary CRLF body-part]
			                   *encapsulation
			                   close-delimiter transport-padding
			                   [CRLF epilogue]

		   body-part := [body-headers CRLF CRLF body-data]

		   header := fieldName ':' body-data
		 */

        Attachment3 header//header field can be header or body-part.
            ;
        errors = new MailAddressList()//We collect all errors in errors.
            ;
        // Reset here so the encoding state left by an earlier call does not affect this message's
        // header scan.
        allowsEightBit = true;
        byte[] boundary//boundary saves the boundary string.
            = null;
        bool isMultipart = false;
        while (!pgk())
        {
            header = pgq();
            if (header == null)
            {
                break;
            }
            // CR and LF are stripped so a folded header becomes one line, e.g.
            // "multipart/mixed;\r\n boundary=x" becomes "multipart/mixed; boundary=x"; a header
            // with null Data is treated as empty.
            string headerValue = (header.Data != null) ? (MimeParser.DefaultEncoding().GetString(header.Data).Replace("\r", string.Empty).Replace("\n", string.Empty)) : (string.Empty);
            string message;
            // Header names match case-insensitively; names not listed below are read but not
            // checked.
            switch (header.Name.ToLower())
            {
                case "content-type":
                    if (string.IsNullOrEmpty(headerValue))
                    {
                        message = string.Format("{0} header is empty.", "messageImpl's content-type");
                        errors.Add(new AttachmentInfo(AttachmentContent.InvalidHeader, lineNumber, message));
                        break;
                    }
                    try
                    {
                        RenvoNex.ContentType contentType = new RenvoNex.ContentType(headerValue);
                        // Only a multipart media type needs a boundary; other types are just
                        // parsed, and a FormatException from parsing is recorded below.
                        if (contentType.MediaType.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase))
                        {
                            isMultipart = true;
                            // isMultipart stays true even without a boundary, so the body is still
                            // scanned for parts.
                            if (string.IsNullOrEmpty(contentType.Boundary))
                            {
                                message = "Boundary parameter can not in multipart content type.";
                                errors.Add(new AttachmentInfo(AttachmentContent.InvalidHeader, lineNumber, message));
                            }
                            else
                            {
                                boundary = Encoding.ASCII.GetBytes(contentType.Boundary);
                            }
                        }
                    }
                    catch (FormatException ex)
                    {
                        errors.Add(new AttachmentInfo(AttachmentContent.InvalidHeader, lineNumber, ex.Message));
                    }
                    break;
                case "content-disposition":
                    if (string.IsNullOrEmpty(headerValue))
                    {
                        message = string.Format("{0} header is empty.", "messageImpl's content-disposition");
                        errors.Add(new AttachmentInfo(AttachmentContent.InvalidHeader, lineNumber, message));
                        break;
                    }
                    try
                    {
                        new ContentDisposition(headerValue);
                    }
                    catch (FormatException ex)
                    {
                        errors.Add(new AttachmentInfo(AttachmentContent.InvalidHeader, lineNumber, ex.Message));
                    }
                    break;
                case "from":
                case "resent-from":
                    // Empty address headers are skipped without an error, unlike empty content
                    // headers.
                    if (string.IsNullOrEmpty(headerValue))
                    {
                        break;
                    }
                    // From and Resent-From use the looser mailbox check; the validator returns a
                    // format string whose {0} is filled with the header name as written.
                    string mailboxError = AddressHeaderValidator.ValidateMailboxHeader(headerValue);
                    if (!string.IsNullOrEmpty(mailboxError))
                    {
                        message = string.Format(mailboxError, header.Name);
                        errors.Add(new AttachmentInfo(AttachmentContent.InvalidAddress, lineNumber, message));
                    }
                    break;
                case "to":
                case "cc":
                case "bcc":
                case "reply-to":
                case "resent-to":
                case "resent-cc":
                case "resent-bcc":
                case "resent-reply-to":
                    if (string.IsNullOrEmpty(headerValue))
                    {
                        break;
                    }
                    // Recipient and reply headers use the strict check; a null or empty result
                    // means the value passed.
                    string addressError = AddressHeaderValidator.ValidateStrictMailboxHeader(headerValue);
                    if (!string.IsNullOrEmpty(addressError))
                    {
                        message = string.Format(addressError, header.Name);
                        errors.Add(new AttachmentInfo(AttachmentContent.InvalidAddress, lineNumber, message));
                    }
                    break;
                case "content-transfer-encoding":
                    if (string.IsNullOrEmpty(headerValue))
                    {
                        message = string.Format("{0} header is empty.", "\"Content-Transfer-Encoding\"");
                        errors.Add(new AttachmentInfo(AttachmentContent.InvalidHeader, lineNumber, message));
                        break;
                    }
                    // Compared after lowercasing only, without trimming: "8BIT" allows 8-bit
                    // bytes, while values such as 7bit, base64 or quoted-printable turn the check
                    // on.
                    switch (headerValue.ToLower())
                    {
                        case "8bit":
                        case "binary":
                            allowsEightBit = true;
                            break;
                        default:
                            allowsEightBit = false;
                            break;
                    }
                    break;
            }
        }

        // After this, pgp receives a non-null array for single-part messages as well.
        if (boundary == null)
        {
            boundary = new byte[100];
            new Random().NextBytes(boundary);
        }
        pgp(boundary);
        if (isMultipart)
        {
            // Each call handles one body part; the loop ends when ParseBodyPart returns false or
            // pgl() returns true.
            while (ParseBodyPart(boundary) && !pgl())
            {
            }
            // If pgl() is still false after the loop, an error naming the boundary is recorded.
            if (!pgl())
            {
                string message = string.Format("Missing closing boundary line \"{0}\"", Encoding.ASCII.GetString(boundary));
                errors.Add(new AttachmentInfo(AttachmentContent.InvalidHeader, lineNumber, message));
            }
        }

        return errors;
    }

    /// <summary>
    /// Passes base.pgp()'s count through unchanged; a zero or negative count leaves lineNumber as
    /// it is.
    /// </summary>
    protected override int ReadCountedByte()
    {
        int count = base.pgp();
        if (count > 0)
        {
            lineNumber++;
        }
        return count;
    }

    /// <summary>
    /// Runs the base check first, then, only when allowsEightBit is false, reports a byte from
    /// pgo() above 0x7F.
    /// </summary>
    protected override void ValidateUnencodedText()
    {
        base.pgs();
        if (allowsEightBit == false)
        {
            if (pgo() <= 0x7F)
            {
                return;
            }
            // At most one such error per line: if the last recorded error of any kind has
            // GetIndex() equal to the current lineNumber, nothing is added.
            if (errors.Count > 0 && errors[errors.Count - 1].GetIndex() == lineNumber)
            {
                return; //We have checked this line and there is no need to check again.
            }
            string message = string.Format("Invalid unencoded non-ASCII character.");
            errors.Add(new AttachmentInfo(AttachmentContent.InvalidCharacter, lineNumber, message));
        }//if
    }

    /// <summary>
    /// cHECK MIME HEADERS.
    /// </summary>
    private bool ParseBodyPart(byte[] expectedBoundary)
    {
        // Rejects a null boundary before anything is read.
        if (expectedBoundary == null)
        {
            throw new ArgumentNullException("expectedBoundary");
        }
        // Returning false ends the caller's loop over parts.
        if (pgk())
        {
            return false;
        }
        try
        {
            // A FormatException from the boundary read is recorded and this part is still scanned.
            pgs(expectedBoundary);
        }
        catch (FormatException ex)
        {
            errors.Add(new AttachmentInfo(AttachmentContent.InvalidHeader, lineNumber, ex.Message));
        }
        // When pgl() is true here, the caller's loop ends without reading headers.
        if (pgl())
        {
            return false;
        }

        // Each part starts with 8-bit bytes allowed unless its own Content-Transfer-Encoding says
        // otherwise.
        allowsEightBit = true;
        byte[] boundary = null;//expect boundary in mime messages.
        bool isMultipart = false;

        while (!pgk())
        {
            Attachment3 header//header field can be header or body-part.
                = pgq();
            if (header == null)
            {
                break;
            }
            string headerValue//headerValue is the header value of header.
                = (header.Data != null) ? (MimeParser.DefaultEncoding().GetString(header.Data).Replace("\r", string.Empty).Replace("\n", string.Empty)) : (string.Empty);
            string message;
            // Only content headers are checked inside parts; address headers are not validated
            // here.
            switch (header.Name.ToLower())
            {
                case "content-type":
                    if (string.IsNullOrEmpty(headerValue))
                    {
                        message = string.Format("{0} header is empty.", "Content-type");
                        errors.Add(new AttachmentInfo(AttachmentContent.InvalidHeader, lineNumber, message));
                        break;
                    }
                    try
                    {
                        RenvoNex.ContentType contentType = new RenvoNex.ContentType(headerValue);
                        if (contentType.MediaType.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase))
                        {
                            isMultipart = true;
                            if (string.IsNullOrEmpty(contentType.Boundary))
                            {
                                message = "Boundary parameter can not in multipart content type.";
                                errors.Add(new AttachmentInfo(AttachmentContent.InvalidHeader, lineNumber, message));
                                // This break leaves only the switch; boundary stays null and is
                                // filled with random bytes below.
                                break;
                            }
                            boundary = Encoding.ASCII.GetBytes(contentType.Boundary);
                        }
                    }
                    catch (FormatException ex)
                    {
                        errors.Add(new AttachmentInfo(AttachmentContent.InvalidHeader, lineNumber, ex.Message));
                    }
                    break;
                case "content-disposition":
                    if (string.IsNullOrEmpty(headerValue))
                    {
                        message = string.Format("{0} header is empty.", "Content-disposition");
                        errors.Add(new AttachmentInfo(AttachmentContent.InvalidHeader, lineNumber, message));
                        break;
                    }
                    try
                    {
                        new ContentDisposition(headerValue);
                    }
                    catch (FormatException ex)
                    {
                        errors.Add(new AttachmentInfo(AttachmentContent.InvalidHeader, lineNumber, ex.Message));
                    }
                    break;
                case "content-transfer-encoding":
                    if (string.IsNullOrEmpty(headerValue))
                    {
                        message = string.Format("{0} header is empty.", "\"Content-Transfer-Encoding\"");
                        errors.Add(new AttachmentInfo(AttachmentContent.InvalidHeader, lineNumber, message));
                        break;
                    }
                    switch (headerValue.ToLower())
                    {
                        case "8bit":
                        case "binary":
                            allowsEightBit = true;
                            break;
                        default:
                            allowsEightBit = false;
                            break;
                    }
                    break;
            }
        }

        if (isMultipart && boundary == null)
        {
            // A multipart part without a boundary gets 100 random bytes, as the message itself
            // does, so the nested scan has a delimiter that no real line is likely to match.
            boundary = new byte[100];
            new Random().NextBytes(boundary);
        }
        // A multipart part reads its body with its own boundary; any other part uses the enclosing
        // one.
        pgp(isMultipart ? boundary : expectedBoundary);
        if (isMultipart)
        {
            // Nested parts are checked with this part's boundary, one recursive call per nesting
            // level.
            while (ParseBodyPart(boundary) && !pgl())
            {
            }
            if (!pgl())
            {
                string message = string.Format("Missing closing boundary line \"{0}\"", Encoding.ASCII.GetString(boundary));
                errors.Add(new AttachmentInfo(AttachmentContent.InvalidHeader, lineNumber, message));
            }
            // Called only after a nested multipart's parts are done, before control returns to the
            // enclosing loop.
            pgm(false);
        }
        // Returning true lets the caller try the next part.
        return true;
    }
}
