/*
 * Holds one 16-bit value that is read and written as 2 bytes at a caller's offset, which ReadFrom
 * and WriteTo advance; GetFlag and SetFlag read and set bit 0 through BinaryHelper.
 */
using System;
using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Explicit), CLSCompliant(false)]
	internal struct ShortFlags
	{
		internal bool GetFlag()
		{
			return BinaryHelper.GetBit(value, HidHeading);
		}

		internal void SetFlag(bool flag)
		{
			value = (ushort)BinaryHelper.SetBit(value, HidHeading, flag);
		}

        internal int GetSize()
        {
            return SIZE;
        }

        internal void ReadFrom(byte[] data, ref int offset)
        {
            value = BinaryHelper2.ReadUInt16(data, ref offset);
        }

        internal void WriteTo(byte[] data, ref int offset)
        {
            BinaryHelper2.Write(data, ref offset, this.value);
        }

        [FieldOffset(0)]
        private ushort value;

        const int SIZE = 2;

        const int HidHeading = 0;
    }
