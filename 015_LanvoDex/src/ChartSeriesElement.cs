internal partial class ChartSeriesElement : PathElementGroup, IProviderFactory
{
	private TransformMatrix data;

	private RectRegion line;

	private PsHyperlink format;

	private PathGeometry2 parent;

	public PsHyperlink Format
	{
		get
		{
			return format;
		}
		set
		{
			format = value;
		}
	}

	public RectRegion Line
	{
		get
		{
			return line;
		}
		set
		{
			line = value;
		}
	}

	public TransformMatrix Effect
	{
		get
		{
			return data;
		}
	}

	public TransformMatrix Data
	{
		set
		{
			data = value;
		}
	}

	public PathGeometry2 Parent
	{
		get
		{
			return parent;
		}
		set
		{
			parent = value;
		}
	}

	/// <summary>
	/// Effect and Data read and write the same field, so clearing Data here clears Effect. With no
	/// Line, the element is always visited. If Line contains the region, it is visited and Data is
	/// cleared. If Line does not reach the region at all, it is skipped and Data is cleared.
	/// </summary>
	public override void Accept(Dispatcher dispatcher)
	{
		if (Line != null)
		{
			if (Line.Contains(dispatcher.CurrentRegion))
			{
				dispatcher.Visit(this);
				base.VisitChildren(dispatcher);
				dispatcher.Process(this);
				if (Effect != null)
				{
					Data = null;
				}
			}
			else if (Line.IsOverlapping(dispatcher.CurrentRegion))
			{
				// On the first overlapping pass, the covered grid cells are counted. If there are
				// 3 cells, CellCount becomes 3 and CellIndex 1, and the element is queued in
				// dispatcher.entries.
				if (Line.CellCount == 0)
				{
					int num = Line.CountGridCells(dispatcher.CurrentRegion);
					if (num > 1)
					{
						Line.CellCount = num;
						Line.CellIndex = 1;
						dispatcher.entries.Add(this);
					}
					else
					{
						Line.CellCount = 1;
						Line.CellIndex = 1;
					}
				}
				dispatcher.Visit(this);
				base.VisitChildren(dispatcher);
				dispatcher.Process(this);
				// Data is kept until the last cell is reached. With CellCount 3 and CellIndex 1, 3
				// <= 1 is false, so it stays.
				if (Line.CellCount <= Line.CellIndex && Effect != null)
				{
					Data = null;
				}
			}
			else if (Effect != null)
			{
				Data = null;
			}
		}
		else
		{
			dispatcher.Visit(this);
			base.VisitChildren(dispatcher);
			dispatcher.Process(this);
		}
	}

	/// <summary>
	/// Shallow copy, so the Line, format, Parent and data objects stay shared with the original.
	/// </summary>
	public ChartSeriesElement Clone()
	{
		return (ChartSeriesElement)MemberwiseClone();
	}

	/// <summary>
	/// Unlike Clone, this replaces Parent and data with their own clones, so the copy's Effect can
	/// be cleared without touching the original.
	/// </summary>
	public override PathElement2 DeepCopy()
	{
		ChartSeriesElement copy = (ChartSeriesElement)base.DeepCopy();
		if (Parent != null)
		{
			copy.Parent = (PathGeometry2)Parent.Clone();
		}
		if (Effect != null)
		{
			copy.Data = Effect.Clone();
		}
		return copy;
	}
}
