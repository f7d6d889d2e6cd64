/*
 * Keeps one channel's cells in an ArrayList sorted by ascending column, together with a packed
 * flags word and a short duration that describe the channel itself. Lookups binary-search that
 * order, and inserts put each new cell where the order stays intact. Every add or remove made
 * through the counting paths also changes Owner.tsz, so that counter follows the cells held across
 * the owner's tracks. The flags hold a 4-bit level, the hidden, selected and disabled bits, a
 * has-index bit, and in the upper 16 bits an index into the jsn() shape list. BuildTarget,
 * ResolveTarget, the copy methods and Apply turn that index into a SheetShape and back.
 */
using System.Collections;

internal class Track
{
	/// <summary>
	/// Puts 15 in the upper 16 bits, the value HasTarget treats as no target, and leaves bits 0 to
	/// 7 clear.
	/// </summary>
	private const int DefaultFlags = 983296;

	private ArrayList items;

	internal int ChannelNumber;

	private short duration;

	private bool locked;

	internal RowCollection2 Owner;

	private int flags = DefaultFlags;

	internal int Count()
	{
		return this.items.Count;
	}

	internal ArrayList Items()
	{
		return this.items;
	}

	internal bool HasItems()
	{
		return this.items.Count > 0;
	}

	/// <summary>
	/// Bounds are inclusive. Because the list is sorted, matching cells form one contiguous run, so
	/// a single RemoveRange from first to last is enough. For example, columns [1,4,6,9] with range
	/// 3..7 give first=1 and last=2, so two cells go and Owner.tsz drops by 2.
	/// </summary>
	internal void RemoveInRange(int firstColumn, int lastColumn)
	{
		int first = -1;
		int last = -1;
		for (int i = 0; i < this.Count(); i++)
		{
			Cell3 cell = this.GetItem(i);
			if (cell.GetColumn() < firstColumn || cell.GetColumn() > lastColumn)
			{
				continue;
			}
			if (first == -1)
			{
				first = i;
			}
			last = i;
		}
		if (first == -1)
		{
			return;
		}
		this.Context().jso().acyi();
		this.items.RemoveRange(first, last - first + 1);
		this.Owner.tsz -= last - first + 1;
	}

	internal void RemoveIndexRange(int index, int count)
	{
		this.Context().jso().acyi();
		this.items.RemoveRange(index, count);
		this.Owner.tsz -= count;
	}

	/// <summary>
	/// Before removal, ResolveValue runs on the cell only when the context's acxk flag is set.
	/// </summary>
	internal void RemoveItemAt(int index)
	{
		if (this.Context().jso().acxk)
		{
			((Cell3)this.items[index]).ResolveValue();
		}
		this.items.RemoveAt(index);
		this.Owner.tsz--;
	}

	internal void ClearItems()
	{
		this.Context().jso().acyi();
		this.Owner.tsz -= this.items.Count;
		this.items.Clear();
	}

	/// <summary>
	/// Returns -1 on a miss, with no insertion point; BinarySearchIndex is the variant that encodes
	/// one.
	/// </summary>
	internal int FindIndexAt(int column)
	{
		if (this.items.Count == 0)
		{
			return -1;
		}
		int high = this.items.Count - 1;
		int low = 0;
		while (low <= high)
		{
			int middle = (low + high) / 2;
			int difference = column - ((Cell3)this.items[middle]).GetColumn();
			if (difference == 0)
			{
				return middle;
			}
			if (difference >= 0)
			{
				low = middle + 1;
			}
			else
			{
				high = middle - 1;
			}
		}
		return -1;
	}

	public Cell3 GetItem(int index)
	{
		return (Cell3)this.items[index];
	}

	/// <summary>
	/// Appends without checking the order and without touching Owner.tsz, so the caller must supply
	/// a column beyond the last one and keep the counter in step.
	/// </summary>
	internal Cell3 AddNew(int column)
	{
		Cell3 cell = new Cell3(this.ChannelNumber, (short)column, this.Owner.tsy);
		this.items.Add(cell);
		return cell;
	}

	internal void AppendItem(Cell3 cell)
	{
		this.items.Add(cell);
	}

	/// <summary>
	/// Returns true when the track has no cells or when every cell reports IsEmpty; the first
	/// non-empty cell gives false.
	/// </summary>
	public bool HasSelectedItem()
	{
		if (this.items.Count == 0)
		{
			return true;
		}
		for (int i = 0; i < this.items.Count; i++)
		{
			Cell3 cell = (Cell3)this.items[i];
			if (!cell.IsEmpty())
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Calls Owner.ttj() first, then always returns a cell, creating and counting one when the
	/// column is absent.
	/// </summary>
	public Cell3 this[int column]
	{
		get
		{
			this.Owner.ttj();
			return this.FindOrInsert(column, false, true);
		}
	}

	public IEnumerator GetEnumerator()
	{
		return new ItemEnumerator(this);
	}

	/// <summary>
	/// Appending past the last column skips the search. On a miss, index is the last midpoint
	/// probed, so it moves one to the right when the column is past that cell. For example, with
	/// [2,5,9] and column 6 the probes are 5 and then 9, index ends at 2, and 6 is inserted there
	/// to give [2,5,6,9]. findOnly returns null rather than inserting, and countNew controls
	/// whether Owner.tsz grows.
	/// </summary>
	internal Cell3 FindOrInsert(int column, bool findOnly, bool countNew)
	{
		int index = -1;
		int low = 0;
		int high = this.items.Count - 1;
		Cell3 created = null;
		if (this.items.Count == 0 || column > ((Cell3)this.items[high]).GetColumn())
		{
			if (findOnly)
			{
				return null;
			}
			created = new Cell3(this.ChannelNumber, (short)column, this.Owner.tsy);
			this.items.Add(created);
			if (countNew)
			{
				this.Owner.tsz++;
			}
			return created;
		}
		while (low <= high)
		{
			index = (low + high) / 2;
			Cell3 cell = (Cell3)this.items[index];
			if (cell.GetColumn() == column)
			{
				return cell;
			}
			if (cell.GetColumn() <= column)
			{
				low = index + 1;
			}
			else
			{
				high = index - 1;
			}
		}
		if (findOnly)
		{
			return null;
		}
		if (column > ((Cell3)this.items[index]).GetColumn())
		{
			index++;
		}
		created = new Cell3(this.ChannelNumber, (short)column, this.Owner.tsy);
		this.items.Insert(index, created);
		if (countNew)
		{
			this.Owner.tsz++;
		}
		return created;
	}

	/// <summary>
	/// Returns the index of a match, or -(insertion point)-1 on a miss. The low and high indexes
	/// are compared against the column value itself: high is lowered to column, which keeps the
	/// match reachable only while columns are distinct and non-negative. For example, [0,3,7] with
	/// column 5 over 0..2 checks both ends and then searches index 1. Middle ends at 1, below
	/// low=2, so it becomes 2 and the result is -3, meaning insert at 2.
	/// </summary>
	internal int BinarySearchIndex(int column, int low, int high)
	{
		if (low > column || this.items.Count == 0)
		{
			return -low - 1;
		}
		int current = ((Cell3)this.items[low]).GetColumn();
		if (current == column)
		{
			return low;
		}
		if (current > column)
		{
			return -low - 1;
		}
		if (high > column)
		{
			high = column;
		}
		if (low == high)
		{
			// -high-2 encodes insertion just after high.
			return -high - 2;
		}
		current = ((Cell3)this.items[high]).GetColumn();
		if (current == column)
		{
			return high;
		}
		if (current < column)
		{
			return -high - 2;
		}
		low++;
		high--;
		if (high < low)
		{
			return -low - 1;
		}
		int middle = -1;
		while (low <= high)
		{
			middle = (low + high) / 2;
			current = ((Cell3)this.items[middle]).GetColumn();
			if (current == column)
			{
				return middle;
			}
			if (current <= column)
			{
				low = middle + 1;
			}
			else
			{
				high = middle - 1;
			}
		}
		if (middle < low)
		{
			middle++;
		}
		return -middle - 1;
	}

	internal Cell3 GetOrAdd(int column)
	{
		return this.FindOrInsert(column, false, true);
	}

	/// <summary>
	/// Works like FindOrInsert but always counts on rows.tsz and reports each new cell through
	/// rows.ttd when notify is set. An exact match on the last cell returns without either. With
	/// track set, rows.tta is incremented when position is before rows.ttb.
	/// </summary>
	internal Cell3 InsertNote(RowCollection2 rows, int column, bool findOnly, bool notify, bool track, int position)
	{
		if (this.items.Count == 0)
		{
			if (findOnly)
			{
				return null;
			}
			Cell3 first = new Cell3(this.ChannelNumber, (short)column, rows.tsy);
			this.items.Add(first);
			rows.tsz++;
			if (notify)
			{
				rows.ttd(first, this);
			}
			if (track && position < rows.ttb)
			{
				rows.tta++;
			}
			return first;
		}
		int high = this.items.Count - 1;
		Cell3 cell = (Cell3)this.items[high];
		if (column == cell.GetColumn())
		{
			return cell;
		}
		if (column > cell.GetColumn())
		{
			if (findOnly)
			{
				return null;
			}
			Cell3 appended = new Cell3(this.ChannelNumber, (short)column, this.Owner.tsy);
			this.items.Add(appended);
			rows.tsz++;
			if (notify)
			{
				rows.ttd(appended, this);
			}
			if (track && position < rows.ttb)
			{
				rows.tta++;
			}
			return appended;
		}
		int low = 0;
		int index = -1;
		while (low <= high)
		{
			index = (low + high) / 2;
			cell = (Cell3)this.items[index];
			if (cell.GetColumn() == column)
			{
				return cell;
			}
			if (cell.GetColumn() <= column)
			{
				low = index + 1;
			}
			else
			{
				high = index - 1;
			}
		}
		if (findOnly)
		{
			return null;
		}
		if (column > ((Cell3)this.items[index]).GetColumn())
		{
			index++;
		}
		Cell3 inserted = new Cell3(this.ChannelNumber, (short)column, this.Owner.tsy);
		this.items.Insert(index, inserted);
		rows.tsz++;
		if (notify)
		{
			rows.ttd(inserted, this);
		}
		// Only a mid-list insert can land at or before rows.ttc on the same position, so only this
		// path also shifts ttc along with tta.
		if (track)
		{
			if (position < rows.ttb)
			{
				rows.tta++;
			}
			else if (position == rows.ttb && index <= rows.ttc)
			{
				rows.tta++;
				rows.ttc++;
			}
		}
		return inserted;
	}

	public Cell3 FindAt(int column)
	{
		return this.FindOrInsert(column, true, false);
	}

	internal int Flags()
	{
		return this.flags;
	}

	internal void Flags(int value)
	{
		this.flags = value;
	}

	/// <summary>
	/// Without the has-index bit, the stored bits are ignored and 15 is reported.
	/// </summary>
	internal int ItemIndex()
	{
		if (!this.HasIndex())
		{
			return 15;
		}
		return (int)((this.flags & 4294901760L) >> 16);
	}

	/// <summary>
	/// Clears the upper half and then writes the new value, with -1 stored as 15. A real index
	/// turns the has-index bit on, but 15 never turns it off.
	/// </summary>
	internal void ItemIndex(int value)
	{
		this.flags &= 65535;
		if (value == -1)
		{
			value = 15;
		}
		this.flags |= value << 16;
		if (!this.HasIndex())
		{
			this.HasIndex(value != 15);
		}
	}

	/// <summary>
	/// Caps the stored value at 8190.
	/// </summary>
	internal void SetDuration(ushort value)
	{
		this.duration = (short)value;
		if (this.duration > 8190)
		{
			this.duration = 8190;
		}
	}

	internal ushort Duration()
	{
		return (ushort)this.duration;
	}

	/// <summary>
	/// Zero sets the selected bit and keeps the old duration; any positive value clears the bit and
	/// is stored.
	/// </summary>
	internal void Duration(ushort value)
	{
		if (value > 0)
		{
			this.IsSelected(false);
			this.duration = (short)value;
			return;
		}
		this.IsSelected(true);
	}

	internal bool IsLocked()
	{
		return this.locked;
	}

	internal void IsLocked(bool value)
	{
		this.locked = value;
	}

	/// <summary>
	/// Counts in twentieths, so a stored 300 gives 15.0. The result is 0.0 while the selected bit
	/// is set.
	/// </summary>
	public double Seconds()
	{
		if (this.IsSelected())
		{
			return 0.0;
		}
		return this.duration / 20d;
	}

	/// <summary>
	/// Rounds to the nearest twentieth, so 15.0 stores 300. The value is stored even when it is not
	/// positive, and the disabled bit is always set.
	/// </summary>
	public void Seconds(double value)
	{
		if (value <= 0.0)
		{
			this.IsSelected(true);
		}
		this.duration = (short)(value * 20.0 + 0.5);
		this.IsEnabled(false);
	}

	public bool IsSelected()
	{
		return (this.flags & 32) != 0;
	}

	/// <summary>
	/// Clearing the bit when duration is 0 restores the writer's standard height, so Seconds cannot
	/// return 0 for a shown track.
	/// </summary>
	public void IsSelected(bool value)
	{
		if (value)
		{
			this.flags |= 32;
			return;
		}
		this.flags &= -33;
		if (this.duration == 0)
		{
			this.duration = (short)this.Owner.tsy.GetStandardHeight();
		}
	}

	internal bool IsHidden()
	{
		return (this.flags & 16) != 0;
	}

	internal void IsHidden(bool value)
	{
		if (value)
		{
			this.flags |= 16;
			return;
		}
		this.flags &= -17;
	}

	/// <summary>
	/// Unlike Seconds, ignores the selected bit.
	/// </summary>
	internal double Beats()
	{
		return this.Duration() / 20d;
	}

	internal bool HasIndex()
	{
		return (this.flags & 128) != 0;
	}

	internal void HasIndex(bool value)
	{
		if (value)
		{
			this.flags |= 128;
		}
		else
		{
			this.flags &= -129;
		}
	}

	/// <summary>
	/// The capacity never goes below 16.
	/// </summary>
	internal Track(int channel, RowCollection2 owner, double height, int capacity)
	{
		this.ChannelNumber = channel;
		this.duration = (short)height;
		this.Owner = owner;
		this.items = new ArrayList((capacity >= 16) ? capacity : 16);
	}

	internal Track(int channel, RowCollection2 owner, double height, bool enabled)
	{
		this.ChannelNumber = channel;
		this.duration = (short)height;
		this.Owner = owner;
		this.items = new ArrayList(16);
		this.IsEnabled(enabled);
	}

	/// <summary>
	/// Sets only the owner; duration and flags keep their defaults.
	/// </summary>
	internal Track(RowCollection2 owner)
	{
		this.Owner = owner;
		this.items = new ArrayList(1);
	}

	internal void Reset()
	{
		this.duration = (short)this.Owner.tsy.GetStandardHeightCode();
		this.flags = DefaultFlags;
	}

	public int Channel()
	{
		return this.ChannelNumber;
	}

	internal void Channel(int value)
	{
		this.ChannelNumber = value;
	}

	internal byte Level()
	{
		return (byte)(this.flags & 15);
	}

	internal void Level(byte value)
	{
		// Clears the low four bits before ORing in the new level.
		this.flags &= -16;
		this.flags |= value;
	}

	public byte Priority()
	{
		return this.Level();
	}

	public bool IsEnabled()
	{
		// The bit is inverted: a set 0x40 means disabled.
		return (this.flags & 64) == 0;
	}

	public void IsEnabled(bool value)
	{
		if (value)
		{
			this.flags &= -65;
		}
		else
		{
			this.flags |= 64;
		}
	}

	/// <summary>
	/// Attaches to the stored index only while it lies inside rff(); otherwise the shape is a copy
	/// of rfh().
	/// </summary>
	public SheetShape BuildTarget()
	{
		SheetShape shape = new SheetShape(this.Context().jsn());
		if (this.HasIndex())
		{
			int index = this.ItemIndex();
			if (index < this.Context().jsn().rff().Count)
			{
				shape.Attach(this.Context().jsn(), index);
				return shape;
			}
		}
		shape.CopyFrom(this.Context().jsn().rfh());
		return shape;
	}

	/// <summary>
	/// rde returns the index this shape has in the jsn() list, and the track stores that index.
	/// </summary>
	internal void SetTarget(SheetShape shape)
	{
		this.HasIndex(true);
		this.ItemIndex(this.Context().jsn().rde(shape));
	}

	internal SheetShape ResolveTarget()
	{
		if (this.HasIndex())
		{
			int index = this.ItemIndex();
			if (index >= this.Context().jsn().rff().Count)
			{
				return this.Context().jsn().rfh();
			}
			return this.Context().jsn().rff()[index];
		}
		return this.Context().jsn().rfh();
	}

	internal bool HasTarget()
	{
		if (this.HasIndex())
		{
			return this.ItemIndex() != 15;
		}
		return false;
	}

	/// <summary>
	/// Flags are copied first, so the remap through rde overwrites the copied index only when the
	/// two tracks' jsn() lists differ.
	/// </summary>
	internal void CopyFrom(Track other)
	{
		this.flags = other.flags;
		if (other.HasTarget() && this.Context().jsn() != other.Context().jsn())
		{
			this.ItemIndex(this.Context().jsn().rde(other.ResolveTarget()));
		}
		this.duration = other.duration;
	}

	internal SheetContext Context()
	{
		return this.Owner.tsy.GetOptions();
	}

	/// <summary>
	/// options.zpe caches source index to new index, so each source shape is resolved through rde
	/// only once per copy. zpd, or a shared jsn() list, copies the index as is. A source that
	/// resolves to null maps to 15.
	/// </summary>
	internal void CopyWithMapping(Track other, CopyOptions options)
	{
		this.flags = other.flags;
		if (other.HasTarget())
		{
			if (options.zpd || this.Context().jsn() == other.Context().jsn())
			{
				this.ItemIndex(other.ItemIndex());
			}
			else if (options.zpe[other.ItemIndex()] != null)
			{
				this.ItemIndex((int)options.zpe[other.ItemIndex()]);
			}
			else
			{
				int sourceIndex = other.ItemIndex();
				SheetShape source = other.ResolveTarget();
				if (source != null)
				{
					this.ItemIndex(this.Context().jsn().rde(source));
				}
				else
				{
					this.ItemIndex(15);
				}
				options.zpe.Add(sourceIndex, this.ItemIndex());
			}
		}
		this.duration = other.duration;
	}

	internal int FirstTime()
	{
		if (this.Count() == 0)
		{
			return 0;
		}
		return ((Cell3)this.items[0]).GetColumn();
	}

	internal int LastTime()
	{
		if (this.Count() == 0)
		{
			return 0;
		}
		return ((Cell3)this.items[this.Count() - 1]).GetColumn();
	}

	public Cell3 First()
	{
		if (this.Count() == 0)
		{
			return null;
		}
		return (Cell3)this.items[0];
	}

	public Cell3 Last()
	{
		if (this.Count() == 0)
		{
			return null;
		}
		return (Cell3)this.items[this.Count() - 1];
	}

	public Cell3 FindLastSelected()
	{
		if (this.Count() == 0)
		{
			return null;
		}
		for (int i = this.Count() - 1; i >= 0; i--)
		{
			Cell3 cell = (Cell3)this.items[i];
			if (!cell.IsEmpty())
			{
				return cell;
			}
		}
		return null;
	}

	/// <summary>
	/// When options.IsEnabled() is true, the shape becomes the track target and its index is
	/// stamped on every cell. Otherwise cells are grouped by their current ComputeIndex. The first
	/// cell of each group merges the shape into a new node, and the rest reuse the resulting index
	/// from mapped.
	/// </summary>
	public virtual void Apply(SheetShape shape, FeatureFlags options)
	{
		SheetDataWriter writer = this.Owner.tsy;
		RecordTable3 records = writer.Cells;
		if (options.IsEnabled())
		{
			this.SetTarget(shape);
			int index = this.ItemIndex();
			for (int i = 0; i < this.items.Count; i++)
			{
				Cell3 cell = (Cell3)this.items[i];
				cell.SetXfIndex(index);
			}
			return;
		}
		Hashtable mapped = new Hashtable();
		int key = 0;
		SheetShape target = null;
		for (int n = 0; n < this.items.Count; n++)
		{
			Cell3 item = (Cell3)this.items[n];
			key = item.ComputeIndex();
			if (mapped[key] == null)
			{
				target = item.NewNode();
				TextHelper.ayjn(shape, target, options);
				item.ResolveIndex(target);
				mapped.Add(key, item.ComputeIndex());
			}
			else
			{
				item.SetXfIndex((int)mapped[key]);
			}
		}
		// Covers columns flagged by vlz() in writer.Cells that have no cell in this channel yet,
		// fetching one through GetCellAtWithFlag and mapping it with the same table.
		for (int r = 0; r < records.Count; r++)
		{
			Cell record = records.aogh(r);
			if (!record.vlz())
			{
				continue;
			}
			Cell3 existing = writer.GetCellAt(this.ChannelNumber, record.vlp());
			if (existing != null)
			{
				continue;
			}
			existing = writer.GetCellAtWithFlag(this.ChannelNumber, record.vlp(), false);
			key = existing.ComputeIndex();
			if (mapped[key] == null)
			{
				target = existing.NewNode();
				TextHelper.ayjn(shape, target, options);
				existing.ResolveIndex(target);
				mapped[key] = existing.ComputeIndex();
			}
			else
			{
				existing.SetXfIndex((int)mapped[key]);
			}
		}
		// Finally merges the shape into the track's own target.
		target = this.BuildTarget();
		TextHelper.ayjn(shape, target, options);
		this.SetTarget(target);
	}

	/// <summary>
	/// A null other counts as equal only when this track has no target.
	/// </summary>
	internal bool IsSameAs(Track other)
	{
		if (other == null)
		{
			return !this.HasTarget();
		}
		return this.ResolveTarget().Equals(other.ResolveTarget());
	}
}
