/*
 * Stores a header name tree plus six 64-bit values: block start, block end, offset, length, flags
 * and checksum. ReadState and WriteState move them through a binary stream in one fixed order,
 * with the header first and then the six values in the order listed. The two methods must stay in
 * step: reordering, adding or removing a field in one and not the other shifts every later value
 * and corrupts the record. The constructor creates the header tree, so reading fills an existing
 * object instead of replacing it.
 */
using System;
using System.IO;
internal partial class SerializableState : RecordBase2
{
    // Methods

    // Property.

    [System.Runtime.CompilerServices.SpecialName]
    internal NameTree Header()
    {
        while (1 != 0)
        {
            return header;
        }

    }

    // Property.
    [System.Runtime.CompilerServices.SpecialName]
    public long BlockStart()
    {
        while (1 != 0)
        {
            return blockStart;
        }

    }
    [System.Runtime.CompilerServices.SpecialName]
    public void BlockStart(long value)
    {
        while (1 != 0)
        {
            blockStart = value;
            return;
        }

    }

    // Property.
    [System.Runtime.CompilerServices.SpecialName]
    public long BlockEnd()
    {
        while (1 != 0)
        {
            return blockEnd;
        }

    }
    [System.Runtime.CompilerServices.SpecialName]
    public void BlockEnd(long value)
    {
        while (1 != 0)
        {
            blockEnd = value;
            return;
        }

    }

    // Property.
    [System.Runtime.CompilerServices.SpecialName]
    public long Offset()
    {
        while (1 != 0)
        {
            return offset;
        }

    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Offset(long value)
    {
        while (1 != 0)
        {
            offset = value;
            return;
        }

    }

    // Property.
    [System.Runtime.CompilerServices.SpecialName]
    public long Length()
    {
        while (1 != 0)
        {
            return length;
        }

    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Length(long value)
    {
        while (1 != 0)
        {
            length = value;
            return;
        }

    }

    // Property.
    [System.Runtime.CompilerServices.SpecialName]
    public long Flags()
    {
        while (1 != 0)
        {
            return flags;
        }

    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Flags(long value)
    {
        while (1 != 0)
        {
            flags = value;
            return;
        }

    }

    // Property.
    [System.Runtime.CompilerServices.SpecialName]
    public long Checksum()
    {
        while (1 != 0)
        {
            return checksum;
        }

    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Checksum(long value)
    {
        while (1 != 0)
        {
            checksum = value;
            return;
        }

    }

    // Constructor
    public SerializableState()
    {
        // Creating the tree here lets ReadState call Read on it without a null check.
        this.header = new NameTree();
    }
    protected override void ReadState(BinaryReader reader) { 
while(1!=0)
{
// The header is read into the existing tree before any number, matching the order in which
// WriteState writes it.
Header().Read(reader);
// Each value is read with BinaryHelper.ReadInt64 and stored through its setter, in the same
// sequence WriteState uses.
BlockStart(BinaryHelper.ReadInt64(reader));
BlockEnd(BinaryHelper.ReadInt64(reader));
Offset(BinaryHelper.ReadInt64(reader));
Length(BinaryHelper.ReadInt64(reader));
Flags(BinaryHelper.ReadInt64(reader));
Checksum(BinaryHelper.ReadInt64(reader));
return;}
}
    protected override void WriteState(BinaryWriter writer) { 
while(1!=0)
{Header().Write(writer);
BinaryHelper.WriteInt64(writer,BlockStart());
BinaryHelper.WriteInt64(writer,BlockEnd());
BinaryHelper.WriteInt64(writer,Offset());
BinaryHelper.WriteInt64(writer,Length());
BinaryHelper.WriteInt64(writer,Flags());
BinaryHelper.WriteInt64(writer,Checksum());
return;}
}
}
