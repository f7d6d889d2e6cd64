/// <summary>
/// Holds a record type, a data size and a text value with plain getters and setters. The text
/// constructor derives the size as two bytes per character plus two, so "abc" gives 8. The other
/// constructor leaves the text empty and takes the size as given, and no setter recomputes the
/// size.
/// </summary>
internal class LabelRecord2
{
    private ushort recordType;
    private uint dataSize;
    private string text = string.Empty;

    public LabelRecord2(ushort recordType, uint dataSize)
    {
        this.recordType = recordType;
        this.dataSize = dataSize;
    }

    public LabelRecord2(ushort recordType, string text)
    {
        this.recordType = recordType;
        this.text = text;
        dataSize = (uint) (this.text.Length*2 + 2);
    }

    public ushort GetRecordType() => recordType;

    public void SetRecordType(ushort value)
    {
        recordType = value;
    }

    public uint GetDataSize() => dataSize;

    public void SetDataSize(uint value)
    {
        dataSize = value;
    }

    public string GetText() => text;

    public void SetText(string value)
    {
        text = value;
    }
}
