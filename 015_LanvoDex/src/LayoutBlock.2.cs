/*
 * Groups text lines into a block, merging each incoming line that sits at the same height into an
 * existing TextLine and flattening nested blocks and containers into its own children. Vertical
 * spacing is derived from the Y locations of consecutive children: ComputeGaps and
 * ComputeDifferences list the gaps, while AverageGap and PreferredHeight summarise them. When this
 * block has a single child, PreferredHeight falls back to the parent block's gaps. Alignment is
 * reported as Left in every case.
 */
using Spire.License;
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows;
using LanvoDex;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class LayoutBlock : LayoutContainer
{
	/// <summary>
	/// Share of vertical overlap, checked in both directions, above which an incoming line is
	/// tested for merging into an existing one.
	/// </summary>
	private static readonly float OverlapThreshold = 0.75f;

	/// <summary>
	/// Largest difference between the tops of two bounds for them to count as the same line.
	/// </summary>
	private static readonly float LineTolerance = 1.5f;

	internal override void Draw(RenderContext A_0)
	{
		base.Draw(A_0);
		Renderer.DrawBounds(A_0, Bounds(), Renderer.DefaultPen);
	}

	/// <summary>
	/// Returns false only when the element is none of the handled kinds; every other path returns
	/// true.
	/// </summary>
	internal override bool VisitChildren(LayoutElement A_0)
	{
		bool flag = true;
		if (A_0 is TextLine || A_0 is LayoutElementGroup)
		{
			if (LayoutGeometry.GetVerticalOverlapRatio(A_0, this) >= OverlapThreshold || LayoutGeometry.GetVerticalOverlapRatio(this, A_0) >= OverlapThreshold)
			{
				bool merged = false;
				// The first child TextLine whose location Y and bounds top both match the incoming
				// element absorbs it; matching children of other kinds are skipped and the scan
				// continues.
				foreach (Cursor cursor in this)
				{
					PointF pointF = cursor.Element().GetLocation();
					if (!LayoutGeometry.IsNearlyEqual(pointF.Y, A_0.IsEnabled().Y))
					{
						continue;
					}
					RectangleF rectangleF = cursor.Element().Bounds();
					if (!LayoutGeometry.IsNearlyEqualWithin(rectangleF.Y, A_0.Bounds().Y, LineTolerance))
					{
						continue;
					}
					if (cursor.Element() is TextLine)
					{
						((LayoutContainer)cursor.Element()).VisitChildren(A_0);
						merged = true;
						break;
					}
				}
				// No matching TextLine was found, so the element is handed to the base container.
				if (!merged)
				{
					base.VisitChildren(A_0);
				}
			}
			else
			{
				base.VisitChildren(A_0);
			}
			return flag;
		}
		// Nested blocks are not kept as a unit: each child is visited on its own, so it can merge
		// into lines of this block.
		LayoutBlock block = A_0 as LayoutBlock;
		if (block != null)
		{
			foreach (Cursor cursor in block)
			{
				VisitChildren(cursor.Element());
			}
			return flag;
		}
		FlowTextElement textElement = A_0 as FlowTextElement;
		if (textElement != null)
		{
			// A bare text element is wrapped in a new TextLine so that it follows the line-merging
			// path above.
			TextLine a_ = new TextLine(textElement);
			VisitChildren(a_);
			return flag;
		}
		LayoutContainer container = A_0 as LayoutContainer;
		if (container != null)
		{
			foreach (Cursor cursor in container)
			{
				VisitChildren(cursor.Element());
			}
			return flag;
		}
		flag = false;
		return flag;
	}

	internal override void ApplyToAll(ArrayList A_0)
	{
		foreach (LayoutElement a_ in A_0)
		{
			VisitChildren(a_);
		}
	}

	[SpecialName]
	internal float AverageGap()
	{
		double num = 0.0;
		// With two or fewer children the result is 0; otherwise the mean gap is divided by
		// Angle().
		if (base.Count() > 2)
		{
			num = Metrics.Average(this.ComputeGaps());
			num /= (double)this.Angle();
		}
		return (float)num;
	}

	internal ArrayList ComputeDifferences(int A_0, int A_1)
	{
		// A_0 is the first child index and A_1 an exclusive end: A_0 = 1 and A_1 = 4 give child 2
		// minus child 1 and child 3 minus child 2, and any A_1 at most A_0 + 1 gives an empty
		// list.
		if (A_0 < 0)
		{
			throw new ArgumentException("offset must be 0 or greater.\r\nParameter name: offset\r\nActual value was " + this.ToString());
		}
		if (A_1 > base.Count())
		{
			throw new ArgumentException("offset must be 0 or greater.\r\nParameter name: offset\r\nActual value was " + this.ToString());
		}
		ArrayList arrayList = new ArrayList();
		int i = A_1 - A_0 - 1;
		int num = 0;
		while (num < i)
		{
			double item = (double)(base.GetChild(num + A_0 + 1).GetLocation().Y - base.GetChild(num + A_0).GetLocation().Y);
			arrayList.Add(item);
			num++;
		}
		return arrayList;
	}

	internal ArrayList ComputeGaps()
	{
		double num = 0.0;
		ArrayList arrayList = new ArrayList();
		// n children give n − 1 gaps, so tops at Y 10, 22 and 34 give [12, 12]; fewer than two
		// children give an empty list.
		if (base.Count() > 1)
		{
			num = (double)base.GetChild(0).GetLocation().Y;
			for (int i = 1; i < base.Count(); i++)
			{
				float num2 = base.GetChild(i).GetLocation().Y;
				double item = (double)num2 - num;
				arrayList.Add(item);
				num = (double)num2;
			}
		}
		return arrayList;
	}

	internal int FindIndexOf(LayoutElement A_0)
	{
		// Starts at 1 and returns i − 1, the index in ComputeGaps of the gap that ends at the
		// matching child; the first child is never matched, and the Y test is exact, not tolerant.
		for (int i = 1; i < base.Count(); i++)
		{
			PointF pointF = base.GetChild(i).GetLocation();
			if ((double)pointF.Y == (double)A_0.IsEnabled().Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	[SpecialName]
	internal float PreferredHeight()
	{
		LayoutBlock parent = null;
		ArrayList arrayList = null;
		double num = 0.0;
		if (base.Count() > 1)
		{
			ArrayList arrayList2 = this.ComputeGaps();
			num = Metrics.Average(arrayList2);
			// Rounds the mean gap to the nearest half, so 12.3 becomes 12.5, which the final cast
			// truncates to 12.
			num = Math.Round(num * 2.0) / 2.0;
		}
		else if (this.Parent() != null)
		{
			parent = (this.Parent() as LayoutBlock);
			if (parent != null)
			{
				arrayList = parent.ComputeGaps();
				int index = parent.FindIndexOf(this);
				// If this block is not found in the parent, the parent's own preferred height is
				// used, which may itself recurse upward.
				num = ((index <= -1) ? ((double)parent.PreferredHeight()) : ((double)arrayList[index]));
				// A gap under 6 that is more than 1 below this block's height is replaced by the
				// height, so gap 4 with height 10 gives 10.
				if (num < 6.0 && this.Bounds().Height - num > 1.0)
				{
					num = (double)this.Bounds().Height;
				}
			}
		}
		if (num == 0.0)
		{
			// With one child, takes the tallest grandchild height plus 0.5, counting each
			// LayoutElementGroup as 1; heights 9.8 and 11.2 give 11.7, returned as 11.
			if (base.Count() == 1)
			{
				for (int i = 0; i < base.GetChild(0).ChildCount(); i++)
				{
					LayoutElementGroup group = base.GetChild(0).GetChild(i) as LayoutElementGroup;
					if (group == null)
					{
						num = Math.Max(num, (double)base.GetChild(0).GetChild(i).Bounds().Height + 0.5);
					}
					else
					{
						num = Math.Max(num, 1.0);
					}
				}
			}
			if (num == 0.0)
			{
				// Default used when no height could be derived.
				num = 12.0;
			}
		}
		if (num < 0.0)
		{
			return 0f;
		}
		// Truncates toward zero, so any fractional part of the height is dropped.
		return (int)num;
	}

	[SpecialName]
	internal HorizontalAlignmentEnum Alignment()
	{
		return this.DetectAlignment();
	}

	private HorizontalAlignmentEnum DetectAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}
}
