/*
 * Packs a field descriptor into two bytes. The low five bits of the first byte are a character
 * code, its top three bits are kept unchanged in reservedBits, and the second byte is a flag byte.
 * Each Boolean accessor reads or sets one bit of that flag byte, while Kind reads and writes the
 * whole byte as a FieldType. ReadFrom/WriteTo and SetFromShort/ToShort map between this layout and
 * a stream or a 16-bit value. The parent link is kept only in memory and is not part of either
 * format.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Documents.Converters.BinaryDoc;

[CLSCompliant(false)]
internal class FieldDescriptor : RecordBase3
{
    internal FieldDescriptor(BinaryReader reader)
    {
        ReadFrom(reader);
    }

    internal FieldDescriptor()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasSeparator()
    {
        // Bit 7; the setter below uses the same index with SetIntBit, and the other flags follow
        // the same pattern with bits 4, 2, 3 and 6.
        return (flags & 0x80) != 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void HasSeparator(bool value)
    {
        flags = (byte)BinaryIoHelper.SetIntBit(flags, 7, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsLocked()
    {
        return (flags & 0x10) != 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void IsLocked(bool value)
    {
        flags = (byte)BinaryIoHelper.SetIntBit(flags, 4, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal FieldDescriptor Parent()
    {
        return parent;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Parent(FieldDescriptor value)
    {
        parent = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsResultDirty()
    {
        return (flags & 4) != 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void IsResultDirty(bool value)
    {
        flags = (byte)BinaryIoHelper.SetIntBit(flags, 2, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsResultEdited()
    {
        return (flags & 8) != 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void IsResultEdited(bool value)
    {
        flags = (byte)BinaryIoHelper.SetIntBit(flags, 3, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsNested()
    {
        return (flags & 0x40) != 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void IsNested(bool value)
    {
        flags = (byte)BinaryIoHelper.SetIntBit(flags, 6, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal FieldType Kind()
    {
        // Kind is the whole flag byte, so its value includes the bit flags, and setting it
        // replaces all of them.
        return (FieldType)flags;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Kind(FieldType value)
    {
        flags = (byte)value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal byte CharCode()
    {
        return charCode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void CharCode(byte value)
    {
        charCode = value;
    }

    internal void SetFromShort(short value)
    {
        // BitConverter uses the machine's byte order, so on a little-endian machine bytes[0] is
        // the low byte; for example, 0x8013 gives charCode 0x13, reservedBits 0 and flags 0x80, so
        // HasSeparator is true.
        byte[] bytes = BitConverter.GetBytes(value);
        charCode = (byte)(bytes[0] & 0x1F);
        reservedBits = (byte)(bytes[0] & 0xE0);
        flags = bytes[1];
    }

    internal short ToShort()
    {
        byte[] array = new byte[2];
        array[0] = (byte)(charCode | reservedBits);
        array[1] = flags;
        // Rebuilds the value with the same byte order as SetFromShort, so on one machine the two
        // are inverses.
        return BitConverter.ToInt16(array, 0);
    }

    internal FieldDescriptor Copy()
    {
        // Kind is set last and overwrites the flag byte, so the result depends only on Kind.
        // IsLocked and the parent are not copied.
        FieldDescriptor copy = new FieldDescriptor();
        copy.HasSeparator(HasSeparator());
        copy.IsNested(IsNested());
        copy.IsResultDirty(IsResultDirty());
        copy.IsResultEdited(IsResultEdited());
        copy.CharCode(CharCode());
        copy.Kind(Kind());
        // reservedBits has no accessor, so it is copied directly to keep the top three bits of the
        // first byte.
        copy.reservedBits = reservedBits;
        return copy;
    }

    internal void ReadFrom(BinaryReader reader)
    {
        // If fewer than two bytes remain, the array is shorter and the index below throws.
        byte[] array = reader.ReadBytes(2);
        charCode = (byte)(array[0] & 0x1F);
        reservedBits = (byte)(array[0] & 0xE0);
        flags = array[1];
    }

    internal void WriteTo(Stream stream)
    {
        // Writes the same two-byte layout that ReadFrom reads.
        stream.WriteByte((byte)(charCode | reservedBits));
        stream.WriteByte(flags);
    }

    private byte charCode;

    private byte reservedBits;

    private byte flags;

    private FieldDescriptor parent;
}
