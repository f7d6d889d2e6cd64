/*
 * Exposes one column of a jagged grid as count logical rows, where array index i stands for
 * logical row i plus offset. The constructor finds the first and last array rows holding a
 * non-null cell in that column, and Locate, MoveNext and the index properties stay within those
 * bounds. Reset, MoveTo and MoveNext drive a cursor in position that skips missing rows and cells.
 */
using System;


internal class TileSpan : IRowCollection
{
	private readonly IRangeFormatter[][] rows;

	private readonly int column;

	private readonly int count;

	private readonly int offset;

	private readonly int first;

	private readonly int last;

	private SlotKind kind;

	private int position = -1;

	public TileSpan(IRangeFormatter[][] rows, int column)
		: this(rows, column, 0, rows.Length, SlotKind.Column)
	{
	}

	public TileSpan(IRangeFormatter[][] rows, int column, int offset, int count, SlotKind kind)
	{
		this.rows = rows;
		this.offset = offset;
		this.column = column;
		this.count = count;
		this.kind = kind;
		// Only array rows whose logical row lies from 0 to below count are searched.
		int num = Math.Min(count - offset, rows.Length);
		int num2 = -1;
		int num3 = -1;
		int i;
		for (i = Math.Max(0, -offset); i < num; i++)
		{
			IRangeFormatter[] array = rows[i];
			if (array != null && array.Length > column && array[column] != null)
			{
				num3 = i;
				break;
			}
		}
		if (num3 >= 0)
		{
			num--;
			while (num > i)
			{
				IRangeFormatter[] array2 = rows[num];
				if (array2 != null && array2.Length > column && array2[column] != null)
				{
					num2 = num;
					break;
				}
				num--;
			}
			if (num2 < 0)
			{
				num2 = num3;
			}
			last = num2;
			first = num3;
		}
		else
		{
			// With no cell found, last sits one below first, so Locate returns null and MoveNext
			// returns false at once.
			last = -this.offset - 1;
			first = -this.offset;
		}
	}

	public int Count
	{
		get
		{
			return count;
		}
	}

	public int Rank2
	{
		get
		{
			return 1;
		}
	}

	public int Rank
	{
		get
		{
			return count;
		}
	}

	public bool IsComplete
	{
		get
		{
			return count < 2;
		}
	}

	public SlotKind Kind
	{
		get
		{
			return kind;
		}
	}

	public IRangeFormatter Locate(int row, int columnIndex)
	{
		// A one-row span maps every requested row to logical row 0.
		if (count == 1)
		{
			row = 0;
		}
		row -= offset;
		// Example: offset 2, first 1, last 4: Locate(5, 0) reads rows[3][column], while Locate(7,
		// 0) is past last and gives null.
		if (row > last || row < first)
		{
			return null;
		}
		IRangeFormatter[] array = rows[row];
		if (array != null && column < array.Length)
		{
			return array[column];
		}
		return null;
	}

	public void Reset()
	{
		position = first - 1;
	}

	public bool MoveTo(int row, int columnIndex)
	{
		// Lands on the first filled cell at or after the requested row, never before first; the
		// column argument is ignored.
		position = Math.Max(row - offset, first) - 1;
		return MoveNext();
	}

	public bool MoveNext()
	{
		IRangeFormatter[] array = null;
		while (true)
		{
			position++;
			if (position > last)
			{
				return false;
			}
			array = rows[position];
			if (array != null && column < array.Length && array[column] != null)
			{
				return true;
			}
		}
	}

	public IRangeFormatter Current
	{
		get
		{
			// Reads the cell at the cursor, so call it only after MoveNext has returned true.
			return rows[position][column];
		}
	}

	public int Start
	{
		get
		{
			return position + offset;
		}
	}

	public int End
	{
		get
		{
			return 0;
		}
	}

	public IRowCollection Slice(int row)
	{
		// A one-row span returns itself; otherwise the cell at that row is wrapped in an
		// EmptyCursor.
		if (Count != 1)
		{
			return new EmptyCursor(Locate(row, 0));
		}
		return this;
	}

	public IRowCollection Trim(int columnIndex)
	{
		return this;
	}

	public int FirstIndex
	{
		get
		{
			// Logical row of the last filled cell.
			return last + offset;
		}
	}

	public int PreviousIndex
	{
		get
		{
			return first + offset;
		}
	}

	public int ColumnOffset
	{
		get
		{
			return 0;
		}
	}

	public int NextIndex
	{
		get
		{
			return 0;
		}
	}
}
