/*
 * Computes the size of axis tick labels. MeasureLabelWidth formats each value in A_1.tickValues
 * and keeps the widest measured text. GetLabelBounds picks the two end corners of the axis and
 * shifts them by where the crossing axis sits. It then splits the span into equal steps, places
 * one box per shown tick by the axis slope and side, and merges the boxes into one integer
 * rectangle. It may also disable A_1 and set its primary scale to 1, and it leaves them that way
 * after it returns.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct CellRenderer3 {
    /// <summary>
    /// Returns the largest width over all tick labels, or 0 when tickValues is empty. The text
    /// measured is exactly what the chosen formatter returns for each value.
    /// </summary>
    private static float MeasureLabelWidth(Canvas A_0, ChartLayout A_1, ChartSeriesGroup A_2) {
        ChartView view = A_1.Model();
        ArrayList values = A_1.tickValues;
        TextStyle style = A_1.Renderer();
        string format = "";
        bool hasValue = false;
        bool useSeriesFormat = false;
        ArrayList nodes = view.GetDataSeries().FirstGroups();
        ArrayList[] groups = view.GetDataSeries().FirstBuckets();
        // Series-based formatting needs at least one first-group node, plus either an active text
        // style or a non-empty bucket array.
        if (style.IsActive() && nodes.Count > 0) {
            useSeriesFormat = true;
        }
        if (groups != null && groups.Length > 0 && nodes.Count > 0) {
            useSeriesFormat = true;
        }
        float maxWidth = 0f;
        for (int index = 0; index < values.Count; index++) {
            string text = "";
            // A nonzero Connection always uses FormatAxisLabel, even when series formatting was
            // enabled above.
            if (A_1.Connection() != 0) {
                text = FormatAxisLabel(A_1, values[index]);
            } else if (!useSeriesFormat) {
                text = FormatAxisLabel(A_1, values[index]);
            } else {
                // Ticks past the end of the node list still get formatted, with an empty format
                // and a false flag. For example, with 5 values and 3 nodes, indices 3 and 4 take
                // this fallback.
                if (index < nodes.Count) {
                    format = ((TreeNode3)nodes[index]).GetName();
                } else {
                    format = "";
                }
                if (index < nodes.Count) {
                    hasValue = ((TreeNode3)nodes[index]).HasValue();
                } else {
                    hasValue = false;
                }
                text = CellRenderer2.FormatValue(A_1.Model().RendererHost(), values[index], format, hasValue);
            }
            // Only the widest line counts, so a two-line label is as wide as its longer line.
            float width = TextMeasure.MeasureWidestLine(A_0, text, style.TextFont());
            if (width > maxWidth) {
                maxWidth = width;
            }
        }
        return maxWidth;
    }

    /// <summary>
    /// Returns the union of all placed label boxes, or Rectangle.Empty when none has a positive
    /// size. A_2 sets the step count on the rotated path, and A_3 stacks rotated labels vertically.
    /// </summary>
    internal static Rectangle GetLabelBounds(Canvas A_0, ChartLayout A_1, int A_2, bool A_3) {
        ArrayList items = (ArrayList)A_1.tickValues.Clone();
        ChartView view = A_1.Model();
        bool rotated = true;
        PointF[] corners;
        if (A_1.Connection() != 0) {
            corners = ChartLabelLayout.GetEdgeCorners(view);
            rotated = false;
        } else {
            corners = ChartLabelLayout.GetRotatedCorners(view);
        }

        bool reoriented = false;
        // When scale 2 is replaced here, the step count below comes from the unit difference
        // between the X axis margins instead of A_2.
        if (rotated && A_1.PrimaryScale() == (Orientation2)2) {
            reoriented = true;
            A_1.IsEnabled(false);
            A_1.PrimaryScale((Orientation2)1);
        }

        ChartLayout crossLayout = view.GetTitleBox();
        double lowerLimit = crossLayout.EffectiveLowerLimit();
        double upperLimit = crossLayout.EffectiveUpperLimit();
        double crossValue = crossLayout.EffectiveZoomLevel();
        bool crossesAtEnd = false;
        // When BottomMargin equals ZoomLevel, the second placement branch is never used.
        if (crossLayout.BottomMargin() == crossLayout.ZoomLevel()) {
            crossesAtEnd = true;
        }
        // The crossing value becomes a distance from one limit, scaled by the grid margin. For
        // example, with lower 0, upper 100, cross 25, no FitToPage and margin 200: 25-100=-75,
        // then -75/(0-100)=0.75, and 0.75*200 gives a shift of 150, applied only when Scaling is
        // 2.
        if (crossLayout.FitToPage()) {
            crossValue = lowerLimit - crossValue;
        } else {
            crossValue -= upperLimit;
        }
        int shift = (int)(crossValue / (lowerLimit - upperLimit) * view.GetGridStyle().Margin());
        if (A_1.Scaling() == (Alignment6)2) {
            corners[0].Y -= shift;
            corners[1].Y -= shift;
        }

        float labelOffset = A_1.Renderer().MeasuredWidth();
        bool centered = A_1.IsBetweenCategories() || view.IsPrinting();

        // Centered labels take one slot per category, while labels on tick marks span one interval
        // fewer. A result of 0 is raised to 1, so with A_2 of 1 and no centering the count is
        // still 1.
        int count = 0;
        if (!rotated) {
            count = items.Count;
        } else if (!reoriented) {
            if (centered) {
                count = A_2;
            } else {
                count = A_2 - 1;
                if (count == 0) {
                    count = 1;
                }
            }
        } else {
            int minIndex = (int)view.GetXAxis().LeftMargin();
            int maxIndex = (int)view.GetXAxis().BottomMargin();
            ValueRange range = A_1.PrimaryUnit();
            if (centered) {
                count = GetUnitDifference(range, minIndex, maxIndex, A_1.Model().IsDirty()) + 1;
            } else {
                count = GetUnitDifference(range, minIndex, maxIndex, A_1.Model().IsDirty());
                if (count == 0) {
                    count = 1;
                }
            }
        }

        // Each label occupies one equal share of the vector from corners[0] to corners[1].
        float stepX = (corners[1].X - corners[0].X) / count;
        float stepY = (corners[1].Y - corners[0].Y) / count;
        // Stacked mode moves only vertically, spreading the grid margin over count slots.
        if (rotated && A_3) {
            stepX = 0f;
            stepY = (float)(view.GetGridStyle().Margin() / count);
        }

        double angle;
        // The angle to the horizontal lies between 0 and π/2. A vertical axis is set directly to
        // avoid dividing by a zero X span.
        if (corners[1].X == corners[0].X) {
            angle = Math.PI / 2;
        } else {
            angle = Math.Atan(Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
        }
        int degrees = DrawingUtils.RoundHalfUp(angle * 180d / Math.PI);
        // Axes whose rounded angle is at most DrawingUtils.DefaultHeight count as shallow and use
        // the upright placement below.
        bool shallow = degrees <= DrawingUtils.DefaultHeight;

        ArrayList boundsList = new ArrayList();
        for (int index = 0; index < items.Count; index++) {
            int position = index;
            // FitToPage reverses position only for the Copies filter, while placement still uses
            // index. For example, with 4 items and Copies 2, indices 1 and 3 are kept instead of 0
            // and 2.
            if (A_1.FitToPage()) {
                position = items.Count - 1 - index;
            }
            // Scaling 3 skips every label, so the result is Rectangle.Empty.
            if (A_1.Scaling() == (Alignment6)3) {
                continue;
            }
            if (position % A_1.Copies() != 0) {
                continue;
            }

            RectangleF rect = RectangleF.Empty;
            // A non-negative legend width places labels on the offset side, adding labelOffset.
            // Otherwise labels go on the opposite side only when Scaling is 2 and the axis does
            // not cross at the end. In any other case the box stays empty and is dropped.
            if (view.GetLegendWidth() >= 0) {
                if (corners[0].Y == corners[1].Y) {
                    // Each label is centered in its step. For example, with X from 0 to 400, count
                    // 4 and tickWidth 60, index 1 starts at 0+100+50-30=120. Without centering it
                    // moves back 50 to 70, centered on the tick at 100.
                    rect.X = corners[0].X + index * stepX + stepX / 2f - A_1.tickWidth / 2f;
                    rect.Y = corners[0].Y + labelOffset;
                    if (!centered) {
                        rect.X -= stepX / 2f;
                    }
                    rect.Width = A_1.tickWidth;
                    rect.Height = A_1.tickHeight;
                } else if (shallow) {
                    rect.X = corners[0].X + index * stepX + stepX / 2f - A_1.tickWidth / 2f;
                    rect.Y = corners[0].Y + index * stepY + stepY / 2f;
                    rect.Y += labelOffset;
                    rect.Width = A_1.tickWidth;
                    rect.Height = A_1.tickHeight;
                    if (!centered) {
                        rect.X -= stepX / 2f;
                        rect.Y -= stepY / 2f;
                    }
                } else {
                    // On a steep axis the box moves sideways far enough to clear the slanted line
                    // by half its height plus labelOffset. The sign tests pick which side from the
                    // direction the axis runs.
                    float offset = (float)(A_1.tickHeight / 2f / Math.Tan(angle) + labelOffset / Math.Sin(angle));
                    if (stepX > 0f && stepY > 0f) {
                        rect.X = corners[0].X + index * stepX + stepX / 2f - offset - A_1.tickWidth;
                    } else if (stepX < 0f && stepY > 0f) {
                        rect.X = corners[0].X + index * stepX + stepX / 2f + offset;
                    } else if (stepX < 0f && stepY < 0f) {
                        rect.X = corners[0].X + index * stepX + stepX / 2f - offset - A_1.tickWidth;
                    } else {
                        rect.X = corners[0].X + index * stepX + stepX / 2f + offset;
                    }
                    rect.Y = corners[0].Y + index * stepY + stepY / 2f - A_1.tickHeight / 2f;
                    rect.Width = A_1.tickWidth;
                    rect.Height = A_1.tickHeight;
                    if (!centered) {
                        rect.X -= stepX / 2f;
                        rect.Y -= stepY / 2f;
                    }
                }
            } else if (!crossesAtEnd && A_1.Scaling() == (Alignment6)2) {
                if (corners[0].Y == corners[1].Y) {
                    rect.X = corners[0].X + index * stepX + stepX / 2f - A_1.tickWidth / 2f;
                    rect.Y = corners[0].Y - A_1.tickHeight - labelOffset;
                    if (!centered) {
                        rect.X -= stepX / 2f;
                    }
                    rect.Width = A_1.tickWidth;
                    rect.Height = A_1.tickHeight;
                } else if (shallow) {
                    rect.X = corners[0].X + index * stepX + stepX / 2f - A_1.tickWidth / 2f;
                    rect.Y = corners[0].Y + index * stepY + stepY / 2f;
                    rect.Y -= labelOffset;
                    rect.Y -= A_1.tickHeight;
                    rect.Width = A_1.tickWidth;
                    rect.Height = A_1.tickHeight;
                    if (!centered) {
                        rect.X -= stepX / 2f;
                        rect.Y -= stepY / 2f;
                    }
                } else {
                    // This is the same clearance as the steep case above, but the side choices are
                    // mirrored because the labels sit on the other side of the axis.
                    float offset = (float)(A_1.tickHeight / 2f / Math.Tan(angle) + labelOffset / Math.Sin(angle));
                    if (stepX > 0f && stepY < 0f) {
                        rect.X = corners[0].X + index * stepX + stepX / 2f - offset - A_1.tickWidth;
                    } else if (stepX < 0f && stepY < 0f) {
                        rect.X = corners[0].X + index * stepX + stepX / 2f + offset;
                    } else if (stepX < 0f && stepY > 0f) {
                        rect.X = corners[0].X + index * stepX + stepX / 2f - offset - A_1.tickWidth;
                    } else {
                        rect.X = corners[0].X + index * stepX + stepX / 2f + offset;
                    }
                    rect.Y = corners[0].Y + index * stepY + stepY / 2f - A_1.tickHeight / 2f;
                    rect.Width = A_1.tickWidth;
                    rect.Height = A_1.tickHeight;
                    if (!centered) {
                        rect.X -= stepX / 2f;
                        rect.Y -= stepY / 2f;
                    }
                }
            }

            // Zero-sized or empty boxes are left out, so they never widen the union.
            if (!rect.IsEmpty && rect.Width > 0f && rect.Height > 0f) {
                boundsList.Add(rect);
            }
        }

        // The first kept box seeds the union, and each later box extends whichever edges it
        // passes. Float coordinates are truncated to int at each step.
        Rectangle result = Rectangle.Empty;
        for (int k = 0; k < boundsList.Count; k++) {
            RectangleF item = (RectangleF)boundsList[k];
            if (result.IsEmpty) {
                result = new Rectangle((int)item.X, (int)item.Y, (int)item.Width, (int)item.Height);
                continue;
            }
            if (item.X < result.X) {
                result.Width += (int)(result.X - item.X);
                result.X = (int)item.X;
            }
            if (item.Y < result.Y) {
                result.Height += (int)(result.Y - item.Y);
                result.Y = (int)item.Y;
            }
            if (item.Right > result.Right) {
                result.Width += (int)(item.Right - result.Right);
            }
            if (item.Bottom > result.Bottom) {
                result.Height += (int)(item.Bottom - result.Bottom);
            }
        }
        return result;
    }
}
