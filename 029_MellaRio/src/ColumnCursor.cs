/// <summary>
/// Holds a column number and a start/end position pair, with start always set to 1 by the
/// constructors. The one-argument constructor derives the end from the column index, while the
/// other takes it as given. Shift moves both positions by a delta and then lets the chunk set's
/// resolver override the end.
/// </summary>
internal class ColumnCursor
{
	private int start;

	private int end;

	private ushort column;

	internal ColumnCursor(int columnIndex)
	{
		column = (ushort)columnIndex;
		start = 1;
		// For column 2 this gives 2 * 1024 + 1024 = 3072.
		end = columnIndex * 1024 + 1024;
	}

	internal ColumnCursor(int columnIndex, int endPosition)
	{
		column = (ushort)columnIndex;
		start = 1;
		end = endPosition;
	}

	internal void CopyFrom(ColumnCursor other)
	{
		column = other.column;
		end = other.end;
		start = other.start;
	}

	internal ushort Column
	{
		get
		{
			return column;
		}
		set
		{
			column = value;
		}
	}

	internal int Start
	{
		get
		{
			return start;
		}
		set
		{
			start = value;
		}
	}

	internal int End
	{
		get
		{
			return end;
		}
		set
		{
			end = value;
		}
	}

	internal void Shift(ChunkSet chunks, int delta)
	{
		this.start += delta;
		this.end += delta;
		// The resolver's result replaces the shifted end unless it is -1, in which case start +
		// delta and end + delta stand.
		int resolvedEnd = chunks.Resolver().ResizeBlock(column, delta);
		if (resolvedEnd != -1)
		{
			end = resolvedEnd;
		}
	}

	internal int Size
	{
		get
		{
			return 8;
		}
	}
}
