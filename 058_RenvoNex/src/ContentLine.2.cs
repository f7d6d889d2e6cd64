/*
 * Models one vCard content line as a name, leftover parameters, a transfer encoding, a charset, a
 * value location and the raw text after the colon. ParseHeader splits a "NAME;PARAM;PARAM:value"
 * line and moves the ENCODING, CHARSET and VALUE parameters it recognises into typed properties.
 * ToString writes those properties back in a fixed order. Text is the raw stored form, while Value
 * runs it through the transform from EncoderFactory.lgf on every read and write, with Charset
 * choosing the bytes. Static helpers split and join semicolon or comma lists, where a backslash
 * escapes the separator.
 */
#region Using Directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using RenvoNex.Implementation.Parsing.Mime;
using RenvoNex.Implementation.Parsing.vCard;
using System.Text.RegularExpressions;

#endregion

/// <summary>
/// This class represents an Vcard Property.
/// </summary>
internal class ContentLine : ICloneable
{
    private string m_Name;
    private string m_StringValue;
    private string[] m_PropertyTypes;
    /// <summary>
    /// Null means no charset was chosen; the Charset getter then reports UTF-8, so callers never
    /// see null.
    /// </summary>
    private Encoding m_Charset;
    private VCardValueLocation m_ValueLocation;
    /// <summary>
    /// Starts as Unknown; ParseHeader and ToString treat any value other than the three named
    /// encodings as no ENCODING parameter.
    /// </summary>
    private ContentTransferEncoding m_Encoding = ContentTransferEncoding.Unknown;

    /// <summary>
    /// Gets of sets property name.
    /// </summary>
    public string Name
    {
        get { return m_Name; }

        set
        {
            // A null or empty name is rejected here, so ParseHeader also throws when the header
            // starts with ";" and the first split item is empty.
            if (String.IsNullOrEmpty(value))
            {
                throw new ArgumentException("Property can not be null or empty string", "value");
            }

            m_Name = value;
        }
    }

    /// <summary>
    /// Gets of sets property raw value.
    /// </summary>
    public string Text
    {
        get { return m_StringValue; }

        set { m_StringValue = value; }
    }

    /// <summary>
    /// Gets or sets property transfer data Encoding.
    /// </summary>
    public ContentTransferEncoding TransferEncoding
    {
        get { return m_Encoding; }

        set { m_Encoding = value; }
    }

    /// <summary>
    /// Gets or sets property encoding.
    /// </summary>
    public Encoding Charset
    {
        // The UTF-8 fallback means ToString writes CHARSET=utf-8 for a line whose charset was
        // never set.
        get { return m_Charset ?? Encoding.UTF8; }

        set { m_Charset = value; }
    }

    /// <summary>
    /// Gets or sets property types. Returns null if no type parameters.
    /// </summary>
    public string[] Parameters
    {
        get { return m_PropertyTypes; }

        set { m_PropertyTypes = value; }
    }

    /// <summary>
    /// Gets or sets property decoded value.
    /// </summary>
    public string Value
    {
        // Decoding is redone on every read, so repeated reads (as TryGetDate does) repeat the
        // transform work.
        get { return GetDecodedValue(); }

        // Setting can also change Charset, because SetValue calls DetectCharset before encoding.
        set { SetValue(value); }
    }

    /// <summary>
    /// Gets or sets property value location.
    /// </summary>
    public VCardValueLocation ValueLocation
    {
        get { return m_ValueLocation; }

        set { m_ValueLocation = value; }
    }

    /// <summary>
    /// Returns null for null input. The copy is shallow: the Parameters array is the same instance,
    /// so editing its elements affects both lines.
    /// </summary>
    public static ContentLine CreateCopy(ContentLine property)
    {
        if (property == null)
        {
            return null;
        }

        ContentLine newProperty = new ContentLine();

        newProperty.m_Charset = property.m_Charset;
        newProperty.m_StringValue = property.m_StringValue;
        newProperty.m_Encoding = property.m_Encoding;
        newProperty.m_Name = property.m_Name;
        newProperty.m_PropertyTypes = property.m_PropertyTypes;
        newProperty.m_ValueLocation = property.m_ValueLocation;

        return newProperty;
    }

    /// <summary>
    /// Parses vCard property from header string.
    /// </summary>
    /// <param name="header">Header string.</param>
    /// <returns></returns>
    public static ContentLine Parse(string header)
    {
        return ParseHeader(header, Encoding.UTF8);
    }

    /// <summary>
    /// The line is split at the first ':', so a value containing colons keeps them. Only ENCODING,
    /// CHARSET and VALUE parameters with values this code recognises are removed; all others end up
    /// in Parameters in their original order. Example: "TEL;TYPE=HOME;ENCODING=QUOTED-PRINTABLE:x"
    /// gives Name "TEL", TransferEncoding QuotedPrintable, Parameters {"TYPE=HOME"}, Text "x".
    /// </summary>
    public static ContentLine ParseHeader(string header, Encoding defaultCharset)
    {
        if (header == null)
        {
            throw new ArgumentNullException("header");
        }

        // colon isn't the first char, we have parameters
        int colonIndex = header.IndexOf(':');
        // A missing colon (-1) or a colon at position 0 (no name) falls through to the
        // ArgumentException at the end.
        if (colonIndex > 0)
        {
            // Escaped "\;" inside a parameter is unescaped here, and ToString escapes it again
            // when writing.
            string[] nameParams = SplitSemicolons(header.Substring(0, colonIndex));

            ArrayList paramsV = new ArrayList(nameParams);

            if (paramsV.Count <= 0)
            {
                throw new ArgumentException("Invalid header", "header");
            }

            ContentLine prop = new ContentLine();

            prop.TransferEncoding = ContentTransferEncoding.Unknown;
            prop.m_Charset = null;

            // Set property name
            prop.Name = paramsV[0] as string;

            // Store property value
            prop.m_StringValue = (colonIndex + 1) < header.Length ? header.Substring(colonIndex + 1) : string.Empty;

            // Remove property name
            paramsV.RemoveAt(0);

            // Iterates over a snapshot because matching parameters are removed from paramsV inside
            // the loop.
            foreach (string param in paramsV.ToArray())
            {
                string paramStr = param;

                if (paramStr.StartsWith("ENCODING", StringComparison.OrdinalIgnoreCase))
                {
                    // Text after the first '=' is upper-cased, so "encoding=b" matches. An
                    // unlisted value such as "7BIT" leaves the parameter in Parameters and
                    // TransferEncoding stays Unknown.
                    string paramValue = paramStr.Substring(paramStr.IndexOf('=') + 1).Trim().ToUpper();

                    switch (paramValue)
                    {
                        case "BASE64":
                        case "B":
                            {
                                prop.TransferEncoding = ContentTransferEncoding.Base64;
                                paramsV.Remove(paramStr);
                                break;
                            }
                        case "QUOTED-PRINTABLE":
                        case "Q":
                            {
                                prop.TransferEncoding = ContentTransferEncoding.QuotedPrintable;
                                paramsV.Remove(paramStr);
                                break;
                            }
                        case "8BIT":
                            {
                                prop.TransferEncoding = ContentTransferEncoding.EightBit;
                                paramsV.Remove(paramStr);
                                break;
                            }
                    }
                }
                else if (paramStr.StartsWith("CHARSET", StringComparison.OrdinalIgnoreCase))
                {
                    string paramValue = paramStr.Substring(paramStr.IndexOf('=') + 1).Trim();
                    // Encoding.GetEncoding throws for a name it does not know, so an unsupported
                    // CHARSET makes the whole parse fail.
                    prop.m_Charset = Encoding.GetEncoding(paramValue);
                    paramsV.Remove(paramStr);
                }
                else if (paramStr.StartsWith("VALUE", StringComparison.OrdinalIgnoreCase))
                {
                    string paramValue = paramStr.Substring(paramStr.IndexOf('=') + 1).Trim().ToUpper();

                    switch (paramValue)
                    {
                        // "INLINE" and other values are not matched, so they stay in Parameters
                        // and ValueLocation keeps its default.
                        case "URL":
                            {
                                prop.ValueLocation = VCardValueLocation.URL;
                                paramsV.Remove(paramStr);
                                break;
                            }
                        case "URI":
                            {
                                prop.ValueLocation = VCardValueLocation.URI;
                                paramsV.Remove(paramStr);
                                break;
                            }
                        case "CID":
                        case "CONTENT-ID":
                            {
                                prop.ValueLocation = VCardValueLocation.CID;
                                paramsV.Remove(paramStr);
                                break;
                            }
                    }
                }
            }

            // With no CHARSET parameter, the charset is inferred from the raw text. Any char above
            // 127 selects defaultCharset, otherwise ASCII is used unless the value is quoted-printable
            // or base64, which gets defaultCharset. Example: "Müller" gets defaultCharset and
            // "Smith" gets ASCII.
            if (prop.m_Charset == null)
            {
                if (prop.m_StringValue != null)
                {
                    foreach (char c in prop.m_StringValue)
                    {
                        if (c > 127)
                        {
                            prop.m_Charset = defaultCharset;
                            break;
                        }
                    }

                    if (prop.m_Charset == null)
                    {
                        // This goes through the Charset setter, which has the same effect as
                        // writing m_Charset directly.
                        prop.Charset = (prop.TransferEncoding == ContentTransferEncoding.QuotedPrintable || prop.TransferEncoding == ContentTransferEncoding.Base64) ? defaultCharset : Encoding.ASCII;
                    }
                }
                else
                {
                    prop.m_Charset = Encoding.ASCII;
                }
            }

            // Copy left over params to prop params collection.
            prop.Parameters = (String[])paramsV.ToArray(typeof(String));

            return prop;
        }

        throw new ArgumentException("Invalid header");
    }

    /// <summary>
    /// Values outside the four listed cases map to an empty string, which ToString treats as no
    /// VALUE parameter.
    /// </summary>
    internal string FormatValueLocation(VCardValueLocation vl)
    {
        string vlString;
        switch (vl)
        {
            case VCardValueLocation.CID:
                vlString = "CID";
                break;
            case VCardValueLocation.URL:
                vlString = "URL";
                break;
            case VCardValueLocation.URI:
                vlString = "URI";
                break;
            case VCardValueLocation.INLINE:
                vlString = "INLINE";
                break;
            default:
                {
                    vlString = String.Empty;
                    break;
                }
        }

        return vlString;
    }

    /// <summary>
    /// Writes the name, the escaped leftover parameters, then ENCODING, VALUE and CHARSET, a colon
    /// and the raw Text. Because ParseHeader removed those three parameters from Parameters, a
    /// parsed line is not written with duplicates. Example: Name "TEL", Parameters {"TYPE=HOME"},
    /// Base64, UTF-8, Text "abc" gives "TEL;TYPE=HOME;ENCODING=BASE64;CHARSET=utf-8:abc\r\n".
    /// </summary>
    public override string ToString()
    {
        StringBuilder retVal = new StringBuilder(Name);

        if (Parameters != null)
        {
            foreach (string param in Parameters)
            {
                if (!string.IsNullOrEmpty(param))
                {
                    // Empty entries are skipped, and a ";" inside a parameter is escaped so that
                    // SplitSemicolons reads it back as one item.
                    retVal.AppendFormat(";{0}", param.Replace(";", "\\;"));
                }
            }
        }

        switch (this.TransferEncoding)
        {
            case ContentTransferEncoding.QuotedPrintable:
                retVal.Append(";ENCODING=QUOTED-PRINTABLE");
                break;
            case ContentTransferEncoding.Base64:
                retVal.Append(";ENCODING=BASE64");
                break;
            case ContentTransferEncoding.EightBit:
                retVal.Append(";ENCODING=8BIT");
                break;
        }

        String valueLocation = FormatValueLocation(m_ValueLocation);

        // INLINE is not written even though FormatValueLocation names it.
        if (!string.IsNullOrEmpty(valueLocation) && ValueLocation != VCardValueLocation.INLINE)
        {
            retVal.AppendFormat(";VALUE={0}", valueLocation);
        }

        // ASCII is left implicit. Any other charset, including the UTF-8 fallback for a null
        // m_Charset, is written by its WebName.
        if (Charset != null && !(Charset is ASCIIEncoding))
        {
            retVal.AppendFormat(";CHARSET={0}", Charset.WebName);
        }

        // Add property terminator
        retVal.Append(":");

        // Append property value
        retVal.Append(Text);

        // An END line gets no trailing CRLF; every other line ends with one.
        if (!Name.Equals("END", StringComparison.OrdinalIgnoreCase))
        {
            retVal.Append("\r\n");
        }

        return retVal.ToString();
    }

    /// <summary>
    /// Clones this object.
    /// </summary>
    /// <returns></returns>
    public object Clone()
    {
        return CreateCopy(this);
    }

    /// <summary>
    /// Tries the formats in order and stops at the first success: a culture-dependent general
    /// parse, then basic "yyyyMMddTHHmmss" with a trailing Z read as UTC, the same without Z, and a
    /// date-only form. On failure, date holds the default from the last attempt and false is
    /// returned.
    /// </summary>
    public bool TryGetDate(out DateTime date)
    {
        #region Standard parse
        if (DateTime.TryParse(Value, out date))
        {
            return true;
        }

        if (DateTime.TryParseExact(Value, "yyyyMMdd\\THHmmss\\Z", null, DateTimeStyles.AssumeUniversal, out date))
        {
            return true;
        }

        if (DateTime.TryParseExact(Value, "yyyyMMdd\\THHmmss", null, DateTimeStyles.None, out date))
        {
            return true;
        }

        if (DateTime.TryParseExact(Value, "yyyyMMdd", null, DateTimeStyles.None, out date))
        {
            return true;
        }
        #endregion

        return false;
    }

    /// <summary>
    /// Splits multi value header value.
    /// </summary>
    /// <param name="value">Multi value header value.</param>
    /// <returns></returns>
    internal static string[] SplitSemicolons(string value)
    {
        if (String.IsNullOrEmpty(value))
        {
            return new string[0];
        }

        string[] oParams = Regex.Split(value, "(?<!\\\\);");

        for (int i = 0; i < oParams.Length; i++)
        {
            oParams[i] = oParams[i].Replace("\\;", ";");
        }

        return oParams;
    }

    /// <summary>
    /// Splits multi value prop value.
    /// </summary>
    /// <param name="value">Multi value header value.</param>
    /// <returns></returns>
    internal static string[] SplitCommas(string value)
    {
        string[] oParams;

        if (String.IsNullOrEmpty(value))
        {
            return new string[0];
        }

        // Works like SplitSemicolons but on commas: "a\,b,c" gives {"a,b", "c"}.
        oParams = Regex.Split(value, "(?<!\\\\),");

        for (int i = 0; i < oParams.Length; i++)
        {
            oParams[i] = oParams[i].Replace("\\,", ",");
        }

        return oParams;
    }

    /// <summary>
    /// Inverse of SplitSemicolons: each ";" inside an item becomes "\;", and null items become
    /// empty. Example: {"x;y", null, "z"} gives "x\;y;;z".
    /// </summary>
    internal static string JoinSemicolons(string[] parameters)
    {
        if (parameters == null || parameters.Length == 0)
        {
            return string.Empty;
        }

        StringBuilder val = new StringBuilder();

        if (parameters[0] != null)
        {
            val.Append(parameters[0].Replace(";", "\\;"));
        }
        else
        {
            val.Append(string.Empty);
        }

        for (int i = 1; i < parameters.Length; i++)
        {
            val.Append(";");

            val.Append(parameters[i] != null ? parameters[i].Replace(";", "\\;") : string.Empty);
        }

        // Trailing empty items are dropped. Example: {"a", null, ""} becomes "a" instead of "a;;".
        // A last item that itself ends in ";" is escaped as "\;", and that escaped ";" is kept.
        return Regex.Replace(val.ToString(), "(?<!\\\\);+$", "");
    }

    /// <summary>
    /// Comma counterpart of JoinSemicolons. Commas inside items are escaped, and trailing empty
    /// items are dropped, so {"a", ""} gives "a".
    /// </summary>
    internal static string JoinCommas(string[] parameters)
    {
        if (parameters == null || parameters.Length == 0)
        {
            return string.Empty;
        }

        StringBuilder val = new StringBuilder();

        if (parameters[0] != null)
        {
            val.Append(parameters[0].Replace(",", "\\,"));
        }
        else
        {
            val.Append(string.Empty);
        }

        for (int i = 1; i < parameters.Length; i++)
        {
            val.Append(",");

            val.Append(parameters[i] != null ? parameters[i].Replace(",", "\\,") : string.Empty);
        }

        return Regex.Replace(val.ToString(), "(?<!\\\\),+$", "");
    }

    /// <summary>
    /// Gets property decoded value.
    /// </summary>
    /// <returns></returns>
    private string GetDecodedValue()
    {
        if (string.IsNullOrEmpty(Text))
        {
            return Text;
        }

        Base64Transform decoder = EncoderFactory.lgf(TransferEncoding);
        if (decoder == null)
        {
            return Text;
        }

        byte[] encodedBytes;
        switch (TransferEncoding)
        {
            case ContentTransferEncoding.QuotedPrintable:
            case ContentTransferEncoding.Base64:
            case ContentTransferEncoding.UUEncode:
            case ContentTransferEncoding.BinHex:
                // These encodings are handled as ASCII text, so their bytes come from ASCII rather
                // than Charset. Any other encoding uses Charset for both directions.
                encodedBytes = Encoding.ASCII.GetBytes(Text);
                break;
            default:
                encodedBytes = Charset.GetBytes(Text);
                break;
        }

        MemoryStream encodedStream = new MemoryStream(encodedBytes);
        MemoryStream decodedstream = new MemoryStream();

        decoder.epo(encodedStream, decodedstream);

        return Charset.GetString(decodedstream.ToArray());
    }

    /// <summary>
    /// Null or empty values are stored as given, and the charset is left unchanged. Otherwise the
    /// charset is settled first, because the bytes passed to the encoder come from Charset. With no
    /// transform for TransferEncoding, the value is stored raw.
    /// </summary>
    private void SetValue(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            m_StringValue = value;
            return;
        }

        DetectCharset(value);

        Base64Transform encoder = EncoderFactory.lgf((Stream)null, TransferEncoding);
        if (encoder == null)
        {
            m_StringValue = value;
            return;
        }

        MemoryStream sourceStream = new MemoryStream(Charset.GetBytes(value));
        MemoryStream encodedStream = new MemoryStream();
        encoder.epo(sourceStream, encodedStream);

        switch (TransferEncoding)
        {
            case ContentTransferEncoding.QuotedPrintable:
                // The encoded bytes are ASCII text for quoted-printable, so they are read back as
                // ASCII before the line-break rewrite below.
                m_StringValue = Encoding.ASCII.GetString(encodedStream.ToArray());

                // Encode CRLF as =0D=0A for quoted-printable.
                m_StringValue = Regex.Replace(Text, @"(?<!\=)\r\n", "=0D=0A");
                // The lookbehind skips a CRLF that follows "=", so a quoted-printable soft line
                // break "=\r\n" is left as it is while the other line breaks become literal
                // escapes.
                return;
            case ContentTransferEncoding.Base64:
            case ContentTransferEncoding.UUEncode:
            case ContentTransferEncoding.BinHex:
                m_StringValue = Encoding.ASCII.GetString(encodedStream.ToArray());
                return;
            default:
                m_StringValue = Charset.GetString(encodedStream.ToArray());
                return;
        }
    }

    /// <summary>
    /// An explicit non-ASCII charset is kept. Otherwise the charset becomes UTF-8 if any character
    /// is above 127, and ASCII if none is. Example: "Smith" gives ASCII and "Müller" gives UTF-8.
    /// Unlike ParseHeader, this always picks UTF-8 for non-ASCII text rather than a caller-supplied
    /// default.
    /// </summary>
    private void DetectCharset(string value)
    {
        if (m_Charset != null && !(m_Charset is ASCIIEncoding))
        {
            return;
        }

        if (value == null)
        {
            return;
        }

        foreach (char c in value)
        {
            if (c > 127)
            {
                m_Charset = Encoding.UTF8;
                return;
            }
        }

        m_Charset = Encoding.ASCII;
    }
}
