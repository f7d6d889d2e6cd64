/*
 * Reads and writes MIME header values for a mail part, keeps its header collection, and holds the
 * shared end-of-send check. EncodeHeaderText turns text into one or two RFC 2047 encoded words, in
 * B or Q form, and folds them to the 75-character limit. DecodeHeaderValue goes the other way: it
 * scans encoded words, buffers adjacent UTF-8 words, and passes each word to DecodeContent, which
 * picks a charset through CodePageLookup. The remaining static helpers check characters, match
 * encoding names, and pick charsets for callers. The instance members map content headers onto the
 * shared OutlookHeaderCollection, which Clone copies.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using RenvoNex;
using RenvoNex.Implementation.Messages;
using RenvoNex.Outlook;

internal partial class MailPart : IMailItem
{
    /// <summary>
    /// The fallback charset name, the same label EncodeHeaderText uses when it is given no
    /// encoding.
    /// </summary>
    internal const string DefaultCharsetName = "utf-8";
    private Encoding _subjectEncoding;
    internal bool hasEncodedHeaders;
    /// <summary>
    /// Backing store for every header accessor here. Both constructors set it, and HeaderCollection
    /// returns this same instance rather than a copy.
    /// </summary>
    internal OutlookHeaderCollection Headers;

    #region constructors

    internal MailPart()
    {
        this.Headers = new OutlookHeaderCollection();
    }

    /// <summary>
    /// Adopts the caller's collection as is, so later header edits on this part show up in the
    /// caller's object too.
    /// </summary>
    internal MailPart(OutlookHeaderCollection outlookHeaders)
    {
        if (outlookHeaders == null)
        {
            throw new ArgumentNullException("outlookHeaders");
        }

        this.Headers = outlookHeaders;
    }
    #endregion

    #region public methods
    public Encoding SubjectEncoding
    {
        get
        {
            return this._subjectEncoding;
        }
        set
        {
            this._subjectEncoding = value;
        }
    }
    #endregion

    #region internal properties and methods
    internal string ContentId
    {
        get
        {
            return HeaderCollection[HeaderNames.gks(MailHeaderID.ContentID)];
        }
        set
        {
            // A null or empty value removes the header instead of storing an empty one.
            // ContentLocation below follows the same rule.
            if (string.IsNullOrEmpty(value))
            {
                HeaderCollection.Remove(HeaderNames.gks(MailHeaderID.ContentID));
            }
            else
            {
                HeaderCollection[HeaderNames.gks(MailHeaderID.ContentID)] = value;
            }
        }
    }

    internal string ContentLocation
    {
        get
        {
            return HeaderCollection[HeaderNames.gks(MailHeaderID.ContentLocation)];
        }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                HeaderCollection.Remove(HeaderNames.gks(MailHeaderID.ContentLocation));
            }
            else
            {
                HeaderCollection[HeaderNames.gks(MailHeaderID.ContentLocation)] = value;
            }
        }
    }

    internal OutlookHeaderCollection HeaderCollection
    {
        get
        {
            return this.Headers;
        }
    }

    internal ContentType ContentType
    {
        get
        {
            // Gives null when the stored header object is not a ContentType, because of the as
            // cast.
            return Headers.wxg(HeaderNames.gks(MailHeaderID.ContentType)) as ContentType;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            Headers.wxd(HeaderNames.gks(MailHeaderID.ContentType), value);
        }
    }

    /// <summary>
    /// Compares by reference, so only these four static instances match. A separately constructed
    /// encoder of the same kind is not matched.
    /// </summary>
    internal static bool IsUnicodeEncoding(Encoding encoding)
    {
        return encoding == Encoding.Unicode || encoding == Encoding.UTF8 || encoding == Encoding.UTF32
            || encoding == Encoding.BigEndianUnicode;
    }

    /// <summary>
    /// Returns a single encoded word when it fits, otherwise two words, each on its own folded line
    /// starting with CRLF and a space. For example, with UTF-8 and B the prefix «=?utf-8?B?» is 10
    /// characters long, which leaves 75 - 12 = 63 characters for the text.
    /// </summary>
    internal static string EncodeHeaderText(string value, Encoding encoding, bool base64Encoding)
    {
        StringBuilder sb = new StringBuilder();

        // With no encoding requested, text that is pure ASCII with no bare CR or LF is returned
        // unencoded.
        if (encoding == null && IsValidEncodedWordText(value, false))
        {
            return value;
        }

        if (encoding == null)
        {
            encoding = Encoding.GetEncoding("utf-8");
        }

        string encodedTextHeader = encoding.BodyName;

        // Writes an explicit big-endian UTF-16 label instead of whatever BodyName gives for this
        // encoding.
        if (encoding == Encoding.BigEndianUnicode)
        {
            encodedTextHeader = "utf-16be";
        }

        sb.Append("=?");
        sb.Append(encodedTextHeader);

        sb.Append("?");
        sb.Append(base64Encoding ? "B" : "Q");
        sb.Append("?");
        byte[] bMessageBytes = encoding.GetBytes(value);

        string encodedText;
        if (base64Encoding)
        {
            // encode the text base64
            Base64DecodeStream base64 = new Base64DecodeStream(-1 /* unlimited encoded line length */);
            base64.__n5feceb66ffc86f38d952786c(bMessageBytes, 0, bMessageBytes.Length);
            encodedText = Encoding.ASCII.GetString(base64.foh().fpm(), 0, base64.foh().fpo());
        }
        else
        {
            // encode the text quoted-printable
            LineLengthStream qps = new LineLengthStream(-1 /* unlimited encoded line length */);
            qps.nrx(bMessageBytes, 0, bMessageBytes.Length);
            encodedText = Encoding.ASCII.GetString(qps.nrw().nsg(), 0, qps.nrw().nsi());

            // The order matters. Literal underscores and question marks are escaped before spaces
            // become '_', so decoders can tell them apart. Soft line breaks are removed because
            // each encoded word must stay on one line.
            encodedText = encodedText.Replace("_", "=5F");
            encodedText = encodedText.Replace("?", "=3F");
            encodedText = encodedText.Replace("\t", "=09");
            encodedText = encodedText.Replace("=\r\n", string.Empty);
            encodedText = encodedText.Replace(" ", "_");
        }

        string encodedPrefix = sb.ToString();
        int encodedPrefixLen = encodedPrefix.Length;
        int maxContentLen = 75 - (encodedPrefixLen + 2); // 75 max encoded-word length including «=?» and «?=» (RFC 2047)

        if (encodedText.Length <= maxContentLen)
        {
            sb.Append(encodedText);
            sb.Append(@"?=");
            return sb.ToString();
        }
        else
        {
            // fold the value per rfc 2047
            StringBuilder foldedValue = new StringBuilder();
            // In B form the split is rounded down to a multiple of 4, which keeps whole base64
            // quanta; 63 becomes 60. In Q form it starts at maxContentLen and is moved below.
            int startIndex = base64Encoding ? maxContentLen / 4 * 4 : maxContentLen;

            if (!base64Encoding)
            {
                // For ISO-2022-JP the split falls at the first escape sequence. When there is
                // none, startIndex is 0 and the first encoded word carries no text.
                if (encoding.BodyName.ToLower().Contains("iso-2022-jp"))
                {
                    int escSequenceIndex = encodedText.IndexOf(@"=1B$B", StringComparison.Ordinal);
                    startIndex = escSequenceIndex == -1 ? 0 : escSequenceIndex;
                }
                else
                {
                    // Walks back from the limit to the nearest '=', so a split never cuts an =XX
                    // escape. If none is found, the split stays at maxContentLen. Indexing at
                    // maxContentLen works because this branch runs only when the text is longer.
                    for (int i = maxContentLen; i >= 0; i--)
                    {
                        if (encodedText[i] == '=')
                        {
                            startIndex = i;
                            break;
                        }
                    }
                }
            }

            string firstString = encodedText.Substring(0, startIndex);

            // Only two words are produced: the first piece, then all of the rest. Q words get a
            // trailing space after the first one; B words do not.
            foldedValue.AppendFormat("\r\n {0}{1}?={2}", encodedPrefix, firstString,
                base64Encoding ? string.Empty : " ");

            foldedValue.AppendFormat("\r\n {0}{1}?=", encodedPrefix, encodedText.Substring(startIndex));
            return foldedValue.ToString();
        }
    }

    /// <summary>
    /// Reads the bytes as UTF-8 first and tries to decode encoded words in them. A change in the
    /// text means words were found, and that result is kept.
    /// </summary>
    internal static string DecodeBytesToText(byte[] buffer, Encoding encoding)
    {
        string msgBody = Encoding.UTF8.GetString(buffer);
        string decodedBody = DecodeHeaderValue(msgBody);

        if (!msgBody.Equals(decodedBody) || encoding == null)
        {
            return decodedBody;
        }

        // For ISO-2022-JP, any byte above 0x7F means the data cannot be 7-bit JIS, so Shift_JIS is
        // used to read it instead.
        if (encoding.WebName.Equals("iso-2022-jp"))
        {
            if (!IsAsciiOnly(buffer))
            {
                encoding = Encoding.GetEncoding("shift_jis");
            }

            return encoding.GetString(buffer);
        }

        // Pure ASCII reads the same in any of these charsets, so the UTF-8 reading is returned.
        if (IsAsciiOnly(buffer))
        {
            return decodedBody;
        }

        return encoding.GetString(buffer);
    }

    /// <summary>
    /// Decodes a header value left to right. Text outside encoded words is copied as is. Whitespace
    /// between two encoded words is dropped. On the first malformed word, everything from that word
    /// onward is appended raw and the scan stops.
    /// </summary>
    internal static string DecodeHeaderValue(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return string.Empty;
        }

        StringBuilder result = new StringBuilder();
        StringBuilder encodedText = new StringBuilder();
        string lastCharset = null;
        string lastTransferEncoding = null;

        // Decodes and empties the buffer of pending UTF-8 text. It must run before any plain text
        // or any other-charset result is appended, so output order matches input order.
        Action<object> actionFlush = delegate
        {
            if (encodedText.Length > 0)
            {
                result.Append(DecodeContent(lastCharset, lastTransferEncoding, encodedText.ToString()));
            }

            encodedText = new StringBuilder(); // Re-initialize the StringBuilder
        };

        int slicePos = 0;
        // Unfolds the value first by removing each CRLF before a space; the space stays, and
        // between two encoded words it is dropped below.
        value = value.Replace("\r\n ", " ");

        while (slicePos < value.Length)
        {
            int pos = value.IndexOf("=?", slicePos);
            if (pos == -1)
            {
                actionFlush(null);
                result.Append(value.Substring(slicePos));
                break;
            }

            if (pos > 0)
            {
                string plainText = value.Substring(slicePos, pos - slicePos);
                // Whitespace-only gaps are skipped and do not flush, so consecutive UTF-8 words
                // keep accumulating.
                if (!IsEmpty(plainText))
                {
                    actionFlush(null);
                    result.Append(plainText);
                }
            }

            int wordStart = pos;
            int charsetStart = pos + 2;
            int endCharsetPos = value.IndexOf('?', charsetStart);
            // The checks below each need the next '?' or «?=». A missing charset, a missing
            // transfer code, a code other than q/b, or a missing terminator all end decoding with
            // the raw tail.
            if (endCharsetPos == -1)
            {
                actionFlush(null);
                result.Append(value.Substring(wordStart));
                break;
            }

            string charset = value.Substring(charsetStart, endCharsetPos - charsetStart);
            if (string.IsNullOrEmpty(charset))
            {
                actionFlush(null);
                result.Append(value.Substring(wordStart));
                break;
            }

            int endEncodePos = value.IndexOf('?', endCharsetPos + 1);
            if (endEncodePos == -1)
            {
                actionFlush(null);
                result.Append(value.Substring(wordStart));
                break;
            }

            // either base64 or quoted-printable
            string transferEncoding = value.Substring(endCharsetPos + 1, endEncodePos - endCharsetPos - 1);
            if (string.IsNullOrEmpty(transferEncoding)
                || (transferEncoding.ToLower() != "q" && transferEncoding.ToLower() != "b"))
            {
                actionFlush(null);
                result.Append(value.Substring(wordStart));
                break;
            }

            int endTextPos = value.IndexOf("?=", endEncodePos + 1);
            if (endTextPos == -1)
            {
                actionFlush(null);
                result.Append(value.Substring(wordStart));
                break;
            }

            string text = value.Substring(endEncodePos + 1, endTextPos - endEncodePos - 1);

            // A change of charset or transfer code closes the buffered run. Note that the
            // comparison is case-sensitive.
            if (lastCharset != charset || lastTransferEncoding != transferEncoding)
            {
                actionFlush(null);
            }

            // UTF-8 words are concatenated before decoding, so a multi-byte character split across
            // words comes out whole. For example, «caf=C3» followed by «=A9» decodes together to
            // «café». Only the exact lowercase label «utf-8» takes this path.
            if (charset == "utf-8")
            {
                // A buffer ending in '=' (base64 padding, for example) cannot be extended safely,
                // so it is decoded first and the new word starts a fresh run.
                if (lastCharset == charset && lastTransferEncoding == transferEncoding
                    && encodedText.Length > 0 && encodedText[encodedText.Length - 1] == '=')
                {
                    actionFlush(null);
                }

                encodedText.Append(text);
            }
            else
            {
                result.Append(DecodeContent(charset, transferEncoding, text));
            }

            lastCharset = charset;
            lastTransferEncoding = transferEncoding;
            slicePos = endTextPos + 2;
        }

        actionFlush(null);
        // Any CR or LF left over, such as from a fold without a following space, becomes a space.
        return result.Replace('\r', ' ').Replace('\n', ' ').ToString();
    }

    /// <summary>
    /// Accepts only a value that is exactly one encoded word, which splits on '?' into five parts,
    /// «=», charset, code, text, «=». Encoding.GetEncoding throws for a charset name it does not
    /// know.
    /// </summary>
    internal static Encoding ExtractCharset(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return null;
        }

        string[] parts = value.Split('?');

        if (parts.Length != 5)
        {
            return null;
        }

        if (parts[0] != "=")
        {
            return null;
        }

        if (parts[4] != "=")
        {
            return null;
        }

        string charSet = parts[1];

        return Encoding.GetEncoding(charSet);
    }

    /// <summary>
    /// Like ExtractCharset, but with an unrecognised charset it picks a fallback encoding and
    /// rewrites the caller's string to carry that encoding's HeaderName.
    /// </summary>
    internal static Encoding ParseEncodedWord(ref string headerValue)
    {
        if (string.IsNullOrEmpty(headerValue))
        {
            return null;
        }

        string[] parts = headerValue.Split('?');

        if (parts.Length != 5)
        {
            return null;
        }

        if (parts[0] != "=")
        {
            return null;
        }

        if (parts[4] != "=")
        {
            return null;
        }

        string charSet = parts[1];

        if (!IsKnownEncodingName(charSet))
        {
            Encoding fallbackEncoding = FindEncodingByName(charSet);
            headerValue = headerValue.Replace(charSet, fallbackEncoding.HeaderName);
            return fallbackEncoding;
        }
        else
        {
            return Encoding.GetEncoding(charSet);
        }
    }

    /// <summary>
    /// Exact, case-sensitive match against the platform's registered names after trimming, so
    /// «UTF-8» does not match «utf-8».
    /// </summary>
    internal static bool IsKnownEncodingName(string encoding)
    {
        System.Text.EncodingInfo[] possibleEncodings = Encoding.GetEncodings();
        //normalize encoding string
        encoding = encoding.Trim();

        foreach (var info in possibleEncodings)
        {
            if (info.Name == encoding)
            {
                return true;
            }
        }
        return false;
    }

    internal static Encoding FindEncodingByName(string encoding)
    {
        System.Text.EncodingInfo[] possibleEncodings = Encoding.GetEncodings();
        encoding = encoding.Trim();

        foreach (var info in possibleEncodings)
        {
            // Case-insensitive substring test. A name such as «utf-8-variant» matches a listed
            // name it contains, such as «utf-8», and the first such entry in GetEncodings order
            // wins.
            if (encoding.ToLower().Contains(info.Name.ToLower()))
            {
                return info.GetEncoding();
            }
        }
        return Encoding.UTF8; //fallback to UTF8
    }

    /// <summary>
    /// True if any substring looks like «=?charset?q|b?text?=» in either letter case. Used as a
    /// quick test; the parts are not checked.
    /// </summary>
    internal static bool ContainsEncodedWord(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return false;
        }

        MatchCollection matches = Regex.Matches(value, @"=\?(\S+)\?([qb])\?(\S+)\?=", RegexOptions.IgnoreCase);
        return matches.Count > 0;
    }

    /// <summary>
    /// Rejects any character above 0x7F. In non-strict mode a bare CR or LF also fails, while
    /// strict mode allows them.
    /// </summary>
    internal static bool IsValidEncodedWordText(string value, bool strict)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        for (int i = 0; i < value.Length; i++)
        {
            if (value[i] > 0x7F)
            {
                return false;
            }

            // a folding between two encoded-words is allowed
            if (value[i] == '\r' && i + 2 < value.Length && value[i + 1] == '\n' && value[i + 2] == ' '
                && (i == 0 || value[i - 1] == '='))
            {
                // A CRLF-space fold is allowed only at the start or after '=', and only when it is
                // followed by the end of the value or by '='. The jump then also passes the
                // character after the space.
                if (i + 3 >= value.Length || value[i + 3] == '=')
                {
                    i += 3;
                    continue;
                }
            }

            if (!strict && (value[i] == '\r' || value[i] == '\n'))
            {
                return false;
            }
        }

        return true;
    }

    internal static bool IsAsciiOnly(byte[] value)
    {
        for (int i = 0; i < value.Length; i++)
        {
            if (value[i] > 0x7f)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Allows characters up to 0xFF. As in IsValidEncodedWordText, only non-strict mode rejects CR
    /// and LF.
    /// </summary>
    internal static bool IsValidHeaderText(string value, bool strict)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        for (int i = 0; i < value.Length; i++)
        {
            if (value[i] > 0xff)
            {
                return false;
            }

            if (strict)
            {
                continue;
            }

            if (value[i] == '\r' || value[i] == '\n')
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// An empty header keeps the current encoding. A non-empty header with a null currentEncoding
    /// fails when WebName is read.
    /// </summary>
    internal static System.Text.Encoding ChooseEncoding(System.Text.Encoding currentEncoding,
        string headerValue)
    {
        if (string.IsNullOrEmpty(headerValue))
        {
            return currentEncoding;
        }

        // ISO-2022-JP text containing any character above 0x7F is switched to Shift_JIS. Strict
        // mode is used so folds and line breaks do not count against the text.
        if (currentEncoding.WebName.Equals("iso-2022-jp") && !IsValidEncodedWordText(headerValue, true))
        {
            return System.Text.Encoding.GetEncoding("shift_jis");
        }
        return currentEncoding;
    }

    /// <summary>
    /// Copies only the headers, into a new collection. SubjectEncoding and hasEncodedHeaders keep
    /// their defaults in the clone.
    /// </summary>
    internal MailPart Clone()
    {
        MailPart clone = new MailPart();

        if (Headers != null)
        {
            clone.Headers = new OutlookHeaderCollection();
            clone.Headers.Add(Headers);
        }

        return clone;
    }

    /// <summary>
    /// The base part cannot send. A type that supports sending must override both this and
    /// BeginSend.
    /// </summary>
    internal virtual void Send(AsyncOperationBase operation, bool cancel)
    {
        throw new NotSupportedException();
    }

    internal virtual System.IAsyncResult BeginSend(AsyncOperationBase operation, AsyncCallback callback, object userToken)
    {
        throw new NotSupportedException();
    }

    internal void EndSend(System.IAsyncResult asyncResult)
    {
        if (asyncResult == null)
        {
            throw new ArgumentNullException("asyncResult");
        }

        // The result must be a SendAsyncResult created for this same object; anything else throws
        // ArgumentException.
        AsyncResultBase result = asyncResult as SendAsyncResult;

        if (result == null || result.GetAsyncObject() != this)
        {
            throw new ArgumentException("The IAsyncResult object was not returned from the corresponding asynchronous method on this class.", "asyncResult");
        }

        if (result.IsEndCalled())
        {
            throw new InvalidOperationException(string.Format("{0} can only be called once for each asynchronous operation.", "EndSend"));
        }

        // Blocks until the operation finishes, then marks it ended, so a second EndSend call
        // throws. A stored exception result is rethrown here on the caller's thread.
        result.WaitForCompletion();
        result.SetEndCalled(true);

        if (result.GetResult() is Exception)
        {
            throw (Exception)result.GetResult();
        }
    }

    /// <summary>
    /// Decodes the text of one encoded word. The returned length is read back from the start of the
    /// same byte array, then turned into text with the charset named in the word.
    /// </summary>
    private static string DecodeContent(string charset, string encoding, string content)
    {
        if (string.IsNullOrEmpty(charset))
        {
            throw new ArgumentException("charset should be specified");
        }

        if (string.IsNullOrEmpty(encoding))
        {
            throw new ArgumentException("encoding should be specified");
        }

        bool isBase64 = encoding.Equals("b", StringComparison.OrdinalIgnoreCase);

        if (!isBase64)
        {
            // In Q form '_' stands for a space, so it becomes «=20» before the quoted-printable
            // step runs.
            content = content.Replace("_", "=20");
        }

        byte[] bytes = Encoding.UTF8.GetBytes(content);
        int decodedLength;

        if (isBase64)
        {
            var mimePart = new Base64DecodeStream();
            decodedLength = mimePart.foi(bytes, 0, bytes.Length);
        }
        else
        {
            var mimePart = new LineLengthStream();
            decodedLength = mimePart.nrv(bytes, 0, bytes.Length);
        }

        Encoding headerEncoding;
        // A charset that CodePageLookup does not recognise falls back to MimeReader's default
        // encoding instead of throwing.
        if (!CodePageLookup.TryGetEncodingByName(charset, out headerEncoding))
        {
            headerEncoding = MimeReader.GetEncoding();
        }

        return headerEncoding.GetString(bytes, 0, decodedLength);
    }

    /// <summary>
    /// True for empty or all-whitespace text; null counts as not empty.
    /// </summary>
    private static bool IsEmpty(string text)
    {
        if (text == null)
        {
            return false;
        }

        int i = 0;

        while (i < text.Length && char.IsWhiteSpace(text[i]))
        {
            i++;
        }

        if (i < text.Length)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Marks async results that belong to a send, so EndSend can reject results from other
    /// operations.
    /// </summary>
    internal class SendAsyncResult : AsyncResultBase
    {
        internal SendAsyncResult(MailPart messageObject, object userToken, AsyncCallback callback)
            : base(messageObject, userToken, callback)
        {
        }
    }
    #endregion
}
