/*
 * Reads and writes a record holding up to three optional strings, exposed as Title, Subject and
 * Keywords. The layout is a 16-byte tag, an int version that must be 2 and an int of flag bits,
 * followed by fields in a fixed order, each present only when its bit is set. Deserialize always
 * leaves the stream at the start position plus Size(), whether parsing stops early, finishes or
 * throws. Serialize writes the flags as a placeholder and patches them once the fields are known,
 * so the stream must be seekable.
 */
using System;
using System.IO;
using System.Text;

#pragma warning disable CS0109
internal partial class StreamedObject : ObjectRecord
{
    internal StreamedObject(int A_0, int A_1)
        : base(A_0, A_1)
    {
    }
    /// <summary>
    /// Sets the three strings, then sizes the record by writing it into a scratch stream and taking
    /// the bytes written.
    /// </summary>
    internal StreamedObject(int A_0, string A_1, string A_2, string A_3)
        : base(A_0, 0)
    {
        rdj = A_1;
        rdk = A_2;
        rdl = A_3;
        SetSize(ComputeSize());
    }
    private int ComputeSize()
    {
        MemoryStream memoryStream = new MemoryStream();
        BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
        __n5feceb66ffc86f38d952786c(binaryWriter);
        return (int)memoryStream.Position;
    }
    internal override void Deserialize(BinaryReader reader)
    {
        int num = (int)reader.BaseStream.Position;
        try
        {
            ReadCore(reader);
        }
        finally
        {
            // Moves past any unread or unknown trailing bytes so the next record starts at its own
            // offset.
            int num2 = num + Size();
            reader.BaseStream.Position = num2;
        }
    }
    private void ReadCore(BinaryReader reader)
    {
        if (Size() == 0)
        {
            return;
        }
        // The leading tag is skipped without being compared to SignatureGuid.
        reader.ReadBytes(16);
        int num = reader.ReadInt32();
        if (num != 2)
        {
            return;
        }
        Attributes2 val = (Attributes2)reader.ReadInt32();
        // Bits are tested in the order their fields appear in the stream, and reading them in
        // another order would misalign every later field. The string under bit 16 is read only to
        // move past it.
        if ((val & (Attributes2)16) != 0)
        {
            StringCodec.uqt(reader);
        }
        if ((val & (Attributes2)128) != 0)
        {
            rdl = StringCodec.uqt(reader);
        }
        if ((val & (Attributes2)1) != 0)
        {
            if ((val & (Attributes2)256) != 0)
            {
                rdj = StringCodec.uqt(reader);
            }
            else
            {
                // Without bit 256, a 16-byte tag picks how the string is read, and an unknown tag
                // throws with the tag formatted as a GUID.
                byte[] array = reader.ReadBytes(16);
                if (ByteArrayUtil.BytesEqual(array, StringGuid))
                {
                    rdj = ReadAnsiString(reader);
                }
                else if (ByteArrayUtil.BytesEqual(array, ReferenceGuid))
                {
                    rdj = ReadMonikerString(reader);
                }
                else
                {
                    string format = WelriTec.BookmarkStart.b("", 1);
                    Guid guid = new Guid(array);
                    throw new InvalidOperationException(string.Format(format, guid.ToString()));
                }
            }
        }
        if ((val & (Attributes2)8) != 0)
        {
            rdk = StringCodec.uqt(reader);
        }
        // Bits 32 and 64 mark fixed fields of 16 and 8 bytes that are skipped.
        if ((val & (Attributes2)32) != 0)
        {
            reader.ReadBytes(16);
        }
        if ((val & (Attributes2)64) != 0)
        {
            reader.ReadBytes(8);
        }
    }
    private static string ReadAnsiString(BinaryReader reader)
    {
        string text = StringCodec.uqs(reader);
        // Cuts at the first NUL, so "abc\0\0" becomes "abc"; a string with no NUL is returned
        // whole.
        int num = text.IndexOf('\0');
        if (num >= 0)
        {
            return text.Substring(0, num);
        }
        return text;
    }
    private static string ReadMonikerString(BinaryReader reader)
    {
        reader.ReadUInt16();
        string text = StringCodec.uqp(reader);
        reader.ReadUInt16();
        reader.ReadUInt16();
        for (int num2 = 0; num2 < 5; num2++)
        {
            reader.ReadInt32();
        }
        // A positive value here means a length-prefixed UTF-16 string follows and replaces the
        // first one; a byte count of 10 yields 5 characters.
        int num = reader.ReadInt32();
        if (num <= 0)
        {
            return text;
        }
        int num3 = reader.ReadInt32();
        reader.ReadInt16();
        return System.Text.Encoding.Unicode.GetString(reader.ReadBytes(num3));
    }
    internal override void Serialize(BinaryWriter writer)
    {
        writer.Write(SignatureGuid);
        writer.Write(2);
        // Remembers where the flags go so they can be rewritten after the fields.
        int num = (int)writer.BaseStream.Position;
        int flags = 0;
        writer.Write(flags);
        if (SupportUtils.HasText(rdl))
        {
            StringCodec.uqt(rdl, writer);
            flags |= 128;
        }
        // Sets bits 1 and 2 but not 256, so reading picks this string by its StringGuid tag; with
        // all three strings present the flags come to 128|1|2|8 = 139.
        if (SupportUtils.HasText(rdj))
        {
            writer.Write(StringGuid);
            StringCodec.uqp(rdj, writer);
            flags |= 1;
            flags |= 2;
        }
        if (SupportUtils.HasText(rdk))
        {
            StringCodec.uqt(rdk, writer);
            flags |= 8;
        }
        int num2 = (int)writer.BaseStream.Position;
        writer.BaseStream.Position = num;
        writer.Write(flags);
        writer.BaseStream.Position = num2;
    }
    internal string Title
    {
        get
        {
            return rdj;
        }
    }
    internal string Subject
    {
        get
        {
            return rdk;
        }
    }
    internal string Keywords
    {
        get
        {
            return rdl;
        }
    }
    /// <summary>
    /// SignatureGuid leads every serialized record, and StringGuid and ReferenceGuid are the tags
    /// ReadCore compares against when bit 256 is clear.
    /// </summary>
    static StreamedObject()
    {
        SignatureGuid = new byte[16]
        {
            208,
            201,
            234,
            121,
            249,
            186,
            206,
            17,
            140,
            130,
            0,
            170,
            0,
            75,
            169,
            11
        };
        StringGuid = new byte[16]
        {
            224,
            201,
            234,
            121,
            249,
            186,
            206,
            17,
            140,
            130,
            0,
            170,
            0,
            75,
            169,
            11
        };
        ReferenceGuid = new byte[16]
        {
            3,
            3,
            0,
            0,
            0,
            0,
            0,
            0,
            192,
            0,
            0,
            0,
            0,
            0,
            0,
            70
        };
    }
}
#pragma warning restore CS0109
