/*
 * Reads one chunk from a RecordStream: a UInt16 count, an Int16 kind, count+1 offsets read with
 * that kind, then a payload. Each size is checked against the bytes left, and InvalidDataException
 * is thrown when one is out of range.
 */
using System.IO;

internal class RecordChunk
{
    private readonly int[] offsets;

    private readonly byte[] payload;

    private readonly int count;

    private readonly RecordStream stream;

    private readonly short kind;

    internal byte[] Payload()
    {
        return payload;
    }

    internal RecordChunk(RecordStream source)
    {
        stream = source;
        count = stream.ReadUInt16();
        if (count < 0 || count >= RemainingBytes())
        {
            throw new InvalidDataException();
        }
        kind = stream.ReadInt16Copy();
        offsets = stream.ReadBitRows(kind, count + 1);
        if (offsets == null || offsets.Length <= count)
        {
            throw new InvalidDataException();
        }
        // The payload length is the last offset minus one: count 3 gives four offsets, and
        // offsets[3] = 21 means 20 payload bytes.
        int length = offsets[count] - 1;
        if (length < 0 || length > RemainingBytes())
        {
            throw new InvalidDataException();
        }
        payload = stream.Reader.ReadBytes(length);
    }

    /// <summary>
    /// Non-seekable streams report long.MaxValue, so the size checks pass and only the reads
    /// themselves can fail.
    /// </summary>
    private long RemainingBytes()
    {
        var reader = stream.Reader;
        if (reader.BaseStream().CanSeek)
        {
            return reader.BaseStream().Length - reader.BaseStream().Position;
        }
        return long.MaxValue;
    }
}
