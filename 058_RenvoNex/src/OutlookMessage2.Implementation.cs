/*
 * Exposes the message-level properties of IOutlookMessageImpl by reading and writing keyed
 * property entries. Getters check cachedStream or GetEntries(), then decode text through
 * ReadTextByKey or fall back to a default. Setters build byte arrays and store them with SaveEntry
 * or in cachedStream. The body properties depend on each other: OutlookType searches BodyRtf for
 * RTF control words, and BodyHtml and Body branch on OutlookType and BodyRtf, so one read can
 * rebuild the RTF several times. Setters pick the wide (_W) key with UTF-16 or the narrow key with
 * a single-byte encoding according to HasUnicodeFlag.
 */
using System;
using System.Text;
using RenvoNex.Outlook;

internal sealed partial class OutlookMessage2 : IOutlookMessageImpl
{
    #region IOutlookMessageImpl Members

    /// <summary>
    /// Reads the stored value as a 32-bit integer and casts it to the enum. Without Importance or
    /// Sensitivity, no disposal check runs before these reads, and a missing entry gives the
    /// default below.
    /// </summary>
    OutlookImportance IOutlookMessageImpl.Importance
    {
        get
        {
            if (cachedStream.ContainsKey(ConstantTable.PR_IMPORTANCE))
                return (OutlookImportance)cachedStream.GetEntry(ConstantTable.PR_IMPORTANCE).ReadInt32();
            return OutlookImportance.Normal;
        }
    }

    OutlookSensitivity IOutlookMessageImpl.Sensitivity
    {
        get
        {
            if (cachedStream.ContainsKey(ConstantTable.PR_SENSITIVITY))
                return (OutlookSensitivity)cachedStream.GetEntry(ConstantTable.PR_SENSITIVITY).ReadInt32();
            return OutlookSensitivity.None;
        }
    }

    string IOutlookMessageImpl.BodyRtf
    {
        get
        {
            ThrowIfDisposed();

            // When no decompressed RTF is cached, the entry keyed 269680898L wins. Its bytes are
            // read as ASCII and wrapped into RTF by ToRtf.
            if (!cachedStream.ContainsKey(ConstantTable.PR_RTF_DECOMPRESSED)
                && GetEntries().ContainsKey(269680898L))
            {
                string html = Encoding.ASCII.GetString(GetEntries().GetEntry(269680898L).Data());
                return RtfTextConverter.ToRtf(html);
            }

            // The entry keyed 269680670L is used even when decompressed RTF is cached. The setter
            // below does not write either of these keys, so their presence overrides a value it
            // stored.
            if (GetEntries().ContainsKey(269680670L))
            {
                string result = Encoding.ASCII.GetString(GetEntries().GetEntry(269680670L).Data());
                return RtfTextConverter.ToRtf(result);
            }

            // The cached decompressed RTF is reached only when neither raw entry exists.
            return ReadString(ConstantTable.PR_RTF_DECOMPRESSED);
        }
        set
        {
            ThrowIfDisposed();

            if (value == null)
                value = string.Empty;

            // ASCII encoding turns any non-ASCII character into '?', so RTF meant for this setter
            // should escape such characters itself.
            byte[] body = Encoding.ASCII.GetBytes(value);
            string text;
            // The plain-text body is derived from the RTF by TransformDefaultText and then
            // TryTransformUnicode. An empty value skips the conversion and stores empty bodies.
            if (value == string.Empty)
                text = string.Empty;
            else
                text = RtfTextConverter.TryTransformUnicode(RtfTextConverter.TransformDefaultText(value));

            // Updates the cached entry in place or adds one, so the getter's final fallback sees
            // the new RTF.
            if (cachedStream.ContainsKey(ConstantTable.PR_RTF_DECOMPRESSED))
                cachedStream.GetEntry(ConstantTable.PR_RTF_DECOMPRESSED).CopyDataFrom(body);
            else
                cachedStream.Add(ConstantTable.PR_RTF_DECOMPRESSED, new PropertyValue(ConstantTable.PR_RTF_DECOMPRESSED, body));

            // Stores the same bytes in compressed form as PR_RTF_COMPRESSED, then saves the plain
            // text as UTF-16 under PR_BODY_W or as ASCII under PR_BODY.
            var bodyRtf = new PropertyValue(ConstantTable.PR_RTF_COMPRESSED, RtfCompression.CreateContainer(body));
            this.SaveEntry(bodyRtf);

            PropertyValue plainBody;
            if (HasUnicodeFlag())
                plainBody = new PropertyValue(ConstantTable.PR_BODY_W, Encoding.Unicode.GetBytes(text));
            else
                plainBody = new PropertyValue(ConstantTable.PR_BODY, Encoding.ASCII.GetBytes(text));

            this.SaveEntry(plainBody);
        }
    }

    string IOutlookMessageImpl.BodyHtml
    {
        get
        {
            ThrowIfDisposed();

            // Raw entries are decoded with the message CodePage rather than ASCII, with 269680898L
            // taking priority over 269680670L.
            if (GetEntries().ContainsKey(269680898L))
                return Encoding.GetEncoding(CodePage).GetString(GetEntries().GetEntry(269680898L).Data());

            if (GetEntries().ContainsKey(269680670L))
                return Encoding.GetEncoding(CodePage).GetString(GetEntries().GetEntry(269680670L).Data());

            // Each BodyRtf read may rebuild RTF from the raw entries. This method can evaluate it
            // up to three times, plus once more inside OutlookType.
            if (string.IsNullOrEmpty(((IOutlookMessageImpl)this).BodyRtf))
                return string.Empty;

            // For plain-text messages the HTML is produced from Body, and an empty Body gives an
            // empty string.
            if (((IOutlookMessageImpl)this).OutlookType == OutlookContentType.PlainText)
            {
                if (!string.IsNullOrEmpty(Body))
                    return RtfTextConverter.TransformUnicodeText(Body);

                return string.Empty;
            }

            // For narrow-string messages with code page 65001, the RTF text is decoded as UTF-8.
            // All others use the default transform.
            if (!HasUnicodeFlag() && CodePage == 65001)
            {
                return RtfTextConverter.TransformTextWithEncoding(((IOutlookMessageImpl)this).BodyRtf, Encoding.UTF8);
            }

            return RtfTextConverter.TransformDefaultText(((IOutlookMessageImpl)this).BodyRtf);
        }
    }

    OutlookContentType IOutlookMessageImpl.OutlookType
    {
        get
        {
            ThrowIfDisposed();
            // Classification depends only on substrings of the RTF. "\\fromhtml1" is tested first,
            // so RTF containing both markers counts as Html. For example, RTF containing
            // "\fromtext" but not "\fromhtml1" is PlainText, and RTF with neither is Rtf. A null
            // RTF counts as PlainText.
            string bodyRtf = ((IOutlookMessageImpl)this).BodyRtf;

            if (bodyRtf == null)
                return OutlookContentType.PlainText;

            if (bodyRtf.Contains("\\fromhtml1"))
                return OutlookContentType.Html;

            if (bodyRtf.Contains("\\fromtext"))
                return OutlookContentType.PlainText;

            return OutlookContentType.Rtf;
        }
    }

    string IOutlookMessageImpl.ReplyTo
    {
        get
        {
            // Returns an empty string when no reply-recipient entry list is stored. Otherwise the
            // display names come from ReadDisplayNames.
            byte[] mapiEntryId = GetBytes2(ConstantTable.PR_REPLY_RECIPIENT_ENTRIES);

            if (mapiEntryId == null)
            {
                return string.Empty;
            }

            return this.ReadDisplayNames(mapiEntryId);
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value", "The reply to address can't be null.");
            }

            // Multiple email addresses can be defined by semicolon separators.
            value = value.Trim().Trim(';');

            byte[] entry = null;
            int count = 0;
            string[] tmpArray = value.Split(';');

            foreach (string sAddr in tmpArray)
            {
                if (sAddr == string.Empty)
                    continue;

                string addr = sAddr.Trim();
                // An address that GetRecipientEntryId cannot resolve must pass IsEmailAddress, or
                // the whole assignment throws before anything is saved. Such an address then gets
                // an SMTP entry block.
                byte[] entryId = GetRecipientEntryId(addr);
                if (entryId == null)
                {
                    if (!RtfCompression.IsEmailAddress(addr))
                        throw new ArgumentException("The reply to address is not in a recognized format.");

                    entryId = RtfCompression.BuildPropertyBlock(addr, "SMTP");
                }

                // Each entry id is length-prefixed and appended, so the list can be walked block
                // by block.
                entry = ByteUtil.Concat(entry, PrefixWithLength(entryId));
                count++;
            }

            // Nothing is saved when no address remains. For example, ";;" trims to an empty string
            // and leaves the existing reply-to entries untouched.
            if (entry == null || value == string.Empty)
                return;

            // The header is two 4-byte integers in machine byte order: the address count, then the
            // byte length of the concatenated blocks. For two addresses the first integer is 2.
            byte[] recipientEntryHeader = ByteUtil.Concat(BitConverter.GetBytes(count), BitConverter.GetBytes(entry.Length));
            entry = ByteUtil.Concat(recipientEntryHeader, entry);

            PropertyValue replyToRecips = new PropertyValue(ConstantTable.PR_REPLY_RECIPIENT_ENTRIES, entry);
            SaveEntry(replyToRecips);

            // The names property stores the trimmed input string as given, semicolons and inner
            // spaces included, in UTF-16 or the message code page.
            byte[] names;
            if (HasUnicodeFlag())
                names = Encoding.Unicode.GetBytes(value);
            else
                names = Encoding.GetEncoding(CodePage).GetBytes(value);

            SaveEntry(new PropertyValue(ConstantTable.PR_REPLY_RECIPIENT_NAMES, names));
        }
    }

    public string Body
    {
        get
        {
            ThrowIfDisposed();

            // Plain-text messages with no PR_BODY entry but with RTF get their text extracted from
            // the RTF. All other cases read PR_BODY through ReadTextByKey.
            if (((IOutlookMessageImpl)this).OutlookType == OutlookContentType.PlainText
                && !GetEntries().ContainsKey(ConstantTable.PR_BODY)
                && ((IOutlookMessageImpl)this).BodyRtf != null)
            {
                return RtfTextConverter.TransformAsciiText(((IOutlookMessageImpl)this).BodyRtf);
            }

            return ReadTextByKey(ConstantTable.PR_BODY);
        }
    }

    string IOutlookMessageImpl.NormalizedSubject
    {
        get
        {
            ThrowIfDisposed();
            // Like the display getters that follow, this only checks disposal and reads one text
            // property by key.
            return ReadTextByKey(ConstantTable.PR_NORMALIZED_SUBJECT);
        }
    }

    string IOutlookMessageImpl.DisplayTo
    {
        get
        {
            ThrowIfDisposed();
            return ReadTextByKey(ConstantTable.PR_DISPLAY_TO);
        }
    }

    string IOutlookMessageImpl.DisplayNamePrefix
    {
        get
        {
            ThrowIfDisposed();
            return ReadTextByKey(ConstantTable.PR_DISPLAY_NAME_PREFIX);
        }
    }

    string IOutlookMessageImpl.DisplayName
    {
        get
        {
            ThrowIfDisposed();
            return ReadTextByKey(ConstantTable.PR_DISPLAY_NAME);
        }
    }

    string IOutlookMessageImpl.DisplayCc
    {
        get
        {
            ThrowIfDisposed();
            return ReadTextByKey(ConstantTable.PR_DISPLAY_CC);
        }
    }

    string IOutlookMessageImpl.DisplayBcc
    {
        get
        {
            ThrowIfDisposed();
            return ReadTextByKey(ConstantTable.PR_DISPLAY_BCC);
        }
    }

    /// <summary>
    /// Get or set the sender's email address.
    /// </summary>
    string IOutlookMessageImpl.SenderEmailAddress
    {
        get
        {
            ThrowIfDisposed();

            // For sender address type "EX", the entry keyed 1560346654L is preferred when
            // non-empty. Otherwise, and for every other type, PR_SENDER_EMAIL_ADDRESS is read.
            if (ReadTextByKey(ConstantTable.PR_SENDER_ADDRTYPE) == "EX")
            {
                string address = ReadTextByKey(1560346654L);

                if (!string.IsNullOrEmpty(address))
                    return address;
            }

            return ReadTextByKey(ConstantTable.PR_SENDER_EMAIL_ADDRESS);
        }
        set
        {
            ThrowIfDisposed();

            if (value == null)
                value = string.Empty;

            // A null value is treated as empty, and an empty value skips the format check. That
            // still writes an empty address and the search key "SMTP:\0".
            if (value != string.Empty && !RtfCompression.IsEmailAddress(value))
                throw new ArgumentException("The sender address is not in a recognized format.", "value");

            // PR_SENDER_SEARCH_KEY
            byte[] temp = Encoding.ASCII.GetBytes(string.Format("SMTP:{0}\0", value.ToUpper()));
            SaveEntry(new PropertyValue(ConstantTable.PR_SENDER_SEARCH_KEY, temp));

            temp = RtfCompression.BuildPropertyBlock(value, "SMTP");
            // All three sender entries (search key, entry id and address) are rewritten on every
            // assignment.
            SaveEntry(new PropertyValue(ConstantTable.PR_SENDER_ENTRYID, temp));

            PropertyValue p;
            if (HasUnicodeFlag())
                p = new PropertyValue(ConstantTable.PR_SENDER_EMAIL_ADDRESS_W, Encoding.Unicode.GetBytes(value));
            else
                p = new PropertyValue(ConstantTable.PR_SENDER_EMAIL_ADDRESS, Encoding.ASCII.GetBytes(value));

            SaveEntry(p);
        }
    }

    string IOutlookMessageImpl.SenderAddressType
    {
        get
        {
            ThrowIfDisposed();
            return ReadTextByKey(ConstantTable.PR_SENDER_ADDRTYPE);
        }
    }

    /// <summary>
    /// Get or set the sender's name.
    /// If setting an empty name, the sender's email address is used instead.
    /// </summary>
    string IOutlookMessageImpl.SenderName
    {
        get
        {
            ThrowIfDisposed();
            return ReadTextByKey(ConstantTable.PR_SENDER_NAME);
        }
        set
        {
            ThrowIfDisposed();

            if (value == null)
                value = string.Empty;

            if (value == string.Empty)
            {
                // The fallback reads the stored sender address, so SenderEmailAddress must be set
                // before an empty SenderName for the fallback to take effect.
                if (!string.IsNullOrEmpty(((IOutlookMessageImpl)this).SenderEmailAddress))
                    value = ((IOutlookMessageImpl)this).SenderEmailAddress;
                else
                    value = string.Empty;
            }

            PropertyValue p;
            if (HasUnicodeFlag())
                p = new PropertyValue(ConstantTable.PR_SENDER_NAME_W, Encoding.Unicode.GetBytes(value));
            else
                p = new PropertyValue(ConstantTable.PR_SENDER_NAME, Encoding.ASCII.GetBytes(value));

            SaveEntry(p);
        }
    }

    string IOutlookMessageImpl.TransportMessageHeaders
    {
        get
        {
            ThrowIfDisposed();
            return ReadTextByKey(ConstantTable.PR_TRANSPORT_MESSAGE_HEADERS_W);
        }
    }

    string IOutlookMessageImpl.InternetMessageId
    {
        get
        {
            ThrowIfDisposed();
            return ReadTextByKey(ConstantTable.PR_INTERNET_MESSAGE_ID_W);
        }
    }

    string IOutlookMessageImpl.ConversationTopic
    {
        get
        {
            ThrowIfDisposed();
            return ReadTextByKey(ConstantTable.PR_CONVERSATION_TOPIC);
        }
    }

    string IOutlookMessageImpl.SentRepresentingEmailAddress
    {
        get
        {
            ThrowIfDisposed();
            // Unlike SenderEmailAddress, this getter has no "EX" special case.
            return ReadTextByKey(ConstantTable.PR_SENT_REPRESENTING_EMAIL_ADDRESS);
        }
        set
        {
            ThrowIfDisposed();

            if (value == null)
                value = string.Empty;

            if (value != string.Empty && !RtfCompression.IsEmailAddress(value))
                throw new ArgumentException("The sender address is not in a recognized format.", "value");

            // PR_SENT_REPRESENTING_SEARCH_KEY
            byte[] temp = Encoding.ASCII.GetBytes(string.Format("SMTP:{0}\0", value.ToUpper()));
            SaveEntry(new PropertyValue(ConstantTable.PR_SENT_REPRESENTING_SEARCH_KEY, temp));

            // Mirrors the sender address setter under the SENT_REPRESENTING keys: search key,
            // entry id, then the address itself.
            temp = RtfCompression.BuildPropertyBlock(value, "SMTP");
            SaveEntry(new PropertyValue(ConstantTable.PR_SENT_REPRESENTING_ENTRYID, temp));

            PropertyValue p;
            if (HasUnicodeFlag())
                p = new PropertyValue(ConstantTable.PR_SENT_REPRESENTING_EMAIL_ADDRESS_W, Encoding.Unicode.GetBytes(value));
            else
                p = new PropertyValue(ConstantTable.PR_SENT_REPRESENTING_EMAIL_ADDRESS, Encoding.ASCII.GetBytes(value));

            SaveEntry(p);
        }
    }

    string IOutlookMessageImpl.SentRepresentingAddressType
    {
        get
        {
            ThrowIfDisposed();
            return ReadTextByKey(ConstantTable.PR_SENT_REPRESENTING_ADDRTYPE);
        }
    }

    /// <summary>
    /// Get or set the name of the person the message is sent on behalf of.
    /// If setting an empty name, the matching email address is used instead.
    /// </summary>
    string IOutlookMessageImpl.SentRepresentingName
    {
        get
        {
            ThrowIfDisposed();
            return ReadTextByKey(ConstantTable.PR_SENT_REPRESENTING_NAME);
        }
        set
        {
            ThrowIfDisposed();

            if (value == null)
                value = string.Empty;

            if (value == string.Empty)
            {
                // As with SenderName, set SentRepresentingEmailAddress first so that an empty name
                // can take the address.
                if (!string.IsNullOrEmpty(((IOutlookMessageImpl)this).SentRepresentingEmailAddress))
                    value = ((IOutlookMessageImpl)this).SentRepresentingEmailAddress;
                else
                    value = string.Empty;
            }

            PropertyValue p;
            if (HasUnicodeFlag())
                p = new PropertyValue(ConstantTable.PR_SENT_REPRESENTING_NAME_W, Encoding.Unicode.GetBytes(value));
            else
                p = new PropertyValue(ConstantTable.PR_SENT_REPRESENTING_NAME, Encoding.ASCII.GetBytes(value));

            SaveEntry(p);
        }
    }

    string IOutlookMessageImpl.SubjectPrefix
    {
        get
        {
            ThrowIfDisposed();
            // Reads the wide-string key directly, while Subject below reads PR_SUBJECT.
            return ReadTextByKey(ConstantTable.PR_SUBJECT_PREFIX_W);
        }
    }

    public string Subject
    {
        get
        {
            ThrowIfDisposed();
            return ReadTextByKey(ConstantTable.PR_SUBJECT);
        }
    }

    #endregion
}
