/*
 * Reads and writes a table holding a header word, a list of 16-bit values and a list of records.
 * Read clears both lists, then fills them from a length-prefixed block. Write emits a length taken
 * from Size, then the header word, the values and each record in that order.
 */
using System.Collections;
using System.IO;

internal partial class RecordTable : RecordBase
{
    internal short HeaderWord
    {
        get => lql;
        set => lql = value;
    }

    internal ArrayList ShortValues
    {
        get => lqm;
        set => lqm = value;
    }

    internal ArrayList Records
    {
        get => lqn;
        set => lqn = value;
    }

    /// <summary>
    /// Byte count that assumes 20 bytes per record and 2 per value; e.g. 2 values and 1 record give
    /// 3 + 4 + 20 = 27.
    /// </summary>
    private int Size => 3 + ShortValues.Count * 2 + Records.Count * 20;

    protected override void Read(BinaryReader reader)
    {
        ShortValues.Clear();
        Records.Clear();
        int length = StreamIO.fis(reader);
        // The block ends length minus one bytes past the position after the length field; records
        // are read until the stream reaches that point.
        long end = reader.BaseStream.Position + length - 1L;
        HeaderWord = StreamIO.fiq(reader);
        // The bound is inclusive, so HeaderWord + 1 values are read; a header word of 0 still
        // reads one value.
        for (int index = 0; index <= HeaderWord; index++)
        {
            ShortValues.Add(reader.ReadInt16());
        }

        while (end > reader.BaseStream.Position)
        {
            Record record = new Record();
            record.__n19581e27de7ced00ff1ce50b(reader);
            Records.Add(record);
        }
    }

    protected override void Write(BinaryWriter writer)
    {
        StreamIO.fiq(writer, Size - 1);
        StreamIO.fiq(writer, HeaderWord);
        foreach (short value in ShortValues)
        {
            writer.Write(value);
        }

        foreach (Record record in Records)
        {
            record.__n19581e27de7ced00ff1ce50b(writer);
        }
    }

    public RecordTable()
    {
        lqm = new ArrayList();
        lqn = new ArrayList();
    }
}
