/*
 * Reads and writes a list of property items: reading fills items that already exist from fixed
 * 18-byte records, and writing reports how many bytes it wrote.
 */
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using WelriTec.Core.DataStreamParser.Escher;

[DefaultMember("Item")]
internal class PropertyList : SizedItemList
{
	internal PropertyList()
		: base(30)
	{
	}

	[SpecialName]
	internal PropertyItem GetItem(int index)
	{
		return (PropertyItem)enw(index);
	}

	protected override object CreateItem(BinaryReader reader)
	{
		return new PropertyItem(reader);
	}

	internal void ReadItems(BinaryReader reader, int offset, int length)
	{
		reader.BaseStream.Position = offset;
		// Integer division drops a partial record, so a length of 40 gives 2 items; items 0 to
		// count-1 must already exist for GetItem to return them.
		int count = length / 18;
		for (int i = 0; i < count; i++)
		{
			GetItem(i).__n5feceb66ffc86f38d952786c(reader);
		}
	}

	internal int WriteItems(BinaryWriter writer)
	{
		int position = (int)writer.BaseStream.Position;
		for (int i = 0; i < enn(); i++)
		{
			PropertyItem item = GetItem(i);
			item.tio(writer);
		}
		return (int)writer.BaseStream.Position - position;
	}
}
