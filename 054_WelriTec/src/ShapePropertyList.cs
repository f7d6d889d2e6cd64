/*
 * Reads and writes a list of shape properties, kept in a sorted list keyed by each property's
 * iyq() value. Each entry is a 16-bit header and a 32-bit value. Entries flagged complex have
 * extra data stored after the whole header table. So both reading and writing take two passes:
 * first the headers, then that extra data in list order.
 */
using System.IO;
using WelriTec.Fields.Shape;

internal class ShapePropertyList : SortedIntegerList
{
	internal void Insert(ShapeProperty property) 
	{
		Add(property.iyq(), property);
	}

	internal void InsertIntValue(int propertyId, int value)
	{
		Insert(new IntProperty(propertyId, value));
	}

	internal void InsertStringValue(int propertyId, string value)
	{
		Insert(new StringProperty(propertyId, value));
	}

	internal void ReadProperties(BinaryReader reader, int count, IReportWriter writer)
	{
		for (int i = 0; i < count; ++i)
		{
			ushort header = reader.ReadUInt16();
			// The low 14 bits give the id and bit 0x8000 marks complex; bit 0x4000 is not used
			// when reading.
			int propertyId = header & 0x3FFF;
			bool isComplex = (header & 0x8000) != 0;
			int value = reader.ReadInt32();

			ShapeProperty property;
			if (!isComplex)
			{
				property = new IntProperty(propertyId, value);
			}
			else
			{
				// Clearing the low six bits groups ids in blocks of 64, e.g. 0x1C6 becomes 0x1C0.
				int id = propertyId & ~0x3F;
				switch (id)
				{
					case 0x1C0:
					case 0x540:
					case 0x580:
					case 0x5C0:
					case 0x600:
					case 0x640:
						property = CreateComplexProperty(propertyId, value, writer);
						break;
					default:
						property = CreateProperty(propertyId, value, writer);
						break;
				}
			}

			if (property != null)
				Insert(property);
		}

		// The extra data is read in list order, so it must match the order WriteProperties emits
		// it.
		for (int k = 0; k < Count; ++k)
		{
			ShapeProperty property = (ShapeProperty)GetByIndex(k);
			if (property.__nd4735e3a265e16eee03f5971())
				((RecordBase)property).__n5feceb66ffc86f38d952786c(reader);
		}
	}

	private static ShapeProperty CreateComplexProperty(int propertyId, int value, IReportWriter writer)
	{
		int id = propertyId & ~0x3F;
		// Only in group 0x1C0 does the key equal the id. For example, 0x546 in group 0x540 gives
		// 0x8C6, which matches no case and falls to ByteBlockRecord.
		int key = propertyId + (id - 0x1C0);
		switch (key)
		{
			case 0x1C6:
				return new StringProperty(propertyId, value);
			case 0x1CF:
				return new BinaryArrayTable(propertyId, value);
		}

		return new ByteBlockRecord(propertyId, value);
	}

	private static ShapeProperty CreateProperty(int propertyId, int value, IReportWriter writer) 
	{
		// Reached only for complex ids outside the groups listed above; any id not listed becomes
		// a ByteBlockRecord.
		switch (propertyId)
		{
			case 0xC0:
			case 0xC5:
			case 0x105:
			case 0x110:
			case 0x187:
			case 0x380:
			case 0x381:
			case 0x38D:
			case 0x38E:
			case 0x397:
			case 0x39A:
			case 0x781:
			case 0x782:
			case 0x783:
			case 0x784:
			case 0x785:
			case 0x786:
			case 0x787:
			case 0x788:
				return new StringProperty(propertyId, value);
			case 0x30C:
				return new ColorProperty(propertyId, value);
			case 0x145:
			case 0x146:
			case 0x151:
			case 0x152:
			case 0x155:
			case 0x156:
			case 0x157:
			case 0x197:
			case 0x383:
			case 0x504:
			case 0x508:
				return new BinaryArrayTable(propertyId, value);

			case 0x382:
				return new ArrayProperty(propertyId, value);
			
			case 0x700:
				return new EmbeddedPayloadRecord(propertyId, value);
		}

		return new ByteBlockRecord(propertyId, value);
		
	}

	internal int WriteProperties(BinaryWriter writer)
	{
		int startPosition = (int)writer.BaseStream.Position;

		for (int i = 0; i < Count; ++i)
		{
			ShapeProperty property = (ShapeProperty)GetByIndex(i);
			int header = property.iyq();
			// Ids listed in IsSharedProperty also get bit 0x4000 on write.
			if (IsSharedProperty(property.iyq()))
				header |= 0x4000;
			if (property.__nd4735e3a265e16eee03f5971())
				header |= 0x8000;

			writer.Write((short)header);

			int value;
			// For complex entries, the header slot holds the record's iys() value instead of the
			// plain value.
			if (property.__nd4735e3a265e16eee03f5971())
				value = ((RecordBase)property).iys();
			else
				value = property.__n6b86b273ff34fce19d6b804e();
			writer.Write(value);
		}

		for (int k = 0; k < Count; ++k)
		{
			ShapeProperty property = (ShapeProperty)GetByIndex(k);
			if (!property.__nd4735e3a265e16eee03f5971())
				continue;

			((RecordBase)property).__n5feceb66ffc86f38d952786c(writer);
		}

		// Returns the number of bytes written, both passes included.
		return (int)writer.BaseStream.Position - startPosition;
	}

	private static bool IsSharedProperty(int propertyId) {
		switch (propertyId)
		{
			case 0x104:
			case 0x105:
			case 0x186:
			case 0x187:
			case 0x1C5:
			case 0x1C6:
				return true;

		}
		return false;
	}
}
