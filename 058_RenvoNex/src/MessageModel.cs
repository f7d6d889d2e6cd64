/*
 * Holds a message as three parts: its property collection, its entries and its trailer references.
 * They are passed in, loaded from a stream or file, or saved to one. Loading and saving accept
 * only the Tnef format and reject other values with ArgumentOutOfRangeException. Load reads all
 * three parts from one MessageDocument inside a using block, and saving hands the whole model to
 * MsgPropertyWriter. GetDepth scans every part for the highest extended property index.
 */
using System;

internal sealed partial class MessageModel : IItemProvider
{
    private ComponentKeyedCollection properties;
    private ItemCollection4 entries;
    private System.Collections.ObjectModel.Collection<EntryReference> trailers;

    public ComponentKeyedCollection Properties
    {
        get { return this.properties; }
    }

    public int CodePage
    {
        get
        {
            // Falls back to the system default encoding's code page when the message has no code
            // page property.
            PropertyItem2 property = this.Properties.Find(ConstantTable.MessageCodePageProperty);
            if (null != property)
                return property.AsInt();
            return System.Text.Encoding.Default.CodePage;
        }
    }

    public ItemCollection4 Entries
    {
        get { return this.entries; }
    }

    public System.Collections.ObjectModel.Collection<EntryReference> Trailers
    {
        get { return this.trailers; }
    }

    private MessageModel() { }

    internal MessageModel(ComponentKeyedCollection properties, ItemCollection4 entries, System.Collections.ObjectModel.Collection<EntryReference> trailers)
        : this()
    {
        this.properties = properties;
        this.entries = entries;
        this.trailers = trailers;
    }

    public MessageModel(System.IO.Stream stream, SingleMode format)
        : this()
    {
        this.Load(stream, format);
    }

    public MessageModel(string strFilePath, SingleMode format)
    {
        // The file stream is closed once Load returns or throws.
        using (System.IO.FileStream fileStream = System.IO.File.Open(strFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
        {
            this.Load(fileStream, format);
        }
    }

    private void Load(System.IO.Stream stream, SingleMode format)
    {
        if (null == stream)
           throw new ArgumentNullException("stream");
        if (format != SingleMode.Tnef)
            throw new ArgumentOutOfRangeException("Format");

        using (MessageDocument reader = new MessageDocument(stream))
        {
            this.properties = reader.OpenReader();
            this.entries = reader.GetItems();
            this.trailers = reader.OpenWriter();
        }
    }

    public void SaveToFile(string strFilePath, DefaultOnly format)
    {
        // FileMode.Create truncates an existing file before writing.
        using (System.IO.FileStream fs = System.IO.File.Open(strFilePath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
        {
            this.SaveToStream(fs, format);
        }
    }

    public void SaveToStream(System.IO.Stream stream, DefaultOnly format)
    {
        if (null == stream)
            throw new ArgumentNullException("stream");
        if (format != DefaultOnly.Tnef)
            throw new ArgumentOutOfRangeException("format");

        this.SaveToStream(stream);
    }

    private void SaveToStream(System.IO.Stream stream)
    {
        MsgPropertyWriter writer = new MsgPropertyWriter();

        writer.Save(stream, this);

        return;
    }

    public int GetDepth()
    {
        int maxPropertyCount = GetMaxPropertyCount(this);

        foreach (StorageItem entry in this.Entries)
        {
            maxPropertyCount = Math.Max(maxPropertyCount, GetMaxPropertyCount(entry));
        }

        foreach (EntryReference trailer in this.Trailers)
        {
            // A trailer without a source contributes zero, which never beats the 32767 floor that
            // GetMaxPropertyCount returns.
            int sourceCount = 0;

            if (null != trailer.Source())
            {
                sourceCount = GetMaxPropertyCount(trailer.Source());
            }

            maxPropertyCount = Math.Max(maxPropertyCount, Math.Max(GetMaxPropertyCount(trailer), sourceCount));
        }

        // The result is one above the highest index found. With no extended index above 32767, it
        // is 32768.
        return ++maxPropertyCount;
    }

    private static int GetMaxPropertyCount(IItemProvider provider)
    {
        // Starting at 32767 means the result never drops below it. Only extended-index properties
        // with a larger index raise it.
        int maxPropertyCount = 32767;

        foreach (PropertyItem2 property in provider.Items)
        {
            if (property.IsExtendedIndex() && property.GetIndex() > maxPropertyCount)
            {
                maxPropertyCount = property.GetIndex();
            }
        }

        return maxPropertyCount;
    }
}
