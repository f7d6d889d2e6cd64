/*
 * Static helpers that place an axis crossing along a pixel span, choose a label placement code for
 * an axis and then resize layout rectangles to make room for labels. ComputeInterpolatedOffset
 * clamps the crossing in one of three modes (unit-counted range, group index or numeric value),
 * stores the clamped crossing back on the axis through SetCrossPosition, and maps it linearly into
 * the span. ApplyLayoutState writes target.labelPlacement (0 to 3), which AdjustBoundsForPadding
 * reads afterwards, so it has to run first. AdjustBoundsForPadding either shrinks bounds or grows
 * the preview's bounds fields. ClampToBounds then pulls those fields back inside the preview's
 * size.
 */
using System.Drawing;

internal partial struct LayoutEngine
{
	/// <summary>
	/// Returns a coordinate between start and start + length. Every path with at least one series
	/// also records the clamped crossing on the axis as a side effect.
	/// </summary>
	internal static float ComputeInterpolatedOffset(AxisRange axis, int start, int length, bool vertical, RowCollection series)
	{
		// With no series there is nothing to place the crossing against, so the offset is the
		// start of the span.
		if(series.Count == 0)
		{
			return start;
		}
		bool reversed;
		// For a vertical span the reversed sense is inverted, so a non-reversed vertical axis is
		// measured back from start + length.
		if(vertical)
		{
			reversed = !axis.IsReversed();
		}
		else
		{
			reversed = axis.IsReversed();
		}
		SheetPreview owner = axis.Owner();
		if(axis.AxisOrientation() == (Orientation)2)
		{
			ValueScale scale = axis.DateScale();
			int maxDate = (int)axis.MaximumValue();
			int minDate = (int)axis.MinimumValue();
			int units;
			// When between categories or the owner is ready, the maximum is advanced by one unit,
			// so the last unit gets its own slot. Otherwise the unit count is raised to at least
			// 1, which keeps the division below from being by zero.
			if(axis.IsBetweenCategories() || owner.IsReady())
			{
				maxDate = NumberFormatter5.AlignToUnit(scale, scale, 1, maxDate, owner.ShowHeaders());
				units = NumberFormatter5.CountUnits(scale, maxDate, minDate, axis.Owner().ShowHeaders());
			}
			else
			{
				units = NumberFormatter5.CountUnits(scale, maxDate, minDate, axis.Owner().ShowHeaders());
				if(units == 0)
				{
					units = 1;
				}
			}
			int cross = NumberFormatter5.AlignToUnit(scale, (int)axis.CrossesAt(), owner.ShowHeaders());
			// Direction 1 overrides CrossesAt and pins the crossing to the maximum. Either way,
			// the crossing is then clamped into [minDate, maxDate].
			if(axis.CrossDirection() == (Direction)1)
			{
				cross = maxDate;
			}
			if(cross > maxDate)
			{
				cross = maxDate;
			}
			else if(cross < minDate)
			{
				cross = minDate;
			}
			axis.SetCrossPosition((double)cross);
			// Example: min 0, max 10 (10 units), cross 4 gives a fraction of 0.4. With start 100
			// and length 200 that is 180, or 220 when reversed.
			float fraction = (float)NumberFormatter5.CountUnits(scale, cross, minDate, axis.Owner().ShowHeaders()) / (float)units;
			if(reversed)
			{
				return start + length - fraction * length;
			}
			return start + fraction * length;
		}
		// Index mode: positions run from 1 to the largest group size, plus one when between
		// categories or ready. The floor of 2 keeps the divisor non-zero. Example: size 5 between
		// categories gives 6, so crossing 3 lands at start + 2/5 * length.
		int maxIndex = LargestGroupSize(series.GetGroups());
		if(axis.IsBetweenCategories() || owner.IsReady())
		{
			maxIndex++;
		}
		int minIndex = 1;
		if(maxIndex <= minIndex)
		{
			maxIndex = 2;
		}
		double position = axis.CrossesAt();
		if(axis.CrossDirection() == (Direction)1)
		{
			position = maxIndex;
		}
		if(position > maxIndex)
		{
			position = maxIndex;
		}
		else if(position < minIndex)
		{
			position = minIndex;
		}
		// Series that use values are interpolated over the numeric minimum and maximum instead, in
		// log space when the axis is logarithmic.
		if(!series.ItemAt(0).UsesValues())
		{
			axis.SetCrossPosition(position);
			if(reversed)
			{
				return (float)(start + (maxIndex - position) / (maxIndex - minIndex) * length);
			}
			return (float)(start + (position - minIndex) / (maxIndex - minIndex) * length);
		}
		double value;
		if(axis.IsLogScale())
		{
			value = axis.ToLogValue(axis.CrossesAt());
		}
		else
		{
			value = axis.CrossesAt();
		}
		double maximum;
		if(axis.IsLogScale())
		{
			maximum = axis.ToLogValue(axis.MaximumValue());
		}
		else
		{
			maximum = axis.MaximumValue();
		}
		double minimum;
		if(axis.IsLogScale())
		{
			minimum = axis.ToLogValue(axis.MinimumValue());
		}
		else
		{
			minimum = axis.MinimumValue();
		}
		if(axis.CrossDirection() == (Direction)1)
		{
			value = maximum;
		}
		if(value > maximum)
		{
			value = maximum;
		}
		if(value < minimum)
		{
			value = minimum;
		}
		// The crossing is stored back in linear units through FromLogValue, while the
		// interpolation below stays in log space.
		if(axis.IsLogScale())
		{
			axis.SetCrossPosition(axis.FromLogValue(value));
		}
		else
		{
			axis.SetCrossPosition(value);
		}
		if(reversed)
		{
			return (float)(start + (maximum - value) / (maximum - minimum) * length);
		}
		return (float)(start + (value - minimum) / (maximum - minimum) * length);
	}

	/// <summary>
	/// Alignments 0 and 1 give placements 2 and 1, swapped when the axis is reversed. Alignment 3
	/// gives 0. Alignment 2 falls through, and its placement is derived from the crossing state of
	/// axis.
	/// </summary>
	private static void ApplyLayoutState(AxisRange target, AxisRange axis, RowCollection series, SheetPreview preview)
	{
		TokenKind kind = series.ItemAt(0).Kind();
		switch(target.LabelAlignment())
		{
			case (Alignment)0:
				target.labelPlacement = 2;
				if(axis.IsReversed())
				{
					target.labelPlacement = 1;
				}
				return;
			case (Alignment)1:
				target.labelPlacement = 1;
				if(axis.IsReversed())
				{
					target.labelPlacement = 2;
				}
				return;
			case (Alignment)2:
				break;
			case (Alignment)3:
				target.labelPlacement = 0;
				return;
			default:
				return;
		}
		// Placement 3 is the default for alignment 2, replaced below only when the crossing sits
		// at an end of the axis.
		target.labelPlacement = 3;
		if(axis.CrossDirection() == (Direction)1)
		{
			if(axis.IsReversed())
			{
				target.labelPlacement = 1;
			}
			else
			{
				target.labelPlacement = 2;
			}
		}
		else if(axis.CrossDirection() == 0)
		{
			if(axis.GetArrangeMode() == (ArrangeMode)1 || axis.GetArrangeMode() == (ArrangeMode)3)
			{
				axis.SetCrossPosition(0d);
			}
			else if(axis.GetArrangeMode() == 0 || axis.GetArrangeMode() == (ArrangeMode)2)
			{
				if(kind == (TokenKind)60 || kind == (TokenKind)12)
				{
					axis.SetCrossPosition(0d);
				}
				else
				{
					axis.SetCrossPosition(axis.MinimumValue());
				}
			}
		}
		if(axis.CrossDirection() != (Direction)2)
		{
			return;
		}
		// In value mode, a crossing at or below the minimum moves labels to placement 1, or 2 when
		// the axis is reversed.
		bool byValue = axis.AxisOrientation() == (Orientation)2
			|| (axis.GetArrangeMode() != 0 && axis.GetArrangeMode() != (ArrangeMode)2)
			|| series.ItemAt(0).Kind() == (TokenKind)12
			|| series.ItemAt(0).Kind() == (TokenKind)60;
		if(byValue)
		{
			double minimum = axis.MinimumValue();
			if(axis.CrossesAt() <= minimum)
			{
				if(axis.IsReversed())
				{
					target.labelPlacement = 2;
				}
				else
				{
					target.labelPlacement = 1;
				}
			}
			return;
		}
		// Otherwise the same index range as in ComputeInterpolatedOffset is used, and a crossing
		// clamped to index 1 gets the end placement.
		int maxIndex = LargestGroupSize(series.GetGroups());
		if(axis.IsBetweenCategories() || preview.IsReady())
		{
			maxIndex++;
		}
		int minIndex = 1;
		if(maxIndex <= minIndex)
		{
			maxIndex = 2;
		}
		double position = axis.CrossesAt();
		if(position > maxIndex)
		{
			position = maxIndex;
		}
		else if(position < minIndex)
		{
			position = minIndex;
		}
		if(position == minIndex)
		{
			if(axis.IsReversed())
			{
				target.labelPlacement = 2;
			}
			else
			{
				target.labelPlacement = 1;
			}
		}
	}

	/// <summary>
	/// Placements 1 and 2 reserve first plus second. When the overlay condition holds, the
	/// preview's bounds fields grow; otherwise bounds shrinks. Horizontal layouts use heights and
	/// vertical layouts use widths.
	/// </summary>
	private static void AdjustBoundsForPadding(SheetPreview preview, Canvas context, AxisRange axis, Size first, Size second, ref Rectangle bounds, bool horizontal)
	{
		if(horizontal)
		{
			switch(axis.labelPlacement)
			{
				case 1:
					if(!preview.GetOverlayView().HeaderStyles() && (preview.OverlayView().HeaderStyles() || preview.ReadOnly()))
					{
						// Growing at the far edge also shifts the selection down by the same
						// amount, so it keeps its position relative to the new space.
						preview.boundsHeight += first.Height;
						preview.boundsHeight += second.Height;
						preview.GetSelection().location.Y += first.Height + second.Height;
					}
					else
					{
						bounds.Height -= first.Height;
						bounds.Height -= second.Height;
					}
					return;
				case 2:
					if(!preview.GetOverlayView().HeaderStyles() && (preview.OverlayView().HeaderStyles() || preview.ReadOnly()))
					{
						preview.boundsTop -= first.Height;
						preview.boundsHeight += first.Height;
						preview.boundsTop -= second.Height;
						preview.boundsHeight += second.Height;
					}
					else
					{
						bounds.Y += first.Height;
						bounds.Height -= first.Height;
						bounds.Y += second.Height;
						bounds.Height -= second.Height;
					}
					return;
				case 3:
					// Placement 3 takes a fixed 5 from the height, and only under these two
					// conditions.
					if(preview.GetOverlayView().HeaderStyles() && preview.IsReady())
					{
						bounds.Height -= 5;
					}
					return;
				default:
					return;
			}
		}
		switch(axis.labelPlacement)
		{
			case 1:
				if(!preview.GetOverlayView().HeaderStyles() && (preview.OverlayView().HeaderStyles() || preview.ReadOnly()))
				{
					// When ready, only the excess of the label widths over the selection width is
					// taken. Example: 30 + 20 against a width of 40 takes 10.
					if(preview.IsReady())
					{
						Size size = preview.GetSelection().GetSize();
						if(first.Width + second.Width > size.Width)
						{
							preview.boundsLeft -= first.Width + second.Width - size.Width;
							preview.boundsWidth += first.Width + second.Width - size.Width;
						}
					}
					else
					{
						preview.boundsLeft -= first.Width;
						preview.boundsWidth += first.Width;
						preview.boundsLeft -= second.Width;
						preview.boundsWidth += second.Width;
					}
				}
				else if(preview.IsReady())
				{
					Size size = preview.GetSelection().GetSize();
					if(first.Width + second.Width > size.Width)
					{
						bounds.X += first.Width + second.Width - size.Width;
						bounds.Width -= first.Width + second.Width - size.Width;
					}
				}
				else
				{
					bounds.X += first.Width;
					bounds.Width -= first.Width;
					bounds.X += second.Width;
					bounds.Width -= second.Width;
				}
				return;
			case 2:
				if(!preview.GetOverlayView().HeaderStyles() && (preview.OverlayView().HeaderStyles() || preview.ReadOnly()))
				{
					// Placement 2 reserves width without moving the left edge.
					preview.boundsWidth += first.Width;
					preview.boundsWidth += second.Width;
				}
				else
				{
					bounds.Width -= first.Width;
					bounds.Width -= second.Width;
				}
				return;
			default:
				return;
		}
	}

	/// <summary>
	/// Margins between bounds and the preview's bounds fields are measured before clamping, so
	/// bounds keeps them. Example: boundsLeft -10 and bounds.X 5 give left 15. After clamping,
	/// boundsLeft is 0 and bounds.X is 15, with the right edge unchanged.
	/// </summary>
	private static void ClampToBounds(SheetPreview preview, ref Rectangle bounds)
	{
		int left = bounds.X - preview.boundsLeft;
		int right = preview.boundsLeft + preview.boundsWidth - bounds.Right;
		int top = bounds.Y - preview.boundsTop;
		int bottom = preview.boundsTop + preview.boundsHeight - bounds.Bottom;
		if(preview.boundsLeft < 0)
		{
			preview.boundsLeft = 0;
			int oldRight = bounds.Right;
			bounds.X = left;
			bounds.Width = oldRight - bounds.X;
		}
		// The right edge of the bounds fields is limited to Width(). bounds.Right is then limited
		// so that its measured right margin is kept.
		if(preview.boundsLeft + preview.boundsWidth > preview.Width())
		{
			preview.boundsWidth = preview.Width() - preview.boundsLeft;
		}
		int rightLimit = preview.Width() - right;
		if(bounds.Right > rightLimit)
		{
			bounds.Width = rightLimit - bounds.X;
		}
		// The vertical edges repeat the horizontal clamping, using Height().
		if(preview.boundsTop < 0)
		{
			preview.boundsTop = 0;
			int oldBottom = bounds.Bottom;
			bounds.Y = top;
			bounds.Height = oldBottom - bounds.Y;
		}
		if(preview.boundsTop + preview.boundsHeight > preview.Height())
		{
			preview.boundsHeight = preview.Height() - preview.boundsTop;
		}
		int bottomLimit = preview.Height() - bottom;
		if(bounds.Bottom > bottomLimit)
		{
			bounds.Height = bottomLimit - bounds.Y;
		}
	}
}
