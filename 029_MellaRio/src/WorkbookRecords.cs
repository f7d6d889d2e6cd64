/*
 * FixedRecord reads a fixed-layout record: a uint version that must equal 65536, then sixteen
 * 16-bit fields. It writes them back in the same order and widths, so a read followed by a write
 * reproduces the layout. PngChunkReader checks the eight-byte PNG signature, then reads each
 * eight-byte chunk header and calls the subclass hook. Meanwhile it keeps a running byte total.
 * The loop reads only headers, so the hook must consume or skip each chunk's data and CRC before
 * returning true.
 */
using System;
using System.IO;
using System.Text;

using MellaRio.Core.Spreadsheet.Collections;

internal class FixedRecord
{
    internal uint Version;

    internal short Value1;

    internal short Value2;

    internal short Value3;

    internal ushort Value4;

    internal short Value5;

    internal short Value6;

    internal short Value7;

    internal short Value8;

    internal short Value9;

    internal short Value10;

    internal short Value11;

    internal short Value12;

    internal short Value13;

    internal short Value14;

    internal short Value15;

    internal ushort Value16;

    internal FixedRecord(EndianReader fIn)
    {
        int num = 13;
        Version = fIn.ReadUInt();
        // Any other version throws NotSupportedException before any further field is read.
        bool flag = Version != 65536u;
        if (flag)
        {
            throw new NotSupportedException(RecordTableEnumerator.b("", num));
        }
        // Fields are two bytes each, with Value4 and Value16 unsigned: the record is 4 + 16 × 2 =
        // 36 bytes.
        Value1 = fIn.ReadShort();
        Value2 = fIn.ReadShort();
        Value3 = fIn.ReadShort();
        Value4 = fIn.ReadUShort();
        Value5 = fIn.ReadShort();
        Value6 = fIn.ReadShort();
        Value7 = fIn.ReadShort();
        Value8 = fIn.ReadShort();
        Value9 = fIn.ReadShort();
        Value10 = fIn.ReadShort();
        Value11 = fIn.ReadShort();
        Value12 = fIn.ReadShort();
        Value13 = fIn.ReadShort();
        Value14 = fIn.ReadShort();
        Value15 = fIn.ReadShort();
        Value16 = fIn.ReadUShort();
    }

    internal void WriteTo(EndianWriter dump)
    {
        dump.WriteUInt(Version);
        dump.WriteShort(Value1);
        dump.WriteShort(Value2);
        dump.WriteShort(Value3);
        dump.WriteUShort(Value4);
        dump.WriteShort(Value5);
        dump.WriteShort(Value6);
        dump.WriteShort(Value7);
        dump.WriteShort(Value8);
        dump.WriteShort(Value9);
        dump.WriteShort(Value10);
        dump.WriteShort(Value11);
        dump.WriteShort(Value12);
        dump.WriteShort(Value13);
        dump.WriteShort(Value14);
        dump.WriteShort(Value15);
        dump.WriteUShort(Value16);
    }

    internal MemoryStream ToMemoryStream()
    {
        MemoryStream ret = new MemoryStream();
        EndianWriter dump = new EndianWriter(ret);
        WriteTo(dump);
        // Flushing ensures any bytes the writer holds reach the MemoryStream before it is
        // returned.
        dump.Flush();
        return ret;
    }
}

internal abstract class PngChunkReader
{
    internal Stream Source;
    /// <summary>
    /// Holds the signature first, then each chunk header: bytes 0–3 give the data length, bytes 4–7
    /// the type.
    /// </summary>
    internal byte[] HeaderBuffer = new byte[8];
    private int iAllLenPosition;
    protected abstract bool chunk_handle_OnChunk();

    public virtual void chunk_handle_OnChunk(Stream aStream)
    {
        Source = aStream;
        int read = Source.Read(HeaderBuffer, 0, HeaderBuffer.Length);
        if (read < 8)
            return;
        // A short read or a signature mismatch ends the walk silently without calling the hook.
        if (HeaderBuffer[0] != 137
            || HeaderBuffer[1] != 80 || HeaderBuffer[2] != 78 || HeaderBuffer[3] != 71 || HeaderBuffer[4] != 13
            || HeaderBuffer[5] != 10 || HeaderBuffer[6] != 26 || HeaderBuffer[7] != 10)
            return;
        iAllLenPosition += 8;
        while (true)
        {
            read = Source.Read(HeaderBuffer, 0, HeaderBuffer.Length);
            if (read <= 0 || read < 8)
                return;
            // Full chunk size is 8 header bytes plus the data length plus 4 CRC bytes; a data
            // length of 13 gives 25.
            int iLen = 8 + ReadInt32 + 4;
            // The hook sees Position at the start of the current chunk, because the total advances
            // only after it returns; returning false stops the loop.
            bool Enumerator = chunk_handle_OnChunk();
            iAllLenPosition += iLen;
            if (!Enumerator)
                break;
        }
    }

    protected int Position
    {
        get
        {
            return iAllLenPosition;
        }
    }

    protected string ChunkType
    {
        get
        {
            return Encoding.ASCII.GetString(HeaderBuffer, 4, 4);
        }
    }

    protected int ReadInt32
    {
        get
        {
            int ret = 0;
            for (int i = 0; i < 4; i++)
            {
                // Big-endian decoding with byte 0 most significant: bytes 00 00 00 0D give 13.
                ret += (HeaderBuffer[i] & 255) << (3 - i) * 8;
            }
            return ret;
        }
    }

    protected void SkipChunk()
    {
        // Skips the data and the 4-byte CRC that follow the header just read.
        int len = ReadInt32 + 4;
        Seek(len);
    }

    protected void Seek(long aStreamPosition)
    {
        // Source must support seeking; otherwise Stream.Seek throws NotSupportedException.
        while (aStreamPosition > 0L)
        {
            long iStreamPosition = Source.Seek(aStreamPosition, SeekOrigin.Current);
            if (iStreamPosition <= 0L)
                return;
            aStreamPosition -= iStreamPosition;
        }
    }
}
