/*
 * Reads fixed-size values from an in-memory stream and keeps a sticky end-of-data flag. When a
 * read comes up short, ReadBytes, ReadInt32, ReadUInt32 and ReadUInt16 set the flag but still
 * return a result. ReadDouble and ReadByte throw at once instead. Once the flag is set, every read
 * throws, and seeking does not clear it.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.IO;

internal partial class BinaryStreamReader
{

    internal MemoryStream Source;

    private bool endOfData;

    /// <summary>
    /// Returns the end-of-data flag, which is true only after a short read.
    /// </summary>
    internal bool HeaderSeen()
    {
        return endOfData;
    }

    internal BinaryStreamReader(MemoryStream A_0)
    {
        Source = A_0;
    }

    internal int ReadBytes(byte[] A_0)
    {
        int result = 0;

        if (endOfData)
        {
            throw new Exception(RecordTableEnumerator.b("", 12));
        }
        result = Source.Read(A_0, 0, A_0.Length);
        // If only 3 of 10 requested bytes remain, this returns 3 and sets the flag, so the next
        // read throws.
        if (result < A_0.Length)
        {
            endOfData = true;
        }
        return result;
    }

    internal int ReadInt32()
    {
        byte[] array = null;
        int num = 0;
        if (endOfData)
        {
            throw new Exception(RecordTableEnumerator.b("", 8));
        }
        array = new byte[4];
        num = Source.Read(array, 0, 4);
        if (num < 4)
        {
            endOfData = true;
        }
        // After a short read, the missing bytes stay zero from the new array, so they appear as
        // zeros in the result.
        return BitConverter.ToInt32(array, 0);
    }

    internal uint ReadUInt32()
    {
        byte[] array = null;
        int num = 0;
        if (endOfData)
        {
            throw new Exception(RecordTableEnumerator.b("", 11));
        }
        array = new byte[4];
        num = Source.Read(array, 0, 4);
        if (num < 4)
        {
            endOfData = true;
        }
        return BitConverter.ToUInt32(array, 0);
    }

    internal double ReadDouble()
    {
        byte[] array = null;
        int num = 0;
        if (endOfData)
        {
            throw new Exception(RecordTableEnumerator.b("", 5));
        }
        array = new byte[8];
        num = Source.Read(array, 0, 8);
        if (num < 8)
        {
            throw new Exception(RecordTableEnumerator.b("", 5));
        }
        return BitConverter.ToDouble(array, 0);
    }

    internal byte ReadByte()
    {
        int num = 0;
        if (endOfData)
        {
            throw new Exception(RecordTableEnumerator.b("", 4));
        }
        num = Source.ReadByte();
        if (num < 0)
        {
            throw new Exception(RecordTableEnumerator.b("", 4));
        }
        return (byte)num;
    }

    /// <summary>
    /// Fills the caller's buffer, which needs at least 2 bytes; on a short read, unread bytes keep
    /// their earlier contents.
    /// </summary>
    internal ushort ReadUInt16(byte[] A_0)
    {
        int num = 0;
        if (endOfData)
        {
            throw new Exception(RecordTableEnumerator.b("", 7));
        }
        num = Source.Read(A_0, 0, 2);
        if (num < 2)
        {
            endOfData = true;
        }
        return BitConverter.ToUInt16(A_0, 0);
    }

    /// <summary>
    /// Moves the stream but leaves endOfData as it was.
    /// </summary>
    internal void SeekFromStart(int A_0)
    {
        Source.Seek(A_0, SeekOrigin.Begin);
    }

    internal void SeekRelative(int A_0)
    {
        Source.Seek(A_0, SeekOrigin.Current);
    }

    internal long Position()
    {
        return Source.Position;
    }
}
