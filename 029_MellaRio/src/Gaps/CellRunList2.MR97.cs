// Written from its callers (session 24 MR97) for SheetDataWriter (GetCellStore()), Track3 (src/Track.2.cs) and the B
// sheet code over them: the sheet's row list, the rendering of CellRunList over SheetDataWriter/Track3/Cell3. Its
// callers named it RowCollection2, the name of the chart's series list; their several names for one member are forwarders.
using System;
using System.Collections;

internal class CellRunList2 : CollectionBase
{
	internal SheetDataWriter tsy;
	internal int tsz = 0;
	internal int tta = -1;
	internal int ttb = -1;
	internal int ttc = -1;

	internal CellRunList2(SheetDataWriter owner, double defaultRowHeight, int capacity)
		: base(capacity)
	{
		tsy = owner;
	}

	internal int CellCount
	{
		get { return tsz; }
		set { tsz = value; }
	}

	internal void SetDefaultRowHeight(double height, bool enabled)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			Track3 block = tte(i);
			block.SetDuration((ushort)height);
			block.IsEnabled(enabled);
		}
	}

	public Track3 this[int index]
	{
		get
		{
			if (index < 0)
				throw new ArgumentException();

			int position = -1;
			if (ttd(index, out position))
				return (Track3)InnerList[position];

			Track3 block = new Track3(index, this, tsy.GetStandardHeightCode(), tsy.IsVisible);
			InnerList.Insert(position, block);
			if (HasMoreRuns && ttb >= position)
				ttb++;
			return block;
		}
	}

	internal Track3 tte(int index)
	{
		return (Track3)InnerList[index];
	}

	internal Track3 GetAt(int index) { return tte(index); }
	internal Track3 GetBlock(int index) { return tte(index); }
	internal Track3 GetTrackAt(int index) { return tte(index); }
	internal Track3 GetRowAt(int index) { return tte(index); }
	internal Track3 GetTrack(int index) { return tte(index); }

	internal Track3 GetOrCreateRow(int row, int capacity)
	{
		Track3 block = new Track3(row, this, tsy.GetStandardHeightCode(), capacity);
		InnerList.Add(block);
		return block;
	}

	internal Track3 AddRow(Track3 block)
	{
		InnerList.Add(block);
		return block;
	}

	internal Track3 ttd(int row, bool existingOnly, bool shiftCursor)
	{
		Track3 block = null;

		if (Count == 0)
		{
			if (existingOnly)
				return null;
			block = new Track3(row, this, tsy.GetStandardHeightCode(), tsy.IsVisible);
			InnerList.Add(block);
			return block;
		}

		int low = 0;
		int high = Count - 1;
		int middle = 0;
		Track3 current = (Track3)InnerList[high];
		if (current.ChannelNumber == row)
			return current;

		if (current.ChannelNumber < row)
		{
			if (existingOnly)
				return null;
			block = new Track3(row, this, tsy.GetStandardHeightCode(), tsy.IsVisible);
			InnerList.Add(block);
			return block;
		}

		while (low <= high)
		{
			middle = (low + high) / 2;
			current = (Track3)InnerList[middle];
			if (current.ChannelNumber == row)
				return current;
			if (current.ChannelNumber >= row)
				high = middle - 1;
			else
				low = middle + 1;
		}

		if (existingOnly)
			return null;

		block = new Track3(row, this, tsy.GetStandardHeightCode(), tsy.IsVisible);
		if (current.ChannelNumber < row)
			middle++;
		InnerList.Insert(middle, block);
		if (shiftCursor && HasMoreRuns && ttb >= middle)
			ttb++;
		return block;
	}

	internal Track3 GetRow(int row, bool existingOnly, bool shiftCursor) { return ttd(row, existingOnly, shiftCursor); }
	internal Track3 GetTrack(int row, bool existingOnly, bool shiftCursor) { return ttd(row, existingOnly, shiftCursor); }
	internal Track3 FindTrack(int row, bool existingOnly, bool shiftCursor) { return ttd(row, existingOnly, shiftCursor); }
	internal Track3 GetOrCreate(int row, bool existingOnly, bool shiftCursor) { return ttd(row, existingOnly, shiftCursor); }

	internal int tti(int row)
	{
		if (Count == 0)
			return -1;
		int first = 0;
		int last = Count - 1;

		Track3 block = (Track3)InnerList[first];
		if (block.ChannelNumber == row)
			return first;
		if (block.ChannelNumber > row)
			return -1;

		block = (Track3)InnerList[last];
		if (block.ChannelNumber == row)
			return last;
		if (block.ChannelNumber < row)
			return -1;

		while (first <= last)
		{
			int middle = (first + last) / 2;
			block = (Track3)InnerList[middle];
			if (block.ChannelNumber == row)
				return middle;
			if (block.ChannelNumber >= row)
				last = middle - 1;
			else
				first = middle + 1;
		}
		return -1;
	}

	internal int IndexOf(int row) { return tti(row); }
	internal int FindTrackIndex(int row) { return tti(row); }

	internal int tti(int firstRow, int lastRow)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			Track3 block = (Track3)InnerList[i];
			if (block.ChannelNumber > lastRow)
				return -1;
			if (block.ChannelNumber >= firstRow)
				return i;
		}
		return -1;
	}

	internal int FindRowIndex(int firstRow, int lastRow) { return tti(firstRow, lastRow); }

	internal void ttj()
	{
		if (tta == -1)
			return;
		tta = ttb = ttc = -1;
	}

	internal void ttj(int index)
	{
		Track3 block = (Track3)InnerList[index];
		InnerList.RemoveAt(index);
		ttj();
		tsz -= block.Count();
	}

	internal bool HasMoreRuns
	{
		get
		{
			if (tta != -1)
				return tta < tsz;
			return false;
		}
	}

	internal Cell3 GetCellByIndex(int index)
	{
		if (tsz == 0 || index >= tsz)
			return null;

		tta = index;
		if (index == tsz - 1)
		{
			ttb = InnerList.Count - 1;
			while (ttb >= 0)
			{
				Track3 last = (Track3)InnerList[ttb];
				int lastCount = last.Count();
				if (lastCount != 0)
				{
					ttc = lastCount - 1;
					return last.GetItem(ttc);
				}
				ttb--;
			}
		}

		for (int i = 0; i < InnerList.Count; i++)
		{
			Track3 block = (Track3)InnerList[i];
			int count = block.Count();
			if (count == 0)
				continue;
			if (index < count)
			{
				ttb = i;
				ttc = index;
				return block.GetItem(ttc);
			}
			index -= count;
		}
		return null;
	}

	internal bool ttd(int row, out int index)
	{
		if (InnerList.Count == 0)
		{
			index = 0;
			return false;
		}

		int middle = 0;
		int low = 0;
		int high = InnerList.Count - 1;
		Track3 block = (Track3)InnerList[high];
		if (block.ChannelNumber == row)
		{
			index = high;
			return true;
		}
		if (block.ChannelNumber < row)
		{
			index = high + 1;
			return false;
		}

		if (HasMoreRuns)
		{
			block = (Track3)InnerList[ttb];
			if (block.ChannelNumber == row)
			{
				index = ttb;
				return true;
			}
			if (block.ChannelNumber <= row)
				low = ttb;
			else
				high = ttb;
		}

		while (low <= high)
		{
			middle = (low + high) / 2;
			int difference = row - ((Track3)InnerList[middle]).ChannelNumber;
			if (difference == 0)
			{
				index = middle;
				return true;
			}
			if (difference >= 0)
				low = middle + 1;
			else
				high = middle - 1;
		}

		if (row <= ((Track3)InnerList[middle]).ChannelNumber)
			index = middle;
		else
			index = middle + 1;
		return false;
	}

	internal bool TryGetIndex(int row, out int index) { return ttd(row, out index); }

	internal bool Locate(int row, int column, out int blockIndex, out int cellIndex)
	{
		blockIndex = cellIndex = -1;
		if (!ttd(row, out blockIndex))
			return false;
		cellIndex = ((Track3)InnerList[blockIndex]).FindIndexAt(column);
		return cellIndex != -1;
	}

	internal bool LocateCell(int row, int column, out int blockIndex, out int cellIndex) { return Locate(row, column, out blockIndex, out cellIndex); }
	internal bool FindTrackPosition(int row, int column, out int blockIndex, out int cellIndex) { return Locate(row, column, out blockIndex, out cellIndex); }

	internal void ttl(int row, int column)
	{
		int index = -1;
		if (!ttd(row, out index))
			return;

		Track3 block = tte(index);
		int position = block.FindIndexAt(column);
		if (position == -1)
			return;

		block.RemoveItemAt(position);
		if (!HasMoreRuns)
		{
			ttj();
			return;
		}
		if (ttb > index)
		{
			tta--;
			return;
		}
		if (ttb != index)
			return;
		if (ttc > position)
		{
			ttc--;
			tta--;
			return;
		}
		if (ttc != position || block.Count() != position)
			return;
		if (block.Count() != 0)
		{
			ttc--;
			tta--;
			return;
		}

		for (index++; index < Count; index++)
		{
			block = tte(index);
			if (block.Count() != 0)
			{
				ttc = 0;
				return;
			}
		}
		ttj();
	}

	// The sheet's used-range extents (SheetDataWriter.8), as CellRunList's CursorRowStart, NextRowStart,
	// FindLastCellAtOrBefore, LastIndex and FirstIndex.
	internal int ttn()
	{
		for (int i = Count - 1; i >= 0; i--)
		{
			Track3 block = tte(i);
			ArrayList cells = block.Items();
			for (int j = cells.Count - 1; j >= 0; j--)
			{
				Cell3 cell = (Cell3)cells[j];
				if (cell.ValueKind() != CellKind6.Blank)
					return block.ChannelNumber;
			}
		}
		return -1;
	}

	internal int ttm()
	{
		for (int i = 0; i < Count; i++)
		{
			Track3 block = tte(i);
			ArrayList cells = block.Items();
			for (int j = cells.Count - 1; j >= 0; j--)
			{
				Cell3 cell = (Cell3)cells[j];
				if (cell.ValueKind() != CellKind6.Blank)
					return block.ChannelNumber;
			}
		}
		return -1;
	}

	internal int ttd(int fallback)
	{
		for (int i = Count - 1; i >= 0; i--)
		{
			Track3 block = tte(i);
			if (block.HasItems())
				return block.ChannelNumber;
		}
		return fallback;
	}

	internal int tti()
	{
		int last = -1;
		for (int i = 0; i < Count; i++)
		{
			Track3 block = tte(i);
			ArrayList cells = block.Items();
			for (int j = cells.Count - 1; j >= 0; j--)
			{
				Cell3 cell = (Cell3)cells[j];
				if (cell.GetColumn() < last)
					break;
				if (cell.ValueKind() == CellKind6.Blank)
					continue;
				last = cell.GetColumn();
				break;
			}
		}
		return last;
	}

	internal int ttd()
	{
		int first = int.MaxValue;
		for (int i = 0; i < Count; i++)
		{
			Track3 block = tte(i);
			ArrayList cells = block.Items();
			for (int j = 0; j < cells.Count; j++)
			{
				Cell3 cell = (Cell3)cells[j];
				if (cell.ValueKind() == CellKind6.Blank)
				{
					if (cell.GetColumn() > first)
						break;
					continue;
				}
				if (cell.GetColumn() < first)
					first = cell.GetColumn();
				break;
			}
		}
		if (first != int.MaxValue)
			return first;
		return -1;
	}
}
