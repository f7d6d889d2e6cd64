/*
 * Walks a MIME message from a stream and collects structural, address and transfer-encoding
 * problems into a CalendarPropertyCollection instead of throwing. Validate reads and checks the
 * top-level headers, then reads the body up to a boundary. For multipart messages it calls
 * ValidateMessage repeatedly; each call consumes a delimiter, checks that part's headers and
 * recurses into nested multiparts. vResult, _totalBytes and allowUnencodedNonAscii are shared by
 * every level of that recursion, so all errors land in one collection tagged with the running byte
 * count. The overrides of ReadNextCharacter and ValidateUnencodedText extend the base reader to
 * count bytes and flag raw non-ASCII.
 */
using System;
using System.IO;
using System.Text;
using RenvoNex;
using RenvoNex.Implementation.Messages;

internal sealed class MimeStructureValidator : MimeStreamReader
{
    /// <summary>
    /// Running count of positive values returned through ReadNextCharacter, used as the position
    /// stored with each reported error.
    /// </summary>
    private int _totalBytes;
    /// <summary>
    /// Collection every check appends to; Validate creates it anew, so a second Validate call
    /// starts with an empty result.
    /// </summary>
    private CalendarPropertyCollection vResult;
    /// <summary>
    /// Whether bytes above 127 are accepted in body text; it becomes false when the current
    /// Content-Transfer-Encoding is anything other than 8bit or binary.
    /// </summary>
    private bool allowUnencodedNonAscii = true;

    public MimeStructureValidator(Stream input)
        : base(input)
    {

    }

    /// <summary>
    /// Validates the whole message and returns every problem found; an empty collection means
    /// nothing was detected. It must run before the other members because it creates the vResult
    /// they write to.
    /// </summary>
    public CalendarPropertyCollection Validate()
    {
        MailHeader header;
        string headerContent = string.Empty;
        string contentType = string.Empty;
        string ctHeaderErrMsg = string.Empty, cdErrMsg = string.Empty, contentTransferEncoding = string.Empty;
        string errorMsg;
        vResult = new CalendarPropertyCollection();
        // Reset so that a message without a Content-Transfer-Encoding header accepts raw
        // non-ASCII.
        allowUnencodedNonAscii = true;
        byte[] boundaryBytes = null;
        bool multipartValidation = false;
        // The header loop ends at end of stream or when ReadHeader returns null, which it treats
        // as the end of the header block.
        while (!IsEndOfStream())
        {
            header = ReadHeader();
            if (header == null)
            {
                break;
            }
            // Line breaks are stripped so folded values join, e.g. "multipart/mixed;" CRLF "
            // boundary=b1" becomes "multipart/mixed; boundary=b1".
            headerContent = (header.Data == null) ? string.Empty : MimeReader.GetDefaultEncoding().GetString(header.Data).Replace("\r", string.Empty).Replace("\n", string.Empty);
            contentType = headerContent;
            // Header names are matched case-insensitively through ToLower; unlisted headers are
            // ignored.
            switch (header.Name.ToLower())
            {
                case "content-type":
                    if (!string.IsNullOrEmpty(contentType))
                    {
                        try
                        {
                            ContentType contenttype = new ContentType(contentType);
                            // Only multipart media types need a boundary; other types only have to
                            // parse.
                            if (contenttype.MediaType.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase))
                            {
                                multipartValidation = true;
                                if (!string.IsNullOrEmpty(contenttype.Boundary))
                                {
                                    // The boundary is kept as ASCII bytes for matching against the
                                    // raw stream; if Content-Type appears twice, the later
                                    // boundary overwrites the earlier one.
                                    boundaryBytes = Encoding.ASCII.GetBytes(contenttype.Boundary);
                                }
                                else
                                {
                                    ctHeaderErrMsg = "Boundary parameter can not in multipart content type.";
                                    vResult.Add(new CalendarProperty(EmlValidationErrorType.MessageStructureError, _totalBytes, ctHeaderErrMsg));
                                }
                            }
                        }
                        catch (FormatException fe)
                        {
                            // Parse failures become MessageStructureError entries carrying the
                            // exception text, and validation goes on.
                            vResult.Add(new CalendarProperty(EmlValidationErrorType.MessageStructureError, _totalBytes, fe.Message));
                        }
                    }
                    else
                    {
                        errorMsg = "messageImpl's content-type";
                        ctHeaderErrMsg = string.Format("{0} header is empty.", errorMsg);
                        vResult.Add(new CalendarProperty(EmlValidationErrorType.MessageStructureError, _totalBytes, ctHeaderErrMsg));
                    }
                    break;
                case "content-disposition":
                    if (!string.IsNullOrEmpty(contentType))
                    {
                        try
                        {
                            // Constructed only to test that the value parses; the instance is
                            // discarded.
                            new CategoryItem(contentType);
                        }
                        catch (FormatException e)
                        {
                            vResult.Add(new CalendarProperty(EmlValidationErrorType.MessageStructureError, _totalBytes, e.Message));
                        }
                    }
                    else
                    {
                        errorMsg = "messageImpl's content-disposition";
                        cdErrMsg = string.Format("{0} header is empty.", errorMsg);
                        vResult.Add(new CalendarProperty(EmlValidationErrorType.MessageStructureError, _totalBytes, cdErrMsg));
                    }
                    break;
                case "from":
                case "resent-from":
                    if (!string.IsNullOrEmpty(contentType))
                    {
                        // aot returns an empty string when the value passes, otherwise a format
                        // string whose {0} is filled with the header name as written, e.g. "From".
                        cdErrMsg = HeaderDecoder.aot(contentType);
                        if (!string.IsNullOrEmpty(cdErrMsg))
                        {
                            cdErrMsg = string.Format(cdErrMsg, header.Name);
                            vResult.Add(new CalendarProperty(EmlValidationErrorType.EmailAddressError, _totalBytes, cdErrMsg));
                        }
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
                    if (!string.IsNullOrEmpty(contentType))
                    {
                        // Same pattern as From, but through aou, for the recipient headers.
                        errorMsg = HeaderDecoder.aou(contentType);
                        if (!string.IsNullOrEmpty(errorMsg))
                        {
                            errorMsg = string.Format(errorMsg, header.Name);
                            vResult.Add(new CalendarProperty(EmlValidationErrorType.EmailAddressError, _totalBytes, errorMsg));
                        }
                    }
                    break;
                case "content-transfer-encoding":
                    if (!string.IsNullOrEmpty(contentType))
                    {
                        // The comparison ignores case, so "8BIT" keeps raw non-ASCII allowed,
                        // while "base64" or "7bit" disables it and a body byte such as 0xE9 (233)
                        // is then reported.
                        switch (contentType.ToLower())
                        {
                            case "8bit":
                            case "binary":
                                allowUnencodedNonAscii = true;
                                break;
                            default:
                                allowUnencodedNonAscii = false;
                                break;
                        }
                    }
                    else
                    {
                        errorMsg = "\"Content-Transfer-Encoding\"";
                        contentTransferEncoding = string.Format("{0} header is empty.", errorMsg);
                        vResult.Add(new CalendarProperty(EmlValidationErrorType.MessageStructureError, _totalBytes, contentTransferEncoding));
                    }
                    break;
                default:
                    break;
            }
        }
        // Without a boundary, 100 random bytes act as one so that ReadContent still gets a
        // non-null delimiter.
        if (boundaryBytes == null)
        {
            boundaryBytes = new byte[100];
            new Random().NextBytes(boundaryBytes);
        }
        // Reads the top-level content up to the boundary chosen above, before any part is
        // examined.
        ReadContent(boundaryBytes);
        if (multipartValidation)
        {
            // Each call handles one part; the loop stops when a call returns false (end of stream
            // or closing delimiter) or when IsFieldComplete becomes true.
            while (ValidateMessage(boundaryBytes) && !IsFieldComplete())
            {
            }
            // Getting here without IsFieldComplete set means the stream ended before a closing
            // delimiter such as "--b1--".
            if (!IsFieldComplete())
            {
                string errorMsg1 = string.Format("Missing closing boundary line \"{0}\"", Encoding.ASCII.GetString(boundaryBytes));
                vResult.Add(new CalendarProperty(EmlValidationErrorType.MessageStructureError, _totalBytes, errorMsg1));
            }
        }
        return vResult;
    }

    protected override int ReadNextCharacter()
    {
        // Each positive value advances _totalBytes, so error positions follow the bytes consumed;
        // zero and negative results are not counted.
        int data = base.ReadLine();
        if (data > 0)
        {
            _totalBytes++;
        }
        return data;
    }

    /// <summary>
    /// Advances the base reader, then checks the current byte against the encoding rule of the part
    /// being read.
    /// </summary>
    protected override void ValidateUnencodedText()
    {
        base.Advance();
        if (!this.allowUnencodedNonAscii)
        {
            if (CurrentByte() > 127)
            {
                // Adds nothing when the latest entry's hbt() equals the current _totalBytes, so
                // repeated checks at the same count do not stack duplicate entries.
                if (vResult.Count == 0 || vResult[vResult.Count - 1].hbt() != _totalBytes)
                {
                    string errorMsg = string.Format("Invalid unencoded non-ASCII character.");
                    vResult.Add(new CalendarProperty(EmlValidationErrorType.TransferEncodingError, _totalBytes, errorMsg));
                }
            }
        }
    }

    /// <summary>
    /// Validates one body part after its parent's boundary. It returns false at end of stream or
    /// after a closing delimiter, and true once the part's headers and content have been consumed,
    /// recursing for nested multiparts.
    /// </summary>
    private bool ValidateMessage(byte[] expectedBoundary)
    {
        if (expectedBoundary == null) throw new ArgumentNullException("expectedBoundary");
        if (IsEndOfStream())
        {
            return false;
        }
        try
        {
            // Delimiter format problems are recorded, and the part is still processed.
            ConsumeDelimiter(expectedBoundary);
        }
        catch (FormatException fe)
        {
            vResult.Add(new CalendarProperty(EmlValidationErrorType.MessageStructureError, _totalBytes, fe.Message));
        }
        // IsFieldComplete being set here signals the closing delimiter, so no part follows.
        if (IsFieldComplete())
        {
            return false;
        }
        MailHeader header;
        string headerContent = string.Empty;
        string contentType = string.Empty;
        string ctHeaderErrMsg = string.Empty, cdErrMsg = string.Empty, contentTransferEncoding = string.Empty;
        string errorMsg;
        ContentType ct = null;
        // Each part starts permissive again, and its own header may tighten the rule.
        allowUnencodedNonAscii = true;
        byte[] boundaryBytes = null;
        bool multipartValidation = false;
        while (!IsEndOfStream())
        {
            header = ReadHeader();
            if (header == null)
            {
                break;
            }
            headerContent = (header.Data == null) ? string.Empty : MimeReader.GetDefaultEncoding().GetString(header.Data).Replace("\r", string.Empty).Replace("\n", string.Empty);
            contentType = headerContent;
            // Only structural and encoding headers are checked inside parts; address headers are
            // not validated here.
            switch (header.Name.ToLower())
            {
                case "content-type":
                    if (!string.IsNullOrEmpty(contentType))
                    {
                        try
                        {
                            ct = new ContentType(contentType);
                            if (ct.MediaType.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase))
                            {
                                multipartValidation = true;
                                if (!string.IsNullOrEmpty(ct.Boundary))
                                {
                                    boundaryBytes = Encoding.ASCII.GetBytes(ct.Boundary);
                                }
                                else
                                {
                                    ctHeaderErrMsg = "Boundary parameter can not in multipart content type.";
                                    vResult.Add(new CalendarProperty(EmlValidationErrorType.MessageStructureError, _totalBytes, ctHeaderErrMsg));
                                }

                            }
                        }
                        catch (FormatException fe)
                        {
                            vResult.Add(new CalendarProperty(EmlValidationErrorType.MessageStructureError, _totalBytes, fe.Message));
                        }
                    }
                    else
                    {
                        errorMsg = "Content-type";
                        ctHeaderErrMsg = string.Format("{0} header is empty.", errorMsg);
                        vResult.Add(new CalendarProperty(EmlValidationErrorType.MessageStructureError, _totalBytes, ctHeaderErrMsg));
                    }
                    break;
                case "content-disposition":
                    if (!string.IsNullOrEmpty(contentType))
                    {
                        try
                        {
                            new CategoryItem(contentType);
                        }
                        catch (FormatException e)
                        {
                            vResult.Add(new CalendarProperty(EmlValidationErrorType.MessageStructureError, _totalBytes, e.Message));
                        }
                    }
                    else
                    {
                        errorMsg = "Content-disposition";
                        cdErrMsg = string.Format("{0} header is empty.", errorMsg);
                        vResult.Add(new CalendarProperty(EmlValidationErrorType.MessageStructureError, _totalBytes, cdErrMsg));
                    }
                    break;
                case "content-transfer-encoding":
                    if (!string.IsNullOrEmpty(contentType))
                    {
                        switch (contentType.ToLower())
                        {
                            case "8bit":
                            case "binary":
                                allowUnencodedNonAscii = true;
                                break;
                            default:
                                allowUnencodedNonAscii = false;
                                break;
                        }
                    }
                    else
                    {
                        errorMsg = "\"Content-Transfer-Encoding\"";
                        contentTransferEncoding = string.Format("{0} header is empty.", errorMsg);
                        vResult.Add(new CalendarProperty(EmlValidationErrorType.MessageStructureError, _totalBytes, contentTransferEncoding));
                    }
                    break;
            }
        }
        // A multipart part with no usable boundary gets 100 random bytes, as in Validate.
        if (multipartValidation && boundaryBytes == null)
        {
            boundaryBytes = new byte[100];
            new Random().NextBytes(boundaryBytes);
        }
        // A leaf part's content runs to the parent boundary; a part that is itself multipart reads
        // up to its own boundary.
        ReadContent(multipartValidation ? boundaryBytes : expectedBoundary);
        if (multipartValidation)
        {
            // Recursion: the nested parts are validated against the nested boundary.
            while (ValidateMessage(boundaryBytes) && !IsFieldComplete())
            {
            }
            if (!IsFieldComplete())
            {
                string errorMsg1 = string.Format("Missing closing boundary line \"{0}\"", Encoding.ASCII.GetString(boundaryBytes));
                vResult.Add(new CalendarProperty(EmlValidationErrorType.MessageStructureError, _totalBytes, errorMsg1));
            }
            // Clears the flag left by the nested closing delimiter, so the enclosing loop
            // continues with its next part.
            SetFieldComplete(false);
        }
        return true;
    }
}
