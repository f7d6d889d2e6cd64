/*
 * Reads and writes a header of five 16-bit values in which only the second, count, varies. Read
 * rejects any header whose other four values differ from 0, 64, 0 and 10, and Write emits exactly
 * those values around count.
 */
using System;
using System.IO;

internal class RecordHeader : spr័
{
    private int count;

    [System.Runtime.CompilerServices.SpecialName]
    internal int Count()
    {
        return this.count;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Count(int A_0)
    {
        this.count = A_0;
    }

    protected override void Read(BinaryReader A_0)
    {
        // Checks run in stream order, so a failure after the second value leaves count already
        // overwritten and the later values unread.
        int reserved = sprḔ.ReadUInt16(A_0);
        if (reserved != 0)
        {
            throw new Exception("");
        }
        this.count = sprḔ.ReadUInt16(A_0);
        int marker = sprḔ.ReadUInt16(A_0);
        if (marker != 64)
        {
            throw new Exception("");
        }
        int padding = sprḔ.ReadUInt16(A_0);
        if (padding != 0)
        {
            throw new Exception("");
        }
        int version = sprḔ.ReadUInt16(A_0);
        if (version != 10)
        {
            throw new Exception("");
        }
    }

    protected override void Write(BinaryWriter A_0)
    {
        sprḔ.WriteUInt16(A_0, 0);
        sprḔ.WriteUInt16(A_0, this.count);
        sprḔ.WriteUInt16(A_0, 64);
        sprḔ.WriteUInt16(A_0, 0);
        sprḔ.WriteUInt16(A_0, 10);
    }
}
