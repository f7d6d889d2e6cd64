/*
 * Reads and writes a fixed 28-byte record made of a 32-bit identifier, a kind byte, a packed flags
 * byte, nine opaque bytes, a category byte, a 32-bit value, an ignored 32-bit field and four
 * single bytes. Read must run before Write, because Write loops over the reserved array, and only
 * Read allocates it.
 */
using System.IO;

internal class FormattingRecord : RecordBase
{
    private int m_Identifier;
    private byte m_Kind;
    private byte m_Tier;
    private bool m_Flag4;
    private bool m_Flag8;
    private bool m_Flag16;
    private bool m_Flag32;
    private bool m_Flag64;
    private byte[] m_Reserved;
    private byte m_Category;
    private int m_Extra;
    private byte m_Rank;
    private byte m_Code;
    private byte m_Trailer1;
    private byte m_Trailer2;

    public int Identifier
    {
        get
        {
            return m_Identifier;
        }
        set
        {
            m_Identifier = value;
        }
    }

    public byte Kind
    {
        get
        {
            return m_Kind;
        }
        set
        {
            m_Kind = value;
        }
    }

    public byte Tier
    {
        get
        {
            return m_Tier;
        }
        set
        {
            m_Tier = value;
        }
    }

    public byte Category
    {
        get
        {
            return m_Category;
        }
        set
        {
            m_Category = value;
        }
    }

    public byte Rank
    {
        get
        {
            return m_Rank;
        }
        set
        {
            m_Rank = value;
        }
    }

    public byte Code
    {
        get
        {
            return m_Code;
        }
        set
        {
            m_Code = value;
        }
    }

    protected override void Read(BinaryReader reader)
    {
        m_Identifier = reader.ReadInt32();
        m_Kind = reader.ReadByte();
        // The low two bits give the tier, bits 2–6 give five flags, and bit 7 is dropped. For
        // example, 0xAD (173) yields tier 1 with the 4, 8 and 32 flags set, and Write emits it
        // back as 0x2D (45).
        int flags = reader.ReadByte();
        m_Tier = (byte)(flags & 3);
        m_Flag4 = (flags & 4) == 4;
        m_Flag8 = (flags & 8) == 8;
        m_Flag16 = (flags & 16) == 16;
        m_Flag32 = (flags & 32) == 32;
        m_Flag64 = (flags & 64) == 64;
        m_Reserved = new byte[9];
        for (int i = 0; i < m_Reserved.Length; i++)
        {
            m_Reserved[i] = reader.ReadByte();
        }

        m_Category = reader.ReadByte();
        m_Extra = reader.ReadInt32();
        // This field is read and thrown away so the bytes after it stay aligned. Write puts zero
        // in its place.
        reader.ReadInt32();
        m_Rank = reader.ReadByte();
        m_Code = reader.ReadByte();
        m_Trailer1 = reader.ReadByte();
        m_Trailer2 = reader.ReadByte();
    }

    protected override void Write(BinaryWriter writer)
    {
        writer.Write(m_Identifier);
        writer.Write(m_Kind);
        // Tier is OR'd in without shifting, so it has to stay within 0–3 or it lands on the flag
        // bits and does not round-trip.
        writer.Write((byte)(m_Tier | (m_Flag4 ? 4 : 0) | (m_Flag8 ? 8 : 0) | (m_Flag16 ? 16 : 0) | (m_Flag32 ? 32 : 0) | (m_Flag64 ? 64 : 0)));
        foreach (byte value in m_Reserved)
        {
            writer.Write(value);
        }

        writer.Write(m_Category);
        writer.Write(m_Extra);
        writer.Write(0);
        writer.Write(m_Rank);
        writer.Write(m_Code);
        writer.Write(m_Trailer1);
        writer.Write(m_Trailer2);
    }
}
