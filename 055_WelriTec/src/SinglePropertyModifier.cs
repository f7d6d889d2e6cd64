/*
 * Holds one property modifier: a 16-bit options word whose bit fields give an index, a special
 * flag, a type and an operand size, followed by an operand byte array. Instances are filled from a
 * byte array by Parse, from a stream by Read, or by setting options and the typed value
 * properties. Both Save overloads write them back in the same layout: options, an optional length
 * prefix, then the operand. The prefix appears only when OperandSize is Variable. It is one byte,
 * or two bytes holding the operand length plus one when options equals 54792.
 */
using System;
using System.IO;
using WelriTec.Core.Biff_Records;

[CLSCompliant(false)]
internal class SinglePropertyModifier : BaseWordRecord
{
    /// <summary>
    /// Bits 0 to 8 of options hold Ispmd, bit 9 is the special flag, bits 10 to 12 hold the type
    /// and bits 13 to 15 hold the operand size. Each mask below selects one of these ranges.
    /// </summary>
    private const int IspmdMask = 511;
    private const int IspmdShift = 0;
    private const int SpecialBit = 9;
    private const int TypeMask = 7168;
    private const int TypeShift = 10;
    private const int OperandSizeMask = 57344;
    private const int OperandSizeShift = 13;
    /// <summary>
    /// Setters AND the combined value with this so only the low 16 bits reach the ushort field.
    /// </summary>
    private const int UShortMask = 65535;

    private ushort options;
    /// <summary>
    /// The fixed operand size taken from OperandSize by the int constructor, used only to allocate
    /// Operand lazily. It is -1 for Variable and 0 when never set.
    /// </summary>
    private int operandLength;
    private byte[] operand;
    /// <summary>
    /// 32767 marks the cached encoded length as not yet computed; see Length.
    /// </summary>
    private short cachedLength = 32767;

    internal SinglePropertyModifier()
    {
    }

    internal SinglePropertyModifier(int options)
    {
        this.options = (ushort)options;
        // For a fixed size this is 1 to 4 bytes; GetOperandLength throws for an unknown size
        // value.
        operandLength = GetOperandLength(OperandSize);
    }

    internal SinglePropertyModifier(Stream stream)
    {
        Read(stream);
    }

    internal int Ispmd
    {
        get { return BaseWordRecord.GetBitsByMask((int)options, IspmdMask, IspmdShift); }
        set { options = (ushort)(BaseWordRecord.SetBitsByMask((int)options, IspmdMask, value << IspmdShift) & UShortMask); }
    }

    internal bool IsSpecial
    {
        get { return BaseWordRecord.GetBit((int)options, SpecialBit); }
        set { options = (ushort)(BaseWordRecord.SetBit((int)options, SpecialBit, value) & UShortMask); }
    }

    internal WordSprmType SprmType
    {
        get { return (WordSprmType)BaseWordRecord.GetBitsByMask((int)options, TypeMask, TypeShift); }
        set { options = (ushort)(BaseWordRecord.SetBitsByMask((int)options, TypeMask, (int)value << TypeShift) & UShortMask); }
    }

    internal WordSprmOperandSize OperandSize
    {
        get { return (WordSprmOperandSize)BaseWordRecord.GetBitsByMask((int)options, OperandSizeMask, OperandSizeShift); }
        set { options = (ushort)(BaseWordRecord.SetBitsByMask((int)options, OperandSizeMask, (int)value << OperandSizeShift) & UShortMask); }
    }

    /// <summary>
    /// Reports the length of the array actually held, not operandLength, and never allocates.
    /// </summary>
    internal int OperandLength
    {
        get
        {
            if (operand == null)
            {
                return 0;
            }
            return operand.Length;
        }
    }

    /// <summary>
    /// Reading Operand allocates a zeroed array of operandLength bytes when none is held yet, so a
    /// modifier built with a fixed size exposes a writable buffer. Otherwise it returns whatever is
    /// held, possibly null.
    /// </summary>
    internal byte[] Operand
    {
        get
        {
            if (operandLength > 0 && operand == null)
            {
                operand = new byte[operandLength];
            }
            return operand;
        }
        set { operand = value; }
    }

    internal bool BoolValue
    {
        get
        {
            if (OperandLength > 0)
            {
                return operand[0] != 0;
            }
            return false;
        }
        set
        {
            // The new operand is sized from OperandSize. A one-byte size gives a single byte
            // holding 1 or 0, and larger fixed sizes keep their remaining bytes zero.
            operand = new byte[GetOperandLength(OperandSize)];
            operand[0] = (byte)(value ? 1 : 0);
        }
    }

    internal byte ByteValue
    {
        get
        {
            if (OperandLength > 0)
            {
                return Operand[0];
            }
            return 0;
        }
        set
        {
            // The current value is compared first, and the operand is replaced by a new one-byte
            // array only when the value changes.
            if (ByteValue != value)
            {
                byte[] bytes = new byte[1];
                bytes[0] = value;
                Operand = bytes;
            }
        }
    }

    internal ushort UShortValue
    {
        get
        {
            // The typed getters read only when the operand length matches the type exactly, here 2
            // bytes, and return 0 otherwise. BitConverter uses the platform byte order.
            if (OperandLength == 2)
            {
                return BitConverter.ToUInt16(Operand, 0);
            }
            return 0;
        }
        set
        {
            // Setting a value equal to the current reading leaves the operand untouched. With no
            // operand, assigning 0 creates nothing, because the getter already reports 0.
            if (UShortValue != value)
            {
                Operand = BitConverter.GetBytes(value);
            }
        }
    }

    internal short ShortValue
    {
        get
        {
            if (OperandLength == 2)
            {
                return BitConverter.ToInt16(Operand, 0);
            }
            return 0;
        }
        set
        {
            if (ShortValue != value)
            {
                Operand = BitConverter.GetBytes(value);
            }
        }
    }

    internal int IntValue
    {
        get
        {
            // Same rule with four bytes: a 2-byte operand reads as 0 here, and setting a nonzero
            // int swaps in a new 4-byte array.
            if (OperandLength == 4)
            {
                return BitConverter.ToInt32(Operand, 0);
            }
            return 0;
        }
        set
        {
            if (IntValue != value)
            {
                Operand = BitConverter.GetBytes(value);
            }
        }
    }

    internal uint UIntValue
    {
        get
        {
            if (OperandLength == 4)
            {
                return BitConverter.ToUInt32(Operand, 0);
            }
            return 0u;
        }
        set
        {
            if (UIntValue != value)
            {
                Operand = BitConverter.GetBytes(value);
            }
        }
    }

    internal byte[] ByteArray
    {
        get { return Operand; }
        set { Operand = value; }
    }

    internal int OptionsValue
    {
        get { return options; }
        set { options = (ushort)value; }
    }

    internal ushort Options
    {
        get { return options; }
        set { options = value; }
    }

    internal override int Length
    {
        get
        {
            // Computed once by CalculateLength and then kept, so later changes to options or the
            // operand do not refresh it. Save(byte[], int) checks space against this value.
            if (cachedLength == 32767)
            {
                cachedLength = CalculateLength();
            }
            return cachedLength;
        }
    }

    /// <summary>
    /// Casts the whole options word, including the Ispmd and flag bits, not just the type field.
    /// </summary>
    internal WordSprmOptionType OptionType
    {
        get { return (WordSprmOptionType)options; }
    }

    /// <summary>
    /// Decodes one modifier starting at offset and returns the offset just past it. For example,
    /// with a fixed two-byte size at offset 0, the operand comes from bytes 2 and 3 and 4 is
    /// returned. With a Variable size and a length byte of 3, the operand is bytes 3 to 5 and 6 is
    /// returned.
    /// </summary>
    internal int Parse(byte[] data, int offset)
    {
        int length = 0;
        if (offset + 2 > data.Length)
        {
            throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.GetString("", 12));
        }
        options = BitConverter.ToUInt16(data, offset);
        offset += 2;
        // When the data ends right after the options word, the operand is left as it was and the
        // returned offset is one past the end.
        if (offset + 1 > data.Length)
        {
            return offset + 1;
        }
        if (OperandSize != WordSprmOperandSize.Variable)
        {
            length = GetOperandLength(OperandSize);
        }
        else if (options != 54792)
        {
            // Variable operands carry a one-byte length prefix, except for options 54792, whose
            // prefix is two bytes storing the length plus one.
            length = data[offset];
            offset++;
        }
        else
        {
            if (offset + 2 > data.Length)
            {
                throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.GetString("", 12));
            }
            // A stored value of 0 gives -1 here, which the check below rejects.
            length = BitConverter.ToUInt16(data, offset) - 1;
            offset += 2;
        }
        if (length < 0)
        {
            throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.GetString("", 12));
        }
        operand = new byte[length];
        // Only the bytes present are copied and the rest of the operand stays zero. The offset
        // still advances by the full length, so the returned offset can exceed data.Length.
        int available = Math.Max(0, Math.Min(length, data.Length - offset));
        Array.Copy(data, offset, operand, 0, available);
        offset += length;
        return offset;
    }

    /// <summary>
    /// Loops because Stream.Read may return fewer bytes than asked. A return of 0 before count
    /// bytes arrive raises EndOfStreamException.
    /// </summary>
    private static void ReadExactly(Stream stream, byte[] buffer, int count)
    {
        int total = 0;
        while (total < count)
        {
            int read = stream.Read(buffer, total, count - total);
            if (read <= 0)
            {
                throw new EndOfStreamException();
            }
            total += read;
        }
    }

    /// <summary>
    /// Mirrors Parse for a stream but requires every byte, throwing EndOfStreamException on short
    /// input instead of zero-filling.
    /// </summary>
    internal void Read(Stream stream)
    {
        int length = 0;
        byte[] buffer = new byte[2];
        ReadExactly(stream, buffer, 2);
        options = BitConverter.ToUInt16(buffer, 0);
        if (OperandSize != WordSprmOperandSize.Variable)
        {
            length = GetOperandLength(OperandSize);
        }
        else if (options != 54792)
        {
            length = stream.ReadByte();
            if (length < 0)
            {
                throw new EndOfStreamException();
            }
        }
        else
        {
            // The two-byte buffer used for options is reused for the long length prefix.
            ReadExactly(stream, buffer, 2);
            length = BitConverter.ToUInt16(buffer, 0) - 1;
        }
        if (length < 0)
        {
            throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.GetString("", 12));
        }
        operand = new byte[length];
        ReadExactly(stream, operand, length);
    }

    /// <summary>
    /// Writes options, the length prefix when needed and the operand at offset, and returns the
    /// number of bytes written. The space check relies on the cached Length.
    /// </summary>
    internal override int Save(byte[] data, int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.GetString("", 13));
        }
        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.GetString("", 13));
        }
        if (offset + Length > data.Length)
        {
            throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.GetString("", 13));
        }
        int start = offset;
        BitConverter.GetBytes(options).CopyTo(data, offset);
        offset += 2;
        if (OperandSize == WordSprmOperandSize.Variable)
        {
            if (options != 54792)
            {
                // The cast keeps only the low 8 bits, so the prefix holds operand.Length modulo
                // 256.
                byte shortLength = (byte)operand.Length;
                data[offset++] = shortLength;
            }
            else
            {
                // Stores the length plus one, the inverse of the subtraction in Parse and Read.
                ushort longLength = (ushort)(operand.Length + 1);
                byte[] lengthBytes = BitConverter.GetBytes(longLength);
                data[offset++] = lengthBytes[0];
                data[offset++] = lengthBytes[1];
            }
        }
        if (operand == null)
        {
            return offset - start;
        }
        operand.CopyTo(data, offset);
        return offset - start + operand.Length;
    }

    /// <summary>
    /// Writes the same layout through writer and returns the byte count from the change in
    /// stream.Position, so stream should be the stream that writer writes to.
    /// </summary>
    internal int Save(BinaryWriter writer, Stream stream)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.GetString("", 0));
        }
        int start = (int)stream.Position;
        writer.Write(options);
        if (OperandSize == WordSprmOperandSize.Variable)
        {
            if (options != 54792)
            {
                byte shortLength = (byte)operand.Length;
                writer.Write(shortLength);
            }
            else
            {
                ushort longLength = (ushort)(operand.Length + 1);
                writer.Write(longLength);
            }
        }
        if (operand == null)
        {
            // A missing operand is replaced by a zeroed array of the fixed size and kept on the
            // instance, so the full operand is still emitted.
            operand = new byte[GetOperandLength(OperandSize)];
        }
        writer.Write(operand);
        return (int)(stream.Position - start);
    }

    internal SinglePropertyModifier Clone()
    {
        // Returns null when Operand reads as null, that is, when no operand is held and the int
        // constructor set no fixed size.
        if (Operand == null)
        {
            return null;
        }
        // The copy gets the options word and its own array holding the operand's bytes. An empty
        // operand leaves the copy's operand null, and neither operandLength nor the cached length
        // is carried over.
        SinglePropertyModifier copy = new SinglePropertyModifier();
        copy.OptionsValue = OptionsValue;
        if (OperandLength > 0)
        {
            copy.Operand = new byte[OperandLength];
        }
        if (copy.Operand != null)
        {
            Operand.CopyTo(copy.Operand, 0);
        }
        return copy;
    }

    /// <summary>
    /// Maps a size code to its operand byte count. -1 marks Variable, whose length comes from a
    /// prefix, and any unlisted code throws.
    /// </summary>
    internal static int GetOperandLength(WordSprmOperandSize size)
    {
        switch (size)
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
                return -1;
            case WordSprmOperandSize.ThreeBytes:
                return 3;
        }
        throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.GetString("", 0));
    }

    /// <summary>
    /// Extracts the type and size fields from a raw options value without building an instance.
    /// </summary>
    internal static void Decode(int options, out WordSprmType type, out WordSprmOperandSize size)
    {
        type = (WordSprmType)BaseWordRecord.GetBitsByMask(options, TypeMask, TypeShift);
        int sizeValue = BaseWordRecord.GetBitsByMask(options, OperandSizeMask, OperandSizeShift);
        size = (WordSprmOperandSize)sizeValue;
    }

    /// <summary>
    /// Example: a Variable modifier whose options are not 54792, with a 3-byte operand, gives 2 + 1
    /// + 3 = 6. Options 54792 adds one more byte for its two-byte prefix.
    /// </summary>
    private short CalculateLength()
    {
        int length = 2;
        if (OperandSize == WordSprmOperandSize.Variable)
        {
            length++;
        }
        if (options == 54792)
        {
            length++;
        }
        int operandBytes = Operand == null ? 0 : operand.Length;
        return (short)(length + operandBytes);
    }
}
