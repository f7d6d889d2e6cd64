/*
 * Lays out and then draws a chart. ArrangeElements starts from the chart size less a padding and
 * repeatedly carves a working rectangle as the title, legend, axis titles, data table and axis
 * labels claim room, calling ElementPainter.yzo after most changes so the plot is refitted to what
 * remains. RenderContent calls ArrangeElements first, then draws the plot by chart kind, followed
 * by the axis labels, titles, table and legend, switching to anti-aliased text only around some of
 * these steps and restoring the saved hint afterwards. GetInnerCorners, GetOuterCorners and
 * GetAnchorPoint share one construction of a skewed four-point floor from the rotation octant and
 * the value read by GetMargin. The layout steps use these points to decide on which side labels
 * and titles go, and the padding and gap sizes live in static fields set once by the static
 * constructor.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

/// <summary>
/// Holds no instance state: every member is static, and the static constructor fills the padding
/// and gap fields before any layout runs. Layout results are written into the ChartData argument
/// rather than kept here.
/// </summary>
internal struct ChartLayout {
    /// <summary>
    /// Distance kept between the chart edge and the first working rectangle on every side; it is
    /// also the top of the title. Read from ListHelper.fys once.
    /// </summary>
    private static int chartPadding;
    private static int itemSpacing;
    /// <summary>
    /// Fixed 2-pixel spacing. The plot rectangle is shrunk by it on each side before axis titles
    /// are placed, and it separates titles and the data table from the plot. Four times this gap
    /// sits under a level title placed against plotArea.
    /// </summary>
    private static int borderGap;

    /// <summary>
    /// Works on a single Rectangle, bounds, which is passed by ref to helpers that may shrink it;
    /// from the axis titles onward each step checks ChartRenderHelper.IsRectangleEmpty first, so
    /// nothing more is placed once the space is used up. The order matters: title, legend and
    /// outline come first, then scales, axis titles, table, footer labels, value labels, category
    /// labels, a second table pass and a scale retry. Last come the final title and table
    /// positions, which depend on the settled plot corners. Throws ArgumentException when
    /// ListHelper.fyy reports a message.
    /// </summary>
    internal static void ArrangeElements(ChartData chart) {
        Canvas context = chart.__nd59eced1ded07f84c145592f();
        // The TextRenderingHint returned here is discarded; RenderContent keeps the result of the
        // same call so it can restore it later.
        chart.__nd59eced1ded07f84c145592f().__n4523540f1504cd17100c4835();
        SeriesCollection series = chart.GetPictures();
        // With no series, or when fzd reports zero over the series list, nothing below runs.
        // RenderContent repeats both checks after calling this method, so it draws nothing either.
        if (chart.GetPictures().Count == 0) {
            return;
        }
        if (ListHelper.fzd((IList)chart.GetPictures().apbd()) == 0) {
            return;
        }
        // These two flags are only ever set to true here and never cleared, so a true left from an
        // earlier layout of the same chart stays.
        if (chart.GetPictureList().__n5feceb66ffc86f38d952786c().Count > 0) {
            chart.GetPictures().apaq = true;
        }
        if (chart.GetPictureList().__n6b86b273ff34fce19d6b804e().Count > 0) {
            chart.GetPictures().apar = true;
        }
        // Each of the collection's two lists is run through fze and then through fzf, and the
        // results go back through apay and apaw crosswise. All four calls run before validation.
        chart.GetPictures().apay(ListHelper.fze(chart.GetPictures().__n5feceb66ffc86f38d952786c()));
        chart.GetPictures().apaw(ListHelper.fze(chart.GetPictures().__n6b86b273ff34fce19d6b804e()));
        chart.GetPictures().apaw(ListHelper.fzf(chart.GetPictures().__n5feceb66ffc86f38d952786c()));
        chart.GetPictures().apay(ListHelper.fzf(chart.GetPictures().__n6b86b273ff34fce19d6b804e()));
        // Validation runs after the list adjustments above and before any geometry is computed.
        // Any non-empty message from fyy aborts the whole layout, with that text as the
        // ArgumentException message.
        string error = ListHelper.fyy(chart);
        if (error != "") {
            throw new ArgumentException(error);
        }

        // Round kinds are prepared before fzb and the kind defaults run. PrepareRoundChart clears
        // auto scale and the top and right titles, and calls SetPageWidth to keep GetMargin within
        // 1 to 90.
        PrepareRoundChart(chart);
        ListHelper.fzb(chart);
        ApplyKindDefaults(chart);
        // The logarithmic base is applied using the first series, apay(0), before any scale is
        // computed.
        ChartRenderHelper.ApplyLogarithmicBase(chart.GetTopSection(), chart.GetRightSection(), chart.GetPictures(), chart.GetPictures().apay(0));
        // isProjected depends on the chart kind alone and picks between the two branches of nearly
        // every later step. It is passed on unchanged, except that PlaceAxisTitle and
        // PositionAxisTitle flip their own copy for reversed sections.
        bool isProjected = ListHelper.fzc(chart.__n4a44dc15364204a80fe80e90());
        bool showSeriesAxis = ElementPainter.yzo(chart);

        // For projected kinds, GetMargin and GetRotation are held within 0 to 44 by calling
        // SetPageWidth and SetRotation. For example, a rotation of 60 is set to 44 and one of -10
        // is set to 0.
        if (isProjected) {
            if (chart.GetMargin() < 0) {
                chart.SetPageWidth(0);
            }
            if (chart.GetMargin() > 44) {
                chart.SetPageWidth(44);
            }
            if (chart.GetRotation() < 0) {
                chart.SetRotation(0);
            }
            if (chart.GetRotation() > 44) {
                chart.SetRotation(44);
            }
        }
        // Without a series axis, the footer's title text is set empty and the footer's
        // __n4e07408562bedb8b60ce05c1 is called with false. The steps that place the footer title
        // and footer labels below also test showSeriesAxis.
        if (!showSeriesAxis) {
            chart.GetFooter().ndc().ipf("");
            chart.GetFooter().__n4e07408562bedb8b60ce05c1(false);
        }

        // Spacing kept below the title and between the working rectangle and the footer and
        // category label boxes. It comes from the same source as itemSpacing.
        int gap = ListHelper.fyt;
        // The starting rectangle is the chart inset by chartPadding on all four sides: a 400 by
        // 300 chart with padding 10 gives (10, 10, 380, 280). Only a negative height is reset to
        // zero; the width is left as computed.
        Rectangle bounds = new Rectangle(chartPadding, chartPadding, chart.__n5feceb66ffc86f38d952786c() - chartPadding * 2, chart.GetHeight() - chartPadding * 2);
        if (bounds.Height < 0) {
            bounds.Height = 0;
        }

        // The title is measured against 80 percent of the current bounds, centred on the full
        // chart width rather than on bounds, and pinned at chartPadding from the top. bounds then
        // loses the title height plus gap from its top. With a 400-wide chart and a 120-wide
        // title, X is (400 - 120) / 2 = 140.
        if (chart.GetCellStyles().iph()) {
            SizeF titleLimit = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.8f);
            Size titleSize = LayoutRenderer.MeasureText(context, chart.GetCellStyles(), titleLimit);
            chart.GetCellStyles().ipf().aejk.X = (chart.__n5feceb66ffc86f38d952786c() - titleSize.Width) / 2;
            chart.GetCellStyles().ipf().aejk.Y = chartPadding;
            chart.GetCellStyles().ipf().aejk.Size = titleSize;
            bounds.Y += titleSize.Height + gap;
            bounds.Height -= titleSize.Height + gap;
        }

        // The uniform-text result is stored on the printer as asff. RenderContent reads asff
        // again, so the legend is drawn by the same path that placed it here.
        bool uniformText = CellRenderer2.HasUniformText(chart);
        chart.GetPrinter().asff = uniformText;
        ListHelper.fza(chart);
        // Round kinds and uniform text place the legend using the first series; other kinds call
        // fzh first. Both placement calls take bounds by ref and may take space from it.
        if (chart.GetShowGrid()) {
            if (chart.__n4a44dc15364204a80fe80e90() == TokenKind5.RoundExploded
                || chart.__n4a44dc15364204a80fe80e90() == TokenKind5.Round
                || uniformText) {
                DataSeries3 firstSeries = (DataSeries3)chart.GetPictures().apbe()[0];
                CellRenderer2.PlaceLegendBoxRef(context, chart.GetPrinter(), firstSeries, ref bounds);
            } else {
                ListHelper.fzh(chart);
                CellRenderer2.PlaceLegendBox(context, chart.GetPrinter(), ref bounds);
            }
        }

        // After the helper inset, the outline's aejk is set to a copy of bounds. Rectangle is a
        // value type, so later edits to bounds do not move it until it is assigned again.
        ChartLayoutHelper.InsetRectangle(chart, ref bounds);
        chart.GetOutline().aejk = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        // When the outline's __n4fc82b26aecb47d2868c4efb flag is set, content bounds start inset
        // pixels up and to the left of bounds and are scaled per axis by 1 - 2 * inset / chart
        // size. A width of 380 with inset 10 and a chart width of 400 gives 380 * 0.95 = 361 after
        // rounding.
        if (chart.GetOutline().__n4fc82b26aecb47d2868c4efb()) {
            int inset = ListHelper.fyu;
            chart.SetContentBounds(new Rectangle(bounds.X - inset, bounds.Y - inset,
                ChartRenderHelper.RoundToNearestInt(bounds.Width * (1f - 2f * inset / chart.__n5feceb66ffc86f38d952786c())),
                ChartRenderHelper.RoundToNearestInt(bounds.Height * (1f - 2f * inset / chart.GetHeight()))));
        } else {
            // Otherwise, content bounds come straight from the outline. When either pair of
            // outline values sums past 4000, a setter receives 4000 minus the second value, so 300
            // with 3900 leads to 100.
            chart.SetContentBounds(chart.GetOutline().__n2c624232cdd221771294dfbb());
            if (chart.GetOutline().__n4ec9599fc203d176a301536c() + chart.GetOutline().__ne29c9c180c6279b0b02abd6a() > 4000) {
                chart.GetOutline().__ne7f6c011776e8db7cd330b54(4000 - chart.GetOutline().__ne29c9c180c6279b0b02abd6a());
            }
            if (chart.GetOutline().__n535fa30d7e25dd8a49f15367() + chart.GetOutline().__n7902699be42c8a8e46fbbb45() > 4000) {
                chart.GetOutline().__nd4735e3a265e16eee03f5971(4000 - chart.GetOutline().__n7902699be42c8a8e46fbbb45());
            }
            // bounds is rebuilt from the outline's values and nudged 5 pixels right and down.
            // Width and height are then trimmed so the right and bottom edges stay 5 pixels inside
            // the chart: X 305 with width 120 in a 400-wide chart becomes width 400 - 5 - 305 =
            // 90.
            bounds.X = chart.GetOutline().aekd();
            bounds.Y = chart.GetOutline().aeke();
            bounds.Width = chart.GetOutline().__ne7f6c011776e8db7cd330b54();
            bounds.Height = chart.GetOutline().aekc();
            bounds.X += 5;
            bounds.Y += 5;
            if (bounds.Right + 5 > chart.__n5feceb66ffc86f38d952786c()) {
                bounds.Width = chart.__n5feceb66ffc86f38d952786c() - 5 - bounds.X;
            }
            if (bounds.Bottom + 5 > chart.GetHeight()) {
                bounds.Height = chart.GetHeight() - 5 - bounds.Y;
            }
            // Round kinds also fit the rectangle to the rotation through FitRotatedRectangle, then
            // recompute content bounds with the same inset scaling as the first branch.
            if (chart.__n4a44dc15364204a80fe80e90() == TokenKind5.Round
                || chart.__n4a44dc15364204a80fe80e90() == TokenKind5.RoundExploded) {
                ChartLayoutHelper.FitRotatedRectangle(ref bounds, chart, 0);
                int roundInset = ListHelper.fyu;
                chart.SetContentBounds(new Rectangle(bounds.X - roundInset, bounds.Y - roundInset,
                    ChartRenderHelper.RoundToNearestInt(bounds.Width * (1f - 2f * roundInset / chart.__n5feceb66ffc86f38d952786c())),
                    ChartRenderHelper.RoundToNearestInt(bounds.Height * (1f - 2f * roundInset / chart.GetHeight()))));
            }
            chart.GetOutline().aejk = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        }

        // Both branches end with the clip bounds and the outline equal to bounds. The value-label
        // step later reads these clip bounds to test the room above or below the anchor.
        chart.SetClipBounds(new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height));
        chart.GetOutline().aejk = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        double upperValue;
        double lowerValue;
        // fzf returns upper and lower values through out parameters along with a flag. All three
        // are reused by every later scale computation on the right section.
        bool valueFlag = ListHelper.fzf((IList)series.apbd(), out upperValue, out lowerValue, chart.GetRightSection());
        // The four auto settings are read before the first scale pass. The crowded-label retry
        // further down hands these same values back to the section's setters after clearing its
        // labels.
        bool autoMinimum = chart.GetRightSection().__n35135aaa6cc23891b40cb3f3();
        bool autoMaximum = chart.GetRightSection().__n624b60c58c9d8bfb6ff1886c();
        bool autoMajorUnit = chart.GetRightSection().__n59e19706d51d39f66711c265();
        bool autoMinorUnit = chart.GetRightSection().__n670671cd97404156226e5079();
        // Scales for the right and top sections are built against bounds as it stands after the
        // legend and outline. The right section's nce list is passed in, and the retry clears that
        // same list.
        ListHelper.fyz(context, chart.GetRightSection(), lowerValue, upperValue, valueFlag, chart.GetRightSection().nce, chart.__n4a44dc15364204a80fe80e90(), bounds, isProjected, series.apay(0));
        ListHelper.fyz(context, chart.GetTopSection(), chart.GetTopSection().nce, bounds, chart.__n4a44dc15364204a80fe80e90(), series, isProjected);
        if (showSeriesAxis) {
            FillSeriesAxisLabels(chart);
        }

        // The plot is pulled in by borderGap on each side (width 380 becomes 376) and refitted.
        // plotArea keeps this state as a fixed reference for title placement, because later edits
        // to bounds do not reach the copied Rectangle.
        bounds.X += borderGap;
        bounds.Y += borderGap;
        bounds.Width -= 2 * borderGap;
        bounds.Height -= 2 * borderGap;
        ElementPainter.yzo(chart, bounds, isProjected);
        LabelRenderer2.UpdateLegendState(chart);
        Rectangle plotArea = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);

        // Titles of the top, right and footer sections are placed in that order. Each is placed
        // only when room is left, the title has text (iph) and the section's flag is set, and each
        // placement may shrink bounds before the next one measures.
        if (!ChartRenderHelper.IsRectangleEmpty(bounds)
            && chart.GetTopSection().ndc().iph()
            && chart.GetTopSection().__n19581e27de7ced00ff1ce50b()) {
            PlaceAxisTitle(context, chart.GetTopSection(), plotArea, ref bounds, isProjected);
        }
        if (!ChartRenderHelper.IsRectangleEmpty(bounds)
            && chart.GetRightSection().ndc().iph()
            && chart.GetRightSection().__n19581e27de7ced00ff1ce50b()) {
            PlaceAxisTitle(context, chart.GetRightSection(), plotArea, ref bounds, isProjected);
        }
        if (!ChartRenderHelper.IsRectangleEmpty(bounds)
            && showSeriesAxis
            && chart.GetFooter().ndc().iph()
            && chart.GetFooter().__n19581e27de7ced00ff1ce50b()) {
            PlaceSeriesAxisTitle(context, chart.GetFooter(), ref bounds);
        }

        // Rotation is split into 45-degree octants: 100 gives 2, 0 to 44 give 0, and a full 360
        // gives 8, which every switch groups with 0.
        int octant = chart.GetRotation() / 45;
        // Table pass when auto scale is on. The header size and row height are measured against
        // the current bounds and stored on the table object, and its avmm height becomes their
        // sum.
        if (!ChartRenderHelper.IsRectangleEmpty(bounds) && chart.GetIsAutoScale()) {
            ListHelper.fzc(chart);
            Size tableHeader = SheetPainter.MeasureGrid(context, chart.GetPageCount(), bounds);
            chart.GetPageCount().__n5feceb66ffc86f38d952786c(tableHeader);
            int tableRows = SheetPainter.MeasureHeight(context, chart.GetPageCount(), bounds);
            chart.GetPageCount().__n5feceb66ffc86f38d952786c(tableRows);
            int tableHeight = tableHeader.Height + tableRows;
            chart.GetPageCount().avmm.Height = tableHeight;
            GetInnerCorners(chart);
            // With a positive GetMargin on flat charts, octants 0, 3, 4, 7 and 8 reserve the table
            // height plus borderGap and move the plot right by the header width, and the top
            // section's orientation and direction are reset. In those octants the position of avmm
            // is left for the final pass at the end; octants 1, 2, 5 and 6 put avmm directly under
            // the shortened bounds.
            if (chart.GetMargin() > 0 && !isProjected) {
                switch (octant) {
                case 0:
                case 3:
                case 4:
                case 7:
                case 8:
                    bounds.Height -= tableHeight + borderGap;
                    bounds.X += tableHeader.Width;
                    bounds.Width -= tableHeader.Width;
                    chart.GetTopSection().nct(Orientation.None);
                    chart.GetTopSection().__n6b86b273ff34fce19d6b804e(Direction.Down);
                    chart.GetTopSection().nct(Direction.Down);
                    break;
                case 1:
                case 2:
                case 5:
                case 6:
                    bounds.Height -= tableHeight;
                    chart.GetPageCount().avmm.X = bounds.X + tableHeader.Width;
                    chart.GetPageCount().avmm.Y = bounds.Bottom;
                    chart.GetPageCount().avmm.Width = bounds.Width - tableHeader.Width;
                    break;
                }
            } else {
                // Example: bounds (12, 40, 376, 240), a header width of 50 and a table height of
                // 60 give a bounds height of 180, with avmm at X 62, Y 220 and width 326.
                bounds.Height -= tableHeight;
                chart.GetPageCount().avmm.X = bounds.X + tableHeader.Width;
                chart.GetPageCount().avmm.Y = bounds.Bottom;
                chart.GetPageCount().avmm.Width = bounds.Width - tableHeader.Width;
            }
            ElementPainter.yzo(chart, bounds, isProjected);
        }

        // available freezes bounds before the footer and category labels trim it. Label overflow
        // is always measured against this snapshot, not against the already trimmed bounds.
        Rectangle available = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        int seriesCount = chart.GetPictures().apbb();
        // Footer size and offset are measured now against the current bounds and are used only
        // later, when the footer title is positioned.
        Size footerSize = LabelRenderer2.CalculateAutoSize(context, chart.GetFooter(), bounds, series.Count, false, series.apay(0));
        int footerOffset = chart.GetFooter().__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
        // Footer labels are laid out, and any edge crossing available less gap takes its overshoot
        // off bounds. With available right 388 and gap 4, labels ending at 400 cut 16 from the
        // width; labels starting at X 10 against available X 12 shift bounds right by 6. Empty or
        // zero-sized label boxes change nothing.
        if (!ChartRenderHelper.IsRectangleEmpty(bounds)
            && chart.GetFooter().__n6f4b6612125fb3a0daecd279() != Orientation.None
            && chart.GetFooter().__n19581e27de7ced00ff1ce50b()
            && showSeriesAxis) {
            Rectangle footerLabels = LabelRenderer2.ComputeItemBounds(context, chart.GetFooter(), seriesCount, isProjected);
            if (!footerLabels.IsEmpty && footerLabels.Width > 0 && footerLabels.Height > 0) {
                if (footerLabels.Right > available.Right - gap) {
                    bounds.Width -= footerLabels.Right - (available.Right - gap);
                }
                if (footerLabels.Bottom > available.Bottom - gap) {
                    bounds.Height -= footerLabels.Bottom - (available.Bottom - gap);
                }
                if (footerLabels.X < available.X + gap) {
                    int shiftX = available.X + gap - footerLabels.X;
                    bounds.X += shiftX;
                    bounds.Width -= shiftX;
                }
                if (footerLabels.Y < available.Y + gap) {
                    int shiftY = available.Y + gap - footerLabels.Y;
                    bounds.Y += shiftY;
                    bounds.Height -= shiftY;
                }
            }
            // This refit after the footer labels passes false, not isProjected.
            ElementPainter.yzo(chart, bounds, false);
        }

        // The value label size is measured once here and reused by PositionAxisTitle when the
        // value title is placed.
        Size valueLabelSize = LabelRenderer2.MeasureDataLabel(context, chart.GetRightSection(), series.apay(0), isProjected);
        if (!ChartRenderHelper.IsRectangleEmpty(bounds)
            && chart.GetRightSection().__n6f4b6612125fb3a0daecd279() != Orientation.None
            && chart.GetRightSection().__n19581e27de7ced00ff1ce50b()) {
            // Projected charts need only vertical room. If the space between the bottom of bounds
            // and the first inner corner is smaller than the label height, bounds loses the
            // shortfall: bottom 300, corner Y 290 and label height 14 give a space of 10, so the
            // height drops by 4.
            if (isProjected) {
                PointF[] innerCorners = GetInnerCorners(chart);
                int labelHeight = valueLabelSize.Height;
                if (bounds.Bottom - (int)innerCorners[0].Y < labelHeight) {
                    bounds.Height = bounds.Height - labelHeight + (bounds.Bottom - (int)innerCorners[0].Y);
                }
            } else {
                // Flat charts put value labels on the side of the anchor vertex. If the anchor
                // lies left of the centre X read from gab(), the left space after the title width
                // decides; otherwise the right space decides. Either way, a shortfall costs the
                // full label width, not just the missing part.
                PointF valueAnchor = GetAnchorPoint(chart);
                if (valueAnchor.X < chart.GetHeader().gab()) {
                    // Example: anchor X 80, bounds X 12 and a title width of 30 leave 38, so a
                    // 45-wide label moves bounds right by 45.
                    int leftSpace = (int)(valueAnchor.X - bounds.X);
                    leftSpace -= chart.GetRightSection().ndc().ipf().aejk.Size.Width;
                    if (leftSpace < valueLabelSize.Width) {
                        bounds.X += valueLabelSize.Width;
                        bounds.Width -= valueLabelSize.Width;
                    }
                } else {
                    int rightSpace = (int)(bounds.Right - valueAnchor.X);
                    if (rightSpace < valueLabelSize.Width) {
                        bounds.Width -= valueLabelSize.Width;
                    }
                }
                // Only half a label height is reserved vertically. With a negative GetMargin it is
                // reserved above the anchor, measured from the clip top to anchor Y less fzz();
                // otherwise it is reserved below the anchor, measured to the clip bottom.
                if (chart.GetMargin() < 0) {
                    float labelTop = valueAnchor.Y - chart.GetHeader().fzz();
                    RectangleF clipTop = chart.GetClipBounds();
                    if (labelTop - clipTop.Y < valueLabelSize.Height / 2) {
                        bounds.Y += valueLabelSize.Height / 2;
                        bounds.Height -= valueLabelSize.Height / 2;
                    }
                } else {
                    RectangleF clipBottom = chart.GetClipBounds();
                    if (clipBottom.Bottom - valueAnchor.Y < valueLabelSize.Height / 2) {
                        bounds.Height -= valueLabelSize.Height / 2;
                    }
                }
            }
            ElementPainter.yzo(chart, bounds, isProjected);
        }

        // For projected charts with an automatic minimum, the right scale is rebuilt against fzx()
        // and its labels are measured again. The new measurement is not kept, so valueLabelSize
        // still holds the earlier size.
        if (isProjected && autoMinimum) {
            ListHelper.fyz(chart.GetRightSection(), lowerValue, upperValue, chart.__n4a44dc15364204a80fe80e90(), chart.GetHeader().fzx(), isProjected, series.apay(0), autoMajorUnit, autoMinorUnit, autoMinimum);
            LabelRenderer2.MeasureDataLabel(context, chart.GetRightSection(), series.apay(0), isProjected);
        }

        // The category offset grows by its own value once per apaz element: an offset of 4 with
        // two elements becomes 4 + 4 * 2 = 12.
        Size categorySize = LabelRenderer2.CalculateAutoSize(context, chart.GetTopSection(), bounds, seriesCount, isProjected, series.apay(0));
        int categoryOffset = chart.GetTopSection().__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
        if (chart.GetPictures().apaz() != null) {
            categoryOffset += categoryOffset * chart.GetPictures().apaz().Length;
        }
        if (!ChartRenderHelper.IsRectangleEmpty(bounds)
            && chart.GetTopSection().__n6f4b6612125fb3a0daecd279() != Orientation.None
            && chart.GetTopSection().__n19581e27de7ced00ff1ce50b()) {
            // Projected charts reserve the label width plus the offset on the left when the anchor
            // vertex lies closer than that to available.X. Flat charts trim bounds by label
            // overflow exactly as for the footer.
            if (isProjected) {
                PointF categoryAnchor = GetAnchorPoint(chart);
                int needed = categorySize.Width + categoryOffset;
                int categorySpace = (int)(categoryAnchor.X - available.X);
                // Example: anchor X 70, available X 12, label width 50 and offset 12 need 62 but
                // have 58, so bounds moves right by 62.
                if (categorySpace < needed) {
                    bounds.X += needed;
                    bounds.Width -= needed;
                }
            } else {
                Rectangle categoryLabels = LabelRenderer2.ComputeItemBounds(context, chart.GetTopSection(), seriesCount, isProjected);
                if (!categoryLabels.IsEmpty && categoryLabels.Width > 0 && categoryLabels.Height > 0) {
                    if (categoryLabels.Right > available.Right - gap) {
                        bounds.Width -= categoryLabels.Right - (available.Right - gap);
                    }
                    if (categoryLabels.Bottom > available.Bottom - gap) {
                        bounds.Height -= categoryLabels.Bottom - (available.Bottom - gap);
                    }
                    if (categoryLabels.X < available.X + gap) {
                        int moveX = available.X + gap - categoryLabels.X;
                        bounds.X += moveX;
                        bounds.Width -= moveX;
                    }
                    if (categoryLabels.Y < available.Y + gap) {
                        int moveY = available.Y + gap - categoryLabels.Y;
                        bounds.Y += moveY;
                        bounds.Height -= moveY;
                    }
                }
            }
            ElementPainter.yzo(chart, bounds, isProjected);
        }

        // Second table pass. The row height is measured again against the now smaller bounds, and
        // only growth beyond avnb() is handled; extra is read after the new height has been
        // stored.
        if (!ChartRenderHelper.IsRectangleEmpty(bounds) && chart.GetIsAutoScale()) {
            int tableTotal = SheetPainter.MeasureHeight(context, chart.GetPageCount(), bounds);
            if (tableTotal > chart.GetPageCount().avnb()) {
                chart.GetPageCount().__n5feceb66ffc86f38d952786c(tableTotal);
                int extra = tableTotal - chart.GetPageCount().avnb();
                chart.GetPageCount().avmm.Height += extra;
                GetInnerCorners(chart);
                // The grouping follows the first table pass. Octants 0, 3, 4, 7 and 8 with a
                // positive GetMargin lose extra plus borderGap and reset the top section again.
                // The others lose extra and move avmm up by the same amount, so its bottom edge
                // stays where it was.
                if (chart.GetMargin() > 0 && !isProjected) {
                    switch (octant) {
                    case 0:
                    case 3:
                    case 4:
                    case 7:
                    case 8:
                        bounds.Height -= extra + borderGap;
                        chart.GetTopSection().nct(Orientation.None);
                        chart.GetTopSection().__n6b86b273ff34fce19d6b804e(Direction.Down);
                        chart.GetTopSection().nct(Direction.Down);
                        break;
                    case 1:
                    case 2:
                    case 5:
                    case 6:
                        bounds.Height -= extra;
                        chart.GetPageCount().avmm.Y -= extra;
                        break;
                    }
                } else {
                    bounds.Height -= extra;
                    chart.GetPageCount().avmm.Y -= extra;
                }
                ElementPainter.yzo(chart, bounds, isProjected);
            }
        }

        // Retry for crowded value labels. labelCount from fzf is compared with the plot extent
        // rounded up: fzx() when projected, fzz() when flat. Only with an automatic minimum, more
        // than three entries in nce, a nonzero limit and labelCount above it are the labels
        // cleared, the four auto settings captured before the first pass handed back, and the
        // scale rebuilt using the first series' lao() as the kind.
        if (!ChartRenderHelper.IsRectangleEmpty(bounds) && chart.GetRightSection().__n19581e27de7ced00ff1ce50b()) {
            int labelCount = ListHelper.fzf(context, chart.GetRightSection(), isProjected, chart.GetPictures().apay(0), bounds);
            int labelLimit;
            if (isProjected) {
                labelLimit = ChartRenderHelper.CeilingToInt(chart.GetHeader().fzx());
            } else {
                labelLimit = ChartRenderHelper.CeilingToInt(chart.GetHeader().fzz());
            }
            if (autoMinimum
                && chart.GetRightSection().nce.Count > 3
                && labelCount > labelLimit
                && labelLimit != 0) {
                chart.GetRightSection().nce.Clear();
                chart.GetRightSection().__n2c624232cdd221771294dfbb(autoMinimum);
                chart.GetRightSection().__n19581e27de7ced00ff1ce50b(autoMaximum);
                chart.GetRightSection().__n7902699be42c8a8e46fbbb45(autoMajorUnit);
                chart.GetRightSection().__ne7f6c011776e8db7cd330b54(autoMinorUnit);
                ListHelper.fyz(context, chart.GetRightSection(), lowerValue, upperValue, valueFlag, chart.GetRightSection().nce, chart.GetPictures().apay(0).lao(), bounds, isProjected, chart.GetPictures().apay(0));
            }
        }

        // Final title positions are set from the settled bounds after every step above has trimmed
        // it. These calls only move the title rectangles and no longer change bounds.
        if (!ChartRenderHelper.IsRectangleEmpty(bounds)
            && chart.GetTopSection().ndc().iph()
            && chart.GetTopSection().__n19581e27de7ced00ff1ce50b()) {
            PositionAxisTitle(chart.GetTopSection(), bounds, isProjected, valueLabelSize, categorySize, categoryOffset);
        }
        if (!ChartRenderHelper.IsRectangleEmpty(bounds)
            && chart.GetRightSection().ndc().iph()
            && chart.GetRightSection().__n19581e27de7ced00ff1ce50b()) {
            PositionAxisTitle(chart.GetRightSection(), bounds, isProjected, valueLabelSize, categorySize, categoryOffset);
        }

        // The footer title is positioned from the outer edge. footerExtent adds footerOffset to
        // the width when the footer has an orientation.
        if (!ChartRenderHelper.IsRectangleEmpty(bounds)
            && chart.GetFooter().ndc().iph()
            && chart.GetFooter().__n19581e27de7ced00ff1ce50b()) {
            Size footerExtent = footerSize;
            if (chart.GetFooter().__n6f4b6612125fb3a0daecd279() != Orientation.None) {
                footerExtent.Width += footerOffset;
            }
            PointF[] outerCorners = GetOuterCorners(chart);
            // A level edge centres the title horizontally on the edge's midpoint unless GetMargin
            // is negative; corners at X 100 and 200 give a centre of 150.
            if (outerCorners[0].Y == outerCorners[1].Y) {
                if (chart.GetMargin() >= 0) {
                    chart.GetFooter().ndc().ipf().aejk.X = (int)((outerCorners[0].X + outerCorners[1].X) / 2f - chart.GetFooter().ndc().ipf().aejk.Width / 2);
                }
            } else {
                // The outer edge slants only in octants 0, 3, 4, 7 and 8. The title goes right of
                // the midpoint by the rotated extent in octants 0, 4 and 8, and left of it, less
                // its own width, in 3 and 7. Y is set to the midpoint of the edge.
                switch (octant) {
                case 0:
                case 4:
                case 8:
                    chart.GetFooter().ndc().ipf().aejk.X = (int)(Math.Abs(outerCorners[0].X + outerCorners[1].X) / 2f + GetRotatedExtent(chart, footerExtent));
                    break;
                case 3:
                case 7:
                    chart.GetFooter().ndc().ipf().aejk.X = (int)(Math.Abs(outerCorners[0].X + outerCorners[1].X) / 2f - chart.GetFooter().ndc().ipf().aejk.Width - GetRotatedExtent(chart, footerExtent));
                    break;
                }
                chart.GetFooter().ndc().ipf().aejk.Y = (int)(Math.Abs(outerCorners[0].Y + outerCorners[1].Y) / 2f);
            }
        }

        // Final table placement for flat auto-scale charts with a positive GetMargin in octants 0,
        // 3, 4, 7 and 8. avmm starts at whichever of the first two inner corners lies further left
        // and spans their horizontal distance: corners at X 260 and 60 give X 60 and width 200.
        if (!ChartRenderHelper.IsRectangleEmpty(bounds) && chart.GetIsAutoScale() && !isProjected) {
            PointF[] tableCorners = GetInnerCorners(chart);
            if (chart.GetMargin() > 0) {
                switch (octant) {
                case 0:
                case 3:
                case 4:
                case 7:
                case 8: {
                    int corner = tableCorners[0].X < tableCorners[1].X ? 0 : 1;
                    chart.GetPageCount().avmm.X = (int)tableCorners[corner].X;
                    chart.GetPageCount().avmm.Y = (int)tableCorners[corner].Y;
                    chart.GetPageCount().avmm.Width = (int)Math.Abs(tableCorners[1].X - tableCorners[0].X);
                    break;
                }
                }
            }
        }
    }

    /// <summary>
    /// The layout is recomputed on every call, because ArrangeElements runs first; the early
    /// returns repeat its checks, so an empty chart draws nothing. savedHint is captured before any
    /// hint change, and each anti-aliased section restores it.
    /// </summary>
    internal static void RenderContent(ChartData chart) {
        ArrangeElements(chart);
        Canvas context = chart.__nd59eced1ded07f84c145592f();
        TextRenderingHint savedHint = chart.__nd59eced1ded07f84c145592f().__n4523540f1504cd17100c4835();
        SeriesCollection series = chart.GetPictures();
        if (chart.GetPictures().Count == 0) {
            return;
        }
        if (ListHelper.fzd((IList)chart.GetPictures().apbd()) == 0) {
            return;
        }

        // isProjected is recomputed from the kind. The outline's aekj() is called here with its
        // result discarded, and is called again before the plot is drawn.
        bool isProjected = ListHelper.fzc(chart.__n4a44dc15364204a80fe80e90());
        chart.GetOutline().aekj();
        int seriesCount = chart.GetPictures().apbb();
        // primaryOffset and depthOffset come from the right section against two header extents,
        // and the top section gets the same two fyz calls with the series. Only the band, value,
        // scaled, area and scaled-line drawers receive one of these offsets.
        float primaryOffset = ListHelper.fyz(chart.GetRightSection(), (int)chart.GetHeader().fzv(), (int)chart.GetHeader().fzx(), isProjected);
        double crossValue = chart.GetRightSection().__n5f9c4ab08cac7457e9111a30();
        float depthOffset = ListHelper.fyz(chart.GetRightSection(), (int)(chart.GetHeader().fzw() - chart.GetHeader().fzz()), (int)chart.GetHeader().fzz(), isProjected);
        ListHelper.fyz(chart.GetTopSection(), (int)(chart.GetHeader().fzw() - chart.GetHeader().fzz()), (int)chart.GetHeader().fzz(), isProjected, chart.GetPictures());
        ListHelper.fyz(chart.GetTopSection(), (int)chart.GetHeader().fzv(), (int)chart.GetHeader().fzx(), isProjected, chart.GetPictures());
        // The first series decides how the outline is prepared: aekf is called on the outline when
        // lba() is true; otherwise ChartPainter.aimz draws it.
        DataSeries3 firstSeries = (DataSeries3)chart.GetPictures().apbe()[0];
        if (firstSeries.lba()) {
            chart.GetOutline().aekf();
        } else {
            ChartPainter.aimz(context, chart.GetOutline());
        }

        // plotArea is copied from the outline's aejj before the loop. Each series cell and each
        // point cell then receives that rectangle's width and height.
        Rectangle plotArea = chart.GetOutline().aejj;
        for (int seriesIndex = 0; seriesIndex < series.Count; seriesIndex++) {
            CellData seriesCell = series.apay(seriesIndex).kzv();
            seriesCell.zbx().__nef2d127de37b942baad06145(chart.GetOutline().aejj.Width);
            seriesCell.zbx().__n6b86b273ff34fce19d6b804e(chart.GetOutline().aejj.Height);
            for (int pointIndex = 0; pointIndex < series[seriesIndex].__n4fc82b26aecb47d2868c4efb().Count; pointIndex++) {
                CellData pointCell = series.apay(seriesIndex).lac().nai(pointIndex).vul();
                pointCell.zbx().__nef2d127de37b942baad06145(chart.GetOutline().aejj.Width);
                pointCell.zbx().__n6b86b273ff34fce19d6b804e(chart.GetOutline().aejj.Height);
            }
        }

        // The plot is drawn only when aekj() is false. Each family of chart kinds goes to one
        // drawer; kinds with no case draw no plot but still get labels, titles, table and legend
        // below.
        ElementPainter.yzo(context, chart, isProjected);
        if (!chart.GetOutline().aekj()) {
            switch (chart.__n4a44dc15364204a80fe80e90()) {
            case TokenKind5.Value:
                ValueRenderer.iov(context, chart, depthOffset, crossValue, seriesCount);
                break;
            case TokenKind5.ValueMarked:
                ValueRenderer.iov(context, chart, depthOffset, crossValue, seriesCount, false);
                break;
            case TokenKind5.ValueFilled:
                ValueRenderer.iov(context, chart, depthOffset, crossValue, seriesCount, true);
                break;
            case TokenKind5.Band:
            case TokenKind5.BandStacked:
            case TokenKind5.BandPercent:
            case TokenKind5.BandDepth:
                BarChartLayout.LayoutBands(context, chart, primaryOffset, crossValue, seriesCount);
                break;
            case TokenKind5.Row:
            case TokenKind5.RowStacked:
            case TokenKind5.RowPercent:
            case TokenKind5.RowDepth:
                BarChartLayout.LayoutRows(context, chart, crossValue, seriesCount);
                break;
            case TokenKind5.Column:
            case TokenKind5.ColumnStacked:
            case TokenKind5.ColumnPercent:
            case TokenKind5.ColumnDepth:
                BarChartLayout.LayoutColumns(context, chart, crossValue, seriesCount);
                break;
            case TokenKind5.Scaled:
            case TokenKind5.ScaledStacked:
            case TokenKind5.ScaledPercent:
            case TokenKind5.ScaledDepth:
                ChartPainter2.ayiq(context, chart, depthOffset, crossValue, seriesCount);
                break;
            case TokenKind5.Area:
            case TokenKind5.AreaStacked:
            case TokenKind5.AreaPercent:
            case TokenKind5.AreaDepth:
                ChartPainter2.ayis(context, chart, depthOffset, crossValue, seriesCount);
                break;
            case TokenKind5.Step:
            case TokenKind5.StepStacked:
            case TokenKind5.StepPercent:
            case TokenKind5.StepDepth:
                ChartPainter2.ayiq(context, chart, crossValue, seriesCount);
                break;
            case TokenKind5.Line:
            case TokenKind5.LineStacked:
            case TokenKind5.LinePercent:
            case TokenKind5.LineDepth:
                ChartPainter2.ayir(context, chart, crossValue, seriesCount);
                break;
            case TokenKind5.ScaledLine:
                ChartPainter2.ayir(context, chart, depthOffset, crossValue, seriesCount);
                break;
            case TokenKind5.Round:
            case TokenKind5.RoundExploded:
                ChartLayoutHelper.BuildChartSeries(context, chart);
                break;
            }
        }

        // Axis labels are drawn anti-aliased only when both the drawing and outline flags are set,
        // and the same test restores savedHint afterwards. The right-section and top-section
        // labels each choose their drawer by isProjected.
        if (chart.GetDrawing().aejy().__nd4735e3a265e16eee03f5971()
            && chart.GetOutline().aejy().__nd4735e3a265e16eee03f5971()) {
            chart.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
        }
        if (chart.GetRightSection().__n19581e27de7ced00ff1ce50b()) {
            if (isProjected) {
                LabelRenderer2.DrawDataLabels2(context, chart.GetRightSection());
            } else {
                LabelRenderer2.RenderCell(context, chart.GetRightSection());
            }
        }
        if (chart.GetTopSection().__n19581e27de7ced00ff1ce50b()) {
            if (isProjected) {
                LabelRenderer2.DrawHierarchyLevel(context, chart.GetTopSection(), seriesCount, plotArea);
            } else {
                LabelRenderer2.LayoutLabels(context, chart.GetTopSection(), seriesCount, plotArea, isProjected);
            }
        }
        if (chart.GetFooter().__n19581e27de7ced00ff1ce50b()) {
            LabelRenderer2.LayoutLabels(context, chart.GetFooter());
        }
        if (chart.GetDrawing().aejy().__nd4735e3a265e16eee03f5971()
            && chart.GetOutline().aejy().__nd4735e3a265e16eee03f5971()) {
            chart.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(savedHint);
        }

        // Axis titles are drawn after the labels, in the order right, top, footer, followed by the
        // chart title. RenderAxisTitle skips a title when the outline of the chart from ncy()
        // reports aekj().
        if (chart.GetRightSection().ndc().iph() && chart.GetRightSection().__n19581e27de7ced00ff1ce50b()) {
            RenderAxisTitle(chart, context, chart.GetRightSection());
        }
        if (chart.GetTopSection().ndc().iph() && chart.GetTopSection().__n19581e27de7ced00ff1ce50b()) {
            RenderAxisTitle(chart, context, chart.GetTopSection());
        }
        if (chart.GetFooter().ndc().iph() && chart.GetFooter().__n19581e27de7ced00ff1ce50b()) {
            RenderAxisTitle(chart, context, chart.GetFooter());
        }
        if (chart.GetCellStyles().iph()) {
            LayoutRenderer.RenderNode(chart, chart.GetCellStyles());
        }

        // The table is drawn inside the same anti-alias bracket as the labels.
        if (chart.GetIsAutoScale()) {
            if (chart.GetDrawing().aejy().__nd4735e3a265e16eee03f5971()
                && chart.GetOutline().aejy().__nd4735e3a265e16eee03f5971()) {
                chart.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
            }
            SheetPainter.DrawSheet(context, chart.GetPageCount(), isProjected);
            if (chart.GetDrawing().aejy().__nd4735e3a265e16eee03f5971()
                && chart.GetOutline().aejy().__nd4735e3a265e16eee03f5971()) {
                chart.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(savedHint);
            }
        }

        // For its anti-alias bracket, the legend tests the printer's asfl flags instead of the
        // outline's. It also uses the asff value stored during layout, so drawing follows the same
        // path as placement.
        if (chart.GetShowGrid()) {
            if (chart.GetDrawing().aejy().__nd4735e3a265e16eee03f5971()
                && chart.GetPrinter().asfl().aejy().__nd4735e3a265e16eee03f5971()) {
                chart.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
            }
            if (chart.__n4a44dc15364204a80fe80e90() == TokenKind5.RoundExploded
                || chart.__n4a44dc15364204a80fe80e90() == TokenKind5.Round
                || chart.GetPrinter().asff) {
                CellRenderer2.DrawAxisLabels(context, chart.GetPrinter(), firstSeries);
            } else {
                CellRenderer2.kxo(context, chart.GetPrinter(), isProjected, firstSeries);
            }
            if (chart.GetDrawing().aejy().__nd4735e3a265e16eee03f5971()
                && chart.GetPrinter().asfl().aejy().__nd4735e3a265e16eee03f5971()) {
                chart.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(savedHint);
            }
        }
    }

    /// <summary>
    /// Acts only on round kinds. Series whose lae() is true get their flag set. The chart-wide
    /// settings in the loop body run once per series with the same values: auto scale off, top and
    /// right titles emptied and disabled, and their fills set to None. With no series the loop body
    /// never runs and only the GetMargin clamp to 1..90 applies.
    /// </summary>
    private static void PrepareRoundChart(ChartData chart) {
        TokenKind5 kind = chart.__n4a44dc15364204a80fe80e90();
        if (kind != TokenKind5.Round && kind != TokenKind5.RoundExploded) {
            return;
        }
        foreach (DataSeries3 item in chart.GetPictures()) {
            if (item.lae()) {
                item.__nd4735e3a265e16eee03f5971(true);
            }
            chart.SetIsAutoScale(false);
            chart.GetTopSection().__n4e07408562bedb8b60ce05c1(false);
            chart.GetTopSection().ndc().ipf("");
            chart.GetRightSection().__n4e07408562bedb8b60ce05c1(false);
            chart.GetRightSection().ndc().ipf("");
            chart.GetTopSection().nct().__n5feceb66ffc86f38d952786c(FillMode3.None);
            chart.GetTopSection().__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c(FillMode3.None);
            chart.GetRightSection().nct().__n5feceb66ffc86f38d952786c(FillMode3.None);
            chart.GetRightSection().__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c(FillMode3.None);
        }
        if (chart.GetMargin() < 1) {
            chart.SetPageWidth(1);
        }
        if (chart.GetMargin() > 90) {
            chart.SetPageWidth(90);
        }
    }

    /// <summary>
    /// Builds the four corners of the plot floor as a parallelogram centred on (gab(), fzw()). The
    /// angle is the rotation folded into 0..45 (both 100 and 80 give 10), and width and depth swap
    /// in octants 1, 2, 5 and 6. skew is depth * sin(angle) and rise is depth * sin(GetMargin). The
    /// result is reordered so corners[0] and corners[1] form one edge and corners[2] and corners[3]
    /// the opposite edge. An octant outside 0 to 8 matches no case and returns four (0, 0) points.
    /// </summary>
    internal static PointF[] GetInnerCorners(ChartData chart) {
        PointF center = new PointF(chart.GetHeader().gab(), chart.GetHeader().fzw());
        int angle = chart.GetRotation() % 90;
        if (angle >= 45) {
            angle = 90 - angle;
        }
        int octant = chart.GetRotation() / 45;
        float width;
        float depth;
        switch (octant) {
        case 0:
        case 3:
        case 4:
        case 7:
        case 8:
            width = chart.GetHeader().fzx();
            depth = chart.GetHeader().fzy();
            break;
        default:
            width = chart.GetHeader().fzy();
            depth = chart.GetHeader().fzx();
            break;
        }
        float skew = depth * (float)Math.Sin(angle * Math.PI / 180d);
        float rise = depth * (float)Math.Sin(chart.GetMargin() * Math.PI / 180d);
        PointF[] quad = new PointF[4];
        PointF[] corners = new PointF[4];
        // Octant 0 with centre (200, 150), width 200, skew 50 and rise 40 gives (75, 170), (275,
        // 170), (125, 130) and (325, 130), so the first edge is the one with the larger Y. This
        // first edge is level in octants 0, 3, 4, 7 and 8 and slants by rise in 1, 2, 5 and 6.
        switch (octant) {
        case 0:
        case 8:
            quad[0].X = center.X - (width + skew) / 2f;
            quad[1].X = quad[0].X + width;
            quad[2].X = quad[1].X + skew;
            quad[3].X = quad[0].X + skew;
            quad[0].Y = center.Y + rise / 2f;
            quad[1].Y = quad[0].Y;
            quad[2].Y = quad[1].Y - rise;
            quad[3].Y = quad[2].Y;
            corners[0] = quad[0];
            corners[1] = quad[1];
            corners[2] = quad[3];
            corners[3] = quad[2];
            break;
        case 1:
            quad[0].X = center.X - (width + skew) / 2f;
            quad[1].X = quad[0].X + skew;
            quad[2].X = quad[1].X + width;
            quad[3].X = quad[0].X + width;
            quad[0].Y = center.Y - rise / 2f;
            quad[1].Y = quad[0].Y + rise;
            quad[2].Y = quad[1].Y;
            quad[3].Y = quad[0].Y;
            corners[0] = quad[0];
            corners[1] = quad[1];
            corners[2] = quad[3];
            corners[3] = quad[2];
            break;
        case 2:
            quad[1].X = center.X - (width + skew) / 2f;
            quad[0].X = quad[1].X + skew;
            quad[2].X = quad[1].X + width;
            quad[3].X = quad[0].X + width;
            quad[0].Y = center.Y - rise / 2f;
            quad[1].Y = quad[0].Y + rise;
            quad[2].Y = quad[1].Y;
            quad[3].Y = quad[0].Y;
            corners[0] = quad[3];
            corners[1] = quad[2];
            corners[2] = quad[0];
            corners[3] = quad[1];
            break;
        case 3:
            quad[1].X = center.X - (width + skew) / 2f;
            quad[0].X = quad[1].X + width;
            quad[2].X = quad[1].X + skew;
            quad[3].X = quad[2].X + width;
            quad[0].Y = center.Y - rise / 2f;
            quad[1].Y = quad[0].Y;
            quad[2].Y = quad[1].Y + rise;
            quad[3].Y = quad[2].Y;
            corners[0] = quad[3];
            corners[1] = quad[2];
            corners[2] = quad[0];
            corners[3] = quad[1];
            break;
        case 4:
            quad[0].X = center.X + (width + skew) / 2f;
            quad[1].X = quad[0].X - width;
            quad[2].X = quad[1].X - skew;
            quad[3].X = quad[2].X + width;
            quad[0].Y = center.Y - rise / 2f;
            quad[1].Y = quad[0].Y;
            quad[2].Y = quad[1].Y + rise;
            quad[3].Y = quad[2].Y;
            corners[0] = quad[3];
            corners[1] = quad[2];
            corners[2] = quad[0];
            corners[3] = quad[1];
            break;
        case 5:
            quad[0].X = center.X + (width + skew) / 2f;
            quad[1].X = quad[0].X - skew;
            quad[2].X = quad[1].X - width;
            quad[3].X = quad[0].X - width;
            quad[0].Y = center.Y + rise / 2f;
            quad[1].Y = quad[0].Y - rise;
            quad[2].Y = quad[1].Y;
            quad[3].Y = quad[0].Y;
            corners[0] = quad[3];
            corners[1] = quad[2];
            corners[2] = quad[0];
            corners[3] = quad[1];
            break;
        case 6:
            quad[1].X = center.X + (width + skew) / 2f;
            quad[0].X = quad[1].X - skew;
            quad[2].X = quad[1].X - width;
            quad[3].X = quad[0].X - width;
            quad[0].Y = center.Y + rise / 2f;
            quad[1].Y = quad[0].Y - rise;
            quad[2].Y = quad[1].Y;
            quad[3].Y = quad[0].Y;
            corners[0] = quad[0];
            corners[1] = quad[1];
            corners[2] = quad[3];
            corners[3] = quad[2];
            break;
        case 7:
            quad[1].X = center.X + (width + skew) / 2f;
            quad[0].X = quad[1].X - width;
            quad[2].X = quad[1].X - skew;
            quad[3].X = quad[2].X - width;
            quad[0].Y = center.Y + rise / 2f;
            quad[1].Y = quad[0].Y;
            quad[2].Y = quad[1].Y - rise;
            quad[3].Y = quad[2].Y;
            corners[0] = quad[0];
            corners[1] = quad[1];
            corners[2] = quad[3];
            corners[3] = quad[2];
            break;
        }
        return corners;
    }

    /// <summary>
    /// Repeats the parallelogram of GetInnerCorners and must be changed together with it. It
    /// returns one side edge: vertices 1 and 2 in octants 0 to 3 and 8, vertices 0 and 3 in octants
    /// 4 to 7. That edge is level in octants 1, 2, 5 and 6 and slants by rise in the others; with
    /// the octant-0 numbers above, it runs from (275, 170) to (325, 130).
    /// </summary>
    internal static PointF[] GetOuterCorners(ChartData chart) {
        PointF center = new PointF(chart.GetHeader().gab(), chart.GetHeader().fzw());
        int angle = chart.GetRotation() % 90;
        if (angle >= 45) {
            angle = 90 - angle;
        }
        int octant = chart.GetRotation() / 45;
        float width;
        float depth;
        switch (octant) {
        case 0:
        case 3:
        case 4:
        case 7:
        case 8:
            width = chart.GetHeader().fzx();
            depth = chart.GetHeader().fzy();
            break;
        default:
            width = chart.GetHeader().fzy();
            depth = chart.GetHeader().fzx();
            break;
        }
        float skew = depth * (float)Math.Sin(angle * Math.PI / 180d);
        float rise = depth * (float)Math.Sin(chart.GetMargin() * Math.PI / 180d);
        PointF[] quad = new PointF[4];
        PointF[] edge = new PointF[2];
        switch (octant) {
        case 0:
        case 8:
            quad[0].X = center.X - (width + skew) / 2f;
            quad[1].X = quad[0].X + width;
            quad[2].X = quad[1].X + skew;
            quad[3].X = quad[0].X + skew;
            quad[0].Y = center.Y + rise / 2f;
            quad[1].Y = quad[0].Y;
            quad[2].Y = quad[1].Y - rise;
            quad[3].Y = quad[2].Y;
            edge[0] = quad[1];
            edge[1] = quad[2];
            break;
        case 1:
            quad[0].X = center.X - (width + skew) / 2f;
            quad[1].X = quad[0].X + skew;
            quad[2].X = quad[1].X + width;
            quad[3].X = quad[0].X + width;
            quad[0].Y = center.Y - rise / 2f;
            quad[1].Y = quad[0].Y + rise;
            quad[2].Y = quad[1].Y;
            quad[3].Y = quad[0].Y;
            edge[0] = quad[1];
            edge[1] = quad[2];
            break;
        case 2:
            quad[1].X = center.X - (width + skew) / 2f;
            quad[0].X = quad[1].X + skew;
            quad[2].X = quad[1].X + width;
            quad[3].X = quad[0].X + width;
            quad[0].Y = center.Y - rise / 2f;
            quad[1].Y = quad[0].Y + rise;
            quad[2].Y = quad[1].Y;
            quad[3].Y = quad[0].Y;
            edge[0] = quad[1];
            edge[1] = quad[2];
            break;
        case 3:
            quad[1].X = center.X - (width + skew) / 2f;
            quad[0].X = quad[1].X + width;
            quad[2].X = quad[1].X + skew;
            quad[3].X = quad[2].X + width;
            quad[0].Y = center.Y - rise / 2f;
            quad[1].Y = quad[0].Y;
            quad[2].Y = quad[1].Y + rise;
            quad[3].Y = quad[2].Y;
            edge[0] = quad[1];
            edge[1] = quad[2];
            break;
        case 4:
            quad[0].X = center.X + (width + skew) / 2f;
            quad[1].X = quad[0].X - width;
            quad[2].X = quad[1].X - skew;
            quad[3].X = quad[2].X + width;
            quad[0].Y = center.Y - rise / 2f;
            quad[1].Y = quad[0].Y;
            quad[2].Y = quad[1].Y + rise;
            quad[3].Y = quad[2].Y;
            edge[0] = quad[0];
            edge[1] = quad[3];
            break;
        case 5:
            quad[0].X = center.X + (width + skew) / 2f;
            quad[1].X = quad[0].X - skew;
            quad[2].X = quad[1].X - width;
            quad[3].X = quad[0].X - width;
            quad[0].Y = center.Y + rise / 2f;
            quad[1].Y = quad[0].Y - rise;
            quad[2].Y = quad[1].Y;
            quad[3].Y = quad[0].Y;
            edge[0] = quad[0];
            edge[1] = quad[3];
            break;
        case 6:
            quad[1].X = center.X + (width + skew) / 2f;
            quad[0].X = quad[1].X - skew;
            quad[2].X = quad[1].X - width;
            quad[3].X = quad[0].X - width;
            quad[0].Y = center.Y + rise / 2f;
            quad[1].Y = quad[0].Y - rise;
            quad[2].Y = quad[1].Y;
            quad[3].Y = quad[0].Y;
            edge[0] = quad[0];
            edge[1] = quad[3];
            break;
        case 7:
            quad[1].X = center.X + (width + skew) / 2f;
            quad[0].X = quad[1].X - width;
            quad[2].X = quad[1].X - skew;
            quad[3].X = quad[2].X - width;
            quad[0].Y = center.Y + rise / 2f;
            quad[1].Y = quad[0].Y;
            quad[2].Y = quad[1].Y - rise;
            quad[3].Y = quad[2].Y;
            edge[0] = quad[0];
            edge[1] = quad[3];
            break;
        }
        return edge;
    }

    /// <summary>
    /// Builds the same parallelogram again and returns a single vertex chosen per octant: quad[0]
    /// in octant 0, so (75, 170) in the earlier example. Octants outside 0 to 8 return
    /// PointF.Empty. Callers compare its X with gab(), the centre X, to decide whether value labels
    /// and titles go on the left or the right.
    /// </summary>
    internal static PointF GetAnchorPoint(ChartData chart) {
        PointF center = new PointF(chart.GetHeader().gab(), chart.GetHeader().fzw());
        int angle = chart.GetRotation() % 90;
        if (angle >= 45) {
            angle = 90 - angle;
        }
        int octant = chart.GetRotation() / 45;
        float width;
        float depth;
        switch (octant) {
        case 0:
        case 3:
        case 4:
        case 7:
        case 8:
            width = chart.GetHeader().fzx();
            depth = chart.GetHeader().fzy();
            break;
        default:
            width = chart.GetHeader().fzy();
            depth = chart.GetHeader().fzx();
            break;
        }
        float skew = depth * (float)Math.Sin(angle * Math.PI / 180d);
        float rise = depth * (float)Math.Sin(chart.GetMargin() * Math.PI / 180d);
        PointF[] quad = new PointF[4];
        PointF anchor = PointF.Empty;
        switch (octant) {
        case 0:
        case 8:
            quad[0].X = center.X - (width + skew) / 2f;
            quad[1].X = quad[0].X + width;
            quad[2].X = quad[1].X + skew;
            quad[3].X = quad[0].X + skew;
            quad[0].Y = center.Y + rise / 2f;
            quad[1].Y = quad[0].Y;
            quad[2].Y = quad[1].Y - rise;
            quad[3].Y = quad[2].Y;
            anchor = quad[0];
            break;
        case 1:
            quad[0].X = center.X - (width + skew) / 2f;
            quad[1].X = quad[0].X + skew;
            quad[2].X = quad[1].X + width;
            quad[3].X = quad[0].X + width;
            quad[0].Y = center.Y - rise / 2f;
            quad[1].Y = quad[0].Y + rise;
            quad[2].Y = quad[1].Y;
            quad[3].Y = quad[0].Y;
            anchor = quad[2];
            break;
        case 2:
            quad[1].X = center.X - (width + skew) / 2f;
            quad[0].X = quad[1].X + skew;
            quad[2].X = quad[1].X + width;
            quad[3].X = quad[0].X + width;
            quad[0].Y = center.Y - rise / 2f;
            quad[1].Y = quad[0].Y + rise;
            quad[2].Y = quad[1].Y;
            quad[3].Y = quad[0].Y;
            anchor = quad[1];
            break;
        case 3:
            quad[1].X = center.X - (width + skew) / 2f;
            quad[0].X = quad[1].X + width;
            quad[2].X = quad[1].X + skew;
            quad[3].X = quad[2].X + width;
            quad[0].Y = center.Y - rise / 2f;
            quad[1].Y = quad[0].Y;
            quad[2].Y = quad[1].Y + rise;
            quad[3].Y = quad[2].Y;
            anchor = quad[3];
            break;
        case 4:
            quad[0].X = center.X + (width + skew) / 2f;
            quad[1].X = quad[0].X - width;
            quad[2].X = quad[1].X - skew;
            quad[3].X = quad[2].X + width;
            quad[0].Y = center.Y - rise / 2f;
            quad[1].Y = quad[0].Y;
            quad[2].Y = quad[1].Y + rise;
            quad[3].Y = quad[2].Y;
            anchor = quad[2];
            break;
        case 5:
            quad[0].X = center.X + (width + skew) / 2f;
            quad[1].X = quad[0].X - skew;
            quad[2].X = quad[1].X - width;
            quad[3].X = quad[0].X - width;
            quad[0].Y = center.Y + rise / 2f;
            quad[1].Y = quad[0].Y - rise;
            quad[2].Y = quad[1].Y;
            quad[3].Y = quad[0].Y;
            anchor = quad[0];
            break;
        case 6:
            quad[1].X = center.X + (width + skew) / 2f;
            quad[0].X = quad[1].X - skew;
            quad[2].X = quad[1].X - width;
            quad[3].X = quad[0].X - width;
            quad[0].Y = center.Y + rise / 2f;
            quad[1].Y = quad[0].Y - rise;
            quad[2].Y = quad[1].Y;
            quad[3].Y = quad[0].Y;
            anchor = quad[3];
            break;
        case 7:
            quad[1].X = center.X + (width + skew) / 2f;
            quad[0].X = quad[1].X - width;
            quad[2].X = quad[1].X - skew;
            quad[3].X = quad[2].X - width;
            quad[0].Y = center.Y + rise / 2f;
            quad[1].Y = quad[0].Y;
            quad[2].Y = quad[1].Y - rise;
            quad[3].Y = quad[2].Y;
            anchor = quad[1];
            break;
        }
        return anchor;
    }

    /// <summary>
    /// Draws a section's title through LayoutRenderer.RenderNode, unless the outline of the chart
    /// returned by ncy() reports aekj(), the same test RenderContent applies before drawing the
    /// plot.
    /// </summary>
    private static void RenderAxisTitle(ChartData chart, Canvas context, AxisScale2 axis) {
        if (axis.ncy().GetOutline().aekj()) {
            return;
        }
        LayoutRenderer.RenderNode(chart, axis.ndc());
    }

    /// <summary>
    /// Horizontal room a label box needs beside a slanted edge: the side across the edge plus the
    /// other side times the sine of the folded angle, truncated. The sides swap in octants 1, 2, 5
    /// and 6. A 60 by 20 box at rotation 20 gives 60 + (int)(20 * 0.342) = 66; at rotation 45 the
    /// sides swap and the result is 20 + (int)(60 * 0.707) = 62.
    /// </summary>
    private static int GetRotatedExtent(ChartData chart, Size size) {
        int angle = chart.GetRotation() % 90;
        if (angle >= 45) {
            angle = 90 - angle;
        }
        int across;
        int along;
        switch (chart.GetRotation() / 45) {
        case 0:
        case 3:
        case 4:
        case 7:
        case 8:
            across = size.Width;
            along = size.Height;
            break;
        default:
            across = size.Height;
            along = size.Width;
            break;
        }
        int slant = (int)(along * Math.Sin(angle * Math.PI / 180d));
        return across + slant;
    }

    /// <summary>
    /// Places one section title and trims bounds for it. A reversed scale mode flips isProjected
    /// for the rest of the method, while originalProjected keeps the caller's value for choosing
    /// the title's Y. The anchored branch measures against 80 percent of bounds; the flat branches
    /// depend on GetMargin and on whether the first inner edge is level.
    /// </summary>
    private static void PlaceAxisTitle(Canvas context, AxisScale2 axis, Rectangle plotArea, ref Rectangle bounds, bool isProjected) {
        bool originalProjected = isProjected;
        Size titleSize = Size.Empty;
        ChartData chart = axis.ncy();
        if (axis.ncz() == ScaleMode.Reversed) {
            isProjected = !isProjected;
        }

        if (isProjected) {
            SizeF wideLimit = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.8f);
            titleSize = LayoutRenderer.MeasureText(chart.__nd59eced1ded07f84c145592f(), axis.ndc(), wideLimit);
            axis.ndc().ipf().aejk.Size = titleSize;
            PointF anchor = GetAnchorPoint(chart);
            if (anchor.X < chart.GetHeader().gab()) {
                // Left of centre, the room is measured from plotArea rather than from the trimmed
                // bounds, and a shortfall moves bounds right by the full title width.
                int leftSpace = (int)(anchor.X - plotArea.X);
                if (leftSpace < titleSize.Width) {
                    bounds.X += titleSize.Width;
                    bounds.Width -= titleSize.Width;
                }
            } else {
                // When the right side is short, the title is pinned flush to the right edge of
                // bounds and centred on its height, and the width it covers is cut from bounds.
                int rightSpace = (int)(bounds.Right - anchor.X);
                if (rightSpace < titleSize.Width) {
                    axis.ndc().ipf().aejk.X = bounds.Right - titleSize.Width;
                    axis.ndc().ipf().aejk.Y = bounds.Y + (bounds.Height - titleSize.Height) / 2;
                    bounds.Width -= titleSize.Width;
                }
            }
            ElementPainter.yzo(chart, bounds, isProjected);
            return;
        }

        // Zero elevation: the title is measured within 80 by 70 percent of bounds and set
        // borderGap above the bottom. bounds loses only the shortfall below the first inner
        // corner: bottom 300, corner Y 290 and title height 16 give a room of 10 against the 18
        // needed, so the height drops by 8. This branch does not refit the plot.
        PointF[] corners = GetInnerCorners(chart);
        if (chart.GetMargin() == 0) {
            SizeF flatLimit = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
            titleSize = LayoutRenderer.MeasureText(context, axis.ndc(), flatLimit);
            axis.ndc().ipf().aejk.Size = titleSize;
            axis.ndc().ipf().aejk.Y = bounds.Bottom - titleSize.Height - borderGap;
            int flatSpace = bounds.Bottom - (int)corners[0].Y;
            if (flatSpace < titleSize.Height + borderGap) {
                bounds.Height -= titleSize.Height + borderGap - flatSpace;
            }
            return;
        }
        // A negative GetMargin empties the title text and reserves nothing.
        if (chart.GetMargin() <= 0) {
            axis.ndc().ipf("");
            return;
        }

        // Level inner edge: the title is measured as in the zero case. When the caller was not
        // projected, the title sits four borderGaps above the bottom of plotArea instead of one
        // above the bottom of bounds.
        if (corners[0].Y == corners[1].Y) {
            SizeF levelLimit = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
            titleSize = LayoutRenderer.MeasureText(context, axis.ndc(), levelLimit);
            axis.ndc().ipf().aejk.Size = titleSize;
            if (originalProjected) {
                axis.ndc().ipf().aejk.Y = bounds.Bottom - titleSize.Height - borderGap;
            } else {
                axis.ndc().ipf().aejk.Y = plotArea.Bottom - titleSize.Height - borderGap * 4;
            }
            int levelSpace = bounds.Bottom - (int)corners[0].Y;
            if (levelSpace < titleSize.Height + borderGap) {
                bounds.Height -= titleSize.Height + borderGap - levelSpace;
            }
            ElementPainter.yzo(chart, bounds, isProjected);
            return;
        }

        // Slanted inner edge: the title is measured within only 30 percent, and bounds gives up
        // the missing width on the left in octants 1 and 5 or on the right in 2 and 6, judged from
        // the edge's midpoint X. The sum is cast before halving, so 301.6 gives 150.
        SizeF smallLimit = new SizeF(bounds.Width * 0.3f, bounds.Height * 0.3f);
        titleSize = LayoutRenderer.MeasureText(context, axis.ndc(), smallLimit);
        axis.ndc().ipf().aejk.Size = titleSize;
        int edgeX = (int)Math.Abs(corners[0].X + corners[1].X) / 2;
        switch (chart.GetRotation() / 45) {
        case 1:
        case 5:
            if (edgeX - bounds.X < titleSize.Width) {
                int shiftLeft = titleSize.Width - (edgeX - bounds.X);
                bounds.X += shiftLeft;
                bounds.Width -= shiftLeft;
            }
            break;
        case 2:
        case 6:
            if (bounds.Right - edgeX < titleSize.Width) {
                int shiftRight = titleSize.Width - (bounds.Right - edgeX);
                bounds.Width -= shiftRight;
            }
            break;
        }
        int middleY = (int)Math.Abs(corners[0].Y + corners[1].Y) / 2;
        // Any vertical shortfall below the edge's midpoint is taken from the height together with
        // borderGap.
        if (bounds.Bottom - middleY < titleSize.Height) {
            bounds.Height -= titleSize.Height + borderGap - (bounds.Bottom - middleY);
        }
        ElementPainter.yzo(chart, bounds, isProjected);
    }

    /// <summary>
    /// Footer counterpart of PlaceAxisTitle, driven by the outer edge from GetOuterCorners; each
    /// refit it makes passes false for isProjected. Its slanted case trims bounds on the left in
    /// octants 3 and 7 and on the right in 0, 4 and 8, the octants in which that edge slants.
    /// </summary>
    private static void PlaceSeriesAxisTitle(Canvas context, AxisScale2 axis, ref Rectangle bounds) {
        Size titleSize = Size.Empty;
        ChartData chart = axis.ncy();
        PointF[] edge = GetOuterCorners(chart);
        if (chart.GetMargin() == 0) {
            SizeF flatLimit = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
            titleSize = LayoutRenderer.MeasureText(context, axis.ndc(), flatLimit);
            axis.ndc().ipf().aejk.Size = titleSize;
            axis.ndc().ipf().aejk.Y = bounds.Bottom - titleSize.Height - borderGap;
            int flatSpace = bounds.Bottom - (int)edge[0].Y;
            if (flatSpace < titleSize.Height + borderGap) {
                bounds.Height -= titleSize.Height + borderGap - flatSpace;
            }
        }
        if (chart.GetMargin() <= 0) {
            axis.ndc().ipf("");
            return;
        }

        if (edge[0].Y == edge[1].Y) {
            SizeF levelLimit = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.7f);
            titleSize = LayoutRenderer.MeasureText(context, axis.ndc(), levelLimit);
            axis.ndc().ipf().aejk.Size = titleSize;
            axis.ndc().ipf().aejk.Y = bounds.Bottom - titleSize.Height - borderGap;
            int levelSpace = bounds.Bottom - (int)edge[0].Y;
            if (levelSpace < titleSize.Height + borderGap) {
                bounds.Height -= titleSize.Height + borderGap - levelSpace;
            }
            ElementPainter.yzo(chart, bounds, false);
            return;
        }

        SizeF smallLimit = new SizeF(bounds.Width * 0.3f, bounds.Height * 0.3f);
        titleSize = LayoutRenderer.MeasureText(context, axis.ndc(), smallLimit);
        axis.ndc().ipf().aejk.Size = titleSize;
        int edgeX = (int)Math.Abs(edge[0].X + edge[1].X) / 2;
        switch (chart.GetRotation() / 45) {
        case 3:
        case 7:
            if (edgeX - bounds.X < titleSize.Width) {
                int shiftLeft = titleSize.Width - (edgeX - bounds.X);
                bounds.X += shiftLeft;
                bounds.Width -= shiftLeft;
            }
            break;
        case 0:
        case 4:
        case 8:
            if (bounds.Right - edgeX < titleSize.Width) {
                int shiftRight = titleSize.Width - (bounds.Right - edgeX);
                bounds.Width -= shiftRight;
            }
            break;
        }
        int middleY = (int)Math.Abs(edge[0].Y + edge[1].Y) / 2;
        if (bounds.Bottom - middleY < titleSize.Height) {
            bounds.Height -= titleSize.Height + borderGap - (bounds.Bottom - middleY);
        }
        ElementPainter.yzo(chart, bounds, false);
    }

    /// <summary>
    /// Sets the final title position without changing bounds, which is passed by value. Reversed
    /// sections use the value label size and flip the anchored choice; other sections use the
    /// category size, widened by the offset when the section has an orientation.
    /// </summary>
    private static void PositionAxisTitle(AxisScale2 axis, Rectangle bounds, bool isProjected, Size valueLabelSize, Size categoryLabelSize, int categoryOffset) {
        bool useAnchor = isProjected;
        Size labelSize = Size.Empty;
        ChartData chart = axis.ncy();
        if (axis.ncz() == ScaleMode.Reversed) {
            labelSize = valueLabelSize;
            useAnchor = !isProjected;
        } else {
            labelSize = categoryLabelSize;
            if (axis.__n6f4b6612125fb3a0daecd279() != Orientation.None) {
                labelSize.Width += categoryOffset;
            }
        }

        // Anchored titles go left of the anchor, beyond the labels, when the anchor lies left of
        // centre, or right of it when there is room. In both cases the title is centred vertically
        // at half of fzz() above the anchor. With no room on the right, the position set by
        // PlaceAxisTitle stays.
        if (useAnchor) {
            Size titleSize = axis.ndc().ipf().aejk.Size;
            PointF anchor = GetAnchorPoint(chart);
            if (anchor.X < chart.GetHeader().gab()) {
                axis.ndc().ipf().aejk.X = axis.__n6f4b6612125fb3a0daecd279() == Orientation.None
                    ? (int)(anchor.X - titleSize.Width)
                    : (int)(anchor.X - labelSize.Width - titleSize.Width);
                axis.ndc().ipf().aejk.Y = (int)(anchor.Y - chart.GetHeader().fzz() / 2f - titleSize.Height / 2);
                return;
            }
            int rightSpace = (int)(bounds.Right - anchor.X);
            if (rightSpace < titleSize.Width) {
                return;
            }
            axis.ndc().ipf().aejk.X = axis.__n6f4b6612125fb3a0daecd279() == Orientation.None
                ? (int)anchor.X
                : (int)(anchor.X + labelSize.Width);
            axis.ndc().ipf().aejk.Y = (int)(anchor.Y - chart.GetHeader().fzz() / 2f - titleSize.Height / 2);
            return;
        }

        // Flat titles: a level edge only recentres X, and a negative GetMargin keeps the earlier
        // position. Otherwise, rotations 45 to 89 and 225 to 269 (octants 1 and 5) put the title
        // left of the edge midpoint and all others put it to the right, by the rotated extent of
        // the labels.
        PointF[] corners = GetInnerCorners(chart);
        if (corners[0].Y == corners[1].Y) {
            if (chart.GetMargin() < 0) {
                return;
            }
            axis.ndc().ipf().aejk.X = (int)((corners[0].X + corners[1].X) / 2f - axis.ndc().ipf().aejk.Width / 2);
            return;
        }

        int rotation = chart.GetRotation();
        if ((rotation >= 45 && rotation < 90) || (rotation >= 225 && rotation < 270)) {
            axis.ndc().ipf().aejk.X = (int)(Math.Abs(corners[0].X + corners[1].X) / 2f - axis.ndc().ipf().aejk.Width - GetRotatedExtent(chart, labelSize));
        } else {
            axis.ndc().ipf().aejk.X = (int)(Math.Abs(corners[0].X + corners[1].X) / 2f + GetRotatedExtent(chart, labelSize));
        }
        axis.ndc().ipf().aejk.Y = (int)(Math.Abs(corners[0].Y + corners[1].Y) / 2f);
    }

    /// <summary>
    /// Appends each series' lab() to the footer's nce list in collection order, without clearing it
    /// first. The axis setters then receive 0 and the series count, followed by values read back
    /// from the axis's own getters, the last one halved.
    /// </summary>
    private static void FillSeriesAxisLabels(ChartData chart) {
        AxisScale2 axis = chart.GetFooter();
        ArrayList labels = chart.GetFooter().nce;
        IList items = chart.GetPictures().apbe();
        for (int index = 0; index < items.Count; index++) {
            DataSeries3 item = (DataSeries3)items[index];
            labels.Add(item.lab());
        }
        axis.__n4e07408562bedb8b60ce05c1(0d);
        axis.nct((double)items.Count);
        axis.__n4b227777d4dd1fc61c6f884f((double)axis.__nb7a56873cd771f2c446d369b());
        axis.__ne7f6c011776e8db7cd330b54(axis.__n8527a891e224136950ff32ca() / 2d);
    }

    /// <summary>
    /// Value-marked and value-filled kinds get SetPageHeight(20) before scales are computed; other
    /// kinds keep their setting.
    /// </summary>
    private static void ApplyKindDefaults(ChartData chart) {
        if (chart.__n4a44dc15364204a80fe80e90() == TokenKind5.ValueMarked
            || chart.__n4a44dc15364204a80fe80e90() == TokenKind5.ValueFilled) {
            chart.SetPageHeight(20);
        }
    }

    /// <summary>
    /// Runs before the first layout. Padding and itemSpacing come from ListHelper and borderGap is
    /// fixed at 2 pixels; nothing else in this type assigns them.
    /// </summary>
    static ChartLayout() {
        chartPadding = ListHelper.fys;
        itemSpacing = ListHelper.fyt;
        borderGap = 2;
    }
}
