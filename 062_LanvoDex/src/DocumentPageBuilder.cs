/*
 * Turns a page's drawing paths into partition cells. The PageInfo constructor sorts each ShapePath
 * into line segments or kept shapes before FinishModel settles the model, while the LineModel
 * constructor only runs FinishModel. CollectPages partitions each slot, keeps its root cell, and
 * regroups the unused lines before and after that cell into sub-partitions, which are handled the
 * same way. PageItems stays null until CollectPages finds a cell.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

internal class DocumentPageBuilder
{
	private PartitionCell[] pageItems;

	private readonly LineModel model;

	private readonly PageInfo pageInfo;

	private readonly ArrayList pages = new ArrayList();

	internal LineModel Model
	{
		get
		{
			return model;
		}
	}

	internal PartitionCell[] PageItems
	{
		get
		{
			return pageItems;
		}
	}

	internal DocumentPageBuilder(PageInfo document)
	{
		pageInfo = document;
		model = new LineModel(pageInfo);
		pages.Clear();
		BuildModel();
	}

	/// <summary>
	/// Skips path classification, and pageInfo stays unset.
	/// </summary>
	internal DocumentPageBuilder(LineModel root)
	{
		model = root;
		FinishModel();
	}

	internal void CollectPages()
	{
		LineSlot rect = null;
		for (int i = 0; i < model.SlotCount(); i++)
		{
			rect = model.GetSlot(i);
			LinePartition partition = new LinePartition(rect);
			if (partition.Root() == null)
			{
				continue;
			}
			pages.Add(partition.Root());
			ArrayList list;
			LineSegmentList pentas = partition.CollectUnusedVertical(out list);
			SplitLines(true, pentas, list, partition);
			ArrayList list2;
			LineSegmentList pentas2 = partition.CollectUnusedHorizontal(out list2);
			SplitLines(false, pentas2, list2, partition);
		}
		// With no cells found, pageItems keeps its prior value, which is null after construction.
		if (pages.Count == 0)
		{
			return;
		}
		pageItems = new PartitionCell[pages.Count];
		int num = 0;
		while (num < pages.Count)
		{
			pageItems[num] = (PartitionCell)pages[num];
			num++;
		}
	}

	/// <summary>
	/// A three-state walk over input in order. State 0 gathers spans starting before the cell
	/// (above it when bleft, left of it otherwise) and closes them with the cell's top or left
	/// edge. State 1 skips spans until one starts past the cell, and state 2 gathers the rest
	/// behind the bottom or right edge. With s0 and s1 before the cell, s2 inside and s3 and s4
	/// after, the groups are [s0, s1, Top] with indexes [0, 1] and [Bottom, s3, s4] with [3, 4].
	/// </summary>
	private void SplitLines(bool bleft, LineSegmentList input, ArrayList plist, LinePartition area)
	{
		int num = 0;
		LineSegmentList lines = new LineSegmentList();
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < input.Count(); i++)
		{
			LineSegment span = input.GetAt(i);
			switch (num)
			{
			case 0:
			{
				bool flag = !IsBeforeCell(span, bleft, area.Root());
				if (!flag)
				{
					lines.Add(span);
					arrayList.Add(i);
				}
				if (flag || i == input.Count() - 1)
				{
					lines.Add(bleft ? area.Root().Top() : area.Root().Left());
					num = 1;
					if (lines.Count() > 1)
					{
						BuildSubPartition(bleft, lines, arrayList, plist, area);
						arrayList.Clear();
					}
					else
					{
						// Only the edge is in the group, so this span is revisited in state 1;
						// after a built group it is not.
						i--;
					}
				}
				break;
			}
			case 1:
			{
				if (IsAfterCell(span, bleft, area.Root()))
				{
					lines = new LineSegmentList();
					num = 2;
					i--;
				}
				break;
			}
			case 2:
			{
				if (lines.Count() == 0)
				{
					lines.Add(bleft ? area.Root().Bottom() : area.Root().Right());
				}
				lines.Add(span);
				arrayList.Add(i);
				// The after-cell group closes only at the last span and needs at least one span
				// besides the edge.
				if (i == input.Count() - 1 && lines.Count() > 1)
				{
					BuildSubPartition(bleft, lines, arrayList, plist, area);
				}
				break;
			}
			}
		}
	}

	/// <summary>
	/// Partitions a group together with the parent grid's lines of the other direction, regroups
	/// the new root's leftover lines, then copies back which grouped spans were used.
	/// </summary>
	private void BuildSubPartition(bool bleft, LineSegmentList span, ArrayList rawInPageIndexes, ArrayList pgrawspans, LinePartition plinepart)
	{
		LineSlot slot = new LineSlot();
		slot.AddLines(span);
		if (bleft)
		{
			slot.AddLines(plinepart.Grid().ResolveHorizontal());
		}
		else
		{
			slot.AddLines(plinepart.Grid().ResolveVertical());
		}
		LinePartition partition = new LinePartition(slot);
		if (partition.Root() == null)
		{
			return;
		}
		pages.Add(partition.Root());
		ArrayList horizontalIndexes;
		LineSegmentList horizontal = partition.CollectUnusedHorizontal(out horizontalIndexes);
		SplitLines(false, horizontal, horizontalIndexes, partition);
		ArrayList verticalIndexes;
		LineSegmentList vertical = partition.CollectUnusedVertical(out verticalIndexes);
		SplitLines(true, vertical, verticalIndexes, partition);
		// Maps each grouped span's position, through pgrawspans, to the parent's line index and
		// copies the sub-partition's i-th used flag there.
		for (int i = 0; i < rawInPageIndexes.Count; i++)
		{
			if (bleft)
			{
				if (partition.UsedVertical()[i])
				{
					plinepart.UsedVertical()[(int)pgrawspans[(int)rawInPageIndexes[i]]] = true;
				}
			}
			else if (partition.UsedHorizontal()[i])
			{
				plinepart.UsedHorizontal()[(int)pgrawspans[(int)rawInPageIndexes[i]]] = true;
			}
		}
	}

	/// <summary>
	/// Tests only the start point, and strictly, so a span starting exactly on the bottom or right
	/// edge does not count as after the cell.
	/// </summary>
	private static bool IsAfterCell(LineSegment span, bool left, PartitionCell plinepart)
	{
		if (left)
		{
			return span.StartPoint().Y > plinepart.Bounds().Bottom;
		}
		return span.StartPoint().X > plinepart.Bounds().Right;
	}

	private static bool IsBeforeCell(LineSegment span, bool left, PartitionCell plinepart)
	{
		if (left)
		{
			return span.StartPoint().Y < plinepart.Bounds().Top;
		}
		return span.StartPoint().X < plinepart.Bounds().Left;
	}

	/// <summary>
	/// Tags each ShapePath with its Matches index. Shapes at least 3 units wide and high stay on
	/// the root, and thinner ones become lines, so a 100 by 2 shape becomes its center line or its
	/// four edges.
	/// </summary>
	private void BuildModel()
	{
		for (int i = 0; i < model.Matches().Count; i++)
		{
			ShapePath path = model.Matches()[i] as ShapePath;
			if (path == null)
			{
				continue;
			}
			if (LineSegment.IsLineDefinition(path))
			{
				LineSegment segment = new LineSegment(path);
				segment.SetIndex(i);
				model.Insert(segment);
				continue;
			}
			if (!HighlightShape.IsValidSource(path))
			{
				continue;
			}
			HighlightShape shape = new HighlightShape(path);
			((DrawableBase)shape).SetIndex(i);
			RectangleF rectangle = shape.Bounds();
			if (!((double)rectangle.Width < 3.0))
			{
				RectangleF rectangle2 = shape.Bounds();
				if (!((double)rectangle2.Height < 3.0))
				{
					model.Root().AddShape(shape);
					continue;
				}
			}
			if (shape.IsDegenerate())
			{
				model.Insert(shape.CenterLine());
				continue;
			}
			for (int j = 0; j < 4; j++)
			{
				model.Insert(shape.Segments()[j]);
			}
		}
		FinishModel();
	}

	private void FinishModel()
	{
		model.Populate(model.Root().CollectSegments());
		model.Populate(CollectElements());
		model.Prune();
		model.RebuildAll();
		model.ReindexAll();
	}

	/// <summary>
	/// Four edges per cursor shape, so three shapes give twelve lines.
	/// </summary>
	internal LineSegmentList CollectElements()
	{
		LineSegmentList lines = new LineSegmentList();
		for (int i = 0; i < model.CurrentCursor().ShapeCount(); i++)
		{
			for (int j = 0; j < 4; j++)
			{
				lines.Add(model.CurrentCursor().ShapeAt(i).Segments()[j]);
			}
		}
		return lines;
	}
}
