/*
 * Groups text line elements into a vertically ordered column and derives spacing and height
 * figures from their baselines. Add merges an incoming run list or line break into an existing run
 * list on the same baseline and top edge when it overlaps the group enough; otherwise it appends
 * the element. Nested groups, paragraph blocks and other content are flattened through Add.
 * ConsecutiveDeltas supplies the baseline gaps that AverageSpacing and RequiredHeight average.
 * RequiredHeight falls back to a parent group's gap, an item's own height or 12.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ColumnGroup : Content
{
	/// <summary>
	/// Overlap ratio at or above which Add looks for an existing item to merge into; the static
	/// constructor sets it to 0.75.
	/// </summary>
	private static float overlapThreshold;

	private static float heightTolerance;

	internal override void Layout(LayoutContext2 A_0)
	{
		base.Measure(A_0);
		// Measure runs before Apply, which reads this.Bounds.
		LayoutUtil.Apply(A_0, this.Bounds, LayoutUtil.DefaultMode);
	}

	internal override bool Add(Element A_0)
	{
		if (A_0 is ElementRunList || A_0 is LineBreak)
		{
			// Both argument orders are tried, and reaching the threshold in either one is enough
			// to search for a merge target.
			if (FloatMath.OverlapRatio(A_0, this) >= ColumnGroup.overlapThreshold || FloatMath.OverlapRatio(this, A_0) >= ColumnGroup.overlapThreshold)
			{
				bool flag = false;
				IEnumerator enumerator = this.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						ElementItem spr = (ElementItem)enumerator.Current;
						PointF pointF = spr.GetElement().Baseline();
						PointF pointF2 = A_0.Baseline();
						// A merge needs nearly equal baselines and tops within 1.5 units. The
						// first matching item that holds a run list takes the element, and the
						// scan stops.
						if (!FloatMath.NearlyEqual(pointF.Y, pointF2.Y))
						{
							continue;
						}
						RectangleF rectangleF = spr.GetElement().Bounds;
						RectangleF rectangleF2 = A_0.Bounds;
						if (!FloatMath.NearlyEqual(rectangleF.Y, rectangleF2.Y, 1.5))
						{
							continue;
						}
						if (spr.GetElement() is ElementRunList)
						{
							((ElementRunList)spr.GetElement()).Add(A_0);
							flag = true;
							break;
						}
					}
				}
				finally
				{
					IDisposable disposable;
					if ((disposable = (enumerator as IDisposable)) != null)
					{
						disposable.Dispose();
					}
				}
				if (flag)
				{
					return true;
				}
			}
			// Reached when overlap is too small or no same-line run list exists, so the element
			// becomes a new item.
			base.Add(A_0);
			return true;
		}
		// Nested groups are flattened: each of their elements passes through Add again, so it can
		// merge into this group's lines.
		ColumnGroup columnGroup = A_0 as ColumnGroup;
		if (columnGroup != null)
		{
			IEnumerator enumerator2 = columnGroup.GetEnumerator();
			try
			{
				while (enumerator2.MoveNext())
				{
					ElementItem spr7 = (ElementItem)enumerator2.Current;
					this.Add(spr7.GetElement());
				}
			}
			finally
			{
				IDisposable disposable2;
				if ((disposable2 = (enumerator2 as IDisposable)) != null)
				{
					disposable2.Dispose();
				}
			}
			return true;
		}
		ParagraphBlock paragraphBlock = A_0 as ParagraphBlock;
		if (paragraphBlock != null)
		{
			// Wrapping the paragraph makes it a run list, so the recursive Add takes the merge
			// path above.
			ElementRunList runList = new ElementRunList(paragraphBlock);
			this.Add(runList);
			return true;
		}
		Content content = A_0 as Content;
		if (content != null)
		{
			IEnumerator enumerator3 = content.GetEnumerator();
			try
			{
				while (enumerator3.MoveNext())
				{
					ElementItem spr9 = (ElementItem)enumerator3.Current;
					this.Add(spr9.GetElement());
				}
			}
			finally
			{
				IDisposable disposable3;
				if ((disposable3 = (enumerator3 as IDisposable)) != null)
				{
					disposable3.Dispose();
				}
			}
			return true;
		}
		// Any other element type is refused, and the caller gets false.
		return false;
	}

	internal override void AddRange(ArrayList A_0)
	{
		IEnumerator enumerator = A_0.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Element element = (Element)enumerator.Current;
				this.Add(element);
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
	}

	internal float AverageSpacing()
	{
		double num = 0.0;
		if (this.ItemCount() > 2)
		{
			// Average baseline gap in font-size units, e.g. baselines 10, 22 and 34 with font size
			// 12 give gaps 12 and 12, so 1.0. Groups of two or fewer items return 0.
			num = StatisticsUtil.Average(this.ConsecutiveDeltas());
			num /= (double)this.FontSize();
		}
		return (float)num;
	}

	internal ArrayList RangeDeltas(int A_0, int A_1)
	{
		if (A_0 < 0 || A_1 > this.ItemCount())
		{
			// Only a start below zero or an end past the item count is rejected; an end at or
			// below start plus one yields an empty list.
			throw new ArgumentException("超出了此行的结尾" + this.ToString());
		}
		ArrayList arrayList = new ArrayList();
		// One gap per adjacent pair from item A_0 to item A_1 - 1, e.g. A_0 = 1 and A_1 = 4 give
		// item2 - item1 and item3 - item2.
		int num = A_1 - A_0 - 1;
		for (int i = 0; i < num; i++)
		{
			PointF pointF = this.ItemAt(i + A_0 + 1).Baseline();
			float top = pointF.Y;
			PointF pointF2 = this.ItemAt(i + A_0).Baseline();
			double value = (double)(top - pointF2.Y);
			arrayList.Add(value);
		}
		return arrayList;
	}

	internal ArrayList ConsecutiveDeltas()
	{
		ArrayList arrayList = new ArrayList();
		// Fewer than two items give an empty list; otherwise n items give n - 1 gaps, each the
		// next baseline Y minus the previous one.
		if (this.ItemCount() > 1)
		{
			double num = (double)this.ItemAt(0).Baseline().Y;
			for (int i = 1; i < this.ItemCount(); i++)
			{
				double num2 = (double)this.ItemAt(i).Baseline().Y;
				double value = num2 - num;
				arrayList.Add(value);
				num = num2;
			}
		}
		return arrayList;
	}

	internal int FindPrecedingIndex(Element A_0)
	{
		// Baselines are compared exactly, starting at item 1. The returned index is the
		// ConsecutiveDeltas entry ending at the matching item; a match only on item 0, or no
		// match, gives -1.
		for (int index = 1; index < this.ItemCount(); index++)
		{
			if ((double)this.ItemAt(index).Baseline().Y == (double)A_0.Baseline().Y)
			{
				return index - 1;
			}
		}
		return -1;
	}

	internal float RequiredHeight()
	{
		double a = 0.0;
		if (this.ItemCount() > 1)
		{
			ArrayList arrayList = this.ConsecutiveDeltas();
			a = StatisticsUtil.Average(arrayList);
			// Rounds the average to the nearest half unit, e.g. 13.3 becomes 13.5, which the final
			// cast then truncates to 13.
			a *= 2.0;
			a = Math.Round(a);
			a /= 2.0;
		}
		else if (this.GetParent() != null)
		{
			// A single-item group borrows the gap leading to its baseline in the parent group, or
			// the parent's own required height when that gap is not found.
			ColumnGroup spr = this.GetParent() as ColumnGroup;
			if (spr != null)
			{
				ArrayList arrayList2 = spr.ConsecutiveDeltas();
				int index = spr.FindPrecedingIndex(this);
				if (index <= -1)
				{
					a = (double)spr.RequiredHeight();
				}
				else
				{
					a = (double)arrayList2[index];
				}
				// A gap below 6 that is more than 1 unit smaller than this group's height is
				// replaced by that height.
				if (a < 6.0 && (double)this.Bounds.Height - a > 1.0)
				{
					a = (double)this.Bounds.Height;
				}
			}
		}
		if (a == 0.0)
		{
			// With one item and no usable gap, the tallest element plus 0.5 is used, with line
			// breaks counting as 1. If the value is still 0, for instance for an empty group
			// without a parent, it becomes 12.
			if (this.ItemCount() == 1)
			{
				for (int i = 0; i < this.ItemAt(0).ElementCount(); i++)
				{
					if (this.ItemAt(0).ElementAt(i) is LineBreak)
					{
						a = Math.Max(a, 1.0);
					}
					else
					{
						a = Math.Max(a, (double)this.ItemAt(0).ElementAt(i).Bounds.Height + 0.5);
					}
				}
			}
			if (a == 0.0)
			{
				a = 12.0;
			}
		}
		if (a < 0.0)
		{
			return 0f;
		}
		// Negative results clamp to 0; otherwise the value is truncated to a whole number.
		return (int)a;
	}

	internal HorizontalAlignmentEnum HorizontalAlignment()
	{
		return this.ResolveAlignment();
	}

	private HorizontalAlignmentEnum ResolveAlignment()
	{
		// Always left, whatever the items' positions.
		return HorizontalAlignmentEnum.Left;
	}

	private bool CollectAlignmentOffsets(out ArrayList left, out ArrayList origin, out ArrayList right)
	{
		bool result = true;
		left = new ArrayList();
		origin = new ArrayList();
		right = new ArrayList();
		for (int i = 0; i < this.ItemCount(); i++)
		{
			for (int j = 0; j < this.ItemAt(i).ElementCount(); j++)
			{
				// A line break in any item makes the method return false with all three lists
				// empty; break only leaves the inner loop.
				if (this.ItemAt(i).ElementAt(j) is LineBreak)
				{
					result = false;
					break;
				}
			}
		}
		if (!result)
		{
			return result;
		}
		result = false;
		for (int i = 0; i < this.ItemCount(); i++)
		{
			left.Add(Math.Abs((double)this.ItemAt(i).Bounds.Left - (double)this.Bounds.Left));
			// The last item's right and origin offsets are skipped unless it is the only item, so
			// the method returns true for one or more items and false for none.
			if (i != this.ItemCount() - 1 || this.ItemCount() == 1)
			{
				right.Add(Math.Abs((double)this.ItemAt(i).Bounds.Right - (double)this.Bounds.Right));
				origin.Add(Math.Abs((double)this.ItemAt(i).Origin().X - (double)this.Origin().X));
				result = true;
			}
		}
		return result;
	}

	internal float FirstItemHeight()
	{
		// An empty group has height 0; otherwise the first item's line height is used.
		if (this.ItemCount() == 0)
		{
			return 0f;
		}
		ElementCollection spr = this.ItemAt(0);
		return spr.LineHeight();
	}

	public ColumnGroup()
	{
	}

	static ColumnGroup()
	{
		ColumnGroup.overlapThreshold = 0.75f;
		ColumnGroup.heightTolerance = 1.5f;
	}
}
