using System.IO; // MemoryStream, BinaryWriter
internal class ListValueItem : IBinaryItem
{
    /// <summary>
    /// Sixteen-byte identifier tables filled in by the static constructor; Write emits
    /// HyperlinkClsid and UrlMonikerClsid, and ReadContent compares moniker identifiers against the
    /// last two.
    /// </summary>
    private static readonly byte[] HyperlinkClsid;
    private static readonly byte[] UrlMonikerClsid;
    private static readonly byte[] FileMonikerClsid;

    /// <summary>
    /// Remain null when a constructor or read does not supply them; Write skips any that are empty.
    /// </summary>
    private string moniker;
    private string location;
    private string frameName;

    internal ListValueItem(int A_0, int A_1): base(A_0, A_1) { }

    /// <summary>
    /// Builds an item from a moniker, location and frame name and records the size that serializing
    /// them takes.
    /// </summary>
    internal ListValueItem(int A_0, string A_1, string A_2, string A_3): base(A_0, 0)
    {
        this.moniker = A_1;
        this.location = A_2;
        this.frameName = A_3;
        this.SetDataSize(this.ComputeSize());
    }

    /// <summary>
    /// Measures the serialized length by writing the content into a scratch MemoryStream and taking
    /// the final position, so no real output is touched.
    /// </summary>
    private int ComputeSize()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                this.WriteContent(writer);
                return (int) stream.Position;
            }
        }
    }

    /// <summary>
    /// Whatever ReadContent consumes, or if it throws, the finally block moves the stream to the
    /// item's end: a start of 100 with a data size of 40 leaves it at 140.
    /// </summary>
    internal override void Read(BinaryReader A_0)
    {
        long start = A_0.BaseStream.Position;
        try
        {
            this.ReadContent(A_0);
        }
        finally
        {
            long end = start + this.GetDataSize();
            A_0.BaseStream.Position = end;
        }
    }

    /// <summary>
    /// Fills the fields from the payload, skipping sections the flags mark as absent, so fields
    /// keep their old values when their flag is clear.
    /// </summary>
    private void ReadContent(BinaryReader A_0)
    {
        int version;
        WelriTec.Fields.Shape.EsUriFlags flags;
        byte[] clsid;
        // An empty item carries no header, so reading stops before touching the stream.
        if (this.GetDataSize() == 0)
        {
            return;
        }
        // The leading identifier is skipped rather than checked.
        A_0.ReadBytes(16);
        version = A_0.ReadInt32();
        // Any version other than 2 leaves the rest of the payload unread; Read's repositioning
        // still skips it.
        if (version != 2)
        {
            return;
        }
        flags = (WelriTec.Fields.Shape.EsUriFlags) A_0.ReadInt32();
        if ((flags & WelriTec.Fields.Shape.EsUriFlags.HasDisplayName) != 0)
        {
            // The display name is consumed only to advance the reader; its value is not kept.
            StringSerializer.HyperlinkString(A_0);
        }
        if ((flags & WelriTec.Fields.Shape.EsUriFlags.HasFrameName) != 0)
        {
            this.frameName = StringSerializer.HyperlinkString(A_0);
        }
        if ((flags & WelriTec.Fields.Shape.EsUriFlags.HasMoniker) != 0)
        {
            // A moniker is stored either as a plain string or as an identifier followed by data
            // whose layout depends on that identifier.
            if ((flags & WelriTec.Fields.Shape.EsUriFlags.MonikerSavedAsStr) != 0)
            {
                this.moniker = StringSerializer.HyperlinkString(A_0);
            }
            else
            {
                clsid = A_0.ReadBytes(16);
                if (ArrayUtil.AreEqual(clsid, UrlMonikerClsid))
                {
                    this.moniker = ReadUrlMoniker(A_0);
                }
                else if (ArrayUtil.AreEqual(clsid, FileMonikerClsid))
                {
                    this.moniker = ReadFileMoniker(A_0);
                }
                else
                {
                    string message = Spire.CompoundFile.Doc.ClipboardData.b("Hw.ibzr\u0006‎試窰訿à\u0001窊y洑j各MB較j", 0x12);
                    // Unrecognised moniker identifiers abort the read, with the identifier
                    // formatted as a Guid in the message.
                    throw new System.InvalidOperationException(string.Format(message, new System.Guid(clsid).ToString()));
                }
            }
        }
        if ((flags & WelriTec.Fields.Shape.EsUriFlags.HasLocationStr) != 0)
        {
            this.location = StringSerializer.HyperlinkString(A_0);
        }
        // Trailing sections are read past and discarded so later reads stay aligned.
        if ((flags & WelriTec.Fields.Shape.EsUriFlags.HasGUID) != 0)
        {
            A_0.ReadBytes(16);
        }
        if ((flags & WelriTec.Fields.Shape.EsUriFlags.HasCreationTime) != 0)
        {
            A_0.ReadBytes(8);
        }
    }

    private static string ReadUrlMoniker(BinaryReader A_0)
    {
        string value;
        value = StringSerializer.LengthPrefixedUnicode(A_0);
        // Cuts the string at its first NUL: "a.htm\0xyz" gives "a.htm".
        int end = value.IndexOf('\0');
        if (end >= 0)
        {
            return value.Substring(0, end);
        }
        return value;
    }

    private static string ReadFileMoniker(BinaryReader A_0)
    {
        string ansiPath;
        int index;
        int unicodeSize;
        int byteCount;
        byte[] bytes;
        string unicodePath;
        // Skips a 16-bit value, reads the ANSI path, then skips two 16-bit values and five 32-bit
        // values.
        A_0.ReadUInt16();
        ansiPath = StringSerializer.LengthPrefixedString(A_0);
        A_0.ReadUInt16();
        A_0.ReadUInt16();
        for (index = 0; index < 5; index++)
        {
            A_0.ReadInt32();
        }

        unicodeSize = A_0.ReadInt32();
        // A non-positive size means no Unicode section follows, so the ANSI path is the result.
        if (unicodeSize <= 0)
        {
            return ansiPath;
        }
        byteCount = A_0.ReadInt32();
        A_0.ReadInt16();
        // Decodes byteCount bytes as UTF-16LE, so 8 bytes yield 4 characters.
        bytes = A_0.ReadBytes(byteCount);
        unicodePath = System.Text.Encoding.Unicode.GetString(bytes);
        return unicodePath;
    }

    internal override void Write(BinaryWriter A_0)
    {
        int flags, flagsPosition, endPosition;
        A_0.Write(HyperlinkClsid);
        A_0.Write(2);
        // The flags slot is written as zero first and patched once the sections present are known.
        flagsPosition = (int) A_0.BaseStream.Position;
        flags = 0;
        A_0.Write(flags);
        if (TextHelper.IsNotEmpty(this.frameName))
        {
            StringSerializer.HyperlinkString(this.frameName, A_0);
            flags |= 0x00000080;
        }
        if (TextHelper.IsNotEmpty(this.moniker))
        {
            A_0.Write(UrlMonikerClsid);
            StringSerializer.LengthPrefixedString(this.moniker, A_0);
            flags |= 0x00000001;
            flags |= 0x00000002;
        }
        if (TextHelper.IsNotEmpty(this.location))
        {
            StringSerializer.HyperlinkString(this.location, A_0);
            flags |= 0x00000008;
        }
        // Goes back to the flags slot, writes the collected bits, then returns to the end so later
        // writes continue after this item.
        endPosition = (int) A_0.BaseStream.Position;
        A_0.BaseStream.Position = flagsPosition;
        A_0.Write(flags);
        A_0.BaseStream.Position = endPosition;
    }

    internal string GetMoniker()
    {
        return this.moniker;
    }

    internal string GetLocation()
    {
        return this.location;
    }

    internal string GetFrameName()
    {
        return this.frameName;
    }

    static ListValueItem()
    {
        HyperlinkClsid = new byte[] {208, 201, 234, 121, 249, 186, 206, 17, 140, 130, 0, 170, 0, 75, 169, 11};
        UrlMonikerClsid = new byte[] {224, 201, 234, 121, 249, 186, 206, 17, 140, 130, 0, 170, 0, 75, 169, 11};
        FileMonikerClsid = new byte[] {3, 3, 0, 0, 0, 0, 0, 0, 192, 0, 0, 0, 0, 0, 0, 70};
    }
}
