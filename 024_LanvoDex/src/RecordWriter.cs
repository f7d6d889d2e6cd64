/// <summary>
/// Writes a TableRecord to a ByteWriter2. It first writes the long passed in, then the record's
/// count as a ushort, and writes the remaining fields only when that count is positive.
/// </summary>
internal class RecordWriter
{
    private ByteWriter2 writer;

    public RecordWriter(ByteWriter2 A_0)
    {
        this.writer = A_0;
    }

    internal void WriteRecord(TableRecord A_0, long A_1)
    {
        this.writer.aapj(A_1);
        this.writer.aapj((ushort) A_0.aqdv());
        if (A_0.aqdv() <= 0)
        {
            return;
        }
        this.writer.aapl(A_0.aqdu());
        // This loop runs count + 1 times, so aqds must hold at least count + 1 elements.
        for (int i = 0; i <= A_0.aqdv(); i++)
        {
            this.writer.aapj((int) A_0.aqdu(), A_0.aqds()[i]);
        }
        for (int j = 0; j < A_0.aqdw().Length; j++)
        {
            this.writer.aapj(A_0.aqdw()[j]);
        }
    }
}
