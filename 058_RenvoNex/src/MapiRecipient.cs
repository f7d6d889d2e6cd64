/*
 * Builds and edits one message recipient as a set of property records and turns it into a storage
 * of named streams, or into a calendar attendee. The full constructor encodes the address, display
 * name, type and row through Process, which files each property by its kind into the plain table,
 * the named-property builder and the shared records. The interface setters rewrite text properties
 * in Unicode or 8-bit form, following the attached message when SetContainer has been called and
 * the tags already present otherwise. BuildStorage writes one stream per entry in the plain table,
 * plus the builder's stream.
 */
using System;
using System.IO;
using System.Text;

using RenvoNex.Outlook;


internal partial class MapiRecipient: RecordTableBase, IOutlookRecipient
{
    internal MapiRecipient()
    {
        properties = new PropertyTable();
        namedProperties = new SerializedStreamBuilder();
    }

    internal MapiRecipient(string Address, string DisplayName, OutlookRecipientType RecipientType, int Row, AttachmentKind OutlookEncoding, int code)
        : this()
    {
        // An empty display name falls back to the address, so the display-name property is never
        // written empty from here.
        if (String.IsNullOrEmpty(DisplayName))
            DisplayName = Address;

        codePage = code;
        // Multi-byte code pages are replaced by ASCII, and a Unicode AttachmentKind then overrides
        // both. For example, code 1252 keeps its own encoding unless Unicode is asked for.
        Encoding e = Encoding.GetEncoding(code);
        if (!e.IsSingleByte)
            e = Encoding.ASCII;

        // Passed to AddRecipient as 0 or 1 and added to each text tag there, so the Unicode path
        // writes the tag one above the base tag.
        int unicodeRecipe = 0;
        if (OutlookEncoding == AttachmentKind.Unicode)
        {
            e = Encoding.Unicode;
            unicodeRecipe = 1;
        }

        AddRecipient(Address, DisplayName, RecipientType, Row, unicodeRecipe, e);
    }

    string IOutlookRecipient.DisplayName
    {
        get
        {
            return this.ReadText(Constants.PidTagDisplayName);
        }
        set
        {
            PropertyItem property;

            if (value == null)
                value = String.Empty;

            // Null and empty both end up as the recipient's e-mail address.
            if (value == String.Empty)
                value = this.GetEmailAddress();

            // With no message attached, only a tag that already exists is rewritten, keeping its
            // width; if neither form exists, nothing is stored.
            if (this.container == null)
            {
                if (this.properties.ContainsKey(Constants.PidTagDisplayNameW))
                    this.Process(new PropertyItem(Constants.PidTagDisplayNameW, Encoding.Unicode.GetBytes(value)));
                else if (this.properties.ContainsKey(Constants.PidTagDisplayName))
                    this.Process(new PropertyItem(Constants.PidTagDisplayName, ASCIIEncoding.ASCII.GetBytes(value)));

                return;
            }

            if (this.container.HasUnicodeFlag())
                property = new PropertyItem(Constants.PidTagDisplayNameW, Encoding.Unicode.GetBytes(value));
            else
                property = new PropertyItem(Constants.PidTagDisplayName, ASCIIEncoding.ASCII.GetBytes(value));

            this.Process(property);
            // Lets the attached message refresh its address list for this recipient's type after
            // the name changes.
            this.container.WriteRecipientAddresses(this.GetRecipientType());
        }
    }

    string IOutlookRecipient.AddressType
    {
        get
        {
            return this.ReadText(Constants.PidTagAddressType);
        }
    }

    string IOutlookRecipient.EmailAddress
    {
        get
        {
            // For "EX" address types the value under tag 0x39FE001E wins when it is present and
            // non-empty; otherwise the plain e-mail address is returned.
            if (this.ReadText(Constants.PidTagAddressType) == "EX")
            {
                string smtpAddress = this.ReadText(0x39FE001EL);
                if (!String.IsNullOrEmpty(smtpAddress))
                    return smtpAddress;
            }

            return this.ReadText(Constants.PidTagEmailAddress);
        }
        set
        {
            if (String.IsNullOrEmpty(value))
                throw new ArgumentNullException("value", "The recipient address can't be null or empty.");

            if (RtfCompressionHelper.IsEmailAddress(value) == false)
                throw new ArgumentException("The recipient address is not in a recognized format.", "value");

            byte[] searchKey = ASCIIEncoding.ASCII.GetBytes(String.Format("SMTP:{0}\0", value.ToUpper()));
            this.Process(new PropertyItem(Constants.PidTagSearchKey, searchKey));

            byte[] entryId = RtfCompressionHelper.BuildUnicodeBlob(value, "SMTP");
            this.Process(new PropertyItem(Constants.PidTagEntryId, entryId));

            PropertyItem address;

            if (this.container == null)
            {
                if (this.properties.ContainsKey(Constants.PidTagEmailAddressW))
                    this.Process(new PropertyItem(Constants.PidTagEmailAddressW, Encoding.Unicode.GetBytes(value)));
                else if (this.properties.ContainsKey(Constants.PidTagEmailAddress))
                    this.Process(new PropertyItem(Constants.PidTagEmailAddress, ASCIIEncoding.ASCII.GetBytes(value)));

                return;
            }

            if (this.container.HasUnicodeFlag())
                address = new PropertyItem(Constants.PidTagEmailAddressW, Encoding.Unicode.GetBytes(value));
            else
                address = new PropertyItem(Constants.PidTagEmailAddress, ASCIIEncoding.ASCII.GetBytes(value));

            this.Process(address);
        }
    }

    string IOutlookRecipient.OrganizationEmailAddress
    {
        get
        {
            return this.ReadText(Constants.PidTagOrganizationEmailAddress);
        }
    }

    OutlookRecipientType IOutlookRecipient.RecipientType
    {
        get
        {
            PropertyItem model = this.records.EntryByKey(Constants.PidTagRecipientType);
            // The stored value is read as 64 bits and cut to int; a missing record, or one failing
            // HasDefaultTypeCode, gives None.
            if (model != null && model.HasDefaultTypeCode())
                return (OutlookRecipientType)(int)model.ReadInt64();
            else
                return OutlookRecipientType.None;
        }
    }

    RenvoNex.Outlook.OutlookObjectType IOutlookRecipient.RecipientClass
    {
        get
        {
            PropertyItem model = this.records.EntryByKey(Constants.PidTagObjectType);
            if (model != null)
                return (RenvoNex.Outlook.OutlookObjectType)(int)model.ReadInt64();
            else
                return RenvoNex.Outlook.OutlookObjectType.None;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PropertyBag GetPropertyHolder()
    {
        return namedProperties;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PropertyTable GetPropertyList()
    {
        return properties;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public object GetValue()
    {
        return this.BuildStorage();
    }

    public override void Process(PropertyItem property)
    {
        if (property == null)
            throw new ArgumentNullException("property", "The OutlookProperty could not be null.");

        if (property.Bytes() == null)
            throw new ArgumentException("The property data could not be null.", "property");

        // Kinds 30 and 31 are decoded as text, in the code page and in UTF-16 respectively; 13 and
        // 258 go through SaveBytes; the first group is stored as is; any other kind throws.
        int num = property.Kind();
        switch (num)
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
                // For these kinds the item goes into the named-property records, and a record
                // already present under the same id gets the new data, so the id keeps its
                // original item.
                namedProperties.records.Put(property.RawId(), property);
                if (records.ContainsKey(property.RawId()))
                    records.EntryByKey(property.RawId()).SetData(property.Bytes());
                break;
            case 13:
            case 258:
                this.SaveBytes(properties, namedProperties, property.RawId(), property.Bytes(), 50391559L);
                break;
            case 30:
                Encoding e;
                try
                {
                    e = Encoding.GetEncoding(codePage);
                }
                catch (System.NotSupportedException)
                {
                    if (container != null)
                    {
                        // On an unsupported code page the attached message's code page is used, or
                        // ASCII's code page if the message has none; without a message ASCII is
                        // used directly.
                        codePage = container.GetRecords().ContainsKey(Constants.PidTagMessageCodepage) ? container.GetRecords().EntryByKey(Constants.PidTagMessageCodepage).ReadInt32() : Encoding.ASCII.CodePage;
                        e = Encoding.GetEncoding(codePage);
                    }
                    else
                        e = Encoding.ASCII;
                }
                this.SaveText(properties, namedProperties, property.RawId(), e.GetString(property.Bytes()), e);
                break;
            case 31:
                this.SaveText(properties, namedProperties, property.RawId(), Encoding.Unicode.GetString(property.Bytes()), Encoding.Unicode);
                break;
            default:
                throw new InvalidOperationException("Non supported data type is specified in property tag.");
        }

        // Only the first item under an id is added to records, so for text and byte kinds a later
        // call leaves the earlier record in place.
        if (!records.ContainsKey(property.RawId()))
            records.Put(property.RawId(), property);
    }


    internal void SetContainer(OutlookMessage message)
    {
        container = message;
    }

    /// <summary>
    /// A recipient can't hold nested attachments or recipients, so both storing paths throw.
    /// </summary>
    internal override void StoreSection(MsgAttachment node, long index, long parentStreamId)
    {
        throw new NotSupportedException();
    }

    internal override void StoreBlock(MapiRecipient recipient, long index, long parentStreamId)
    {
        throw new NotSupportedException();
    }

    internal override void StoreRecord(PropertyItem property, long storageId, long parentStreamId)
    {
        // Keyed by parentStreamId, not storageId, in both the plain table and records, so
        // BuildStorage will write it out.
        properties.Put(parentStreamId, property);
        this.records.Put(parentStreamId, property);
    }

    internal override void ReadProperty(PropertyItem property, long storageId, long parentStreamId)
    {
        // Named properties read from storage don't overwrite a record already held under the same
        // id.
        namedProperties.records.Put(parentStreamId, property);
        if (!this.records.ContainsKey(parentStreamId))
            this.records.Put(parentStreamId, property);
    }

    internal override void StoreNode(PropertyBag mailMesage, long storageId, long parentStreamId)
    {
        // The cast throws if the bag is not a SerializedStreamBuilder.
        namedProperties = (SerializedStreamBuilder)mailMesage;
    }

    internal override PropertyValue ResolveName(string mailAddress)
    {
        return ElementFactory.GetInstance3().Resolve(mailAddress);
    }

    internal CalendarProperty ToCalendarProperty(bool unicode)
    {
        string fileReferce;
        // Without an e-mail address the attendee gets the placeholder "invalid:nomail" instead of
        // a mailto URI.
        if (string.IsNullOrEmpty(this.GetEmailAddress()))
            fileReferce = "invalid:nomail";
        else
            fileReferce = string.Format("mailto:{0}", this.GetEmailAddress());

        ParameterList tags = new ParameterList();

        if (!string.IsNullOrEmpty(this.GetDisplayName()))
            tags.Add(new CommonNameParameter(this.GetDisplayName()));

        int recipientType = 0;
        int flags = 0;
        // Only on the Unicode path with tag 0x5FFD0003 readable: flags with bit 2 set and bit 32
        // clear return early, e.g. 2 returns but 34 goes on; a tag 0x0C150003 value of 0 also
        // returns early. Early returns carry only the common-name parameter.
        if (unicode && this.TryReadInt(0x5FFD0003L, ref flags))
        {
            if ((flags & 32) == 0 && (flags & 2) != 0)
                return new EntryIdAddress(tags, fileReferce);

            if (this.TryReadInt(0x0C150003L, ref recipientType) && recipientType == 0)
                return new EntryIdAddress(tags, fileReferce);
        }

        // recipientType is only read inside the branch above, so "resource" is added only when
        // that branch ran and read 3.
        if (recipientType == 3)
            tags.Add(new CustomerType("resource"));

        int trackStatus = 0;
        this.TryReadInt(0x5FFF0003L, ref trackStatus);
        // Values 2, 3 and 4 map to tentative, accepted and declined; a missing tag leaves 0 and
        // adds no status.
        switch (trackStatus)
        {
            case 2:
                tags.Add(AddressKinds.Tentative);
                break;
            case 3:
                tags.Add(AddressKinds.Accepted);
                break;
            case 4:
                tags.Add(AddressKinds.Declined);
                break;
        }

        OutlookRecipientType recipienType = this.GetRecipientType();
        // To recipients and any other type add no role parameter.
        switch (recipienType)
        {
            case OutlookRecipientType.Cc:
                tags.Add(AddressKindSpecial.OptionalParticipant);
                break;
            case OutlookRecipientType.Bcc:
                tags.Add(AddressKindSpecial.NonParticipant);
                break;
        }

        return new Attendee(tags, fileReferce);
    }

    private StreamStorage BuildStorage()
    {
        StreamStorage storages = new StreamStorage();
        foreach (object tag in this.properties.GetKeys())
        {
            long propertyId = (long)tag;
            // Each stream is named after its property id in eight upper-case hex digits, e.g.
            // 0x3001001F becomes "__substg1.0_3001001F".
            string streamName =
                String.Format("__substg1.0_{0:X8}", propertyId);

            storages.AddStream(streamName,
                new MemoryStream(this.properties.EntryByKey(propertyId).Bytes()));
        }
        // The named-property builder is added last, under its own version key.
        storages.Add(this.namedProperties.VersionKey(), this.namedProperties.GetStream());
        return storages;
    }

    private void AddRecipient(string Address, string DisplayName, OutlookRecipientType RecipientType, int Row, int UnicodeRecipient, Encoding e)
    {
        // The instance key is Row * 3 + 0x8F000000 in little-endian bytes, e.g. row 2 gives
        // 0x8F000006.
        byte[] instanceKey = RtfCompressionHelper.ToLittleEndianBytes(Row * 3 + 0x8F000000L);
        this.Process(PropertyItem.CreateFromBytes(Constants.PidTagInstanceKey, instanceKey));

        byte[] entryId = RtfCompressionHelper.BuildUnicodeBlob(Address, "SMTP");
        this.Process(PropertyItem.CreateFromBytes(Constants.PidTagEntryId, entryId));

        long DisplayNameTag = Constants.PidTagDisplayName + UnicodeRecipient;
        // The text is encoded with the encoding chosen by the constructor, so its width matches
        // the tag picked just above.
        byte[] displayNameBytes = e.GetBytes(DisplayName);
        this.Process(PropertyItem.CreateFromBytes(DisplayNameTag, displayNameBytes));

        long AddressTypeTag = Constants.PidTagAddressType + UnicodeRecipient;
        byte[] addressTypeBytes = e.GetBytes("SMTP");
        this.Process(PropertyItem.CreateFromBytes(AddressTypeTag, addressTypeBytes));

        long EmailAddressTag = Constants.PidTagEmailAddress + UnicodeRecipient;
        byte[] emailAddressBytes = e.GetBytes(Address);
        this.Process(PropertyItem.CreateFromBytes(EmailAddressTag, emailAddressBytes));

        byte[] searchKey = System.Text.Encoding.ASCII.GetBytes(String.Format("SMTP:{0}\0", Address.ToUpper()));
        this.Process(PropertyItem.CreateFromBytes(Constants.PidTagSearchKey, searchKey));

        // The row id is stored as a pair of Row and 0, alongside the recipient type as a long.
        this.Process(PropertyItem.CreateFromLong(Constants.PidTagRecipientType, (long)(int)RecipientType));
        this.Process(PropertyItem.CreateFromLongPair(Constants.PidTagRowid, (long)Row, 0L));
    }

}
