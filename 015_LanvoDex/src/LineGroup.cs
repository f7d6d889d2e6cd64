/*
 * Gathers text elements into the lines of a block and derives line-spacing figures from their
 * vertical positions. TryAdd merges a text element into an existing TextBlock on the same line
 * when its overlap with the group reaches OverlapThreshold, and it flattens nested groups, page
 * nodes and containers by adding their children again. ComputeLineDeltas supplies the gaps between
 * consecutive item Y positions that AverageGap, IndexOfSameLine and PreferredHeight use.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class LineGroup : LayoutContainer
{
	/// <summary>
	/// Overlap ratio needed for a text element to be merged into an existing line; set to 0.75 in
	/// the static constructor.
	/// </summary>
	internal static float OverlapThreshold;

	internal static float LineTolerance;

	internal override void Accept(LayoutRenderer A_0)
	{
		base.Accept(A_0);
		RenderHelper.DrawFrame(A_0, Bounds(), RenderHelper.FramePen);
	}

	internal override bool TryAdd(LayoutElement A_0)
	{
		bool result = true;
		if (A_0 is TextBlock || A_0 is TextRun)
		{
			// Checked in both argument orders, so the element passes if either direction meets the
			// threshold.
			if (GeometryUtil.OverlapRatio(A_0, this) >= OverlapThreshold || GeometryUtil.OverlapRatio(this, A_0) >= OverlapThreshold)
			{
				bool added = false;
				foreach (LayoutItem item in this)
				{
					if (!GeometryUtil.NearlyEqual(item.Element().Location().Y, A_0.Location().Y))
					{
						continue;
					}
					float y = item.Element().Bounds().Y;
					RectangleF rectangleF = A_0.Bounds();
					// Merges only into a TextBlock whose top lies within 1.5 of the new element's
					// top, and the first match wins.
					if (GeometryUtil.NearlyEqual(y, rectangleF.Y, 1.5) && item.Element() is TextBlock)
					{
						((TextBlock)item.Element()).TryAdd(A_0);
						added = true;
						break;
					}
				}
				if (!added)
				{
					base.TryAdd(A_0);
				}
			}
			else
			{
				base.TryAdd(A_0);
			}
		}
		else if (A_0 is LineGroup)
		{
			LineGroup group = (LineGroup)A_0;
			// Each child is added again, so it can merge into this group's lines.
			foreach (LayoutItem e in group)
			{
				TryAdd(e.Element());
			}
		}
		else if (A_0 is PageNode)
		{
			// A page node is wrapped in a TextBlock and goes through the text path.
			TryAdd(new TextBlock((PageNode)A_0));
		}
		else if (A_0 is LayoutContainer)
		{
			foreach (LayoutItem item2 in (LayoutContainer)A_0)
			{
				TryAdd(item2.Element());
			}
		}
		else
		{
			result = false;
		}
		return result;
	}

	internal override void AddRange(ArrayList A_0)
	{
		foreach (LayoutElement item in A_0)
		{
			TryAdd(item);
		}
	}

	internal float AverageGap()
	{
		double a;
		// Needs three or more items; deltas 12 and 14 with AverageValue 13 give 1.
		if (ElementCount() > 2)
		{
			a = MathUtil2.Average(ComputeLineDeltas());
			a /= AverageValue();
		}
		else
		{
			a = 0.0;
		}
		return (float)a;
	}

	/// <summary>
	/// Gaps inside [A_0, A_1): A_0=1 and A_1=4 give item2−item1 and item3−item2. Bounds out of
	/// range throw.
	/// </summary>
	internal ArrayList ComputeGapsBetween(int A_0, int A_1)
	{
		if (A_0 >= 0 && A_1 <= ElementCount())
		{
			ArrayList arrayList = new ArrayList();
			int num = A_1 - A_0 - 1;
			for (int i = 0; i < num; i++)
			{
				float y = GetItem(i + A_0 + 1).Location().Y;
				PointF a = GetItem(i + A_0).Location();
				double value = y - a.Y;
				arrayList.Add(value);
			}
			return arrayList;
		}
		throw new ArgumentException("" + ToString());
	}

	/// <summary>
	/// Y positions 100, 112 and 126 give the deltas 12 and 14.
	/// </summary>
	internal ArrayList ComputeLineDeltas()
	{
		ArrayList arrayList = new ArrayList();
		if (ElementCount() > 1)
		{
			double b = GetItem(0).Location().Y;
			for (int i = 1; i < ElementCount(); i++)
			{
				double y = GetItem(i).Location().Y;
				double value = y - b;
				arrayList.Add(value);
				b = y;
			}
			return arrayList;
		}
		return arrayList;
	}

	/// <summary>
	/// Returns i−1, the ComputeLineDeltas index of the delta that ends at the first item from index
	/// 1 whose Y matches exactly, or -1 if none does.
	/// </summary>
	internal int IndexOfSameLine(LayoutElement A_0)
	{
		for (int i = 1; i < ElementCount(); i++)
		{
			PointF pointF = GetItem(i).Location();
			if (pointF.Y == A_0.Location().Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	internal float PreferredHeight()
	{
		double num = 0.0;
		if (ElementCount() > 1)
		{
			ArrayList lineSpace = ComputeLineDeltas();
			// Rounds to the nearest half: 12.3 becomes 24.6, then 25, then 12.5, and the int cast
			// later turns it into 12.
			num = MathUtil2.Average(lineSpace);
			num *= 2.0;
			num = Math.Round(num);
			num /= 2.0;
		}
		else if (Parent() != null)
		{
			// A single line takes its own delta within the parent group, or the parent's overall
			// height if the line is not found there.
			LineGroup parent = Parent() as LineGroup;
			if (parent != null)
			{
				ArrayList arrayList = parent.ComputeLineDeltas();
				int index = parent.IndexOfSameLine(this);
				if (index > -1)
				{
					num = (double)arrayList[index];
				}
				else
				{
					num = parent.PreferredHeight();
				}
				// Spacing below 6 gives way to the group's height when that height is more than 1
				// larger; a delta of 4 with height 10 gives 10.
				if (num < 6.0)
				{
					RectangleF rectangleF = Bounds();
					if (rectangleF.Height - num > 1.0)
					{
						num = Bounds().Height;
					}
				}
			}
		}
		if (num == 0.0)
		{
			if (ElementCount() == 1)
			{
				// One item: the largest non-TextRun child height plus 0.5, with TextRun children
				// counting as 1.
				for (int i = 0; i < GetItem(0).Recalculate(); i++)
				{
					TextRun run = GetItem(0).GetItem(i) as TextRun;
					if (run == null)
					{
						num = Math.Max(num, GetItem(0).GetItem(i).Bounds().Height + 0.5);
					}
					else
					{
						num = Math.Max(num, 1.0);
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
			return 0;
		}
		return (int)num;
	}

	internal HorizontalAlignmentEnum Alignment()
	{
		return ResolveAlignment();
	}

	private HorizontalAlignmentEnum ResolveAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}

	static LineGroup()
	{
		OverlapThreshold = 0.75f;
		LineTolerance = 1.5f;
	}
}
