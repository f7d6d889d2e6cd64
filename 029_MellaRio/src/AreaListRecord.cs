/// <summary>
/// Builds a record with tag 182 whose body is sized and filled only when WriteEntries is called:
/// six bytes per field, holding the parent index, the extension flags and a running number that
/// starts at the list's tag.
/// </summary>
internal class AreaListRecord : PacketBase
{
	internal AreaListRecord()
	{
		Tag(182);
	}

	internal void WriteEntries(RecordList2 list)
	{
		Size((short)(6 * list.Count()));
		data = new byte[Size()];
		int num = 0;
		int num2 = list.tag;
		foreach (PivotField2 field in list.anyl)
		{
			System.Array.Copy(System.BitConverter.GetBytes((short)field.GetParentIndex()), 0, data, num, 2);
			System.Array.Copy(System.BitConverter.GetBytes(field.extension.Flags), 0, data, num + 2, 2);
			System.Array.Copy(System.BitConverter.GetBytes(num2++), 0, data, num + 4, 2);
			num += 6;
		}
	}
}
