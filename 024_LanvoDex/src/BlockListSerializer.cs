/*
 * Serializes a fixed-size block: offsets (one more than the block count), then that many short
 * values, zero padding to byte 511, then the count. Read fetches the trailing count first to size
 * both lists.
 */
using System;
using System.IO;
using System.Collections;

using LanvoDex.Actions;

internal partial class BlockListSerializer : SerializableBase
{
	public BlockListSerializer()
	{
		urc = new ArrayList();
		urd = new ArrayList();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ArrayList ShortItems()
	{
		return urc;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ArrayList LongItems()
	{
		return urd;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal short GetBlockCount()
	{
		return ure;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetBlockCount(short count)
	{
		ure = count;
	}

	protected override void Read(BinaryReader reader)
	{
		// The count sits after the 511-byte region, so it is read first before moving back to the
		// lists.
		reader.BaseStream.Position += 511;
		SetBlockCount(PrimitiveIO.hvu(reader));
		reader.BaseStream.Position -= 512;
		// The <= reads one extra long, so a count of 2 reads 3 longs and 2 shorts.
		for (short index = 0; index <= GetBlockCount(); index++)
		{
			LongItems().Add(PrimitiveIO.hvv(reader));
		}
		for (short index = 0; index < GetBlockCount(); index++)
		{
			ShortItems().Add(PrimitiveIO.hvu(reader));
		}
	}

	protected override void Write(BinaryWriter writer)
	{
		// Write throws unless the lists have that same shape.
		if (LongItems().Count - 1 != ShortItems().Count)
		{
			throw new Exception(PdfNamedAction.b("\u0109\uec0a\uee74\uf0e2\uf168\uf30c\uf450\uf69a\uf710\ufa2e\ufb2c\ufe8a\ufc68\ufe32\ufd38\ufb86", 19));
		}
		if (ShortItems().Count != GetBlockCount())
		{
			throw new Exception(PdfNamedAction.b("\u0109\uec0a\uee74\uf0e2\uf168\uf30c\uf450\uf69a\uf710\ufa2e\ufb2c\ufe8a\ufc68\ufe32\ufd38\ufb86", 19));
		}
		long start = writer.BaseStream.Position;
		foreach (long offset in LongItems())
		{
			PrimitiveIO.hvu(writer, offset);
		}
		foreach (short value in ShortItems())
		{
			PrimitiveIO.hvu(writer, value);
		}
		short written = (short)(writer.BaseStream.Position - start);
		// The lists must stay under 511 bytes so the count lands at its fixed offset.
		if (written >= 511)
		{
			throw new Exception(PdfNamedAction.b("\u0109\uec0a\uee68\uf0e2\uf16e\uf336\uf458\uf6b0\ufb08\ufa26\ufb8a\ufe80\ufc22\ufe18\ufa22\uf7e8\uf344\uf63c\uf662\uf436", 19));
		}
		// Writing 40 bytes would add 471 zero bytes here.
		writer.Write(new byte[511 - written]);
		PrimitiveIO.hvu(writer, GetBlockCount());
	}
}
