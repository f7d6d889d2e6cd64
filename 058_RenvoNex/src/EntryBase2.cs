/*
 * Reads a compound-file message tree. EntryBase2.Load gathers the child streams and storages under
 * one entry, opening an embedded stream as its own compound file when needed. It then passes each
 * child's name to the writer's Resolve and lets the returned handler load that child the same way.
 * EntryFactory provides a single shared Resolve that maps a name to a handler: a few fixed names
 * get NamedTimestamp, the known "__" storage names get the Create methods' handlers, "__substg1"
 * names get a handler chosen from the hex id in the name, and anything else gets DoNothingCodec.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;

/// <summary>
/// Summary description for Storage.
/// </summary>
internal abstract class EntryBase2 : PropertyValue
{
    /// <summary>
    /// Set to the parent storage by the first Load call that finds it null, and kept on later
    /// calls.
    /// </summary>
    public StreamStorage Storage;

    public abstract override PropertyValue CreateEntry();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract override string Name();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract override long Size();

    public EntryBase2()
    {

    }

    public override void Load(PropertyWriter2 writer, ArchiveEntry entry, StreamStorage parent)
    {
        bool hasContent = parent.ContainsKey(entry.Name());
        StreamStorage stg = parent[entry.Name()] as StreamStorage;
        DocumentItemCollection newStorage = new DocumentItemCollection();

        if (entry is StreamEntry && hasContent && stg == null)
        {
            Stream content = parent.GetStream(entry.Name());
            // Takes the smaller of the declared and the actual length, so a declared 500 bytes
            // over a 300-byte stream reads 300.
            long length = Math.Min(entry.ContentLength(), content.Length);
            if (length < 0)
                throw new MailHeaderException("Specified MSG file is corrupt");
            byte[] data = new byte[length];
            content.Read(data, 0, (int)length);
            // The stream's bytes are opened as a nested compound file, and its root storage stands
            // in for the child storage.
            CompoundFile file = new CompoundFile(new MemoryStream(data));
            stg = file.RootStorage();
        }

        // Content that is neither a storage nor a stream entry that could be opened counts as a
        // corrupt file.
        if (hasContent && stg == null)
            throw new MailHeaderException("Specified MSG file is corrupt");

        foreach (object key in stg.Keys)
        {
            object value = stg[key];
            bool isStorage = value is StreamStorage;
            NativeFileInfo info = default(NativeFileInfo);
            info.Mode = isStorage ? Direction.Storage : Direction.Stream;
            info.Title = key.ToString();

            if (!isStorage)
            {
                // Stream children are held as MemoryStream, so their size is taken from its
                // length.
                info.Size = ((MemoryStream)value).Length;
                newStorage.Add(new StreamEntry(info));
            }
            else
            {
                newStorage.Add(new DottedNameNode(info));
            }
        }

        if (Storage == null)
            Storage = parent;

        // Hands the built list and the resolved storage to LoadEntries, which subclasses may
        // override.
        LoadEntries(writer, entry, newStorage, stg);
    }

    protected virtual void LoadEntries(PropertyWriter2 writer, ArchiveEntry entry, DocumentItemCollection entries, StreamStorage storage)
    {
        if (entries == null)
            return;

        foreach (ArchiveEntry item in entries)
        {
            // Each child gets a fresh handler chosen by its name, so loading recurses down the
            // tree.
            PropertyValue value = writer.Resolve(item.Name());
            value.Load(writer, item, storage);
        }
    }
}

/// <summary>
/// Chooses the reader for a storage or stream of a message file by its name.
/// </summary>
internal class EntryFactory : IPathResolver
{
    private static EntryFactory storageWriter;
    private Hashtable infoFactory;
    private char[] storageNameParser;

    /// <summary>
    /// Protected, so only the static instance or a subclass is built; a subclass can override the
    /// Create methods to swap handlers.
    /// </summary>
    protected EntryFactory()
    {
        this.storageNameParser = new char[] { '.' };

        infoFactory = new Hashtable();
        infoFactory.Add(RtfCompressedProperty.DefaultTag, new RtfCompressedProperty());
    }

    static EntryFactory()
    {
        storageWriter = new EntryFactory();
    }

    public static EntryFactory GetInstance()
    {
        return storageWriter;
    }

    public virtual PropertyValue CreatePropertiesEntry()
    {
        return new PropertySetData();
    }

    public virtual PropertyValue CreateRecipientEntry()
    {
        return new RecipientSerializer();
    }

    public virtual PropertyValue CreateNameIdEntry()
    {
        return new NameIdEntry();
    }

    public virtual PropertyValue CreateSubstorageEntry()
    {
        return new NameSerializer();
    }

    public virtual PropertyValue Resolve(string name)
    {
        string[] nameParts = name.Split(storageNameParser);

        // These suffix and exact-name checks run before any prefix rule, so such a name never
        // reaches the switch.
        if (name.EndsWith("Ole"))
            return new NamedTimestamp(1L, name);
        if (name.EndsWith("CompObj"))
            return new NamedTimestamp(2L, name);
        if (name == "CONTENTS")
            return new NamedTimestamp(3L, name);
        if (name.EndsWith("MailStream"))
            return new NamedTimestamp(4L, name);

        // Needs a dot and a first part of at least four characters, so index 2 below exists.
        if (nameParts.Length <= 1 || nameParts[0] == null || nameParts[0].Length <= 3)
            return new DoNothingCodec();

        // The third character narrows the choice before a case-insensitive full compare;
        // "__Properties_version1" dispatches on 'P'.
        char identifier = nameParts[0][2];
        switch (identifier)
        {
            case 'a':
            case 'A':
                if (string.Compare(nameParts[0], "__attach_version1", true) == 0)
                    return CreateNameIdEntry();
                break;
            case 'n':
            case 'N':
                if (string.Compare(nameParts[0], "__nameid_version1", true) == 0)
                    return CreateSubstorageEntry();
                break;
            case 'p':
            case 'P':
                if (string.Compare(nameParts[0], "__properties_version1", true) == 0)
                    return CreatePropertiesEntry();
                break;
            case 'r':
            case 'R':
                if (string.Compare(nameParts[0], "__recip_version1", true) == 0)
                    return CreateRecipientEntry();
                break;
            case 's':
            case 'S':
                if (string.Compare(nameParts[0], "__substg1", true) == 0)
                    return CreatePropertyEntry(name, nameParts);
                break;
        }

        return new DoNothingCodec();
    }

    private PropertyValue CreatePropertyEntry(string name, string[] nameParts)
    {
        PropertyValue obj;
        try
        {
            // For "__substg1.0_0037001F" the second part is "0_0037001F"; dropping two characters
            // gives "0037001F", parsed as hex 0x37001F.
            string hexId = nameParts[1].Substring(2);
            // Only the first eight hex digits are kept, so the parsed id fits in 32 bits.
            if (hexId.Length > 8)
                hexId = hexId.Substring(0, 8);

            long id = long.Parse(hexId, NumberStyles.HexNumber);
            PropertyValue prototype = infoFactory[id] as PropertyValue;

            // A prototype found by id is copied through CreateEntry. Otherwise mask 29 keeps bits
            // 0, 2, 3 and 4, and the result is 13 only when bits 0, 2 and 3 are set and bit 4 is
            // clear. So an id ending 0x001F gives 29 and a NamedTimestamp, while one ending 0x000D
            // gives 13 and an ItemCollectionWriter.
            if (prototype != null)
                obj = prototype.CreateEntry();
            else if ((id & 29L) != 13L)
                obj = new NamedTimestamp(id, name);
            else
                obj = new ItemCollectionWriter(id, name);
        }
        catch (Exception)
        {
            // Any parse failure, such as a second part under two characters or non-hex text,
            // yields DoNothingCodec instead of an exception.
            obj = new DoNothingCodec();
        }
        return obj;
    }
}
