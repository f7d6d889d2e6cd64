/*
 * Reads and writes a table of groups: a 32-bit count, each group's own data, a second 32-bit value
 * kept unchanged, then the sub-entries of every group in group order. The sub-entries need a
 * second pass because each group's znj count, read in the first pass, sets how many go into its
 * zni array.
 */
using System.IO;
using System.Collections;

internal class GroupTable : RecordBase2
{
	private uint groupCount;

	private ArrayList groups;

	private uint reservedValue;

	public ArrayList Groups
	{
		get
		{
			return groups;
		}
		set
		{
			groups = value;
		}
	}

	protected override void ReadGroups(BinaryReader reader)
	{
		groupCount = reader.ReadUInt32();
		for (int i = 0; i < groupCount; i++)
		{
			GroupEntry group = new GroupEntry();
			group.__n5feceb66ffc86f38d952786c(reader);
			groups.Add(group);
		}
		reservedValue = reader.ReadUInt32();
		for (int i = 0; i < groupCount; i++)
		{
			for (int j = 0; j < ((GroupEntry)groups[i]).znj(); j++)
			{
				GroupSubEntry subEntry = new GroupSubEntry();
				subEntry.__n5feceb66ffc86f38d952786c(reader);
				((GroupEntry)groups[i]).zni()[j] = subEntry;
			}
		}
	}

	protected override void WriteGroups(BinaryWriter writer)
	{
		writer.Write(groupCount);
		foreach (GroupEntry group in groups)
		{
			group.__n353767b239099863e13ca954(writer);
		}
		writer.Write(reservedValue);
		// This loop uses the stored groupCount, so it must match the number of items in Groups.
		for (int i = 0; i < groupCount; i++)
		{
			for (int j = 0; j < ((GroupEntry)groups[i]).znj(); j++)
			{
				((GroupEntry)groups[i]).zni()[j].__n353767b239099863e13ca954(writer);
			}
		}
	}

	public GroupTable()
	{
		groups = new ArrayList();
	}
}
