/*
 * Holds a string in a BIFF-style layout: a length field one or two bytes wide, a flags byte,
 * optional rich-text run and far-east counts, the characters, then optional run and far-east data.
 * The constructor's isLong choice sets both the length width and the wide flag. A long string
 * therefore keeps its text as a .NET string for UTF-16 output, while a short one keeps bytes from
 * CellBinaryUtils.StringToBytes. WriteTo emits the fields in that order and GetByteSize computes
 * the matching length. CompareTo orders strings by length width, then flags, then text.
 */
using Spire.DataExport.Common;
using Spire.DataExport.ResourceMgr;
using System;
using System.Runtime.CompilerServices;
using System.Text;

internal class UnicodeString
{
    /// <summary>
    /// Selects a 2-byte length field over a 1-byte one; the constructor also uses it to set the
    /// wide flag.
    /// </summary>
    private bool longLength;
    private ushort length;
    private byte flags;
    private byte[] charBytes;
    private ushort richTextRunCount;
    /// <summary>
    /// Each rich-text run takes 4 bytes, as WriteTo and GetByteSize both count.
    /// </summary>
    private byte[] richTextRuns;
    private ushort farEastSize;
    private byte[] farEastData;
    private string text = string.Empty;

    public UnicodeString(bool isLong, string value)
    {
        this.longLength = isLong;
        if (!this.longLength)
        {
            // Short strings must fit the 1-byte length field, so 256 characters or more throws.
            if (value.Length > 0xff)
            {
                throw new Exception(ResManager.GetResourceManager().GetString("cfmt0154.Missing"));
            }
            this.length = (ushort) value.Length;
        }
        else
        {
            this.length = (ushort) value.Length;
        }
        if (!isLong)
        {
            this.flags = 0;
        }
        else
        {
            this.flags = 1;
        }
        this.richTextRunCount = 0;
        this.farEastSize = 0;
        // Only one of charBytes and text is filled: wide strings keep text, and narrow strings
        // keep bytes while text stays empty.
        if (!this.IsWide())
        {
            this.charBytes = CellBinaryUtils.StringToBytes(value);
        }
        else
        {
            this.text = value;
        }
    }

    public int CompareTo(UnicodeString other)
    {
        if (this.GetCharWidth() < other.GetCharWidth())
        {
            return -1;
        }
        // Equal widths fall through to the flag and text comparisons, and a wider this returns 1.
        if (this.GetCharWidth() <= other.GetCharWidth())
        {
            if (this.flags < other.GetFlags())
            {
                return -1;
            }
            if (this.flags > other.GetFlags())
            {
                return 1;
            }
            if (this.IsWide())
            {
                return string.Compare(this.text, other.GetText());
            }
            return string.Compare(Encoding.ASCII.GetString(this.charBytes), Encoding.ASCII.GetString(other.GetCharBytes()));
        }
        return 1;
    }

    public void WriteTo(TransferStream stream)
    {
        byte[] bytes = null;
        byte num = this.GetCharWidth();
        switch (num)
        {
            case 1:
                bytes = BitConverter.GetBytes(this.length);
                // Writes only the first byte of the length for narrow strings and two bytes for
                // long ones.
                stream.WriteChunk(bytes, 1);
                break;

            case 2:
                bytes = BitConverter.GetBytes(this.length);
                stream.WriteChunk(bytes, 2);
                break;

            default:
                throw new Exception(ResManager.GetResourceManager().GetString("cfmt0156.Missing"));
        }
        bytes = BitConverter.GetBytes((short) this.flags);
        stream.Write(bytes, 0, 1);
        if (this.HasRichText())
        {
            bytes = BitConverter.GetBytes(this.richTextRunCount);
            stream.WriteChunk(bytes, 2);
        }
        if (this.HasFarEast())
        {
            bytes = BitConverter.GetBytes(this.farEastSize);
            stream.WriteChunk(bytes, 2);
        }
        if (this.length > 0)
        {
            // Wide strings encode text as UTF-16, two bytes per character, matching the multiplier
            // in GetByteSize.
            if (this.GetSizeMultiplier() != 1)
            {
                bytes = Encoding.Unicode.GetBytes(this.text);
                stream.WriteChunk(bytes, bytes.Length);
            }
            else
            {
                stream.WriteChunk(this.charBytes, this.charBytes.Length);
            }
        }
        if (this.richTextRunCount > 0)
        {
            stream.WriteChunk(this.richTextRuns, 4 * this.richTextRunCount);
        }
        if (this.farEastSize > 0)
        {
            stream.WriteChunk(this.farEastData, (int) this.farEastSize);
        }
    }

    [SpecialName]
    public byte GetFlags()
    {
        return this.flags;
    }

    [SpecialName]
    public byte[] GetCharBytes()
    {
        return this.charBytes;
    }

    [SpecialName]
    public string GetText()
    {
        return this.text;
    }

    [SpecialName]
    public byte GetCharWidth()
    {
        byte num;
        if (this.longLength)
        {
            num = 2;
        }
        else
        {
            num = 1;
        }
        return num;
    }

    [SpecialName]
    public bool IsWide()
    {
        return ((this.flags & 1) != 0);
    }

    [SpecialName]
    public byte GetSizeMultiplier()
    {
        byte num;
        if (this.IsWide())
        {
            num = (byte) 2;
        }
        else
        {
            num = (byte) 1;
        }
        return num;
    }

    [SpecialName]
    public bool HasRichText()
    {
        // Bit 8 marks rich-text runs and bit 4 far-east data; the constructor, the only place
        // flags is assigned, sets just bit 1.
        return ((this.flags & 8) == 8);
    }

    [SpecialName]
    public bool HasFarEast()
    {
        return ((this.flags & 4) == 4);
    }

    [SpecialName]
    public string GetStringValue()
    {
        if (!this.IsWide())
        {
            return CellBinaryUtils.BytesToString(this.charBytes);
        }
        return this.GetText();
    }

    [SpecialName]
    public int GetByteSize()
    {
        // Length width plus one flags byte plus characters times bytes per character: a short
        // narrow 5-character string gives 1 + 1 + 5 = 7, and a long wide one gives 2 + 1 + 10 =
        // 13.
        int num = (this.GetCharWidth() + 1) + (this.length * this.GetSizeMultiplier());
        if (this.HasRichText())
        {
            num += 2 + (4 * this.richTextRunCount);
        }
        if (this.HasFarEast())
        {
            num += 2 + this.farEastSize;
        }
        return num;
    }
}
