/*
 * Models one property modifier of a binary document format: a 16-bit opcode whose bit fields hold
 * an index, a special flag, a type and an operand size, followed by operand bytes. ParseFrom (byte
 * buffer) and Read (stream) load it, and WriteTo (buffer) and Save (BinaryWriter) write it back,
 * all using the same layout of opcode, an optional length prefix, then the operand. The typed
 * accessors such as AsBool, AsUShort and AsInt view the operand bytes through BitConverter.
 * ComputeSize works out the serialized length once and caches it.
 */
using System;
using WelriTec.Core.Biff_Records;
using System.IO;

namespace WelriTec.Core
{
    [CLSCompliant(false)]
    internal class WordSprm : BinaryIoHelper
    {
        /// <summary>
        /// Opcode layout: bits 0 to 8 hold the index, bit 9 the special flag, bits 10 to 12 the
        /// type and bits 13 to 15 the operand size.
        /// </summary>
        private const int IndexMask = 511;
        private const int IndexShift = 0;
        private const int SpecialBit = 9;
        private const int TypeMask = 7168;
        private const int TypeShift = 10;
        private const int OperandSizeMask = 57344;
        private const int OperandSizeShift = 13;
        /// <summary>
        /// Setters mask their result to 16 bits before narrowing it to ushort.
        /// </summary>
        private const int WordMask = 65535;
        /// <summary>
        /// When its operand size is variable, this opcode has a two-byte length prefix holding the
        /// operand length plus one, not the usual one-byte prefix.
        /// </summary>
        private const ushort TableDefinitionSprmCode = 54792;

        private ushort rawValue;
        /// <summary>
        /// Operand length implied by the opcode, set only by the int constructor; the Data getter
        /// allocates this many zero bytes on first access. It is -1 for variable operands, so
        /// nothing is preallocated then.
        /// </summary>
        private int defaultLength;
        private byte[] data;
        /// <summary>
        /// short.MaxValue is the sentinel for a size not yet computed.
        /// </summary>
        short cachedSize = 32767;

        internal int SprmIndex
        {
            get
            {
                return BinaryIoHelper.ExtractIntBits(rawValue, IndexMask, IndexShift);
            }
            set
            {
                rawValue = (ushort)(BinaryIoHelper.ReplaceIntBits(rawValue, IndexMask, value << IndexShift) & WordMask);
            }
        }

        internal bool IsSpecial
        {
            get
            {
                return BinaryIoHelper.TestIntBit(rawValue, SpecialBit);
            }
            set
            {
                rawValue = (ushort)(BinaryIoHelper.SetIntBit(rawValue, SpecialBit, value) & WordMask);
            }
        }

        internal WordSprmType SprmType
        {
            get
            {
                return (WordSprmType)BinaryIoHelper.ExtractIntBits(rawValue, TypeMask, TypeShift);
            }
            set
            {
                rawValue = (ushort)(BinaryIoHelper.ReplaceIntBits(rawValue, TypeMask, (int)value << TypeShift) & WordMask);
            }
        }

        internal WordSprmOperandSize OperandSize
        {
            get
            {
                return (WordSprmOperandSize)BinaryIoHelper.ExtractIntBits(rawValue, OperandSizeMask, OperandSizeShift);
            }
            set
            {
                rawValue = (ushort)(BinaryIoHelper.ReplaceIntBits(rawValue, OperandSizeMask, (int)value << OperandSizeShift) & WordMask);
            }
        }

        internal int DataLength
        {
            get
            {
                // Reads the field directly, so unlike Data it never triggers the lazy allocation
                // and reports 0 until bytes exist.
                if (data == null)
                    return 0;
                return data.Length;
            }
        }

        internal byte[] Data
        {
            get
            {
                // Lazy allocation happens only for a positive defaultLength; otherwise a null
                // operand stays null.
                if (defaultLength > 0)
                {
                    if (data == null)
                        data = new byte[defaultLength];
                }
                return data;
            }

            set
            {
                data = value;
            }

        }

        internal bool AsBool
        {
            get
            {
                // Any nonzero first byte counts as true, and an empty operand reads as false.
                if (DataLength > 0)
                {
                    return data[0] != 0;
                }
                return false;
            }
            set
            {
                // The buffer is sized from the opcode's operand size, so with a FourBytes opcode
                // true becomes {1, 0, 0, 0}.
                data = new byte[OperandByteCount(OperandSize)];
                data[0] = (byte)(value ? 1 : 0);
            }
        }

        internal byte AsByte
        {
            get
            {
                if (DataLength > 0)
                {
                    return Data[0];
                }
                return 0;
            }
            set
            {
                // Data is only replaced when the value differs, so assigning 0 to an empty operand
                // leaves it empty.
                if (AsByte != value)
                {
                    byte[] arr = new byte[1];
                    arr[0] = value;
                    Data = arr;
                }
            }
        }

        internal ushort AsUShort
        {
            get
            {
                // The operand length must match exactly: a three-byte operand reads as 0 here.
                if (DataLength == 2)
                    return BitConverter.ToUInt16(Data, 0);
                return 0x0;
            }
            set
            {
                // GetBytes and ToUInt16 both use the platform byte order given by
                // BitConverter.IsLittleEndian, so a value set here reads back unchanged.
                if (AsUShort != value)
                    Data = BitConverter.GetBytes(value);
            }
        }

        internal Int16 AsShort
        {
            get
            {
                if (DataLength == 2)
                    return BitConverter.ToInt16(Data, 0);
                return 0;
            }
            set
            {
                if (AsShort != value)
                    Data = BitConverter.GetBytes(value);
            }
        }

        internal int AsInt
        {
            get
            {
                if (DataLength == 4)
                    return BitConverter.ToInt32(Data, 0);
                return 0;
            }
            set
            {
                if (AsInt != value)
                    Data = BitConverter.GetBytes(value);
            }
        }

        internal uint AsUInt
        {
            get
            {
                if (DataLength == 4)
                    return BitConverter.ToUInt32(Data, 0);
                return 0;
            }
            set
            {
                if (AsUInt != value)
                    Data = BitConverter.GetBytes(value);
            }
        }

        internal byte[] AsBytes
        {
            get
            {
                return Data;
            }
            set
            {
                Data = value;
            }
        }

        internal override int ComputeSize
        {
            get
            {
                if (cachedSize == 32767)
                    cachedSize = CalculateSize();
                return cachedSize;
            }
        }

        internal int RawValue
        {
            get
            {
                return rawValue;
            }
            set
            {
                // Narrowing keeps only the low 16 bits, so 0x12345 is stored as 0x2345.
                rawValue = (ushort)value;
            }
        }

        internal ushort RawWord
        {
            get
            {
                return rawValue;
            }
            set
            {
                rawValue = value;
            }
        }

        internal WordSprmOptionType SprmOption
        {
            get
            {
                // Casts the whole opcode, not one bit field, to the option enum.
                return (WordSprmOptionType)rawValue;
            }
        }

        internal WordSprm()
        {
        }

        internal WordSprm(int value)
        {
            rawValue = (ushort)value;
            // The operand size field is decoded from the opcode just stored, so e.g. a TwoBytes
            // opcode makes Data start as two zero bytes.
            defaultLength = OperandByteCount(OperandSize);
        }

        internal WordSprm(Stream stream)
        {
            Read(stream);
        }

        internal int ParseFrom(byte[] buffer, int offset)
        {
            int length = 0;
            // At least the two opcode bytes must fit in the buffer.
            if (offset + 2 > buffer.Length)
                throw new ArgumentOutOfRangeException("parameterName");
            rawValue = BitConverter.ToUInt16(buffer, offset);
            offset += 2;
            // With the opcode ending the buffer, no operand is read and the returned offset lies
            // one past the buffer end.
            if (offset + 1 > buffer.Length)
                return offset + 1;
            if (OperandSize == WordSprmOperandSize.Variable)
            {
                if (rawValue == TableDefinitionSprmCode)
                {
                    if (offset + 2 > buffer.Length)
                        throw new ArgumentOutOfRangeException("parameterName");
                    // The stored prefix counts one more than the operand, so a prefix of 11 gives
                    // a 10-byte operand; a prefix of 0 gives -1 and is rejected below.
                    length = BitConverter.ToUInt16(buffer, offset) - 1;
                    offset += 2;
                }
                else
                {
                    length = buffer[offset];
                    offset++;
                }
            }
            else
            {
                length = OperandByteCount(OperandSize);
            }

            if (length < 0)
                throw new ArgumentOutOfRangeException("parameterName");
            data = new byte[length];
            // Copies only the bytes present, so an operand cut off by the buffer end keeps zeros
            // in its missing tail.
            int available = Math.Min(length, Math.Max(0, buffer.Length - offset));
            if (available > 0)
                Array.Copy(buffer, offset, data, 0, available);

            // The offset advances by the full declared length even when fewer bytes were copied,
            // pointing at the next opcode.
            offset += length;
            return offset;
        }

        internal void Read(Stream stream)
        {
            int length = 0;
            byte[] flags = new byte[2];
            stream.Read(flags, 0, 2);
            rawValue = BitConverter.ToUInt16(flags, 0);
            // Same decoding as ParseFrom but from a stream position.
            if (OperandSize == WordSprmOperandSize.Variable)
            {
                if (rawValue == TableDefinitionSprmCode)
                {
                    stream.Read(flags, 0, 2);
                    length = BitConverter.ToUInt16(flags, 0) - 1;
                }
                else
                {
                    // ReadByte returns -1 at end of stream, which the negative-length check then
                    // rejects.
                    length = stream.ReadByte();
                }

            }
            else
            {
                length = OperandByteCount(OperandSize);
            }

            if (length < 0)
                throw new ArgumentOutOfRangeException("parameterName");
            data = new byte[length];
            stream.Read(data, 0, length);
        }

        internal override int WriteTo(byte[] buffer, int offset)
        {
            int start = 0;
            byte[] flags;
            if (buffer == null)
                throw new ArgumentNullException("parameterName");
            if (offset < 0)
                throw new ArgumentOutOfRangeException("parameterName");
            // The whole serialized form, as reported by ComputeSize, must fit from offset onward
            // before anything is written.
            if (offset + ComputeSize > buffer.Length)
                throw new ArgumentOutOfRangeException("parameterName");
            start = offset;
            BitConverter.GetBytes(rawValue).CopyTo(buffer, offset);
            offset += 2; // size of the opcode
            if (OperandSize == WordSprmOperandSize.Variable)
            {
                if (rawValue == TableDefinitionSprmCode)
                {
                    // Stores the operand length plus one, matching the minus one applied when
                    // reading.
                    ushort len = (ushort)(data.Length + 1);
                    flags = BitConverter.GetBytes(len);
                    buffer[offset++] = flags[0];
                    buffer[offset++] = flags[1];
                }
                else
                {
                    // Narrowing to byte keeps only the low eight bits, so a 300-byte operand would
                    // record 44.
                    byte len = (byte)data.Length;
                    buffer[offset++] = len;
                }
            }
            // Returns the count of bytes written: opcode, prefix if any, and operand.
            if (data == null)
                return offset - start;
            data.CopyTo(buffer, offset);
            return offset - start + data.Length;
        }

        internal int Save(BinaryWriter writer, Stream stream)
        {
            int start = 0;
            if (writer == null)
                throw new ArgumentNullException("parameterName");
            // The byte count is measured from stream.Position, so stream must be the one writer
            // writes to and must support Position.
            start = (int)stream.Position;
            writer.Write(rawValue);
            if (OperandSize == WordSprmOperandSize.Variable)
            {
                if (rawValue == TableDefinitionSprmCode)
                {
                    ushort len = (ushort)(data.Length + 1);
                    writer.Write(len);
                }
                else
                {
                    byte len = (byte)data.Length;
                    writer.Write(len);
                }
            }
            // A missing operand is replaced with zero bytes of the opcode's operand size, and this
            // buffer is kept in data.
            if (data == null)
                data = new byte[OperandByteCount(OperandSize)];
            writer.Write(data);
            return (int)(stream.Position - start);
        }

        internal WordSprm Clone()
        {
            WordSprm copy = null;
            // Reading Data may first allocate the default operand, so only an object with no
            // operand and no positive defaultLength clones to null.
            if (Data == null)
                return null;
            copy = new WordSprm();
            copy.RawValue = RawValue;
            // The copy receives its own array, so edits to either operand do not affect the other.
            if (DataLength > 0)
                copy.Data = new byte[DataLength];
            if (copy.Data != null)
                Data.CopyTo(copy.Data, 0);
            return copy;
        }

        internal static int OperandByteCount(WordSprmOperandSize operandSize)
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
                    // -1 marks a variable operand whose length comes from a prefix instead.
                    return -1;
                case WordSprmOperandSize.ThreeBytes:
                    return 3;
            }
            // Any enum value not listed above is rejected.
            throw new ArgumentOutOfRangeException("parameterName");
        }

        /// <summary>
        /// Splits an opcode value into its type and operand size fields without creating an
        /// instance.
        /// </summary>
        internal static void Decode(int value, out WordSprmType type, out WordSprmOperandSize operandSize)
        {
            type = (WordSprmType)(BinaryIoHelper.ExtractIntBits(value, TypeMask, TypeShift));
            int size = BinaryIoHelper.ExtractIntBits(value, OperandSizeMask, OperandSizeShift);
            operandSize = (WordSprmOperandSize)(size);
        }

        private Int16 CalculateSize()
        {
            // Starts with the two opcode bytes; a variable operand adds a one-byte prefix, and the
            // table definition opcode one more byte. For example, a variable operand of 5 bytes
            // gives 2 + 1 + 5 = 8.
            int size = 2;
            if (OperandSize == WordSprmOperandSize.Variable)
                size++;
            if (rawValue == TableDefinitionSprmCode)
                size++;
            // Reading Data here may allocate the default operand, so its length is included in the
            // size.
            return (Int16)(size + (Data == null ? 0 : data.Length));
        }

    }

}
