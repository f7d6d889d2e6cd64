/*
 * Copies formatting and layout from the sheet model (Sheet) into the output views (Output). The
 * node writers choose each style part from a per-level state, then the entry's own peeked value,
 * then the current record's default, and hand each part that is not null to the shared
 * WriteBorder, WriteTextRun, WriteRunProperties and WriteDrawingObject helpers. WriteRootInfo,
 * WriteItemProperties, WriteCollection and WriteContent each fill one area of Output: the header
 * band, the overlay, the axes and the data table. WriteElement does the per-axis copy, converting
 * enum values through Formatter.
 */
using System;

internal partial class EntryIndexer : IDisposable
{
    /// <summary>
    /// For border, text run and run properties, the entry's peeked value wins and the current
    /// record's getter is the fallback. A part that is null in both is skipped, so the target keeps
    /// its earlier value. The drawing object has no record fallback, and the highlight flag is
    /// written last from IsLocked.
    /// </summary>
    private void WriteNode(CellEntry entry, IWorkbookObject target)
    {
        ElementRecord border = entry.PeekRange() != null ? entry.PeekRange() : entry.CurrentRecord().GetLegend();
        if (border != null)
        {
            WriteBorder(border, target.GetController());
        }

        ShapeColorFormat textRun = entry.PeekFormatData() != null ? entry.PeekFormatData() : entry.CurrentRecord().GetPlotSpan();
        if (textRun != null)
        {
            WriteTextRun(textRun, target.GetBrushHost());
        }

        ShapeStyle7 runProperties = entry.PeekFormatProperties() != null ? entry.PeekFormatProperties() : entry.CurrentRecord().GetItemLabel();
        if (runProperties != null)
        {
            WriteRunProperties(runProperties, target.GetEventRouter());
        }

        CellFormat3 drawing = entry.PeekMergeRegion();
        if (drawing != null)
        {
            WriteDrawingObject(drawing, target.GetDrawingTarget(), entry.ValueKind());
        }

        target.SetIsHighlighted(entry.IsLocked);
    }

    /// <summary>
    /// Uses a three-tier fallback when the entry has state for this level. For example, if
    /// ResolveBounds() and PeekRange() both return null, the border comes from the record's
    /// GetLegend().
    /// </summary>
    private void WriteNodeAtLevel(CellEntry entry, IWorkbookObject target, int level)
    {
        TabState state = entry.TextRun().Find(level);
        if (state != null)
        {
            target.SetIsHighlighted(state.IsEnabled());
            // The cached height is written only while the level state is not ready, and it uses
            // the state's item count.
            if (!state.IsReady())
            {
                target.SetCachedHeight(state.ItemCount());
            }

            ElementRecord border = state.ResolveBounds() != null ? state.ResolveBounds() : entry.PeekRange();
            if (border == null)
            {
                border = entry.CurrentRecord().GetLegend();
            }

            if (border != null)
            {
                WriteBorder(border, target.GetController());
            }

            ShapeColorFormat textRun = state.ResolveAnchor() != null ? state.ResolveAnchor() : entry.PeekFormatData();
            if (textRun == null)
            {
                textRun = entry.CurrentRecord().GetPlotSpan();
            }

            if (textRun != null)
            {
                WriteTextRun(textRun, target.GetBrushHost());
            }

            ShapeStyle7 runProperties = state.FindAppearance() != null ? state.FindAppearance() : entry.PeekFormatProperties();
            if (runProperties == null)
            {
                runProperties = entry.CurrentRecord().GetItemLabel();
            }

            if (runProperties != null)
            {
                WriteRunProperties(runProperties, target.GetEventRouter());
            }

            // The drawing object has only two tiers here, state then entry, with no record
            // default.
            CellFormat3 drawing = state.CurrentAdapter() != null ? state.CurrentAdapter() : entry.PeekMergeRegion();
            if (drawing != null)
            {
                WriteDrawingObject(drawing, target.GetDrawingTarget(), entry.ValueKind());
            }
        }
        else
        {
            // With no state for this level, the parts are chosen exactly as in WriteNode; only the
            // highlight is written first instead of last.
            target.SetIsHighlighted(entry.IsLocked);

            ElementRecord border = entry.PeekRange();
            if (border == null)
            {
                border = entry.CurrentRecord().GetLegend();
            }

            if (border != null)
            {
                WriteBorder(border, target.GetController());
            }

            ShapeColorFormat textRun = entry.PeekFormatData();
            if (textRun == null)
            {
                textRun = entry.CurrentRecord().GetPlotSpan();
            }

            if (textRun != null)
            {
                WriteTextRun(textRun, target.GetBrushHost());
            }

            ShapeStyle7 runProperties = entry.PeekFormatProperties();
            if (runProperties == null)
            {
                runProperties = entry.CurrentRecord().GetItemLabel();
            }

            if (runProperties != null)
            {
                WriteRunProperties(runProperties, target.GetEventRouter());
            }

            CellFormat3 drawing = entry.PeekMergeRegion();
            if (drawing != null)
            {
                WriteDrawingObject(drawing, target.GetDrawingTarget(), entry.ValueKind());
            }
        }
    }

    private void WriteRootInfo()
    {
        // Style properties are written first. The header band's bottom and right edges are then
        // taken from the styled cell's pixel sizes.
        WriteStyleProperties(Sheet.RootNode(), Output.HeaderBandView());
        Output.HeaderBandView().SetBottom(Sheet.StyledCell.GetWidthPixels());
        Output.HeaderBandView().SetRight(Sheet.StyledCell.GetHeightPixels());
    }

    private void WriteItemProperties()
    {
        WriteStyleProperties(Sheet.OverlayNode(), Output.OverlayView());
        // Both bits of the mask must be set. For example, Flags 0x18 or 0x1C pass, while 0x08
        // alone does not, and the raw position is then copied.
        if ((Sheet.Flags & 24) == 24)
        {
            Output.OverlayView().SetLeft(Sheet.OverlayNode().GetLeftRaw());
            Output.OverlayView().SetTop(Sheet.OverlayNode().GetTopRaw());
            Output.OverlayView().SetBottom(Sheet.OverlayNode().GetBottom());
            Output.OverlayView().SetRight(Sheet.OverlayNode().GetRight());
        }

        // Read-only mirrors the overlay's collapsed state.
        Output.IsReadOnly(Sheet.OverlayNode().GetIsCollapsed());
        // When rendering a collapsed overlay that is not both auto-sized and fixed, the position
        // written above is overwritten with the Left/Top/Bottom/Right property values.
        if (CanRender && Sheet.OverlayNode().GetIsCollapsed()
            && (!Sheet.OverlayNode().GetIsAutoSized() || !Sheet.OverlayNode().GetIsFixedCore()))
        {
            // The auto-layout flag is cleared so that the explicit position written next is the one used.
            Output.OverlayView().SetChildContainer(false);
            Output.OverlayView().SetLeft(Sheet.OverlayNode().Left);
            Output.OverlayView().SetTop(Sheet.OverlayNode().Top);
            Output.OverlayView().SetBottom(Sheet.OverlayNode().Bottom);
            Output.OverlayView().SetRight(Sheet.OverlayNode().Right);
        }
    }

    private void WriteCollection()
    {
        // The four axes are written before the series scan, because the scan below may change the
        // alignment of the bar views.
        WriteElement(Sheet.PrimaryCategoryAxis(), Output.HorizontalBarView());
        WriteElement(Sheet.PrimaryValueAxis(), Output.ValueAxisView());
        WriteElement(Sheet.SecondaryCategoryAxis(), Output.VerticalBarView());
        WriteElement(Sheet.SecondaryValueAxis(), Output.SecondaryValueView());
        for (int index = 0; index < Sheet.SeriesList.Count; index++)
        {
            ChartOptions options = Sheet.SeriesList.ItemAt(index);
            // Only series whose Kind passes IsOleObject can change an alignment.
            if (!ShapeCollection2.IsOleObject(options.Kind()))
            {
                continue;
            }

            // An enabled series without shadow sets the vertical bar view to Both, and a disabled
            // one sets the horizontal view. Nothing resets the alignment, so one matching series
            // is enough.
            if (options.Enabled())
            {
                if (!options.Shadow())
                {
                    Output.VerticalBarView().SetAlignment(Alignment6.Both);
                }
            }
            else if (!options.Shadow())
            {
                Output.HorizontalBarView().SetAlignment(Alignment6.Both);
            }
        }

        // The series axis is written only when IsNumericToken accepts the sheet.
        if (IsNumericToken(Sheet))
        {
            WriteElement(Sheet.SeriesAxis(), Output.SeriesView());
        }
    }

    private void WriteElement(ChartElementFormat element, CellWriter2 writer)
    {
        writer.SetFilled(element.IsFilled());
        writer.SetName(element.Name);
        writer.SetVisible(element.IsVisible());
        // When not rendering, a Custom kind forces the element visible even if IsVisible()
        // returned false.
        if (!CanRender && element.Kind() == RowHeightMode.Custom)
        {
            writer.SetVisible(true);
        }

        if (element.BorderOrNull() != null)
        {
            WriteBorder(element.Border(), writer.BorderTarget());
        }

        writer.SetMarkerKind(Formatter.ToPhaseKind(element.Marker()));
        // Frame kinds are written only for a marker other than Auto. The first frame kind is
        // written only when FrameVisible() is false.
        if (element.Marker() != Precision2.Auto)
        {
            writer.BlackAndWhite(element.FrameVisible());
            if (!element.FrameVisible())
            {
                writer.SetFrameKind(Formatter.ToModeKind(element.Frame()));
            }

            writer.SetSecondFrameKind(Formatter.ToModeKind(element.SecondFrame()));
            writer.SetThirdFrameKind(Formatter.ToModeKind(element.ThirdFrame()));
        }

        writer.SetValueMode(Formatter.ToChannelKind(element.ValueMode2()));
        // Scale comes from the element in Fixed mode and is set to 1.0 when the mode is 0 and the
        // element is hidden. Otherwise the writer's scale is left as it was.
        if (element.ValueMode2() == ValueKind5.Fixed)
        {
            writer.SetScale(element.Scale());
        }
        else if (element.ValueMode2() == 0 && element.IsHidden())
        {
            writer.SetScale(1d);
        }

        writer.SetHidden(element.IsHidden());
        writer.SetBlurRadius(element.BlurRadius());
        writer.SetLocked(element.IsLocked());
        // Each optional value follows the same pattern: the flag is written first, and the value
        // is written only when the flag is false, after passing through RoundToFifteenDigits.
        writer.FitToPageEnabled(element.IsDefaultInternal());
        if (!element.IsDefaultInternal())
        {
            writer.SetWidth(RoundToFifteenDigits(element.Width()));
        }

        writer.ShowGridlinesEnabled(element.IsAutoSizeInternal());
        if (!element.IsAutoSizeInternal())
        {
            writer.SetMinimumSize(RoundToFifteenDigits(element.MinimumSize()));
        }

        writer.ZoomEnabled(element.HasAlternate2());
        if (!element.HasAlternate2())
        {
            // DateTime values become serial dates using the workbook's 1904-date setting. Any
            // other value is unboxed as double, so a boxed value of another type throws
            // InvalidCastException.
            if (element.AlternateValue() is DateTime)
            {
                writer.SetAlternateValue(FormatDetector.ToSerialDate((DateTime)element.AlternateValue(), Sheet.ptj().jvg().Document().Uses1904Dates()));
            }
            else
            {
                writer.SetAlternateValue(RoundToFifteenDigits((double)element.AlternateValue()));
            }
        }

        writer.CenterVertically(element.IsAutomaticInternal());
        if (!element.IsAutomaticInternal())
        {
            if (element.NumericValue() is DateTime)
            {
                writer.SetNumericValue(FormatDetector.ToSerialDate((DateTime)element.NumericValue(), Sheet.ptj().jvg().Document().Uses1904Dates()));
            }
            else
            {
                writer.SetNumericValue(RoundToFifteenDigits((double)element.NumericValue()));
            }
        }

        // With no line, the header kind is reset to the default TextAlign. Otherwise LineOrCreate
        // supplies the border.
        if (element.LineOrNull() == null)
        {
            writer.Header().Kind(default(TextAlign));
        }
        else
        {
            WriteBorder(element.LineOrCreate(), writer.Header());
        }

        if (element.SecondLineOrNull() == null)
        {
            writer.Footer().Kind(default(TextAlign));
        }
        else
        {
            WriteBorder(element.SecondLine(), writer.Footer());
        }

        // The title is written only when its text is neither null nor empty, or when it has rich
        // text.
        if (element.TextFormatOrNull() != null
            && ((element.TextFormat().GetText() != null && element.TextFormat().GetText() != "") || element.TextFormat().HasRichText()))
        {
            WriteCell(element.TextFormat(), writer.TitleTarget(), false);
        }

        // Fill, line, unit, header and column settings are copied only when the element reports
        // IsChanged().
        if (element.IsChanged())
        {
            writer.SetFillKind(Formatter.ToStyleKind(element.FillType()));
            writer.SetLineKind(Formatter.ToStyleKind(element.LineType()));
            writer.SetAlignment(Formatter.ToFillKind(element.Unit()));
            writer.SetHasHeader(element.HasHeader());
            // The column count is written only when the element has no header.
            if (!element.HasHeader())
            {
                writer.SetColumnCount(element.ColumnCount());
            }

            writer.SetColumnIndex(element.ColumnIndex());
            if (element.GlowOrNull() != null)
            {
                WriteCellStyle(element, element.Glow(), writer.Printer());
            }
        }

        // A LinkedSeries of 0 skips the page-break block entirely. Otherwise the position is set,
        // and the data labels are written only when the element is enabled.
        if (element.LinkedSeries() != 0)
        {
            writer.PageBreaks().SetPosition(Formatter.ToStatusCode(element.LinkedSeries()));
            if (element.IsEnabled())
            {
                writer.PageBreaks().SetVisible(true);
                WriteCellContent(element.DataLabels(), writer.PageBreaks());
            }
            else
            {
                writer.PageBreaks().SetVisible(false);
            }
        }
    }

    private void WriteContent()
    {
        // Without a data table, the flag is cleared and nothing else in the view is touched.
        if (!Sheet.HasDataTable())
        {
            Output.SetHasDataTable(false);
            return;
        }

        Output.SetHasDataTable(true);
        // The flag can be true while the table object is absent; in that case only the flag is
        // written.
        if (Sheet.DataTableOrNull() == null)
        {
            return;
        }

        BinaryPart table = Sheet.DataTable();
        IPropertyHolder holder = Output.DataTableView();
        holder.SetVisible(table.IsLocked);
        WriteStyleProperties(table, holder.Layout());
        holder.SetMode(Formatter.ToSideKind(table.Mode));
        holder.Layout().SetFixed(table.GetIsFixedCore());
        holder.Layout().SetHorizontalAuto(table.GetIsHorizontalAuto());
        holder.Layout().SetVerticalAuto(table.GetIsVerticalAuto());
        // Layout().IsEnabled() is read after the three layout setters above. When not rendering, a
        // Distributed table with a disabled layout under a fixed, auto-sized overlay gets
        // horizontal auto forced on.
        if (!CanRender && table.Mode == AlignmentKind.Distributed && !holder.Layout().IsEnabled()
            && Sheet.OverlayNode().GetIsFixedCore() && Sheet.OverlayNode().GetIsAutoSized())
        {
            holder.Layout().SetHorizontalAuto(true);
        }

        // Bottom and right are copied only for a table that is not fixed.
        if (!table.GetIsFixedCore())
        {
            holder.Layout().SetBottom(table.GetBottom());
            holder.Layout().SetRight(table.GetRight());
        }

        // WritePeekItems takes no arguments and is called only when the table has peek items.
        if (table.PeekItems() != null)
        {
            WritePeekItems();
        }
    }
}
