/*
 * Holds an encryption info block: a packed flags word whose low byte is Version and whose upper 16
 * bits are Instance, plus a record size, a CipherParameters payload and an EncryptionHeader
 * trailer. The stream constructor reads them in that order through CipherUtility when Instance is
 * 2, while WriteTo always writes all four.
 */
using System;
using System.IO;

[CLSCompliant(false)]
internal class EncryptionInfo
{
    internal int PackedFlags
    {
        get
        {
            return this.packedFlags;
        }
        set
        {
            this.packedFlags = value;
        }
    }

    internal int Version
    {
        get
        {
            return this.packedFlags & 255;
        }
    }

    internal int Instance
    {
        get
        {
            // An arithmetic shift; for example, flags 0x00020003 give Version 3 and Instance 2,
            // and negative flags give a negative Instance.
            return this.packedFlags >> 16;
        }
    }

    internal int RecordSize
    {
        get
        {
            return this.recordSize;
        }
        set
        {
            this.recordSize = value;
        }
    }

    internal CipherParameters Payload
    {
        get
        {
            return this.payload;
        }
    }

    internal EncryptionHeader Trailer
    {
        get
        {
            return this.trailer;
        }
    }

    internal EncryptionInfo()
    {
    }

    internal EncryptionInfo(Stream A_0)
    {
        byte[] a_ = new byte[4];
        this.packedFlags = this.cipherUtil.ReadInt32(A_0, a_);
        if (this.Instance == 2)
        {
            this.recordSize = this.cipherUtil.ReadInt32(A_0, a_);
            this.payload.ReadFrom(A_0);
            this.trailer.ReadFrom(A_0);
            return;
        }
        // Any other Instance skips recordSize and payload, leaving both at their defaults, and
        // reads only the trailer with the true flag.
        this.trailer.ReadFrom(A_0, true);
    }

    internal void WriteTo(Stream A_0)
    {
        this.cipherUtil.WriteInt32(A_0, this.packedFlags);
        this.cipherUtil.WriteInt32(A_0, this.recordSize);
        this.payload.WriteTo(A_0);
        this.trailer.WriteTo(A_0);
    }

    private int packedFlags;

    private int recordSize;

    private CipherParameters payload = new CipherParameters();

    private EncryptionHeader trailer = new EncryptionHeader();

    private CipherUtility cipherUtil = new CipherUtility();
}
