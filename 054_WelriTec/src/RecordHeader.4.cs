/*
 * Reads and writes a fixed-size binary record header field by field. Read and Write use the same
 * field order, so a header written by Write can be read back by Read. Clone gives an independent
 * copy.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class RecordHeader : RecordBase3
{
    public const int HeaderKeyLength = 16;
    /// <summary>
    /// This equals the number of bytes Read consumes: 1+1+16+2+4+4+4+1+1+1+1 = 36.
    /// </summary>
    public const int ExtendedLength = 36;

    internal int MajorVersion;
    internal int MinorVersion;
    internal byte[] Signature;
    internal int ItemCount;
    internal int FirstOffset;
    internal int SecondOffset;
    internal int ThirdOffset;
    internal int Flags;
    internal int Mode;
    internal int Reserved1;
    internal int Reserved2;

    public void Read(System.IO.Stream stream)
    {
        MajorVersion = stream.ReadByte();
        MinorVersion = stream.ReadByte();
        Signature = this.ReadBytes(stream, 16);
        ItemCount = BinaryIoHelper.ReadInt16(stream);
        FirstOffset = BinaryIoHelper.ReadInt32(stream);
        SecondOffset = BinaryIoHelper.ReadInt32(stream);
        ThirdOffset = BinaryIoHelper.ReadInt32(stream);
        Flags = stream.ReadByte();
        Mode = stream.ReadByte();
        Reserved1 = stream.ReadByte();
        Reserved2 = stream.ReadByte();
        // The check runs only after all 36 bytes are consumed, so a positive Mode throws with the
        // stream already past the header.
        if (Mode > 0)
        {
            throw new NotImplementedException();
        }
    }

    public void Write(System.IO.Stream stream)
    {
        stream.WriteByte((byte)MajorVersion);
        stream.WriteByte((byte)MinorVersion);
        // Signature needs at least 16 elements, and only the first 16 are written.
        stream.Write(this.Signature, 0, 16);
        // The cast keeps only the low 16 bits of ItemCount, so larger counts do not round-trip
        // unchanged.
        BinaryIoHelper.WriteInt16(stream, (short)ItemCount);
        BinaryIoHelper.WriteInt32(stream, FirstOffset);
        BinaryIoHelper.WriteInt32(stream, SecondOffset);
        BinaryIoHelper.WriteInt32(stream, ThirdOffset);
        stream.WriteByte((byte)Flags);
        stream.WriteByte((byte)Mode);
        stream.WriteByte((byte)Reserved1);
        stream.WriteByte((byte)Reserved2);
    }

    public RecordHeader Clone()
    {
        RecordHeader newObj = (RecordHeader)this.MemberwiseClone();
        // MemberwiseClone shares the array reference, so a fresh copy keeps the clone's Signature
        // independent. Signature must be non-null here.
        newObj.Signature = new byte[this.Signature.Length];
        this.Signature.CopyTo(newObj.Signature, 0);
        return newObj;
    }
}
