internal partial class AxisScaleSolver
{
	/// <summary>
	/// Picks how densely axis labels are placed. It measures one sample label, estimates how many
	/// labels fit in the bounds, and writes steps and units into the layout through LowerBound,
	/// UpperBound, LowerUnit and UpperUnit. It may also change the renderer's Depth, which is used
	/// as a rotation angle in degrees. Which of the four branches runs depends on PrintGridlines
	/// and DraftQuality.
	/// </summary>
	private static void CalculatePageLayout(Canvas canvas, ChartLayout layout, System.Drawing.Rectangle bounds, PatternKind2 patternKind, bool vertical, bool keepRotation)
	{
		float itemExtent = default(float), available = default(float);
		int count = default(int), first = default(int), last = default(int);
		ValueRange unit = default(ValueRange);
		int fitCount = default(int), step = default(int), gridCount = default(int), capacity = default(int), interval = default(int), rotatedCount = default(int), plainCount = default(int);
		ChartView view;
		// spacing stays 0, so every fit test compares count * itemExtent with available.
		float spacing;
		string text;
		System.Drawing.SizeF area;
		bool rotatable;
		System.Drawing.Size textSize;

		view = layout.Model();
		spacing = 0f;
		// One label, formatted from the LeftMargin value, is measured and stands in for the extent
		// of every label on the axis.
		text = CellRenderer3.FormatAxisLabel(layout, layout.LeftMargin());
		area = new System.Drawing.SizeF((float)bounds.Width, (float)bounds.Height);
		rotatable = layout.Renderer().IsFocused();
		// The text is measured unrotated, and every rotated extent below is derived from this
		// height.
		textSize = TextMeasure.MeasureRotatedText(view.GetRenderContext(), text, 0, layout.Renderer().TextFont(), area, (PatternKind)1, (PatternKind)1);
		if (vertical)
		{
			available = bounds.Height;
			itemExtent = textSize.Height;
		}
		else
		{
			available = bounds.Width;
			// A rotatable horizontal label starts at its unrotated width, because the fit loops
			// below may still rotate it.
			if (rotatable)
			{
				itemExtent = textSize.Width;
			}
			else
			{
				switch (layout.Renderer().GetDepth())
				{
					case 0:
						itemExtent = textSize.Width;
						break;
					case 90:
					case -90:
						itemExtent = textSize.Height;
						break;
					default:
						// At other angles a label takes height / sin(angle) along the axis; for
						// example, a height of 10 at 30 degrees gives 20.
						itemExtent = (float)(textSize.Height / System.Math.Sin(System.Math.Abs(layout.Renderer().GetDepth()) * System.Math.PI / 180.0));
						break;
				}
			}
		}
		first = (int)layout.LeftMargin();
		last = (int)layout.BottomMargin();
		unit = layout.PrimaryUnit();
		// Between categories or when printing, both ends carry a label, so one is added to the
		// unit difference. Otherwise the count is raised to at least 1 so the later step division
		// never yields 0.
		if (layout.IsBetweenCategories() || view.IsPrinting())
		{
			count = CellRenderer3.GetUnitDifference(unit, first, last, layout.Model().IsDirty()) + 1;
		}
		else
		{
			count = CellRenderer3.GetUnitDifference(unit, first, last, layout.Model().IsDirty());
			if (count == 0)
			{
				count = 1;
			}
		}

		if (layout.PrintGridlines() && layout.DraftQuality())
		{
			// Runs at most twice. If the labels fit, step 1 in PrimaryUnit is written to both
			// bounds and the method returns. Otherwise a rotatable label whose rotation may
			// change, still at 0 degrees, is turned to 45 and tested again; any other state leaves
			// the loop.
			while (true)
			{
				if (count * (itemExtent + spacing) < available)
				{
					layout.LowerBound(1);
					layout.UpperBound(1);
					layout.LowerUnit(layout.PrimaryUnit());
					layout.UpperUnit(layout.PrimaryUnit());
					return;
				}
				if (!rotatable || keepRotation || layout.Renderer().GetDepth() != 0)
				{
					break;
				}
				layout.Renderer().Depth(45);
				itemExtent = (float)(textSize.Height / System.Math.Sin(System.Math.Abs(layout.Renderer().GetDepth()) * System.Math.PI / 180.0));
			}
			// Labels still too long at 45 degrees are turned to 90, so their extent becomes the
			// plain text height.
			if (rotatable && !keepRotation && layout.Renderer().GetDepth() == 45)
			{
				layout.Renderer().Depth(90);
				itemExtent = textSize.Height;
			}
			// Doubling the extent of a rotated label halves the number counted as fitting. A
			// non-rotatable label with a preset angle is not doubled.
			if (rotatable && !keepRotation && layout.Renderer().GetDepth() > 0)
			{
				itemExtent *= 2f;
			}
			// fitCount is at least 1, even when a single label is wider than `available`.
			fitCount = System.Math.Max(1, (int)(available / (itemExtent + spacing)));
			// Ceiling division: count 25 with fitCount 10 gives step 3.
			if (count % fitCount == 0)
			{
				step = count / fitCount;
			}
			else
			{
				step = count / fitCount + 1;
			}
			// With PrimaryUnit 1, step snaps to a fixed ladder: 1 or 2 are kept, 3..7 become 7,
			// 8..14 become 14 with upper step 7, and 15..30 become 1 of unit 2.
			if (layout.PrimaryUnit() == (ValueRange)1)
			{
				if (step <= 2)
				{
					layout.LowerBound(step);
					layout.UpperBound(1);
					layout.LowerUnit(layout.PrimaryUnit());
					layout.UpperUnit(layout.PrimaryUnit());
				}
				else if (step > 2 && step <= 7)
				{
					layout.LowerBound(7);
					layout.UpperBound(1);
					layout.LowerUnit(layout.PrimaryUnit());
					layout.UpperUnit(layout.PrimaryUnit());
				}
				else if (step > 7 && step <= 14)
				{
					layout.LowerBound(14);
					layout.UpperBound(7);
					layout.LowerUnit(layout.PrimaryUnit());
					layout.UpperUnit(layout.PrimaryUnit());
				}
				else if (step > 14 && step <= 30)
				{
					layout.LowerBound(1);
					layout.UpperBound(1);
					layout.LowerUnit((ValueRange)2);
					layout.UpperUnit((ValueRange)2);
				}
				else if (step > 30 && step <= 360)
				{
					// Converts to unit 2 by ceiling division by 30, so step 45 gives 2. The upper
					// step is TopMargin / 2 floored at 1, so TopMargin 5 gives 2 and TopMargin 1
					// gives 1.
					layout.LowerBound(step % 30 == 0 ? (step / 30) : (step / 30 + 1));
					layout.UpperBound((int)(layout.TopMargin() / 2) == 0 ? 1 : (int)(layout.TopMargin() / 2));
					layout.LowerUnit((ValueRange)2);
					layout.UpperUnit((ValueRange)2);
				}
				else
				{
					// Above 360, ceiling division by 360 in unit 3; step 400 gives 2.
					layout.LowerBound(step % 360 == 0 ? (step / 360) : (step / 360 + 1));
					layout.UpperBound((int)(layout.TopMargin() / 2) == 0 ? 1 : (int)(layout.TopMargin() / 2));
					layout.LowerUnit((ValueRange)3);
					layout.UpperUnit((ValueRange)3);
				}
			}
			else
			{
				// With PrimaryUnit 2, steps below 12 are kept. Larger ones become ceil(step / 12)
				// in unit 3, so step 30 gives 3.
				if (layout.PrimaryUnit() == (ValueRange)2)
				{
					if (step < 12)
					{
						layout.LowerBound(step);
						layout.UpperBound((int)(layout.TopMargin() / 2) == 0 ? 1 : (int)(layout.TopMargin() / 2));
						layout.LowerUnit((ValueRange)2);
						layout.UpperUnit((ValueRange)2);
					}
					else
					{
						layout.LowerBound(step % 12 == 0 ? (step / 12) : (step / 12 + 1));
						layout.UpperBound((int)(layout.TopMargin() / 2) == 0 ? 1 : (int)(layout.TopMargin() / 2));
						layout.LowerUnit((ValueRange)3);
						layout.UpperUnit((ValueRange)3);
					}
				}
				else
				{
					// Any other primary unit keeps step unchanged and always writes unit 3.
					layout.LowerBound(step);
					layout.UpperBound((int)(layout.TopMargin() / 2) == 0 ? 1 : (int)(layout.TopMargin() / 2));
					layout.LowerUnit((ValueRange)3);
					layout.UpperUnit((ValueRange)3);
				}
			}
		}
		else if (layout.PrintGridlines())
		{
			// In this branch only LowerUnit and LowerBound are written. The count comes from the
			// unit difference in PaperSource divided by RightMargin.
			gridCount = DrawingUtils.RoundUp((float)(CellRenderer3.GetUnitDifferenceCeiling(layout.PaperSource(), first, last, layout.Model().IsDirty()) / layout.RightMargin()));
			if (layout.IsBetweenCategories() || view.IsPrinting())
			{
				count = gridCount + 1;
			}
			else
			{
				count = gridCount;
				if (count == 0)
				{
					count = 1;
				}
			}
			// Same fit and rotation loop as above. If the labels fit, the preset PaperSource unit
			// and RightMargin step are kept.
			while (true)
			{
				if (count * (itemExtent + spacing) < available)
				{
					layout.LowerUnit(layout.PaperSource());
					layout.LowerBound(layout.RightMargin());
					return;
				}
				if (!rotatable || keepRotation || layout.Renderer().GetDepth() != 0)
				{
					break;
				}
				layout.Renderer().Depth(45);
				itemExtent = (float)(textSize.Height / System.Math.Sin(System.Math.Abs(layout.Renderer().GetDepth()) * System.Math.PI / 180.0));
			}
			if (rotatable && !keepRotation && layout.Renderer().GetDepth() == 45)
			{
				layout.Renderer().Depth(90);
				itemExtent = textSize.Height;
			}
			if (rotatable && !keepRotation && layout.Renderer().GetDepth() > 0)
			{
				itemExtent *= 2f;
			}
			capacity = System.Math.Max(1, (int)(available / (itemExtent + spacing)));
			if (count % capacity == 0)
			{
				interval = count / capacity;
			}
			else
			{
				interval = count / capacity + 1;
			}
			if (layout.PrimaryUnit() == (ValueRange)1)
			{
				// The computed interval is used only when PaperSource is not larger than
				// PrimaryUnit; otherwise the preset unit and step win. RightMargin becomes the
				// step whenever TopMargin is below it.
				if (interval <= 2)
				{
					if (layout.PaperSource() > layout.PrimaryUnit())
					{
						layout.LowerUnit(layout.PaperSource());
						layout.LowerBound(layout.RightMargin());
						return;
					}
					layout.LowerUnit(layout.PrimaryUnit());
					layout.LowerBound(interval);
					if (layout.TopMargin() < layout.RightMargin())
					{
						layout.LowerBound(layout.RightMargin());
					}
				}
				else if (interval > 2 && interval <= 7)
				{
					if (layout.PaperSource() > layout.PrimaryUnit())
					{
						layout.LowerUnit(layout.PaperSource());
						layout.LowerBound(layout.RightMargin());
						return;
					}
					layout.LowerUnit(layout.PrimaryUnit());
					layout.LowerBound(7);
					if (layout.TopMargin() < layout.RightMargin())
					{
						layout.LowerBound(layout.RightMargin());
					}
				}
				else if (interval > 7 && interval <= 14)
				{
					if (layout.PaperSource() > layout.PrimaryUnit())
					{
						layout.LowerUnit(layout.PaperSource());
						layout.LowerBound(layout.RightMargin());
						return;
					}
					layout.LowerUnit(layout.PrimaryUnit());
					layout.LowerBound(14);
					if (layout.TopMargin() < layout.RightMargin())
					{
						layout.LowerBound(layout.RightMargin());
					}
				}
				else if (interval > 14 && interval <= 30)
				{
					// From 15 upward, the preset is kept only when PaperSource is 3. The
					// RightMargin floor applies only when PaperSource is 2.
					if (layout.PaperSource() == (ValueRange)3)
					{
						layout.LowerUnit(layout.PaperSource());
						layout.LowerBound(layout.RightMargin());
						return;
					}
					layout.LowerUnit((ValueRange)2);
					layout.LowerBound(1);
					if (layout.TopMargin() < layout.RightMargin() && layout.PaperSource() == (ValueRange)2)
					{
						layout.LowerBound(layout.RightMargin());
					}
				}
				else if (interval > 30 && interval <= 360)
				{
					if (layout.PaperSource() == (ValueRange)3)
					{
						layout.LowerUnit(layout.PaperSource());
						layout.LowerBound(layout.RightMargin());
						return;
					}
					layout.LowerUnit((ValueRange)2);
					layout.LowerBound(interval % 30 == 0 ? (interval / 30) : (interval / 30 + 1));
					if (layout.TopMargin() < layout.RightMargin() && layout.PaperSource() == (ValueRange)2)
					{
						layout.LowerBound(layout.RightMargin());
					}
				}
				else
				{
					// ceil(interval / 360) in unit 3; interval 400 gives 2. The floor applies only
					// when PaperSource is 3.
					layout.LowerBound(interval % 360 == 0 ? (interval / 360) : (interval / 360 + 1));
					layout.LowerUnit((ValueRange)3);
					if (layout.TopMargin() < layout.RightMargin() && layout.PaperSource() == (ValueRange)3)
					{
						layout.LowerBound(layout.RightMargin());
					}
				}
			}
			else
			{
				if (layout.PrimaryUnit() == (ValueRange)2)
				{
					if (interval < 12)
					{
						// If PaperSource is not 2, RightMargin is used in unit 3. Otherwise the
						// larger of interval and RightMargin is used in unit 2.
						if (layout.PaperSource() != (ValueRange)2)
						{
							layout.LowerBound(layout.RightMargin());
							layout.LowerUnit((ValueRange)3);
						}
						else if (layout.RightMargin() <= interval)
						{
							layout.LowerBound(interval);
							layout.LowerUnit((ValueRange)2);
						}
						else
						{
							layout.LowerBound(layout.RightMargin());
							layout.LowerUnit((ValueRange)2);
						}
					}
					else
					{
						// interval is reassigned to its ceiling in twelves, so 25 becomes 3. With
						// PaperSource 2 it is used directly; otherwise RightMargin acts as a
						// floor.
						interval = interval % 12 == 0 ? (interval / 12) : (interval / 12 + 1);
						if (layout.PaperSource() == (ValueRange)2)
						{
							layout.LowerBound(interval);
							layout.LowerUnit((ValueRange)3);
						}
						else if (layout.RightMargin() <= interval)
						{
							layout.LowerBound(interval);
							layout.LowerUnit((ValueRange)3);
						}
						else
						{
							layout.LowerBound(layout.RightMargin());
							layout.LowerUnit((ValueRange)3);
						}
					}
				}
				else
				{
					// Other primary units take the larger of interval and RightMargin, always in
					// unit 3.
					if (layout.RightMargin() <= interval)
					{
						layout.LowerBound(interval);
					}
					else
					{
						layout.LowerBound(layout.RightMargin());
					}
					layout.LowerUnit((ValueRange)3);
				}
			}
		}
		else if (layout.DraftQuality())
		{
			// Draft only: the upper step comes from TopMargin / 2, floored at 1, in the PaperSize
			// unit. After that only the rotation can change.
			layout.UpperBound((int)(layout.TopMargin() / 2) == 0 ? 1 : (int)(layout.TopMargin() / 2));
			layout.UpperUnit(layout.PaperSize());
			if (!rotatable || keepRotation)
			{
				return;
			}
			// The count here is the PaperSize unit difference divided by TopMargin.
			rotatedCount = DrawingUtils.RoundUp((float)(CellRenderer3.GetUnitDifferenceCeiling(layout.PaperSize(), first, last, layout.Model().IsDirty()) / layout.TopMargin()));
			if (layout.IsBetweenCategories() || view.IsPrinting())
			{
				count = rotatedCount + 1;
			}
			else
			{
				count = rotatedCount;
				if (count == 0)
				{
					count = 1;
				}
			}
			// Rotates step by step while the labels overflow. From 0 it goes to 45 and retests;
			// from 45 it goes to 90 and returns at once without retesting; any other angle stops.
			// Unlike the gridline branches, the extent is never doubled here.
			while (count * (itemExtent + spacing) > available)
			{
				if (layout.Renderer().GetDepth() == 0)
				{
					layout.Renderer().Depth(45);
					itemExtent = (float)(textSize.Height / System.Math.Sin(System.Math.Abs(layout.Renderer().GetDepth()) * System.Math.PI / 180.0));
				}
				else if (layout.Renderer().GetDepth() == 45)
				{
					layout.Renderer().Depth(90);
					return;
				}
				else
				{
					break;
				}
			}
		}
		else
		{
			// With neither flag set, no bounds or units are written and only the rotation is
			// adjusted, by the same loop as the draft branch.
			if (!rotatable || keepRotation)
			{
				return;
			}
			plainCount = DrawingUtils.RoundUp((float)(CellRenderer3.GetUnitDifferenceCeiling(layout.PaperSize(), first, last, layout.Model().IsDirty()) / layout.TopMargin()));
			if (layout.IsBetweenCategories() || view.IsPrinting())
			{
				count = plainCount + 1;
			}
			else
			{
				count = plainCount;
				if (count == 0)
				{
					count = 1;
				}
			}
			while (count * (itemExtent + spacing) > available)
			{
				if (layout.Renderer().GetDepth() == 0)
				{
					layout.Renderer().Depth(45);
					itemExtent = (float)(textSize.Height / System.Math.Sin(System.Math.Abs(layout.Renderer().GetDepth()) * System.Math.PI / 180.0));
				}
				else if (layout.Renderer().GetDepth() == 45)
				{
					layout.Renderer().Depth(90);
					return;
				}
				else
				{
					break;
				}
			}
		}
	}
}
