/// <summary>
/// Load passes A_0.afth to hnj, then takes a start offset, a name-index offset and a reserved value
/// from the reader, in that order. Only a nonzero name-index offset leads to a NameIndex being
/// read, with afth as its base. Otherwise the NameIndex property stays null.
/// </summary>
internal class TableEntry2
{
    private int startOffset;

    private ushort nameIndexOffset;

    private ushort reserved;

    private NameIndex names;

    private NameIndex extraNames;

    public int StartOffset
    {
        get
        {
            return startOffset;
        }
    }

    public void Load(TableDirectory3 A_0, BigEndianReader2 A_1)
    {
        A_1.hnj(A_0.afth);
        startOffset = A_1.hno();
        nameIndexOffset = A_1.hnr();
        reserved = A_1.hnr();
        if (nameIndexOffset > 0)
        {
            names = new NameIndex();
            names.Read(A_0.afth, nameIndexOffset, A_1);
        }
    }

    public NameIndex NameIndex
    {
        get
        {
            return names;
        }
    }
}
