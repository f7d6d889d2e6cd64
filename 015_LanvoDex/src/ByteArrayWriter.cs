/*
 * Hands a SymbolRecord to a ChunkBuffer. It passes the offset, then the count cast to ushort, and
 * only when the count is positive the flags, each value paired with the flags as an int, and each
 * byte of the record's Buffer.
 */
using System;

internal class ByteArrayWriter
{
    private ChunkBuffer buffer;

    public ByteArrayWriter(ChunkBuffer buffer)
    {
        this.buffer = buffer;
    }

    internal void WriteStream(SymbolRecord record, long offset)
    {
        buffer.xjg(offset);
        buffer.xje((ushort)record.Count);
        if (record.Count > 0)
        {
            buffer.xjg(record.Flags);
            for (int i = 0; i <= record.Count; i++)
            {
                buffer.xjg((int)record.Flags, record.Values[i]);
            }
            for (int j = 0; j < record.Buffer.Length; j++)
            {
                buffer.xje(record.Buffer[j]);
            }
        }
    }
}
