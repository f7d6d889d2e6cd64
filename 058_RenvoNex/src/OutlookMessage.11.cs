/*
 * Builds an Outlook MSG message over a MAPI property store and exposes its fields through explicit
 * IOutlookMessageImpl properties. Both constructors run the same setup: set LicenseCode, resolve
 * the component license through LicenseManager, then create the recipient and attachment
 * collections, the attachment writer and an empty PropertyBag2. Most getters call
 * EnsureNotDisposed, read one property through ReadAuto, ReadDecoded or ReadBytes, and fall back
 * to a default when the tag is absent. Setters build MapiProperty values and hand them to Commit.
 * When HasAttachmentFlag returns true they use Unicode tags with UTF-16 bytes; otherwise they use
 * ASCII or code-page tags.
 */
using System;
using System.ComponentModel;
using System.Text;

using RenvoNex.Implementation.Parsing.Outlook.Mapi;
using RenvoNex.Outlook;
using Spire.License;

/// <summary>
/// Represents a message in the Microsoft Outlook&#174; MSG format.
/// </summary>
[LicenseProvider(typeof(Spire.License.LicenseProvider))]
internal sealed partial class OutlookMessage : StringTableBase, IMessageComponent, IMessageSource, ICloneable, IDisposable, IOutlookMessageImpl
{
    #region License
    /// <summary>
    /// Reports the isValided flag that CheckLicense sets; it is false only after a license resolved
    /// to the Temp type.
    /// </summary>
    private bool IsLicensed()
    {
        if (isValided)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Sets _expired only when IsLicensed returns true, and the empty catch swallows any exception
    /// raised while setting it.
    /// </summary>
    internal void ValidateLicense()
    {
        if (IsLicensed())
        {
            try
            {
                _expired = true;
            }
            catch
            {
            }
        }
    }
    #endregion
    #region Helper Methods
    /// <summary>
    /// Only an exact Spire LicenseInfo instance is inspected, so subclasses fall through. An
    /// expired update right yields Version even for a Temp license. A Temp type yields Temp, any
    /// other type yields Permanent, and a null or foreign license yields Version.
    /// </summary>
    internal static LicenseType GetLicenseType(System.ComponentModel.License lice)
    {
        if (lice != null && lice.GetType() == typeof(Spire.License.LicenseInfo))
        {
            if (((Spire.License.LicenseInfo)lice).IsUpdateRightExpired)
                return LicenseType.Version;
            if (((Spire.License.LicenseInfo)lice).Type == LicenseType.Temp) return LicenseType.Temp;
            return LicenseType.Permanent;
        }
        return LicenseType.Version;
    }
    private void CheckLicense()
    {
        // isValided starts as true, so it stays true if the switch matches no case.
        this.isValided = true;
        this.lic = null;
        System.ComponentModel.License temp = null;
        // The boolean result of IsValid is discarded and only the license returned through temp is
        // used; a null temp is mapped to Version by GetLicenseType.
        System.ComponentModel.LicenseManager.IsValid(typeof(OutlookMessage), this, out temp);
        LicenseType type = GetLicenseType(temp);
        this.lic = temp;
        // Only Temp clears isValided; Version and Permanent both leave it true.
        switch (type)
        {
            case LicenseType.Version:
                this.isValided = true;
                break;

            case LicenseType.Permanent:
                this.isValided = true;
                break;

            case LicenseType.Temp:
                this.isValided = false;
                break;
        }

    }
    #endregion
    #region Constructors
    /// <summary>
    /// Creates a new instance of the OutlookMessage class.
    /// </summary>
    public OutlookMessage()
    {
        this.LicenseCode = 3;
        // The license is evaluated before the collections and storage exist; both collections
        // receive this message as their constructor argument.
        CheckLicense();
        this.recipientList = new OutlookRecipientCollection(this);
        this.attachmentList = new OutlookAttachmentCollection(this);

        AttachmentStorage = new AttachmentStreamWriter(this);
        MessageStorage = new PropertyBag2();
    }

    /// <summary>
    /// Creates a new instance of the OutlookMessage class.
    /// </summary>
    /// <param name="to">
    /// The to field of the message. If you wish to specify more than one
    /// email account separate the accounts with a semi-colon.
    /// </param>
    /// <param name="from">
    /// The from field of the message.
    /// </param>
    /// <param name="subject">
    /// The Subject of the message.
    /// </param>
    /// <param name="body">
    /// The body of the message.
    /// </param>
    public OutlookMessage(string to, string from, string subject, string body) :
        this(to, from, subject, body, OutlookMessageFormat.Unicode)
    {
    }

    /// <summary>
    /// Runs the same setup as the parameterless constructor, but the StringTableBase base is built
    /// over the given storage; MessageStorage still gets a new empty PropertyBag2.
    /// </summary>
    private OutlookMessage(PropertyBag2 storage)
        : base(storage)
    {
        this.LicenseCode = 3;
        CheckLicense();
        this.recipientList = new OutlookRecipientCollection(this);
        this.attachmentList = new OutlookAttachmentCollection(this);

        AttachmentStorage = new AttachmentStreamWriter(this);
        MessageStorage = new PropertyBag2();
    }
    #endregion

    #region IOutlookMessageImpl Members

    /// <summary>
    /// Casts the stored 32-bit integer to OutlookImportance, and returns Normal when the property
    /// is absent.
    /// </summary>
    OutlookImportance IOutlookMessageImpl.Importance
    {
        get
        {
            if (store.Contains(ConstantHolder.Importance))
            {
                return (OutlookImportance)store.Get(ConstantHolder.Importance).ReadInt32();
            }
            else
            {
                return OutlookImportance.Normal;
            }
        }
    }

    /// <summary>
    /// Casts the stored integer to OutlookSensitivity, and returns None when the property is
    /// absent.
    /// </summary>
    OutlookSensitivity IOutlookMessageImpl.Sensitivity
    {
        get
        {
            if (store.Contains(ConstantHolder.Sensitivity))
            {
                return (OutlookSensitivity)store.Get(ConstantHolder.Sensitivity).ReadInt32();
            }
            else
            {
                return OutlookSensitivity.None;
            }
        }
    }

    string IOutlookMessageImpl.BodyRtf
    {
        get
        {
            EnsureNotDisposed();

            // Two raw tags from GetStore take priority over RtfText: the first is used only when
            // the local store lacks RtfText, the second whenever it exists. Either is read as
            // ASCII and wrapped by ToRtfDocument, and only when neither applies is RtfText
            // decoded.
            if (!store.Contains(ConstantHolder.RtfText) && GetStore().Contains(269680898L))
            {
                string str = Encoding.ASCII.GetString(GetStore().Get(269680898L).Data());
                return TextCodec.ToRtfDocument(str);
            }
            else if (GetStore().Contains(269680670L))
            {
                string str = Encoding.ASCII.GetString(GetStore().Get(269680670L).Data());
                return TextCodec.ToRtfDocument(str);
            }
            else
            {
                return ReadDecoded(ConstantHolder.RtfText);
            }
        }
        // A null value is treated as empty. The ASCII bytes of the value become RtfText and,
        // passed through CompressRtf, the RtfCompressed property; the text decoded from the RTF
        // becomes the plain body.
        set
        {
            EnsureNotDisposed();

            if (value == null)
            {
                value = string.Empty;
            }

            byte[] data = Encoding.ASCII.GetBytes(value);
            string text;
            // An empty value skips decoding, so the plain body is written as empty.
            if (value == string.Empty)
            {
                text = string.Empty;
            }
            else
            {
                text = TextCodec.DecodeUnicodeSafe(TextCodec.DecodeDefault(value));
            }

            // RtfText is updated in place in the local store, while the compressed RTF and the
            // body go through Commit.
            if (store.Contains(ConstantHolder.RtfText))
            {
                store.Get(ConstantHolder.RtfText).SetData(data);
            }
            else
            {
                store.Add(ConstantHolder.RtfText, new MapiProperty(ConstantHolder.RtfText, data));
            }

            MapiProperty entry = new MapiProperty(ConstantHolder.RtfCompressed, RtfCompression.CompressRtf(data));
            Commit(entry);

            MapiProperty bodyEntry;
            // The body goes to BodyUnicode as UTF-16 when the flag is set, otherwise to Body as
            // ASCII.
            if (HasAttachmentFlag())
            {
                bodyEntry = new MapiProperty(ConstantHolder.BodyUnicode, Encoding.Unicode.GetBytes(text));
            }
            else
            {
                bodyEntry = new MapiProperty(ConstantHolder.Body, Encoding.ASCII.GetBytes(text));
            }
            Commit(bodyEntry);
        }
    }

    string IOutlookMessageImpl.BodyHtml
    {
        get
        {
            EnsureNotDisposed();

            // Checks the same two raw tags as the BodyRtf getter, in the same order, but decodes
            // them with the message code page rather than ASCII.
            if (GetStore().Contains(269680898L))
            {
                return Encoding.GetEncoding(this.CodePage).GetString(GetStore().Get(269680898L).Data());
            }
            else if (GetStore().Contains(269680670L))
            {
                return Encoding.GetEncoding(this.CodePage).GetString(GetStore().Get(269680670L).Data());
            }
            else if (!string.IsNullOrEmpty((this as IOutlookMessageImpl).BodyRtf))
            {
                // For plain-text content the HTML view is the plain body passed through
                // DecodeUnicode, and it is empty when there is no plain body.
                if ((this as IOutlookMessageImpl).OutlookType == OutlookContentType.PlainText)
                {
                    if (!string.IsNullOrEmpty(GetPlainTextBody()))
                        return TextCodec.DecodeUnicode(GetPlainTextBody());
                    return string.Empty;
                }
                // Code page 65001 messages without the flag decode the RTF as UTF-8; all others
                // use DecodeDefault.
                if (!HasAttachmentFlag() && this.CodePage == 65001)
                    return TextCodec.DecodeWithCodec((this as IOutlookMessageImpl).BodyRtf, Encoding.UTF8);
                return TextCodec.DecodeDefault((this as IOutlookMessageImpl).BodyRtf);
            }
            else
            {
                return string.Empty;
            }
        }
    }

    OutlookContentType IOutlookMessageImpl.OutlookType
    {
        get
        {
            EnsureNotDisposed();
            // Reading OutlookType re-reads BodyRtf each time, so BodyHtml and GetPlainTextBody
            // rebuild the RTF string several times per call.
            string rtf = (this as IOutlookMessageImpl).BodyRtf;
            if (rtf != null)
            {
                // \fromhtml1 is tested first, so RTF holding both control words is classed as
                // Html. RTF holding neither is Rtf, and a null string counts as PlainText.
                if (rtf.Contains(@"\fromhtml1"))
                {
                    return OutlookContentType.Html;
                }
                else if (rtf.Contains(@"\fromtext"))
                {
                    return OutlookContentType.PlainText;
                }
                return OutlookContentType.Rtf;
            }
            return OutlookContentType.PlainText;

        }
    }

    string IOutlookMessageImpl.ReplyTo
    {
        get
        {
            // Returns empty when the entries blob is absent; otherwise ParseRecipientNames
            // extracts the names from it.
            byte[] data = ReadBytes(ConstantHolder.ReplyRecipientEntries);
            if (data == null)
            {
                return string.Empty;
            }

            return ParseRecipientNames(data);
        }

        set
        {
            // Null throws, while an empty string returns without changing any property.
            if (value == null)
            {
                throw new ArgumentNullException("value", "The reply to address can't be null.");
            }
            else if (value == string.Empty)
            {
                return;
            }

            // Outer whitespace and semicolons are stripped before splitting, so a value of only
            // semicolons becomes one empty piece that the loop skips.
            value = value.Trim().Trim(';');
            byte[] allBuffer = null;
            string[] result = value.Split(';');
            int entryCount = 0;

            for (int i = 0; i < result.Length; i++)
            {
                string toEntry = result[i].Trim();
                if (toEntry == string.Empty)
                    continue;

                // A known recipient supplies its own entry ID. Any other piece must pass
                // IsEmailAddress and gets an SMTP entry from BuildMapiEntry. A failing piece
                // throws inside the loop, before anything has been committed.
                byte[] entry = GetRecipientEntryId(toEntry);
                if (entry == null)
                {
                    if (!RtfCompression.IsEmailAddress(toEntry.Trim()))
                        throw new ArgumentException("The reply to address is not in a recognized format.");

                    entry = RtfCompression.BuildMapiEntry(toEntry, "SMTP");
                }

                // Each entry is length-prefixed by PrependLength before it is appended, and
                // entryCount counts only the non-empty pieces written.
                allBuffer = ByteArrayHelper.Concat(allBuffer, PrependLength(entry));
                entryCount++;
            }

            // Nothing is committed when every piece was empty, so earlier reply-to values stay
            // unchanged.
            if (allBuffer == null || value == string.Empty)
            {
                return;
            }

            // The header is two 4-byte integers from BitConverter, written before the entries: the
            // number of entries written, then the byte length of all prefixed entries. Two addresses
            // whose entries total 60 bytes give 02 00 00 00 3C 00 00 00 on a little-endian
            // machine.
            byte[] replyRecipientEntries = ByteArrayHelper.Concat(BitConverter.GetBytes(entryCount), BitConverter.GetBytes(allBuffer.Length));
            allBuffer = ByteArrayHelper.Concat(replyRecipientEntries, allBuffer);

            MapiProperty replyEntry = new MapiProperty(ConstantHolder.ReplyRecipientEntries, allBuffer);
            Commit(replyEntry);

            byte[] names;
            // ReplyRecipientNames stores the trimmed, semicolon-joined text as given: UTF-16 when
            // the flag is set, otherwise encoded in the message code page.
            if (HasAttachmentFlag())
            {
                names = Encoding.Unicode.GetBytes(value);
            }
            else
            {
                names = Encoding.GetEncoding(this.CodePage).GetBytes(value);
            }
            Commit(new MapiProperty(ConstantHolder.ReplyRecipientNames, names));
        }
    }

    public string GetPlainTextBody()
    {
        EnsureNotDisposed();

        // Plain-text messages without a Body property fall back to text extracted from the RTF by
        // DecodeAsciiText; every other case returns ReadAuto of Body.
        if ((this as IOutlookMessageImpl).OutlookType == OutlookContentType.PlainText
            && !GetStore().Contains(ConstantHolder.Body)
            && (this as IOutlookMessageImpl).BodyRtf != null)
        {
            return TextCodec.DecodeAsciiText((this as IOutlookMessageImpl).BodyRtf);
        }

        return ReadAuto(ConstantHolder.Body);
    }

    string IOutlookMessageImpl.NormalizedSubject
    {
        get
        {
            EnsureNotDisposed();
            // This and the following display and subject getters each check disposal and return
            // ReadAuto's result for a single tag.
            return ReadAuto(ConstantHolder.NormalizedSubject);
        }
    }

    string IOutlookMessageImpl.DisplayTo
    {
        get
        {
            EnsureNotDisposed();
            return ReadAuto(ConstantHolder.DisplayTo);
        }
    }

    string IOutlookMessageImpl.DisplayNamePrefix
    {
        get
        {
            EnsureNotDisposed();
            return ReadAuto(ConstantHolder.DisplayNamePrefix);
        }
    }

    string IOutlookMessageImpl.DisplayName
    {
        get
        {
            EnsureNotDisposed();
            return ReadAuto(ConstantHolder.DisplayName);
        }
    }

    string IOutlookMessageImpl.DisplayCc
    {
        get
        {
            EnsureNotDisposed();
            return ReadAuto(ConstantHolder.DisplayCc);
        }
    }

    string IOutlookMessageImpl.DisplayBcc
    {
        get
        {
            EnsureNotDisposed();
            return ReadAuto(ConstantHolder.DisplayBcc);
        }
    }

    string IOutlookMessageImpl.SenderEmailAddress
    {
        get
        {
            EnsureNotDisposed();

            // For the EX address type, a second tag is returned when it is non-empty. Any other
            // type, or an empty second tag, falls back to SenderEmailAddress.
            if (ReadAuto(ConstantHolder.SenderAddressType) == "EX")
            {
                string smtpAddress = ReadAuto(1560346654L);
                if (!string.IsNullOrEmpty(smtpAddress))
                {
                    return smtpAddress;
                }
            }

            return ReadAuto(ConstantHolder.SenderEmailAddress);
        }
        set
        {
            EnsureNotDisposed();

            // A null value is treated as empty, and a non-empty value must pass IsEmailAddress.
            if (value == null)
            {
                value = string.Empty;
            }

            if (value != string.Empty && !RtfCompression.IsEmailAddress(value))
            {
                throw new ArgumentException("The sender address is not in a recognized format.", "value");
            }

            // The search key is the upper-cased address after an SMTP: prefix, plus one zero byte,
            // all as ASCII. For example, ab@cd gives the bytes of SMTP:AB@CD and then 0. An empty
            // value still writes all three properties, with a key of SMTP: and the zero byte.
            byte[] searchKey = Encoding.ASCII.GetBytes(string.Format("SMTP:{0}\0", value.ToUpper()));
            Commit(new MapiProperty(ConstantHolder.SenderSearchKey, searchKey));
            byte[] entryId = RtfCompression.BuildMapiEntry(value, "SMTP");
            Commit(new MapiProperty(ConstantHolder.SenderEntryId, entryId));

            MapiProperty addressEntry;
            // The address goes to the Unicode tag as UTF-16 when the flag is set, otherwise to the
            // ASCII tag.
            if (HasAttachmentFlag())
            {
                addressEntry = new MapiProperty(ConstantHolder.SenderEmailAddressUnicode, Encoding.Unicode.GetBytes(value));
            }
            else
            {
                addressEntry = new MapiProperty(ConstantHolder.SenderEmailAddress, Encoding.ASCII.GetBytes(value));
            }
            Commit(addressEntry);
        }
    }

    string IOutlookMessageImpl.SenderAddressType
    {
        get
        {
            EnsureNotDisposed();
            return ReadAuto(ConstantHolder.SenderAddressType);
        }
    }

    string IOutlookMessageImpl.SenderName
    {
        get
        {
            EnsureNotDisposed();
            return ReadAuto(ConstantHolder.SenderName);
        }
        set
        {
            EnsureNotDisposed();

            if (value == null)
            {
                value = string.Empty;
            }

            if (value == string.Empty)
            {
                // An empty name falls back to the current SenderEmailAddress read through its
                // getter, so for EX senders the stored name may be the SMTP address from the
                // second tag.
                if (!string.IsNullOrEmpty((this as IOutlookMessageImpl).SenderEmailAddress))
                {
                    value = (this as IOutlookMessageImpl).SenderEmailAddress;
                }
                else
                {
                    value = string.Empty;
                }
            }

            MapiProperty nameEntry;
            // The name is written as UTF-16 under SenderNameUnicode when the flag is set,
            // otherwise as ASCII under SenderName.
            if (HasAttachmentFlag())
            {
                nameEntry = new MapiProperty(ConstantHolder.SenderNameUnicode, Encoding.Unicode.GetBytes(value));
            }
            else
            {
                nameEntry = new MapiProperty(ConstantHolder.SenderName, Encoding.ASCII.GetBytes(value));
            }
            Commit(nameEntry);
        }
    }

    string IOutlookMessageImpl.TransportMessageHeaders
    {
        get
        {
            EnsureNotDisposed();
            return ReadAuto(ConstantHolder.TransportMessageHeaders);
        }
    }

    string IOutlookMessageImpl.InternetMessageId
    {
        get
        {
            EnsureNotDisposed();
            return ReadAuto(ConstantHolder.InternetMessageId);
        }
    }

    string IOutlookMessageImpl.ConversationTopic
    {
        get
        {
            EnsureNotDisposed();
            return ReadAuto(ConstantHolder.ConversationTopic);
        }
    }

    string IOutlookMessageImpl.SentRepresentingEmailAddress
    {
        get
        {
            EnsureNotDisposed();
            return ReadAuto(ConstantHolder.SentRepresentingEmailAddress);
        }
        // Follows the SenderEmailAddress setter step for step with the SentRepresenting tags, but
        // its getter has no EX fallback and returns the stored address directly.
        set
        {
            EnsureNotDisposed();

            if (value == null)
            {
                value = string.Empty;
            }

            if (value != string.Empty && !RtfCompression.IsEmailAddress(value))
            {
                throw new ArgumentException("The sender address is not in a recognized format.", "value");
            }

            // The same upper-cased SMTP: search key with a trailing zero byte is built here, so
            // case differences in the input do not change the key.
            byte[] searchKey = Encoding.ASCII.GetBytes(string.Format("SMTP:{0}\0", value.ToUpper()));
            Commit(new MapiProperty(ConstantHolder.SentRepresentingSearchKey, searchKey));
            byte[] entryId = RtfCompression.BuildMapiEntry(value, "SMTP");
            Commit(new MapiProperty(ConstantHolder.SentRepresentingEntryId, entryId));

            MapiProperty addressEntry;
            if (HasAttachmentFlag())
            {
                addressEntry = new MapiProperty(ConstantHolder.SentRepresentingEmailAddressUnicode, Encoding.Unicode.GetBytes(value));
            }
            else
            {
                addressEntry = new MapiProperty(ConstantHolder.SentRepresentingEmailAddress, Encoding.ASCII.GetBytes(value));
            }
            Commit(addressEntry);
        }
    }

    string IOutlookMessageImpl.SentRepresentingAddressType
    {
        get
        {
            EnsureNotDisposed();
            // Returns the stored address type through ReadAuto; the SentRepresenting setter never
            // writes this property.
            return ReadAuto(ConstantHolder.SentRepresentingAddressType);
        }
    }
    #endregion
}
