/// <summary>
/// Keeps the settings of a colour legend: a list of items, a kind, three flags and an optional
/// collection of colour stops. The Kind setter rebuilds the items as evenly spaced percent values
/// whenever the item count does not match the kind, and it also clears the stops. Stops are then
/// rebuilt lazily, one per item, on the next read of Stops. The Kind getter reports Custom while
/// any stops exist.
/// </summary>
internal class ColorLegend
{
	private bool isDirty = false;

	private bool isReversed = true;

	private bool isLocked = true;

	private Cell5 kind = Cell5.Default;

	private BorderInfo items;

	private FormulaRecord2 record;

	internal RecordCollection stops;

	public RecordCollection Stops
	{
		get
		{
			// Only a null collection triggers a rebuild; an empty collection left by CopyFrom is
			// returned as it is.
			if (stops == null)
			{
				int count = items.Count;
				BuildStops(count);
			}
			return stops;
		}
	}

	internal ColorLegend(FormulaRecord2 record)
	{
		this.record = record;
		items = new BorderInfo(record);
		items.arhr = true;
	}

	/// <summary>
	/// Creates one stop per item, each tagged with the current kind and its index, so for 3 items
	/// the indices are 0, 1 and 2.
	/// </summary>
	private void BuildStops(int count)
	{
		stops = new RecordCollection();
		for (int i = 0; i < count; i++)
		{
			ColorStop3 stop = new ColorStop3(kind, i);
			stops.AddItem(stop);
		}
	}

	internal void CopyFrom(ColorLegend source, CopyOptions options, int rowOffset, int columnOffset)
	{
		// The stop collection is copied only when the source has stops; otherwise this instance's
		// existing stops are replaced to match the source.
		isReversed = source.isReversed;
		isLocked = source.isLocked;
		isDirty = source.isDirty;
		kind = source.kind;
		items.arhs(source.items, options, rowOffset, columnOffset);
		if (source.stops != null && source.stops.Count > 0)
		{
			stops = new RecordCollection();
			stops.CopyFrom(source.stops);
		}
		else
		{
			// A null source leaves this null, so the next read of Stops rebuilds from the copied
			// items.
			stops = source.stops != null ? new RecordCollection() : null;
		}
	}

	/// <summary>
	/// Goes through the Kind setter rather than ApplyKind, so the new legend starts with its
	/// default items.
	/// </summary>
	internal static ColorLegend Create(FormulaRecord2 record)
	{
		ColorLegend legend = new ColorLegend(record);
		legend.Kind = Cell5.Default;
		return legend;
	}

	/// <summary>
	/// Spreads the items evenly from 0 percent, for example 4 gives 0, 25, 50 and 75; any count
	/// other than 3, 4 or 5 adds nothing.
	/// </summary>
	private void AddDefaultItems(int count)
	{
		if (count == 3)
		{
			items.arhs(new CellData3(record, ValueKind3.Percent, 0));
			items.arhs(new CellData3(record, ValueKind3.Percent, 33));
			items.arhs(new CellData3(record, ValueKind3.Percent, 67));
		}
		else if (count == 4)
		{
			items.arhs(new CellData3(record, ValueKind3.Percent, 0));
			items.arhs(new CellData3(record, ValueKind3.Percent, 25));
			items.arhs(new CellData3(record, ValueKind3.Percent, 50));
			items.arhs(new CellData3(record, ValueKind3.Percent, 75));
		}
		else if (count == 5)
		{
			items.arhs(new CellData3(record, ValueKind3.Percent, 0));
			items.arhs(new CellData3(record, ValueKind3.Percent, 20));
			items.arhs(new CellData3(record, ValueKind3.Percent, 40));
			items.arhs(new CellData3(record, ValueKind3.Percent, 60));
			items.arhs(new CellData3(record, ValueKind3.Percent, 80));
		}
	}

	public BorderInfo Items
	{
		get
		{
			return items;
		}
	}

	public Cell5 Kind
	{
		get
		{
			if (HasStops)
			{
				return Cell5.Custom;
			}
			return kind;
		}
		set
		{
			kind = value;
			stops = null;
			int val = CellTokenMapper.GetDataTypeGroup(kind);
			int count = items.Count;
			try
			{
				// For example, a kind whose group is 4 on a legend with 3 items clears them and
				// adds 0, 25, 50 and 75. Exceptions from this rebuild are caught and discarded.
				if (count != val)
				{
					items.Clear();
					AddDefaultItems(val);
				}
			}
			catch
			{
			}
		}
	}

	public bool HasStops => stops != null && stops.Count != 0;

	/// <summary>
	/// Sets the kind alone, without clearing the stops or rebuilding the items as the Kind setter
	/// does.
	/// </summary>
	internal void ApplyKind(Cell5 value)
	{
		kind = value;
	}

	public bool IsReversed
	{
		get
		{
			return isReversed;
		}
		set
		{
			isReversed = value;
		}
	}

	public bool IsDirty
	{
		get
		{
			return isDirty;
		}
		set
		{
			isDirty = value;
		}
	}

	internal bool IsLocked
	{
		get
		{
			return isLocked;
		}
		set
		{
			isLocked = value;
		}
	}
}
