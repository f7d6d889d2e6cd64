/*
 * Turns a mail header's name and value into a typed object: content type or disposition, address
 * collections, encoded subject text, priority or sensitivity levels, or date text, with a fallback
 * to the plain string for unknown names. ParseField starts from a string that is already decoded.
 * ParseHeader first decodes the header's raw bytes, may rewrite them, and removes line breaks
 * before it runs the same name switch. ToHeaderText goes the other way and turns a stored value
 * back into header text.
 */
using System;
using System.Text;
using System.Data;
using System.Runtime.InteropServices;
using System.Drawing.Printing;
using System.Web;
using RenvoNex;

static class MailHeaderFactory
{
    // Methods
    internal static object ParseField(string headerName, string value)
    {
        // A missing name throws, but an empty value does not and yields null instead of an object.
        if (string.IsNullOrEmpty(headerName))
        {
            throw new ArgumentException("headerName is null or empty");
        }
        if (string.IsNullOrEmpty(value))
        {
            return null;
        }
        // Names are lowercased before matching, so "Content-Type" and "CONTENT-TYPE" take the same
        // branch.
        switch (headerName.ToLower())
        {
            case "content-type":
                {
                    return new ContentType(value);
                }
            case "content-disposition":
                {
                    return new ContentDisposition(value);
                }
            case "from":
            case "sender":
                {
                    // Parsing starts at the first character, and the ref index is not read
                    // afterwards.
                    int index = 0;
                    return DateTimeFormatter.Parse(value, ref index, false);
                }
            case "to":
            case "cc":
            case "bcc":
            case "reply-to":
                {
                    // Each of these headers can carry several addresses, so all of them are
                    // collected into one MailAddressCollection that ParseAndAdd fills.
                    MailAddressCollection addresses = new MailAddressCollection();
                    addresses.ParseAndAdd(value, false);
                    return addresses;
                }
            case "subject":
                {
                    return new EncodedText(value);
                }
            case "priority":
                {
                    // Matching is exact once the value is lowercased: "Urgent" gives High,
                    // "non-urgent" gives Low, and anything else, such as "normal", gives Normal.
                    value = value.ToLower();
                    if (value == "urgent")
                    {
                        return BodyPart2.High;
                    }
                    if (value == "non-urgent")
                    {
                        return BodyPart2.Low;
                    }
                    return BodyPart2.Normal;
                }
            // Only the exact strings "1" and "5" are recognised, so "2" or "1 (Highest)" fall back
            // to Normal.
            case "x-priority":
                {
                    value = value.ToLower();
                    if (value == "1")
                    {
                        return BodyPart2.High;
                    }
                    if (value == "5")
                    {
                        return BodyPart2.Low;
                    }
                    return BodyPart2.Normal;
                }
            case "importance":
                {
                    value = value.ToLower();
                    if (value == "high")
                    {
                        return BodyPart2.High;
                    }
                    if (value == "low")
                    {
                        return BodyPart2.Low;
                    }
                    return BodyPart2.Normal;
                }
            // Unlike the priority headers, an unrecognised value here yields None rather than
            // Normal.
            case "sensitivity":
                {
                    value = value.ToLower();
                    if (value == "normal")
                    {
                        return AnnotationCollection.Normal;
                    }
                    if (value == "personal")
                    {
                        return AnnotationCollection.Personal;
                    }
                    if (value == "private")
                    {
                        return AnnotationCollection.Private;
                    }
                    if (value == "company-confidential")
                    {
                        return AnnotationCollection.CompanyConfidential;
                    }
                    return AnnotationCollection.None;
                }
            case "date":
                {
                    return new DateTimeText(value);
                }
        }
        // Unknown header names return the original value string, not null.
        return value;
    }

    /// <summary>
    /// Applies the same mapping as ParseField, but starts from the header's raw bytes. It can
    /// replace header.Data, so the caller's header object changes as a side effect.
    /// </summary>
    internal static object ParseHeader(Attachment3 header, Encoding encoding)
    {
        if (header == null)
        {
            throw new ArgumentNullException("header");
        }
        if (string.IsNullOrEmpty(header.Name))
        {
            throw new ArgumentException("headerName is null or empty");
        }
        // Null or zero-length data gives an empty string here, where ParseField gives null for an
        // empty value.
        if (header.Data == null)
        {
            return string.Empty;
        }
        if (header.Data.Length < 1)
        {
            return string.Empty;
        }
        string name = header.Name;
        string content;
        // The parser's default encoding is used when IsDefaultEncoded accepts the bytes or when no
        // encoding is given. The supplied encoding is used only otherwise.
        if (MimeEntity3.IsDefaultEncoded(header.Data) || (encoding == null))
        {
            content = MimeParser.DefaultEncoding().GetString(header.Data);
        }
        else
        {
            content = encoding.GetString(header.Data);
        }
        // Unless KeepRawCharset is set, the charset label of this fixed encoded-word prefix is
        // replaced with the supplied encoding's HeaderName. The bytes are then re-encoded with the
        // same encoding that decoded them, so header.Data stays in step with content. Replace
        // changes every occurrence, not only the leading one.
        if (!FeatureFlags.KeepRawCharset && content.StartsWith("=?5601?B?") && (encoding != null))
        {
            content = content.Replace("=?5601?B?", string.Format("=?{0}?B?", encoding.HeaderName));
            if (MimeEntity3.IsDefaultEncoded(header.Data))
            {
                header.Data = MimeParser.DefaultEncoding().GetBytes(content);
            }
            else
            {
                header.Data = encoding.GetBytes(content);
            }
        }
        // Removing CR and LF joins a header that was folded over several lines, so "a\r\n b"
        // becomes "a b". If the header held only line breaks, the result is empty.
        content = content.Replace("\r", string.Empty).Replace("\n", string.Empty);
        if (string.IsNullOrEmpty(content))
        {
            return string.Empty;
        }
        name = name.ToLower();
        switch (name)
        {
            case "content-type":
                return new ContentType(content);

            case "content-disposition":
                return new ContentDisposition(content);

            case "from":
            case "sender":
                {
                    int index = 0;
                    return DateTimeFormatter.Parse(content, ref index, false);
                }
            case "to":
            case "cc":
            case "bcc":
            case "reply-to":
                {
                    MailAddressCollection addresses = new MailAddressCollection();
                    addresses.ParseAndAdd(content, false);
                    return addresses;
                }
            // The subject is decoded again from the raw bytes with the supplied encoding instead
            // of from content, so line breaks can reappear in the decoded text and are stripped a
            // second time.
            case "subject":
                {
                    EncodedText text = new EncodedText(header.Data, encoding);
                    if (text.Text.IndexOfAny(new char[] { '\r', '\n' }) >= 0)
                    {
                        text.Text = text.Text.Replace("\r", string.Empty).Replace("\n", string.Empty);
                    }
                    return text;
                }
            case "priority":
                {
                    content = content.ToLower();
                    if (content == "urgent")
                    {
                        return BodyPart2.High;
                    }
                    if (content == "non-urgent")
                    {
                        return BodyPart2.Low;
                    }
                    return BodyPart2.Normal;
                }
            case "x-priority":
                {
                    content = content.ToLower();
                    if (content == "1")
                    {
                        return BodyPart2.High;
                    }
                    if (content == "5")
                    {
                        return BodyPart2.Low;
                    }
                    return BodyPart2.Normal;
                }
            case "importance":
                {
                    content = content.ToLower();
                    if (content == "high")
                    {
                        return BodyPart2.High;
                    }
                    if (content == "low")
                    {
                        return BodyPart2.Low;
                    }
                    return BodyPart2.Normal;
                }
            case "sensitivity":
                {
                    content = content.ToLower();
                    if (content == "normal")
                    {
                        return AnnotationCollection.Normal;
                    }
                    if (content == "personal")
                    {
                        return AnnotationCollection.Personal;
                    }
                    if (content == "private")
                    {
                        return AnnotationCollection.Private;
                    }
                    if (content == "company-confidential")
                    {
                        return AnnotationCollection.CompanyConfidential;
                    }
                    return AnnotationCollection.None;
                }
            case "date":
                {
                    return new DateTimeText(content);
                }
            // Unknown names return the decoded string with its line breaks removed.
            default:
                {
                    return content;
                }
        }
    }

    /// <summary>
    /// Null stays null, address collections and single addresses use their encoded form, and any
    /// other value uses ToString.
    /// </summary>
    internal static string ToHeaderText(object value)
    {
        switch (value)
        {
            case null:
                {
                    return null;
                }
            case MailAddressCollection _:
                {
                    return ((MailAddressCollection)value).ToEncodedString();
                }
            case MailAddress _:
                {
                    return ((MailAddress)value).ToEncodedString();
                }
            default:
                {
                    return value.ToString();
                }
        }
    }
}
