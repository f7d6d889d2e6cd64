/*
 * Holds two 16-bit values that are read from and written back to a binary stream in the same
 * order, four bytes in all.
 */
using System;
using System.IO;

internal class ControlKey : IBinaryRecord
{
    internal int Code;
    internal int Index;
    internal const int RecordSize = 4;

    internal ControlKey()
    {
    }

    internal ControlKey(BinaryReader A_0)
    {
        this.Code = A_0.ReadUInt16();
        this.Index = A_0.ReadUInt16();
    }

    void IBinaryRecord.ᜀ(BinaryWriter A_0)
    {
        A_0.Write((ushort) this.Code);
        A_0.Write((ushort) this.Index);
    }
}
