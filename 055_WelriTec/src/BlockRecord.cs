/*
 * Represents one fixed 512-byte block as a 511-byte payload followed by one trailer byte, and
 * moves it between streams and byte arrays. The stream constructor and WriteTo use the same order,
 * payload then trailer, and Deserialize and Serialize do the same against a buffer at a given
 * offset. Sequential layout keeps that field order when the object is marshaled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using WelriTec.Collections;

[StructLayout(LayoutKind.Sequential)]
internal class BlockRecord : RecordBase
{
    /// <summary>
    /// Equals the 511 payload bytes plus the trailer byte, the same 0x200 that GetSize reports.
    /// </summary>
    internal const int BlockSize = 512;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 511)]
    private byte[] payload = new byte[511];
    private byte trailer;

    internal BlockRecord()
    {
    }

    internal BlockRecord(Stream stream)
    {
        stream.Read(this.payload, 0, 511);
        this.trailer = (byte)stream.ReadByte();
    }

    [SpecialName]
    internal byte[] GetPayload()
    {
        return this.payload;
    }

    [SpecialName]
    internal byte GetTrailer()
    {
        return this.trailer;
    }

    [SpecialName]
    internal void SetTrailer(byte value)
    {
        if (this.trailer != value)
        {
            this.trailer = value;
        }
    }

    [SpecialName]
    internal override int GetSize()
    {
        return 0x200;
    }

    internal override void Deserialize(byte[] data, int offset)
    {
        this.payload = RecordBase.ᜀ(data, this.payload.Length, ref offset);
        this.trailer = data[offset];
        offset++;
    }

    internal override int Serialize(byte[] data, int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(ColumnCollection.b("", 0x12));
        }
        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException(ColumnCollection.b("", 0x12));
        }
        // With offset 0 and a 512-byte buffer, 0 + 512 is not greater than 512, so the block fits
        // exactly.
        if ((offset + 0x200) > data.Length)
        {
            throw new ArgumentOutOfRangeException(ColumnCollection.b("", 0x12));
        }
        this.payload.CopyTo(data, offset);
        offset += this.payload.Length;
        data[offset] = this.trailer;
        return (offset + 1);
    }

    internal int WriteTo(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(ColumnCollection.b("", 1));
        }
        stream.Write(this.payload, 0, this.payload.Length);
        stream.WriteByte(this.trailer);
        // Returns the stream position after the write, not the number of bytes written: starting
        // at position 1024 yields 1536.
        return (int)stream.Position;
    }
}
