/// <summary>
/// Fills a forward table with one ushort code for each item in the data source's aili().xjx() list,
/// then builds the inverse table that maps each code back to its index. The forward codes come from
/// one of three service objects when aiko().xku is 0, 1 or 2. Otherwise they come from a stream
/// block at offset xku, read through the shared reader. The inverse table's size is the largest
/// code plus one.
/// </summary>
internal class CodeTableBuilder2
{
	private SubStreamReader reader;
	private DataSource dataSource;

	public CodeTableBuilder2(DataSource source, SubStreamReader streamReader)
	{
		reader = streamReader;
		dataSource = source;
	}

	public void BuildCodeTable(ValueTables tables)
	{
		int count = dataSource.aili().xjx().Count;
		tables.PrimaryTable = new ushort[count];

		// Values up to 2 pick a built-in source instead of an offset. A negative value matches no
		// case and leaves every entry zero.
		if (dataSource.aill().aiko().xku <= 2L)
		{
			int predefined = (int)dataSource.aill().aiko().xku;
			switch (predefined)
			{
				case 0:
					for (int penIndex = 0; penIndex < count; penIndex++)
					{
						tables.PrimaryTable[penIndex] = ServiceHub.Instance.PenFactory.kis((byte)penIndex);
					}
					break;
				case 1:
					for (int fontIndex = 0; fontIndex < count; fontIndex++)
					{
						tables.PrimaryTable[fontIndex] = ServiceHub.Instance.FontRegistry.kis((byte)fontIndex);
					}
					break;
				case 2:
					for (int colorIndex = 0; colorIndex < count; colorIndex++)
					{
						tables.PrimaryTable[colorIndex] = ServiceHub.Instance.ColorCache.kis((byte)colorIndex);
					}
					break;
			}
		}
		else
		{
			// The same value is also the block's stream offset, and the block's first byte picks
			// its layout.
			reader.Seek(dataSource.aill().aiko().xku);
			byte format = reader.ReadByte();
			switch (format)
			{
				case 0:
				{
					// Format 0 stores one ushort per entry from index 1 on, so entry 0 keeps its
					// default of zero.
					for (int codeIndex = 1; codeIndex < count; codeIndex++)
					{
						tables.PrimaryTable[codeIndex] = reader.ReadUInt16();
					}
					break;
				}
				case 1:
				case 2:
				{
					// Formats 1 and 2 hold runs made of a start code and an extra length, which is
					// a byte in format 1 and a ushort in format 2. For example, start 10 with
					// length 2 fills 10, 11 and 12.
					int position = 1;
					while (position < count)
					{
						ushort first = reader.ReadUInt16Safe();
						int remaining;
						if (format != 1)
						{
							remaining = reader.ReadUInt16Safe();
						}
						else
						{
							remaining = reader.ReadByte();
						}

						// Checking the position stops a run from writing past the end of the
						// table.
						for (int step = 0; position < count && step <= remaining; step++)
						{
							tables.PrimaryTable[position] = first;
							position++;
							first++;
						}
					}
					break;
				}
			}
		}

		ushort maxValue = 0;
		for (int valueIndex = 0; valueIndex < count; valueIndex++)
		{
			if (tables.PrimaryTable[valueIndex] > maxValue)
			{
				maxValue = tables.PrimaryTable[valueIndex];
			}
		}

		maxValue++;
		tables.SecondaryTable = new ushort[maxValue];
		for (int clearIndex = 0; clearIndex < maxValue; clearIndex++)
		{
			tables.SecondaryTable[clearIndex] = 0;
		}

		// When two indexes share a code the later index wins, and codes that no entry uses map to
		// 0.
		for (int reverseIndex = 0; reverseIndex < count; reverseIndex++)
		{
			tables.SecondaryTable[tables.PrimaryTable[reverseIndex]] = (ushort)reverseIndex;
		}
	}
}
