/*
 * Stores a six-byte record made of two 16-bit positions, a reserved byte and a flag byte. ReadFrom
 * and WriteTo use the same field order. Bits 0–4 of the flag byte hold the enabled, muted,
 * reversed, locked and hidden switches. Each getter tests its own bit, and each setter sets or
 * clears only that bit, so the other flags are kept.
 */
using System;
using System.IO;

[CLSCompliant(false)]
class RangeRecord : RecordBase
{
    /// <summary>
    /// This is 2 + 2 bytes for the positions plus 1 + 1 for the reserved and flag bytes.
    /// </summary>
    internal const int RecordSize = 6;

    internal short StartPosition;

    internal short EndPosition;

    /// <summary>
    /// This field has no accessor, but it is read and written back unchanged so the record keeps
    /// all six bytes.
    /// </summary>
    internal byte Reserved;

    internal byte Flags;

    internal short get_StartPosition()
    {
        return this.StartPosition;
    }

    internal void set_StartPosition(short value)
    {
        this.StartPosition = value;
    }

    internal short get_EndPosition()
    {
        return this.EndPosition;
    }

    internal void set_EndPosition(short value)
    {
        this.EndPosition = value;
    }

    internal byte get_Flags()
    {
        return this.Flags;
    }

    internal void set_Flags(byte value)
    {
        this.Flags = value;
    }

    internal bool get_IsEnabled()
    {
        return (this.Flags & 1) != 0;
    }

    internal void set_IsEnabled(bool value)
    {
        if (value)
        {
            this.Flags |= 1;
        }
        else
        {
            // In two's complement, -2 is ...11111110, so only bit 0 is cleared. Flags 0x07 becomes
            // 0x06.
            this.Flags = (byte)(this.Flags & -2);
        }
    }

    internal bool get_IsMuted()
    {
        // The shift after the mask does not change whether the result is zero. It only moves the
        // tested bit to position 0.
        return (this.Flags & 2) >> 1 != 0;
    }

    internal void set_IsMuted(bool value)
    {
        if (value)
        {
            this.Flags |= 2;
        }
        else
        {
            this.Flags = (byte)(this.Flags & -3);
        }
    }

    internal bool get_IsReversed()
    {
        return (this.Flags & 4) >> 2 != 0;
    }

    internal void set_IsReversed(bool value)
    {
        if (value)
        {
            this.Flags |= 4;
        }
        else
        {
            this.Flags = (byte)(this.Flags & -5);
        }
    }

    internal bool get_IsLocked()
    {
        return (this.Flags & 8) >> 3 != 0;
    }

    internal void set_IsLocked(bool value)
    {
        if (value)
        {
            this.Flags |= 8;
        }
        else
        {
            this.Flags = (byte)(this.Flags & -9);
        }
    }

    internal bool get_IsHidden()
    {
        return (this.Flags & 16) >> 4 != 0;
    }

    internal void set_IsHidden(bool value)
    {
        if (value)
        {
            this.Flags |= 16;
        }
        else
        {
            this.Flags = (byte)(this.Flags & -17);
        }
    }

    internal RangeRecord()
    {
    }

    internal RangeRecord(Stream stream)
    {
        this.ReadFrom(stream);
    }

    internal void ReadFrom(Stream stream)
    {
        this.StartPosition = RecordBase.ReadInt16(stream);
        this.EndPosition = RecordBase.ReadInt16(stream);
        // ReadByte returns -1 at end of stream, which is reported as an error before any cast.
        int reserved = stream.ReadByte();
        int flags = stream.ReadByte();
        if (reserved < 0 || flags < 0)
        {
            throw new EndOfStreamException();
        }
        // After the check both values lie in 0–255, so the byte casts keep them exact.
        this.Reserved = (byte)reserved;
        this.Flags = (byte)flags;
    }

    /// <summary>
    /// Writes the fields in the same order that ReadFrom expects.
    /// </summary>
    internal void WriteTo(Stream stream)
    {
        RecordBase.WriteInt16(stream, this.StartPosition);
        RecordBase.WriteInt16(stream, this.EndPosition);
        stream.WriteByte(this.Reserved);
        stream.WriteByte(this.Flags);
    }
}
