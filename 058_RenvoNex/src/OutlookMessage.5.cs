/*
 * Copies a MailMessage2 into an OutlookMessage and supplies helpers that pull plain-text, HTML and
 * RTF bodies out of a message's MIME parts. FillOutlookMessage sets the code page and writes
 * headers. It then clears and rebuilds the recipient and attachment lists and derives the
 * display-to text. Last, it adds attachments, nested parts, calendar parts and linked resources,
 * and refreshes the attachment flag. The body helpers fall back from the message's own properties
 * to scanning its parts, and rewind each part stream they read so it can be read again.
 */
using RenvoNex;
using RenvoNex.Outlook;
using System;
using System.IO;

sealed partial class OutlookMessage : RecordTableBase, IPathResolver, IAttachmentHost, System.ICloneable, System.IDisposable, RenvoNex.Outlook.IOutlookMessageImpl
{
    /// <summary>
    /// Mutates target in place and returns the same instance. Recipients and attachments already on
    /// target are discarded, so calling it twice does not duplicate entries.
    /// </summary>
    static OutlookMessage FillOutlookMessage(MailMessage2 message, OutlookMessage target, AttachmentKind kind)
    {
        if (message.BodyEncoding != null)
        {
            // A Unicode body encoding leaves currentCodePage untouched; any other encoding
            // replaces it.
            if (string.Compare(message.BodyEncoding.EncodingName, "Unicode", StringComparison.OrdinalIgnoreCase) != 0)
            {
                // When the body code page is 20866, the encoding's Windows code page is stored
                // instead of the raw one.
                target.currentCodePage = message.BodyEncoding.CodePage == 20866 ? message.BodyEncoding.WindowsCodePage : message.BodyEncoding.CodePage;
            }
        }
        // Headers are written before the recipient list is rebuilt, and recipients are created
        // with target.CodePage, so the code page step above must come first.
        target.WriteHeaders(message, kind);
        target.recipientList.Clear();
        target.attachmentList.Clear();
        foreach (MailAddress address in message.Cc())
        {
            // The current Recipients().Count is passed as each new recipient's index, giving 0, 1,
            // 2 and so on in insertion order across the Cc, CcRecipients and Bcc loops. Addresses
            // from Cc() are added with type To.
            MapiRecipient recipient = new MapiRecipient(address.Address, address.DisplayName, OutlookRecipientType.To, target.Recipients().Count, kind, target.CodePage);
            target.recipientList.Add(recipient);
        }
        foreach (MailAddress cc in message.CcRecipients())
        {
            MapiRecipient recipient = new MapiRecipient(cc.Address, cc.DisplayName, OutlookRecipientType.Cc, target.Recipients().Count, kind, target.CodePage);
            target.recipientList.Add(recipient);
        }
        foreach (MailAddress bcc in message.Bcc())
        {
            MapiRecipient recipient = new MapiRecipient(bcc.Address, bcc.DisplayName, OutlookRecipientType.Bcc, target.Recipients().Count, kind, target.CodePage);
            target.recipientList.Add(recipient);
        }
        if (message.To() != null)
        {
            if (message.To().Count > 0)
            {
                string displayTo = string.Empty;
                foreach (MailAddress mailAddress in message.To())
                {
                    // Only addresses that pass IsEmailAddress or already have a recipient entry id
                    // go into the display text, each followed by "; ", which is kept at the end.
                    if (RtfCompressionHelper.IsEmailAddress(mailAddress.Address) || target.FindRecipientEntryId(mailAddress.Address) != null)
                    {
                        displayTo += string.Format("{0}; ", mailAddress.Address);
                    }
                }
                if (!string.IsNullOrEmpty(displayTo))
                {
                    target.SetDisplayTo(displayTo);
                }
            }
        }
        if (message.IsLicenseValid())
        {
            // The count is capped at nodeTotal: with five attachments and a nodeTotal of three,
            // only the first three are added.
            int attachmentCount = message.Attachments().Count <= message.nodeTotal ? message.Attachments().Count : message.nodeTotal;
            for (int i = 0; i < attachmentCount; i++)
                target.AddAttachment(message.Attachments()[i].InnerAttachment(), kind, message.IsEncrypted());
        }
        // Numbers only calendar parts that have no name. The first becomes "ATT00001.ics", the
        // next "ATT00002.ics", while named parts keep their own name and do not advance the
        // counter.
        int calendarIndex = 1;
        for (int i = 0; i < message.Parts().Count; i++)
        {
            if (message.Parts()[i].Children() != null)
            {
                for (int j = 0; j < message.Parts()[i].Children().Count; j++)
                {
                    target.AddMailPart(message.Parts()[i].Children()[j], kind, message.IsEncrypted());
                }
            }
            if (message.Parts()[i].ContentType().MediaType == "text/calendar")
            {
                string attachmentName;
                if (string.IsNullOrEmpty(message.Parts()[i].ContentType().Name))
                {
                    attachmentName = string.Format("ATT{0:D5}.ics", calendarIndex++);
                }
                else
                {
                    attachmentName = message.Parts()[i].ContentType().Name;
                }
                AttachmentPart attachment = new AttachmentPart(message.Parts()[i].ContentStream(), attachmentName, message.Parts()[i].ContentType().MediaType);
                target.AddMailPart(attachment, kind, message.IsEncrypted());
            }
        }
        foreach (Attachment2 resource in message.LinkedResources())
            target.AddAttachment(resource, kind, message.IsEncrypted());
        // Runs after every attachment, part and linked resource has been added, so the flag
        // reflects the final list.
        target.UpdateAttachmentFlag();
        return target;
    }
    /// <summary>
    /// Display names are preferred over addresses. Two entries, one with display name "Ann" and one
    /// without, give "Ann;" followed by the second address, with no trailing separator.
    /// </summary>
    static string JoinAddresses(MailAddressCollection addresses)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder(100);
        for (int i = 0; i < addresses.Count; i++)
        {
            string displayName = addresses[i].DisplayName;
            if (displayName.Length > 0)
                builder.Append(displayName).Append(";");
            else
                builder.Append(addresses[i].Address).Append(";");
        }
        // Drops the last ";" appended by the loop; an empty collection yields an empty string.
        if (builder.Length > 0)
            builder.Length = builder.Length - 1;
        return builder.ToString();
    }
    static string WrapInHtml(string text)
    {
        string html = text;
        // CRLF is replaced before bare LF, so "a\r\nb" gives one break, not two, and the result is
        // "<html>a<br/>b</html>".
        html = html.Replace("\r\n", "<br/>");
        html = html.Replace("\n", "<br/>");
        return string.Format("<html>{0}</html>", html);
    }
    /// <summary>
    /// Tries the primary text first and the fallback text next, and falls back to a fixed minimal
    /// RTF document, so it never returns null. Exceptions from either conversion are swallowed and
    /// treated as a failed attempt. Empty strings skip their attempt.
    /// </summary>
    static string ResolveRtfBody(string primaryText, string fallbackText)
    {
        string rtf = null;
        if (primaryText.Length > 0)
        {
            try
            {
                rtf = TextTransforms.TryCompressUtf16Text(primaryText);
            }
            catch
            {
            }
        }
        if (rtf == null && fallbackText.Length > 0)
        {
            try
            {
                rtf = TextTransforms.ConvertUnicodeToAscii(fallbackText);
            }
            catch
            {
            }
        }
        if (rtf == null)
        {
            string defaultRtf = "{\\rtf1\\fromtext\\ansi\\ansicpg936\\deff0\\deflang1033\\deflangfe2052{\\fonttbl{\\f0\\fswiss\\fcharset0 Arial;}}\r\n{\\*\\generator Msftedit 5.41.15.1507;}\\viewkind4\\uc1\\pard\\f0\\fs20\\par\r\n}";
            rtf = defaultRtf;
        }
        return rtf;
    }
    /// <summary>
    /// Falls back from Body to Subject, then to the first text/plain part, and returns an empty
    /// string when none gives text.
    /// </summary>
    static string GetPlainTextBody(MailMessage2 message)
    {
        string result = message.Body();
        if (string.IsNullOrEmpty(result))
        {
            if (!string.IsNullOrEmpty(message.Subject()))
            {
                return message.Subject();
            }
            else
            {
                for (int i = 0; i < message.Parts().Count; i++)
                {
                    if (string.Compare(message.Parts()[i].ContentType().MediaType, "text/plain") == 0)
                    {
                        try
                        {
                            // A part without a declared body encoding is read as UTF-8.
                            System.Text.Encoding encoding = message.Parts()[i].Part().BodyEncoding();
                            if (encoding == null)
                                encoding = System.Text.Encoding.UTF8;
                            StreamReader reader = new StreamReader(message.Parts()[i].ContentStream(), encoding);
                            return reader.ReadToEnd();
                        }
                        finally
                        {
                            try
                            {
                                // Rewinds the part stream after reading so later code can read it
                                // from the start; a failing seek is ignored.
                                message.Parts()[i].ContentStream().Seek(0L, System.IO.SeekOrigin.Begin);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                return string.Empty;
            }
        }
        return result;
    }
    /// <summary>
    /// Same fallback as GetPlainTextBody but for text/html parts, and without the Subject step.
    /// </summary>
    static string GetHtmlBody(MailMessage2 message)
    {
        string result = message.HtmlBody();
        if (string.IsNullOrEmpty(result))
        {
            for (int i = 0; i < message.Parts().Count; i++)
            {
                if (string.Compare(message.Parts()[i].ContentType().MediaType, "text/html") == 0)
                {
                    try
                    {
                        System.Text.Encoding encoding = message.Parts()[i].Part().BodyEncoding();
                        if (encoding == null)
                            encoding = System.Text.Encoding.UTF8;
                        StreamReader reader = new StreamReader(message.Parts()[i].ContentStream(), encoding);
                        return reader.ReadToEnd();
                    }
                    finally
                    {
                        try
                        {
                            message.Parts()[i].ContentStream().Seek(0L, System.IO.SeekOrigin.Begin);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            return string.Empty;
        }
        return result;
    }
    /// <summary>
    /// Returns the bytes of the first text/rtf part, matched case-insensitively, or null if there
    /// is none or its stream is null. The loop stops at the first match even when its stream is
    /// null.
    /// </summary>
    static byte[] GetRtfBytes(MailMessage2 message)
    {
        byte[] result = null;
        foreach (MimePart2 part in message.Parts())
        {
            if (string.Compare(part.ContentType().MediaType, "text/rtf", StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (part.ContentStream() != null)
                {
                    result = new byte[part.ContentStream().Length];
                    part.ContentStream().Seek(0L, System.IO.SeekOrigin.Begin);
                    part.ContentStream().Read(result, 0, result.Length);
                }
                break;
            }
        }
        return result;
    }
    private static bool IsEnabled()
    {
        return true;
    }
    /// <summary>
    /// ApplyLimit runs only when IsEnabled returns false and the message already holds three or
    /// more attachments; IsEnabled as shown returns true, so the attachment is left unchanged.
    /// </summary>
    static void ApplyDefaults(OutlookMessage message, MsgAttachment attachment)
    {
        if (!IsEnabled())
        {
            if (message.Attachments().Count >= 3)
            {
                MsgAttachment.ApplyLimit(attachment);
            }
        }
    }
}
