/*
 * Parses, holds and re-serializes one text line of the form name;param;param:value, where some
 * parameters are pulled out into typed state. Parse splits the part before the first colon on
 * unescaped semicolons. It turns ENCODING, CHARSET and VALUE parameters into EncodingKind, charSet
 * and ReferenceKind, and keeps every other parameter verbatim. ToString writes the line back from
 * that state, adding those recognized parameters after the kept ones. The Content property goes
 * through the encoder from TextDecoding, using EncodingKind and the character encoding. The static
 * split and join helpers escape and unescape separators with a backslash.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.IO;
using System.Globalization;

/// <summary>
/// Represents a single content line made of a name, optional parameters and a value.
/// </summary>
internal class ContentLine : ICloneable
{
    /// <summary>
    /// Set from a VALUE parameter in Parse and written back by ToString as VALUE=..., except for
    /// Inline.
    /// </summary>
    private ShapeKind referenceKind;
    private string prefix;
    private string value;
    private string[] parameterCollection;
    /// <summary>
    /// Null means no charset was chosen; CharacterEncoding then reports UTF-8, and EnsureEncoding
    /// treats null like ASCII.
    /// </summary>
    private Encoding charSet;
    /// <summary>
    /// Stays Unknown unless Parse recognizes an ENCODING parameter or a caller sets it; ToString
    /// writes no ENCODING parameter for Unknown.
    /// </summary>
    private ValueEncoding encodingKind = ValueEncoding.Unknown;

    /// <summary>
    /// Gets the field name of the associated line.
    /// </summary>
    /// <value>The field name of a line.</value>
    /// <example>
    /// For example the field name of the line "To: who" is "To".
    /// </example>
    public string Name
    {
        get { return prefix; }
        // Rejecting null or empty means Parse throws ArgumentException when the text before the
        // first semicolon is empty, as in ";X:val".
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("Property can not be null or empty string", "value");
            }
            prefix = value;
        }
    }
    /// <summary>
    /// Gets the encoded line value.
    /// </summary>
    /// <value>The encoded line value.</value>
    /// <example>
    /// For example the encoded value of the line "To: who" is "who".
    /// </example>
    public string Value
    {
        get { return value; }
        set { this.value = value; }
    }
    /// <summary>
    /// Gets or sets the transfer encoding of the value.
    /// </summary>
    /// <value>The transfer encoding.</value>
    public ValueEncoding EncodingKind
    {
        get { return encodingKind; }
        set { encodingKind = value; }
    }
    /// <summary>
    /// Gets or sets the character encoding.
    /// </summary>
    /// <value>The character encoding.</value>
    public Encoding CharacterEncoding
    {
        // Falls back to UTF-8 when no charset is set, so this getter never returns null and
        // ToString then writes CHARSET=utf-8.
        get { return charSet ?? Encoding.UTF8; }
        set { charSet = value; }
    }
    /// <summary>
    /// Gets the parameters.
    /// </summary>
    /// <value>The parameters.</value>
    public string[] Parameters
    {
        get { return parameterCollection; }
        set { parameterCollection = value; }
    }

    /// <summary>
    /// Gets or sets the decoded value of the line.
    /// </summary>
    public string Content
    {
        // Decodes Value with the transfer and character encodings on each read; nothing is cached.
        get
        {
            return this.GetHeaderDecoded();
        }
        // Encodes the given text into Value, and may change the charset first through
        // EnsureEncoding.
        set
        {
            this.SetHeaderDecoded(value);
        }
    }

    /// <summary>
    /// Gets or sets the kind of reference the value holds.
    /// </summary>
    public ShapeKind ReferenceKind
    {
        get
        {
            return referenceKind;
        }
        set
        {
            referenceKind = value;
        }
    }

    /// <summary>
    /// Creates a new copy of a ContentLine.
    /// </summary>
    /// <param name="headerParameter">The ContentLine to copy from.</param>
    /// <returns>The new created ContentLine.</returns>
    public static ContentLine Duplicate(ContentLine headerParameter)
    {
        if (headerParameter == null)
        {
            return null;
        }
        ContentLine newHeader;

        // Every field is copied as it stands, and the parameter array is assigned, not copied, so
        // the copy and the source share one string array.
        newHeader = new ContentLine();
        newHeader.charSet = headerParameter.charSet;
        newHeader.value = headerParameter.value;
        newHeader.encodingKind = headerParameter.encodingKind;
        newHeader.prefix = headerParameter.prefix;
        newHeader.parameterCollection = headerParameter.parameterCollection;
        newHeader.referenceKind = headerParameter.referenceKind;
        return newHeader;
    }

    /// <summary>
    /// Parses a string representing a ContentLine.
    /// </summary>
    /// <param name="line">The string to parse.</param>
    /// <returns>The parsed ContentLine.</returns>
    public static ContentLine Create(string line)
    {
        return Parse(line, Encoding.UTF8);
    }
    /// <summary>
    /// Parses a string representing a ContentLine.
    /// </summary>
    /// <param name="header">The string to parse.</param>
    /// <param name="defaultEncoding">The encoding used when charset is not specified.</param>
    /// <returns>The parsed ContentLine.</returns>
    /// <exception cref="System.ArgumentException">When the line isn't valid.</exception>
    public static ContentLine Parse(string header, Encoding defaultEncoding)
    {
        ContentLine newHeaderParameter;
        string headerValue;

        if (header == null)
        {
            throw new System.ArgumentNullException("header");
        }

        // Only the first colon splits name from value, so colons later in the value are kept. A
        // missing colon (-1) or a colon at index 0 fails the check below and throws.
        int headerSplit = header.IndexOf(':');

        if (headerSplit > 0)
        {
            // Parameters come back already unescaped, so "A\;B" in the input is stored as "A;B".
            ArrayList headerDetails = new ArrayList(SplitSemicolons(header.Substring(0, headerSplit)));
            if (headerDetails.Count > 0)
            {
                newHeaderParameter = new ContentLine();
                newHeaderParameter.EncodingKind = ValueEncoding.Unknown;
                newHeaderParameter.charSet = null;
                newHeaderParameter.Name = headerDetails[0] as string;
                // A line ending in its colon, such as "END:", gets an empty value rather than an
                // out-of-range Substring.
                if (headerSplit + 1 < header.Length)
                {
                    headerValue = header.Substring(headerSplit + 1);
                }
                else
                {
                    headerValue = string.Empty;
                }

                newHeaderParameter.value = headerValue;
                // The name is taken out, so only parameters are left for the scan and for
                // Parameters.
                headerDetails.RemoveAt(0);

                // The loop walks a snapshot array because matched entries are removed from
                // headerDetails inside the loop.
                foreach (string parameterBase in headerDetails.ToArray())
                {
                    // This is a case-insensitive prefix test, so any parameter starting with
                    // ENCODING is checked. An unrecognized value such as ENCODING=7BIT matches no
                    // case, stays in Parameters and leaves EncodingKind Unknown.
                    if (parameterBase.StartsWith("ENCODING", StringComparison.OrdinalIgnoreCase))
                    {
                        // IndexOf returns -1 when there is no '=', so the +1 makes Substring start
                        // at 0 and the whole parameter text is compared.
                        string data = parameterBase.Substring(parameterBase.IndexOf('=') + 1).Trim().ToUpper();
                        switch (data)
                        {
                            case "BASE64":
                            case "B":
                                newHeaderParameter.EncodingKind = ValueEncoding.Base64;
                                headerDetails.Remove(parameterBase);
                                break;
                            case "QUOTED-PRINTABLE":
                            case "Q":
                                newHeaderParameter.EncodingKind = ValueEncoding.QuotedPrintable;
                                headerDetails.Remove(parameterBase);
                                break;
                            case "8BIT":
                                newHeaderParameter.EncodingKind = ValueEncoding.EightBit;
                                headerDetails.Remove(parameterBase);
                                break;
                        }
                        continue;
                    }
                    if (parameterBase.StartsWith("CHARSET", StringComparison.OrdinalIgnoreCase))
                    {
                        // The charset name is resolved right away, so a name Encoding.GetEncoding
                        // does not know throws from Parse.
                        newHeaderParameter.charSet = Encoding.GetEncoding(parameterBase.Substring(parameterBase.IndexOf('=') + 1).Trim());
                        headerDetails.Remove(parameterBase);
                        continue;
                    }
                    if (parameterBase.StartsWith("VALUE", StringComparison.OrdinalIgnoreCase))
                    {
                        // As with ENCODING, an unknown VALUE kind (for example VALUE=TEXT) stays
                        // in Parameters and leaves ReferenceKind as it was.
                        string reference = parameterBase.Substring(parameterBase.IndexOf('=') + 1).Trim().ToUpper();
                        switch (reference)
                        {
                            case "URL":
                                newHeaderParameter.ReferenceKind = ShapeKind.Url;
                                headerDetails.Remove(parameterBase);
                                break;
                            case "URI":
                                newHeaderParameter.ReferenceKind = ShapeKind.Uri;
                                headerDetails.Remove(parameterBase);
                                break;
                            case "CID":
                            case "CONTENT-ID":
                                newHeaderParameter.ReferenceKind = ShapeKind.ContentId;
                                headerDetails.Remove(parameterBase);
                                break;
                        }
                        continue;
                    }
                }

                // When no charset is given, the default encoding is used if the value holds a
                // non-ASCII character or is quoted-printable or base64; otherwise ASCII is assumed,
                // which ToString then omits from the output.
                if (newHeaderParameter.charSet == null)
                {
                    if (newHeaderParameter.value != null)
                    {
                        foreach (char data in newHeaderParameter.value)
                        {
                            if (data > 127)
                            {
                                newHeaderParameter.charSet = defaultEncoding;
                                break;
                            }
                        }
                        if (newHeaderParameter.charSet == null)
                        {
                            // Transfer-encoded values look like plain ASCII, but their decoded
                            // bytes may not be. For example "TEL;ENCODING=QUOTED-PRINTABLE:=41"
                            // gets defaultEncoding, while "TEL:123" gets ASCII.
                            newHeaderParameter.CharacterEncoding = (newHeaderParameter.EncodingKind == ValueEncoding.QuotedPrintable || newHeaderParameter.EncodingKind == ValueEncoding.Base64) ? defaultEncoding : Encoding.ASCII;
                        }
                    }
                    else
                    {
                        newHeaderParameter.charSet = Encoding.ASCII;
                    }
                }

                // Only the parameters left over from the scan are stored, in their input order.
                newHeaderParameter.Parameters = (string[])headerDetails.ToArray(typeof(string));
                return newHeaderParameter;
            }
            else
            {
                throw new ArgumentException("Invalid header", "header");
            }
        }
        else
        {
            throw new ArgumentException("Invalid header");
        }
    }

    /// <summary>
    /// Maps a reference kind to the text written after VALUE=; any kind not listed yields an empty
    /// string.
    /// </summary>
    internal string GetReferenceName(ShapeKind encoding)
    {
        string encodingName = string.Empty;
        switch (encoding)
        {
            case ShapeKind.Url:
                encodingName = "URL";
                break;
            case ShapeKind.ContentId:
                encodingName = "CID";
                break;
            case ShapeKind.Uri:
                encodingName = "URI";
                break;
            case ShapeKind.Inline:
                encodingName = "INLINE";
                break;
        }
        return encodingName;
    }

    /// <summary>
    /// To computes a textual representation of a ContentLine.
    /// </summary>
    /// <returns>The computed ContentLine as string.</returns>        
    public override string ToString()
    {
        // Output order is name, kept parameters, ENCODING, VALUE, CHARSET, colon and value. For
        // example Name "TEL", Parameters ["TYPE=HOME"], Base64, UTF-8 and value "QQ==" gives
        // "TEL;TYPE=HOME;ENCODING=BASE64;CHARSET=utf-8:QQ==\r\n".
        StringBuilder builder = new StringBuilder(Name);
        string encoding = null;

        if (Parameters != null)
        {
            foreach (string parameter in Parameters)
            {
                // Null or empty parameters are skipped. Semicolons are escaped again so that
                // SplitSemicolons in Parse rebuilds the same list.
                if (string.IsNullOrEmpty(parameter) == false)
                {
                    builder.AppendFormat(";{0}", parameter.Replace(";", "\\;"));
                }
            }
        }
        switch (EncodingKind)
        {
            case ValueEncoding.Base64:
                builder.Append(";ENCODING=BASE64");
                break;
            case ValueEncoding.QuotedPrintable:
                builder.Append(";ENCODING=QUOTED-PRINTABLE");
                break;
            case ValueEncoding.EightBit:
                builder.Append(";ENCODING=8BIT");
                break;
        }

        encoding = GetReferenceName(referenceKind);
        // Inline is not written, so a line set to Inline reads back from Parse with the
        // ReferenceKind default.
        if (string.IsNullOrEmpty(encoding) == false && ReferenceKind != ShapeKind.Inline)
        {
            builder.AppendFormat(";VALUE={0}", encoding);
        }

        // ASCII is the only encoding left out, which matches Parse choosing ASCII when no charset
        // was given and the value is plain.
        if (CharacterEncoding != null && !(CharacterEncoding is ASCIIEncoding))
        {
            builder.AppendFormat(";CHARSET={0}", CharacterEncoding.WebName);
        }
        builder.Append(":");
        builder.Append(Value);
        // Every line except END ends with CRLF, so joining results needs no separator, and the END
        // line is left without a trailing line break.
        if (!Name.Equals("END", StringComparison.OrdinalIgnoreCase))
        {
            builder.Append("\r\n");
        }
        return builder.ToString();
    }

    /// <summary>
    /// Creates a new copy of a ContentLine.
    /// </summary>
    /// <returns>The new created ContentLine.</returns>
    public object Clone()
    {
        return Duplicate(this);
    }

    /// <summary>
    /// To parses the date and times from the line.
    /// </summary>
    /// <param name="date">The parsed DateTime.</param>
    /// <returns>True on success.</returns>
    public bool TryGetDate(out DateTime date)
    {
        // The culture-dependent general parse is tried first, then the compact forms below. These
        // are eight date digits, a T and six time digits, with or without a trailing Z, and
        // finally the eight date digits alone.
        if (DateTime.TryParse(Content, out date) == true)
        {
            return true;
        }

        if (DateTime.TryParseExact(Content, @"yyyyMMdd\THHmmss", null, DateTimeStyles.None, out date) == true)
        {
            return true;
        }

        // With AssumeUniversal the trailing Z form is read as UTC and returned converted to local
        // time.
        if (DateTime.TryParseExact(Content, @"yyyyMMdd\THHmmss\Z", null, DateTimeStyles.AssumeUniversal, out date) == true)
        {
            return true;
        }

        if (DateTime.TryParseExact(Content, @"yyyyMMdd", null, DateTimeStyles.None, out date) == true)
        {
            return true;
        }
        else
        {
            // On failure date holds the value from the last TryParseExact call, which is
            // DateTime.MinValue.
            return false;
        }
    }

    internal static string[] SplitSemicolons(string parameterList)
    {
        if (string.IsNullOrEmpty(parameterList) == true)
        {
            return new string[0];
        }
        // The negative lookbehind splits only on semicolons not preceded by a backslash. For
        // example "A\;B;C" splits into "A\;B" and "C", and the loop below turns the first into
        // "A;B".
        string[] key = Regex.Split(parameterList, "(?<!\\\\);");

        for (int i = 0; i < key.Length; i++)
        {
            key[i] = key[i].Replace("\\;", ";");
        }
        // Empty pieces are kept, so "A;;B" gives three elements with an empty one in the middle.
        return key;
    }

    internal static string[] SplitCommas(string parameterList)
    {
        if (string.IsNullOrEmpty(parameterList) == true)
        {
            return new string[0];
        }

        // Works like SplitSemicolons with commas. For example "a\,b,c" gives "a,b" and "c".
        string[] ret = Regex.Split(parameterList, "(?<!\\\\),");

        for (int i = 0; i < ret.Length; i++)
        {
            ret[i] = ret[i].Replace("\\,", ",");
        }
        return ret;
    }

    /// <summary>
    /// Reverses SplitSemicolons by escaping each semicolon, joining with unescaped ones and writing
    /// null elements as empty strings. Null or empty input gives an empty string.
    /// </summary>
    internal static string JoinSemicolons(string[] parameters)
    {
        if (parameters == null)
        {
            return string.Empty;
        }

        if (parameters.Length > 0)
        {
            StringBuilder builder = new StringBuilder();
            string data;
            if (parameters[0] != null)
            {
                data = parameters[0].Replace(";", "\\;");
            }
            else
            {
                data = string.Empty;
            }

            builder.Append(data);

            for (int i = 1; i < parameters.Length; i++)
            {
                builder.Append(";");
                if (parameters[i] != null)
                {
                    data = parameters[i].Replace(";", "\\;");
                }
                else
                {
                    data = string.Empty;
                }

                builder.Append(data);
            }
            // Trailing unescaped separators left by empty final elements are stripped. For example
            // ["A", null, null] builds "A;;" and returns "A", while ["a;b","c"] returns "a\;b;c".
            return Regex.Replace(builder.ToString(), "(?<!\\\\);+$", "");
        }
        return string.Empty;
    }
    /// <summary>
    /// Same as JoinSemicolons with commas. For example ["x,y", "", ""] builds "x\,y,," and returns
    /// "x\,y".
    /// </summary>
    internal static string JoinCommas(string[] parameters)
    {
        if (parameters == null)
        {
            return string.Empty;
        }

        if (parameters.Length > 0)
        {
            StringBuilder builder = new StringBuilder();
            string data;
            if (parameters[0] != null)
            {
                data = parameters[0].Replace(",", "\\,");
            }
            else
            {
                data = string.Empty;
            }

            builder.Append(data);

            for (int i = 1; i < parameters.Length; i++)
            {
                builder.Append(",");
                if (parameters[i] != null)
                {
                    data = parameters[i].Replace(",", "\\,");
                }
                else
                {
                    data = string.Empty;
                }

                builder.Append(data);
            }
            return Regex.Replace(builder.ToString(), "(?<!\\\\),+$", "");
        }
        return string.Empty;
    }

    /// <summary>
    /// Backs the Content getter. Null or empty values, and encoding kinds for which
    /// TextDecoding.CreateDecoder returns null, come back as the raw Value.
    /// </summary>
    private string GetHeaderDecoded()
    {
        byte[] data;

        if (string.IsNullOrEmpty(Value))
        {
            return Value;
        }

        EncoderBase encoder = TextDecoding.CreateDecoder(EncodingKind);
        if (encoder == null)
        {
            return Value;
        }

        // Transfer-encoded text is ASCII by nature, so it is turned into bytes with ASCII. Other
        // values use the line's own character encoding, so their characters survive the round
        // trip.
        switch (EncodingKind)
        {
            case ValueEncoding.QuotedPrintable:
            case ValueEncoding.Base64:
            case ValueEncoding.UUEncode:
            case ValueEncoding.BinHex:
                data = Encoding.ASCII.GetBytes(Value);
                break;
            default:
                data = CharacterEncoding.GetBytes(Value);
                break;
        }

        MemoryStream messageEncoded = new MemoryStream(data);
        MemoryStream messageDecoded = new MemoryStream();
        encoder.Decode(messageEncoded, messageDecoded);
        // The decoded bytes are read with CharacterEncoding, which is UTF-8 when no charset was
        // set.
        return CharacterEncoding.GetString(messageDecoded.ToArray());
    }

    /// <summary>
    /// Backs the Content setter. It picks a charset that can hold the text, turns the text into
    /// bytes with it, passes them through the encoder's Decode into a second stream, and stores the
    /// result in Value.
    /// </summary>
    private void SetHeaderDecoded(string value)
    {
        byte[] data;
        if (string.IsNullOrEmpty(value))
        {
            Value = value;
            return;
        }

        // This must run before GetBytes below. An ASCII charset would turn each non-ASCII
        // character into '?', and EnsureEncoding switches to UTF-8 first.
        this.EnsureEncoding(value);
        EncoderBase encoder = TextDecoding.CreateStreamDecoder(null, EncodingKind);
        if (encoder == null)
        {
            Value = value;
            return;
        }

        MemoryStream messageEncoded;
        MemoryStream messageDecoded;

        data = CharacterEncoding.GetBytes(value);

        messageDecoded = new MemoryStream(data);
        messageEncoded = new MemoryStream();
        encoder.Decode(messageDecoded, messageEncoded);

        switch (EncodingKind)
        {
            case ValueEncoding.QuotedPrintable:
                Value = Encoding.ASCII.GetString(messageEncoded.ToArray());
                // Line breaks in the output that are not soft breaks (not preceded by '=') are
                // written as =0D=0A, which keeps the value on a single line for ToString.
                Value = Regex.Replace(Value, "(?<!=)\r\n", "=0D=0A");
                break;
            case ValueEncoding.Base64:
            case ValueEncoding.UUEncode:
            case ValueEncoding.BinHex:
                Value = Encoding.ASCII.GetString(messageEncoded.ToArray());
                break;
            default:
                // For kinds that are not transfer encodings, the output bytes are read back with
                // the same charset used to produce them.
                Value = CharacterEncoding.GetString(messageEncoded.ToArray());
                break;
        }
    }

    /// <summary>
    /// Only a missing or ASCII charset is changed; a charset set explicitly to anything else is
    /// kept.
    /// </summary>
    private void EnsureEncoding(string value)
    {
        if (charSet == null || charSet is ASCIIEncoding)
        {
            if (value == null)
            {
                return;
            }
            foreach (char data in value)
            {
                // One character above 127 is enough to switch to UTF-8, because ASCII cannot
                // represent it.
                if (data > 127)
                {
                    charSet = Encoding.UTF8;
                    return;
                }
            }
            // All characters are ASCII here, so a missing charset becomes ASCII and ToString will
            // leave CHARSET out.
            charSet = Encoding.ASCII;
        }
    }
}
