/*
 * Splits a byte range into chunks of at most iContinueSize bytes, 8224 by default. Each chunk is
 * written as a record with id 0x3C, a 16-bit length and the payload, either to a BinaryWriter or
 * into a BiffRecordBase3 at a given position. The shorter overloads fill in the rest of the array
 * or the default chunk size and then forward to the full versions. Each overload returns the total
 * bytes produced: four header bytes per chunk plus the payload.
 */
using System;
using System.IO;

internal class RecordWriter8
{
    private const ushort ContinueRecordId = 0x3C;
    /// <summary>
    /// This is the upper bound on a chunk's payload. A larger iContinueSize is rejected by the
    /// argument checks.
    /// </summary>
    private const int MaxContinueSize = 8224;

    private BinaryWriter m_stream;

    public RecordWriter8(BinaryWriter stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");

        m_stream = stream;
    }

    public int WriteRecord(byte[] data, int offset)
    {
        if (data == null)
            throw new ArgumentNullException("data");

        return WriteRecord(data, offset, data.Length - offset);
    }

    public int WriteRecord(byte[] data, int offset, int iRecordLength)
    {
        return WriteRecord(data, offset, iRecordLength, MaxContinueSize);
    }
    public int WriteRecord(byte[] data, int offset, int iRecordLength, int iContinueSize)
    {
        if (data == null)
            throw new ArgumentNullException("data");
        if (data.Length < offset)
            throw new ArgumentOutOfRangeException("data");
        if (offset < 0)
            throw new ArgumentOutOfRangeException("offset");
        if (iRecordLength < 0)
            throw new ArgumentOutOfRangeException("iRecordLength");
        if (data.Length < offset + iRecordLength)
            throw new ArgumentOutOfRangeException("iRecordLength");
        if (iContinueSize < 0)
            throw new ArgumentOutOfRangeException("iContinueSize");
        if (iContinueSize > MaxContinueSize)
            throw new ArgumentOutOfRangeException("iContinueSize");

        int iTotalLength = 0;
        int iCurrentRecordSize;
        // iRecordLeft is the absolute end index in data, not a remaining count.
        int iRecordLeft = offset + iRecordLength;
        while (offset < iRecordLeft)
        {
            // Every chunk is full size except possibly the last. For example, 20000 bytes with
            // 8224 per chunk gives chunks of 8224, 8224 and 3552 bytes, and the method returns
            // 20012.
            if (iRecordLeft - offset < iContinueSize)
                iCurrentRecordSize = iRecordLeft - offset;
            else
                iCurrentRecordSize = iContinueSize;

            // BinaryWriter writes each ushort as two little-endian bytes. The cast to ushort
            // cannot truncate because a chunk never exceeds 8224 bytes.
            m_stream.Write(ContinueRecordId);
            m_stream.Write((ushort)iCurrentRecordSize);
            m_stream.Write(data, offset, iCurrentRecordSize);

            iTotalLength += iCurrentRecordSize + 4;
            // Advancing by the full chunk size is enough because only the final chunk can be
            // shorter, and after it offset passes iRecordLeft and the loop ends.
            offset += iContinueSize;
        }
        return iTotalLength;
    } 

    public int WriteRecord(byte[] data, int offset, BiffRecordBase3 record, int position)
    {
        if (data == null)
            throw new ArgumentNullException("data");

        return WriteRecord(data, offset, data.Length - offset, MaxContinueSize, record, position);
    }

    public int WriteRecord(byte[] data, int offset, int iRecordLength, BiffRecordBase3 record, int position)
    {
        return WriteRecord(data, offset, iRecordLength, MaxContinueSize, record, position);
    }

    public int WriteRecord(byte[] data, int offset, int iRecordLength, int iContinueSize, BiffRecordBase3 record, int position)
    {
        if (data == null)
            throw new ArgumentNullException("data");
        if (data.Length < offset)
            throw new ArgumentOutOfRangeException("data");
        if (offset < 0)
            throw new ArgumentOutOfRangeException("offset");
        if (iRecordLength < 0)
            throw new ArgumentOutOfRangeException("iRecordLength");
        if (data.Length < offset + iRecordLength)
            throw new ArgumentOutOfRangeException("iRecordLength");
        if (iContinueSize < 0)
            throw new ArgumentOutOfRangeException("iContinueSize");
        if (iContinueSize > MaxContinueSize)
            throw new ArgumentOutOfRangeException("iContinueSize");
        if (record == null)
            throw new ArgumentNullException("record");
        if (position < 0)
            throw new ArgumentOutOfRangeException("position");

        int iTotalLength = 0;
        int iCurrentRecordSize;
        int iRecordLeft = offset + iRecordLength;
        bool bOldAutoGrowData = record.AutoGrowData;
        // AutoGrowData is switched on only for these writes and is restored afterwards. If a write
        // throws, the old value stays replaced.
        record.AutoGrowData = true;

        while (offset < iRecordLeft)
        {
            if (iRecordLeft - offset < iContinueSize)
                iCurrentRecordSize = iRecordLeft - offset;
            else
                iCurrentRecordSize = iContinueSize;

            record.WriteUInt16(position, ContinueRecordId);
            record.WriteUInt16(position + 2, (ushort)iCurrentRecordSize);
            record.WriteBytes(position + 4, data, offset, iCurrentRecordSize);

            iTotalLength += iCurrentRecordSize + 4;
            // The target position moves past both the header and the payload, so consecutive
            // chunks are packed back to back.
            position += iCurrentRecordSize + 4;
            offset += iContinueSize;
        }
        record.AutoGrowData = bOldAutoGrowData;
        return iTotalLength;
    }
}
