/*
 * Reads and writes a hyperlink payload inside a sized record. The payload is a 16-byte identifier,
 * the version 2, a flags word, and then optional strings chosen by those flags. Read always leaves
 * the stream at the record start plus Size(), however parsing ends. Write builds the flags while
 * it emits the strings, then seeks back and patches them into the placeholder. The string-based
 * constructor measures its own size by running Write into a memory stream.
 */
using System;
using System.IO;
using System.Text;
using WelriTec.Fields.Shape;

/// <summary>
/// Hyperlink record.
/// </summary>
internal class HyperlinkRecord : SizedRecord
{
    internal HyperlinkRecord(int index, int size) : base(index, size)
    {
    }

    internal HyperlinkRecord(int index, string address, string location, string frameName) : base(index, 0)
    {
        this.address = address;
        this.location = location;
        this.frameName = frameName;
        // This must follow the field assignments, because CalculateSize runs Write over those
        // fields.
        base.SetSize(this.CalculateSize());
    }

    private int CalculateSize()
    {
        MemoryStream output = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(output);
        this.Write(writer);
        // Write restores the position to its end before returning, so Position equals the number
        // of bytes written.
        return (int) output.Position;
    }

    internal override void Read(BinaryReader reader)
    {
        int startPosition = (int) reader.BaseStream.Position;
        try
        {
            this.ReadContent(reader);
        }
        finally
        {
            // The finally block skips to the record end even when ReadContent returns early on a
            // zero size or another version. It does the same when ReadContent throws on an unknown
            // moniker, before the exception propagates.
            int right = startPosition + base.Size();
            reader.BaseStream.Position = right;
        }
    }

    private void ReadContent(BinaryReader reader)
    {
        if (base.Size() == 0)
        {
            return;
        }
        reader.ReadBytes(0x10);
        int version = reader.ReadInt32();
        if (version != 2)
        {
            // Any version other than 2 leaves address, location and frameName unread.
            return;
        }
        EsUriFlags flags = (EsUriFlags) reader.ReadInt32();
        if ((flags & EsUriFlags.HasDisplayName) != 0)
        {
            // The display name is read only to advance the stream and is then discarded.
            StringIO.qtj(reader);
        }
        if ((flags & EsUriFlags.HasFrameName) != 0)
        {
            this.frameName = StringIO.qtj(reader);
        }
        if ((flags & EsUriFlags.HasMoniker) != 0)
        {
            if ((flags & EsUriFlags.MonikerSavedAsStr) != 0)
            {
                this.address = StringIO.qtj(reader);
            }
            else
            {
                // When the moniker is not saved as a string, its 16-byte class id picks the
                // parser. Only UrlMonikerClsid and FileMonikerClsid are accepted.
                byte[] leadBytes = reader.ReadBytes(0x10);
                if (BinaryHelper.__nd4735e3a265e16eee03f5971(leadBytes, UrlMonikerClsid))
                {
                    this.address = ReadTrimmedString(reader);
                }
                else if (BinaryHelper.__nd4735e3a265e16eee03f5971(leadBytes, FileMonikerClsid))
                {
                    this.address = ReadFileMoniker(reader);
                }
                else
                {
                    string message = WelriTec.BookmarkStart.b("学9先漱戳罿鱸畕洗瞱笤擺爼瘎鰦湹牜顚蜞姺", 18);
                    Guid guid = new Guid(leadBytes);
                    throw new InvalidOperationException(string.Format(message, guid.ToString()));
                }
            }
        }
        if ((flags & EsUriFlags.HasLocationStr) != 0)
        {
            this.location = StringIO.qtj(reader);
        }
        if ((flags & EsUriFlags.HasGUID) != 0)
        {
            reader.ReadBytes(0x10);
        }
        if ((flags & EsUriFlags.HasCreationTime) != 0)
        {
            reader.ReadBytes(8);
        }
    }


    private static string ReadTrimmedString(BinaryReader reader)
    {
        string text = StringIO.qti(reader);
        // Text is cut at the first NUL. For example, "ab\0cd" gives "ab", and text with no NUL
        // comes back whole.
        int offset = text.IndexOf('\0');
        if (offset < 0)
        {
          
            return text;
        }
        return text.Substring(0, offset);
    }

    private static string ReadFileMoniker(BinaryReader reader)
    {
        int fileNameLen;
        int i;
        byte[] itemMoniker;
        string moniker2;
        reader.ReadUInt16();
        string itemName = StringIO.qtf(reader);
        reader.ReadUInt16();
        reader.ReadUInt16();
        for (i = 0; i < 5; i++)
        {
            reader.ReadInt32();
        }
        int extraSize = reader.ReadInt32();
        // When extraSize is zero or negative, the item name read earlier is the result. Otherwise
        // the longer name that follows replaces it.
        if (extraSize <= 0)
        {
            return itemName;
        }
        fileNameLen = reader.ReadInt32();
        reader.ReadInt16();
        itemMoniker = reader.ReadBytes(fileNameLen);
        // fileNameLen counts bytes decoded as UTF-16 little-endian, so 8 bytes give 4 characters.
        moniker2 = Encoding.Unicode.GetString(itemMoniker);
        return moniker2;
    }

    internal override void Write(BinaryWriter writer)
    {
        long position;
        int flags = 0;
        writer.Write(StdLinkClsid);
        writer.Write(2);
        int flagsPos = (int) writer.BaseStream.Position;
        // A zero placeholder is written here and overwritten at flagsPos once all the flag bits
        // are known.
        writer.Write(flags);
        if (ByteArrayHelper.__n4fc82b26aecb47d2868c4efb(this.frameName))
        {
            StringIO.qtj(this.frameName, writer);
            flags |= 0x80;
        }
        if (ByteArrayHelper.__n4fc82b26aecb47d2868c4efb(this.address))
        {
            writer.Write(UrlMonikerClsid);
            StringIO.qtf(this.address, writer);
            // An address sets bits 1 and 2. For example, an address plus a location gives 1 | 2 |
            // 8 = 11.
            flags |= 1;
            flags |= 2;
        }
        if (ByteArrayHelper.__n4fc82b26aecb47d2868c4efb(this.location))
        {
            StringIO.qtj(this.location, writer);
            flags |= 8;
        }
        position = writer.BaseStream.Position;
        writer.BaseStream.Position = flagsPos;
        writer.Write(flags);
        // The position is returned to the end so later writes append after the record.
        writer.BaseStream.Position = position;
    }

    internal string GetAddress()
    {
        return this.address;
    }

    internal string GetLocation()
    {
        return this.location;
    }

    internal string GetFrameName()
    {
        return this.frameName;
    }

    private string address;
    private string location;
    private string frameName;
    private static readonly byte[] StdLinkClsid;
    private static readonly byte[] UrlMonikerClsid;
    private static readonly byte[] FileMonikerClsid;

    static HyperlinkRecord()
    {
        StdLinkClsid = new byte[] { 0xd0, 0xc9, 0xea, 0x79, 0xf9, 0xba, 0xce, 0x11, 0x8c, 130, 0, 170, 0, 0x4b, 0xa9, 11 };
        UrlMonikerClsid = new byte[] { 0xe0, 0xc9, 0xea, 0x79, 0xf9, 0xba, 0xce, 0x11, 0x8c, 130, 0, 170, 0, 0x4b, 0xa9, 11 };
        FileMonikerClsid = new byte[] { 3, 3, 0, 0, 0, 0, 0, 0, 0xc0, 0, 0, 0, 0, 0, 0, 70 };
    }
}
