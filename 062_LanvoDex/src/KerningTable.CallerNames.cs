// The 'kern' table as the TrueType parser reads it (024 TrueTypeFontParser.ReadExtrasTable: FontExtrasTable.ajit(reader)
// at the table's start, new FontExtrasTable() when the font has none, extrasTable.ajit() = the pairs for FontInfo.GlyphCache;
// 062 KerningTable.2.cs, the same class over BigEndianReader2: Read(reader), Pairs()). Load(BigEndianReader2, TableCursor)
// reads the same table after seeking to it; this reads from where the reader stands (pairs through its ReadPairs).
using System.Collections;

internal partial class KerningTable
{
    internal static KerningTable Read(BigEndianReader2 reader)
    {
        reader.ReadUInt16();
        int tableCount = reader.ReadUInt16();
        Hashtable hashtable = new Hashtable();
        for (int i = 0; i < tableCount; i++)
        {
            long start = reader.BaseStream.Position;
            reader.ReadUInt16();
            int length = reader.ReadUInt16();
            int coverage = reader.ReadUInt16();
            int format = (coverage & 0xFF00) >> 8;
            if (format == 0 && HasFlag(coverage, Horizontal) && !HasFlag(coverage, Minimum) && !HasFlag(coverage, CrossStream))
            {
                ReadPairs(reader, hashtable);
            }
            reader.BaseStream.Position = start + length;
        }
        return new KerningTable(hashtable);
    }

    // 024's names.
    internal static KerningTable ajit(BigEndianReader2 reader)
    {
        return Read(reader);
    }

    internal Hashtable ajit()
    {
        return Pairs();
    }
}
