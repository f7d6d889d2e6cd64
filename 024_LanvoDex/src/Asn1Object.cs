/*
 * Models one ASN.1 tag-length-value element as a tree node that can be parsed from bytes, a stream
 * or a file and encoded again on demand. Parsing enters at ReadFromStream, which peeks the tag
 * byte and sends constructed, SEQUENCE and SET elements to ReadChildren and all others to
 * ReadContent; both read the tag and length through ReadHeader and ReadLength. A node holds either
 * a list of child nodes or raw content bytes, and parsed children point back to their parent
 * through Owner. Encoding goes through WriteTo, which writes the tag, a length recomputed by
 * ContentLength, and then the children recursively or the content, so lengths are never stored and
 * always reflect the current tree. Further accessors decode object identifiers and big-endian
 * integers from the content.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Security;

internal class Asn1Object
{
    /// <summary>
    /// Value 0xC0, the two class bits of an identifier byte; TagNumber clears them.
    /// </summary>
    protected const byte TagClassMask = 192;

    /// <summary>
    /// Value 0x20, the constructed flag; GetTagType clears it and IsConstructedTag tests it.
    /// </summary>
    protected const byte ConstructedBit = 32;

    /// <summary>
    /// When non-empty, WriteTo and ContentBytes emit the children and ignore content, and
    /// SetContentBytes refuses to run.
    /// </summary>
    private ArrayList children;

    /// <summary>
    /// For a BIT_STRING this excludes the leading unused-bits byte, which is kept in unusedBits
    /// instead.
    /// </summary>
    private byte[] content;

    /// <summary>
    /// Set only by ReadChildren and the copy constructor; AddChild and the tag-and-child
    /// constructor leave it unset.
    /// </summary>
    protected Asn1Object Owner;

    protected byte Tag;

    /// <summary>
    /// WriteTo writes it ahead of the content, and ContentLength counts it as one extra byte.
    /// </summary>
    private byte unusedBits;

    protected Asn1Object()
    {
        this.Initialize();
    }

    public Asn1Object(byte[] data) : this()
    {
        this.ReadFromBytes(data);
    }

    /// <summary>
    /// Reads from position zero whatever the current position, with a single Read call, so the
    /// stream length must fit in an int.
    /// </summary>
    public Asn1Object(Stream stream) : this()
    {
        byte[] array = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(array, 0, (int)stream.Length);
        this.ReadFromBytes(array);
    }

    /// <summary>
    /// Copies by encoding and reparsing, so the new tree shares no nodes with other; it takes the
    /// same Owner without being added to that parent's child list.
    /// </summary>
    public Asn1Object(Asn1Object other) : this(other.Encoded())
    {
        this.Owner = other.Owner;
    }

    public Asn1Object(string fileName) : this()
    {
        using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
        {
            byte[] array = new byte[fileStream.Length];
            fileStream.Read(array, 0, array.Length);
            this.ReadFromBytes(array);
        }
    }

    public Asn1Object(byte tag, Asn1Object child) : this()
    {
        this.Tag = tag;
        this.AddChild(child);
    }

    /// <summary>
    /// The array is stored by reference, so later changes to it show up in the encoding; null gives
    /// an element with zero-length content.
    /// </summary>
    public Asn1Object(byte tag, byte[] contents) : this()
    {
        this.Tag = tag;
        this.content = contents;
    }

    public Asn1Object(ASN1Tag tag, byte[] contents) : this((byte)tag, contents)
    {
    }

    public Asn1Object(byte tag) : this(tag, (byte[])null)
    {
    }

    public Asn1Object(ASN1Tag tag) : this((byte)tag)
    {
    }

    /// <summary>
    /// An index past the end yields null instead of throwing, which Navigate relies on; a negative
    /// index still throws from ArrayList.
    /// </summary>
    public Asn1Object this[int index]
    {
        get
        {
            if (index >= this.children.Count)
            {
                return null;
            }
            return (Asn1Object)this.children[index];
        }
    }

    /// <summary>
    /// Gives the value part only, without tag or length; unlike WriteTo it does not include a
    /// BIT_STRING's unused-bits byte.
    /// </summary>
    public byte[] ContentBytes()
    {
        MemoryStream memoryStream = new MemoryStream();
        if (this.ChildCount() != 0L)
        {
            for (int i = 0; i < this.ChildCount(); i++)
            {
                this[i].WriteTo(memoryStream);
            }
        }
        else if (this.content != null)
        {
            memoryStream.Write(this.content, 0, this.content.Length);
        }
        memoryStream.Position = 0L;
        return memoryStream.ToArray();
    }

    public void SetContentBytes(byte[] value)
    {
        if (this.children.Count > 0)
        {
            throw new Exception(PdfNamedAction.b("\0\0ӅӴӜӛөӐӶӛૅਏਉਉয", 19));
        }
        this.content = value;
    }

    /// <summary>
    /// Without content, the length is the total encoded size of all children. A BIT_STRING adds one
    /// for the unused-bits byte, so 3 content bytes give 4.
    /// </summary>
    public ulong ContentLength()
    {
        if (this.content == null)
        {
            return this.ChildrenLength();
        }
        return (ulong)(this.content.Length + ((this.TagType() == ASN1Tag.BIT_STRING) ? 1 : 0));
    }

    public byte[] Encoded()
    {
        MemoryStream memoryStream = new MemoryStream();
        this.WriteTo(memoryStream);
        memoryStream.Position = 0L;
        return memoryStream.ToArray();
    }

    public Asn1Object Parent()
    {
        return this.Owner;
    }

    /// <summary>
    /// Splits on '/' and skips the first segment, so "/0/2" or "x/0/2" selects child 0 and then its
    /// child 2. Null or blank returns this node. An index past the end gives null, and the next
    /// step or a non-numeric segment then throws inside the try, so the result is null.
    /// </summary>
    public Asn1Object Navigate(string path)
    {
        if (path == null)
        {
            return this;
        }
        if (path.Trim() == "")
        {
            return this;
        }
        path = path.Trim();
        Asn1Object current = this;
        string[] parts = path.Split(new char[]
        {
            '/'
        });
        try
        {
            for (int i = 1; i < parts.Length; i++)
            {
                current = current[int.Parse(parts[i])];
            }
        }
        catch
        {
            current = null;
        }
        return current;
    }

    public long ChildCount()
    {
        return (long)this.children.Count;
    }

    public byte TagByte()
    {
        return this.Tag;
    }

    public ASN1Tag TagType()
    {
        return this.GetTagType(this.Tag);
    }

    /// <summary>
    /// TagType has already cleared the constructed bit, and this also clears the class bits,
    /// leaving the low five bits; tag 0xA0 gives TagType 0x80 and number 0.
    /// </summary>
    public byte TagNumber()
    {
        return (byte)((byte)this.TagType() & ~TagClassMask);
    }

    public bool IsConstructed()
    {
        return this.IsConstructedTag(this.Tag);
    }

    /// <summary>
    /// The first content byte packs the first two arcs as 40*X+Y, so 42 gives 1 and 2. Each later
    /// arc is base-128 with the high bit as a continuation flag: 0x86 0x48 gives 6*128+72 = 840.
    /// Arcs are joined with the string from PdfNamedAction.b, and running off the end on an
    /// unfinished arc is caught and rethrown as a plain Exception.
    /// </summary>
    public string ObjectIdentifier()
    {
        if (this.TagType() != ASN1Tag.OBJECT_IDENTIFIER)
        {
            throw new Exception(PdfNamedAction.b("", 1));
        }
        string text = (this.content[0] / 40).ToString();
        text = string.Concat(new object[]
        {
            text,
            PdfNamedAction.b("\0y", 1),
            this.content[0] % 40
        });
        try
        {
            for (int i = 1; i < this.content.Length; i++)
            {
                ulong value = 0UL;
                value <<= 7;
                value += (ulong)(this.content[i] & 127);
                while ((this.content[i] & 128) != 0)
                {
                    i++;
                    value <<= 7;
                    value += (ulong)(this.content[i] & 127);
                }
                text = string.Concat(new object[]
                {
                    text,
                    PdfNamedAction.b("\0y", 1),
                    value
                });
            }
        }
        catch
        {
            throw new Exception(PdfNamedAction.b("\0\0ӅӴӜӛөӐӶӛ६", 1));
        }
        return text;
    }

    /// <summary>
    /// Reads the content as an unsigned big-endian number: 0x01 0x00 gives 256 and 0xFF gives 255,
    /// not -1. Null content fails inside the try and is rethrown as a plain Exception.
    /// </summary>
    public int IntegerValue()
    {
        if (this.IsConstructed())
        {
            throw new Exception(PdfNamedAction.b("\0\0ӅӴӜӛөӐӶӛ঄\u09ea૨৲৭ਮਿ৵", 9));
        }
        try
        {
            int num = 0;
            for (int i = 0; i < this.content.Length; i++)
            {
                num = (num << 8) + (int)this.content[i];
            }
            return num;
        }
        catch
        {
            throw new Exception(PdfNamedAction.b("\0ޏ߼ީߪ߿޹ޞߠ߿޹ޠ߿ޠޚཱྀྀ", 9));
        }
    }

    /// <summary>
    /// Interprets backslash escapes. Mapped pairs such as \n become one byte, and a backslash
    /// before a carriage return drops both bytes as a line continuation. A backslash before an
    /// unmapped byte is dropped, and the next byte is then copied as an ordinary byte.
    /// </summary>
    protected static byte[] UnescapeStringBytes(byte[] data)
    {
        Hashtable hashtable = new Hashtable(10);
        hashtable['n'] = '\n';
        hashtable['r'] = '\r';
        hashtable['t'] = '\t';
        hashtable['f'] = '\f';
        hashtable['b'] = '\b';
        hashtable[')'] = ')';
        hashtable['('] = '(';
        hashtable['\\'] = '\\';
        hashtable['\r'] = '\0';
        ArrayList arrayList = new ArrayList(data.Length);
        int i = 0;
        while (i < data.Length)
        {
            if (data[i] != 92)
            {
                arrayList.Add(data[i]);
                i++;
            }
            else if (hashtable[(char)data[i + 1]] == null)
            {
                i++;
            }
            else
            {
                if (data[i + 1] != 13)
                {
                    arrayList.Add((byte)hashtable[(char)data[i + 1]].ToString()[0]);
                }
                i += 2;
            }
        }
        return (byte[])arrayList.ToArray(typeof(byte));
    }

    /// <summary>
    /// The table is indexed by the uppercased character minus '0'. Digits occupy slots 0 to 9, 'A'
    /// to 'F' land in slots 17 to 22 holding 10 to 15, and the punctuation slots in between give 0.
    /// For example, "1F" gives 1&lt;&lt;4 | 15 = 0x1F.
    /// </summary>
    protected static byte[] FromHexString(string source)
    {
        byte[] array = new byte[source.Length / 2];
        int[] array2 = new int[]
        {
            0,
            1,
            2,
            3,
            4,
            5,
            6,
            7,
            8,
            9,
            0,
            0,
            0,
            0,
            0,
            0,
            0,
            10,
            11,
            12,
            13,
            14,
            15
        };
        int num = 0;
        int i = 0;
        while (i < source.Length)
        {
            array[num] = (byte)((array2[(int)(char.ToUpper(source[i]) - 48)] << 4) | array2[(int)(char.ToUpper(source[i + 1]) - 48)]);
            i += 2;
            num++;
        }
        return array;
    }

    /// <summary>
    /// Keeps only the low 8 bits of each char, so characters above 255 lose their high byte.
    /// </summary>
    protected static byte[] ToByteArray(string source)
    {
        int num = 0;
        byte[] array = new byte[source.Length];
        foreach (char c in source)
        {
            array[num++] = (byte)c;
        }
        return array;
    }

    /// <summary>
    /// Takes BitConverter's uppercase hex text, removes each occurrence of the decoded separator
    /// string and lowercases the result.
    /// </summary>
    protected static string ToHexString(byte[] data)
    {
        return BitConverter.ToString(data).Replace(PdfNamedAction.b("\u0001Ȓ#", 15), "").ToLower();
    }

    /// <summary>
    /// Pads on the right with '0' up to width and never truncates a longer encoding.
    /// </summary>
    public string EncodedHex(int width)
    {
        StringBuilder stringBuilder = new StringBuilder(ToHexString(this.Encoded()));
        while (stringBuilder.Length < width)
        {
            stringBuilder.Append('0');
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Counts each child's full encoding, including its tag and length. It re-encodes every child
    /// on each call, so cost grows with nesting depth.
    /// </summary>
    private ulong ChildrenLength()
    {
        ulong num = 0UL;
        for (int i = 0; i < this.children.Count; i++)
        {
            num += (ulong)((Asn1Object)this.children[i]).Encoded().Length;
        }
        return num;
    }

    /// <summary>
    /// Finds the number of significant bytes by testing from the highest of eight down: 300
    /// (0x012C) gives 2, and 0 gives 0.
    /// </summary>
    private int GetLengthByteCount(ulong length)
    {
        int count = 8;
        while (count > 0)
        {
            if (length >> (count - 1) * 8 != 0UL)
            {
                return count;
            }
            count--;
        }
        return count;
    }

    /// <summary>
    /// Up to 127 uses the one-byte short form. Otherwise it writes 0x80 ORed with the byte count,
    /// then the length big-endian, so 300 becomes 0x82 0x01 0x2C.
    /// </summary>
    private void WriteLength(Stream stream, ulong length)
    {
        if (length > 127UL)
        {
            stream.WriteByte((byte)(this.GetLengthByteCount(length) | 128));
            int count = this.GetLengthByteCount(length);
            while (count > 0)
            {
                stream.WriteByte((byte)(length >> (count - 1) * 8));
                count--;
            }
            return;
        }
        stream.WriteByte((byte)length);
    }

    /// <summary>
    /// Returns true unless the stream throws, since result only ever takes child results that are
    /// built the same way.
    /// </summary>
    public bool WriteTo(Stream stream)
    {
        bool result = true;
        stream.WriteByte(this.Tag);
        this.WriteLength(stream, this.ContentLength());
        if (this.TagType() == ASN1Tag.BIT_STRING)
        {
            stream.WriteByte(this.unusedBits);
        }
        if (this.ChildCount() != 0L)
        {
            for (int i = 0; i < this.ChildCount(); i++)
            {
                result = this[i].WriteTo(stream);
            }
        }
        else if (this.content != null)
        {
            stream.Write(this.content, 0, this.content.Length);
        }
        return result;
    }

    /// <summary>
    /// Low five bits below 31 are the tag number itself. Otherwise it gathers 7-bit groups from the
    /// encoded bytes while the high bit is set, throwing IOException when the first group is zero
    /// and EndOfStreamException when the bytes run out.
    /// </summary>
    public int ReadTagNumber()
    {
        int num = this.TagByte() & 31;
        if (num != 31)
        {
            return num;
        }
        num = 0;
        using (MemoryStream memoryStream = new MemoryStream(this.Encoded()))
        {
            int value = memoryStream.ReadByte();
            if ((value & 127) == 0)
            {
                throw new IOException(PdfNamedAction.b("\0Ζϱϥκ܏Ϝϳ᠄Ϫώ\u0897Ϫώ\u08b9ϧϗϕ\u07f6ѐѲ঑৥ࣧ\u0a81", 12));
            }
            while (value >= 0 && (value & 128) != 0)
            {
                num |= value & 127;
                num <<= 7;
                value = memoryStream.ReadByte();
            }
            if (value < 0)
            {
                throw new EndOfStreamException(PdfNamedAction.b("", 12));
            }
            num |= value & 127;
        }
        return num;
    }

    /// <summary>
    /// Clears only the constructed bit, so class bits stay in the result: 0x30 gives 0x10.
    /// </summary>
    private ASN1Tag GetTagType(byte tag)
    {
        return (ASN1Tag)(tag & ~ConstructedBit);
    }

    private bool IsConstructedTag(byte tag)
    {
        return (tag & ConstructedBit) == ConstructedBit;
    }

    public bool ReadFromBytes(byte[] buffer)
    {
        MemoryStream memoryStream = new MemoryStream(buffer);
        bool result = this.ReadFromStream(memoryStream);
        memoryStream.Close();
        return result;
    }

    /// <summary>
    /// The tag is only peeked and the position rewound, because ReadHeader reads it again. An empty
    /// stream or any exception while parsing returns false, which may leave the node partly filled.
    /// </summary>
    public bool ReadFromStream(Stream stream)
    {
        long position = stream.Position;
        int first = stream.ReadByte();
        if (first == -1)
        {
            return false;
        }
        byte tag = (byte)first;
        ASN1Tag asn1Tag = this.GetTagType(tag);
        stream.Position = position;
        try
        {
            if (this.IsConstructedTag(tag) || asn1Tag == ASN1Tag.SEQUENCE || asn1Tag == ASN1Tag.SET)
            {
                this.ReadChildren(stream);
            }
            else
            {
                this.ReadContent(stream);
            }
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// A clear high bit means the byte is the length. Otherwise its low seven bits count the
    /// big-endian length bytes that follow. 0x80 has a count of zero and gives length 0, which
    /// ReadChildren treats as indefinite length.
    /// </summary>
    private long ReadLength(Stream stream)
    {
        byte b = (byte)stream.ReadByte();
        if ((b & 128) == 0)
        {
            return (long)b;
        }
        long count = (long)(b & 127);
        long length = 0L;
        while (count-- > 0L)
        {
            b = (byte)stream.ReadByte();
            length = (length << 8 | (long)b);
        }
        return length;
    }

    /// <summary>
    /// remaining is measured before the tag. With includeHeader it must cover the tag byte, the
    /// length bytes and the content: remaining 10 with a one-byte length of 5 needs 1+5+1 = 7.
    /// Without it only the content is compared. Zero length returns early with no check.
    /// </summary>
    private long ReadHeader(Stream stream, bool includeHeader)
    {
        long remaining = stream.Length - stream.Position;
        this.Tag = (byte)stream.ReadByte();
        long start = stream.Position;
        long length = this.ReadLength(stream);
        if (length == 0L)
        {
            return 0L;
        }
        long afterLength = stream.Position;
        if (includeHeader)
        {
            if (remaining < 1L + length + (afterLength - start))
            {
                throw new Exception(PdfNamedAction.b("", 17));
            }
            return length;
        }
        if (remaining >= length)
        {
            return length;
        }
        throw new Exception(PdfNamedAction.b("", 17));
    }

    /// <summary>
    /// For a BIT_STRING the first value byte is the unused-bit count and the rest is content. A
    /// zero-length BIT_STRING asks for a negative array size and throws, so ReadFromStream returns
    /// false.
    /// </summary>
    protected void ReadContent(Stream stream)
    {
        long length = this.ReadHeader(stream, true);
        if (this.TagType() == ASN1Tag.BIT_STRING)
        {
            this.unusedBits = (byte)stream.ReadByte();
            this.content = new byte[length - 1L];
            stream.Read(this.content, 0, (int)(length - 1L));
            return;
        }
        this.content = new byte[length];
        stream.Read(this.content, 0, (int)length);
    }

    /// <summary>
    /// Null is ignored, and the child's Owner is left as it is.
    /// </summary>
    public void AddChild(Asn1Object child)
    {
        if (child != null)
        {
            this.children.Add(child);
        }
    }

    /// <summary>
    /// A zero length means indefinite length, with children read straight from the stream. A
    /// definite length copies exactly that many bytes into a private stream, so no child can read
    /// past its parent's end.
    /// </summary>
    protected void ReadChildren(Stream stream)
    {
        long length = this.ReadHeader(stream, false);
        if (this.TagType() == ASN1Tag.BIT_STRING)
        {
            this.unusedBits = (byte)stream.ReadByte();
            length -= 1L;
        }
        // Only reachable for a BIT_STRING whose length was zero before the unused-bits byte was
        // taken away.
        if (length < 0L)
        {
            throw new Exception(PdfNamedAction.b("", 5));
        }
        if (length <= 0L)
        {
            // Children are parsed until one fails to parse or is followed by the two-byte 00 00
            // end-of-contents marker, which is consumed.
            while (true)
            {
                Asn1Object child = new Asn1Object();
                child.Owner = this;
                if (!child.ReadFromStream(stream))
                {
                    return;
                }
                byte[] marker = new byte[2];
                stream.Read(marker, 0, 2);
                if (marker[0] == 0 && marker[1] == 0)
                {
                    this.AddChild(child);
                    return;
                }
                // Not a marker, so the two peeked bytes are handed back to the next child.
                stream.Position -= 2L;
                this.AddChild(child);
            }
        }
        Stream memoryStream = new MemoryStream((int)length);
        byte[] buffer = new byte[length];
        stream.Read(buffer, 0, (int)length);
        memoryStream.Write(buffer, 0, buffer.Length);
        memoryStream.Position = 0L;
        while (memoryStream.Position < memoryStream.Length)
        {
            Asn1Object child = new Asn1Object();
            child.Owner = this;
            // A child that fails to parse stops the loop, and any bytes left in the parent's range
            // are dropped without error.
            if (!child.ReadFromStream(memoryStream))
            {
                break;
            }
            this.AddChild(child);
        }
        memoryStream.Close();
    }

    /// <summary>
    /// Shared by every constructor through this(), so children is never null afterwards.
    /// </summary>
    private void Initialize()
    {
        this.children = new ArrayList();
        this.content = null;
        this.unusedBits = 0;
        this.Owner = null;
    }
}
