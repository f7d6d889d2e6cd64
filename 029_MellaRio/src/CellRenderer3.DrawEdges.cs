internal partial struct CellRenderer3
{
	/// <summary>
	/// Draws a short horizontal stroke at (x, y) of length LabelDigits(), to the right when
	/// drawForward is set and to the left when drawBackward is set. Both, one or neither may be
	/// drawn.
	/// </summary>
	private static void DrawEdges(Canvas canvas, ChartLayout layout, bool reversed, float x, float y, global::System.Drawing.Rectangle bounds)
	{
		ChartLayout styleSource = ResolveStyleSource(layout);
		bool drawForward = false;
		bool drawBackward = false;
		PaneKind tickKind = layout.PrintRange();
		// Cross draws both sides and None draws nothing. Inside defaults to the right and Outside
		// to the left. Either one swaps sides when reversed is true, and swaps again when
		// needsRefresh is set. For example, Inside with reversed and needsRefresh both true ends
		// up drawing forward only.
		switch (tickKind)
		{
		case PaneKind.Cross:
			drawForward = true;
			drawBackward = true;
			break;
		case PaneKind.Inside:
			drawForward = true;
			if (reversed)
			{
				drawForward = false;
				drawBackward = true;
			}
			if (styleSource.needsRefresh)
			{
				if (reversed)
				{
					drawForward = true;
					drawBackward = false;
				}
				else
				{
					drawForward = false;
					drawBackward = true;
				}
			}
			break;
		case PaneKind.None:
			break;
		case PaneKind.Outside:
			drawBackward = true;
			if (reversed)
			{
				drawBackward = false;
				drawForward = true;
			}
			if (styleSource.needsRefresh)
			{
				if (reversed)
				{
					drawForward = false;
					drawBackward = true;
				}
				else
				{
					drawForward = true;
					drawBackward = false;
				}
			}
			break;
		}
		if (drawForward)
		{
			LineStyleRenderer.DrawLineCoords(canvas, x, y, x + layout.LabelDigits(), y, layout.PrimaryAxis());
		}
		if (drawBackward)
		{
			LineStyleRenderer.DrawLineCoords(canvas, x - layout.LabelDigits(), y, x, y, layout.PrimaryAxis());
		}
	}

	/// <summary>
	/// Draws the vertical axis line at x, a label for each tick value, major ticks through
	/// DrawSegment and minor ticks through DrawEdges. All of these are placed in slots that divide
	/// bounds.Height evenly.
	/// </summary>
	private static void RenderNodes(Canvas canvas, ChartLayout layout, bool reversed, float x, global::System.Drawing.Rectangle bounds)
	{
		global::System.Collections.ArrayList values = layout.tickValues;
		ChartView view = layout.Model();
		LineStyleRenderer.DrawLineCoords(canvas, x, bounds.Y, x, bounds.Bottom, layout.PrimaryAxis());
		float labelX = 0f;
		float gap = layout.Renderer().MeasuredWidth();
		PatternKind alignment = PatternKind.Right;
		// selectedIndex picks the label column. With 1 the labels sit left of bounds, with 2 they
		// sit right of bounds, and with 3 they sit beside the axis line on the side set by
		// reversed. With 0 no labels are drawn, which is checked again below.
		if (layout.selectedIndex == 1)
		{
			labelX = bounds.X - layout.tickWidth - gap;
		}
		else if (layout.selectedIndex == 2)
		{
			labelX = bounds.Right + gap;
			alignment = PatternKind.Left;
		}
		else if (layout.selectedIndex == 3)
		{
			if (reversed)
			{
				labelX = x + gap;
				alignment = PatternKind.Left;
			}
			else
			{
				labelX = x - gap - layout.tickWidth;
			}
		}
		TextStyle style = layout.Renderer();
		global::System.Collections.ArrayList nodes;
		global::System.Collections.ArrayList[] groups;
		bool useNodeNames;
		// A nonzero Connection() reads the second grouping of the data series and its isLocked
		// flag; otherwise the first grouping and isSorted are used.
		if (layout.Connection() != 0)
		{
			nodes = view.GetDataSeries().SecondGroups();
			groups = view.GetDataSeries().SecondBuckets();
			useNodeNames = view.GetDataSeries().isLocked;
		}
		else
		{
			nodes = view.GetDataSeries().FirstGroups();
			groups = view.GetDataSeries().FirstBuckets();
			useNodeNames = view.GetDataSeries().isSorted;
		}
		bool hasNodes = false;
		if (style.IsActive() && nodes.Count > 0)
		{
			hasNodes = true;
		}
		if (groups != null && groups.Length > 0 && nodes.Count > 0)
		{
			hasNodes = true;
		}
		int stepCount;
		int start = (int)layout.LeftMargin();
		int end = (int)layout.BottomMargin();
		ValueRange unit = layout.PrimaryUnit();
		// Between-category or printing layouts add one extra slot so that labels can sit mid-slot.
		// Otherwise stepCount is forced to at least 1, which keeps the division below from using
		// zero. For example, a height of 200 with a unit difference of 4 between categories gives
		// 5 slots of 40 pixels, and each label moves 20 pixels to the slot's centre.
		if (view.GetXAxis().IsBetweenCategories() || view.IsPrinting())
		{
			stepCount = GetUnitDifference(unit, start, end, layout.Model().IsDirty()) + 1;
		}
		else
		{
			stepCount = GetUnitDifference(unit, start, end, layout.Model().IsDirty());
			if (stepCount == 0)
			{
				stepCount = 1;
			}
		}
		double stepHeight = (double)bounds.Height / (double)stepCount;
		float tickStep = 0f;
		float labelY = 0f;
		float tickY = 0f;
		// With FitToPage the walk runs downward from the top edge; otherwise it runs upward from
		// the bottom edge. The loops below use the same rule.
		if (layout.FitToPage())
		{
			tickY = bounds.Y;
		}
		else
		{
			tickY = bounds.Y + bounds.Height;
		}
		string text = "";
		global::System.Drawing.Color color = default(global::System.Drawing.Color);
		for (int index = 0; index < values.Count; index++)
		{
			int value = int.Parse(layout.tickValues[index].ToString());
			int offsetSteps = GetUnitDifference(unit, value, end, layout.Model().IsDirty());
			float labelOffset = (float)(stepHeight * offsetSteps);
			// tickStep is the slot distance between this value and the value one major interval
			// later (AddUnits with PaperSize and TopMargin). tickY accumulates these distances
			// across the loop.
			tickStep = (float)(stepHeight * GetUnitDifference(unit, AddUnits(layout.PrimaryUnit(), layout.PaperSize(), (int)layout.TopMargin(), value, layout.Model().IsDirty()), value, layout.Model().IsDirty()));
			if (layout.IsBetweenCategories() || view.IsPrinting())
			{
				labelOffset += (float)(stepHeight / 2d);
			}
			if (layout.FitToPage())
			{
				tickY += tickStep;
				labelY = bounds.Y + labelOffset;
			}
			else
			{
				tickY -= tickStep;
				labelY = bounds.Y + bounds.Height - labelOffset;
			}
			// Subtracting half the label height centres the label rectangle vertically on its
			// position.
			labelY -= layout.tickHeight / 2f;
			// Labels are drawn only on every Copies()-th tick value.
			if (layout.selectedIndex != 0 && index % layout.Copies() == 0)
			{
				text = "";
				color = style.ForeColor();
				if (hasNodes && useNodeNames)
				{
					string name = "";
					bool hasValue = false;
					text = FormatAxisLabel(layout, layout.tickValues[index]);
					color = CellRenderer2.PickColor(layout.tickValues[index], style.Caption(), color);
					// The first node whose converted value equals the tick value supplies the name
					// used for the text and colour. If no node matches, the FormatAxisLabel text
					// set just above is kept.
					foreach (TreeNode3 node in nodes)
					{
						if (AxisScaleSolver.ConvertToInt(node.Value, view.IsDirty()) == global::System.Convert.ToInt32(layout.tickValues[index]))
						{
							name = node.GetName();
							hasValue = node.HasValue();
							text = CellRenderer2.FormatValue(layout.Model().RendererHost(), layout.tickValues[index], name, hasValue);
							color = CellRenderer2.PickColor(layout.tickValues[index], name, color);
							break;
						}
					}
				}
				else
				{
					text = FormatAxisLabel(layout, layout.tickValues[index]);
					color = CellRenderer2.PickColor(layout.tickValues[index], style.Caption(), color);
				}
				global::System.Drawing.RectangleF labelRect = new global::System.Drawing.RectangleF(labelX, labelY, layout.tickWidth, layout.tickHeight);
				DrawAlignedText(canvas, global::System.Drawing.Rectangle.Round(labelRect), text, style.GetDepth(), style.TextFont(), color, alignment, PatternKind.Center);
			}
			// Major ticks are drawn on every FirstPageNumber()-th value, and only while tickY lies
			// inside bounds.
			if (index % layout.FirstPageNumber() == 0 && tickY >= bounds.Y && tickY <= bounds.Y + bounds.Height)
			{
				DrawSegment(canvas, layout, reversed, x, tickY);
			}
		}
		float position;
		if (layout.FitToPage())
		{
			position = bounds.Y;
		}
		else
		{
			position = bounds.Y + bounds.Height;
		}
		int current = end;
		// Walks outward from end in minor steps (PaperSource and RightMargin) while tracking the
		// next major boundary. A step that lands exactly on that boundary is not drawn as minor,
		// and the boundary is moved on again if a step reaches or passes it.
		int nextMajor = AddUnits(layout.PrimaryUnit(), layout.PaperSize(), (int)layout.TopMargin(), end, layout.Model().IsDirty());
		do
		{
			bool isMinor = true;
			int next = AddUnits(layout.PrimaryUnit(), layout.PaperSource(), (int)layout.RightMargin(), current, layout.Model().IsDirty());
			if (next == nextMajor)
			{
				isMinor = false;
				nextMajor = AddUnits(layout.PrimaryUnit(), layout.PaperSize(), (int)layout.TopMargin(), nextMajor, layout.Model().IsDirty());
			}
			if (next >= nextMajor)
			{
				nextMajor = AddUnits(layout.PrimaryUnit(), layout.PaperSize(), (int)layout.TopMargin(), nextMajor, layout.Model().IsDirty());
			}
			float step = (float)(stepHeight * GetUnitDifference(unit, next, current, layout.Model().IsDirty()));
			if (layout.FitToPage())
			{
				position += step;
			}
			else
			{
				position -= step;
			}
			if (isMinor && position >= bounds.Y && position <= bounds.Y + bounds.Height)
			{
				DrawEdges(canvas, layout, reversed, x, position, bounds);
			}
			// Stops when AddUnits does not advance, which would otherwise loop forever at the same
			// position.
			if (next == current)
			{
				break;
			}
			current = next;
		}
		while (position >= bounds.Y && position <= bounds.Y + bounds.Height);
	}
}
