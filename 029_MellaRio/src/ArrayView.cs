/*
 * Shows an array of IRangeFormatter items as one row or one column of grid cells. Item i sits at
 * position i plus the offset, and the fixed index pins the run on the other axis. The constructor
 * finds the first and last non-null items inside the run, and lookup, iteration and slicing all
 * stay within that range, skipping nulls. Iterate with Reset or MoveTo, then MoveNext and Current.
 */
using System;

internal class ArrayView : IRowCollection
{
	#region Fields
	private static readonly IRangeFormatter[] EmptyItems = new IRangeFormatter[0];

	private readonly IRangeFormatter[]	m_items;
	private readonly SlotKind			m_kind;
	private readonly bool				m_isVertical;
	private readonly int				m_offset;
	private readonly int				m_fixedIndex;
	private readonly int				m_width;
	private readonly int				m_length;
	/// <summary>
	/// These are indices into m_items of the first and last non-null items in the run; when there
	/// are none, m_first is one above m_last, so iteration ends at once.
	/// </summary>
	private readonly int				m_first;
	private readonly int				m_last;
	private int							m_current = -1;
	#endregion

	#region public ArrayView(IRangeFormatter[] items)
	public ArrayView(IRangeFormatter[] items) :
		this(items, false, 0, items.Length, 0, 1, SlotKind.Default) {}
	#endregion

	#region public ArrayView(IRangeFormatter[] items, bool isVertical, int offset,
	public ArrayView(IRangeFormatter[] items, bool isVertical, int offset,
		int length, int fixedIndex, int width, SlotKind kind)
	{
		if(items == null)
			items = EmptyItems;

		m_items			= items;
		m_kind			= kind;
		m_isVertical	= isVertical;
		m_offset		= offset;
		m_length		= length;
		m_fixedIndex	= fixedIndex;
		m_width			= width;

		// Only positions 0 to length minus 1 count, so indices run from -offset (at least 0) to
		// just below length minus offset. E.g. offset -2, length 3 and six items give indices 2 to
		// 4.
		int end = Math.Min(length - offset, items.Length);
		int firstIndex = -1;
		int lastIndex = -1;
		int index = Math.Max(0, -offset);

		while(index < end)
		{
			if(items[index] == null)
			{
				index++;
			}
			else
			{
				firstIndex = index;
				break;
			}
		}

		if(firstIndex >= 0)
		{
			// If the backward scan meets only nulls, the lone item is both first and last.
			end--;
			if(index >= end)
			{
				lastIndex = firstIndex;
			}
			else
			{
				while(end > index)
				{
					if(items[end] != null)
					{
						lastIndex = end;
						break;
					}
					end--;
				}
				if(lastIndex < 0)
					lastIndex = firstIndex;
			}
		}

		if(lastIndex < 0)
		{
			m_last = -m_offset - 1;
			m_first = -m_offset;
		}
		else
		{
			m_last = lastIndex;
			m_first = firstIndex;
		}
	}
	#endregion

	#region Properties
	public int Rows
	{
		get
		{
			if(!m_isVertical)
				return m_width;
			return m_length;
		}
	}

	public int Columns
	{
		get
		{
			if(!m_isVertical)
				return m_length;
			return m_width;
		}
	}

	public int Rank
	{
		get {return m_length * m_width;}
	}

	public bool IsComplete
	{
		get
		{
			// True only for a single cell.
			if(m_length >= 2)
				return false;
			return m_width < 2;
		}
	}

	public SlotKind Kind
	{
		get {return m_kind;}
	}

	public IRangeFormatter Current
	{
		get {return m_items[m_current];}
	}

	/// <summary>
	/// Start is the current item's row and End its column, in either orientation.
	/// </summary>
	public int Start
	{
		get
		{
			if(!m_isVertical)
				return m_fixedIndex;
			return m_current + m_offset;
		}
	}

	public int End
	{
		get
		{
			if(!m_isVertical)
				return m_current + m_offset;
			return m_fixedIndex;
		}
	}

	public int FirstIndex
	{
		get
		{
			if(!m_isVertical)
				return 0;
			return m_last + m_offset;
		}
	}

	public int PreviousIndex
	{
		get
		{
			if(!m_isVertical)
				return 0;
			return m_first + m_offset;
		}
	}

	public int LastIndex
	{
		get
		{
			if(!m_isVertical)
				return m_last + m_offset;
			return 0;
		}
	}

	public int NextIndex
	{
		get
		{
			if(!m_isVertical)
				return m_first + m_offset;
			return 0;
		}
	}
	#endregion

	#region public IRangeFormatter Locate(int row, int column)
	/// <summary>
	/// A length of 1 accepts any position along the run, and a width of 1 any position across it.
	/// E.g. horizontal, offset 2, fixed row 5, width 3: Locate(5, 4) reads items[2], while
	/// Locate(4, 4) gives null.
	/// </summary>
	public IRangeFormatter Locate(int row, int column)
	{
		if(!m_isVertical)
		{
			if(m_length == 1)
				column = 0;
			column -= m_offset;
			if(column < m_first || column > m_last)
				return null;
			if(m_width != 1 && row != m_fixedIndex)
				return null;
			return m_items[column];
		}

		if(m_length == 1)
			row = 0;
		row -= m_offset;
		if(row < m_first || row > m_last)
			return null;
		if(m_width != 1 && column != m_fixedIndex)
			return null;
		return m_items[row];
	}
	#endregion

	#region public void Reset()
	public void Reset()
	{
		m_current = m_first - 1;
	}
	#endregion

	#region public bool MoveTo(int row, int column)
	/// <summary>
	/// Positions the cursor so MoveNext yields the first non-null item at or after the given cell,
	/// taking rows before columns.
	/// </summary>
	public bool MoveTo(int row, int column)
	{
		if(!m_isVertical)
		{
			if(row < m_fixedIndex)
				m_current = m_first - 1;
			else if(row <= m_fixedIndex)
				m_current = Math.Max(column - m_offset, m_first) - 1;
			else
				m_current = m_last;
		}
		else
		{
			m_current = Math.Max(row - m_offset, m_first);
			// A column past the fixed one puts this row's item before the cell, so it is skipped.
			if(column <= m_fixedIndex)
				m_current--;
		}

		return MoveNext();
	}
	#endregion

	#region public bool MoveNext()
	public bool MoveNext()
	{
		m_current++;
		while(m_current <= m_last)
		{
			if(m_items[m_current] != null)
				return true;

			m_current++;
		}
		return false;
	}
	#endregion

	#region public IRowCollection Slice(int index)
	/// <summary>
	/// A horizontal run keeps itself for its own row or when its width is 1, and otherwise becomes
	/// empty. A vertical run gives that row's item alone, as a cursor when its width is at most 1
	/// or otherwise as a one-item row of m_width cells.
	/// </summary>
	public IRowCollection Slice(int index)
	{
		if(!m_isVertical)
		{
			if(index == m_fixedIndex)
				return this;
			if(m_width != 1)
				return new ArrayView(EmptyItems, false, 0, m_length, 0, 1, m_kind);
			return this;
		}

		index -= m_offset;

		if(m_width <= 1)
		{
			IRangeFormatter item = null;
			if(index >= m_first && index <= m_last)
				item = m_items[index];
			return new EmptyCursor(item, m_kind);
		}

		IRangeFormatter[] items = EmptyItems;
		if(index >= m_first && index <= m_last && m_items[index] != null)
			items = new IRangeFormatter[] { m_items[index] };

		return new ArrayView(items, false, m_fixedIndex, m_width, 0, 1, m_kind);
	}
	#endregion

	#region public IRowCollection Trim(int index)
	/// <summary>
	/// Works like Slice but for one column, with the orientations swapped.
	/// </summary>
	public IRowCollection Trim(int index)
	{
		if(m_isVertical)
		{
			if(index == m_fixedIndex)
				return this;
			if(m_width != 1)
				return new ArrayView(EmptyItems, true, 0, m_length, 0, 1, m_kind);
			return this;
		}

		index -= m_offset;

		if(m_width <= 1)
		{
			IRangeFormatter item = null;
			if(index >= m_first && index <= m_last)
				item = m_items[index];
			return new EmptyCursor(item, m_kind);
		}

		IRangeFormatter[] items = EmptyItems;
		if(index >= m_first && index <= m_last && m_items[index] != null)
			items = new IRangeFormatter[] { m_items[index] };

		return new ArrayView(items, true, m_fixedIndex, m_width, 0, 1, m_kind);
	}
	#endregion
}
