/*
 * Builds and edits the property records of an Outlook message. A static factory turns a parsed
 * mail message into one of these objects: it reads any calendar parts, then copies attachments and
 * headers into it. Lookups by numeric id or by name return 1 when nothing matches, and the
 * property writers use that 1 to decide whether to allocate a new id from Storage() before storing
 * bytes. The override methods receive records one at a time and file them into the local lists,
 * tables and source writer. SetSourceObject must run before SetBinaryProperty, which writes
 * through the writer it stores.
 */
using System;
using System.IO;
using System.Text;
using RenvoNex;
using Outlook = RenvoNex.Outlook;

internal sealed partial class OutlookMessage : RecordTableBase, IPathResolver, IAttachmentHost, ICloneable, IDisposable, Outlook.IOutlookMessageImpl
{
    #region Methods

    #region Static Methods

    /// <summary>
    /// Builds a message from a parsed mail message; when no calendar part parses, the result is a
    /// plain new instance.
    /// </summary>
    private static OutlookMessage CreateFromSource(MailMessage2 source, AttachmentKind kind)
    {
        OutlookMessage msg = new OutlookMessage();

        foreach (MimePart2 p in source.__n4e07408562bedb8b60ce05c1())
        {
            // Only parts whose media type is exactly "text/calendar" are read; all others are
            // skipped.
            if (p.ContentType().MediaType != "text/calendar")
                continue;

            // Rewinds the part stream, since an earlier read may have left it past the start,
            // which would make the parse begin mid-stream.
            if (p.ContentStream().Position != 0L)
                p.ContentStream().Seek(0L, SeekOrigin.Begin);

            CalendarFile calendar = CalendarFile.__n5feceb66ffc86f38d952786c(p.ContentStream());

            // A null parse result keeps the current msg. If several calendar parts parse, each
            // replaces msg, so the last one wins.
            if (calendar != null)
            {
                string email;
                // The sender address falls back to an empty string when From() is null, so the
                // calendar conversion never gets a null email.
                if (source.From() != null)
                    email = source.From().Address;
                else
                    email = string.Empty;

                msg = FromCalendarComponent(calendar, kind, email);
            }
        }

        // Attachments are added to whichever message the calendar step produced, so they are not
        // lost when msg was replaced.
        foreach (Attachment item in source.Attachments())
        {
            msg.AddAttachment(item.uf(), kind, true);
        }

        // Headers are written only when all three values are present: non-empty comments, a
        // subject and a sender.
        if (!string.IsNullOrEmpty(source.Comments()) && source.Subject() != null && source.From() != null)
            msg.WriteHeaders(source, kind);

        msg.Process(PropertyItem.CreateFromLong(Constants.zuq, 0L));

        return msg;
    }

    #endregion

    #region Instance Methods

    /// <summary>
    /// Linear search of the property list by numeric code. The value 1 serves as the not-found
    /// result that SetPropertyBytes checks for.
    /// </summary>
    internal long FindValueById(ErrorCode2 code)
    {
        foreach (MessagePart current in ToPropertyList().__n4b227777d4dd1fc61c6f884f())
        {
            if (current.azn == (int)code)
                return current.__n785f3ec7eb32f30b90cd0fcf();
        }

        return 1L;
    }

    /// <summary>
    /// Clones the message, then serializes the Unicode properties on the clone at each level: the
    /// message records, the recipient table, each recipient and each attachment. The original is
    /// left untouched.
    /// </summary>
    internal OutlookMessage CloneDeep()
    {
        OutlookMessage msg = (OutlookMessage)Clone();

        SerializeUnicodeProperties(msg.GetRecords(), msg.PropertyStore());
        SerializeUnicodeProperties(msg.RecipientProperties(), msg.PropertyStore());

        foreach (MapiRecipient current in msg.__n8527a891e224136950ff32ca())
        {
            SerializeUnicodeProperties(current.GetPropertyList(), current.GetPropertyHolder());
        }

        foreach (MsgAttachment current in msg.__n624b60c58c9d8bfb6ff1886c())
        {
            SerializeUnicodeProperties(current.GetNamedProperties(), current.GetPropertyList());
        }

        // Stores a fixed long value under Constants.zxh on the clone, overwriting the value copied
        // from the source.
        PropertyItem app = PropertyItem.CreateFromLong(Constants.zxh, (long)265849);

        msg.PropertyStore().GetRecords().__n5feceb66ffc86f38d952786c(Constants.zxh, app);

        return msg;
    }

    /// <summary>
    /// Same walk as CloneDeep, but it serializes ASCII properties, uses tob in place of
    /// RecipientProperties(), and stores a different value under Constants.zxh.
    /// </summary>
    internal OutlookMessage CloneAndApply()
    {
        OutlookMessage msg = (OutlookMessage)Clone();

        SerializeAsciiProperties(msg.GetRecords(), msg.PropertyStore());
        SerializeAsciiProperties(msg.tob, msg.PropertyStore());

        foreach (MapiRecipient current in msg.__n8527a891e224136950ff32ca())
        {
            SerializeAsciiProperties(current.GetPropertyList(), current.GetPropertyHolder());
        }

        foreach (MsgAttachment current in msg.__n624b60c58c9d8bfb6ff1886c())
        {
            SerializeAsciiProperties(current.GetNamedProperties(), current.GetPropertyList());
        }

        PropertyItem app = PropertyItem.CreateFromLong(Constants.zxh, (long)3705);

        msg.PropertyStore().GetRecords().__n5feceb66ffc86f38d952786c(Constants.zxh, app);

        return msg;
    }

    /// <summary>
    /// Name match ignores case, and entries with a null name are skipped. A null or empty name
    /// throws, and no match returns 1, the same not-found value as FindValueById.
    /// </summary>
    internal long FindValueByName(string name)
    {
        if (string.IsNullOrEmpty(name))
            throw new ArgumentException("name");

        foreach (MessagePart current in ToPropertyList().__n4b227777d4dd1fc61c6f884f())
        {
            if (current.azo() != null)
            {
                if (name.Equals(current.azo(), StringComparison.OrdinalIgnoreCase))
                    return current.__n785f3ec7eb32f30b90cd0fcf();
            }
        }

        return (long)1;
    }

    /// <summary>
    /// Joins the display values of every recipient of the given type with "; ". For example, To
    /// recipients a and b give "a; b", and no match gives an empty string.
    /// </summary>
    internal void WriteRecipientAddresses(Outlook.OutlookRecipientType recipientType)
    {
        long propId = (long)0;
        string propValue = string.Empty;

        foreach (MapiRecipient rec in ((Outlook.IOutlookMessageImpl)this).Recipients)
        {
            if (rec.__n19581e27de7ced00ff1ce50b() == recipientType)
            {
                if (propValue != string.Empty)
                    propValue += "; ";

                propValue += rec.__n7902699be42c8a8e46fbbb45();
            }
        }

        // Any other recipient type leaves propId at 0, so the joined text is stored under id 0 (or
        // 1 in Unicode mode).
        if (recipientType == Outlook.OutlookRecipientType.To)
            propId = Constants.zcs;
        else if (recipientType == Outlook.OutlookRecipientType.Bcc)
            propId = Constants.zcg;
        else if (recipientType == Outlook.OutlookRecipientType.Cc)
            propId = Constants.zcj;

        PropertyItem prop;
        // In Unicode mode the id is offset by one and the text is encoded as UTF-16. Otherwise the
        // message's code page encodes it.
        if (HasUnicodeFlag())
            prop = new PropertyItem(propId + 1, Encoding.Unicode.GetBytes(propValue));
        else
            prop = new PropertyItem(propId, Encoding.GetEncoding(CodePage).GetBytes(propValue));

        Process(prop);
    }

    /// <summary>
    /// Does nothing when there are no attachments. The flag is added only when it is missing, so
    /// SetMessageFlags is not called again when it is already set.
    /// </summary>
    internal void UpdateAttachmentFlag()
    {
        Outlook.OutlookMessageFlags msgFlags = ((Outlook.IOutlookMessageImpl)this).Flags;

        if (((Outlook.IOutlookMessageImpl)this).Attachments.Count > 0)
        {
            Process(PropertyItem.azb(Constants.zeq, tnx));

            if ((msgFlags & Outlook.OutlookMessageFlags.HasAttachment) != Outlook.OutlookMessageFlags.HasAttachment)
            {
                SetMessageFlags(msgFlags | Outlook.OutlookMessageFlags.HasAttachment);
            }
        }
    }

    internal void SetPropertyBytes(AlertKind kind, byte[] data, long propertyId, Guid propertySet)
    {
        long id = FindValueById((ErrorCode2)propertyId);

        PropertyItem en;
        // A result of 1 means the id is unknown, so a new id is allocated for kind and registered
        // with the property id and set before storing.
        if (id == 1L)
        {
            id = Storage().xvg(kind);

            en = PropertyItem.CreateFromBytes(id, data);
            Storage().xvg(en, propertyId, propertySet);
        }
        else
        {
            en = PropertyItem.CreateFromBytes(id, data);
        }

        Process(en);
    }

    /// <summary>
    /// Same flow as SetPropertyBytes, but the existing id is found by name and a new id is
    /// registered under that name.
    /// </summary>
    internal void SetNamedPropertyBytes(AlertKind kind, byte[] data, string propertyName, Guid propertySet)
    {
        long id = FindValueByName(propertyName);

        PropertyItem en;
        if (id == 1L)
        {
            id = Storage().xvg(kind);

            en = PropertyItem.CreateFromBytes(id, data);
            Storage().xvg(en, propertyName, propertySet);
        }
        else
        {
            en = PropertyItem.CreateFromBytes(id, data);
        }

        Process(en);
    }

    /// <summary>
    /// Always allocates a fresh id, even if the key is already registered. Only string and UInt32
    /// keys are registered; any other key stores the bytes unregistered. The item goes to the
    /// message argument, not to this instance.
    /// </summary>
    internal long WriteTypedProperty(OutlookMessage message, AlertKind kind, byte[] data, object key, Guid propertySet)
    {
        long id = Storage().xvg(kind);
        PropertyItem en = PropertyItem.CreateFromBytes(id, data);

        if (key is string)
            Storage().xvg(en, (string)key, propertySet);
        else if (key is UInt32)
            Storage().xvg(en, (UInt32)key, propertySet);

        message.Process(en);

        return id;
    }

    #endregion

    /// <summary>
    /// Defaults are applied before the attachment joins tny. The offset and id arguments are not
    /// used.
    /// </summary>
    internal override void AddAttachment(MsgAttachment attachment, long offset, long id)
    {
        ApplyDefaults(this, attachment);
        tny.Add(attachment);
    }

    internal override void AddRecipient(MapiRecipient recipient, long offset, long id)
    {
        toa.Add(recipient);
    }

    internal override void SetIntProperty(long value, long offset, long id)
    {
        // The lowest four bytes of value are kept, lowest first. For example, 0x1234 is stored as 34 12 00 00.
        byte[] ret = new byte[4];
        ret[0] = (byte)(value & 0xFF);
        ret[1] = (byte)((value >> 8) & 0xFF);
        ret[2] = (byte)((value >> 16) & 0xFF);
        ret[3] = (byte)((value >> 24) & 0xFF);
        // The four bytes are stored with the default type code under id, in the local records.
        PropertyItem b = new PropertyItem(id, PropertyItem.DefaultTypeCode, ret);

        records.__n5feceb66ffc86f38d952786c(id, b);
    }

    internal override void SetBinaryProperty(PropertyItem item, long offset, long id)
    {
        // The item always goes into the source writer's records. Local records receive it only
        // when the lookup on id returns false.
        toc.records.__n5feceb66ffc86f38d952786c(id, item);

        if (records.__nd4735e3a265e16eee03f5971(id) == false)
            records.__n5feceb66ffc86f38d952786c(id, item);
    }

    internal override void SetSourceObject(PropertyBag source, long offset, long id)
    {
        // The cast throws InvalidCastException if source is not a BinaryRecordWriter.
        toc = (BinaryRecordWriter)source;
    }

    internal override void SetStreamProperty(PropertyItem item, long offset, long id)
    {
        // This one id is kept out of tob but is still stored in records.
        if (id != 269025310L)
            tob.__n5feceb66ffc86f38d952786c(id, item);

        records.__n5feceb66ffc86f38d952786c(id, item);
    }

    internal override void SetOwner(MsgPropertyWriter owner)
    {
        tod = owner;
    }

    #endregion
}
