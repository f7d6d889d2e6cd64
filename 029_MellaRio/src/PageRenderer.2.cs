/*
 * Copies the layout and styling of a rendered page back onto a worksheet's plot area, legend,
 * title, four borders, cells, shapes and comments. RenderPage picks a metafile or bitmap pass from
 * the workbook options. Each pass uses a fresh CellRecordWriter to produce a page object, copies
 * its bounds and captions, then calls the Apply overloads to move colors, widths and alignments.
 * The surface of the rendered page is released in a finally block. Many positions are stored in a
 * 0..4000 space relative to the canvas, and cells are paired with rendered series by key through
 * the FindSegment and FindSeries lookups.
 */
using System.Drawing;

internal partial class PageRenderer
{
	internal void RenderPage(Worksheet2 sheet, bool flag)
	{
		// The workbook's UseMetafile option alone picks the pass; flag is passed through
		// unchanged.
		if (sheet.Workbook().Options().UseMetafile())
		{
			RenderWithMetafile(sheet, flag);
			return;
		}
		RenderWithBitmap(sheet, flag);
	}

	private void RenderWithBitmap(Worksheet2 sheet, bool flag)
	{
		// The writer is made per call and disposed by the using block; data starts null so the
		// finally block can tell whether rendering produced anything.
		using (CellRecordWriter writer = new CellRecordWriter(null))
		{
			ChartData data = null;
			try
			{
				data = writer.RenderBitmap(sheet);
				// A null result means nothing was rendered; the return still runs the finally
				// block and disposes the writer.
				if (data == null)
				{
					return;
				}
				Rectangle viewBounds = data.GetViewBounds();
				Rectangle outlineBounds = data.GetOutline().GetDisplayBounds();
				// When a redraw is needed, the outer plot bounds come from the outline's display
				// bounds instead of the view bounds; the inner bounds below use the outline in
				// both cases.
				if (data.NeedsRedraw())
				{
					sheet.PlotArea().SetBounds(outlineBounds.X, outlineBounds.Y, outlineBounds.Width, outlineBounds.Height);
				}
				else
				{
					sheet.PlotArea().SetBounds(viewBounds.X, viewBounds.Y, viewBounds.Width, viewBounds.Height);
				}
				sheet.PlotArea().SetInnerBounds(outlineBounds.X, outlineBounds.Y, outlineBounds.Width, outlineBounds.Height);
				Rectangle legendBounds = data.GetPrinter().GetLayout().GetDisplayBounds();
				Canvas2 legendArea = sheet.LegendArea();
				legendArea.SetBounds(legendBounds.X, legendBounds.Y, legendBounds.Width, legendBounds.Height);
				// Runs the AxisScale2 pass over all four borders first, so the AttributeSource and
				// alignment overloads below work on borders that already hold their converted unit
				// values.
				Apply(sheet, data);
				// Bottom and left borders take the two-argument AttributeSource overload, which
				// copies only properties the target marks as automatic; top and right take the
				// three-argument overload instead.
				Apply(sheet.BottomBorder(), (AttributeSource)data.GetRightSection());
				Apply(sheet.TopBorder(), data.GetTopSectionBase(), data.GetIsLocked());
				Apply(sheet.LeftBorder(), (AttributeSource)data.GetBottomSection());
				Apply(sheet.RightBorder(), data.GetBottomSectionBase(), data.GetIsLocked());
				TextBoxFormat title = sheet.TitleBox();
				if (title != null)
				{
					// A caption replaces the title label only when the title name is locked and
					// the caption is not empty, so an empty caption keeps the current label.
					if (title.GetNameLocked() && data.GetCaption().Text() != "")
					{
						title.SetLabel(data.GetCaption().Text());
					}
					// Bounds and offsets are set only when a non-empty label exists, whether it
					// came from the caption or was already there.
					if (title.BuildLabel() != null && title.BuildLabel() != "")
					{
						Rectangle baseBounds = data.GetCellStyles().GetLayout().GetBaseBounds();
						title.SetRelativeBounds(baseBounds.X, baseBounds.Y, baseBounds.Width, baseBounds.Height);
						Rectangle displayBounds = data.GetCellStyles().GetLayout().GetDisplayBounds();
						title.SetBounds(displayBounds.X, displayBounds.Y, displayBounds.Width, displayBounds.Height);
						((LayerState)title).SetOffsetX(displayBounds.X);
						title.SetOffsetY(displayBounds.Y);
					}
				}
				Apply(sheet.Cells(), data.GetPictures());
			}
			finally
			{
				// Runs on normal completion, early return or exception, and releases the surface
				// only if one was produced.
				if (data != null && data.GetSurface() != null)
				{
					data.GetSurface().Release();
				}
			}
		}
	}

	/// <summary>
	/// The section-to-border pairing is top to top, right to left, bottom to right and left to
	/// bottom.
	/// </summary>
	private void Apply(Worksheet2 sheet, ChartData data)
	{
		Apply(sheet.TopBorder(), data.GetTopSection());
		Apply(sheet.RightBorder(), data.GetLeftSection());
		Apply(sheet.BottomBorder(), data.GetRightSection());
		Apply(sheet.LeftBorder(), data.GetBottomSection());
	}

	private void Apply(CellProperties target, AxisScale2 scale)
	{
		// The unit is written before the shape check, so borders without a shape still get their
		// value.
		target.SetValue(UnitConverter2.Convert(scale.GetUnit()));
		TextBoxFormat shape = target.Shape();
		if (shape == null)
		{
			return;
		}
		if (shape.GetNameLocked() && scale.GetCaption().Text() != "")
		{
			shape.SetLabel(scale.GetCaption().Text());
		}
		if (shape.BuildLabel() != null && shape.BuildLabel() != "")
		{
			// Defaults are turned into a 0..4000 space with integer division, which truncates; for
			// example X 200 on a canvas 800 wide gives 200*4000/800 = 1000, and X 201 gives 1005
			// rather than 1005.0 rounded. A canvas width or height of zero would throw here.
			Rectangle relative = scale.GetFrame().GetLayout().defaultBounds;
			relative.X = relative.X * 4000 / scale.GetCanvas().GetWidth();
			relative.Y = relative.Y * 4000 / scale.GetCanvas().GetHeight();
			relative.Width = relative.Width * 4000 / scale.GetCanvas().GetWidth();
			relative.Height = relative.Height * 4000 / scale.GetCanvas().GetHeight();
			shape.SetRelativeBounds(relative.X, relative.Y, relative.Width, relative.Height);
			Rectangle display = scale.GetFrame().GetLayout().GetDisplayBounds();
			shape.SetBounds(display.X, display.Y, display.Width, display.Height);
			((LayerState)shape).SetOffsetX(display.X);
			shape.SetOffsetY(display.Y);
		}
	}

	private void RenderWithMetafile(Worksheet2 sheet, bool flag)
	{
		// Follows the same structure as the bitmap pass, with a PageRenderer2 in place of
		// ChartData.
		using (CellRecordWriter writer = new CellRecordWriter(null))
		{
			PageRenderer2 page = null;
			try
			{
				page = writer.RenderMetafile(sheet);
				if (page == null)
				{
					return;
				}
				Rectangle scaledBounds = page.ScaledBounds();
				Rectangle headerBounds = page.HeaderAccess().GetDisplayBounds();
				// For a supported page kind, the outer plot bounds are the header's display
				// bounds; otherwise they are the scaled page bounds.
				if (page.IsSupportedKind())
				{
					sheet.PlotArea().SetBounds(headerBounds.X, headerBounds.Y, headerBounds.Width, headerBounds.Height);
				}
				else
				{
					sheet.PlotArea().SetBounds(scaledBounds.X, scaledBounds.Y, scaledBounds.Width, scaledBounds.Height);
				}
				sheet.PlotArea().SetInnerBounds(headerBounds.X, headerBounds.Y, headerBounds.Width, headerBounds.Height);
				Rectangle legendBounds = page.OverlayAccess().GetEditor().GetDisplayBounds();
				Canvas2 legendArea = sheet.LegendArea();
				legendArea.SetBounds(legendBounds.X, legendBounds.Y, legendBounds.Width, legendBounds.Height);
				// These border pairings follow the bitmap pass: the top margin goes to the bottom
				// border, the left margin view to the top border, and so on.
				Apply(sheet.BottomBorder(), (AttributeSource)page.TopMargin());
				Apply(sheet.TopBorder(), page.LeftMarginView(), page.IsPrintable());
				Apply(sheet.LeftBorder(), (AttributeSource)page.BottomMargin());
				Apply(sheet.RightBorder(), page.RightMarginView(), page.IsPrintable());
				// Runs only for supported page kinds; ApplyShapeMetrics checks this itself.
				ApplyShapeMetrics(sheet, page);
				TextBoxFormat title = sheet.TitleBox();
				if (title != null)
				{
					if (title.GetNameLocked() && page.ScrollBarView().Text() != "")
					{
						title.SetLabel(page.ScrollBarView().Text());
					}
					if (title.BuildLabel() != null && title.BuildLabel() != "")
					{
						// Unlike the bitmap pass, the title's relative bounds are taken from the
						// editor's base bounds without scaling, and no offsets are set.
						Rectangle baseBounds = page.ScrollBar().GetEditor().GetBaseBounds();
						title.SetRelativeBounds(baseBounds.X, baseBounds.Y, baseBounds.Width, baseBounds.Height);
						Rectangle displayBounds = page.ScrollBar().GetEditor().GetDisplayBounds();
						title.SetBounds(displayBounds.X, displayBounds.Y, displayBounds.Width, displayBounds.Height);
					}
				}
				ApplyAxisLayout(sheet.TopBorder(), page.LeftMargin());
				ApplyAxisLayout(sheet.RightBorder(), page.RightMargin());
				ApplyAxisLayout(sheet.BottomBorder(), page.TopMargin());
				ApplyAxisLayout(sheet.LeftBorder(), page.BottomMargin());
				Apply(sheet, page);
			}
			finally
			{
				if (page != null && page.GetSurface() != null)
				{
					page.GetSurface().Release();
				}
			}
		}
	}

	/// <summary>
	/// Does the same work as the AxisScale2 overload except that it writes no unit value and sets
	/// no offsets.
	/// </summary>
	private void ApplyAxisLayout(CellProperties target, AxisScale3 scale)
	{
		TextBoxFormat shape = target.Shape();
		if (shape == null)
		{
			return;
		}
		if (shape.GetNameLocked() && scale.GetCaption().Text() != "")
		{
			shape.SetLabel(scale.GetCaption().Text());
		}
		if (shape.BuildLabel() != null && shape.BuildLabel() != "")
		{
			Rectangle relative = scale.GetFrame().GetEditor().BaseBounds;
			relative.X = relative.X * 4000 / scale.GetCanvas().GetWidth();
			relative.Y = relative.Y * 4000 / scale.GetCanvas().GetHeight();
			relative.Width = relative.Width * 4000 / scale.GetCanvas().GetWidth();
			relative.Height = relative.Height * 4000 / scale.GetCanvas().GetHeight();
			shape.SetRelativeBounds(relative.X, relative.Y, relative.Width, relative.Height);
			Rectangle display = scale.GetFrame().GetEditor().GetDisplayBounds();
			shape.SetBounds(display.X, display.Y, display.Width, display.Height);
		}
	}

	private void Apply(CellProperties target, AttributeSource source, bool printable)
	{
		// The indent is written only when the target has one and either its validation value is
		// zero or the source is vertical.
		if (target.Validation() == 0 || source.Orientation() == Orientation2.Vertical)
		{
			if (target.HasIndent())
			{
				target.SetValue(source.IndentValue());
			}
		}
		target.SetValue(source.HorizontalValue());
		// For any non-horizontal orientation, the horizontal and vertical scales are also mapped
		// to alignments; the vertical value itself is written in both branches.
		if (source.Orientation() != Orientation2.Horizontal)
		{
			target.SetValue((object)source.VerticalValue());
			target.WriteValue(ToAlignment(source.HorizontalScale()));
			target.SetAlignment(ToAlignment(source.VerticalScale()));
		}
		else
		{
			target.SetValue((object)source.VerticalValue());
		}
		target.WriteValue(source.WrapValue());
		target.SetRotation((object)source.RotationValue());
		// Reading-order alignment is applied only to non-horizontal sources, after wrap and
		// rotation.
		if (source.Orientation() != Orientation2.Horizontal)
		{
			target.SetValue(ToAlignment(source.ReadingScale()));
		}
	}

	/// <summary>
	/// The auto-format flag is copied first, and each later property is overwritten only where the
	/// target reports that property as automatic, so manual settings survive.
	/// </summary>
	private void Apply(CellProperties target, AttributeSource source)
	{
		target.SetAutoFormat(source.AutoFormat());
		if (target.IsHorizontalAuto())
		{
			target.SetValue(source.HorizontalValue());
		}
		if (target.IsVerticalAuto())
		{
			target.SetValue((object)source.VerticalValue());
		}
		if (target.IsWrapAuto())
		{
			target.WriteValue(source.WrapValue());
		}
		if (target.IsRotationAuto())
		{
			target.SetRotation((object)source.RotationValue());
		}
	}

	/// <summary>
	/// Fast path: when the item stored at position index already carries that index, it is returned
	/// without a search. Otherwise it falls back to a binary search by key over the whole
	/// collection. An empty collection returns null for any non-negative index.
	/// </summary>
	private DataSeries2 FindSegment(SegmentCollection segments, int index)
	{
		if (index >= segments.Count)
		{
			return null;
		}
		DataSeries2 candidate = segments.ItemAt(index);
		if (candidate.GetIndex() == index)
		{
			return candidate;
		}
		return FindSegment(segments, index, 0, segments.Count - 1);
	}

	/// <summary>
	/// Binary search over an inclusive range whose keys must rise with position. It checks both
	/// ends and the middle, then recurses into the half that remains, excluding the endpoints
	/// already checked. For keys [0,2,5,7,9] and index 7, the middle (position 2, key 5) is
	/// smaller, so it recurses on positions 3..3 and finds key 7. Index 6 fails the same way and
	/// returns null.
	/// </summary>
	private DataSeries2 FindSegment(SegmentCollection segments, int index, int first, int last)
	{
		int span = last - first;
		if (span == 0)
		{
			DataSeries2 only = segments.ItemAt(first);
			if (index != only.GetKey())
			{
				return null;
			}
			return only;
		}
		if (span == 1)
		{
			DataSeries2 lower = segments.ItemAt(first);
			DataSeries2 upper = segments.ItemAt(last);
			if (index == lower.GetKey())
			{
				return lower;
			}
			if (index == upper.GetKey())
			{
				return upper;
			}
			return null;
		}
		DataSeries2 low = segments.ItemAt(first);
		DataSeries2 high = segments.ItemAt(last);
		// Keys above the last key, or below the first key, cannot be in the range, so these cases
		// end the search early.
		if (index > high.GetKey())
		{
			return null;
		}
		if (index == high.GetKey())
		{
			return high;
		}
		if (index <= low.GetKey())
		{
			if (index != low.GetKey())
			{
				return null;
			}
			return low;
		}
		int middle = (last + first) / 2;
		DataSeries2 center = segments.ItemAt(middle);
		if (index <= center.GetKey())
		{
			if (index == center.GetKey())
			{
				return center;
			}
			// If the middle is next to first, no unchecked items lie between them, so the key is
			// absent.
			if (middle - first == 1)
			{
				return null;
			}
			return FindSegment(segments, index, first + 1, middle - 1);
		}
		if (last - middle == 1)
		{
			return null;
		}
		return FindSegment(segments, index, middle + 1, last - 1);
	}

	/// <summary>
	/// Unlike the integer scaling elsewhere, this rounds half up for non-negative values; for
	/// example X 250 on a sink 3000 wide gives 333.33 + 0.5, which is 333.
	/// </summary>
	private Rectangle ToRelative(Rectangle bounds, CellSink2 sink)
	{
		Rectangle result = Rectangle.Empty;
		result.X = (int)(bounds.X * 4000f / sink.GetWidth() + 0.5);
		result.Y = (int)(bounds.Y * 4000f / sink.GetHeight() + 0.5);
		result.Width = (int)(bounds.Width * 4000f / sink.GetWidth() + 0.5);
		result.Height = (int)(bounds.Height * 4000f / sink.GetHeight() + 0.5);
		return result;
	}

	private void ApplyShapeMetrics(Worksheet2 sheet, PageRenderer2 page)
	{
		// Only supported page kinds carry header metrics; others leave the sheet's shapes
		// untouched.
		if (!page.IsSupportedKind())
		{
			return;
		}
		OutlineStyle shapes = sheet.Shapes();
		HsvColorPicker header = page.HeaderStyle();
		shapes.Width = (int)(header.GetHuePosition() * 4000f / page.ContentWidth() + 0.5);
		// Height subtracts half of the opacity value before scaling; for example saturation 100
		// and opacity 20 on content height 400 give (100 - 10) * 4000 / 400 = 900.
		shapes.Height = (int)((header.GetSaturation() - header.GetOpacity() / 2f) * 4000f / page.ContentHeight() + 0.5);
		shapes.Padding = (int)(header.GetValue() * 4000f / page.ContentWidth() + 0.5);
		shapes.Offset = (int)(header.GetOpacity() * 4000f / page.ContentHeight() + 0.5);
		shapes.Spacing = (int)(header.GetAlpha() * 4000f / page.ContentWidth() + 0.5);
	}

	private Alignment3 ToAlignment(ScaleInfo scale)
	{
		// Every value other than Middle and Far, including unknown ones, maps to Near.
		switch (scale)
		{
		case ScaleInfo.Middle:
			return Alignment3.Center;
		case ScaleInfo.Far:
			return Alignment3.Far;
		default:
			return Alignment3.Near;
		}
	}

	internal void RenderPageOnly(Worksheet2 sheet)
	{
		// Only full rendering mode runs the layout pass; every other mode does nothing.
		if (sheet.Rendering() == AlignmentMode2.Full)
		{
			RenderLayout(sheet);
		}
	}

	private void RenderLayout(Worksheet2 sheet)
	{
		using (CellRecordWriter writer = new CellRecordWriter(null))
		{
			writer.licenseChecked = true;
			PageRenderer2 page = null;
			try
			{
				page = writer.RenderMetafile(sheet);
				// Called before the null check because the overload returns at once on a null
				// page.
				Apply(sheet, page);
				// When the header is not auto-sized and the page is dirty, the outline is cleared
				// to an empty label and zero bounds, and the plot area is reset from the page.
				if (page != null && !page.HeaderAccess().AutoSize() && page.IsDirty())
				{
					sheet.Outline().SetLabel("");
					sheet.Outline().SetBounds(0, 0, 0, 0);
					Rectangle bounds = page.ScaledBounds();
					sheet.PlotArea().SetBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
					bounds = page.HeaderAccess().GetDisplayBounds();
					sheet.PlotArea().SetInnerBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
				}
			}
			finally
			{
				if (page != null && page.GetSurface() != null)
				{
					page.GetSurface().Release();
				}
			}
		}
	}

	private void Apply(Worksheet2 sheet, PageRenderer2 page)
	{
		if (page == null)
		{
			return;
		}
		// The layout code decides whether the plot-area lock step and the shape and comment
		// styling on the lines after the early return run.
		bool numeric = SegmentCollection2.IsNumericCode(sheet.Layout());
		Apply((LayerState)sheet.Filter(), page.Display(), sheet);
		Apply((LayerState)sheet.PlotArea(), page.HeaderAccess(), sheet);
		Apply((LayerState)sheet.LegendArea(), page.OverlayAccess().GetEditor(), sheet);
		// The outline is styled only when a title box exists.
		if (sheet.TitleBox() != null)
		{
			Apply((LayerState)sheet.Outline(), page.ScrollBar().GetEditor(), sheet);
		}
		Apply(sheet.TopBorder(), page.LeftMargin());
		Apply(sheet.RightBorder(), page.RightMargin());
		Apply(sheet.BottomBorder(), page.TopMargin());
		Apply(sheet.LeftBorder(), page.BottomMargin());
		Apply(sheet.Cells(), page.Sheets(), page);
		if (!numeric)
		{
			return;
		}
		// A lock state of zero is moved to Manual after styling.
		if (sheet.PlotArea().GetAnimator().GetLockState() == 0)
		{
			sheet.PlotArea().GetAnimator().SetLockState(LockState.Manual);
		}
		Apply((Animator)sheet.Shapes(), page.FooterStyle().GetSaturationPicker());
		Apply(sheet.Shapes().GetLayer(), page.FooterStyle().GetHueBar(), sheet);
		Apply((Animator)sheet.Comments(), page.FormatterAccess().GetColorSource());
		Apply(sheet.Comments().GetLayer(), page.FormatterAccess().GetLineSource(), sheet);
	}

	private void Apply(LayerState layer, CellEditor editor, Worksheet2 sheet)
	{
		Apply(layer.GetAnimator(), editor.Editor());
		Apply(layer.GetBindingTracker(), editor.Layout(), sheet);
	}

	/// <summary>
	/// Does nothing unless the animator's lock state is zero. Gradient, texture and picture
	/// brushes, and brushes with an empty color, have their fill mode set to None instead of
	/// passing a color.
	/// </summary>
	private void Apply(Animator animator, BrushFactory brush)
	{
		if (animator.GetLockState() != 0)
		{
			return;
		}
		switch (brush.GetKind())
		{
		case ShapeKind.LinearGradient:
		case ShapeKind.RadialGradient:
		case ShapeKind.PathGradient:
		case ShapeKind.Texture:
		case ShapeKind.Picture:
			brush.SetFillMode(FillMode3.None);
			return;
		}
		Color color = brush.GetColor();
		if (color.IsEmpty)
		{
			brush.SetFillMode(FillMode3.None);
			return;
		}
		animator.SetColor(brush.GetColor());
	}

	/// <summary>
	/// Runs only when the style's color state is zero. An empty color becomes ColorType.None and
	/// stops. Otherwise the color is copied, and the pen width is converted from pixels to points
	/// unless the width is fixed or zero; for example 2 px at 96 DPI gives 2*72/96 = 1.5.
	/// </summary>
	private void Apply(StyleSource2 style, CanvasSurface surface, Worksheet2 sheet)
	{
		if (style.GetColorState() != 0)
		{
			return;
		}
		Color color = surface.GetColor();
		if (color.IsEmpty)
		{
			style.SetColor(ColorType.None);
			return;
		}
		style.SetColor(surface.GetColor());
		if (style.IsWidthFixed())
		{
			return;
		}
		if (surface.GetPen().GetWidth() == 0d)
		{
			return;
		}
		style.SetWidth(surface.GetPen().GetWidth() * 72d / sheet.Workbook().Dpi());
	}

	private void Apply(ShapeFormat format, StyleSource source)
	{
		// The kind is converted and applied only when the format has none yet.
		if (format.Kind() == 0)
		{
			format.ApplyKind(UnitConverter2.Convert(source.GetKind()));
		}
		Apply(format.LineFormat(), source.GetBrush());
		Apply(format.FillFormat(), source.GetPen(), format.OwnerSettings());
	}

	private void Apply(CellProperties target, AxisScale3 scale)
	{
		// Scales without a layout leave the target untouched.
		if (!scale.HasLayout())
		{
			return;
		}
		// Each styled shape or comment with a lock state of zero is marked Manual after styling.
		if (target.Shape() != null)
		{
			Apply((LayerState)target.ShapeValue(), scale.GetFrame().GetEditor(), target.Sheet());
			if (target.ShapeValue().GetAnimator().GetLockState() == 0)
			{
				target.ShapeValue().GetAnimator().SetLockState(LockState.Manual);
			}
		}
		if (target.GetCommentHost() != null)
		{
			Apply((LayerState)target.Comment(), scale.GetLabels().GetLayout(), target.Sheet());
			if (target.Comment().GetAnimator().GetLockState() == 0)
			{
				target.Comment().GetAnimator().SetLockState(LockState.Manual);
			}
		}
		Apply(target.Border(), scale.GetFill(), target.Sheet());
		Apply(target.LineBorder(), scale.GetLine(), target.Sheet());
		// The line border and the outline border are both styled from the scale's line.
		Apply(target.OutlineBorder(), scale.GetLine(), target.Sheet());
	}

	private void Apply(CellList cells, SegmentCollection segments, PageRenderer2 page)
	{
		for (int cellIndex = 0; cellIndex < cells.Count; cellIndex++)
		{
			SheetCell cell = cells[cellIndex];
			// Cells are paired with series by the cell's own index; cells without a matching
			// series are skipped.
			DataSeries2 series = FindSegment(segments, cell.Index());
			if (series == null)
			{
				continue;
			}
			cell.SetVisible(series.IsVisible());
			// Element, font and format styles are skipped for border-kind cells, but their point
			// regions and borders are still processed.
			if (!SegmentCollection2.IsBorderKind(cell.ValueToken()))
			{
				Apply(cell.ChartElement(), series.GetElementStyle());
				Apply(cell.FontBase(), series.GetFontStyle(), cells.Sheet());
				Apply(cell.CellFormat(), series.GetFormatStyle());
			}
			for (int pointIndex = 0; pointIndex < series.GetPoints().Count; pointIndex++)
			{
				DataPoint point = series.GetPointList().ItemAt(pointIndex);
				// Regions and points are paired by position, and a null on either side skips that
				// point.
				Region2 region = cell.Validation()[pointIndex];
				if (region == null || point == null)
				{
					continue;
				}
				region.SetPosition(point.GetPosition());
				region.SetSize(point.GetSize());
				// Point bounds are scaled into the 0..4000 space against the series canvas and
				// truncated by the int casts.
				float x = point.GetBounds().X * 4000f / series.GetCanvas().GetWidth();
				float y = point.GetBounds().Y * 4000f / series.GetCanvas().GetHeight();
				float width = point.GetBounds().Width * 4000f / series.GetCanvas().GetWidth();
				float height = point.GetBounds().Height * 4000f / series.GetCanvas().GetHeight();
				region.SetPosition((int)x, (int)y);
				region.SetSize((int)width, (int)height);
				// Fill, line and shadow are applied only when the region already has one of them,
				// or when the cell is of border kind.
				if (region.ExistingFill() != null || region.ExistingLine() != null || region.ExistingShadow() != null || SegmentCollection2.IsBorderKind(cell.ValueToken()))
				{
					Apply(region.Fill(), point.GetFillSource());
					Apply(region.Line(), point.GetLineSource(), cells.Sheet());
					Apply(region.Shadow(), point.GetShadowSource());
				}
				if (point.GetTextFrame().HasBounds())
				{
					Rectangle bounds = point.GetTextFrame().GetEditor().BaseBounds;
					// The text frame grows by Padding on top and bottom always, and on left and
					// right only when horizontal padding is flagged; for example with Padding 2, a
					// height of 20 becomes 24, starting 2 higher.
					if (point.GetTextFrame().IsHorizontalPadded())
					{
						bounds.X -= CellTextRenderer.Padding;
						bounds.Width += 2 * CellTextRenderer.Padding;
					}
					bounds.Y -= CellTextRenderer.Padding;
					bounds.Height += 2 * CellTextRenderer.Padding;
					// The page is used as the sink, so these bounds are relative to the page, not
					// to the series canvas.
					Rectangle relative = ToRelative(bounds, (CellSink2)page);
					region.GetFrame().SetRelativeBounds(relative.X, relative.Y, relative.Width, relative.Height);
					Rectangle visibleBounds = point.GetTextFrame().GetEditor().VisibleBounds;
					Rectangle visible = ToRelative(visibleBounds, (CellSink2)page);
					region.GetFrame().SetBounds(visible.X, visible.Y, visible.Width, visible.Height);
				}
			}
			// Borders are paired with the series border list by position; a null frame skips that
			// border.
			for (int borderIndex = 0; borderIndex < cell.Borders().Count; borderIndex++)
			{
				CellRecord border = cell.Borders()[borderIndex];
				ItemFrame frame = series.GetBorderList().ItemAt(borderIndex);
				if (frame != null)
				{
					Apply((StyleSource2)border, frame.GetStyle(), cells.Sheet());
				}
			}
		}
	}

	private void Apply(LayerState layer, CellLayout layout, Worksheet2 sheet)
	{
		Apply(layer.GetAnimator(), layout.BorderPainter());
		Apply(layer.GetBindingTracker(), layout.ShadowPainter(), sheet);
	}

	/// <summary>
	/// Follows the BrushFactory overload's rules without the brush-kind check: it acts only at lock
	/// state zero, and an empty color sets the mode to None.
	/// </summary>
	private void Apply(Animator animator, ColorSwatch swatch)
	{
		if (animator.GetLockState() != 0)
		{
			return;
		}
		Color color = swatch.GetColor();
		if (color.IsEmpty)
		{
			swatch.SetMode(FillMode3.None);
			return;
		}
		animator.SetColor(swatch.GetColor());
	}

	/// <summary>
	/// Follows the CanvasSurface overload, taking the color and line width from the series.
	/// </summary>
	private void Apply(StyleSource2 style, DataSeries series, Worksheet2 sheet)
	{
		if (style.GetColorState() != 0)
		{
			return;
		}
		Color color = series.GetColor();
		if (color.IsEmpty)
		{
			style.SetColor(ColorType.None);
			return;
		}
		style.SetColor(series.GetColor());
		if (style.IsWidthFixed())
		{
			return;
		}
		if (series.GetLine().GetWidth() == 0d)
		{
			return;
		}
		style.SetWidth(series.GetLine().GetWidth() * 72d / sheet.Workbook().Dpi());
	}

	private void Apply(ShapeFormat format, LineStyleSource source)
	{
		if (format.Kind() == 0)
		{
			format.ApplyKind(UnitConverter2.Convert(source.GetKind()));
		}
		Apply(format.LineFormat(), source.GetBrush());
		Apply(format.FillFormat(), source.GetPen(), format.OwnerSettings());
	}

	/// <summary>
	/// Follows the segment loop but has no border-kind handling, no text-frame bounds and no border
	/// records; the fill, line and shadow step depends only on what already exists on the region.
	/// </summary>
	private void Apply(CellList cells, SeriesCollection seriesList)
	{
		for (int cellIndex = 0; cellIndex < cells.Count; cellIndex++)
		{
			SheetCell cell = cells[cellIndex];
			DataSeries3 series = FindSeries(seriesList, cell.Index());
			if (series == null)
			{
				continue;
			}
			cell.SetVisible(series.IsVisible());
			Apply(cell.ChartElement(), series.GetElementStyle());
			Apply(cell.FontBase(), series.GetFontStyle(), cells.Sheet());
			Apply(cell.CellFormat(), series.GetFormatStyle());
			for (int pointIndex = 0; pointIndex < series.GetPoints().Count; pointIndex++)
			{
				DataPoint3 point = series.GetPoints().ItemAt(pointIndex);
				Region2 region = cell.Validation()[pointIndex];
				if (region == null || point == null)
				{
					continue;
				}
				region.SetPosition(point.GetPosition());
				region.SetSize(point.GetSize());
				float x = point.GetBounds().X * 4000f / series.GetCanvas().GetWidth();
				float y = point.GetBounds().Y * 4000f / series.GetCanvas().GetHeight();
				float width = point.GetBounds().Width * 4000f / series.GetCanvas().GetWidth();
				float height = point.GetBounds().Height * 4000f / series.GetCanvas().GetHeight();
				region.SetPosition((int)x, (int)y);
				region.SetSize((int)width, (int)height);
				if (region.ExistingFill() != null || region.ExistingLine() != null || region.ExistingShadow() != null)
				{
					Apply(region.Fill(), point.GetFillSource());
					Apply(region.Line(), point.GetLineSource(), cells.Sheet());
					Apply(region.Shadow(), point.GetShadowSource());
				}
			}
		}
	}

	/// <summary>
	/// Follows the same lookup as FindSegment: a direct check at position index, then the binary
	/// search by key.
	/// </summary>
	private DataSeries3 FindSeries(SeriesCollection seriesList, int index)
	{
		if (index >= seriesList.Count)
		{
			return null;
		}
		DataSeries3 candidate = seriesList.ItemAt(index);
		if (candidate.GetIndex() == index)
		{
			return candidate;
		}
		return FindSeries(seriesList, index, 0, seriesList.Count - 1);
	}

	/// <summary>
	/// Follows the same rules as the segment search: keys must rise with position, and checked
	/// endpoints are excluded from each recursive range.
	/// </summary>
	private DataSeries3 FindSeries(SeriesCollection seriesList, int index, int first, int last)
	{
		int span = last - first;
		if (span == 0)
		{
			DataSeries3 only = seriesList.ItemAt(first);
			if (index != only.GetKey())
			{
				return null;
			}
			return only;
		}
		if (span == 1)
		{
			DataSeries3 lower = seriesList.ItemAt(first);
			DataSeries3 upper = seriesList.ItemAt(last);
			if (index == lower.GetKey())
			{
				return lower;
			}
			if (index == upper.GetKey())
			{
				return upper;
			}
			return null;
		}
		DataSeries3 low = seriesList.ItemAt(first);
		DataSeries3 high = seriesList.ItemAt(last);
		if (index > high.GetKey())
		{
			return null;
		}
		if (index == high.GetKey())
		{
			return high;
		}
		if (index <= low.GetKey())
		{
			if (index != low.GetKey())
			{
				return null;
			}
			return low;
		}
		int middle = (last + first) / 2;
		DataSeries3 center = seriesList.ItemAt(middle);
		if (index <= center.GetKey())
		{
			if (index == center.GetKey())
			{
				return center;
			}
			if (middle - first == 1)
			{
				return null;
			}
			return FindSeries(seriesList, index, first + 1, middle - 1);
		}
		if (last - middle == 1)
		{
			return null;
		}
		return FindSeries(seriesList, index, middle + 1, last - 1);
	}
}
