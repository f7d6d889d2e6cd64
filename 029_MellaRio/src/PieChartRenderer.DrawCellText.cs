/*
 * Builds and draws the data label text for one pie chart point. DrawCellText resolves the series,
 * the point and the category list, and formats the category, value and percentage texts. It joins
 * the enabled parts with the label's separator, fits a text rectangle inside the padded bounds and
 * passes the result to DrawRotatedText. DrawRotatedText draws the string upright, at a quarter
 * turn, or at any other angle by moving the canvas origin to the rectangle's centre and rotating.
 * Before anything is drawn, the label's Source bounds are overwritten from the incoming rectangle.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// Sets the two shared static values once, before any static member of the struct is used.
    /// </summary>
    static PieChartRenderer()
    {
        LabelScale = 0.05f;
        DefaultGap = 0.6f;
    }

    #region Internal
    internal static void DrawCellText(Canvas canvas, PagePreview preview, int seriesIndex, int pointIndex, double percent, RectangleF bounds, double value)
    {
        // The preview adjusts the bounds first, so every coordinate below and the Source bounds
        // come from the adjusted rectangle.
        preview.AdjustRectBorderLimit(ref bounds);
        ChartSeries2 series = preview.PageListHost().GetSeries(seriesIndex);
        LayoutNode point = series.Points().GetSample(pointIndex);
        // When no sample exists at pointIndex, the series' current point supplies the label
        // settings and width value instead.
        if (point == null)
            point = series.CurrentPoint();

        LogarithmicAxis axis;
        ArrayList items;
        // A series with Horizontal visibility reads the horizontal bar and the primary list; any
        // other kind reads the vertical bar and the secondary list.
        if (series.Visibility() == AxisKind.Horizontal)
        {
            axis = preview.HorizontalBar();
            items = preview.PageListHost().PrimaryList;
        }
        else
        {
            axis = preview.VerticalBar();
            items = preview.PageListHost().SecondaryList;
        }

        DataLabelRenderer label = point.GetFooterElement();
        string seriesName = series.Name();

        // Category text of the point
        string categoryFormat = "";
        // items and axis.values are range-checked separately because their lengths can differ; an
        // index of -1 or past the end leaves the empty defaults.
        if (pointIndex >= 0 && pointIndex < items.Count)
            categoryFormat = ((ModelNode)items[pointIndex]).GetName();

        bool isLinked = false;
        if (pointIndex >= 0 && pointIndex < items.Count)
            isLinked = ((ModelNode)items[pointIndex]).HasValue();

        string categoryText;
        if (pointIndex >= 0 && pointIndex < axis.values.Count)
            categoryText = CellTextRenderer.FormatValue(preview.RendererHost(), axis.values[pointIndex], categoryFormat, isLinked);
        else
            categoryText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);

        bool isNegative = false;
        if (pointIndex >= 0 && pointIndex < axis.values.Count)
            isNegative = CellTextRenderer.IsNegativeWithMarker(axis.values[pointIndex], categoryFormat);

        // Value text of the point
        bool useSourceFormat = label.GetIsActive();
        // A dirty label forces the source-format path and an empty value format, so the label's
        // own text is ignored for the value.
        if (label.GetIsDirty())
            useSourceFormat = true;

        string valueFormat;
        if (label.GetIsDirty())
            valueFormat = "";
        else
            valueFormat = label.GetText();

        bool isValueNegative = false;
        string valueText;
        // With pointIndex -1 the caller's value is formatted; otherwise the point's width value is
        // used, and only the source-format path takes the point's subtitle format and enabled flag
        // and checks it for a negative marker.
        if (useSourceFormat)
        {
            if (pointIndex == -1)
            {
                valueText = CellTextRenderer.FormatValue(preview.RendererHost(), value, valueFormat, label.GetIsExpanded());
            }
            else
            {
                valueText = CellTextRenderer.FormatValue(preview.RendererHost(), point.GetWidthValue(), point.GetSubtitleText(), point.GetIsEnabled());
                isValueNegative = CellTextRenderer.IsNegativeWithMarker(point.GetWidthValue(), point.GetSubtitleText());
            }
        }
        else
        {
            if (pointIndex == -1)
                valueText = CellTextRenderer.FormatValue(preview.RendererHost(), value, valueFormat, label.GetIsExpanded());
            else
                valueText = CellTextRenderer.FormatValue(preview.RendererHost(), point.GetWidthValue(), valueFormat, label.GetIsExpanded());
        }

        // Percentage text of the point
        string percentText;
        // An active label formats the percentage with the fixed format and a false flag; otherwise
        // the label text is the format, with the fixed format as a fallback when that text is
        // empty.
        if (label.GetIsActive())
        {
            percentText = CellTextRenderer.FormatValue(preview.RendererHost(), percent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), false);
        }
        else
        {
            string percentFormat;
            if (label.GetText() == "")
                percentFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            else
                percentFormat = label.GetText();
            percentText = CellTextRenderer.FormatValue(preview.RendererHost(), percent, percentFormat, label.GetIsExpanded());
        }

        string separator = CellTextRenderer.FormatCellText(label);
        Font font = label.Source().Font();
        Color color = label.Source().Color();
        int rotation = label.GetIndex();
        PatternKind horzAlign = label.GetHorizontalAlign();
        PatternKind vertAlign = label.GetVerticalAlign();
        SizeF keySize = new SizeF((float)label.GetLayoutMode(), (float)label.GetLineHeight());
        // The Rectangle casts truncate toward zero, so a bounds X of 10.7 is stored as 10.
        label.Source().OriginalBounds = new Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
        label.Source().Bounds = label.Source().OriginalBounds;
        label.Source().UpdateBounds();

        // Only an expanded label is padded horizontally; the top and height are always padded. If
        // Padding were 2, bounds (10,20,100,40) would give x 12, y 22, width 96, height 36 when
        // expanded.
        int x;
        if (label.GetIsExpanded())
            x = (int)(bounds.X + CellTextRenderer.Padding);
        else
            x = (int)bounds.X;
        int y = (int)bounds.Y + CellTextRenderer.Padding;

        int width;
        if (label.GetIsExpanded())
            width = (int)(bounds.Width - 2 * CellTextRenderer.Padding);
        else
            width = (int)bounds.Width;
        int height = (int)bounds.Height - 2 * CellTextRenderer.Padding;

        // The sample marker sits at the padded top-left corner, and the text area starts after it
        // and narrows by the key width.
        if (label.GetIsExpanded())
        {
            RectangleF keyRect = new RectangleF(bounds.X + CellTextRenderer.Padding, bounds.Y + CellTextRenderer.Padding, keySize.Width, keySize.Height);
            SheetLayout.DrawSampleMarker(canvas, keyRect, series, pointIndex);
            x += (int)keySize.Width;
            width -= (int)keySize.Width;
        }

        string txtValue = "";
        // A non-null caption replaces every generated part. Otherwise the parts are appended in
        // this order: series name, category, value, percentage. A separator goes in only when text
        // is already present, so the result never starts with one.
        if (label.GetCaption() != null)
        {
            txtValue = label.GetCaption();
        }
        else
        {
            if (label.GetIsBusy())
                txtValue += seriesName;

            if (label.GetIsModified())
            {
                if (txtValue != "")
                    txtValue += separator;
                txtValue += categoryText;
            }

            if (label.GetIsLocked())
            {
                if (txtValue != "")
                    txtValue += separator;
                txtValue += valueText;
            }

            if (label.GetIsDirty())
            {
                if (txtValue != "")
                    txtValue += separator;
                txtValue += percentText;
            }
        }

        // The rectangle grows by the measured category name plus one pixel on each axis, and a
        // negative width or height is replaced by that size. x and y move back by half the growth
        // to keep the box centred. A width of 96 and a name 30.4 wide give 127, and x shifts left
        // by 15 through integer division.
        if (series.Categories() != null && series.Categories().Count > pointIndex)
        {
            string categoryName = series.Categories()[pointIndex];
            SizeF nameSize = canvas.MeasureString(categoryName, font);
            int oldWidth = width;
            int oldHeight = height;

            if (width >= 0)
                width += (int)(nameSize.Width + 1f);
            else
                width = (int)(nameSize.Width + 1f);

            if (height >= 0)
                height += (int)(nameSize.Height + 1f);
            else
                height = (int)(nameSize.Height + 1f);

            x -= (width - oldWidth) / 2;
            y -= (height - oldHeight) / 2;

            if (!string.IsNullOrEmpty(txtValue))
                txtValue = string.Concat(txtValue, separator, categoryName);
            else
                txtValue = categoryName;
        }

        // Nothing is drawn when the text is empty; a negative category or value overrides the
        // label colour with red.
        if (txtValue != "")
        {
            Rectangle textRect = new Rectangle(x, y, width, height);
            if (isNegative || isValueNegative)
                color = Color.Red;

            DrawRotatedText(canvas, label, textRect, txtValue, rotation, font, color, horzAlign, vertAlign);
        }
    }
    #endregion

    public static void DrawRotatedText(Canvas canvas, DataLabelRenderer label, Rectangle rect, string txtValue, int angle, Font font, Color color, PatternKind horzAlign, PatternKind vertAlign)
    {
        bool hintChanged = false;
        TextRenderingHint oldHint = canvas.TextRenderingHint();
        // Anti-aliasing is switched on only when the canvas fill and the label fill are both
        // transparent and the label is centred; the previous hint is restored at the end.
        if (label.Source().Preview().CanvasHost().Fill().IsTransparent
            && label.Source().Fill().IsTransparent
            && label.GetAnchor() == LabelPosition.Center)
        {
            hintChanged = true;
            canvas.SetTextRenderingHint(TextRenderingHint.AntiAlias);
        }

        StringFormat stringFormat = new StringFormat();
        stringFormat.Alignment = RotatedTextHelper.ToStringAlignment(horzAlign);
        stringFormat.LineAlignment = RotatedTextHelper.ToStringAlignment(vertAlign);
        Brush b = new SolidBrush(color);

        // The absolute angle picks the branch, but the rotation still uses the signed angle, so
        // -90 and 90 turn in opposite directions.
        int testAngle = Math.Abs(angle);

        if (testAngle == 0)
        {
            canvas.DrawString(txtValue, font, b, rect, stringFormat);
        }
        else if (testAngle == 90)
        {
            canvas.TranslateTransform((float)(rect.Left + rect.Width / 2), (float)(rect.Top + rect.Height / 2));
            canvas.RotateTransform((-angle));
            // Width and height are swapped and centred on the new origin so the text lays out
            // along the rotated axis; a 40x100 rectangle becomes (-50,-20,100,40).
            rect = new Rectangle(-rect.Height / 2, -rect.Width / 2, rect.Height, rect.Width);
            canvas.DrawString(txtValue, font, b, rect, stringFormat);
            // ResetTransform returns the canvas to identity, so any transform set before this call
            // is also cleared.
            canvas.ResetTransform();
        }
        else
        {
            // For other angles the diagonal bounds the text width, and NoWrap keeps it on one
            // line. A 30x40 rectangle allows 50, and the measured box is then centred on the
            // rotated origin.
            double hypotenuse = Math.Sqrt(Math.Pow((double)rect.Width, 2d) + Math.Pow((double)rect.Height, 2d));
            stringFormat.FormatFlags = StringFormatFlags.NoWrap;
            SizeF maxSize = canvas.MeasureString(txtValue, font, (int)hypotenuse, stringFormat);
            canvas.TranslateTransform((float)(rect.Left + rect.Width / 2), (float)(rect.Top + rect.Height / 2));
            canvas.RotateTransform((-angle));
            RectangleF myRect = new RectangleF(-maxSize.Width / 2f, -maxSize.Height / 2f, maxSize.Width, maxSize.Height);
            canvas.DrawString(txtValue, font, b, myRect, stringFormat);
            canvas.ResetTransform();
        }

        // The brush is created for each call and released here after drawing.
        b.Dispose();

        if (hintChanged)
            canvas.SetTextRenderingHint(oldHint);
    }
}
