/*
 * Fixed 34-byte header whose fields sit at explicit offsets that match the order in which Read and
 * Write walk through them. Read fills every field from a byte array starting at a given offset,
 * and Write stores them back in the same order and returns RecordSize.
 */
using System;
using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Explicit), CLSCompliant(false)]
	internal class FixedBlipHeader : BinaryHelper2
	{
		/// <summary>
		/// Seven 2-byte fields reach 14, a 4-byte int reaches 18, two single bytes reach 20, two
		/// words reach 24, two dwords reach 32 and the final word brings the total to 34.
		/// </summary>
		internal const int RecordSize = 34;

        [FieldOffset(0)]
        internal ushort Word0;
        [FieldOffset(2)]
        internal ushort Word1;
        [FieldOffset(4)]
        internal ushort Word2;
        [FieldOffset(6)]
        internal ushort Word3;
        [FieldOffset(8)]
        internal short Word4;
        [FieldOffset(10)]
        internal ushort Word5;
        [FieldOffset(12)]
        internal ushort Word6;
        /// <summary>
        /// Four bytes wide, so the next field starts at 18 rather than 16.
        /// </summary>
        [FieldOffset(14)]
        internal int Word7;
        /// <summary>
        /// The two single bytes are copied directly without a helper, each advancing offset by one.
        /// </summary>
        [FieldOffset(18)]
        internal byte Byte0;
        [FieldOffset(19)]
        internal byte Byte1;
        [FieldOffset(20)]
        internal ushort Word8;
        [FieldOffset(22)]
        internal ushort Word9;
        [FieldOffset(24)]
        internal uint Dword0;
        [FieldOffset(28)]
        internal uint Dword1;
        [FieldOffset(32)]
        internal ushort Word10;

        internal override int Size
        {
            get { return RecordSize; }
        }

        /// <summary>
        /// Offset is passed by value, so the caller's position does not move; callers advance by
        /// Size themselves.
        /// </summary>
        internal override void Read(byte[] data, int offset)
        {
            Word0 = BinaryHelper2.ReadUInt16(data, ref offset);
            Word1 = BinaryHelper2.ReadUInt16(data, ref offset);
            Word2 = BinaryHelper2.ReadUInt16(data, ref offset);
            Word3 = BinaryHelper2.ReadUInt16(data, ref offset);
            Word4 = BinaryHelper2.ReadInt16(data, ref offset);
            Word5 = BinaryHelper2.ReadUInt16(data, ref offset);
            Word6 = BinaryHelper2.ReadUInt16(data, ref offset);
            Word7 = BinaryHelper2.ReadInt32(data, ref offset);
            Byte0 = data[offset]; offset++;
            Byte1 = data[offset]; offset++;
            Word8 = BinaryHelper2.ReadUInt16(data, ref offset);
            Word9 = BinaryHelper2.ReadUInt16(data, ref offset);
            Dword0 = BinaryHelper2.ReadUInt32(data, ref offset);
            Dword1 = BinaryHelper2.ReadUInt32(data, ref offset);
            Word10 = BinaryHelper2.ReadUInt16(data, ref offset);
        }

        /// <summary>
        /// The array must hold at least offset plus 34 bytes.
        /// </summary>
        internal override int Write(byte[] data, int offset)
        {
            BinaryHelper2.Write(data, ref offset, Word0);
            BinaryHelper2.Write(data, ref offset, Word1);
            BinaryHelper2.Write(data, ref offset, Word2);
            BinaryHelper2.Write(data, ref offset, Word3);
            BinaryHelper2.Write(data, ref offset, Word4);
            BinaryHelper2.Write(data, ref offset, Word5);
            BinaryHelper2.Write(data, ref offset, Word6);
            BinaryHelper2.Write(data, ref offset, Word7);
            data[offset] = Byte0; offset++;
            data[offset] = Byte1; offset++;
            BinaryHelper2.Write(data, ref offset, Word8);
            BinaryHelper2.Write(data, ref offset, Word9);
            BinaryHelper2.Write(data, ref offset, Dword0);
            BinaryHelper2.Write(data, ref offset, Dword1);
            BinaryHelper2.Write(data, ref offset, Word10);
            // Returns the fixed size, not the advanced offset.
            return RecordSize;
        }
	}
