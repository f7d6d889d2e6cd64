/*
 * Reads a record body made of a run of 32-bit offsets followed by one fewer 16-bit lengths, keeps
 * both arrays, and reports their combined byte size; every constructor passes its input straight
 * to the base record.
 */
using System;
using System.IO;

[CLSCompliant(false)]
internal class OffsetTable : EscherRecordBase
{
	private int[] offsets;
	private ushort[] lengths;

	internal OffsetTable()
	{}
	internal OffsetTable(byte[] data)
		: base(data)
	{}
	internal OffsetTable(byte[] data, int offset)
		: base(data, offset)
	{}
	internal OffsetTable(byte[] data, int offset, int length)
		: base(data, offset, length)
	{}
	internal OffsetTable(Stream stream, int length)
		: base(stream, length)
	{}

	internal override void Load(byte[] array, int offset, int quantity)
	{
		if (array == null)
		{
			throw new ArgumentNullException("array");
		}
		if (offset < 0)
		{
			throw new ArgumentOutOfRangeException("offset", "Non-negative number required.");
		}
		// An offset past the last element is rejected even when quantity is zero.
		if (offset > (array.Length - 1))
		{
			throw new ArgumentOutOfRangeException("offset", "Non-negative number required.");
		}
		if (quantity < 0)
		{
			throw new ArgumentOutOfRangeException("quantity");
		}
		if ((offset + quantity) > array.Length)
		{
			throw new ArgumentOutOfRangeException("quantity");
		}
		// A zero quantity leaves both arrays null rather than empty.
		if (quantity == 0)
		{
			this.lengths = null;
			this.offsets = null;
		}
		else
		{
			// Each length adds a 4-byte offset and a 2-byte length, plus one leading offset, so
			// quantity 16 gives sizeInt 2: three offsets in 12 bytes, then two lengths in 4 bytes;
			// any leftover bytes are ignored.
			int sizeInt = (quantity - 4) / 6;
			this.offsets = new int[sizeInt + 1];
			this.lengths = new ushort[sizeInt];
			int kofSize = ((sizeInt + 1) * 4);
			Buffer.BlockCopy(array, offset, this.offsets, 0, kofSize);
			offset += kofSize;
			Buffer.BlockCopy(array, offset, this.lengths, 0, (sizeInt * 2));
		}
	}

	internal int[] Offsets()
	{
		return this.offsets;
	}
	internal ushort[] Lengths()
	{
		return this.lengths;
	}
	internal override int ByteSize()
	{
		return (this.lengths.Length * 2) + (this.offsets.Length * 4);
	}
}
