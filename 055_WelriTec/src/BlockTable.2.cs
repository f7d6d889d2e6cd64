/*
 * Parses and writes a binary table that pairs a list of uint values with a list of fixed-stride
 * Block records. Read derives the block count from the buffer length, copies count + 1 uints, then
 * reads one block every 8 bytes after them. Write emits a 1-byte marker and an int32 length before
 * the same two lists, and GetSize counts that 5-byte prefix too. Resize rebuilds both arrays with
 * the same count relationship.
 */
using System;
using System.Collections.Generic;
using System.Text;

[CLSCompliant(false)]
internal class BlockTable : BinaryStructure
{
	private uint[] propertyIdOffsets;

	private Block[] propertyIndexes;

	internal BlockTable()
	{
	}

	internal BlockTable(byte[] A_0) : base(A_0)
	{
	}

	internal override void Read(byte[] A_0)
	{
		int size = A_0.Length;
		// Each block adds 12 bytes (a 4-byte uint plus an 8-byte block) over one extra leading
		// uint, so a 40-byte buffer gives (40-4)/12 = 3 blocks: 4 uints in bytes 0..15, then
		// blocks at 16, 24 and 32.
		int num = (size - 4) / 12;
		propertyIdOffsets = new uint[num + 1];
		propertyIndexes = new Block[num];
		int num2 = (num + 1) * 4;
		Buffer.BlockCopy(A_0, 0, propertyIdOffsets, 0, num2);
		int num3 = num2;
		int num4 = 0;
		while (num4 < num)
		{
			propertyIndexes[num4] = new Block();
			propertyIndexes[num4].Read(A_0, num3);
			num4++;
			num3 += 8;
		}
	}

	internal override int Write(byte[] A_0, int A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("͓ྙ௝ིྵ\ued2a\uf32f翱૳纵\uaf37", 9));
		}
		int num2 = GetSize();
		if (A_1 < 0)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("͓ྙ௝ིྵ\ued2a\uf32f翱૳纵\uaf37", 9));
		}
		if (A_1 + num2 > A_0.Length)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("͓ྙ௝ིྵ\ued2a\uf32f翱૳纵\uaf37", 9));
		}
		int num = A_1;
		A_0[A_1++] = 2;
		// The stored length excludes the marker byte and the length field itself.
		BitConverter.GetBytes(num2 - 1 - 4).CopyTo(A_0, A_1);
		A_1 += 4;
		// With no blocks, only the 5-byte prefix is written.
		if (GetBlockCount() > 0)
		{
			int num5 = propertyIdOffsets.Length * 4;
			Buffer.BlockCopy(propertyIdOffsets, 0, A_0, A_1, num5);
			A_1 += num5;
			int num4 = 0;
			int count = GetBlockCount();
			while (num4 < count)
			{
				A_1 += propertyIndexes[num4].Write(A_0, A_1);
				num4++;
			}
		}
		// Returns the bytes written, measured from the starting offset.
		return A_1 - num;
	}

	internal uint[] GetAddresses()
	{
		return propertyIdOffsets;
	}

	internal Block[] GetBlocks()
	{
		return propertyIndexes;
	}

	internal override int GetSize()
	{
		int num = propertyIdOffsets.Length * 4 + 1 + 4;
		int num2 = 0;
		int num3 = propertyIndexes.Length;
		while (num2 < num3)
		{
			num += propertyIndexes[num2].GetSize();
			num2++;
		}
		return num;
	}

	internal int GetBlockCount()
	{
		if (propertyIndexes == null)
		{
			return 0;
		}
		return propertyIndexes.Length;
	}

	internal void Resize(int A_0)
	{
		int num3 = 17;
		if (A_0 < 0)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("͓ྙ௝ིྵ\ued2a\uf32f翱૳纵\uaf37", num3));
		}
		if (A_0 == GetBlockCount())
		{
			return;
		}
		// Existing uints and blocks are discarded rather than copied, so callers must refill them
		// after a size change.
		propertyIndexes = new Block[A_0];
		propertyIdOffsets = new uint[A_0 + 1];
		for (int num = 0; num < A_0; num++)
		{
			propertyIndexes[num] = new Block();
		}
	}
}
