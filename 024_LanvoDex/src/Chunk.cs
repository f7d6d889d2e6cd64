/*
 * Divides the area spanned by two sets of lines into a tree of nested regions, with the overlay's
 * end handles as columns sorted by X and its start handles as rows sorted by Y. Split looks for
 * lines that cross both bounding lines of a range, makes a region from the outermost pair, then
 * recurses into each band between adjacent crossings with the orientation flipped. Build runs a
 * row-first pass and, only when that gives no root or a childless one, a column-first pass. Every
 * line used as a region edge is marked, and the gather methods return the unmarked lines.
 */
using System.Collections;
using System.Drawing;

internal class Chunk
{
	internal Chunk(SelectionOverlay overlay)
	{
		grid = overlay;
		// With fewer than two lines in either set nothing is built, so root, usedRows and
		// usedColumns all stay null.
		if (grid.EndHandles.Count() > 1 && grid.StartHandles.Count() > 1)
		{
			// Split relies on this order, because it treats an index range as a contiguous run of
			// lines between two bounding lines.
			grid.EndHandles.SortByX();
			grid.StartHandles.SortByY();
			usedRows = new bool[grid.StartHandles.Count()];
			usedColumns = new bool[grid.EndHandles.Count()];
			this.Build();
		}
	}

	private void Build()
	{
		this.Split(false, 0, grid.EndHandles.Count() - 1, 0, grid.StartHandles.Count() - 1, ref root);
		PageRegion firstRoot = this.root;
		// The marks are copied so the first pass can be restored if the second pass does no
		// better.
		bool[] savedColumns = (bool[])this.usedColumns.Clone();
		bool[] savedRows = (bool[])this.usedRows.Clone();
		if (this.root == null || this.root.ChildCount == 0)
		{
			this.ClearMarks();
			this.root = null;
			this.Split(true, 0, grid.EndHandles.Count() - 1, 0, grid.StartHandles.Count() - 1, ref this.root);
		}
		// The column-first result is kept only if it has strictly more children, or if the first
		// pass produced nothing; otherwise the first pass is restored.
		if (this.root == null || (firstRoot != null && this.root.ChildCount <= firstRoot.ChildCount))
		{
			this.root = firstRoot;
			this.usedColumns = savedColumns;
			this.usedRows = savedRows;
		}
	}

	private void ClearMarks()
	{
		DrawingUtils.Fill(this.usedColumns, false);
		DrawingUtils.Fill(this.usedRows, false);
	}

	/// <summary>
	/// from/to always index end handles (columns) and crossFrom/crossTo always index start handles
	/// (rows); vertical chooses which pair bounds the region.
	/// </summary>
	private void Split(bool vertical, int from, int to, int crossFrom, int crossTo, ref PageRegion parent)
	{
		int first;
		int last;
		int crossFirst;
		int crossLast;
		// crossTo is passed as endB and crossFrom as startB, so when vertical is false, first/last
		// become the row range and crossFirst/crossLast the column range.
		Chunk.Orient(vertical, from, to, crossTo, crossFrom, out first, out last, out crossFirst, out crossLast);
		ArrayList crossings = this.FindCrossings(!vertical, crossFirst, crossLast, this.LineAt(vertical, first), this.LineAt(vertical, last));
		if (crossings.Count <= 1)
		{
			// Fewer than two crossings means no closed region, so the first bounding line is
			// dropped and the split retried on the same parent while at least two lines remain.
			if (first + 1 < last)
			{
				if (vertical)
				{
					this.Split(vertical, first + 1, last, crossFirst, crossLast, ref parent);
				}
				else
				{
					this.Split(vertical, crossFirst, crossLast, first + 1, last, ref parent);
				}
			}
			return;
		}
		PageRegion region = this.MakeRegion(vertical, crossings, first, last, 0, crossings.Count - 1);
		if (region == null)
		{
			return;
		}
		if (parent != null)
		{
			parent.AddChild(region);
		}
		else
		{
			parent = region;
		}
		// Two crossings give only the outer frame, which has no inner bands to subdivide.
		if (crossings.Count <= 2)
		{
			return;
		}
		for (int i = 0; i < crossings.Count - 1; i++)
		{
			if (vertical)
			{
				this.Split(!vertical, first, last, (int)crossings[i], (int)crossings[i + 1], ref region);
			}
			else
			{
				this.Split(!vertical, (int)crossings[i], (int)crossings[i + 1], first, last, ref region);
			}
		}
	}

	private static void Orient(bool vertical, int startA, int endA, int endB, int startB, out int first, out int last, out int crossFirst, out int crossLast)
	{
		if (vertical)
		{
			first = startA;
			last = endA;
			crossFirst = startB;
			crossLast = endB;
		}
		else
		{
			first = startB;
			last = endB;
			crossFirst = startA;
			crossLast = endA;
		}
	}

	private LineSegment LineAt(bool vertical, int index)
	{
		if (!vertical)
		{
			return this.grid.StartHandles.GetAt(index);
		}
		return this.grid.EndHandles.GetAt(index);
	}

	private ArrayList FindCrossings(bool vertical, int from, int to, LineSegment firstLine, LineSegment lastLine)
	{
		ArrayList arrayList = new ArrayList();
		HandleGroup group;
		if (vertical)
		{
			group = this.grid.EndHandles;
		}
		else
		{
			group = this.grid.StartHandles;
		}
		for (int i = from; i <= to; i++)
		{
			LineSegment line = group.GetAt(i);
			if (line.Intersects(firstLine) && line.Intersects(lastLine))
			{
				arrayList.Add(i);
			}
		}
		return arrayList;
	}

	private PageRegion MakeRegion(bool vertical, ArrayList crossings, int first, int last, int firstCrossing, int lastCrossing)
	{
		PageRegion region;
		if (vertical)
		{
			region = new PageRegion(this.grid.StartHandles.GetAt((int)crossings[firstCrossing]), this.grid.EndHandles.GetAt(first), this.grid.StartHandles.GetAt((int)crossings[lastCrossing]), this.grid.EndHandles.GetAt(last), !vertical);
			// The marks are set before the size check below, so these lines stay marked even when
			// null is returned.
			this.usedColumns[first] = true;
			this.usedColumns[last] = true;
			this.usedRows[(int)crossings[firstCrossing]] = true;
			this.usedRows[(int)crossings[lastCrossing]] = true;
		}
		else
		{
			region = new PageRegion(this.grid.StartHandles.GetAt(first), this.grid.EndHandles.GetAt((int)crossings[firstCrossing]), this.grid.StartHandles.GetAt(last), this.grid.EndHandles.GetAt((int)crossings[lastCrossing]), !vertical);
			this.usedColumns[(int)crossings[firstCrossing]] = true;
			this.usedColumns[(int)crossings[lastCrossing]] = true;
			this.usedRows[first] = true;
			this.usedRows[last] = true;
		}
		RectangleF bounds = region.Bounds;
		// Regions with zero or negative width or height are rejected, and Split then stops that
		// branch.
		if (bounds.Width <= 0f || bounds.Height <= 0f)
		{
			return null;
		}
		return region;
	}

	internal PageRegion RootRegion
	{
		get
		{
			return this.root;
		}
	}

	/// <summary>
	/// Collects the rows whose mark is still false, in sorted order, and puts their indices in the
	/// out list.
	/// </summary>
	internal HandleGroup GatherMarkedRows(out ArrayList indices)
	{
		indices = new ArrayList();
		HandleGroup group = new HandleGroup();
		for (int i = 0; i < this.usedRows.Length; i++)
		{
			if (!this.usedRows[i])
			{
				group.Add(this.grid.StartHandles.GetAt(i));
				indices.Add(i);
			}
		}
		return group;
	}

	internal HandleGroup GatherMarkedColumns(out ArrayList indices)
	{
		indices = new ArrayList();
		HandleGroup group = new HandleGroup();
		for (int i = 0; i < this.usedColumns.Length; i++)
		{
			if (!this.usedColumns[i])
			{
				group.Add(this.grid.EndHandles.GetAt(i));
				indices.Add(i);
			}
		}
		return group;
	}

	/// <summary>
	/// Returns the live array, so a caller that writes to it changes this chunk's marks.
	/// </summary>
	internal bool[] UsedRows
	{
		get
		{
			return this.usedRows;
		}
	}

	internal bool[] UsedColumns
	{
		get
		{
			return this.usedColumns;
		}
	}

	internal SelectionOverlay Grid
	{
		get
		{
			return this.grid;
		}
	}

	private PageRegion root;

	private readonly SelectionOverlay grid;

	private bool[] usedRows;

	private bool[] usedColumns;
}
