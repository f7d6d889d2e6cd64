using RenvoNex.Outlook;

// OutlookMessage2's fields: every half uses them and none declares them. The static constructor
// (OutlookMessage2.EmbeddedMessages.cs) sets initialized and prefixBytes; _Initialize (OutlookMessage2.cs) creates
// the collections.
internal sealed partial class OutlookMessage2
{
    private static bool initialized;
    private static byte[] prefixBytes;
    private bool disposed;
    internal OutlookRecipientCollection recipients;
    internal OutlookAttachmentCollection attachments;
    // The message property stream; _Initialize and SetStore only ever put an OutlookPropertyStore here.
    internal OutlookPropertyStore cachedData;
    internal LongKeyDictionary pendingProperties;
    internal NamedPropertyStore cachedHeaders;
    private OutlookHeaderCollection headers;

    // The message's own property table is the one the store base keeps (GetEntries()); the other
    // copy of this class reads the same table as records / GetRecords().
    internal LongKeyDictionary cachedStream
    {
        get { return this.Entries; }
        set { this.Entries = value; }
    }
}

// The names other classes call OutlookMessage2's members by; each forwards to the member that
// does the work (most are the IOutlookMessageImpl members, which the halves implement explicitly).
internal sealed partial class OutlookMessage2
{
    private IOutlookMessageImpl Impl
    {
        get { return this; }
    }

    public void SaveTo(System.IO.Stream stream)
    {
        Impl.SaveToStream(stream);
    }

    public void Save(System.IO.Stream stream)
    {
        Impl.SaveToStream(stream);
    }

    public OutlookAttachmentCollection Attachments
    {
        get { return Impl.Attachments; }
    }

    public OutlookRecipientCollection Recipients
    {
        get { return Impl.Recipients; }
    }

    public OutlookRecipientCollection GetRecipients()
    {
        return Impl.Recipients;
    }

    public OutlookRecipientCollection GetRecipientList()
    {
        return Impl.Recipients;
    }

    public OutlookAttachmentCollection GetAttachments()
    {
        return Impl.Attachments;
    }

    public OutlookAttachmentCollection GetAttachmentList()
    {
        return Impl.Attachments;
    }

    public string GetSubject()
    {
        return Impl.Subject;
    }

    public void SetSubject(string value)
    {
        Impl.Subject = value;
    }

    public string SenderName
    {
        get { return Impl.SenderName; }
        set { Impl.SenderName = value; }
    }

    public void SetReplyTo(string value)
    {
        Impl.ReplyTo = value;
    }

    public void SetBodyRtf(string value)
    {
        Impl.BodyRtf = value;
    }

    public string GetRichText()
    {
        return Impl.BodyRtf;
    }

    public OutlookMessageFlags GetMessageFlags()
    {
        return Impl.Flags;
    }

    // The time the message was sent is its client submit time.
    public System.DateTime GetSentTime()
    {
        return Impl.ClientSubmitTime;
    }

    string IOutlookMessageImpl.MessageClass
    {
        get { return GetMessageClass(); }
    }

    // The licence state: ValidateSpireLicense leaves initialized set unless the licence is an
    // evaluation one; AddEvaluationWarning adds the notice while it is set (the other copy of this
    // class reads the same flag as IsLicenseValid).
    private void ValidateLicense()
    {
        ValidateSpireLicense();
    }

    private bool IsEvaluation()
    {
        return IsInitialized;
    }

    // Rtf goes through BodyRtf (which also rewrites the compressed RTF and the plain body); Html is
    // stored under the HTML body tag in the message code page, the tag BodyHtml reads; plain text
    // is the body string property.
    public void SetBodyContent(string content, OutlookContentType contentType)
    {
        ThrowIfDisposed();
        if (content == null)
            content = string.Empty;
        switch (contentType)
        {
            case OutlookContentType.Rtf:
                Impl.BodyRtf = content;
                break;
            case OutlookContentType.Html:
                SaveEntry(new PropertyValue(269680898L, System.Text.Encoding.GetEncoding(CodePage).GetBytes(content)));
                break;
            default:
                SetStringProperty(ConstantTable.BodyA, content);
                break;
        }
    }

    public void Dispose()
    {
        ReleaseResources();
    }
}

// The Get/Set names OutlookItem calls for the IOutlookMessageImpl properties.
internal sealed partial class OutlookMessage2
{
    public string GetSubjectPrefix()
    {
        return Impl.SubjectPrefix;
    }

    public string GetNormalizedSubject()
    {
        return Impl.NormalizedSubject;
    }

    public string GetSentRepresentingName()
    {
        return Impl.SentRepresentingName;
    }

    public string GetInternetMessageId()
    {
        return Impl.InternetMessageId;
    }

    public string GetConversationTopic()
    {
        return Impl.ConversationTopic;
    }

    public string GetSentRepresentingEmailAddress()
    {
        return Impl.SentRepresentingEmailAddress;
    }

    public OutlookImportance GetImportance()
    {
        return Impl.Importance;
    }

    public OutlookContentType GetContentType()
    {
        return Impl.OutlookType;
    }

    public string GetSentRepresentingAddressType()
    {
        return Impl.SentRepresentingAddressType;
    }

    public OutlookMessageFlags GetFlags()
    {
        return Impl.Flags;
    }

    public System.DateTime GetClientSubmitTime()
    {
        return Impl.ClientSubmitTime;
    }

    public OutlookSensitivity GetSensitivity()
    {
        return Impl.Sensitivity;
    }

    public string GetDisplayTo()
    {
        return Impl.DisplayTo;
    }

    public string GetBodyRtf()
    {
        return Impl.BodyRtf;
    }

    public string GetSenderName()
    {
        return Impl.SenderName;
    }

    public string GetDisplayNamePrefix()
    {
        return Impl.DisplayNamePrefix;
    }

    public string GetBodyHtml()
    {
        return Impl.BodyHtml;
    }

    public string GetSenderEmailAddress()
    {
        return Impl.SenderEmailAddress;
    }

    public string GetDisplayName()
    {
        return Impl.DisplayName;
    }

    public string GetBody()
    {
        return Impl.Body;
    }

    public string GetSenderAddressType()
    {
        return Impl.SenderAddressType;
    }

    public string GetDisplayCc()
    {
        return Impl.DisplayCc;
    }

    public string GetReplyTo()
    {
        return Impl.ReplyTo;
    }

    public string GetDisplayBcc()
    {
        return Impl.DisplayBcc;
    }

    public System.DateTime GetDeliveryTime()
    {
        return Impl.DeliveryTime;
    }

    public string GetTransportMessageHeaders()
    {
        return Impl.TransportMessageHeaders;
    }

    public OutlookHeaderCollection GetOutlookHeaders()
    {
        return Impl.OutlookHeaders;
    }

    public void SetSenderEmailAddress(string value)
    {
        Impl.SenderEmailAddress = value;
    }

    public void SetSentRepresentingName(string value)
    {
        Impl.SentRepresentingName = value;
    }

    public void SetSenderName(string value)
    {
        Impl.SenderName = value;
    }

    public void SetDeliveryTime(System.DateTime value)
    {
        Impl.DeliveryTime = value;
    }

    public void SetClientSubmitTime(System.DateTime value)
    {
        Impl.ClientSubmitTime = value;
    }

    public void WriteTo(System.IO.Stream stream)
    {
        Impl.SaveToStream(stream);
    }

    public void SaveToStream(System.IO.Stream stream)
    {
        Impl.SaveToStream(stream);
    }

    public void SaveAsTnefFile(string fileName)
    {
        Impl.SaveAsTnef(fileName);
    }
}

// A new message (OutlookItem's constructors, and the conversions from MailMessage2, which start
// from one and then fill in recipients, attachments and the rest).
internal sealed partial class OutlookMessage2
{
    public OutlookMessage2(string from, string to, string subject, string body, ResultOrder format)
        : this()
    {
        // The store support mask comes first: HasUnicodeFlag reads it, and the string properties
        // below are stored as Unicode or ANSI by it (265849 and 134777 are the masks the attachment
        // and writer code uses for the two forms).
        SaveEntry(PropertyValue.CreateWithTag(ConstantTable.StoreSupportMask, format == ResultOrder.Unicode ? 265849L : 134777L));
        SaveText(ConstantTable.MessageClass, "IPM.Note");
        Impl.Subject = subject ?? string.Empty;
        SaveText(ConstantTable.BodyA, body ?? string.Empty);
        if (!string.IsNullOrEmpty(from))
        {
            Impl.SenderEmailAddress = from;
            Impl.SenderName = from;
        }
        if (!string.IsNullOrEmpty(to))
        {
            SaveText(ConstantTable.DisplayToTag, to);
            recipients.Add(new OutlookRecipient(to, to, OutlookRecipientType.To, 0, format, CodePage));
        }
    }

    // A string property through SaveEntry, as the Subject/Sender setters store theirs: SaveEntry keeps it in Entries too, so
    // the readers (Body, MessageClass, DisplayTo, the evaluation notice at save) see it before the message is saved;
    // SetStringProperty writes only the property streams on a first write.
    private void SaveText(long tag, string value)
    {
        SaveEntry(HasUnicodeFlag()
            ? new PropertyValue((tag & 0xFFFF0000L) | 0x1FL, System.Text.Encoding.Unicode.GetBytes(value))
            : new PropertyValue((tag & 0xFFFF0000L) | 0x1EL, System.Text.Encoding.GetEncoding(CodePage).GetBytes(value)));
    }
}

// The names the classes written against the other rendering of this message (TaskItem.2,
// RecurrencePattern2, MimeConverter, RecordReader.cs) call; each forwards to the member doing that work here.
internal sealed partial class OutlookMessage2
{
    // Tag of the named property with this id, 1 when none (the other copy's FindValueById).
    internal long FindValueById(ErrorCode2 code)
    {
        return ReadPropertyLong((EncodingCode)(int)code);
    }

    // The same lookup by the named id (AppointmentItem, the contact readers): the other copy's ErrorCode2 names are the
    // OutlookNamedPropertyId members of the same numbers; here ErrorCode2 is the NID type enum.
    internal long FindValueById(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId id)
    {
        return ReadPropertyLong((EncodingCode)(int)id);
    }

    public LongKeyDictionary GetRecords()
    {
        return GetEntries();
    }

    public LongKeyDictionary ToPropertyList()
    {
        return BuildPropertySet();
    }

    public bool TryReadInt(long key, ref int value)
    {
        return TryGetInt(key, ref value);
    }

    public string ReadRawString(long key)
    {
        return ReadString(key);
    }

    public bool TryReadDateTime(long key, ref System.DateTime value)
    {
        return TryGetDateTime(key, ref value);
    }

    public bool? ReadNullableBool(long key)
    {
        return ReadBool(key);
    }

    public byte[] ReadRawBytes(long key)
    {
        return ReadBytes(key);
    }

    public string GetBodyText()
    {
        return Body;
    }

    public OutlookMessageFlags MessageFlags()
    {
        return GetMessageFlags();
    }

    public string InternetMessageId()
    {
        return GetInternetMessageId();
    }

    internal int currentCodePage
    {
        get { return this.CodePageValue; }
        set { this.CodePageValue = value; }
    }
}

// The coded names the .msg -> mail conversion (MessageConverter, ActivityItem, ImapFolderImpl)
// reads a message by; the twin MimeConverter reads the same values as SenderAddress, SenderName,
// GetSubject, GetTopic, InternetMessageId, Recipients, MessageFlags, the plain body and Attachments.
internal sealed partial class OutlookMessage2
{
    internal string __n3fdba35f04dc8c462986c992()
    {
        return Impl.SenderEmailAddress;
    }

    internal string __n44cb730c420480a0477b505a()
    {
        return Impl.SenderName;
    }

    internal string __nb17ef6d19c7a5b1ee83b907c()
    {
        return Impl.Subject;
    }

    internal string __n031b4af5197ec30a926f48cf()
    {
        return Impl.ConversationTopic;
    }

    internal string __n2c624232cdd221771294dfbb()
    {
        return Impl.InternetMessageId;
    }

    internal OutlookRecipientCollection __n8527a891e224136950ff32ca()
    {
        return Impl.Recipients;
    }

    internal OutlookMessageFlags __n19581e27de7ced00ff1ce50b()
    {
        return Impl.Flags;
    }

    internal string __n25fc0e7096fc653718202dc3()
    {
        return Impl.Body;
    }

    internal OutlookAttachmentCollection __n624b60c58c9d8bfb6ff1886c()
    {
        return Impl.Attachments;
    }

    // IMailAddressInfo, the item interface TaskItem/ActivityItem also give: the message class,
    // the body (what they store as address) and the subject (label).
    public string DisplayName()
    {
        return GetMessageClass();
    }

    public string Address()
    {
        return Impl.Body;
    }

    public string Label()
    {
        return Impl.Subject;
    }
}
