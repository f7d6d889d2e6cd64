/*
 * Reads and writes a big-endian group laid out as a 16-bit flags value, a 16-bit item count, a
 * 32-bit alignment, then that many DataBlock3 items, each read or written with that alignment.
 * ReadFrom checks the count and alignment before it allocates any items. Write emits the same
 * fields in the same order. Recalculate resets the alignment from the version's encoded length.
 */
using System;

internal class BinaryRecordGroup : ContentSerializer
{
	private int alignment;

	private DataBlock3[] items;

	private int version;

	private ushort flags;

	internal static BinaryRecordGroup ReadFrom(BigEndianReader3 reader, int version)
	{
		BinaryRecordGroup group = new BinaryRecordGroup();
		group.version = version;
		group.flags = reader.ReadBigEndianUInt16();
		int num = reader.ReadBigEndianInt16();
		group.alignment = reader.ReadBigEndianInt32();
		// Rejects a negative count, or an alignment smaller than the encoded length for this
		// version, before the array is sized from the count.
		if (num < 0 || group.alignment < DataBlock3.GetEncodedLength(version))
		{
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("巖散㨯礱⼽爻灣慣⵺煟⽣漠漠漢⴨ıİℲ⁅淬杩慩졉ਫ਼孮琯楨⭟琯畯慮敭彴⩟湉敤睯呩慮楬䑤彃攩散漠漢戩牥樮档敯漢㺨渍渮筁禎潔苯獹汣䡥⭅漠洨楩䥧牦慡⵭潢观歴٭ઉൂݼ़爂ऄೂ", 7));
		}
		group.items = new DataBlock3[num];
		for (int i = 0; i < num; i++)
		{
			group.items[i] = DataBlock3.Read(reader, version, group.alignment);
		}
		return group;
	}

	internal override void Write(BigEndianWriter2 writer)
	{
		writer.WriteBigEndianUInt16(flags);
		// The item count goes out as 16 bits because ReadFrom reads it back with
		// ReadBigEndianInt16.
		writer.WriteBigEndianInt16(items.Length);
		writer.WriteBigEndianInt32(alignment);
		int num = 0;
		while (num < items.Length)
		{
			items[num].Write(writer, alignment);
			num++;
		}
	}

	internal void Recalculate()
	{
		// The version's encoded length is aligned down to a multiple of 4.
		alignment = DataUtilities.AlignDown(DataBlock3.GetEncodedLength(version), 4);
	}
}
