/*
 * Copies cell formatting, view and pane settings, border and axis-like property sets, and table
 * overlay settings from the `_workbook` model and individual cells into the matching targets
 * exposed by `_writer` or an `IDataPoint`. Per-cell methods pick each style piece from the most
 * specific source that has one: region, then cell, then the cell value's defaults. `WriteElement`
 * walks a property set recursively into its nested border, line, outline and comment sets. The
 * `_usePalette` flag, shared by several methods, switches which view, border and overlay values
 * get written.
 */
using System;

internal partial class CellRecordWriter : IDisposable
{
	/// <summary>
	/// Font, fill and format each come from the cell's own override when present, else from the
	/// cell value's defaults. Attributes have no fallback and are skipped when the cell has none.
	/// Shrink-to-fit is always written, even when every style piece is null.
	/// </summary>
	private void WriteNode(SheetCell cell, IDataPoint target)
	{
		StyleSource2 font = cell.FontOrNull() != null ? cell.FontOrNull() : cell.CellValue().GetFillFormat();
		if (font != null)
		{
			WriteShapeFormat(font, target.ShapeFormatTarget());
		}
		Animator fill = cell.ChartElementOrNull() != null ? cell.ChartElementOrNull() : cell.CellValue().GetEffects();
		if (fill != null)
		{
			WriteFillInfo(fill, target.FillTarget());
		}
		ShapeFormat format = cell.CellFormatOrNull() != null ? cell.CellFormatOrNull() : cell.CellValue().GetTextLayout();
		if (format != null)
		{
			WriteFontInfo(format, target.FontTarget());
		}
		AttributeSet attributes = cell.CommentsOrNull();
		if (attributes != null)
		{
			WriteStyledCell(attributes, target.StyleTarget(), cell.ValueToken());
		}
		target.SetShrinkToFit(cell.IsShrunk());
	}

	/// <summary>
	/// With no region at `index`, this writes the same values as `WriteNode`. With a region, each
	/// piece falls back region → cell → cell value. For example, a region with a null font on a
	/// cell with no font override writes `GetFillFormat()` of the cell value.
	/// </summary>
	private void WriteNodeAt(SheetCell cell, IDataPoint target, int index)
	{
		Region2 region = cell.Validation().GetRegion(index);
		if (region == null)
		{
			// Shrink-to-fit is written before the formats here, not after as in `WriteNode`, but
			// the value is the same.
			target.SetShrinkToFit(cell.IsShrunk());
			StyleSource2 font = cell.FontOrNull();
			if (font == null)
			{
				font = cell.CellValue().GetFillFormat();
			}
			if (font != null)
			{
				WriteShapeFormat(font, target.ShapeFormatTarget());
			}
			Animator fill = cell.ChartElementOrNull();
			if (fill == null)
			{
				fill = cell.CellValue().GetEffects();
			}
			if (fill != null)
			{
				WriteFillInfo(fill, target.FillTarget());
			}
			ShapeFormat format = cell.CellFormatOrNull();
			if (format == null)
			{
				format = cell.CellValue().GetTextLayout();
			}
			if (format != null)
			{
				WriteFontInfo(format, target.FontTarget());
			}
			AttributeSet attributes = cell.CommentsOrNull();
			if (attributes != null)
			{
				WriteStyledCell(attributes, target.StyleTarget(), cell.ValueToken());
			}
			// Returning here keeps the region path below from running with a null region.
			return;
		}
		target.SetShrinkToFit(region.ShrinkToFit());
		// The indent is only written when the region has a non-default one; otherwise the target
		// keeps whatever indent it already holds.
		if (!region.HasDefaultIndent())
		{
			target.SetIndent((float)region.Indent());
		}
		StyleSource2 regionFont = region.Font() != null ? region.Font() : cell.FontOrNull();
		if (regionFont == null)
		{
			regionFont = cell.CellValue().GetFillFormat();
		}
		if (regionFont != null)
		{
			WriteShapeFormat(regionFont, target.ShapeFormatTarget());
		}
		Animator regionFill = region.Fill() != null ? region.Fill() : cell.ChartElementOrNull();
		if (regionFill == null)
		{
			regionFill = cell.CellValue().GetEffects();
		}
		if (regionFill != null)
		{
			WriteFillInfo(regionFill, target.FillTarget());
		}
		ShapeFormat regionFormat = region.Format() != null ? region.Format() : cell.CellFormatOrNull();
		if (regionFormat == null)
		{
			regionFormat = cell.CellValue().GetTextLayout();
		}
		if (regionFormat != null)
		{
			WriteFontInfo(regionFormat, target.FontTarget());
		}
		// Unlike font, fill and format, attributes fall back only to the cell and never to the
		// cell value.
		AttributeSet regionAttributes = region.Attributes() != null ? region.Attributes() : cell.CommentsOrNull();
		if (regionAttributes != null)
		{
			WriteStyledCell(regionAttributes, target.StyleTarget(), cell.ValueToken());
		}
	}

	private void CopyState()
	{
		// The fit height and width are written after `WriteCellStyle` on the same pane settings,
		// so they win over anything it sets for height or width.
		WriteCellStyle((LayerState)_workbook.Filter(), _writer.PaneSettings());
		_writer.PaneSettings().SetHeight(_workbook.PageSetup().FitHeight());
		_writer.PaneSettings().SetWidth(_workbook.PageSetup().FitWidth());
	}

	private void WriteDisplayFlags()
	{
		WriteCellStyle((LayerState)_workbook.View(), _writer.ViewSettings());
		// Both bits of mask 24 (8 and 16) must be set. Flags of 8 give 8 & 24 = 8, which is not
		// 24, so the explicit offsets and size are skipped.
		if ((_workbook.Flags() & 24) == 24)
		{
			_writer.ViewSettings().SetLeft(_workbook.View().GetOffsetXRaw());
			_writer.ViewSettings().SetTop(_workbook.View().GetOffsetYRaw());
			_writer.ViewSettings().SetHeight(_workbook.View().GetHeight());
			_writer.ViewSettings().SetWidth(_workbook.View().GetWidth());
		}
		_writer.SetFrozen(_workbook.View().IsFrozen());
		// In palette mode, a frozen view that cannot present or is not queued gets its scroll
		// position and size. These overwrite any offset values written just above.
		if (_usePalette && _workbook.View().IsFrozen() && (!_workbook.View().CanPresent() || !_workbook.View().IsQueuedFlag()))
		{
			_writer.ViewSettings().SetTop(false);
			_writer.ViewSettings().SetLeft(_workbook.View().ScrollLeft());
			_writer.ViewSettings().SetTop(_workbook.View().ScrollTop());
			_writer.ViewSettings().SetHeight(_workbook.View().ScrollHeight());
			_writer.ViewSettings().SetWidth(_workbook.View().ScrollWidth());
		}
	}

	private void ProcessItems()
	{
		// The four side borders are always copied. The diagonal border is copied only when
		// `IsDelimiterChar` holds for the workbook.
		WriteElement(_workbook.TopBorder(), _writer.TopBorder());
		WriteElement(_workbook.BottomBorder(), _writer.BottomBorder());
		WriteElement(_workbook.RightBorder(), _writer.RightBorder());
		WriteElement(_workbook.LeftBorder(), _writer.LeftBorder());
		// Only group-kind shapes count. A visible one that does not snap to grid hides the right
		// border, and an invisible one hides the top border. Several matching shapes just repeat
		// the same hide.
		for (int i = 0; i < _workbook.Shapes.Count; i++)
		{
			ChartFormat shape = _workbook.Shapes[i];
			if (!SegmentCollection2.IsGroupKind(shape.GetShapeType()))
			{
				continue;
			}
			if (shape.GetVisible())
			{
				if (!shape.GetSnapToGrid())
				{
					_writer.RightBorder().SetOrientation(Orientation.Hidden);
				}
			}
			else if (!shape.GetSnapToGrid())
			{
				_writer.TopBorder().SetOrientation(Orientation.Hidden);
			}
		}
		if (IsDelimiterChar(_workbook))
		{
			WriteElement(_workbook.DiagonalBorder(), _writer.DiagonalBorder());
		}
	}

	/// <summary>
	/// The property set and its target are walked in parallel. The method recurses for the border,
	/// line, outline and hidden-comment sets, so nesting depth follows the source data.
	/// </summary>
	private void WriteElement(CellProperties properties, AttributeSource target)
	{
		target.SetCrossesAt(properties.IsMerged());
		target.SetValue(properties.Format);
		target.SetValue(properties.Style());
		// Outside palette mode, a Category kind also forces a true value onto the target.
		if (!_usePalette && properties.Kind() == ValueKind7.Category)
		{
			target.SetValue(true);
		}
		if (properties.BorderValue() != null)
		{
			WriteElement(properties.Border(), target.BorderTarget());
		}
		target.SetValue(UnitConverter2.ToExternal(properties.Validation()));
		// Brush values are written only when validation is not `Inherited`. The brush itself is
		// written only when it is not shared.
		if (properties.Validation() != AlignmentKind2.Inherited)
		{
			target.SetMaximum(properties.IsBrushShared());
			if (!properties.IsBrushShared())
			{
				target.SetValue(UnitConverter2.ToExternal(properties.Brush()));
			}
			target.SetOption(UnitConverter2.ToExternal(properties.ForegroundBrushValue()));
			target.SetMinimum(UnitConverter2.ToExternal(properties.BackgroundBrushValue()));
		}
		target.SetValue(UnitConverter2.ToExternal(properties.ScaleMode()));
		// A `Scaled` mode writes the stored scale. Mode `None` with auto-scale writes 1 instead,
		// and other modes write no scale.
		if (properties.ScaleMode() == ValueKind5.Scaled)
		{
			target.SetValue(properties.Scale());
		}
		else if (properties.ScaleMode() == ValueKind5.None && properties.IsAutoScale())
		{
			target.SetValue(1d);
		}
		target.SetOption(properties.IsAutoScale());
		target.SetOption(properties.Tolerance());
		target.SetMinimum(properties.IsHidden());
		target.SetAutoMinimum(properties.IsAutoMinimum());
		// Minimum and maximum are rounded and written only when they are not automatic.
		if (!properties.IsAutoMinimum())
		{
			target.SetMinimum(RoundToPrecision(properties.Minimum()));
		}
		target.SetAutoMaximum(properties.IsAutoMaximum());
		if (!properties.IsAutoMaximum())
		{
			target.SetMaximum(RoundToPrecision(properties.Maximum()));
		}
		target.SetAutoCrosses(properties.IsStartAuto());
		if (!properties.IsStartAuto())
		{
			// A `DateTime` start becomes a serial date under the document's 1904 setting. Any
			// other start must be a boxed `double`, because the cast below fails for other boxed
			// types.
			if (properties.StartValue() is DateTime)
			{
				target.SetCrossesAt(DateConverter.ToSerialDate((DateTime)properties.StartValue(), _workbook.Segments().GetOwner().Document().Settings().Calculation().Is1904DateSystem()));
			}
			else
			{
				target.SetCrossesAt(RoundToPrecision((double)properties.StartValue()));
			}
		}
		target.SetAutoEnd(properties.IsEndAuto());
		if (!properties.IsEndAuto())
		{
			if (properties.ReadValue() is DateTime)
			{
				target.SetEndValue(DateConverter.ToSerialDate((DateTime)properties.ReadValue(), _workbook.Segments().GetOwner().Document().Settings().Calculation().Is1904DateSystem()));
			}
			else
			{
				target.SetEndValue(RoundToPrecision((double)properties.ReadValue()));
			}
		}
		// A missing line or outline set explicitly sets fill mode `None`, so the target does not
		// keep an earlier fill.
		if (properties.LineBorderValue() != null)
		{
			WriteElement(properties.LineBorder(), target.LineTarget());
		}
		else
		{
			target.LineTarget().SetFillMode(FillMode3.None);
		}
		if (properties.OutlineBorderValue() != null)
		{
			WriteElement(properties.OutlineBorder(), target.OutlineTarget());
		}
		else
		{
			target.OutlineTarget().SetFillMode(FillMode3.None);
		}
		if (properties.Shape() != null)
		{
			// The shape is written only when it has non-empty text or is linked.
			if ((properties.ShapeValue().Text() != null && properties.ShapeValue().Text() != "") || properties.ShapeValue().IsLinked())
			{
				WriteCell(properties.ShapeValue(), target.ShapeTarget(), false);
			}
		}
		// Fill, pattern, line style, priority and index are written only when the property set
		// reports changes. Priority is written only when it is not the default.
		if (properties.HasChanges())
		{
			target.SetValue(UnitConverter2.ToExternal(properties.Fill()));
			target.SetOption(UnitConverter2.ToExternal(properties.Pattern()));
			target.SetValue(UnitConverter2.ToExternal(properties.LineStyleValue()));
			target.SetEndValue(properties.IsDefaultPriority());
			if (!properties.IsDefaultPriority())
			{
				target.SetValue(properties.Priority());
			}
			target.SetOption(properties.Index());
			if (properties.ExtraPattern() != null)
			{
				WriteCellProperties(properties, properties.PatternData(), target.PatternTarget());
			}
		}
		// A zero parent skips the comment target entirely. A hidden comment writes true and
		// recurses into the comment's own property set.
		if ((int)properties.Parent() != 0)
		{
			target.CommentTarget().SetValue(UnitConverter2.ToExternal(properties.Parent()));
			if (properties.IsCommentHidden())
			{
				target.CommentTarget().SetValue(true);
				WriteElement(properties.Comment(), target.CommentTarget());
			}
			else
			{
				target.CommentTarget().SetValue(false);
			}
		}
	}

	/// <summary>
	/// Without tables, only the false flag is written. With tables but a null `Tables()`, only the
	/// true flag is written and nothing from the canvas.
	/// </summary>
	private void WriteSettings()
	{
		if (!_workbook.HasTables())
		{
			_writer.SetHasTables(false);
			return;
		}
		_writer.SetHasTables(true);
		if (_workbook.Tables() == null)
		{
			return;
		}
		Canvas2 canvas = _workbook.Canvas();
		IOverlay overlay = _writer.Overlay();
		overlay.SetValue(canvas.Source());
		WriteCellStyle((LayerState)canvas, overlay.Settings());
		overlay.SetValue(UnitConverter2.ToExternal(canvas.BorderStyle()));
		overlay.Settings().SetLeft(canvas.IsQueuedFlag());
		overlay.Settings().SetHeight(canvas.IsPrimary());
		overlay.Settings().SetWidth(canvas.IsSecondary());
		if (!_usePalette)
		{
			BorderStyleKind borderStyle = canvas.BorderStyle();
			// Outside palette mode, a custom border on an unlocked overlay, with the view queued
			// and presentable, forces the height flag true. This replaces the `IsPrimary` value
			// written above.
			if (borderStyle == BorderStyleKind.Custom && !overlay.Settings().IsLocked() && _workbook.View().IsQueuedFlag() && _workbook.View().CanPresent())
			{
				overlay.Settings().SetHeight(true);
			}
		}
		// Numeric height and width are written only when the canvas is not queued. Cell output
		// through `WriteCells` happens only when the canvas has content.
		if (!canvas.IsQueuedFlag())
		{
			overlay.Settings().SetHeight(canvas.GetHeight());
			overlay.Settings().SetWidth(canvas.GetWidth());
		}
		if (canvas.Content() != null)
		{
			WriteCells();
		}
	}
}
