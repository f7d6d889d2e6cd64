/*
 * Turns a container of page elements into a tree of cells and element groups. BuildElements
 * resolves nested content, makes an outer cell from Bounds, moves overlapping elements into the
 * lines that contain them, then orders the lines along the layout axis. Between consecutive lines
 * it inserts borderless spacer cells for any gap, and wraps each line in its own cell. MakeLines
 * keeps the last group it built in lastGroup, so a following sequence that overlaps it
 * horizontally is merged into it rather than given a new cell.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

#pragma warning disable 1591

internal class LayoutBuilder : ElementContainer
{
	private bool isHorizontal;

	private ElementGroup3 lastGroup;

	private ElementBuffer elements;

	internal LayoutBuilder(bool isHorizontal)
	{

		this.isHorizontal = isHorizontal;

	}

	internal ElementGroup3 BuildElements()
	{
		ResolveNested();
		// The outer cell gets the inverse of IsHorizontal as its flag, while the spacer and line
		// cells below it get IsHorizontal itself.
		CellInfo cell = CreateCell(Bounds, !IsHorizontal);
		ElementGroup3 result = new ElementGroup3(cell);
		DistributeNested();
		System.Drawing.RectangleF beforeCellRect = System.Drawing.RectangleF.Empty;
		ElementGroup2 rows;
		if(IsHorizontal)
		{
			rows = BuildRows(PageElementSortDimensionEnum.Left, false);
		}
		else
		{
			rows = BuildRows(PageElementSortDimensionEnum.Top, false);
		}

		foreach(CellCursor line in rows)
		{
			// beforeCellRect is Empty for the first line, so no spacer comes before it. For
			// example, in a vertical layout a previous bottom of 100 and a current top of 112 give
			// a 12-unit spacer spanning the full width of Bounds; touching or overlapping lines
			// give zero or less and no spacer.
			if(beforeCellRect != System.Drawing.RectangleF.Empty)
			{
				float height;
				if(IsHorizontal)
				{
					height = line.Current.Bounds.Left - beforeCellRect.Right;
				}
				else
				{
					height = line.Current.Bounds.Top - beforeCellRect.Bottom;
				}
				if(height > 0f)
				{
					System.Drawing.RectangleF rect;
					if(IsHorizontal)
					{
						rect = new System.Drawing.RectangleF(beforeCellRect.Right, Bounds.Top, height, Bounds.Height);
					}
					else
					{
						rect = new System.Drawing.RectangleF(Bounds.Left, beforeCellRect.Bottom, Bounds.Width, height);
					}
					CellInfo col = CreateCell(rect, IsHorizontal);
					col.SetSpacer(true);
					col.SetBordered(false);
					ElementGroup3 para = new ElementGroup3(col);
					cell.AddChild(col);
					result.Add(para);
				}
			}
			// Gaps are measured between consecutive lines in the order BuildRows returns them.
			beforeCellRect = line.Current.Bounds;

			if(line.Current is ElementGroup3)
			{
				ElementGroup3 group = (ElementGroup3)line.Current;
				// A group at the same level as the outer cell is wrapped in a borderless cell; a
				// group at another level is added as is, with its own cell attached directly.
				if(cell.GetLevel() == group.GetCell().GetLevel())
				{
					result.Add(WrapGroup(group, cell));
				}
				else
				{
					result.Add(group);
					cell.AddChild(group.GetCell());
				}
			}
			else
			{
				MakeLines(line, result, cell);
			}
		}

		result.SetOwner(GetOwner());
		return result;
	}

	private ElementGroup3 WrapGroup(ElementGroup3 group, CellInfo parentCell)
	{
		CellInfo col = CreateCell(group.Bounds, IsHorizontal);
		col.SetBordered(false);
		ElementGroup3 para = new ElementGroup3(col);
		parentCell.AddChild(col);
		para.Add(group);
		col.AddChild(group.GetCell());
		return para;
	}

	private void DistributeNested()
	{
		// Lines that are already groups are skipped; only lines that are containers can receive
		// elements.
		foreach(CellCursor line in this)
		{
			if(line.Current is ElementGroup3)
			{
				continue;
			}

			ElementGroup2 overlapping;
			if(IsHorizontal)
			{
				overlapping = BuildColumn(line, 0.5f, 0f);
			}
			else
			{
				overlapping = BuildBorderedCell(line, 0f, 0.5f);
			}
			// Candidates that are separate from the line along the layout axis are dropped, so
			// only overlapping elements are moved.
			overlapping.RemoveAll(CollectSeparate(line, IsHorizontal, overlapping));
			if(overlapping.IsEmpty())
			{
				continue;
			}

			ElementContainer container = line.Current as ElementContainer;
			if(container == null)
			{
				continue;
			}

			foreach(CellCursor item in overlapping)
			{
				container.Add(item.Current);
				item.AddDefaultItem();
			}
		}
	}

	/// <summary>
	/// Returns the subset of candidates that do not overlap the line along the chosen axis;
	/// candidates is left unchanged.
	/// </summary>
	private static ElementGroup2 CollectSeparate(CellCursor line, bool horizontal, ElementGroup2 candidates)
	{
		ElementGroup2 separate = new ElementGroup2();
		foreach(CellCursor item in candidates)
		{
			bool isSeparate;
			if(horizontal)
			{
				isSeparate = BoxRelations.IsHorizontallySeparate(item.Current, line.Current);
			}
			else
			{
				isSeparate = BoxRelations.IsVerticallySeparate(item.Current, line.Current);
			}
			if(isSeparate)
			{
				separate.Add(item);
			}
		}
		return separate;
	}

	private System.Drawing.RectangleF StretchToBounds(System.Drawing.RectangleF rectangle)
	{
		// In a horizontal layout the rectangle keeps its X and width but takes the Y and height of
		// Bounds; in a vertical one it keeps Y and height and takes X and width.
		if(IsHorizontal)
		{
			rectangle.Height = Bounds.Height;
			rectangle.Location = new System.Drawing.PointF(rectangle.Location.X, Bounds.Location.Y);
		}
		else
		{
			rectangle.Width = Bounds.Width;
			rectangle.Location = new System.Drawing.PointF(Bounds.Location.X, rectangle.Location.Y);
		}
		return rectangle;
	}

	private void AppendTable(ElementSequence table, ElementContainer parent)
	{
		// The sequence is split into segments, which are aligned into one cell and emitted before
		// their elements are copied into parent.
		ArrayList list = PolylineSimplifier.BuildSegments(table, false);
		ElementBuffer row = new ElementBuffer();
		foreach(ElementSequence item in list)
		{
			row.Add(item);
		}

		ElementAligner grid = new ElementAligner(row);
		row.SetCell(grid.BuildCell());
		Emitter.Emit(row);
		foreach(CellCursor item in row)
		{
			parent.Add(item.Current);
		}
	}

	private static float GetLeftHigh(System.Drawing.RectangleF rectangle1, System.Drawing.RectangleF rectangle2)
	{
		// Measures horizontal overlap only: rectangle2 is given rectangle1's vertical span first.
		// For x ranges 0 to 100 and 80 to 150 the result is 20; with no overlap the intersection
		// is empty and the width is 0.
		return RectangleF.Intersect(rectangle1,new RectangleF(rectangle2.X,rectangle1.Y,rectangle2.Width,rectangle1.Height)).Width;
	}

	private void MakeLines(CellCursor line, ElementGroup3 parent, CellInfo parentCell)
	{
		if(lastGroup != null && line.Current is ElementSequence)
		{
			// A sequence overlapping the previous group by more than 1 unit is merged into that
			// group and gets no cell of its own.
			float overlap = GetLeftHigh(lastGroup.Bounds, line.Current.Bounds);
			if(overlap > 1f)
			{
				foreach(CellCursor item in line.Current)
				{
					lastGroup.Add(item.Current);
				}
				return;
			}
		}

		System.Drawing.RectangleF rect = StretchToBounds(line.Current.Bounds);
		CellInfo col = CreateCell(rect, IsHorizontal);
		col.SetBordered(false);
		ElementGroup3 para = new ElementGroup3(col);
		parentCell.AddChild(col);

		if(line.Current is ElementSequence)
		{
			ElementSequence table = (ElementSequence)line.Current;
			AppendTable(table, para);
		}
		else if(line.Current is LayoutBuilder)
		{
			// A nested builder is rebuilt as a horizontal one, with its sequences converted to
			// table rows and other elements copied over.
			LayoutBuilder newTable = new LayoutBuilder(true);
			newTable.SetOwner(line.Current.GetOwner());
			foreach(CellCursor item in line.Current)
			{
				ElementSequence table = item.Current as ElementSequence;
				if(table != null)
				{
					AppendTable(table, newTable);
				}
				else
				{
					newTable.Add(item.Current);
				}
				para.Add(newTable);
			}
		}
		else
		{
			para.Add(line.Current);
		}

		parent.Add(para);
		// lastGroup changes only when a new cell is made; merged sequences leave it pointing at
		// the same group.
		lastGroup = para;
	}

	private static CellInfo CreateCell(System.Drawing.RectangleF rectangle, bool isFrame)
	{
		LineSegment2[] edges = new Element2(rectangle).GetEdges();
		return new CellInfo(edges[3], edges[0], edges[1], edges[2], isFrame);
	}

	internal bool IsHorizontal
	{
		get
		{
			return isHorizontal;
		}
	}

	internal override void ApplyContext(Canvas4 canvas)
	{
		// The highlight fill is drawn after the base painting, so it covers it.
		base.Paint(canvas);
		ColorPalette2.DrawFilledRectangle(canvas, Bounds, ColorPalette2.HighlightColor);
	}

	/// <summary>
	/// Tests whether any line is less than 1.3 times as high as expected.
	/// </summary>
	internal bool NeedsCompacting()
	{
		// Always false for vertical layouts; stops at the first qualifying line.
		bool result = false;
		if(IsHorizontal)
		{
			foreach(CellCursor line in this)
			{
				if(BoxRelations.HeightRatio(line.Current) < 1.3f)
				{
					result = true;
					break;
				}
			}
		}
		return result;
	}

	internal bool IsOverflowing()
	{
		// True for a horizontal layout only when no line's ratio exceeds 1.3, including when it
		// has no lines; a vertical layout always gives false.
		bool result = true;
		if(IsHorizontal)
		{
			foreach(CellCursor line in this)
			{
				if(BoxRelations.HeightRatio(line.Current) > 1.3f)
				{
					result = false;
					break;
				}
			}
		}
		else
		{
			result = false;
		}
		return result;
	}

	internal ElementBuffer Elements
	{
		get
		{
			return elements;
		}
		set
		{
			elements = value;
		}
	}
}
#pragma warning restore 1591
