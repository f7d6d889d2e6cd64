/*
 * Reads and writes a small header made of a size value, one byte packing a four-bit kind with two
 * flags, and three single-byte parameters. A nested CodeEntry follows only when its flag is set.
 * Save writes the fields in the same order the stream constructor reads them.
 */
using System.IO;

internal class StreamHeader : BinaryHelper
{
    internal int size;

    internal int kind;

    internal bool hasPrefix;

    internal bool hasNested;

    internal int param1;

    internal int param2;

    internal int param3;

    internal CodeEntry nested;

    internal StreamHeader( bool creatingNew )
    {
        // Only a new header gets a nested entry up front. With false, nested stays null and Save
        // throws if hasNested is later set.
        if (creatingNew)
        {
            nested = new CodeEntry();
        }
    }

    internal StreamHeader( Stream wordDocument )
    {
        size = (int)BinaryHelper.dvz(wordDocument);
        int tempWord = wordDocument.ReadByte();
        // The low nibble is kind and 0x10 and 0x20 are the flags; the top two bits are dropped. At
        // end of stream ReadByte returns -1, which sets every bit here.
        kind = tempWord & 0x0F;
        hasPrefix = (tempWord & 0x10) != 0;
        hasNested = (tempWord & 0x20) != 0;
        param1 = wordDocument.ReadByte();
        param2 = wordDocument.ReadByte();
        param3 = wordDocument.ReadByte();
        if (hasNested)
        {
            nested = new CodeEntry(wordDocument);
        }
    }

    internal void Save( Stream dataStream )
    {
        BinaryHelper.dvw(dataStream, (uint)this.size);
        int tempWord;
        tempWord = this.kind;
        if (this.hasPrefix)
            tempWord |= 0x10;
        if (this.hasNested)
            tempWord |= 0x20;
        dataStream.WriteByte((byte)tempWord);
        dataStream.WriteByte((byte)param1);
        dataStream.WriteByte((byte)param2);
        dataStream.WriteByte((byte)param3);
        if (this.hasNested)
        {
            this.nested.mlh(dataStream);
        }
    }
}
