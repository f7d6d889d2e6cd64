internal partial class RecordFile: RecordBase2
{
    [System.Runtime.CompilerServices.SpecialName]
    public FileHeader GetFileHeader()
    {
        return pwi;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFileHeader(FileHeader value)
    {
        pwi = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Collections.ArrayList GetRecords()
    {
        return pwj;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetRecords(System.Collections.ArrayList value)
    {
        pwj = value;
    }

    protected override void ReadRecords(System.IO.BinaryReader reader)
    {
        // The header must be read first, since the record count and the window flag both come from
        // it.
        GetFileHeader().__n5feceb66ffc86f38d952786c(reader);
        ushort recordCount = GetFileHeader().erg().eqh().dax();

        // Entries read through this StreamWindow over the same base stream, not through the
        // BinaryReader; the flag is whether daz() is positive.
        StreamWindow window = new StreamWindow(reader.BaseStream, pwi.erg().eqh().daz() > 0);
        for (int i = 0; i < recordCount; i++)
        {
            RecordEntry entry = new RecordEntry();
            entry.__n5feceb66ffc86f38d952786c(window);
            // Entries are appended, so reading into an instance that already holds records adds to
            // them; a count of zero reads none.
            pwj.Add(entry);
        }
    }

    protected override void WriteRecords(System.IO.BinaryWriter writer)
    {
        GetFileHeader().__n353767b239099863e13ca954(writer);
        // Entries go straight to the writer in list order, with no window.
        foreach (RecordEntry entry in pwj)
        {
            entry.__n353767b239099863e13ca954(writer);
        }
    }

    public RecordFile()
    {
        pwi = new FileHeader();
        pwj = new System.Collections.ArrayList();
    }
}
