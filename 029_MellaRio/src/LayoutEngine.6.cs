/*
 * Lays out a pair of data points on a sheet preview by changing the plot bounds passed by
 * reference. When either point is scaled, it reserves grid space for both points and takes ratio
 * and spacing from a grouped or paired point. It then writes derived offsets and a scale factor
 * into the preview. Otherwise, if either point has labels, it caps header label sizes, and with
 * the overlay view enabled it insets the bounds by the largest label plus padding. Paths that
 * reach the end normalize the bounds and clamp each side to at least 15.
 */
using System;
using System.Drawing;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial struct LayoutEngine
{
    private static void ArrangeLabelPair(Canvas context, SheetPreview preview, DataPoint first, DataPoint second, ref Rectangle bounds)
    {
        if (first.IsScaled() || second.IsScaled())
        {
            TokenKind firstKind = first.GetKind();
            TokenKind secondKind = second.GetKind();
            int ratio = 75;
            int spacing = 100;
            // Both reservations run before the kind check, so bounds is adjusted even when neither
            // kind matches and the method only normalizes and returns.
            GridPainter.Reserve(preview, ref bounds, first);
            GridPainter.Reserve(preview, ref bounds, second);
            int size;
            if (firstKind == TokenKind.Grouped || secondKind == TokenKind.Grouped)
            {
                if (firstKind == TokenKind.Grouped)
                {
                    ratio = first.GetRatio();
                    spacing = first.GetSpacing();
                }
                // When both points are grouped, the second point's values win because this
                // assignment runs last.
                if (secondKind == TokenKind.Grouped)
                {
                    ratio = second.GetRatio();
                    spacing = second.GetSpacing();
                }
                // Percent units: two full sizes, two ratio-scaled sizes and the spacing share the
                // width. For example, width 600, ratio 100 and spacing 100 give 100*600/500 = 120;
                // integer division truncates.
                size = 100 * bounds.Width / (200 + 2 * ratio + spacing);
            }
            else if (firstKind == TokenKind.Paired || secondKind == TokenKind.Paired)
            {
                if (firstKind == TokenKind.Paired)
                {
                    ratio = first.GetRatio();
                    // Paired spacing is halved before use. For example, width 400, ratio 100 and
                    // raw spacing 200 give 100*400/(100+100+100) = 133.
                    spacing = first.GetSpacing() / 2;
                }
                if (secondKind == TokenKind.Paired)
                {
                    ratio = second.GetRatio();
                    spacing = second.GetSpacing() / 2;
                }
                size = 100 * bounds.Width / (100 + ratio + spacing);
            }
            else
            {
                MathHelper.Normalize(ref bounds);
                return;
            }

            int halfHeight = bounds.Height / 2;
            // A ratio above 100 makes Y the larger offset; it is capped at half the height and X
            // is derived back from it. For example, size 120, ratio 150 and height 200 give Y 180,
            // capped to 100, so X = 66.
            if (ratio > 100)
            {
                int offsetY = ratio * size / 100;
                preview.OffsetY(offsetY > halfHeight ? halfHeight : offsetY);
                preview.OffsetX(preview.OffsetY() * 100 / ratio);
            }
            else
            {
                // For example, size 120, ratio 75 and height 300 give X 120 and Y 90.
                preview.OffsetX(size > halfHeight ? halfHeight : size);
                preview.OffsetY((int)(preview.OffsetX() * ratio / 100f));
            }
            // For example, X 120 with spacing 100 gives a scale factor of 120.
            preview.ScaleFactor((int)(preview.OffsetX() * spacing / 100f));
            return;
        }

        // Bounds is left untouched here, neither normalized nor clamped.
        if (!first.HasLabels() && !second.HasLabels())
        {
            return;
        }

        // Labels may use a fifth of the preview width and its full height; for example, 500 wide
        // allows 100.
        SizeF labelArea = new SizeF(preview.Width() * 0.2f, (float)preview.Height());
        var rowBar = preview.GetRowHeaderBar();
        var columnBar = preview.GetColumnHeaderBar();
        // Hidden bars get no limits and are not measured.
        bool showRowLabels = rowBar.GetAlignment() != Alignment.Hidden;
        bool showColumnLabels = columnBar.GetAlignment() != Alignment.Hidden;

        if (preview.GetOverlayView().IsEnabled())
        {
            Size margin = Size.Empty;
            int rowPadding = 0;
            int columnPadding = 0;
            if (first.HasLabels() && showRowLabels)
            {
                rowBar.MaxLabelWidth = labelArea.Width;
                rowBar.MaxLabelHeight = labelArea.Height;
                Size sampleSize = TextMeasurer.MeasureString(context, CellsColor.b("", 13), rowBar.GetLabelStyle().GetFont());
                // Padding is half the measured width of a sample string in the bar's own font.
                rowBar.GetLabelStyle().Padding(sampleSize.Width / 2);
                rowPadding = rowBar.GetLabelStyle().Padding();
                for (int i = 0; i < rowBar.Values.Count; i++)
                {
                    string text = rowBar.Values[i].ToString();
                    Font font = rowBar.GetLabelStyle().GetFont();
                    int rotation = rowBar.GetLabelStyle().GetRotation();
                    Size labelSize = TextMeasurer.MeasureRotated(preview.GetContext(), text, rotation, font, labelArea, TextAlignment.Center, TextAlignment.Center);
                    // Width and height maxima are tracked separately across both bars, so they may
                    // come from different labels.
                    if (labelSize.Width > margin.Width)
                        margin.Width = labelSize.Width;
                    if (labelSize.Height > margin.Height)
                        margin.Height = labelSize.Height;
                }
            }
            if (second.HasLabels() && showColumnLabels)
            {
                columnBar.MaxLabelWidth = labelArea.Width;
                columnBar.MaxLabelHeight = labelArea.Height;
                Size sampleSize = TextMeasurer.MeasureString(context, CellsColor.b("", 13), columnBar.GetLabelStyle().GetFont());
                columnBar.GetLabelStyle().Padding(sampleSize.Width / 2);
                columnPadding = columnBar.GetLabelStyle().Padding();
                for (int i = 0; i < columnBar.Values.Count; i++)
                {
                    string text = columnBar.Values[i].ToString();
                    Font font = columnBar.GetLabelStyle().GetFont();
                    int rotation = columnBar.GetLabelStyle().GetRotation();
                    Size labelSize = TextMeasurer.MeasureRotated(preview.GetContext(), text, rotation, font, labelArea, TextAlignment.Center, TextAlignment.Center);
                    if (labelSize.Width > margin.Width)
                        margin.Width = labelSize.Width;
                    if (labelSize.Height > margin.Height)
                        margin.Height = labelSize.Height;
                }
            }
            // Padding is added only if some label produced a nonzero size, and the larger bar
            // padding is applied once.
            if (margin != Size.Empty)
            {
                int padding = Math.Max(rowPadding, columnPadding);
                margin.Width += padding;
                margin.Height += padding;
            }
            // Negative inflation removes the margin from every side, so the width shrinks by twice
            // margin.Width.
            bounds.Inflate(-margin.Width, -margin.Height);
        }
        else
        {
            if (first.HasLabels() && showRowLabels)
            {
                // Without the overlay, only the limits are set and the bounds keep their size.
                rowBar.MaxLabelWidth = labelArea.Width;
                rowBar.MaxLabelHeight = labelArea.Height;
            }
            if (second.HasLabels() && showColumnLabels)
            {
                columnBar.MaxLabelWidth = labelArea.Width;
                columnBar.MaxLabelHeight = labelArea.Height;
            }
        }

        MathHelper.Normalize(ref bounds);
        // After normalization, width and height are each raised to at least 15.
        int minimumSize = 15;
        if (bounds.Width < minimumSize)
            bounds.Width = minimumSize;
        if (bounds.Height < minimumSize)
            bounds.Height = minimumSize;
    }
}
