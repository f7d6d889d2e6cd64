/*
 * Paints a printed data table for a chart view: a header row of group labels, optional stacked
 * header levels, and one row per series with an optional key swatch, a name and formatted values.
 * DrawWorksheet reads the cachedSize that MeasureRowHeaders stores on each series group, and the
 * Margin that MeasureHeight sets on the label, so both measuring passes run before drawing.
 * Columns are equal slices of the table width, and when the X axis FitToPage flag is set, column
 * order is mirrored so index 0 lands on the right.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal struct SheetPrinter
{
	internal static void DrawWorksheet(Canvas A_0, CaptionLabel A_1, bool A_2)
	{
		// Nothing is drawn unless the owning view is printing, and drawing is also skipped when
		// the plot area reports HasValidBounds.
		if (!A_1.Owner().IsPrinting())
		{
			return;
		}
		if (A_1.Owner().GetPlotArea().HasValidBounds())
		{
			return;
		}
		ChartView spr = A_1.Owner();
		// The current hint is kept so that the same transparency check at the end can restore it
		// after antialiasing was forced for this table.
		TextRenderingHint textRenderingHint = spr.GetCanvas().TextRenderingHint();
		if (spr.GetChartArea().GetTextFlow().IsTransparent)
		{
			spr.GetCanvas().SetTextRenderingHint(TextRenderingHint.AntiAlias);
		}
		spr.GetChartType();
		bool flag = spr.GetXAxis().FitToPage();
		int x = A_1.bounds.X;
		int y = A_1.bounds.Y;
		int width = A_1.bounds.Width;
		// size holds row-header width and body height; rectangle is the header block (height =
		// body + Padding), destinationRect the row-header column plus body, starting size.Width
		// left of x, e.g. x=100, size.Width=40, width=300 spans 60 to 400.
		Size size = A_1.Size();
		int height = size.Height + A_1.Padding();
		SheetLayout2.MeasureContent(A_0, A_1.Owner().GetChartBorder());
		ArrayList arrayList = A_1.Children().OrderedElements(true, A_2);
		Rectangle rectangle = new Rectangle(x, y, width, height);
		Rectangle destinationRect = new Rectangle(x - size.Width, y + A_1.Padding(), width + size.Width, size.Height);
		if (A_1.IsUnderlined())
		{
			LineStyleRenderer.DrawRectangleOutline(A_0, rectangle, A_1.TextLayout());
			LineStyleRenderer.DrawRectangleOutline(A_0, destinationRect, A_1.TextLayout());
		}
		if (A_1.IsWrapped())
		{
			float num = destinationRect.Top;
			// Separators go only between rows, so Count-1 lines, each at the running sum of row
			// heights: heights 20, 25, 18 give lines at Top+20 and Top+45.
			for (int i = 0; i < arrayList.Count - 1; i++)
			{
				TextCell spr2 = (TextCell)arrayList[i];
				ChartSeriesGroup spr3 = spr2.get_SeriesGroup();
				num += spr3.cachedSize.Height;
				LineStyleRenderer.DrawLineCoords(A_0, destinationRect.Left, num, destinationRect.Right, num, A_1.TextLayout());
			}
		}
		int exp = spr.GetDataSeries().MaxChildCount();
		Font font = A_1.GetFont();
		Brush brush = new SolidBrush(A_1.ForeColor());
		try
		{
			// Column width is the table width split by the largest child count, e.g. 300 / 4 = 75
			// per column.
			float num2 = (float)width / (float)exp;
			for (int j = 0; j < exp; j++)
			{
				if (A_1.IsItalic())
				{
					float x1 = x + num2 * j;
					// Each column's left edge gets a tick through the header row, whose height is
					// Margin.
					LineStyleRenderer.DrawLineCoords(A_0, x1, rectangle.Top, x1, rectangle.Top + A_1.Margin(), A_1.TextLayout());
				}
				// Mirrored order: with exp 4, column j=0 shows group 3.
				int index = flag ? exp - j - 1 : j;
				// Columns past the available first-level groups get an empty label.
				string pos = (index > spr.GetDataSeries().FirstGroups().Count - 1) ? "" : ((TreeNode3)spr.GetDataSeries().FirstGroups()[index]).Value.ToString();
				// The label box is inset by PreferredWidth at the top and spans the rest of the
				// Margin-high header row.
				RectangleF rectangleF = new RectangleF(x + j * num2, (float)(y + A_1.PreferredWidth()), num2, (float)(A_1.Margin() - A_1.PreferredWidth()));
				StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
				stringFormat.LineAlignment = StringAlignment.Near;
				stringFormat.Alignment = StringAlignment.Center;
				A_0.DrawString(pos, font, brush, rectangleF, stringFormat);
			}
			ArrayList[] array = spr.GetDataSeries().FirstBuckets();
			if (array != null && array.Length > 0 && spr.GetDataSeries().FirstGroups().Count > 0)
			{
				ChartLayout layout = spr.GetXAxis();
				float levelSpacing = A_1.PreferredWidth();
				IList list = array[0];
				TreeNode3 first = (TreeNode3)list[0];
				string text = CellRenderer2.FormatValue(spr.RendererHost(), first.Value, first.GetName(), first.HasValue());
				TextMeasure.MeasureRotatedSizeBox(layout.Model().GetCanvas(), text, 0, font, new Size(width, A_1.Padding()), PatternKind.Center, PatternKind.Center);
				// Header levels start from the right edge when mirrored, since DrawHeaderLevels
				// then walks leftward.
				float start = flag ? rectangle.Right : rectangle.Left;
				DrawHeaderLevels(A_0, array, start, destinationRect.Top, levelSpacing, false, layout, (double)num2, A_1, PatternKind.Center, y, rectangle, false);
			}
			// num3 is the top of the current row and grows by each row's cached height after the
			// row is drawn.
			float num3 = destinationRect.Top;
			for (int k = 0; k < arrayList.Count; k++)
			{
				TextCell spr4 = (TextCell)arrayList[k];
				ChartSeriesGroup spr5 = spr4.get_SeriesGroup();
				PointF location = new PointF((destinationRect.Left + A_1.PreferredHeight()), num3 + A_1.PreferredWidth());
				float width2 = spr5.cachedSize.Width;
				float height2 = spr5.cachedSize.Height;
				if (A_1.Visible())
				{
					// The key is BaselineOffset in from the left, LineCount wide and ColumnCount
					// tall; the name is then shifted right and narrowed by the same amount so the
					// two do not overlap.
					RectangleF keyRect = new RectangleF((float)(destinationRect.Left + A_1.BaselineOffset()), num3 + A_1.PreferredWidth(), (float)A_1.LineCount(), A_1.ColumnCount());
					DrawCell(A_0, A_1, keyRect, spr5);
					location.X += A_1.BaselineOffset() + A_1.LineCount();
					width2 -= A_1.BaselineOffset() + A_1.LineCount();
				}
				string name = spr5.Name();
				RectangleF layoutRectangle = new RectangleF(location.X, location.Y, width2, height2);
				StringFormat stringFormat2 = new StringFormat(StringFormat.GenericTypographic);
				A_0.DrawString(name, font, brush, layoutRectangle, stringFormat2);
				for (int m = 0; m < spr5.GetValues().Count; m++)
				{
					// Vertical dividers are drawn between value cells only, never after the last
					// one.
					if (A_1.IsItalic() && m < spr5.GetValues().Count - 1)
					{
						float x2 = x + (m + 1) * num2;
						LineStyleRenderer.DrawLineCoords(A_0, x2, num3, x2, num3 + spr5.cachedSize.Height, A_1.TextLayout());
					}
					// Values are mirrored the same way as the header columns.
					int index2 = flag ? spr5.GetValues().Count - m - 1 : m;
					ShapeElement spr6 = spr5.GetValues().ItemAt(index2);
					// A pinned value leaves its cell blank, but later values keep their column
					// because m still advances.
					if (spr6.GetIsPinned())
					{
						continue;
					}
					string value = CellRenderer2.FormatValue(spr.RendererHost(), spr6.GetWidthValue(), spr6.GetSubtitleText(), spr6.GetIsEnabled());
					// The value cell loses PreferredWidth at top and bottom of the row height.
					RectangleF rectangleF3 = new RectangleF(x + m * num2, num3 + A_1.PreferredWidth(), num2, (spr5.cachedSize.Height - 2 * A_1.PreferredWidth()));
					StringFormat stringFormat3 = new StringFormat(StringFormat.GenericTypographic);
					stringFormat3.Alignment = StringAlignment.Center;
					stringFormat3.LineAlignment = StringAlignment.Near;
					A_0.DrawString(value, font, brush, rectangleF3, stringFormat3);
				}
				num3 += spr5.cachedSize.Height;
			}
		}
		finally
		{
			if (brush != null)
			{
				((IDisposable)brush).Dispose();
			}
		}
		if (spr.GetChartArea().GetTextFlow().IsTransparent)
		{
			spr.GetCanvas().SetTextRenderingHint(textRenderingHint);
		}
	}

	/// <summary>
	/// Draws a series group's key inside A_2: bar and column groups get a centered
	/// ColumnCount-sized square, filled and outlined with a dashed pen; other non-text groups get a
	/// full-width strip ColumnCount tall; text groups get a midline and an optional marker.
	/// </summary>
	internal static void DrawCell(Canvas A_0, CaptionLabel A_1, RectangleF A_2, ChartSeriesGroup A_3)
	{
		if (A_3.NextToken() == PatternKind2.Bar || A_3.NextToken() == PatternKind2.Column)
		{
			float size = A_1.ColumnCount();
			// Vertical centering: with A_2.Height 20 and size 10, the square starts 5 below A_2.Y.
			RectangleF rectangleF = new RectangleF(A_2.X, A_2.Y + (A_2.Height - size) / 2f, size, size);
			Brush brush = BrushFactory3.CreateBrush(A_3.GetErrorBars(), rectangleF);
			try
			{
				A_0.FillRectangle(brush, rectangleF);
			}
			finally
			{
				if (brush != null)
				{
					((IDisposable)brush).Dispose();
				}
			}
			Pen pen = LineStyleRenderer.CreateDashedPen(A_3.GetLineFormat());
			try
			{
				A_0.DrawRectangle(pen, rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
			}
			finally
			{
				if (pen != null)
				{
					pen.Dispose();
				}
			}
			return;
		}
		if (!A_3.IsTextType())
		{
			float height = A_1.ColumnCount();
			RectangleF rectangleF2 = new RectangleF(A_2.X, A_2.Y + A_2.Height / 2f - height / 2f, A_2.Width, height);
			BrushFactory3.FillRectangle(A_0, rectangleF2, A_3.GetErrorBars());
			LineStyleRenderer.DrawRectangleOutline(A_0, rectangleF2, A_3.GetLineFormat());
			return;
		}
		if (A_3.GetLineFormat().IsVisible())
		{
			float y = A_2.Y + A_2.Height / 2f;
			LineStyleRenderer.DrawLineCoords(A_0, A_2.X, y, A_2.X + A_2.Width, y, A_3.GetLineFormat());
		}
		if (A_3.GetMarker().GetStyle() == ImageFormat2.None)
		{
			return;
		}
		float x2 = A_2.X + A_2.Width / 2f;
		float y2 = A_2.Y + A_2.Height / 2f;
		float height2;
		// A marker size of 0 falls back to the row height times LineSpacingFactor.
		if (A_3.GetMarker().GetSize() == 0)
		{
			height2 = A_2.Height * SheetLayout2.LineSpacingFactor;
		}
		else
		{
			// The shape scale is converted with 72 / PageScale; if it fits within the scaled row
			// height, the marker's own size is used, otherwise the base height grows by the ratio
			// num5, capped at 1 so at most doubling, then is converted back by PageScale / 72 and
			// rounded to the nearest integer.
			int num4 = (int)(A_3.ShapePropertiesRef().Scale() * 72 / A_0.PageScale());
			if (num4 <= A_2.Height * SheetLayout2.LineSpacingFactor)
			{
				height2 = A_3.GetMarker().GetSize();
			}
			else
			{
				float num5 = num4 / A_3.GetChartView().GetChartArea().ComputeScale();
				if (num5 > 1f)
				{
					num5 = 1f;
				}
				height2 = A_2.Height * SheetLayout2.LineSpacingFactor * (1f + num5);
				height2 = (int)(height2 * A_0.PageScale() / 72f + 0.5);
			}
		}
		SheetLayout2.DrawMarkerShape(A_0, x2, y2, A_3.GetMarker(), height2, true);
	}

	/// <summary>
	/// For each level, the largest label size from MeasureItems fixes every box on that level; each
	/// node is centered over its leaf span (leaves × A_7), e.g. 3 leaves at 75 span 225, centered
	/// 112.5 past num2, or before it when FitToPage walks left. A_5 stacks levels downward below
	/// num, otherwise upward above it.
	/// </summary>
	private static void DrawHeaderLevels(Canvas A_0, ArrayList[] A_1, float A_2, float A_3, float A_4, bool A_5, ChartLayout A_6, double A_7, CaptionLabel A_8, PatternKind A_9, float A_10, Rectangle A_11, bool A_12)
	{
		ChartView spr = A_8.Owner();
		int rotation = 0;
		float num = A_3;
		SizeF pre = new SizeF((float)A_7, A_11.Height / 2f);
		for (int i = 0; i < A_1.Length; i++)
		{
			IList list = A_1[i];
			Size size = MeasureItems(A_0, list, rotation, A_8, pre);
			float num2 = A_2;
			for (int j = 0; j < list.Count; j++)
			{
				TreeNode3 spr2 = (TreeNode3)list[j];
				string text = CellRenderer2.FormatValue(spr.RendererHost(), spr2.Value, spr2.GetName(), spr2.HasValue());
				int leaves = CellRenderer3.CountLeaves(spr2);
				float num3 = (float)(leaves * A_7);
				float x = A_6.FitToPage() ? (num2 - num3 / 2f - size.Width / 2) : (num2 + num3 / 2f - size.Width / 2);
				float y = A_5 ? num : (num - size.Height);
				RectangleF rectangleF = new RectangleF(x, y, (float)size.Width, (float)size.Height);
				CellRenderer3.DrawAlignedText(A_0, Rectangle.Round(rectangleF), text, rotation, A_8.GetFont(), A_8.ForeColor(), PatternKind.Center, A_9);
				// With grid lines enabled, each node's starting boundary runs from A_10 to the
				// level line, with separators for its children.
				if (A_6.Model().GetRenderOptions().IsItalic())
				{
					LineStyleRenderer.DrawLineCoords(A_0, num2, A_10, num2, num, A_8.TextLayout());
					float bottom = A_5 ? (num + (A_4 + size.Height)) : (num - (A_4 + size.Height));
					DrawChildSeparators(A_0, spr2.Info, num2, A_10, bottom, A_5, A_6, A_7);
				}
				if (A_6.FitToPage())
				{
					num2 -= num3;
				}
				else
				{
					num2 += num3;
				}
			}
			// This closes the level with a boundary after its last node.
			if (A_6.Model().GetRenderOptions().IsItalic())
			{
				LineStyleRenderer.DrawLineCoords(A_0, num2, A_10, num2, num, A_8.TextLayout());
			}
			// The next level sits A_4 plus this level's label height further away.
			if (A_5)
			{
				num += A_4 + size.Height;
			}
			else
			{
				num -= A_4 + size.Height;
			}
		}
	}

	/// <summary>
	/// Width and height maxima are taken independently, so the result may be no single item's size;
	/// an empty list gives 0 by 0.
	/// </summary>
	internal static Size MeasureItems(Canvas A_0, IList A_1, int A_2, CaptionLabel A_3, SizeF A_4)
	{
		int num = 0;
		int num2 = 0;
		for (int i = 0; i < A_1.Count; i++)
		{
			TreeNode3 spr = (TreeNode3)A_1[i];
			string name = CellRenderer2.FormatValue(A_3.Owner().RendererHost(), spr.Value, spr.GetName(), spr.HasValue());
			Size size2 = TextMeasure.MeasureRotatedSize(A_0, name, A_2, A_3.GetFont(), A_4, PatternKind.Center, PatternKind.Center);
			if (num < size2.Width)
			{
				num = size2.Width;
			}
			if (num2 < size2.Height)
			{
				num2 = size2.Height;
			}
		}
		return new Size(num, num2);
	}

	private static void DrawChildSeparators(Canvas A_0, ItemList2 A_1, float A_2, float A_3, float A_4, bool A_5, ChartLayout A_6, double A_7)
	{
		float pre = A_2;
		// pre advances by each child's leaf span before drawing, so each line marks a child's end
		// edge.
		for (int num = 0; num < A_1.Count; num++)
		{
			TreeNode3 c = (TreeNode3)(object)A_1[num];
			int name = CellRenderer3.CountLeaves(c);
			float num2 = (float)(name * A_7);
			if (A_6.FitToPage())
			{
				pre -= num2;
			}
			else
			{
				pre += num2;
			}
			LineStyleRenderer.DrawLineCoords(A_0, pre, A_3, pre, A_4, A_6.Model().GetRenderOptions().TextLayout());
		}
	}

	/// <summary>
	/// Not printing yields 0 by 0 and stores nothing. The wrap limit is a third of A_2,
	/// integer-divided first (a width of 100 gives 33), minus the key width when the key is
	/// visible.
	/// </summary>
	internal static Size MeasureRowHeaders(Canvas A_0, CaptionLabel A_1, Rectangle A_2)
	{
		if (!A_1.Owner().IsPrinting())
		{
			return new Size(0, 0);
		}
		SizeF pre = new SizeF((float)(A_2.Width / 3), (float)(A_2.Height / 3));
		int num = A_1.LineCount();
		if (A_1.Visible())
		{
			pre.Width -= A_1.BaselineOffset() + num;
		}
		SizeF sizeF = new SizeF(0f, 0f);
		ElementCollection2 spr2 = A_1.Children();
		for (int num2 = 0; num2 < spr2.Count; num2++)
		{
			TextCell spr3 = spr2.FindByKey(num2);
			ChartSeriesGroup spr4 = spr3.get_SeriesGroup();
			string name = spr4.Name();
			SizeF sizeF2 = TextMeasure.MeasureWrappedText(A_0, name, A_1.GetFont(), pre);
			// Padding is 2 × PreferredHeight across and 2 × PreferredWidth down, and the key width
			// is added back so cachedSize covers the whole row header.
			sizeF2.Width += 2 * A_1.PreferredHeight();
			sizeF2.Height += 2 * A_1.PreferredWidth();
			if (A_1.Visible())
			{
				sizeF2.Width += A_1.BaselineOffset() + num;
			}
			spr4.cachedSize = new Size(DrawingUtils.RoundUp(sizeF2.Width), DrawingUtils.RoundUp(sizeF2.Height));
			if (sizeF.Width < sizeF2.Width)
			{
				sizeF.Width = sizeF2.Width;
			}
			// The total is the widest row by the summed row heights.
			sizeF.Height += sizeF2.Height;
		}
		return new Size(DrawingUtils.RoundUp(sizeF.Width), DrawingUtils.RoundUp(sizeF.Height));
	}

	internal static int MeasureHeight(Canvas A_0, CaptionLabel A_1, Rectangle A_2)
	{
		int num = 3;
		// The text from RecordTableEnumerator.b is measured to get a reference height that caps
		// header labels at two lines of it.
		Size size = TextMeasure.MeasureTextSize(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), A_1.GetFont());
		int num3 = 0;
		Font font = A_1.GetFont();
		ChartView spr = A_1.Owner();
		ArrayList aibd = spr.GetDataSeries().FirstGroups();
		ArrayList[] array = spr.GetDataSeries().FirstBuckets();
		float num4 = (float)A_2.Width / (float)aibd.Count;
		SizeF pre = new SizeF(num4, A_2.Height / 2f);
		Size size2 = new Size(0, 0);
		if (aibd.Count > 0)
		{
			for (int i = 0; i < aibd.Count; i++)
			{
				TreeNode3 spr2 = (TreeNode3)aibd[i];
				string name = CellRenderer2.FormatValue(A_1.Owner().RendererHost(), spr2.Value, spr2.GetName(), spr2.HasValue());
				Size size3 = TextMeasure.MeasureRotatedSize(A_0, name, 0, font, pre, PatternKind.Center, PatternKind.Center);
				if (size2.Width < size3.Width)
				{
					size2.Width = size3.Width;
				}
				if (size2.Height < size3.Height)
				{
					size2.Height = size3.Height;
				}
			}
		}
		else
		{
			size2 = TextMeasure.MeasureRotatedSize(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 0, font, pre, PatternKind.Center, PatternKind.Center);
		}
		if (size2.Height > size.Height * 2)
		{
			size2.Height = size.Height * 2;
		}
		// Margin becomes the header row height: label height plus PreferredWidth above and below,
		// e.g. 14 + 4 = 18.
		A_1.Margin(size2.Height + A_1.PreferredWidth() * 2);
		num3 += A_1.Margin();
		int num5 = 0;
		// Each header level adds its spacing and tallest label: two levels of height 12 with
		// PreferredWidth 2 give 18 + 4 + 24 = 46.
		if (array != null && array.Length > 0 && aibd.Count > 0)
		{
			num3 += A_1.PreferredWidth() * array.Length;
			for (int j = 0; j < array.Length; j++)
			{
				IList aibd2 = array[j];
				Size size4 = MeasureItems(A_0, aibd2, 0, A_1, pre);
				num5 += size4.Height;
			}
		}
		num3 += num5;
		return num3;
	}
}
