/*
 * Collects layout elements into a vertically stacked group and derives spacing, row height and
 * margin figures from its children's positions. Add chooses where an element goes. Text-like
 * elements that overlap the group vertically are merged into a child ScriptGroup on the same line,
 * nested groups are flattened child by child, sequences are wrapped in a new ScriptGroup, and
 * other elements are refused. The spacing methods work on differences between consecutive
 * children's Y locations. ComputeRowHeight averages these and, when that gives nothing, falls back
 * on the parent group's spacing and then on the children's own heights.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ElementGroup3 : ContentNode2
{
	/// <summary>
	/// Minimum vertical overlap ratio, tested in both directions, for an added element to be
	/// eligible for merging into an existing line.
	/// </summary>
	private static float OverlapThreshold;

	private static float PositionTolerance;

	static ElementGroup3()
	{
		ElementGroup3.OverlapThreshold = 0.75f;
		ElementGroup3.PositionTolerance = 1.5f;
	}

	public ElementGroup3()
	{
	}

	internal override void Render(SizedShape A_0)
	{
		base.Render(A_0);
		// Fills the group's bounds with the blue fill after the base rendering, so it is drawn
		// over it.
		ColorPalette2.FillRectangle(A_0, this.Bounds(), ColorPalette2.BlueFill);
	}

	internal override bool Add(LayoutElement A_0)
	{
		bool result = true;
		if (A_0 is ScriptGroup || A_0 is PageElementBox)
		{
			// Testing both ratios lets a small element inside a tall group, or a tall element
			// covering the group, qualify.
			if (LayoutGeometry.GetVerticalOverlapRatio(A_0, this) >= ElementGroup3.OverlapThreshold || LayoutGeometry.GetVerticalOverlapRatio(this, A_0) >= ElementGroup3.OverlapThreshold)
			{
				bool merged = false;
				IEnumerator enumerator = this.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						ItemLocation cursor = (ItemLocation)enumerator.Current;
						PointF location = cursor.Item.IsEnabled();
						// A child counts as the same line only if its location Y matches and its
						// bounds top lies within 1.5 units of the new element's.
						if (!LayoutGeometry.IsNearlyEqual(location.Y, A_0.IsEnabled().Y))
						{
							continue;
						}
						RectangleF bounds = cursor.Item.Bounds();
						if (!LayoutGeometry.IsNearlyEqualWithin(bounds.Y, A_0.Bounds().Y, 1.5))
						{
							continue;
						}
						// Only ScriptGroup children can absorb the element, and the first matching
						// one takes it.
						if (cursor.Item is ScriptGroup)
						{
							((ScriptGroup)cursor.Item).Add(A_0);
							merged = true;
							break;
						}
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				// No matching line was found, so the element becomes a new direct child.
				if (!merged)
				{
					base.Add(A_0);
				}
			}
			else
			{
				base.Add(A_0);
			}
			return result;
		}
		ElementGroup3 group = A_0 as ElementGroup3;
		if (group != null)
		{
			// Nested groups are flattened: each child is re-added through this method, so it goes
			// through the same line merging.
			IEnumerator enumerator2 = group.GetEnumerator();
			try
			{
				while (enumerator2.MoveNext())
				{
					ItemLocation cursor2 = (ItemLocation)enumerator2.Current;
					this.Add(cursor2.Item);
				}
			}
			finally
			{
				IDisposable disposable2 = enumerator2 as IDisposable;
				if (disposable2 != null)
				{
					disposable2.Dispose();
				}
			}
			return result;
		}
		PageElementSequence figure = A_0 as PageElementSequence;
		if (figure != null)
		{
			// The sequence is wrapped so that re-adding it goes through the ScriptGroup branch
			// above.
			ScriptGroup item = new ScriptGroup(figure);
			this.Add(item);
			return result;
		}
		ContentNode2 otherGroup = A_0 as ContentNode2;
		if (otherGroup == null)
		{
			// Anything not handled above is rejected; every other path returns true, even when
			// nothing was merged.
			return false;
		}
		IEnumerator enumerator3 = otherGroup.GetEnumerator();
		try
		{
			while (enumerator3.MoveNext())
			{
				ItemLocation cursor3 = (ItemLocation)enumerator3.Current;
				this.Add(cursor3.Item);
			}
		}
		finally
		{
			IDisposable disposable3 = enumerator3 as IDisposable;
			if (disposable3 != null)
			{
				disposable3.Dispose();
			}
		}
		return result;
	}

	internal override void SetItems(ArrayList A_0)
	{
		foreach (LayoutElement element in A_0)
		{
			this.Add(element);
		}
	}

	/// <summary>
	/// Mean gap between children divided by Scale(). With Y values 0, 10 and 20 and a scale of 2,
	/// this gives 5. Groups of two or fewer children return 0.
	/// </summary>
	internal float Reset3()
	{
		double num;
		if (this.Count() > 2)
		{
			num = LayoutMetrics.Mean(this.GetSpacings());
			num /= this.Scale();
		}
		else
		{
			num = 0.0;
		}
		return (float)num;
	}

	internal ArrayList GetGaps(int A_0, int A_1)
	{
		int num = 6;
		// A_0 is the first index and A_1 an exclusive end; a range of fewer than two items yields
		// an empty list.
		if (A_0 < 0 || A_1 > this.Count())
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("ocน\u03393꿩랗욉\udaf8춨\ue12f\ue58f\ue112쵊욜", num) + this);
		}
		ArrayList arrayList = new ArrayList();
		// For A_0 = 1 and A_1 = 4 this produces two gaps: Y2 - Y1 and Y3 - Y2.
		int num2 = A_1 - A_0 - 1;
		int num3 = 0;
		while (num3 < num2)
		{
			PointF pointF = this.ItemAt(num3 + A_0 + 1).IsEnabled();
			float num4 = pointF.Y;
			PointF pointF2 = this.ItemAt(num3 + A_0).IsEnabled();
			double num5 = (double)(num4 - pointF2.Y);
			arrayList.Add(num5);
			num3++;
		}
		return arrayList;
	}

	internal ArrayList GetSpacings()
	{
		// Holds Count - 1 differences between consecutive children's Y locations, in child order;
		// Y values 5, 17, 29 give 12, 12.
		ArrayList result = new ArrayList();
		if (this.Count() <= 1)
		{
			return result;
		}
		PointF pointF = this.ItemAt(0).IsEnabled();
		double num = (double)pointF.Y;
		for (int i = 1; i < this.Count(); i++)
		{
			PointF pointF2 = this.ItemAt(i).IsEnabled();
			double num2 = (double)pointF2.Y;
			double value = num2 - num;
			result.Add(value);
			num = num2;
		}
		return result;
	}

	internal int FindIndex(LayoutElement A_0)
	{
		// Starts at 1 and returns one less, so the result indexes the GetSpacings entry ending at
		// the child whose Y exactly equals A_0's.
		for (int num = 1; num < this.Count(); num++)
		{
			PointF pointF = this.ItemAt(num).IsEnabled();
			double num2 = pointF.Y;
			PointF pointF2 = A_0.IsEnabled();
			if (num2 == pointF2.Y)
			{
				return num - 1;
			}
		}
		return -1;
	}

	internal float ComputeRowHeight()
	{
		double num = 0.0;
		if (this.Count() > 1)
		{
			ArrayList spacings = this.GetSpacings();
			num = LayoutMetrics.Mean(spacings);
			// Rounds the mean to the nearest half unit with Math.Round's default midpoint-to-even
			// rule, so 13.3 becomes 13.5; the final int cast then truncates it to 13.
			num *= 2.0;
			num = Math.Round(num);
			num /= 2.0;
		}
		else if (this.GetParent() != null)
		{
			ElementGroup3 parent = this.GetParent() as ElementGroup3;
			if (parent != null)
			{
				ArrayList arrayList = parent.GetSpacings();
				// A single-child group takes the spacing leading to it in its parent, or the
				// parent's own row height when no child there has the same Y.
				int num2 = parent.FindIndex(this);
				if (num2 <= -1)
				{
					num = parent.ComputeRowHeight();
				}
				else
				{
					num = (double)arrayList[num2];
				}
				// A spacing under 6 that is more than 1 short of this group's own height is
				// replaced by that height.
				if (num < 6.0 && this.Bounds().Height - num > 1.0)
				{
					num = this.Bounds().Height;
				}
			}
		}
		// Last resorts: for one child, the tallest of its flat items plus 0.5, with PageElementBox
		// items counting as 1; otherwise 12.
		if (num == 0.0)
		{
			if (this.Count() == 1)
			{
				for (int i = 0; i < this.ItemAt(0).FlatCount(); i++)
				{
					PageElementBox box = this.ItemAt(0)[i] as PageElementBox;
					if (box == null)
					{
						RectangleF rectangleF = this.ItemAt(0)[i].Bounds();
						num = Math.Max(num, rectangleF.Height + 0.5);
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
		// Negative averages, which arise when later children have smaller Y values, are clamped to
		// 0.
		if (num < 0.0)
		{
			return 0;
		}
		return (int)num;
	}

	internal HorizontalAlignmentEnum GetHorizontalAlignment()
	{
		return this.DetectAlignment();
	}

	/// <summary>
	/// Always reports Left alignment.
	/// </summary>
	private HorizontalAlignmentEnum DetectAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}

	/// <summary>
	/// Outputs each child's left, centre and right offsets from the group's edges and centre; gives
	/// up if any child contains a PageElementBox.
	/// </summary>
	private bool TryGetMargins(out ArrayList A_0, out ArrayList A_1, out ArrayList A_2)
	{
		bool result = true;
		A_0 = new ArrayList();
		A_1 = new ArrayList();
		A_2 = new ArrayList();
		for (int i = 0; i < this.Count(); i++)
		{
			for (int j = 0; j < this.ItemAt(i).FlatCount(); j++)
			{
				if (this.ItemAt(i)[j] is PageElementBox)
				{
					result = false;
					// The break leaves only the inner loop, but result stays false, so the method
					// still returns false.
					break;
				}
			}
		}
		if (!result)
		{
			return result;
		}
		result = false;
		for (int k = 0; k < this.Count(); k++)
		{
			ArrayList leftMargins = A_0;
			RectangleF rectangleF = this.ItemAt(k).Bounds();
			double left = (double)rectangleF.Left;
			RectangleF rectangleF2 = this.Bounds();
			leftMargins.Add(Math.Abs(left - (double)rectangleF2.Left));
			// In a multi-child group the last child adds only a left offset, so A_0 then holds one
			// more entry than A_1 and A_2.
			if (k == this.Count() - 1 && this.Count() != 1)
			{
				continue;
			}
			ArrayList rightMargins = A_2;
			RectangleF rectangleF3 = this.ItemAt(k).Bounds();
			double right = (double)rectangleF3.Right;
			RectangleF rectangleF4 = this.Bounds();
			rightMargins.Add(Math.Abs(right - (double)rectangleF4.Right));
			ArrayList centerOffsets = A_1;
			PointF pointF = this.ItemAt(k).GetCenter();
			double x = (double)pointF.X;
			PointF pointF2 = this.GetCenter();
			centerOffsets.Add(Math.Abs(x - (double)pointF2.X));
			// Becomes true once any right or centre offset is recorded, so the method returns
			// false only for an empty group.
			result = true;
		}
		return result;
	}
}
