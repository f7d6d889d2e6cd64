internal partial struct CellRenderer3 {
    /// <summary>
    /// Draws a horizontal category axis. It skips empty or degenerate bounds and hands depth-scaled
    /// layouts to DrawDataLabels. Otherwise it draws the axis line at axisY, then walks count
    /// cells, placing a label every Copies() cells and ticks every FirstPageNumber() cells. Last it
    /// passes group labels to LayoutItemGroups.
    /// </summary>
    internal static void DrawCategoryAxis(Canvas canvas, ChartLayout layout, bool flip, float axisY, System.Drawing.Rectangle bounds, int pointCount, bool clip) {
        if (DrawingUtils.IsDegenerate(bounds)) {
            return;
        }
        if (layout.PrimaryScale() == Orientation2.Depth) {
            DrawDataLabels(canvas, layout, flip, axisY, bounds);
            return;
        }
        LineStyleRenderer.DrawLineCoords(canvas, bounds.X, axisY, bounds.Right, axisY, layout.PrimaryAxis());
        float labelY = 0f;
        PatternKind alignment = PatternKind.Bottom;
        // Label distance from the axis. When labels are on, it adds both tick lengths:
        // LabelPrecision is the major tick length and LabelDigits the minor one, so labels clear
        // either tick.
        float offset = layout.Renderer().MeasuredWidth();
        if (layout.selectedIndex != 0) {
            offset += layout.LabelPrecision() + layout.LabelDigits();
        }
        // labelY is the top of the label box, and labelTop is the anchor for rotated text. For
        // placements above the axis (selectedIndex 2, or 3 with flip) labelY also subtracts gapX
        // so the box sits fully above. selectedIndex 0 leaves both at zero, and no labels are
        // drawn then.
        float labelTop = 0f;
        if (layout.selectedIndex == 1) {
            labelY = bounds.Bottom + offset;
            labelTop = bounds.Bottom + offset;
        } else if (layout.selectedIndex == 2) {
            alignment = PatternKind.Top;
            labelY = bounds.Y - offset - layout.gapX;
            labelTop = bounds.Y - offset;
        } else if (layout.selectedIndex == 3) {
            if (flip) {
                labelY = axisY - offset - layout.gapX;
                labelTop = axisY - offset;
                alignment = PatternKind.Top;
            } else {
                labelY = axisY + offset;
                labelTop = axisY + offset;
            }
        }
        ChartView view = layout.Model();
        view.GetDataSeries();
        TextStyle textStyle = layout.Renderer();
        System.Collections.ArrayList categories;
        System.Collections.ArrayList[] groups;
        // A nonzero Connection() takes categories and buckets from the second grouping instead of
        // the first.
        if (layout.Connection() != 0) {
            categories = view.GetDataSeries().SecondGroups();
            groups = view.GetDataSeries().SecondBuckets();
        } else {
            categories = view.GetDataSeries().FirstGroups();
            groups = view.GetDataSeries().FirstBuckets();
        }
        // Category names replace plain tick formatting only when categories exist and either the
        // text style is active or group buckets exist.
        bool useCategoryNames = false;
        if (textStyle.IsActive() && categories.Count > 0) {
            useCategoryNames = true;
        }
        if (groups != null && groups.Length > 0 && categories.Count > 0) {
            useCategoryNames = true;
        }
        int count = pointCount;
        // While printing, the cell count comes from LeftMargin() truncated to int, not from
        // pointCount.
        if (layout.isPrinting) {
            count = (int)layout.LeftMargin();
        }
        // Between-category layouts (or a printing view) split the width into count cells.
        // Otherwise points sit on cell edges, giving count-1 gaps, clamped to 1. Example: width
        // 300, count 4 gives step 75 between categories, else 100.
        int divisions;
        if (layout.IsBetweenCategories() || view.IsPrinting()) {
            divisions = count;
        } else {
            divisions = count - 1;
            if (divisions == 0) {
                divisions = 1;
            }
        }
        double step = (double)bounds.Width / (double)divisions;
        System.Drawing.SizeF labelBox = new System.Drawing.SizeF(layout.gapY, layout.gapX);
        float lastMajor = -1f;
        float lastMinor = -1f;
        for (int index = 0; index < count; index++) {
            // cellEnd is measured from the axis start. When points sit on edges it is pulled back
            // half a step, which centres each label on its point. Example: step 100, index 0 gives
            // cellEnd 50, cellStart X-50 and cellCenter X.
            double cellEnd = (index + 1) * step;
            if (!layout.IsBetweenCategories() && !layout.Model().IsPrinting()) {
                cellEnd -= step / 2d;
            }
            float majorPos;
            float cellStart;
            float cellCenter;
            // FitToPage mirrors every position from the right edge, so index 0 starts at
            // bounds.Right and moves left.
            if (layout.FitToPage()) {
                majorPos = (float)(bounds.X + bounds.Width - (index + 1) * step);
                cellStart = (float)(bounds.X + bounds.Width - cellEnd);
                cellCenter = (float)(bounds.X + bounds.Width - cellEnd + step / 2d);
            } else {
                majorPos = (float)(bounds.X + (index + 1) * step);
                cellStart = (float)(bounds.X + cellEnd - step);
                cellCenter = (float)(bounds.X + cellEnd - step / 2d);
            }
            // Labels need labels enabled and an index on a multiple of Copies() that has a tick
            // value. Indices past the category list get an empty name and no value.
            if (layout.selectedIndex != 0 && index % layout.Copies() == 0 && index < layout.tickValues.Count) {
                string text = "";
                System.Drawing.Color color = textStyle.ForeColor();
                if (useCategoryNames) {
                    string name = "";
                    if (index < categories.Count) {
                        name = ((TreeNode3)categories[index]).GetName();
                    }
                    bool hasValue = false;
                    if (index < categories.Count) {
                        hasValue = ((TreeNode3)categories[index]).HasValue();
                    }
                    text = CellRenderer2.FormatValue(layout.Model().RendererHost(), layout.tickValues[index], name, hasValue);
                    color = CellRenderer2.PickColor(layout.tickValues[index], name, color);
                } else {
                    text = FormatAxisLabel(layout, layout.tickValues[index]);
                    color = CellRenderer2.PickColor(layout.tickValues[index], textStyle.Caption(), color);
                }
                // Label height is gapX unless the text, measured in a gapY by gapX box, is
                // shorter.
                float labelHeight = layout.gapX;
                System.Drawing.Size measured = TextMeasure.MeasureRotatedSize(canvas, text, textStyle.GetDepth(), textStyle.TextFont(), labelBox, PatternKind.Center, PatternKind.Center);
                if (measured.Height < layout.gapX) {
                    labelHeight = measured.Height;
                }
                // Box gapY wide, centred on the cell's midpoint and starting at labelY.
                System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF((float)(cellStart + step / 2d - layout.gapY / 2f), labelY, layout.gapY, labelHeight);
                // Rotations of 0 and ±90 use aligned text in a box. A depth of 255 goes through
                // DrawCharacters at the cell centre. Any other angle is drawn rotated about
                // (cellCenter, labelTop).
                if (textStyle.GetDepth() == 0 || textStyle.GetDepth() == 90 || textStyle.GetDepth() == -90) {
                    PatternKind horizontal = PatternKind.Center;
                    PatternKind vertical = PatternKind.Center;
                    if (textStyle.GetDepth() == 90 || textStyle.GetDepth() == -90) {
                        // For vertical text the box is re-sized to the rotated measurement and
                        // centred on the cell. The wrapped size is measured with width and height
                        // swapped, because the text runs vertically. Y then moves up by half the
                        // gap between rotated height and wrapped width.
                        System.Drawing.Size rotatedSize = TextMeasure.MeasureRotatedSize(canvas, text, textStyle.GetDepth(), textStyle.TextFont(), labelRect.Size, horizontal, vertical);
                        System.Drawing.SizeF wrappedSize = TextMeasure.MeasureWrappedText(canvas, text, textStyle.TextFont(), new System.Drawing.SizeF(labelRect.Height, labelRect.Width));
                        System.Drawing.RectangleF rotatedRect = new System.Drawing.RectangleF((float)(cellStart + step / 2d - rotatedSize.Width / 2), labelY, rotatedSize.Width, rotatedSize.Height);
                        rotatedRect.Y -= (rotatedSize.Height - wrappedSize.Width) / 2f;
                        DrawAlignedText(canvas, System.Drawing.Rectangle.Round(rotatedRect), text, textStyle.GetDepth(), textStyle.TextFont(), color, horizontal, vertical);
                    } else {
                        DrawAlignedText(canvas, System.Drawing.Rectangle.Round(labelRect), text, textStyle.GetDepth(), textStyle.TextFont(), color, horizontal, vertical);
                    }
                } else if (textStyle.GetDepth() == 255) {
                    TextMeasure.DrawCharacters(canvas, text, textStyle.TextFont(), color, cellCenter, labelY, layout.gapY, layout.gapX);
                } else {
                    DrawRotatedText(canvas, text, new System.Drawing.PointF(cellCenter, labelTop), new System.Drawing.SizeF(layout.gapY, labelHeight), textStyle.GetDepth(), textStyle.TextFont(), color, layout.Palette());
                }
            }
            // Only the first cell gets a tick at the axis start edge. A minor tick half a major
            // interval away is tried too, but it is drawn only if it falls strictly inside the
            // bounds.
            if (index == 0) {
                float firstTick;
                if (layout.FitToPage()) {
                    firstTick = bounds.Right;
                } else {
                    firstTick = bounds.X;
                }
                if (firstTick >= bounds.X && firstTick <= bounds.X + bounds.Width) {
                    DrawMajorTick(canvas, layout, flip, firstTick, axisY, bounds);
                }
                float firstMinor = firstTick;
                if (layout.FitToPage()) {
                    firstMinor += (float)(step * layout.FirstPageNumber() / 2d);
                } else {
                    firstMinor -= (float)(step * layout.FirstPageNumber() / 2d);
                }
                if (firstMinor > bounds.X && firstMinor < bounds.X + bounds.Width) {
                    DrawMinorTick(canvas, layout, flip, firstMinor, axisY, bounds);
                }
            }
            // Major ticks fall at the end of every FirstPageNumber()-th cell. A tick is skipped
            // when it lies within half the axis segment width of the last one drawn, which stops
            // doubled lines; lastMajor starts at -1 so the first tick passes. Example: step 100
            // and interval 2 put majors at X+200 and X+400.
            if ((index + 1) % layout.FirstPageNumber() == 0) {
                if (majorPos >= bounds.X && majorPos <= bounds.X + bounds.Width && System.Math.Abs(lastMajor - majorPos) > (float)layout.PrimaryAxis().GetSegments().Width() / 2f) {
                    DrawMajorTick(canvas, layout, flip, majorPos, axisY, bounds);
                    lastMajor = majorPos;
                }
                // The minor tick sits half a major interval back from the major tick. With step
                // 100 and interval 2 that gives X+100 and X+300, midway between majors.
                float minorPos = majorPos;
                if (layout.FitToPage()) {
                    minorPos += (float)(step * layout.FirstPageNumber() / 2d);
                } else {
                    minorPos -= (float)(step * layout.FirstPageNumber() / 2d);
                }
                if (minorPos > bounds.X && minorPos < bounds.X + bounds.Width && System.Math.Abs(lastMinor - minorPos) > (float)layout.PrimaryAxis().GetSegments().Width() / 2f) {
                    DrawMinorTick(canvas, layout, flip, minorPos, axisY, bounds);
                    lastMinor = minorPos;
                }
            }
        }
        // Group labels need buckets, categories and labels enabled.
        if (groups == null || groups.Length <= 0 || categories.Count <= 0 || layout.selectedIndex == 0) {
            return;
        }
        // Group rows are pushed past the label rows. Example: 2 groups with offset 10 gives 30.
        float groupOffset = (groups.Length + 1) * offset;
        // The first node of the first bucket is formatted and measured unrotated against the whole
        // bounds on the model's render context. Its height serves as the row height when groups
        // are placed around axisY.
        System.Collections.IList firstGroup = groups[0];
        TreeNode3 firstNode = (TreeNode3)firstGroup[0];
        string sampleText = CellRenderer2.FormatValue(layout.Model().RendererHost(), firstNode.Value, firstNode.GetName(), firstNode.HasValue());
        Canvas measureCanvas = layout.Model().GetRenderContext();
        System.Drawing.Size groupSize = TextMeasure.MeasureRotatedSize(measureCanvas, sampleText, 0, textStyle.TextFont(), new System.Drawing.SizeF(bounds.Size.Width, bounds.Size.Height), PatternKind.Center, PatternKind.Center);
        float groupLine = 0f;
        bool groupAbove = true;
        // Placement follows the label rules. groupLine is the edge the groups attach to (bounds
        // bottom, bounds top or axisY), and groupAbove tells LayoutItemGroups which side of it
        // they grow on.
        if (layout.selectedIndex == 1) {
            labelY = bounds.Bottom + groupOffset + layout.tickHeight;
            groupLine = bounds.Bottom;
            groupAbove = false;
        } else if (layout.selectedIndex == 2) {
            labelY = bounds.Y - groupOffset - layout.tickHeight;
            groupLine = bounds.Y;
            groupAbove = true;
        } else if (layout.selectedIndex == 3) {
            if (flip) {
                // With selectedIndex 3 the label row moves one sample-text height back toward the
                // axis, on whichever side flip selects.
                labelY = axisY - groupOffset - layout.tickHeight + groupSize.Height;
                groupAbove = true;
            } else {
                labelY = axisY + groupOffset + layout.tickHeight - groupSize.Height;
                groupAbove = false;
            }
            groupLine = axisY;
        }
        // Groups start at the same edge as the cells, the right edge when mirrored.
        float groupStart;
        if (layout.FitToPage()) {
            groupStart = bounds.Right;
        } else {
            groupStart = bounds.X;
        }
        LayoutItemGroups(canvas, groups, groupStart, labelY, offset, groupAbove, layout, step, textStyle, alignment, groupLine, bounds, clip);
    }
    /// <summary>
    /// Draws one vertical major tick of length LabelPrecision at x, on one or both sides of y as
    /// Fill() selects. Cross draws both sides. Inside draws above and Outside below, and flip swaps
    /// the side. needsRefresh on the resolved style source swaps it back. Example: Inside with flip
    /// and needsRefresh draws above. Any other Fill() value draws nothing.
    /// </summary>
    private static void DrawMajorTick(Canvas canvas, ChartLayout layout, bool flip, float x, float y, System.Drawing.Rectangle bounds) {
        ChartLayout style = ResolveStyleSource(layout);
        bool drawAbove = false;
        bool drawBelow = false;
        switch (layout.Fill()) {
        case PaneKind.Cross:
            drawAbove = true;
            drawBelow = true;
            break;
        case PaneKind.Inside:
            drawAbove = true;
            if (flip) {
                drawAbove = false;
                drawBelow = true;
            }
            if (style.needsRefresh) {
                if (flip) {
                    drawAbove = true;
                    drawBelow = false;
                } else {
                    drawAbove = false;
                    drawBelow = true;
                }
            }
            break;
        case PaneKind.Outside:
            drawBelow = true;
            if (flip) {
                drawBelow = false;
                drawAbove = true;
            }
            if (style.needsRefresh) {
                if (flip) {
                    drawAbove = false;
                    drawBelow = true;
                } else {
                    drawAbove = true;
                    drawBelow = false;
                }
            }
            break;
        }
        if (drawAbove) {
            LineStyleRenderer.DrawLineCoords(canvas, x, y - layout.LabelPrecision(), x, y, layout.PrimaryAxis());
        }
        if (drawBelow) {
            LineStyleRenderer.DrawLineCoords(canvas, x, y, x, y + layout.LabelPrecision(), layout.PrimaryAxis());
        }
    }
    /// <summary>
    /// Mirrors DrawMajorTick, but PrintRange() picks the sides and LabelDigits sets the length, so
    /// minor and major ticks can be styled on their own.
    /// </summary>
    private static void DrawMinorTick(Canvas canvas, ChartLayout layout, bool flip, float x, float y, System.Drawing.Rectangle bounds) {
        ChartLayout style = ResolveStyleSource(layout);
        bool drawAbove = false;
        bool drawBelow = false;
        switch (layout.PrintRange()) {
        case PaneKind.Cross:
            drawAbove = true;
            drawBelow = true;
            break;
        case PaneKind.Inside:
            drawAbove = true;
            if (flip) {
                drawAbove = false;
                drawBelow = true;
            }
            if (style.needsRefresh) {
                if (flip) {
                    drawAbove = true;
                    drawBelow = false;
                } else {
                    drawAbove = false;
                    drawBelow = true;
                }
            }
            break;
        case PaneKind.Outside:
            drawBelow = true;
            if (flip) {
                drawBelow = false;
                drawAbove = true;
            }
            if (style.needsRefresh) {
                if (flip) {
                    drawAbove = false;
                    drawBelow = true;
                } else {
                    drawAbove = true;
                    drawBelow = false;
                }
            }
            break;
        }
        if (drawAbove) {
            LineStyleRenderer.DrawLineCoords(canvas, x, y - layout.LabelDigits(), x, y, layout.PrimaryAxis());
        }
        if (drawBelow) {
            LineStyleRenderer.DrawLineCoords(canvas, x, y, x, y + layout.LabelDigits(), layout.PrimaryAxis());
        }
    }
}
