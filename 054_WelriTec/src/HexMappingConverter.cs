/*
 * Keeps an ordered list of raw byte entries, each either given directly or made from a string as
 * UTF-16 little-endian bytes, and moves that list to and from a binary stream. ReadBlips appends
 * entries parsed from a count-prefixed table at a given offset, and WriteBlips writes the whole
 * list back in the same layout. Index positions are shared by GetBlip and GetText, so an entry
 * keeps its index for the life of the object.
 */
using System.Collections;
using System.IO;
using System.Text;

internal class HexMappingConverter
{
    /// <summary>
    /// Written into the header by WriteBlips, and matches the 2-byte trailing value that follows
    /// each entry.
    /// </summary>
    private const int ExtraDataSize = 2;

    private readonly ArrayList Strings = new ArrayList();

    internal int Count
    {
        get
        {
            return Strings.Count;
        }
    }

    internal byte[] GetBlip(int index)
    {
        return (byte[])Strings[index];
    }

    internal string GetText(int index)
    {
        return Encoding.Unicode.GetString(GetBlip(index));
    }

    internal void AddText(string s)
    {
        AddBlip(Encoding.Unicode.GetBytes(s));
    }

    internal void AddBlip(byte[] str)
    {
        Strings.Add(str);
    }

    internal void ReadBlips(BinaryReader rdr, int offset, int cb)
    {
        // A zero cb means there is no table, so the stream position is left untouched and the list
        // is unchanged.
        if (cb == 0)
        {
            return;
        }

        rdr.BaseStream.Position = offset;

        // The header is three 16-bit values and only the middle one, the entry count, is kept.
        rdr.ReadUInt16();
        int count = rdr.ReadInt16();
        rdr.ReadUInt16();

        for (int x = 0; x < count; x++)
        {
            int length = rdr.ReadInt16();

            // The length is in UTF-16 characters, so a length of 3 reads 6 bytes.
            byte[] b = rdr.ReadBytes(length * 2);

            rdr.ReadUInt16();//junk

            Strings.Add(b);
        }
    }

    internal int WriteBlips(BinaryWriter stream)
    {
        long start;

        if (Strings.Count == 0)
        {
            return 0;
        }

        start = stream.BaseStream.Position;
        // Layout: 6-byte header, then per entry a char count, the bytes and a 2-byte trailer; "ab"
        // and "c" give 6 + 8 + 6 = 20, the value returned.
        stream.Write((ushort)0xFFFF);
        stream.Write((short)Strings.Count);
        stream.Write((short)ExtraDataSize);
        int ichar = 0;

        while (ichar < Strings.Count)
        {
            byte[] b = (byte[])Strings[ichar];
            int length = b.Length / 2;
            stream.Write((short)length);

            stream.Write(b);

            stream.Write((short)1);
            ichar++;
        }

        return (int)(stream.BaseStream.Position - start);
    }
}
