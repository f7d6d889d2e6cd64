/// <summary>
/// Holds a list of integers stored either compactly, as halved unsigned 16-bit values, or as 32-bit
/// values. ReadEntries reads length/2 or length/4 entries and doubles compact ones, so a stored 16
/// becomes 32; WriteEntries halves them again. Normalize keeps the compact form only when every
/// value is even and the largest is at most 131070, twice the 16-bit maximum. An empty list stays
/// compact.
/// </summary>
internal class ValueTable : ContentSerializer
{
	private IntList values;

	private bool compact;

	public ValueTable()
	{
		values = new IntList();
	}

	public ValueTable(bool compact)
	{
		values = new IntList();
		SetCompact(compact);
	}

	public bool GetCompact()
	{
		return compact;
	}

	public void SetCompact(bool value)
	{
		compact = value;
	}

	public IntList GetValues()
	{
		return values;
	}

	public static ValueTable ReadEntries(BigEndianReader3 reader, uint length, bool compact)
	{
		ValueTable table = new ValueTable(compact);
		int shortCount;
		int longCount;
		if (compact)
		{
			shortCount = (int)(length / 2u);
			for (int i = 0; i < shortCount; i++)
			{
				table.GetValues().Add(reader.ReadBigEndianUInt16() * 2);
			}
		}
		else
		{
			longCount = (int)(length / 4u);
			for (int j = 0; j < longCount; j++)
			{
				table.GetValues().Add(reader.ReadBigEndianInt32());
			}
		}
		return table;
	}

	internal override void WriteEntries(BigEndianWriter2 writer)
	{
		for (int i = 0; i < GetValues().Count(); i++)
		{
			if (GetCompact())
			{
				writer.WriteBigEndianInt16(GetValues().GetAt(i) / 2);
			}
			else
			{
				writer.WriteBigEndianInt32(GetValues().GetAt(i));
			}
		}
	}

	public void Normalize()
	{
		int max = 0;
		for (int i = 0; i < GetValues().Count(); i++)
		{
			if (GetValues().GetAt(i) % 2 != 0)
			{
				SetCompact(false);
				return;
			}
			max = System.Math.Max(max, GetValues().GetAt(i));
		}
		SetCompact(max <= 131070);
	}
}
