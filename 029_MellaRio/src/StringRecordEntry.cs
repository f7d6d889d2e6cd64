/*
 * Stores one entry of three 16-bit indexes and an optional text, serialised through a
 * DataProvider. Write and Read use the same order, indexes first and text last. Both pad the entry
 * to an even byte count. GetByteCount predicts that padded size so space can be reserved before
 * writing.
 */
using MellaRio.Core.Parser.Biff_Records;

internal class StringRecordEntry
{
    private short firstIndex;
    private short secondIndex;
    private short thirdIndex;
    private string text;

    public short FirstIndex
    {
        get { return firstIndex; }
        set { firstIndex = value; }
    }

    public short SecondIndex
    {
        get { return secondIndex; }
        set { secondIndex = value; }
    }

    public short ThirdIndex
    {
        get { return thirdIndex; }
        set { thirdIndex = value; }
    }

    public string Text
    {
        get { return text; }
        set { text = value; }
    }

    public void Write(DataProvider provider, int offset)
    {
        int start = offset;
        provider.WriteInt16(offset, firstIndex);
        offset += 2;
        provider.WriteInt16(offset, secondIndex);
        offset += 2;
        provider.WriteInt16(offset, thirdIndex);
        offset += 2;
        provider.WriteString16BitUpdateOffset(ref offset, text);
        int written = offset - start;
        // An odd total gets one pad byte of value 10, keeping the entry length even.
        if (written % 2 != 0)
            provider.WriteByte(offset, 10);
    }

    public int Read(DataProvider provider, int offset)
    {
        int start = offset;
        firstIndex = provider.ReadInt16(offset);
        offset += 2;
        secondIndex = provider.ReadInt16(offset);
        offset += 2;
        // The third index and the text are read only while capacity exceeds the next two bytes.
        // Otherwise they keep their previous values, 0 and null on a new instance.
        if (provider.Capacity > offset + 2)
        {
            thirdIndex = provider.ReadInt16(offset);
            offset += 2;
            if (provider.Capacity > offset + 2)
                text = provider.ReadString16BitUpdateOffset(ref offset);
        }
        int read = offset - start;
        if (read % 2 != 0)
            offset++;
        return offset;
    }

    public int GetByteCount()
    {
        int count = 0;
        if (text != null)
        {
            count += text.Length * 2;
            count += 3;
        }
        count += 6;
        // For the text "abc" the count is 6 + 3 + 6 = 15, rounded up to 16.
        if (count % 2 != 0)
            count++;
        return count;
    }

    public StringRecordEntry Clone()
    {
        return (StringRecordEntry)MemberwiseClone();
    }

    public StringRecordEntry()
    {
    }
}
