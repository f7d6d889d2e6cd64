/*
 * Turns a page's path annotations into nested layout regions. CollectShapes sorts each path into
 * line segments or rectangles, and Complete feeds their edges into the shared RegionIndex, merges
 * overlaps and commits them. BuildItems then turns each overlay into a Chunk and records its
 * region. Split and Emit call each other to cut out the space before and after that region along
 * one axis, recursing into each piece and copying its marks back to the parent. Items exposes the
 * collected regions.
 */
using System;
using System.Collections;
using System.Drawing;

internal class PageLayoutBuilder
{
	/// <summary>
	/// Stays null until BuildItems finds at least one region.
	/// </summary>
	private PageRegion[] regions;
	private readonly RegionIndex regionIndex;
	private readonly RenderContext context;
	/// <summary>
	/// Gathers regions in discovery order: each parent before the sub-regions that Emit finds
	/// inside it.
	/// </summary>
	private readonly ArrayList regionList = new ArrayList();

	internal PageLayoutBuilder(RenderContext context)
	{
		this.context = context;
		this.regionIndex = new RegionIndex(this.context);
		this.regionList.Clear();
		this.CollectShapes();
	}

	/// <summary>
	/// Reuses an already populated index and only reruns the merge step; the context stays unset
	/// here.
	/// </summary>
	internal PageLayoutBuilder(RegionIndex regionIndex)
	{
		this.regionIndex = regionIndex;
		this.Complete();
	}

	/// <summary>
	/// Horizontal splits run before vertical ones here; Emit uses the reverse order.
	/// </summary>
	internal void BuildItems()
	{
		Chunk lineShapeRange = null;
		int j;
		for (int i = 0; i < this.regionIndex.Count(); i++)
		{
			SelectionOverlay page = this.regionIndex.OverlayAt(i);
			lineShapeRange = new Chunk(page);
			if (lineShapeRange.Region() != null)
			{
				this.regionList.Add(lineShapeRange.Region());

				HandleGroup hor = lineShapeRange.GetHorizontal(out ArrayList inds_hor_f);
				this.Split(true, hor, inds_hor_f, lineShapeRange);

				HandleGroup ver = lineShapeRange.GetVertical(out ArrayList inds_ver_f);
				this.Split(false, ver, inds_ver_f, lineShapeRange);
			}
		}
		// With no regions found, regions is left as it was, so Items may return null.
		if (this.regionList.Count == 0)
		{
			return;
		}
		this.regions = new PageRegion[this.regionList.Count];
		for (j = 0; j < this.regionList.Count; j++)
		{
			this.regions[j] = (PageRegion) this.regionList[j];
		}
	}

	/// <summary>
	/// Walks the segments in order through three phases: collecting those before the region,
	/// skipping those inside, and collecting those after. Phases only move forward, so a segment
	/// that lies before the region but comes after an inside one is skipped. Example: starts at y
	/// 10, 20, 50, 90 against a region spanning 30 to 80. Here 10 and 20 plus the top edge are
	/// emitted, 50 is passed, and the bottom edge plus 90 are emitted.
	/// </summary>
	private void Split(bool horizontal, HandleGroup segments, ArrayList indices, Chunk chunk)
	{
		LineSegment lpoint;
		HandleGroup lsegments;
		ArrayList inds;
		bool flag;
		int mode = 0;

		lsegments = new HandleGroup();
		inds = new ArrayList();

		for (int position = 0; position < segments.Count(); position++)
		{
			lpoint = segments.Get(position);
			if (mode == 0)
			{
				flag = !IsBefore(lpoint, horizontal, chunk.Region());
				if (!flag)
				{
					lsegments.Add(lpoint);
					inds.Add(position);
					if (position != (segments.Count() - 1))
					{
						continue;
					}
				}
				// The region's near edge closes the "before" group as its far boundary.
				lsegments.Add(horizontal ? chunk.Region().TopEdge() : chunk.Region().LeftEdge());
				mode = 1;
				if (lsegments.Count() > 1)
				{
					this.Emit(horizontal, lsegments, inds, indices, chunk);
					inds.Clear();
				}
				else
				{
					// Nothing was collected, so the current segment is re-examined under mode 1.
					position--;
				}
			}
			else if (mode == 1)
			{
				if (IsAfter(lpoint, horizontal, chunk.Region()))
				{
					// The current segment is reprocessed so that it becomes the first member of
					// the "after" group.
					lsegments = new HandleGroup();
					mode = 2;
					position--;
				}
			}
			else
			{
				if (lsegments.Count() == 0)
				{
					// The region's far edge opens the "after" group.
					lsegments.Add(horizontal ? chunk.Region().BottomEdge() : chunk.Region().RightEdge());
				}
				lsegments.Add(lpoint);
				inds.Add(position);
				if (position == (segments.Count() - 1) && lsegments.Count() > 1)
				{
					this.Emit(horizontal, lsegments, inds, indices, chunk);
				}
			}
		}
	}

	/// <summary>
	/// Builds a sub-overlay from the collected segments plus the parent frame's edges of the same
	/// orientation, then recurses into it on both axes.
	/// </summary>
	private void Emit(bool horizontal, HandleGroup segments, ArrayList positions, ArrayList indices, Chunk parent)
	{
		Chunk lineShapeRange;
		HandleGroup edges;
		int i;

		SelectionOverlay newPage = new SelectionOverlay();
		newPage.AddHandles(segments);

		if (horizontal)
		{
			edges = parent.Frame().HorizontalEdges();
		}
		else
		{
			edges = parent.Frame().VerticalEdges();
		}
		newPage.AddHandles(edges);

		lineShapeRange = new Chunk(newPage);
		if (lineShapeRange.Region() == null)
		{
			return;
		}
		this.regionList.Add(lineShapeRange.Region());
		HandleGroup ver = lineShapeRange.GetVertical(out ArrayList inds);
		this.Split(false, ver, inds, lineShapeRange);
		HandleGroup hor = lineShapeRange.GetHorizontal(out ArrayList inds2);
		this.Split(true, hor, inds2, lineShapeRange);

		// Child mark i belongs to positions[i], and indices maps that position back into the
		// parent's mark array.
		for (i = 0; (i < positions.Count); i++)
		{
			if (horizontal)
			{
				if (lineShapeRange.HorizontalMarks()[i])
				{
					parent.HorizontalMarks()[(int)indices[(int)positions[i]]] = true;
				}
			}
			else if (lineShapeRange.VerticalMarks()[i])
			{
				parent.VerticalMarks()[(int)indices[(int)positions[i]]] = true;
			}
		}
	}

	/// <summary>
	/// Compares only the segment's start point: Y against Bottom when horizontal, X against Right
	/// otherwise.
	/// </summary>
	private static bool IsAfter(LineSegment segment, bool horizontal, PageRegion region)
	{
		PointF pf = segment.StartPoint();
		if (horizontal)
		{
			if (pf.Y > region.Bounds().Bottom)
			{
				return true;
			}
			return false;
		}
		pf = segment.StartPoint();

		if (pf.X > region.Bounds().Right)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Mirror of IsAfter, comparing against Top or Left.
	/// </summary>
	private static bool IsBefore(LineSegment segment, bool horizontal, PageRegion region)
	{
		PointF pf = segment.StartPoint();
		if (horizontal)
		{
			if (pf.Y < region.Bounds().Top)
			{
				return true;
			}
			return false;
		}
		pf = segment.StartPoint();

		if (pf.X < region.Bounds().Left)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Each kept shape records its annotation index i. Paths that are neither lines nor rectangles
	/// are ignored.
	/// </summary>
	private void CollectShapes()
	{
		PdfPath2 path;
		RectangleSplitter item;
		LineSegment line;
		int i;
		int j;

		for (i = 0; i < this.regionIndex.Annotations().Count; i++)
		{
			path = this.regionIndex.Annotations()[i] as PdfPath2;
			if (path == null)
			{
				continue;
			}
			if (LineSegment.IsValidLine(path))
			{
				line = new LineSegment(path);
				line.SetIndex(i);
				this.regionIndex.AddOrUpdate(line);
			}
			else if (RectangleSplitter.IsRectangle(path))
			{
				item = new RectangleSplitter(path);
				((OverlayBase)item).SetIndex(i);
				// A rectangle under 3 units wide or high is treated as lines: either one line or
				// its four edges.
				if (item.Bounds().Width < 3f || item.Bounds().Height < 3f)
				{
					if (item.IsSingleLine())
					{
						this.regionIndex.AddOrUpdate(item.ToLine());
					}
					else
					{
						for (j = 0; j < 4; j++)
						{
							this.regionIndex.AddOrUpdate(item.Edges()[j]);
						}
					}
				}
				else
				{
					// Only rectangles at least 3 units on both sides are kept as rectangles.
					this.regionIndex.Reader().Add(item);
				}
			}
		}
		this.Complete();
	}

	/// <summary>
	/// The reader's segments and the rectangle edges must all be added before MergeOverlaps, and
	/// merging runs before committing and refreshing.
	/// </summary>
	private void Complete()
	{
		this.regionIndex.AddAll(this.regionIndex.Reader().GetSegments());
		this.regionIndex.AddAll(this.GetSegments());
		this.regionIndex.MergeOverlaps();
		this.regionIndex.CommitAll();
		this.regionIndex.RefreshAll();
	}

	/// <summary>
	/// Returns four edges for every root item.
	/// </summary>
	internal HandleGroup GetSegments()
	{
		int i;
		int k;
		HandleGroup lsegments = new HandleGroup();
		for (i = 0; i < this.regionIndex.Root().Count(); i++)
		{
			for (k = 0; k < 4; k++)
			{
				lsegments.Add(this.regionIndex.Root().Get(i).Edges()[k]);
			}
		}
		return lsegments;
	}

	internal RegionIndex PageSource()
	{
	    return this.regionIndex;
	}

	internal PageRegion[] Items()
	{
	    return this.regions;
	}
}
