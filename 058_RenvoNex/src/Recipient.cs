/*
 * Builds and reads one message recipient as MAPI properties, keeping each property in up to three
 * places: a per-tag byte bag, a record stream for fixed-size values, and an inherited lookup store
 * used by the readers. The constructors encode the address, display name and keys once through
 * InitializeProperties, and every later write goes through Commit, which routes a property by its
 * type code. Setters look at the owning message, set through SetMessage, to choose between the
 * Unicode and ASCII variant of a tag. BuildStorage turns the bag and the stream into named
 * streams, and ToCalendarProperty turns the recipient into an organizer or attendee entry.
 */
using System;
using System.IO;
using System.Text;
using RenvoNex.Implementation.Parsing.Outlook.Mapi;

internal partial class Recipient : StringTableBase, RenvoNex.Outlook.IOutlookRecipient 
{
    #region 构造函数

    internal Recipient()
    {
        this.propertyBag = new PropertyBag2();
        this.propertyStream = new RecordStreamWriter();
    }

    /// <summary>
    /// An empty display name falls back to the address. A multi-byte code page is replaced by
    /// ASCII, so 1252 stays as it is while any double-byte page becomes ASCII; Unicode format then
    /// overrides both and sets the tag offset to 1.
    /// </summary>
    internal Recipient(string address, string displayName, RenvoNex.Outlook.OutlookRecipientType recipientType, int index, OutlookMessageFormat format, int codePage) : this()
    {
        if (string.IsNullOrEmpty(displayName)) {
            displayName = address;
        }

        this.codePageCache = codePage;        
        Encoding encoding = Encoding.GetEncoding(codePage);
        if (!encoding.IsSingleByte) {
            encoding = Encoding.ASCII;
        }

        int divisible = 0;
        if (format == OutlookMessageFormat.Unicode) {
            encoding = Encoding.Unicode;
            divisible = 1;
        }
        
        this.InitializeProperties(address, displayName, recipientType, index, divisible, encoding);
    }
    #endregion    

    #region IOutlookRecipient 成员
    string RenvoNex.Outlook.IOutlookRecipient.DisplayName
    {
        get { return this.ReadAuto(ConstantHolder.DisplayName); }

        // Null and empty both fall back to the current email address. With an owning message, the
        // tag variant comes from the message's flag and the message's recipient list is refreshed.
        // Without one, only a variant that is already present is overwritten, the Unicode one
        // first; if neither is present nothing is written.
        set
        {
            if (value == null) {
                value = string.Empty;
            }
            if (value == string.Empty) {
                value = this.GetEmailAddress();
            }

            if (this.message != null) {
                MapiProperty property;
                if (this.message.HasAttachmentFlag()) {
                    property = new MapiProperty(ConstantHolder.DisplayNameUnicode, System.Text.Encoding.Unicode.GetBytes(value));
                }
                else {
                    property = new MapiProperty(ConstantHolder.DisplayName, System.Text.Encoding.ASCII.GetBytes(value));
                }
                this.Commit(property);
                this.message.RefreshRecipients(this.GetRecipientType());
                return;
            }

            if (this.propertyBag.Contains(ConstantHolder.DisplayNameUnicode)) {
                this.Commit(new MapiProperty(ConstantHolder.DisplayNameUnicode, System.Text.Encoding.Unicode.GetBytes(value)));
                return;
            }

            if (this.propertyBag.Contains(ConstantHolder.DisplayName)) {
                this.Commit(new MapiProperty(ConstantHolder.DisplayName, System.Text.Encoding.ASCII.GetBytes(value)));
            }
        }
    }

    string RenvoNex.Outlook.IOutlookRecipient.AddressType
    {
        get {
            return this.ReadAuto(ConstantHolder.AddressType); 
        } 
    }

    string RenvoNex.Outlook.IOutlookRecipient.EmailAddress
    {
        get {
            // For the "EX" address type, the value under the numeric tag wins when it is
            // non-empty; otherwise, and for every other type, the plain email address is returned.
            if (this.ReadAuto(ConstantHolder.AddressType) == "EX")
            {
                string smtpAddress = this.ReadAuto(972947486L);
                if (!string.IsNullOrEmpty(smtpAddress))
                {
                    return smtpAddress;
                }
            }

            return this.ReadAuto(ConstantHolder.EmailAddress);
        }

        set
        {
            // Validation happens before any property is touched, so a rejected value leaves the
            // recipient unchanged.
            if (string.IsNullOrEmpty(value)) {
                throw new System.ArgumentNullException("value", "The recipient address can't be null or empty.");
            }
            if (!RtfCompression.IsEmailAddress(value)) {
                throw new System.ArgumentException("The recipient address is not in a recognized format.", "value");
            }

            byte[] searchKey = Encoding.ASCII.GetBytes(string.Format("SMTP:{0}\0", value.ToUpper()));
            this.Commit(new MapiProperty(ConstantHolder.SearchKey, searchKey));

            byte[] entryId = RtfCompression.BuildMapiEntry(value, "SMTP");
            this.Commit(new MapiProperty(ConstantHolder.EntryId, entryId));

            // Picks the tag variant by the same rules as the DisplayName setter but does not
            // refresh the message's recipients.
            if (this.message != null) {
                MapiProperty property;
                if (this.message.HasAttachmentFlag()) {
                    property = new MapiProperty(ConstantHolder.EmailAddressUnicode, System.Text.Encoding.Unicode.GetBytes(value));
                }
                else {
                    property = new MapiProperty(ConstantHolder.EmailAddress, System.Text.Encoding.ASCII.GetBytes(value));
                }
                this.Commit(property);
                return;
            }

            if (this.propertyBag.Contains(ConstantHolder.EmailAddressUnicode)) {
                this.Commit(new MapiProperty(ConstantHolder.EmailAddressUnicode, System.Text.Encoding.Unicode.GetBytes(value)));
                return;
            }

            if (this.propertyBag.Contains(ConstantHolder.EmailAddress)) {
                this.Commit(new MapiProperty(ConstantHolder.EmailAddress, System.Text.Encoding.ASCII.GetBytes(value)));
            }
        } 
    }

    string RenvoNex.Outlook.IOutlookRecipient.OrganizationEmailAddress
    {
        get { return this.ReadAuto(ConstantHolder.OrganizationEmailAddress); }
    }

    RenvoNex.Outlook.OutlookRecipientType RenvoNex.Outlook.IOutlookRecipient.RecipientType
    {
        get {
            MapiProperty property = this.store.Get(ConstantHolder.RecipientType);
            // A missing property, or one that is not of the default kind, reads as None rather
            // than throwing.
            if (property == null || !property.IsDefaultKind()) {
                return RenvoNex.Outlook.OutlookRecipientType.None;
            }
            return (RenvoNex.Outlook.OutlookRecipientType)(int)property.ReadInt64();
        }
    }

    RenvoNex.Outlook.OutlookObjectType RenvoNex.Outlook.IOutlookRecipient.RecipientClass
    {
        get {
            MapiProperty property = this.store.Get(ConstantHolder.ObjectType);
            if (property == null) {
                return RenvoNex.Outlook.OutlookObjectType.None;
            }
            return (RenvoNex.Outlook.OutlookObjectType)(int)property.ReadInt64();
        }
    }
    #endregion    
    
    #region Methods

    public PropertyBag2 PropertyStoreAccessor()
    {
        return this.propertyBag;
    }

    public PropertyStreamBase ExtendedProperties()
    {
        return this.propertyStream;
    }
    
    public object CreateStorage()
    {
        return this.BuildStorage();
    }

    /// <summary>
    /// Writes a property into the bag or the record stream according to its type code, then adds it
    /// to the lookup store only if its tag is not there yet. Null properties and null data throw
    /// before anything is changed.
    /// </summary>
    public override void Commit(MapiProperty property)
    {
        if (property == null)
        {
            throw new System.ArgumentNullException("property", "The OutlookProperty could not be null.");
        }
        if (property.Data() == null)
        {
            throw new System.ArgumentException("The property data could not be null.", "property");
        }

        switch (property.Type())
        {
            case 2:
            case 3:
            case 10:
            case 11:
            case 20:
            case 64:
            case 72:
            case 253:
            case 254:
                // Fixed-size types go to the record stream. Because the store keeps the first
                // object committed for a tag, a later value is copied into that object's data so
                // readers see it.
                this.propertyStream.store.Set(property.Tag(), property);
                if (this.store.Contains(property.Tag()))
                {
                    this.store.Get(property.Tag()).SetData(property.Data());
                }
                break;
            case 13:
            case 258:
                this.WriteBytes(this.propertyBag, this.propertyStream, property.Tag(), property.Data(), 50391559L);
                break;
            // Text of type 30 is decoded with the cached code page. If that page is unsupported
            // and a message is attached, the message's internet code page, or else ASCII's,
            // replaces the cache; without a message ASCII is used for this call only.
            case 30:
            {
                Encoding encoding;
                try
                {
                    encoding = Encoding.GetEncoding(this.codePageCache);
                }
                catch (NotSupportedException)
                {
                    if (this.message != null)
                    {
                        if (this.message.GetStore().Contains(ConstantHolder.InternetCodePage)) {
                            this.codePageCache = this.message.GetStore().Get(ConstantHolder.InternetCodePage).ReadInt32();
                        } else {
                            this.codePageCache = Encoding.ASCII.CodePage;
                        }
                        encoding = Encoding.GetEncoding(this.codePageCache);
                    }
                    else
                    {
                        encoding = Encoding.ASCII;
                    }
                }
                this.WriteText(this.propertyBag, this.propertyStream, property.Tag(), encoding.GetString(property.Data()), encoding);
                break;
            }
            case 31:
                this.WriteText(this.propertyBag, this.propertyStream, property.Tag(), Encoding.Unicode.GetString(property.Data()), Encoding.Unicode);
                break;
            // Any type code not listed above is rejected, and nothing is stored for it.
            default:
                throw new System.InvalidOperationException("Non supported data type is specified in property tag.");
        }

        if (!this.store.Contains(property.Tag()))
        {
            this.store.Set(property.Tag(), property);
        }
    }

    internal void SetMessage(OutlookMessage message)
    {
        this.message = message;
    }

    internal override void WriteRef(OutlookAttachment A_0, long A_1, long A_2)
    {
        throw new System.NotSupportedException();
    }

    internal override void WriteLink(Recipient A_0, long A_1, long A_2)
    {
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// Unlike WriteNamedEntry, this overwrites the store entry as well as the bag entry.
    /// </summary>
    internal override void WriteEntry(MapiProperty property, long A_1, long tag)
    {
        this.propertyBag.Set(tag, property);
        this.store.Set(tag, property);
    }

    internal override void WriteNamedEntry(MapiProperty property, long A_1, long tag)
    {
        this.propertyStream.store.Set(tag, property);
        if (!this.store.Contains(tag)) {
            this.store.Set(tag, property);
        }
    }

    /// <summary>
    /// The cast throws if the stream is not a RecordStreamWriter, and the previous stream and its
    /// contents are dropped.
    /// </summary>
    internal override void WriteTable(PropertyStreamBase stream, long A_1, long A_2)
    {
        this.propertyStream = (RecordStreamWriter)stream;
    }

    internal override IPropertyValue LoadResource(string name)
    {
        return MapiFactory.GetInstance().CreateValue(name);
    }

    /// <summary>
    /// With checkOrganizer set and the flags property readable, flags 3 give an organizer (bit 2
    /// set, bit 32 clear) while flags 34 do not. A second numeric property equal to 0 also gives an
    /// organizer.
    /// </summary>
    internal CalendarProperty2 ToCalendarProperty(bool checkOrganizer)
    {
        string uri;
        OptionList parameters;

        if (!string.IsNullOrEmpty(this.GetEmailAddress()))
        {
            uri = string.Format("mailto:{0}", this.GetEmailAddress());
        }
        else
        {
            uri = "invalid:nomail";
        }
        parameters = new OptionList();
        if (!string.IsNullOrEmpty(this.GetDisplayName()))
        {
            parameters.Add(new CommonNameProperty(this.GetDisplayName()));
        }

        int recipientType = 0;
        int flags = 0;
        if (checkOrganizer && this.TryReadInt(1610416131L, ref flags))
        {
            if ((flags & 32) == 0 && (flags & 2) != 0)
            {
                return new OrganizerProperty(parameters, uri);
            }
            if (this.TryReadInt(202702851L, ref recipientType) && recipientType == 0)
            {
                return new OrganizerProperty(parameters, uri);
            }
        }

        // recipientType is read only inside the organizer check, so the resource type can be added
        // only when checkOrganizer is true and the flags were read.
        if (recipientType == 3)
        {
            parameters.Add(new CalendarUserType("resource"));
        }

        int trackStatus = 0;
        this.TryReadInt(1610547203L, ref trackStatus);
        // Values other than 2, 3 and 4, including a missing property that leaves 0, add no status
        // parameter.
        switch (trackStatus)
        {
            case 2:
                parameters.Add(EntryPartKinds.Tentative);
                break;
            case 3:
                parameters.Add(EntryPartKinds.Accepted);
                break;
            case 4:
                parameters.Add(EntryPartKinds.Declined);
                break;
        }

        // To and other types add no role parameter.
        switch (this.GetRecipientType())
        {
            case RenvoNex.Outlook.OutlookRecipientType.Cc:
                parameters.Add(ExchangeEntryKinds.Optional);
                break;
            case RenvoNex.Outlook.OutlookRecipientType.Bcc:
                parameters.Add(ExchangeEntryKinds.NonParticipant);
                break;
        }
        return new AttendeeProperty(parameters, uri);
    }

    /// <summary>
    /// Each bag entry becomes a stream named after its tag as eight upper-case hex digits, so tag
    /// 255 gives "__substg1.0_000000FF". The record stream's content is then added under its
    /// version tag.
    /// </summary>
    private StreamStorage BuildStorage()
    {
        StreamStorage storage = new StreamStorage();
        foreach (long tag in this.propertyBag.GetTags())
        {
            string key = string.Format("__substg1.0_{0:X8}", tag);
            storage.AddStream(key, new MemoryStream(this.propertyBag.Get(tag).Data()));
        }
        storage.Add(this.propertyStream.VersionTag(), this.propertyStream.PropertyContent());
        return storage;
    }

    private void InitializeProperties(string address, string displayName, RenvoNex.Outlook.OutlookRecipientType recipientType, int index, int tagOffset, Encoding encoding)
    {
        // The instance key grows by 3 per index from 2399141888, so index 2 gives 2399141894.
        byte[] instanceKey = RtfCompression.EncodeInt32(index * 3 + 2399141888L);
        this.Commit(MapiProperty.CreateFromBytes(ConstantHolder.InstanceKey, instanceKey));

        byte[] bytes = RtfCompression.BuildMapiEntry(address, "SMTP");
        this.Commit(MapiProperty.CreateFromBytes(ConstantHolder.EntryId, bytes));

        long num;
        byte[] buffer2;

        // The tag offset is added to the base tags for display name, address type and address, so
        // in Unicode format each tag differs by one from its ASCII base. Commit then decodes the
        // bytes by the resulting type code.
        num = ConstantHolder.DisplayName + tagOffset;
        buffer2 = encoding.GetBytes(displayName);
        this.Commit(MapiProperty.CreateFromBytes(num, buffer2));

        num = ConstantHolder.AddressType + tagOffset;
        buffer2 = encoding.GetBytes("SMTP");
        this.Commit(MapiProperty.CreateFromBytes(num, buffer2));

        num = ConstantHolder.EmailAddress + tagOffset;
        buffer2 = encoding.GetBytes(address);
        this.Commit(MapiProperty.CreateFromBytes(num, buffer2));

        byte[] searchKey = Encoding.ASCII.GetBytes(string.Format("SMTP:{0}\0", address.ToUpper()));
        this.Commit(MapiProperty.CreateFromBytes(ConstantHolder.SearchKey, searchKey));

        // The recipient type and row id are committed last, as numeric values; the row id pairs
        // the index with 0.
        this.Commit(MapiProperty.CreateFromLong(ConstantHolder.RecipientType, (long)recipientType));

        this.Commit(MapiProperty.CreateFromLongPair(ConstantHolder.RowId, (long)index, 0L));
    }
    #endregion    
}
