/*
 * Gathers layout elements into a list of lines and derives line spacing from the Y values of the
 * points that the items' IsEnabled returns. Add sorts input by type: text run sequences and images
 * join an existing sequence on the same line or become new items, lone text runs are wrapped in a
 * sequence first, and lists and other content groups are unpacked into their children recursively.
 * The gap methods measure Y differences between neighbouring items, and LineHeight turns them into
 * a whole-number height. If there are too few gaps, it falls back to the parent list, then to
 * content heights, then to 12.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System;
using System.Collections;
using System.Drawing;

internal class ElementList2 : ContentNode2
{
	/// <summary>
	/// Minimum share of vertical overlap, checked in either direction, for an element to count as
	/// lying on this list's lines.
	/// </summary>
	private static float verticalOverlapThreshold = 0.75f;

	public ElementList2()
	{
	}

	internal override void Accept(RenderContext context)
	{
		base.Accept(context);
		PageWriter.DrawBounds(context, Bounds(), PageWriter.ListPen);
	}

	internal override bool Add(LayoutElement element)
	{
		if (element is TextRunSequence || element is ImageElement)
		{
			// An overlapping element is merged into the first text run sequence whose IsEnabled Y
			// nearly matches and whose bounds top lies within 1.5 of the element's. Without such a
			// sequence it is appended as a new item, and true is returned either way.
			if (LayoutGeometry.GetVerticalOverlapRatio(element, this) >= verticalOverlapThreshold || LayoutGeometry.GetVerticalOverlapRatio(this, element) >= verticalOverlapThreshold)
			{
				bool added = false;
				foreach (ItemLocation item in this)
				{
					PointF location = item.GetElement().IsEnabled();
					if (!LayoutGeometry.IsNearlyEqual(location.Y, element.IsEnabled().Y))
					{
						continue;
					}
					RectangleF itemBounds = item.GetElement().Bounds();
					if (!LayoutGeometry.IsNearlyEqualWithin(itemBounds.Y, element.Bounds().Y, 1.5))
					{
						continue;
					}
					if (!(item.GetElement() is TextRunSequence))
					{
						continue;
					}
					((ContentNode2)(TextRunSequence)item.GetElement()).Add(element);
					added = true;
					break;
				}
				if (!added)
				{
					base.Add(element);
				}
				return true;
			}
			base.Add(element);
			return true;
		}
		// Nested lists are flattened by re-adding each child through this method, so their
		// children are merged by the same rules.
		ElementList2 list = element as ElementList2;
		if (list != null)
		{
			foreach (ItemLocation item in list)
			{
				Add(item.GetElement());
			}
			return true;
		}
		TextRunElement run = element as TextRunElement;
		if (run != null)
		{
			// The wrapped run is sent back through Add so it takes the overlap and merge path
			// above.
			TextRunSequence sequence = new TextRunSequence(run);
			Add((LayoutElement)sequence);
			return true;
		}
		ContentNode2 group = element as ContentNode2;
		if (group != null)
		{
			foreach (ItemLocation item in group)
			{
				Add(item.GetElement());
			}
			return true;
		}
		// Any other element type is rejected and not stored.
		return false;
	}

	internal override void SetItems(ArrayList elements)
	{
		foreach (LayoutElement item in elements)
		{
			Add(item);
		}
	}

	/// <summary>
	/// Needs more than two items, that is at least two gaps, and otherwise yields 0. The typical
	/// gap is divided by Scale().
	/// </summary>
	internal float HasFormattedElements()
	{
		double num;
		if (Count() > 2)
		{
			num = ValueStatistics.GetTypicalValue(AllValid());
			num /= Scale();
		}
		else
		{
			num = 0.0;
		}
		return (float)num;
	}

	/// <summary>
	/// Returns the end - start - 1 gaps between neighbouring items in the range [start, end). For
	/// example, start 2 and end 5 give item3 - item2 and item4 - item3. If end &lt;= start + 1 the
	/// list is empty.
	/// </summary>
	internal ArrayList GetGaps(int start, int end)
	{
		if (start < 0 || end > Count())
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("", 14) + ToString());
		}
		ArrayList arrayList = new ArrayList();
		int count = end - start - 1;
		for (int i = 0; i < count; i++)
		{
			PointF point = ItemAt(i + start + 1).IsEnabled();
			float y = point.Y;
			PointF point2 = ItemAt(i + start).IsEnabled();
			double gap = y - point2.Y;
			arrayList.Add(gap);
		}
		return arrayList;
	}

	/// <summary>
	/// Yields Count() - 1 boxed doubles, one per neighbouring pair. They are negative where an item
	/// sits above its predecessor, and the list is empty for zero or one item.
	/// </summary>
	internal ArrayList AllValid()
	{
		ArrayList arrayList = new ArrayList();
		if (Count() <= 1)
		{
			return arrayList;
		}
		double previous = ItemAt(0).IsEnabled().Y;
		for (int i = 1; i < Count(); i++)
		{
			double y = ItemAt(i).IsEnabled().Y;
			double gap = y - previous;
			arrayList.Add(gap);
			previous = y;
		}
		return arrayList;
	}

	/// <summary>
	/// Matches by exact Y equality from item 1 onward and returns i - 1, the index in AllValid of
	/// the gap ending at that item. Item 0 is never matched.
	/// </summary>
	internal int IndexOfLine(LayoutElement element)
	{
		for (int i = 1; i < Count(); i++)
		{
			PointF point = ItemAt(i).IsEnabled();
			if (point.Y == element.IsEnabled().Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	internal float LineHeight()
	{
		double num = 0.0;
		if (Count() > 1)
		{
			ArrayList arrayList = AllValid();
			num = ValueStatistics.GetTypicalValue(arrayList);
			// Rounds the typical gap to the nearest half, e.g. 12.3 becomes 24.6, then 25, then
			// 12.5. The final return truncates it to a whole number.
			num *= 2.0;
			num = Math.Round(num);
			num /= 2.0;
		}
		else if (GetParent() != null)
		{
			// A one-item list takes the gap that leads into its own line in the parent list, or
			// the parent's LineHeight when that line is not found.
			ElementList2 parentList = GetParent() as ElementList2;
			if (parentList != null)
			{
				ArrayList gaps = parentList.AllValid();
				int index = parentList.IndexOfLine(this);
				if (index > -1)
				{
					num = (double)gaps[index];
				}
				else
				{
					num = parentList.LineHeight();
				}
				// A gap under 6 that is more than 1 smaller than this list's own height is
				// replaced by the height, e.g. gap 4 and height 10 give 10.
				if (num < 6.0 && Bounds().Height - num > 1.0)
				{
					num = Bounds().Height;
				}
			}
		}
		if (num == 0.0)
		{
			// From a single item's flattened elements, takes the largest text height plus 0.5,
			// with images counting as at least 1.
			if (Count() == 1)
			{
				for (int i = 0; i < ItemAt(0).FlatCount(); i++)
				{
					if (ItemAt(0).ElementAt(i) is ImageElement)
					{
						num = Math.Max(num, 1.0);
					}
					else
					{
						RectangleF value = ItemAt(0).ElementAt(i).Bounds();
						num = Math.Max(num, value.Height + 0.5);
					}
				}
			}
			if (num == 0.0)
			{
				num = 12.0;
			}
		}
		if (num < 0.0)
		{
			return 0f;
		}
		return (int)num;
	}

	internal HorizontalAlignmentEnum Alignment()
	{
		return DetectAlignment();
	}

	private HorizontalAlignmentEnum DetectAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}
}
