/*
 * Keeps shape property records sorted by the id each record returns from lds(), and reads and
 * writes them as a table of six-byte entries followed by trailing data. Each entry is a 16-bit
 * header, with the id in the low 14 bits and bit 0x8000 marking a record with extra data, then an
 * Int32 value. Extra data is read or written only after the whole table, in the list's sorted
 * order, so both sides must agree on that order.
 */
using WelriTec.Fields.Shape;
using System.IO;


class ShapeItemList : SortedIntegerList
{
    internal void AddItem(RecordBase item)
    {
		Add(item.lds(), item);
    }

    internal void AddIntPair(int id, int value)
    {
		this.AddItem(new FixedValueRecord(id, value));
    }

    internal void AddStringItem(int id, string value)
    {
		AddItem(new PairItem(id, value));
    }

    /// <summary>
    /// A non-binary blip yields only a FixedValueRecord holding the value from geu(). A binary
    /// blip's length becomes the record value, and its bytes are then passed through the record's
    /// own reader.
    /// </summary>
    internal static RecordBase CreateItem(int id, BlipBase blip)
	{
		bool isBinary = blip is BinaryBlip;
		int size;
		if (blip is BinaryBlip)
		{
			size = ((BinaryBlip)blip).Data.Length;
		}
		else
		{
			size = (int)(blip as BlipReference).geu();
		}

		if (!isBinary)
		{
			return new FixedValueRecord(id, size);
		}

		RecordBase result;
		switch (id & -64)
		{
		case 448:
		case 1344:
		case 1408:
		case 1472:
		case 1536:
		case 1600:
			result = CreateGroupedItem(id, size, null);
			break;
		default:
			result = CreateSimpleItem(id, size, (RenderOptions)null);
			break;
		}
		((IBinaryItem)result).__n5feceb66ffc86f38d952786c(new BinaryReader(new MemoryStream(((BinaryBlip)blip).Data)));
		return result;
	}

    internal void ReadItems(BinaryReader reader, int count, RenderOptions options)
	{
		for (int i = 0; i < count; i++)
		{
			int header = reader.ReadUInt16();
			// Bit 0x4000 is masked out here; it is only set on write.
			int id = header & 0x3FFF;
			bool isComplex = (header & 0x8000) != 0;
			int value = reader.ReadInt32();
			RecordBase item;
			if (!isComplex)
			{
				item = new FixedValueRecord(id, value);
			}
			else
			{
				// Masking with -64 clears the low six bits, so id 1350 falls in group 1344 and
				// goes to CreateGroupedItem.
				switch (id & -64)
				{
				case 448:
				case 1344:
				case 1408:
				case 1472:
				case 1536:
				case 1600:
					item = CreateGroupedItem(id, value, options);
					break;
				default:
					item = CreateSimpleItem(id, value, options);
					break;
				}
			}
			if (item != null)
			{
				this.AddItem(item);
			}
		}

		// This pass covers every record in the list in sorted order, not just those read in the
		// loop above.
		for (int index = 0; index < Count; index++)
		{
			RecordBase item = (RecordBase)GetByIndex(index);
			if (item.IsPlaceholder())
			{
				((IBinaryItem)item).__n5feceb66ffc86f38d952786c(reader);
			}
		}
	}

	private static RecordBase CreateGroupedItem(int id, int value, RenderOptions options)
    {
		int group = id & -64;
		// Maps an id from any group onto the 448 group. For example, 1350 in group 1344 gives 1350
		// - 896 = 454, a PairItem, and 1359 gives 463, a LongValueItem.
		int key = id - (group - 448);
		if (key == 454)
		{
			return new PairItem(id, value);
		}
		if (key == 463)
		{
			return new LongValueItem(id, value);
		}
		return new FallbackItem(id, value);
	}

	private static RecordBase CreateSimpleItem(int id, int value, RenderOptions options)
    {
		switch (id)
		{
		case 192:
		case 197:
		case 261:
		case 272:
		case 391:
		case 896:
		case 897:
		case 909:
		case 910:
		case 919:
		case 922:
		case 1921:
		case 1922:
		case 1923:
		case 1924:
		case 1925:
		case 1926:
		case 1927:
		case 1928:
			return new PairItem(id, value);
		case 325:
		case 326:
		case 337:
		case 338:
		case 341:
		case 342:
		case 343:
		case 407:
		case 899:
		case 1284:
		case 1288:
			return new LongValueItem(id, value);
		case 780:
			return new BlockItem(id, value);
		case 898:
			return new ListValueItem(id, value);
		case 1792:
			return new DataBlockItem(id, value);
		default:
			return new FallbackItem(id, value);
		}
	}

    internal int WriteItems(BinaryWriter writer)
    {
		// The return value is the byte count of the table plus the trailing data, measured from
		// the stream position.
		int start = (int)writer.BaseStream.Position;
		for (int index = 0; index < Count; index++)
		{
			RecordBase item = (RecordBase)GetByIndex(index);
			int header = item.lds();
			if (RequiresIdFlag(item.lds()))
			{
				header |= 0x4000;
			}
			if (item.IsPlaceholder())
			{
				header |= 0x8000;
			}
			writer.Write((short)header);
			int value;
			if (item.IsPlaceholder())
			{
				value = ((IBinaryItem)item).ldu();
			}
			else
			{
				value = item.Value();
			}
			writer.Write(value);
		}

		for (int index = 0; index < Count; index++)
		{
			RecordBase item = (RecordBase)GetByIndex(index);
			if (item.IsPlaceholder())
			{
				((IBinaryItem)item).__n5feceb66ffc86f38d952786c(writer);
			}
		}
		return (int)writer.BaseStream.Position - start;
	}

	private static bool RequiresIdFlag(int id)
    {
		switch (id)
		{
		case 260:
		case 261:
		case 390:
		case 391:
		case 453:
		case 454:
			return true;
		default:
			return false;
		}
	}
}
