/// <summary>
/// Fills a ByteTableReader from a SubStreamReader. It seeks to an offset supplied by the
/// DataSource, reads a kind byte and stores it as the table's default value. The kind then decides
/// how many further bytes are read into the table.
/// </summary>
internal class DataBlockWriter
{
    private SubStreamReader reader;
    private DataSource source;

    public DataBlockWriter(DataSource source, SubStreamReader reader)
    {
        this.reader = reader;
        this.source = source;
    }

    public void Process(ByteTableReader table)
    {
        reader.Seek(source.aill().aiko().xlm);
        table.SetDefaultValue(reader.ReadByte());
        int count = 0;
        byte kind = table.DefaultValue();
        // Kind 0 takes its count from the source. Kind 3 reads a 16-bit entry count, so 4 entries
        // give 4 × 3 + 2 = 14 bytes. Any other kind leaves an empty table, and the loop reads
        // nothing.
        if (kind == 0)
        {
            count = (int)source.__n9400f1b21cb527d7fa3d3eab().__nd4735e3a265e16eee03f5971();
        }
        else if (kind == 3)
        {
            int entries = reader.ReadUInt16Safe();
            count = entries * 3 + 2;
        }

        table.SetTable(new byte[count]);
        for (int i = 0; i < table.Table().Length; i++)
        {
            table.Table()[i] = reader.ReadByte();
        }
    }
}
