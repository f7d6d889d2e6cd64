using System;
using System.Text;

using RenvoNex.Outlook;
using Spire.License;

/// <summary>
/// Represents a Microsoft Office Outlook e-mail message.
/// </summary>
[System.ComponentModel.LicenseProvider(typeof(Spire.License.LicenseProvider))]
internal sealed partial class OutlookMessage : RecordTableBase, IPathResolver, IAttachmentHost, ICloneable, IDisposable, IOutlookMessageImpl
{
    #region [Internal implementation]

    private bool IsLicenseValid()
    {
        if (!m_Licensed)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// NotFree is only ever set to true here, never cleared. Any exception from setting it is
    /// swallowed so that construction does not fail.
    /// </summary>
    internal void RecordLicenseCheck()
    {
        if (IsLicenseValid())
        {
            try
            {
                NotFree = true;
            }
            catch
            {
            }
        }
    }


    /// <summary>
    /// Only an exact LicenseInfo counts, so subclasses do not. A null license, another type, or an
    /// expired update right all give Unlicensed.
    /// </summary>
    internal static Spire.License.LicenseType GetLicenseType(System.ComponentModel.License license)
    {
        if (license != null)
        {
            if (license.GetType() == typeof(Spire.License.LicenseInfo))
            {
                Spire.License.LicenseInfo info = (Spire.License.LicenseInfo)license;
                if (!info.IsUpdateRightExpired)
                {
                    if (info.Type == LicenseType.Free)
                    {
                        return LicenseType.Free;
                    }
                    else
                    {
                        return LicenseType.Royality;
                    }
                }
            }
        }
        return LicenseType.Unlicensed;
    }


    /// <summary>
    /// m_Licensed and m_License are reset before the check, so a repeated call never keeps an
    /// earlier result.
    /// </summary>
    private void ValidateLicense()
    {
        m_Licensed = true;
        m_License = null;
        System.ComponentModel.License licence = null;
        // IsValid may leave licence null. GetLicenseType handles that case, and it is stored as
        // is.
        System.ComponentModel.LicenseManager.IsValid(typeof(OutlookMessage), this, out licence);
        Spire.License.LicenseType licType = GetLicenseType(licence);
        m_License = licence;
        // A Free license clears m_Licensed. The other two results leave it set.
        switch (licType)
        {
            case LicenseType.Royality:
                m_Licensed = true;
                break;
            case LicenseType.Unlicensed:
                m_Licensed = true;
                break;
            case LicenseType.Free:
                m_Licensed = false;
                break;
        }
    }

    #endregion

    #region [Constructor]

    /// <summary>
    /// Initializes a new instance of the <see cref="OutlookMessage"/> class.
    /// </summary>
    public OutlookMessage()
    {
        m_version = 0x0003;
        // The license is checked before the collections and writer are created, so each message
        // records its license state once, at creation.
        ValidateLicense();
        m_recipients = new OutlookRecipientCollection(this);
        m_attachments = new OutlookAttachmentCollection(this);
        _con = new BinaryRecordWriter(this);
        _res = new PropertyTable();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OutlookMessage"/> class with the given sender containing
    /// the specified message subject and body text
    /// </summary>
    /// <param name="displayName">
    /// Friendly name associated with the sender e-mail address.
    /// </param>
    /// <param name="address">
    /// The sender's SMTP e-mail address.
    /// </param>
    /// <param name="subject">
    /// The message subject.
    /// </param>
    /// <param name="bodyText">
    /// The message body text.
    /// </param>
    public OutlookMessage(string displayName, string address, string subject, string bodyText) : this(displayName, address, subject, bodyText, AttachmentKind.Default)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OutlookMessage"/> class from the given property table.
    /// </summary>
    private OutlookMessage(PropertyTable baseClass) : base(baseClass)
    {
        // This does the same setup as the default constructor, but over the given property table.
        m_version = 0x0003;
        ValidateLicense();
        m_recipients = new OutlookRecipientCollection(this);
        m_attachments = new OutlookAttachmentCollection(this);
        _con = new BinaryRecordWriter(this);
        _res = new PropertyTable();
    }
    #endregion

    #region [IOutlookMessageImpl Members]

    OutlookImportance IOutlookMessageImpl.Importance
    {
        get
        {
            // A missing importance property reads as Normal.
            if (records.ContainsKey(Constants.PidTagImportance))
                return (OutlookImportance)records.EntryByKey(Constants.PidTagImportance).ReadInt32();
            else
                return OutlookImportance.Normal;
        }
    }

    OutlookSensitivity IOutlookMessageImpl.Sensitivity
    {
        get
        {
            // A missing sensitivity property reads as None.
            if (records.ContainsKey(Constants.PidTagSensitivity))
                return (OutlookSensitivity)records.EntryByKey(Constants.PidTagSensitivity).ReadInt32();
            else
                return OutlookSensitivity.None;
        }
    }

    string IOutlookMessageImpl.BodyRtf
    {
        get
        {
            ThrowIfDisposed();
            // The two stored text forms are checked before the compressed RTF is decoded. The
            // first form is used only when no compressed RTF entry exists.
            if (!records.ContainsKey(Constants.PidTagRtfCompressed) && GetRecords().ContainsKey(0x10130102))
            {
                return TextTransforms.ToRtfText(System.Text.Encoding.ASCII.GetString(GetRecords().EntryByKey(0x10130102).Bytes()));
            }
            else if (GetRecords().ContainsKey(0x1013001e))
            {
                return TextTransforms.ToRtfText(System.Text.Encoding.ASCII.GetString(GetRecords().EntryByKey(0x1013001e).Bytes()));
            }
            else
                return ReadRawString(Constants.PidTagRtfCompressed);
        }
        set
        {
            byte[] aBytes;
            string bodyText;
            ThrowIfDisposed();
            if (value == null)
                value = string.Empty;

            // The RTF is stored as ASCII bytes, so characters outside ASCII become '?'.
            aBytes = System.Text.Encoding.ASCII.GetBytes(value);
            if (value == string.Empty)
                bodyText = string.Empty;
            else
                bodyText = TextTransforms.TryCompressUtf16(TextTransforms.CompressDefaultText(value));

            // The compressed-RTF entry is updated in place when present and added otherwise, so
            // the record table never holds two entries for it.
            if (records.ContainsKey(Constants.PidTagRtfCompressed))
                records.EntryByKey(Constants.PidTagRtfCompressed).SetData(aBytes);
            else
                records.Add(Constants.PidTagRtfCompressed, new PropertyItem(Constants.PidTagRtfCompressed, aBytes));

            // Besides the raw RTF, a header-wrapped copy and a derived plain-text body are also
            // written so the forms stay consistent. Null is treated as empty, which writes empty
            // data everywhere.
            Process(new PropertyItem(Constants.PidTagRtfData, RtfCompressionHelper.WrapWithHeader(aBytes)));

            PropertyItem bodyTag;
            // The body is written under the wide tag as UTF-16 or the narrow tag as ASCII,
            // depending on Unicode mode.
            if (HasUnicodeFlag())
                bodyTag = new PropertyItem(Constants.PidTagBodyW, System.Text.Encoding.Unicode.GetBytes(bodyText));
            else
                bodyTag = new PropertyItem(Constants.PidTagBody, System.Text.Encoding.ASCII.GetBytes(bodyText));
            Process(bodyTag);
        }
    }

    string IOutlookMessageImpl.BodyHtml
    {
        get
        {
            ThrowIfDisposed();
            // HTML stored directly is decoded with the message code page. Otherwise it is derived
            // from the RTF body.
            if (GetRecords().ContainsKey(0x10130102))
            {
                return System.Text.Encoding.GetEncoding(CodePage).GetString(GetRecords().EntryByKey(0x10130102).Bytes());
            }
            else if (GetRecords().ContainsKey(0x1013001e))
            {
                return System.Text.Encoding.GetEncoding(CodePage).GetString(GetRecords().EntryByKey(0x1013001e).Bytes());
            }
            else if (string.IsNullOrEmpty(((IOutlookMessageImpl)this).BodyRtf))
            {
                return string.Empty;
            }
            else if (((IOutlookMessageImpl)this).OutlookType == OutlookContentType.Rtf)
            {
                if (!string.IsNullOrEmpty(GetBodyText()))
                    return TextTransforms.CompressUnicodeText(GetBodyText());
                else
                    return string.Empty;
            }
            else
            {
                // Code page 65001 is UTF-8. A non-Unicode message in that code page has its RTF
                // converted with UTF-8 rather than the default codec.
                if (!HasUnicodeFlag() && CodePage == 65001)
                {
                    string filedata = TextTransforms.CompressWithCodec(((IOutlookMessageImpl)this).BodyRtf, System.Text.Encoding.UTF8);
                    return filedata;
                }
                else
                {
                    string filedata = TextTransforms.CompressDefaultText(((IOutlookMessageImpl)this).BodyRtf);
                    return filedata;
                }
            }
        }
    }


    OutlookContentType IOutlookMessageImpl.OutlookType
    {
        get
        {
            ThrowIfDisposed();
            string rtfbody = ((IOutlookMessageImpl)this).BodyRtf;
            if (rtfbody != null)
            {
                // "\fromhtml1" is checked first and wins even if "\fromtext" is also present. RTF
                // with neither marker counts as native RTF, and a null body counts as plain text.
                if (rtfbody.Contains("\\fromhtml1"))    // \fromhtml1 exist
                    return OutlookContentType.Html;
                else if (!rtfbody.Contains("\\fromtext"))       // \fromtext doesn't exist
                    return OutlookContentType.Rtf;
                else
                    return OutlookContentType.PlainText;
            }
            else
                return OutlookContentType.PlainText;
        }
    }

    string IOutlookMessageImpl.ReplyTo
    {
        get
        {
            byte[] aBytes = ReadBytes(Constants.PidTagReplyRecipientEntries);
            if (aBytes != null)
                return ParseRecipients(aBytes);
            else
                return string.Empty;
        }
        set
        {
            if (value == null)
                throw new System.ArgumentNullException("value", "The reply to address can't be null.");

            value = value.Trim().Trim(';');

            byte[] allBytes = null;
            string[] replies = value.Split(';');
            string strReply;
            int count = 0;
            for (int i = 0; i < replies.Length; i++)
            {
                strReply = replies[i].Trim();
                if (strReply != string.Empty)
                {
                    // An entry id resolved for the text is preferred. Otherwise the text must be
                    // an e-mail address and becomes an SMTP blob. Anything else throws before any
                    // property is written, so a failed set leaves the stored reply-to unchanged.
                    byte[] entryBytes = FindRecipientEntryId(strReply);
                    if (entryBytes == null)
                    {
                        if (RtfCompressionHelper.IsEmailAddress(strReply.Trim()))
                            entryBytes = RtfCompressionHelper.BuildUnicodeBlob(strReply, "SMTP");
                        else
                            throw new System.ArgumentException("The reply to address is not in a recognized format.");
                    }

                    // Each entry carries its own length prefix so the entries can be split apart
                    // again when read.
                    byte[] aBytes = AppendLengthPrefix(entryBytes);
                    allBytes = ByteUtil.Concat(allBytes, aBytes);
                    count++;
                }
            }

            // When the trimmed value is empty, or no entry was built, nothing is written and any
            // existing reply-to stays as it was.
            if (allBytes != null && value != string.Empty)
            {
                // The header is two 4-byte integers from BitConverter, the number of entries built
                // and the byte length of the joined entries. For example, two entries of 40 and 60
                // bytes give an 8-byte header followed by 100 bytes.
                byte[] hBytes = ByteUtil.Concat(System.BitConverter.GetBytes(count), System.BitConverter.GetBytes(allBytes.Length));
                allBytes = ByteUtil.Concat(hBytes, allBytes);
                PropertyItem propReplyTo = new PropertyItem(Constants.PidTagReplyRecipientEntries, allBytes);
                Process(propReplyTo);

                byte[] nameBytes;
                // The names are stored as the whole trimmed string, semicolons included: UTF-16 in
                // Unicode mode, otherwise the message code page.
                if (HasUnicodeFlag())
                    nameBytes = System.Text.Encoding.Unicode.GetBytes(value);
                else
                    nameBytes = System.Text.Encoding.GetEncoding(CodePage).GetBytes(value);
                Process(new PropertyItem(Constants.PidTagReplyRecipientNames, nameBytes));
            }
        }
    }

    public string GetBodyText()
    {
        ThrowIfDisposed();
        // An RTF-native body with no plain-text property has its text derived from the RTF. In
        // every other case the stored body property is read.
        if (((IOutlookMessageImpl)this).OutlookType == OutlookContentType.Rtf
            && !GetRecords().ContainsKey(Constants.PidTagBody)
            && ((IOutlookMessageImpl)this).BodyRtf != null)
        {
            return TextTransforms.CompressAsciiText(((IOutlookMessageImpl)this).BodyRtf);
        }
        return ReadText(Constants.PidTagBody);
    }

    string IOutlookMessageImpl.NormalizedSubject
    {
        get
        {
            ThrowIfDisposed();
            return ReadText(Constants.PidTagNormalizedSubject);
        }
    }

    string IOutlookMessageImpl.DisplayTo
    {
        get
        {
            ThrowIfDisposed();
            return ReadText(Constants.PidTagDisplayTo);
        }
    }

    string IOutlookMessageImpl.DisplayNamePrefix
    {
        get
        {
            ThrowIfDisposed();
            return ReadText(Constants.PidTagDisplayNamePrefix);
        }
    }

    string IOutlookMessageImpl.DisplayName
    {
        get
        {
            ThrowIfDisposed();
            return ReadText(Constants.PidTagDisplayName);
        }
    }

    string IOutlookMessageImpl.DisplayCc
    {
        get
        {
            ThrowIfDisposed();
            return ReadText(Constants.PidTagDisplayCc);
        }
    }

    string IOutlookMessageImpl.DisplayBcc
    {
        get
        {
            ThrowIfDisposed();
            return ReadText(Constants.PidTagDisplayBcc);
        }
    }

    string IOutlookMessageImpl.SenderEmailAddress
    {
        get
        {
            string senderEmailAddress;
            ThrowIfDisposed();
            // For "EX" senders the property read here is preferred. An empty result falls back to
            // the plain sender address.
            if (ReadText(Constants.PidTagSenderAddressType) == "EX")
            {
                //Exchange recipient address in X500 format
                senderEmailAddress = ReadText(1560346654L);
                if (!string.IsNullOrEmpty(senderEmailAddress))
                    return senderEmailAddress;
            }

            return ReadText(Constants.PidTagSenderEmailAddress);
        }
        set
        {
            ThrowIfDisposed();
            if (value == null)
                value = string.Empty;
            else if (value != string.Empty)
            {
                if (!RtfCompressionHelper.IsEmailAddress(value))
                    throw new System.ArgumentException("The sender address is not in a recognized format.", "value");
            }

            byte[] aBytes = System.Text.Encoding.ASCII.GetBytes(String.Format("SMTP:{0}\0", value.ToUpper()));
            Process(new PropertyItem(Constants.PidTagSenderSearchKey, aBytes));
            byte[] sEmailAddBytes = RtfCompressionHelper.BuildUnicodeBlob(value, "SMTP");
            Process(new PropertyItem(Constants.PidTagSenderEntryId, sEmailAddBytes));

            PropertyItem addressTag;
            // In Unicode mode the wide tag holds UTF-16. Otherwise the narrow tag holds ASCII, so
            // characters outside ASCII are stored as '?'.
            if (HasUnicodeFlag())
                addressTag = new PropertyItem(Constants.PidTagSenderEmailAddressW, System.Text.Encoding.Unicode.GetBytes(value));
            else
                addressTag = new PropertyItem(Constants.PidTagSenderEmailAddress, System.Text.Encoding.ASCII.GetBytes(value));
            Process(addressTag);
        }
    }

    string IOutlookMessageImpl.SenderAddressType
    {
        get
        {
            ThrowIfDisposed();
            return ReadText(Constants.PidTagSenderAddressType);
        }
    }

    string IOutlookMessageImpl.SenderName
    {
        get
        {
            ThrowIfDisposed();
            return ReadText(Constants.PidTagSenderName);
        }
        set
        {
            ThrowIfDisposed();
            if (value == null)
                value = string.Empty;

            // An empty name falls back to the current sender address. Set the address before the
            // name if the name should default to it.
            if (value == string.Empty)
            {
                if (!string.IsNullOrEmpty(((IOutlookMessageImpl)this).SenderEmailAddress))
                    value = ((IOutlookMessageImpl)this).SenderEmailAddress;
                else
                    value = string.Empty;
            }

            PropertyItem nameTag;
            if (HasUnicodeFlag())
                nameTag = new PropertyItem(Constants.PidTagSenderNameW, System.Text.Encoding.Unicode.GetBytes(value));
            else
                nameTag = new PropertyItem(Constants.PidTagSenderName, System.Text.Encoding.ASCII.GetBytes(value));
            Process(nameTag);
        }
    }

    string IOutlookMessageImpl.TransportMessageHeaders
    {
        get
        {
            ThrowIfDisposed();
            return ReadText(Constants.PidTagTransportMessageHeaders);
        }
    }

    string IOutlookMessageImpl.InternetMessageId
    {
        get
        {
            ThrowIfDisposed();
            return ReadText(Constants.PidTagInternetMessageId);
        }
    }

    string IOutlookMessageImpl.ConversationTopic
    {
        get
        {
            ThrowIfDisposed();
            return ReadText(Constants.PidTagConversationTopic);
        }
    }

    string IOutlookMessageImpl.SentRepresentingEmailAddress
    {
        get
        {
            ThrowIfDisposed();
            return ReadText(Constants.PidTagSentRepresentingEmailAddress);
        }
        set
        {
            ThrowIfDisposed();
            if (value == null)
                value = string.Empty;
            else if (value != string.Empty)
            {
                if (!RtfCompressionHelper.IsEmailAddress(value))
                    throw new System.ArgumentException("The sender address is not in a recognized format.", "value");
            }

            byte[] aBytes = System.Text.Encoding.ASCII.GetBytes(String.Format("SMTP:{0}\0", value.ToUpper()));
            Process(new PropertyItem(Constants.PidTagSentRepresentingSearchKey, aBytes));
            byte[] sEmailAddBytes = RtfCompressionHelper.BuildUnicodeBlob(value, "SMTP");
            Process(new PropertyItem(Constants.PidTagSentRepresentingEntryId, sEmailAddBytes));

            PropertyItem addressTag;
            if (HasUnicodeFlag())
                addressTag = new PropertyItem(Constants.PidTagSentRepresentingEmailAddressW, System.Text.Encoding.Unicode.GetBytes(value));
            else
                addressTag = new PropertyItem(Constants.PidTagSentRepresentingEmailAddress, System.Text.Encoding.ASCII.GetBytes(value));
            Process(addressTag);
        }
    }

    string IOutlookMessageImpl.SentRepresentingAddressType
    {
        get
        {
            ThrowIfDisposed();
            return ReadText(Constants.PidTagSentRepresentingAddressType);
        }
    }

    string IOutlookMessageImpl.SentRepresentingName
    {
        get
        {
            ThrowIfDisposed();
            return ReadText(Constants.PidTagSentRepresentingName);
        }
        set
        {
            ThrowIfDisposed();
            if (value == null)
                value = string.Empty;

            // An empty name falls back to the current sent-representing address, so set that
            // address first.
            if (value == string.Empty)
            {
                if (!string.IsNullOrEmpty(((IOutlookMessageImpl)this).SentRepresentingEmailAddress))
                    value = ((IOutlookMessageImpl)this).SentRepresentingEmailAddress;
                else
                    value = string.Empty;
            }

            PropertyItem tagSRName;
            if (HasUnicodeFlag())
                tagSRName = new PropertyItem(Constants.PidTagSentRepresentingNameW, System.Text.Encoding.Unicode.GetBytes(value));
            else
                tagSRName = new PropertyItem(Constants.PidTagSentRepresentingName, System.Text.Encoding.ASCII.GetBytes(value));
            Process(tagSRName);
        }
    }

    string IOutlookMessageImpl.SubjectPrefix
    {
        get
        {
            ThrowIfDisposed();
            return ReadText(Constants.PidTagSubjectPrefix);
        }
    }

    #endregion
}
