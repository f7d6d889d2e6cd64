/*
 * Stores property values keyed by long tags and reads them back as text, bytes, numbers, booleans
 * or file times, returning null or false when a tag is absent. The text readers retry the same tag
 * with its low 16-bit type value switched between 30 and 31. They choose a decoding from CodePage,
 * which resolves a code page from stored tags and caches it. The IRangeCursor and ILookupService
 * members forward to internal virtual writers, and most of those throw NotSupportedException
 * unless a subclass overrides them. WriteBytes and WriteText also keep a length header for each
 * tag in an owner store.
 */
using System;
using System.Text;
using System.Linq;
using System.Resources;

internal abstract partial class CodePageStore : IRangeCursor, ILookupService
{
    #region Construction

    /// <summary>
    /// Cached result of CodePage. A value of 0 means it is not yet resolved, so the getter works it
    /// out again.
    /// </summary>
    internal int CodePageValue;
    /// <summary>
    /// Property values of this store keyed by tag; every reader and the default WriteRecord and
    /// WriteRecordAt go through it.
    /// </summary>
    internal LongKeyDictionary Entries;

    public abstract void SaveEntry(PropertyValue value);

    internal CodePageStore()
    {
        this.Entries = new LongKeyDictionary();
    }

    internal CodePageStore(LongKeyDictionary entries)
    {
        this.Entries = entries;
    }
    #endregion

    #region Properties

    public virtual LongKeyDictionary GetEntries()
    {
        return this.Entries;
    }

    /// <summary>
    /// Resolves the code page once and caches it. A missing CodePageTag gives 20127. A stored 50000
    /// is replaced by the FallbackCodePageTag value, or by 20127 if that tag is missing. A value of
    /// 50932 becomes 50220, so a stored 50000 with a fallback of 50932 ends as 50220.
    /// </summary>
    public virtual int CodePage
    {
        get
        {
            if (this.CodePageValue != 0)
                return this.CodePageValue;

            int fallback = 20127;
            // TryGetInt writes straight into the cache field, so a stored value of 0 leaves the
            // cache unresolved and the tag is read again on the next call.
            if (!this.TryGetInt(ConstantTable.CodePageTag, ref this.CodePageValue))
            {
                this.CodePageValue = fallback;
                return this.CodePageValue;
            }

            if (this.CodePageValue == 50000 && !this.TryGetInt(ConstantTable.FallbackCodePageTag, ref this.CodePageValue))
                this.CodePageValue = fallback;

            if (this.CodePageValue == 50932)
                this.CodePageValue = 50220;

            return this.CodePageValue;
        }
    }

    LongKeyDictionary IRangeCursor.GetEntries()
    {
        return this.Entries;
    }

    #endregion

    #region Implementation

    #region Common properties

    /// <summary>
    /// Decodes the tag with the given code page. If the tag is absent, it retries once through
    /// ReadText with the low 16 bits switched between 30 and 31, keeping bits 16 to 31 and clearing
    /// all bits above them. For example, 0x1234001E falls back to 0x1234001F. ReadText has no
    /// fallback of its own, so the retry cannot loop.
    /// </summary>
    public string GetText(long tag, int codePage)
    {
        PropertyValue value = this.Entries.GetEntry(tag);
        if (value != null) return value.ReadString(codePage);

        if ((tag & 0xffff) == 30L)
            return this.ReadText(tag & 0xffff0000L | 31L, codePage);
        if ((tag & 0xffff) == 31L)
            return this.ReadText(tag & 0xffff0000L | 30L, codePage);

        return null;
    }

    /// <summary>
    /// Uses the same 30/31 switch as GetText but returns the raw data through ReadBytes.
    /// </summary>
    public byte[] GetBytes2(long tag)
    {
        PropertyValue value = this.Entries.GetEntry(tag);
        if (value != null) return value.Data();

        if ((tag & 0xffff) == 30L)
            return this.ReadBytes(tag & 0xffff0000L | 31L);
        if ((tag & 0xffff) == 31L)
            return this.ReadBytes(tag & 0xffff0000L | 30L);

        return null;
    }

    /// <summary>
    /// A resolved code page other than 20127 goes through GetText with that code page. Only 20127
    /// reads the value with ReadMultiValueText, using the same 30/31 fallback through ReadString.
    /// </summary>
    public string ReadTextByKey(long tag)
    {
        int codePage = this.CodePage;
        if (codePage != 20127)
            return this.GetText(tag, codePage);

        PropertyValue value = this.Entries.GetEntry(tag);
        if (value != null) return value.ReadMultiValueText();

        if ((tag & 0xffff) == 30L)
            return this.ReadString(tag & 0xffff0000L | 31L);
        if ((tag & 0xffff) == 31L)
            return this.ReadString(tag & 0xffff0000L | 30L);

        return null;
    }

    public string ReadText(long tag, int codePage)
    {
        PropertyValue value = this.Entries.GetEntry(tag);
        if (value == null) return null;
        return value.ReadString(codePage);
    }

    public string ReadString(long tag)
    {
        PropertyValue value = this.Entries.GetEntry(tag);
        if (value != null) return value.ReadMultiValueText();
        return null;
    }

    public byte[] ReadBytes(long tag)
    {
        PropertyValue value = this.Entries.GetEntry(tag);
        if (value != null) return value.Data();
        return null;
    }

    /// <summary>
    /// Each typed reader returns null for an absent tag instead of a default, so callers can tell a
    /// missing property from a stored zero.
    /// </summary>
    public int? ReadInt(long tag)
    {
        PropertyValue value = this.Entries.GetEntry(tag);
        if (value != null) return value.ReadInt32();
        return null;
    }

    public long? ReadLong(long tag)
    {
        PropertyValue value = this.Entries.GetEntry(tag);
        if (value != null) return value.ReadInt64();
        return null;
    }

    public short? ReadShort(long tag)
    {
        PropertyValue value = this.Entries.GetEntry(tag);
        if (value != null) return value.ReadInt16();
        return null;
    }

    public bool? ReadBool(long tag)
    {
        PropertyValue value = this.Entries.GetEntry(tag);
        if (value != null) return value.ReadBoolean();
        return null;
    }

    public DateTime? ReadDateTime(long tag)
    {
        PropertyValue value = this.Entries.GetEntry(tag);
        if (value != null) return value.ReadFileTime();
        return null;
    }

    /// <summary>
    /// Returns true only when the exact tag exists, but the text comes from GetText, which looks
    /// the tag up again. val is left unchanged when false is returned.
    /// </summary>
    public bool TryGetText(long tag, ref string val, int codePage)
    {
        PropertyValue value = this.Entries.GetEntry(tag);
        if (value == null)
            return false;

        val = GetText(tag, codePage);
        return true;
    }

    public bool TryGetTextSimple(long tag, ref string val)
    {
        PropertyValue value = this.Entries.GetEntry(tag);
        if (value == null)
            return false;

        val = ReadTextByKey(tag);
        return true;
    }

    public bool TryGetDateTime(long tag, ref DateTime val)
    {
        PropertyValue value = this.Entries.GetEntry(tag);
        if (value == null)
            return false;

        val = value.ReadFileTime();
        return true;
    }

    public bool TryGetLong(long tag, ref long val)
    {
        PropertyValue value = this.Entries.GetEntry(tag);
        if (value == null)
            return false;

        val = value.ReadInt64();
        return true;
    }

    public bool TryGetInt(long tag, ref int val)
    {
        PropertyValue value = this.Entries.GetEntry(tag);
        if (value == null)
            return false;

        val = value.ReadInt32();
        return true;
    }
    #endregion
    #region Setters

    /// <summary>
    /// The explicit interface members only forward to the internal virtual writers below, so
    /// subclasses change behaviour by overriding those.
    /// </summary>
    void IRangeCursor.Write(PropertyValue value, long flags, long tag)
    {
        this.WriteRecord(value, flags, tag);
    }

    void IRangeCursor.Write(OutlookAttachment attachment, long flags, long tag)
    {
        this.WriteFolder(attachment, PropertyValue.DefaultKind, tag);
    }

    void IRangeCursor.Write(OutlookRecipient recipient, long flags, long tag)
    {
        this.WritePage(recipient, PropertyValue.DefaultKind, tag);
    }

    void IRangeCursor.Write(long value, long flags, long tag)
    {
        this.WriteValue(value, flags, tag);
    }

    void IRangeCursor.Write(VersionedPropertyStore store, long flags, long tag)
    {
        this.WriteNote(store, flags, tag);
    }

    void IRangeCursor.Rewind(PropertyValue value, long flags, long tag)
    {
        this.WriteRecordAt(value, flags, tag);
    }

    void IRangeCursor.Write(NamedPropertyStore store)
    {
        this.WriteExtended(store);
    }

    IRemoteEntity ILookupService.Lookup(string name)
    {
        return this.FindEntry(name);
    }

    /// <summary>
    /// The default writers for attachments, notes, recipients, plain values and named stores throw
    /// NotSupportedException, so a subclass must override the ones it accepts.
    /// </summary>
    internal virtual void WriteFolder(OutlookAttachment attachment, long flags, long tag)
    {
        throw new NotSupportedException();
    }

    internal virtual void WriteNote(VersionedPropertyStore store, long flags, long tag)
    {
        throw new NotSupportedException();
    }

    internal virtual void WritePage(OutlookRecipient recipient, long flags, long tag)
    {
        throw new NotSupportedException();
    }

    internal virtual void WriteValue(long value, long flags, long tag)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// WriteRecord and WriteRecordAt both put the value into Entries under tag and ignore flags.
    /// </summary>
    internal virtual void WriteRecord(PropertyValue value, long flags, long tag)
    {
        this.Entries.Put(tag, value);
    }

    internal virtual void WriteRecordAt(PropertyValue value, long flags, long tag)
    {
        this.Entries.Put(tag, value);
    }

    internal virtual void WriteExtended(NamedPropertyStore store)
    {
        throw new NotSupportedException();
    }

    internal virtual IRemoteEntity FindEntry(string name)
    {
        return MsgNodeFactory.GetInstance().Lookup(name);
    }

    /// <summary>
    /// Stores value under tag in target, either by creating a PropertyValue or by copying the bytes
    /// into the existing one. It then records a header in the owner's entries whose data is set
    /// from the byte length and count.
    /// </summary>
    internal virtual void WriteBytes(LongKeyDictionary target, VersionedPropertyStore owner, long tag, byte[] value, long count)
    {
        PropertyValue current = target.GetEntry(tag);

        if (current == null)
        {
            PropertyValue created = new PropertyValue(tag, null);
            created.SetDataReference(value);

            target.Put(tag, created);
        }
        else
        {
            // Only on this update path are the bytes also given to this store's Entries, by
            // copying into its entry or by adding a new one.
            current.CopyDataFrom(value);
            if (this.Entries.ContainsKey(tag))
                this.Entries.GetEntry(tag).CopyDataFrom(value);
            else
                this.Entries.Put(tag, new PropertyValue(tag, value));
        }

        // An existing header is updated in place; otherwise a new one built with 6L is added, so
        // the owner ends with one header for this tag.
        PropertyValue existing = owner.GetEntries().GetEntry(tag);

        if (existing != null)
        {
            existing.SetDataFromInt64Pair(value.Length, count);
            return;
        }

        PropertyValue header = new PropertyValue(tag, 6L, null);
        header.SetDataFromInt64Pair(value.Length, count);
        owner.GetEntries().Put(tag, header);
    }

    /// <summary>
    /// Encodes value with the given Encoding and stores the bytes as WriteBytes does, without a
    /// terminator. The header instead records the encoded length plus the length of an encoded null
    /// character: "abc" gives 3 + 1 = 4 with ASCII and 6 + 2 = 8 with Encoding.Unicode.
    /// </summary>
    internal virtual void WriteText(LongKeyDictionary target, VersionedPropertyStore owner, long tag, string value, Encoding codePage)
    {
        PropertyValue current = target.GetEntry(tag);
        // A null value makes GetBytes throw ArgumentNullException before anything is stored.
        byte[] buffer = codePage.GetBytes(value);
        byte[] end = codePage.GetBytes("\0");

        if (current == null)
        {
            PropertyValue created = new PropertyValue(tag, null);
            created.SetDataReference(buffer);

            target.Put(tag, created);
        }
        else
        {
            current.CopyDataFrom(buffer);

            if (this.Entries.ContainsKey(tag))
                this.Entries.GetEntry(tag).CopyDataFrom(buffer);
            else
                this.Entries.Put(tag, new PropertyValue(tag, buffer));
        }

        PropertyValue existing = owner.GetEntries().GetEntry(tag);

        if (existing != null)
        {
            existing.SetDataFromInt64((buffer.Length + end.Length));
            return;
        }

        PropertyValue header = new PropertyValue(tag, 6L, null);
        header.SetDataFromInt64((buffer.Length + end.Length));
        owner.GetEntries().Put(tag, header);
    }
    #endregion
    #endregion
}
