/*
 * Holds one modifier record: a 16-bit raw code whose bit fields pack an index, a flag, a type and
 * an operand-size code, plus an operand byte array. Reading always takes the raw code first, then
 * derives the operand length from its size field. Fixed sizes come from SizeOfOperand, the
 * variable size reads a one-byte length prefix, and the raw code 0xd608 instead reads a two-byte
 * prefix that stores the length plus one. Both WriteTo overloads emit that same layout, and
 * GetSize predicts its byte count. Typed getters and setters view the operand as a bool, a byte,
 * or a 16- or 32-bit integer.
 */
using WelriTec.Core.Biff_Records;
using System;
using System.IO;

[CLSCompliant(false)]
internal class WordSprm : RecordBase3
{
    /// <summary>
    /// Bits 0-8 of the raw code hold the index. Each Get/Set pair below extracts or replaces one
    /// field through BinaryIoHelper, and each setter masks the result back to 16 bits.
    /// </summary>
    private const int IndexMask = 0x1ff;
    private const int IndexShift = 0;
    /// <summary>
    /// Bit 9 holds the flag.
    /// </summary>
    private const int FlagBit = 9;
    /// <summary>
    /// Bits 10-12 hold the type code.
    /// </summary>
    private const int TypeMask = 0x1c00;
    private const int TypeShift = 10;
    /// <summary>
    /// Bits 13-15 hold the operand-size code.
    /// </summary>
    private const int SizeMask = 0xe000;
    private const int SizeShift = 13;
    private const int ValueMask = 0xffff;
    private ushort m_rawValue;
    /// <summary>
    /// 0x7fff means the size has not been computed yet; GetSize fills it on first use.
    /// </summary>
    private short m_size = 0x7fff;
    /// <summary>
    /// Only the int constructor sets this. It is -1 for the variable size, so GetOperandBytes never
    /// preallocates an operand in that case.
    /// </summary>
    private int m_defaultOperandLength;
    private byte[] m_operand;

    internal WordSprm()
    {
    }

    internal WordSprm(int rawValue)
    {
        this.m_rawValue = (ushort) rawValue;
        // The default length is derived from the size bits of the code just stored, so the raw
        // value must be assigned first.
        this.m_defaultOperandLength = SizeOfOperand(this.GetOperandSize());
    }

    internal WordSprm(Stream stream)
    {
        this.ReadFromStream(stream);
    }

    internal int GetIndex()
    {
        return BinaryIoHelper.ExtractIntBits(this.m_rawValue, IndexMask, IndexShift);
    }

    internal void SetIndex(int value)
    {
        this.m_rawValue = (ushort) (BinaryIoHelper.ReplaceIntBits(this.m_rawValue, IndexMask, value << IndexShift) & ValueMask);
    }

    internal bool GetFlag()
    {
        return BinaryIoHelper.TestIntBit(this.m_rawValue, FlagBit);
    }

    internal void SetFlag(bool value)
    {
        this.m_rawValue = (ushort) (BinaryIoHelper.SetIntBit(this.m_rawValue, FlagBit, value) & ValueMask);
    }

    internal WordSprmType GetSprmType()
    {
        return (WordSprmType) BinaryIoHelper.ExtractIntBits(this.m_rawValue, TypeMask, TypeShift);
    }

    internal void SetSprmType(WordSprmType value)
    {
        this.m_rawValue = (ushort) (BinaryIoHelper.ReplaceIntBits(this.m_rawValue, TypeMask, (int) value << TypeShift) & ValueMask);
    }

    internal WordSprmOperandSize GetOperandSize()
    {
        return (WordSprmOperandSize) BinaryIoHelper.ExtractIntBits(this.m_rawValue, SizeMask, SizeShift);
    }

    internal void SetOperandSize(WordSprmOperandSize value)
    {
        this.m_rawValue = (ushort) (BinaryIoHelper.ReplaceIntBits(this.m_rawValue, SizeMask, (int) value << SizeShift) & ValueMask);
    }

    internal int ReadFromBuffer(byte[] buffer, int offset)
    {
        int length = 0;
        // At least two bytes are needed for the raw code.
        if ((offset + 2) > buffer.Length)
        {
            throw new ArgumentOutOfRangeException("");
        }
        this.m_rawValue = BitConverter.ToUInt16(buffer, offset);
        offset += 2;
        // When the buffer ends right after the code, this returns a position one past the end and
        // leaves the operand unchanged.
        if ((offset + 1) > buffer.Length)
        {
            return (offset + 1);
        }
        if (this.GetOperandSize() != WordSprmOperandSize.Variable)
        {
            length = SizeOfOperand(this.GetOperandSize());
        }
        else if (this.m_rawValue != 0xd608)
        {
            length = buffer[offset];
            offset++;
        }
        else
        {
            // The 0xd608 code carries a two-byte length prefix instead of one byte.
            if ((offset + 2) > buffer.Length)
            {
                throw new ArgumentOutOfRangeException("");
            }
            // The prefix stores the operand length plus one, so a prefix of 6 yields 5 bytes. A
            // prefix of 0 yields -1, which the check below rejects.
            length = BitConverter.ToUInt16(buffer, offset) - 1;
            offset += 2;
        }
        // This rejects a negative length and any operand that would run past the end of the
        // buffer.
        if ((length < 0) || (length > (buffer.Length - offset)))
        {
            throw new ArgumentOutOfRangeException("");
        }
        this.m_operand = new byte[length];
        Array.Copy(buffer, offset, this.m_operand, 0, this.m_operand.Length);
        offset += length;
        // Returns the offset just past the operand, so a caller can read the next record from
        // there.
        return offset;
    }

    internal WordSprmOptionType GetOptionType()
    {
        // Treats the whole 16-bit code, not a single bit field, as the option value.
        return (WordSprmOptionType) this.m_rawValue;
    }

    internal void ReadFromStream(Stream stream)
    {
        int length = 0;
        byte[] buffer = new byte[2];
        stream.Read(buffer, 0, 2);
        this.m_rawValue = BitConverter.ToUInt16(buffer, 0);
        if (this.GetOperandSize() != WordSprmOperandSize.Variable)
        {
            length = SizeOfOperand(this.GetOperandSize());
        }
        else if (this.m_rawValue != 0xd608)
        {
            // ReadByte returns -1 at end of stream; the negative-length check below turns that
            // into an exception.
            length = stream.ReadByte();
        }
        else
        {
            stream.Read(buffer, 0, 2);
            length = BitConverter.ToUInt16(buffer, 0) - 1;
        }
        if (length < 0)
        {
            throw new ArgumentOutOfRangeException("");
        }
        this.m_operand = new byte[length];
        int total = 0;
        // Stream.Read may return fewer bytes than requested, so the loop keeps reading until the
        // operand is full and throws if the stream ends first.
        while (total < length)
        {
            int read = stream.Read(this.m_operand, total, length - total);
            if (read <= 0)
            {
                throw new EndOfStreamException();
            }
            total += read;
        }
    }

    internal override int WriteTo(byte[] buffer, int offset)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException("");
        }
        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException("");
        }
        // Room is checked against GetSize, which includes the code, any length prefix and the
        // operand.
        if ((offset + this.GetSize()) > buffer.Length)
        {
            throw new ArgumentOutOfRangeException("");
        }
        int start = offset;
        BitConverter.GetBytes(this.m_rawValue).CopyTo(buffer, offset);
        offset += 2;
        if (this.GetOperandSize() == WordSprmOperandSize.Variable)
        {
            if (this.m_rawValue != 0xd608)
            {
                // The one-byte prefix keeps only the low 8 bits of the operand length.
                byte length = (byte) this.m_operand.Length;
                buffer[offset++] = length;
            }
            else
            {
                // This mirrors ReadFromBuffer by writing the length plus one, in BitConverter's
                // byte order.
                byte[] lengthBytes = BitConverter.GetBytes((ushort) (this.m_operand.Length + 1));
                buffer[offset++] = lengthBytes[0];
                buffer[offset++] = lengthBytes[1];
            }
        }
        if (this.m_operand == null)
        {
            return (offset - start);
        }
        this.m_operand.CopyTo(buffer, offset);
        // Returns the number of bytes written, counted from the original offset.
        return (offset - start) + this.m_operand.Length;
    }

    internal int WriteTo(BinaryWriter writer, Stream stream)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        // The count is measured from stream.Position before and after writing, so stream should be
        // the one the writer writes to.
        int position = (int) stream.Position;
        writer.Write(this.m_rawValue);
        if (this.GetOperandSize() == WordSprmOperandSize.Variable)
        {
            if (this.m_rawValue != 0xd608)
            {
                byte length = (byte) this.m_operand.Length;
                writer.Write(length);
            }
            else
            {
                ushort length = (ushort) (this.m_operand.Length + 1);
                writer.Write(length);
            }
        }
        if (this.m_operand == null)
        {
            // A missing operand is written as zeros of the fixed operand size.
            this.m_operand = new byte[SizeOfOperand(this.GetOperandSize())];
        }
        writer.Write(this.m_operand);
        return (int) (stream.Position - position);
    }

    internal WordSprm Clone()
    {
        // GetOperandBytes may allocate a default operand here. Clone returns null only when the
        // operand is still null after that.
        if (this.GetOperandBytes() == null)
        {
            return null;
        }
        WordSprm clone = new WordSprm();
        clone.SetRawFlags(this.GetRawFlags());
        if (this.OperandLength() > 0)
        {
            // The clone gets its own array only for a non-empty operand, so a zero-length operand
            // leaves the clone's operand null.
            clone.SetOperandBytes(new byte[this.OperandLength()]);
        }
        if (clone.GetOperandBytes() != null)
        {
            this.GetOperandBytes().CopyTo(clone.GetOperandBytes(), 0);
        }
        return clone;
    }

    internal static int SizeOfOperand(WordSprmOperandSize operandSize)
    {
        switch (operandSize)
        {
            case WordSprmOperandSize.OneBit:
            case WordSprmOperandSize.OneByte:
                return 1;

            case WordSprmOperandSize.TwoBytes:
            case WordSprmOperandSize.TwoBytes2:
            case WordSprmOperandSize.TwoBytes3:
                return 2;

            case WordSprmOperandSize.FourBytes:
                return 4;

            case WordSprmOperandSize.Variable:
                // -1 marks the variable size; readers then take the real length from the length
                // prefix.
                return -1;

            case WordSprmOperandSize.ThreeBytes:
                return 3;
        }
        // An undefined size code has no operand length and throws.
        throw new ArgumentOutOfRangeException("");
    }

    /// <summary>
    /// Splits a raw code into type and operand size without creating an instance.
    /// </summary>
    internal static void Decode(int rawValue, out WordSprmType sprmType, out WordSprmOperandSize operandSize)
    {
        sprmType = (WordSprmType) BinaryIoHelper.ExtractIntBits(rawValue, TypeMask, TypeShift);
        int size = BinaryIoHelper.ExtractIntBits(rawValue, SizeMask, SizeShift);
        operandSize = (WordSprmOperandSize) size;
    }

    /// <summary>
    /// Adds 2 for the code, 1 for a variable-size prefix and 1 more for the 0xd608 code. For a
    /// variable code other than 0xd608 with a 5-byte operand, the result is 2 + 1 + 5 = 8.
    /// </summary>
    private short ComputeSize()
    {
        int size = 2;
        if (this.GetOperandSize() == WordSprmOperandSize.Variable)
        {
            size++;
        }
        if (this.m_rawValue == 0xd608)
        {
            size++;
        }
        return (short) (size + ((this.GetOperandBytes() != null) ? this.m_operand.Length : 0));
    }

    /// <summary>
    /// The size is computed on the first call and cached in m_size; later calls return the cached
    /// value.
    /// </summary>
    internal override int GetSize()
    {
        if (this.m_size == 0x7fff)
        {
            this.m_size = this.ComputeSize();
        }
        return this.m_size;
    }

    internal int OperandLength()
    {
        if (this.m_operand == null)
        {
            return 0;
        }
        return this.m_operand.Length;
    }

    /// <summary>
    /// Lazily creates a zeroed operand of the default length when none exists yet.
    /// </summary>
    internal byte[] GetOperandBytes()
    {
        if ((this.m_defaultOperandLength > 0) && (this.m_operand == null))
        {
            this.m_operand = new byte[this.m_defaultOperandLength];
        }
        return this.m_operand;
    }

    internal int GetRawFlags()
    {
        return this.m_rawValue;
    }

    internal void SetRawFlags(int value)
    {
        this.m_rawValue = (ushort) value;
    }

    internal ushort GetRawValue()
    {
        return this.m_rawValue;
    }

    internal void SetRawValue(ushort value)
    {
        this.m_rawValue = value;
    }

    internal void SetOperandBytes(byte[] value)
    {
        this.m_operand = value;
    }

    /// <summary>
    /// Any nonzero first byte counts as true; an empty or missing operand counts as false.
    /// </summary>
    internal bool IsOperandTrue()
    {
        if (this.OperandLength() > 0)
        {
            return (this.m_operand[0] != 0);
        }
        return false;
    }

    internal void SetOperandBool(bool value)
    {
        // The array takes the fixed operand size, and only its first byte carries the value.
        this.m_operand = new byte[SizeOfOperand(this.GetOperandSize())];
        this.m_operand[0] = value ? ((byte) 1) : ((byte) 0);
    }

    internal byte GetOperandByte()
    {
        if (this.OperandLength() > 0)
        {
            return this.GetOperandBytes()[0];
        }
        return 0;
    }

    internal void SetOperandByte(byte value)
    {
        // The operand is replaced by a one-byte array only when the value differs.
        if (this.GetOperandByte() != value)
        {
            byte[] buffer = new byte[1];
            buffer[0] = value;
            this.SetOperandBytes(buffer);
        }
    }

    internal uint GetOperandUInt32()
    {
        // Returns 0 unless the operand is exactly 4 bytes. For example, a 2-byte operand reads as
        // 0 here. Bytes are decoded in BitConverter's machine byte order.
        if (this.OperandLength() == 4)
        {
            return BitConverter.ToUInt32(this.GetOperandBytes(), 0);
        }
        return 0;
    }

    internal void SetOperandUInt32(uint value)
    {
        // The comparison uses the getter, so setting 0 on an operand whose length is not 4 leaves
        // it unchanged.
        if (this.GetOperandUInt32() != value)
        {
            this.SetOperandBytes(BitConverter.GetBytes(value));
        }
    }

    internal int GetOperandInt32()
    {
        // Returns 0 unless the operand is exactly 4 bytes.
        if (this.OperandLength() == 4)
        {
            return BitConverter.ToInt32(this.GetOperandBytes(), 0);
        }
        return 0;
    }

    internal void SetOperandInt32(int value)
    {
        // As with the unsigned setter, setting 0 on an operand whose length is not 4 is skipped.
        if (this.GetOperandInt32() != value)
        {
            this.SetOperandBytes(BitConverter.GetBytes(value));
        }
    }

    internal short GetOperandInt16()
    {
        // Returns 0 unless the operand is exactly 2 bytes.
        if (this.OperandLength() == 2)
        {
            return BitConverter.ToInt16(this.GetOperandBytes(), 0);
        }
        return 0;
    }

    internal void SetOperandInt16(short value)
    {
        // Setting 0 on an operand whose length is not 2 is skipped because the getter already
        // returns 0.
        if (this.GetOperandInt16() != value)
        {
            this.SetOperandBytes(BitConverter.GetBytes(value));
        }
    }

    internal ushort GetOperandUInt16()
    {
        // Returns 0 unless the operand is exactly 2 bytes.
        if (this.OperandLength() == 2)
        {
            return BitConverter.ToUInt16(this.GetOperandBytes(), 0);
        }
        return 0;
    }

    internal void SetOperandUInt16(ushort value)
    {
        // The new 2-byte array replaces the operand only when the value differs from the current
        // reading.
        if (this.GetOperandUInt16() != value)
        {
            this.SetOperandBytes(BitConverter.GetBytes(value));
        }
    }

    internal byte[] GetOperandData()
    {
        // Goes through GetOperandBytes, so it can allocate a default operand as a side effect.
        return this.GetOperandBytes();
    }

    internal void SetOperandData(byte[] value)
    {
        // Stores the given array itself as the operand, without copying it.
        this.SetOperandBytes(value);
    }
}
