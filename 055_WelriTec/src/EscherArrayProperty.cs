/*
 * Stores a property value that is a packed array of fixed-size elements, kept as a raw byte buffer
 * plus three header counts. Typed constructors serialize an array of records into that buffer with
 * a BinaryWriter, and Read fills the counts and buffer from a stream, falling back to 4-byte
 * elements when the header does not agree with ᜊ(). Write emits the three counts as 16-bit values
 * followed by the buffer. The Read...Array methods decode the buffer back into records using the
 * same layouts the constructors write. Small values that carry a boolean flag are packed into one
 * int by DecodeValue and split again by EncodeValue.
 */
using System;
using System.IO;

internal class EscherArrayProperty : EscherComplexProperty
{
    /// <summary>
    /// Bytes taken by the three 16-bit header counts (element count, in-memory count, element size)
    /// that precede the element data.
    /// </summary>
    const int FIXED_SIZE = 6;
    /// <summary>
    /// Only the top bit of an int (int.MinValue); DecodeValue sets it as a flag, and EncodeValue
    /// tests and strips it.
    /// </summary>
    private const int SIGN_FLAG = -2147483648;
    int numberOfElements;
    /// <summary>
    /// Kept apart from numberOfElements so that Write emits exactly the value Read took in; the
    /// typed constructors set it equal to the element count.
    /// </summary>
    int numberOfElementsInMemory;
    int sizeOfElements;
    /// <summary>
    /// Holds exactly numberOfElements * sizeOfElements bytes after construction or Read, and every
    /// Read...Array method decodes from it.
    /// </summary>
    byte[] elementData;

    internal EscherArrayProperty(int id, int size) : base(id, size)
    {
    }

    /// <summary>
    /// Sizes the base property as header plus data. For example, three 8-byte elements give a
    /// 24-byte buffer and a base size of 6 + 24 = 30.
    /// </summary>
    private EscherArrayProperty(int id, int numberOfElements, int sizeOfElements)
        : base(id, CalculateSize(numberOfElements, sizeOfElements))
    {
        this.numberOfElements = numberOfElements;
        this.numberOfElementsInMemory = numberOfElements;
        this.sizeOfElements = sizeOfElements;
        this.elementData = new byte[this.sizeOfElements * this.numberOfElements];
    }

    static int CalculateSize(int numberOfElements, int sizeOfElements)
    {
        return FIXED_SIZE + numberOfElements * sizeOfElements;
    }

    internal EscherArrayProperty(int id, ItemPair[] items) : this(id, items.Length, 8)
    {
        // The MemoryStream wraps the fixed buffer and cannot grow, so each element must take
        // exactly the size passed to the chained constructor. Here that is two 4-byte values, 8
        // bytes in all, which ReadOvArray reads back with two ReadInt32 calls.
        using (MemoryStream stream = new MemoryStream(this.elementData))
        {
            var writer = new BinaryWriter(stream);
            for (int i = 0; i < items.Length; i++)
            {
                writer.Write(Endian.ᜀ(items[i].ᜀ));
                writer.Write(items[i].ᜁ);
            }
        }
    }

    internal EscherArrayProperty(int id, TextRange[] ranges) : this(id, ranges.Length, 12)
    {
        using (MemoryStream stream = new MemoryStream(this.elementData))
        {
            var writer = new BinaryWriter(stream);
            for (int i = 0; i < ranges.Length; i++)
            {
                // Three ints per range, matching the 12-byte element size and the field order used
                // by ReadTripleArray.
                writer.Write(ranges[i].StartIndex);
                writer.Write(ranges[i].EndIndex);
                writer.Write(ranges[i].Length);
            }
        }
    }

    internal EscherArrayProperty(int id, Pair[] pairs) : this(id, pairs.Length, 8)
    {
        using (MemoryStream stream = new MemoryStream(this.elementData))
        {
            var writer = new BinaryWriter(stream);
            for (int i = 0; i < pairs.Length; i++)
            {
                // Each half is packed into one int by DecodeValue, so a flagged value of 0 to 127
                // is written with its top bit set.
                writer.Write(DecodeValue(pairs[i].ᜂ()));
                writer.Write(DecodeValue(pairs[i].ᜁ()));
            }
        }
    }

    internal EscherArrayProperty(int id, PathEntry[] entries) : this(id, entries.Length, 8)
    {
        using (MemoryStream stream = new MemoryStream(this.elementData))
        {
            var writer = new BinaryWriter(stream);
            for (int i = 0; i < entries.Length; i++)
            {
                // Layout is 1 + 1 + 2 + 2 + 2 = 8 bytes, in the same order that ReadPathArray
                // reads back.
                writer.Write((byte)(int)entries[i].dwo);
                writer.Write((byte)entries[i].dwp);
                writer.Write((short)entries[i].dwq);
                writer.Write((short)entries[i].ᜃ);
                writer.Write((short)entries[i].ᜄ);
            }
        }
    }

    internal EscherArrayProperty(int id, FlaggedEntry[] entries) : this(id, entries.Length, 36)
    {
        using (MemoryStream stream = new MemoryStream(this.elementData))
        {
            var writer = new BinaryWriter(stream);
            for (int i = 0; i < entries.Length; i++)
            {
                // Nine values fill the 36-byte element: a flags word first, then two handle values
                // and six flagged values, in the order that ReadFlaggedArray expects.
                writer.Write(entries[i].ᜀ());
                writer.Write(entries[i].ᜇ.ᜁ());
                writer.Write(entries[i].ᜈ.ᜁ());
                writer.Write(entries[i].ᜉ.ᜂ());
                writer.Write(entries[i].ᜊ.ᜂ());
                writer.Write(entries[i].ᜋ.ᜂ());
                writer.Write(entries[i].ᜌ.ᜂ());
                writer.Write(entries[i].ᜍ.ᜂ());
                writer.Write(entries[i].ᜎ.ᜂ());
            }
        }
    }

    internal EscherArrayProperty(int id, Quad[] quads) : this(id, quads.Length, 16)
    {
        using (MemoryStream stream = new MemoryStream(this.elementData))
        {
            var writer = new BinaryWriter(stream);
            for (int i = 0; i < quads.Length; i++)
            {
                Quad quad = quads[i];
                writer.Write(DecodeValue(quad.ᜀ));
                writer.Write(DecodeValue(quad.ᜁ));
                writer.Write(DecodeValue(quad.ᜂ));
                writer.Write(DecodeValue(quad.ᜃ));
            }
        }
    }

    internal EscherArrayProperty(int id, int[] values) : this(id, values.Length, 4)
    {
        using (MemoryStream stream = new MemoryStream(this.elementData))
        {
            var writer = new BinaryWriter(stream);
            for (int i = 0; i < values.Length; i++)
            {
                writer.Write(values[i]);
            }
        }
    }

    internal EscherArrayProperty(int id, CodeEntry[] codes) : this(id, codes.Length, 2)
    {
        using (MemoryStream stream = new MemoryStream(this.elementData))
        {
            var writer = new BinaryWriter(stream);
            for (int i = 0; i < codes.Length; i++)
            {
                // Each code is narrowed to an unsigned 16-bit value to fit the 2-byte element, and
                // ReadCodeArray reads it back with ReadUInt16.
                int code = CodeConverter.ᜀ(codes[i]);
                writer.Write((ushort)code);
            }
        }
    }

    internal override void Read(BinaryReader reader)
    {
        // When ᜊ() returns zero, nothing is consumed, and the counts and buffer keep their current
        // values.
        if (this.ᜊ() == 0)
        {
            return;
        }

        // The header counts are read unsigned, so each lies between 0 and 65535.
        this.numberOfElements = reader.ReadUInt16();
        this.numberOfElementsInMemory = reader.ReadUInt16();
        this.sizeOfElements = reader.ReadUInt16();

        // An element size of 0xFFF0 is replaced by 4 and is not checked against ᜊ(). Write then
        // emits 4, not 0xFFF0.
        if (this.sizeOfElements == 0xFFF0)
        {
            this.sizeOfElements = 4;
        }
        else if (this.numberOfElements * this.sizeOfElements != this.ᜊ() - FIXED_SIZE
            || !IsValidItemSize(this.sizeOfElements)
            || this.numberOfElements == 0
            || this.sizeOfElements == 0)
        {
            // When the header disagrees, reading restarts at position 0 of the underlying stream
            // and the data is treated as 4-byte elements. For example, if ᜊ() returns 20 and the
            // header claims 3 elements of 8 bytes, then 24 ≠ 14, and the result is 5 elements of 4
            // bytes.
            reader.BaseStream.Position = 0L;
            this.sizeOfElements = 4;
            this.numberOfElements = this.ᜊ() / this.sizeOfElements;
            this.numberOfElementsInMemory = this.ᜊ() / this.sizeOfElements;
        }

        // ReadBytes may return fewer bytes than requested if the stream ends early, so the buffer
        // can be shorter than the counts imply.
        this.elementData = reader.ReadBytes(this.numberOfElements * this.sizeOfElements);
    }

    public bool IsValidItemSize(int size)
    {
        // Sizes below 2 and odd sizes are rejected; in Read the argument equals the sizeOfElements
        // field.
        if (size < 2)
        {
            return false;
        }
        if (this.sizeOfElements > 36)
        {
            return false;
        }
        return size % 2 == 0;
    }

    internal override void Write(BinaryWriter writer)
    {
        // The casts keep the low 16 bits, so counts read with ReadUInt16 are written back with the
        // same bit pattern.
        writer.Write((short)this.numberOfElements);
        writer.Write((short)this.numberOfElementsInMemory);
        writer.Write((short)this.sizeOfElements);
        writer.Write(this.elementData);
    }

    internal ItemPair[] ReadOvArray()
    {
        // A zero count yields null, not an empty array; the same holds for every reader here
        // except ReadQuadArray.
        if (this.numberOfElements == 0)
        {
            return null;
        }
        using (MemoryStream stream = new MemoryStream(this.elementData))
        {
            var reader = new BinaryReader(stream);
            ItemPair[] data = new ItemPair[this.numberOfElements];
            for (int i = 0; i < data.Length; i++)
            {
                ItemPair item = new ItemPair();
                // Applies the same Endian.ᜀ call that the matching constructor used when writing
                // the first value.
                item.ᜀ = Endian.ᜀ(reader.ReadInt32());
                item.ᜁ = reader.ReadInt32();
                data[i] = item;
            }
            return data;
        }
    }

    internal TextRange[] ReadTripleArray()
    {
        if (this.numberOfElements == 0)
        {
            return null;
        }
        using (MemoryStream stream = new MemoryStream(this.elementData))
        {
            var reader = new BinaryReader(stream);
            TextRange[] data = new TextRange[this.numberOfElements];
            for (int i = 0; i < data.Length; i++)
            {
                TextRange range = new TextRange();
                range.StartIndex = reader.ReadInt32();
                range.EndIndex = reader.ReadInt32();
                range.Length = reader.ReadInt32();
                data[i] = range;
            }
            return data;
        }
    }

    internal Pair[] ReadPairArray()
    {
        if (this.numberOfElements == 0)
        {
            return null;
        }
        using (MemoryStream stream = new MemoryStream(this.elementData))
        {
            var reader = new BinaryReader(stream);
            Pair[] data = new Pair[this.numberOfElements];
            int size = this.sizeOfElements;
            // A 4-byte element is read as two raw Int16 halves with no flag handling. An 8-byte
            // element is read as two Int32 values that pass through EncodeValue. Any other size
            // throws.
            if (size == 4)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    int first = reader.ReadInt16();
                    int second = reader.ReadInt16();
                    data[i] = new Pair(first, second);
                }
            }
            else if (size == 8)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    int first = reader.ReadInt32();
                    int second = reader.ReadInt32();
                    data[i] = new Pair(EncodeValue(first), EncodeValue(second));
                }
            }
            else
            {
                throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 2));
            }
            return data;
        }
    }

    internal FlaggedEntry[] ReadFlaggedArray()
    {
        if (this.numberOfElements == 0)
        {
            return null;
        }
        using (MemoryStream stream = new MemoryStream(this.elementData))
        {
            var reader = new BinaryReader(stream);
            FlaggedEntry[] data = new FlaggedEntry[this.numberOfElements];
            for (int i = 0; i < data.Length; i++)
            {
                FlaggedEntry entry = new FlaggedEntry();
                int flags = reader.ReadInt32();
                // Bit 13 and bits 0 to 5 become booleans. Bits 7 to 12 instead supply the flag for
                // six of the values read below.
                entry.gow = (flags & 8192) != 0;
                entry.ᜁ = (flags & 32) != 0;
                entry.ᜂ = (flags & 16) != 0;
                entry.ᜃ = (flags & 8) != 0;
                entry.ᜄ = (flags & 4) != 0;
                entry.ᜆ = (flags & 2) != 0;
                entry.ᜅ = (flags & 1) != 0;
                // Both handles are read with the flag set to true, and only the ᜂ() result is kept
                // in the SignedHandle.
                entry.ᜇ = new SignedHandle(ReadSignedValue(reader, true).ᜂ());
                entry.ᜈ = new SignedHandle(ReadSignedValue(reader, true).ᜂ());
                entry.ᜉ = ReadSignedValue(reader, (flags & 2048) != 0);
                entry.ᜊ = ReadSignedValue(reader, (flags & 4096) != 0);
                entry.ᜋ = ReadSignedValue(reader, (flags & 128) != 0);
                entry.ᜌ = ReadSignedValue(reader, (flags & 256) != 0);
                entry.ᜍ = ReadSignedValue(reader, (flags & 512) != 0);
                entry.ᜎ = ReadSignedValue(reader, (flags & 1024) != 0);
                data[i] = entry;
            }
            return data;
        }
    }

    private static SignedValue ReadSignedValue(BinaryReader reader, bool flag)
    {
        int value = reader.ReadInt32();
        return new SignedValue(value, flag);
    }

    internal Quad[] ReadQuadArray()
    {
        // Unlike the other readers, this one tests the element size, so a zero element count
        // returns an empty array instead of null.
        if (this.sizeOfElements == 0)
        {
            return null;
        }
        using (MemoryStream stream = new MemoryStream(this.elementData))
        {
            Quad[] data = new Quad[this.numberOfElements];
            for (int i = 0; i < this.numberOfElements; i++)
            {
                // A new reader is made for each element, but each continues from the shared
                // stream's current position.
                var reader = new BinaryReader(stream);
                Quad quad = new Quad();
                quad.ᜀ = EncodeValue(reader.ReadInt32());
                quad.ᜁ = EncodeValue(reader.ReadInt32());
                quad.ᜂ = EncodeValue(reader.ReadInt32());
                quad.ᜃ = EncodeValue(reader.ReadInt32());
                data[i] = quad;
            }
            return data;
        }
    }

    internal static int DecodeValue(SignedValue signedValue)
    {
        int value = signedValue.ᜂ();
        // Only flagged values from 0 to 127 gain the top bit. For example, (5, true) becomes 5 |
        // int.MinValue = -2147483643, while (200, true) stays 200.
        if (signedValue.ᜁ() && IsInByteRange(value))
        {
            value |= SIGN_FLAG;
        }
        return value;
    }

    internal static SignedValue EncodeValue(int value)
    {
        // This reverses DecodeValue: -2147483643 masks to 5, which is in range and returns (5,
        // true). A value of -1 masks to int.MaxValue, which is out of range, so it returns (-1,
        // false) unchanged.
        if ((value & SIGN_FLAG) != 0)
        {
            int masked = value & int.MaxValue;
            if (IsInByteRange(masked))
            {
                return new SignedValue(masked, true);
            }
        }
        return new SignedValue(value, false);
    }

    private static bool IsInByteRange(int value)
    {
        return value >= 0 && value <= 127;
    }

    internal PathEntry[] ReadPathArray()
    {
        if (this.numberOfElements == 0)
        {
            return null;
        }
        using (MemoryStream stream = new MemoryStream(this.elementData))
        {
            var reader = new BinaryReader(stream);
            PathEntry[] data = new PathEntry[this.numberOfElements];
            for (int i = 0; i < data.Length; i++)
            {
                PathEntry entry = new PathEntry();
                // The first byte is cast directly to the Operation enum, without range checking.
                entry.dwo = (WelriTec.Fields.Shape.Operation)reader.ReadByte();
                entry.dwp = reader.ReadByte();
                entry.dwq = reader.ReadInt16();
                entry.ᜃ = reader.ReadInt16();
                entry.ᜄ = reader.ReadInt16();
                data[i] = entry;
            }
            return data;
        }
    }

    internal CodeEntry[] ReadCodeArray()
    {
        if (this.numberOfElements == 0)
        {
            return null;
        }
        using (MemoryStream stream = new MemoryStream(this.elementData))
        {
            var reader = new BinaryReader(stream);
            CodeEntry[] data = new CodeEntry[this.numberOfElements];
            for (int i = 0; i < data.Length; i++)
            {
                // Each 2-byte element is read unsigned, giving a value from 0 to 65535 before
                // conversion.
                int code = reader.ReadUInt16();
                data[i] = CodeConverter.ᜀ(code);
            }
            return data;
        }
    }

    internal int[] ReadIntArray()
    {
        if (this.numberOfElements == 0)
        {
            return null;
        }
        using (MemoryStream stream = new MemoryStream(this.elementData))
        {
            var reader = new BinaryReader(stream);
            int[] data = new int[this.numberOfElements];
            for (int i = 0; i < data.Length; i++)
            {
                // Each 4-byte element is read as a little-endian Int32, the same form the int[]
                // constructor writes.
                data[i] = reader.ReadInt32();
            }
            return data;
        }
    }
}
