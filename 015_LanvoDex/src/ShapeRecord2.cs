/*
 * Reads and writes a flags word, an item count, a shared RecordCount and the items, each of which
 * is handled with that RecordCount.
 */
using System;

internal class ShapeRecord2 : EncoderBase
{
	internal int RecordCount;

	internal ShapeItem[] Items;

	internal int Tag;

	internal ushort Flags;

	internal static ShapeRecord2 Read(BinaryValueReader A_0, int A_1)
	{
		ShapeRecord2 record = new ShapeRecord2();
		record.Tag = A_1;
		record.Flags = A_0.ReadUnsignedShort();
		int num = A_0.ReadShort();
		record.RecordCount = A_0.ReadSignedInt();
		// A negative count, or a RecordCount below what ShapeItem.ᜀ gives for the tag, is rejected
		// before any item is read.
		if (num < 0 || record.RecordCount < ShapeItem.ᜀ(A_1))
		{
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 17));
		}
		record.Items = new ShapeItem[num];
		for (int c = 0; c < num; c++)
		{
			record.Items[c] = ShapeItem.ᜀ(A_0, A_1, record.RecordCount);
		}
		return record;
	}

	internal override void Write(BinaryOutput A_0)
	{
		A_0.ᜁ((int)this.Flags);
		A_0.ᜃ(this.Items.Length);
		A_0.ᜂ(this.RecordCount);
		for (int i = 0; i < this.Items.Length; i++)
		{
			this.Items[i].ᜀ(A_0, this.RecordCount);
		}
	}

	internal void UpdateRecordCount()
	{
		// The result depends only on Tag, so it needs recomputing after Tag changes.
		this.RecordCount = NameComparer.ᜀ((long)ShapeItem.ᜀ(this.Tag), 4);
	}
}
