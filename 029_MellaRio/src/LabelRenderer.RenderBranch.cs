internal partial struct LabelRenderer
{
    /// <summary>
    /// Draws an axis's category labels along one edge. It finds the edge's endpoints, draws the
    /// axis line or lines, and splits the edge into intervals. It then builds a text box for each
    /// of the labelCount slots and draws the text. Finally it draws a dashed line and, when grouped
    /// nodes exist, a column layout, which is where bounds and flag are passed on.
    /// </summary>
    internal static void RenderBranch(Canvas canvas, LogarithmicAxis axis, int labelCount, System.Drawing.Rectangle bounds, bool flag) {
        // Nothing is drawn when the overlay host reports empty bounds.
        if (axis.Owner2().OverlayHost().IsBoundsEmpty()) return;

        // Orientation value 2 is handled entirely by DrawLabels3, and the rest of the method is
        // skipped.
        if (axis.Orientation() == (Orientation2)2) {
            DrawLabels3(canvas, axis);
            return;
        }

        PagePreview preview = axis.Owner2();
        preview.HeaderBandHost();
        // corners[0] and corners[1] are the two endpoints of the label edge, and every later label
        // position is interpolated between them.
        System.Drawing.PointF[] corners = LayoutPlanner.ComputeRotatedCorners(preview);
        LogarithmicAxis ruler = preview.RulerTopHost();
        double offset = ruler.EffectiveOffset();
        double threshold = ruler.EffectiveThreshold();
        double minimum = ruler.EffectiveMinimum();
        bool matched = false;
        // matched is true when the ruler's bottom margin equals its minimum; it later rules out
        // the above-edge placement branches.
        if (ruler.BottomMargin() == ruler.Minimum()) matched = true;
        // This turns minimum into a distance inside the range: it is measured back from offset
        // when FitToPage is set, and forward from threshold otherwise.
        if (ruler.FitToPage()) minimum = offset - minimum;
        else minimum -= threshold;
        // shift is that distance as a fraction of offset minus threshold, scaled by the header
        // band inset and truncated to int. Example: offset 100, threshold 0, minimum 25, no
        // FitToPage, inset 40 gives 25/100*40 = 10.
        int shift = (int)(minimum / (offset - threshold) * preview.HeaderBandHost().Inset());
        // The shifted line is drawn only for a nonzero shift, shift units above the edge.
        if (shift != 0) axis.MajorAxis().DrawLine(corners[0].X, corners[0].Y - shift, corners[1].X, corners[1].Y - shift);
        // The unshifted edge is drawn only when BorderSize is non-negative, and the same test
        // chooses below-edge label placement later on.
        if (preview.BorderSize() >= 0) axis.MajorAxis().DrawLine(corners[0].X, corners[0].Y, corners[1].X, corners[1].Y);

        // For Scaling 2 the labels follow the shifted line, so both endpoints move up by shift
        // before any label geometry is computed from them.
        if (axis.Scaling() == (Alignment6)2) { 
            corners[0].Y -= shift;
            corners[1].Y -= shift;
        }

        preview.PageListHost();
        ItemTextFormat format = axis.Painter();
        System.Collections.ArrayList nodes = preview.PageListHost().PrimaryList;

        // margin is the gap between the edge and the label boxes: the painter's point size, plus
        // the column and row counts unless Scaling is 3.
        float margin = axis.Painter().GetPointSize();
        if (axis.Scaling() != (Alignment6)3) margin += axis.ColumnCount() + axis.RowCount();

        // When between is true, labels are centred in labelCount intervals. Otherwise they sit on
        // tick positions that are labelCount - 1 intervals apart.
        bool between;
        if (axis.IsBetweenCategories()) between = true;
        else between = preview.IsPrinting();

        int steps;
        if (between) steps = labelCount;
        else
        {
            steps = labelCount - 1;
            // With a single on-tick label the interval count would be zero, and forcing it to 1
            // keeps stepX and stepY finite.
            if (steps == 0) steps = 1;
        }

        double gap;
        // The slope is taken as an absolute value, so angle lies between 0 and π/2. A vertical
        // edge is set to π/2 directly because the quotient would divide by zero.
        if (corners[1].X != corners[0].X) gap = System.Math.Atan(System.Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
        else gap = System.Math.PI / 2d;

        double angle = gap;//弧度

        // stepX and stepY are the per-interval increments along the edge and are negative when
        // corners[1] lies left of or above corners[0]. Example: (0,100) to (300,100) with 3
        // intervals gives stepX 100 and stepY 0.
        float stepX = (corners[1].X - corners[0].X) / steps;
        float stepY = (corners[1].Y - corners[0].Y) / steps;

        System.Drawing.PointF pts = System.Drawing.PointF.Empty;

        int item;
        for (int index = 0; index < labelCount; index++)
        {
            item = index;
            // With FitToPage the values are read in reverse order, while index still sets each
            // label's position.
            if (axis.FitToPage()) item = labelCount - 1 - index;
            
            string text = "";
            System.Drawing.Color fontColor = format.ForeColor();

            // Slots beyond the values list keep empty text and the format's default colour.
            if (item < axis.values.Count) {
                text = FormatAxisValue(axis, axis.values[item]);
                fontColor = CellTextRenderer.PickHighlightColor(axis.values[item], format.Caption(), fontColor);

                // Auto text reformats the value using the matching node's name and HasValue flag;
                // a slot with no node gets an empty name and false.
                if (format.IsAutoText) {
                    if (nodes.Count > 0) {
                        string id;
                        bool hasValue;
                        if (item < nodes.Count) id = ((ModelNode)nodes[item]).GetName();
                        else id = "";

                        if (item < nodes.Count) hasValue = ((ModelNode)nodes[item]).HasValue();
                        else hasValue = false;

                        text = CellTextRenderer.FormatValue(preview.RendererHost(), axis.values[item], id, hasValue);
                        fontColor = CellTextRenderer.PickHighlightColor(axis.values[item], id, fontColor);
                    }
                }
            }

            // No labels are drawn for Scaling 3, and otherwise only every Copies()-th item is
            // labelled, so Copies 2 labels items 0, 2, 4 and so on.
            if (axis.Scaling() != (Alignment6)3 && item % axis.Copies() == 0) {
                System.Drawing.RectangleF rc = System.Drawing.RectangleF.Empty;
                bool anchored = false;

                if (between)
                {
                    // A non-negative BorderSize places the boxes below the edge. Otherwise they go
                    // above it only when matched is false and Scaling is 2; in any other case rc
                    // stays empty.
                    if (preview.BorderSize() >= 0)
                    {
                        if (corners[0].Y == corners[1].Y)
                        {
                            // On a horizontal edge the box covers interval index, and a negative
                            // stepX makes index+1 its left side. Example: corners[0].X 0, stepX
                            // 100, index 1 gives X 100, width 100, and pts.X 150 as the interval
                            // midpoint.
                            rc = new System.Drawing.RectangleF(stepX < 0 ? corners[0].X + (index + 1) * (stepX) : corners[0].X + index * (stepX),
                            corners[0].Y + margin, System.Math.Abs(stepX), axis.rightMargin);
                            anchored = true;
                            pts = new System.Drawing.PointF(stepX < 0 ? rc.X - stepX / 2 : rc.X + stepX / 2, rc.Y);
                        }
                        else if (angle <= System.Math.PI / 4) {//0-45度
                            rc = new System.Drawing.RectangleF(stepX < 0 ? corners[0].X + (index + 1) * (stepX) : corners[0].X + index * (stepX),
                                stepY > 0 ? corners[0].Y + (index + 1) * (stepY) : corners[0].Y + index * (stepY), System.Math.Abs(stepX), axis.rightMargin
                            );//摆正

                        } else {//大于45度

                            // Edges steeper than 45 degrees use a fixed bottomMargin by
                            // rightMargin box beside the edge. The sign of stepX*stepY decides
                            // whether it sits margin·sin(angle) to the right, or that far plus its
                            // own width to the left.
                            rc.X = stepY > 0 ? corners[0].X + index * (stepX) : corners[0].X + (index + 1) * (stepX);
                            rc.X = stepX*stepY <= 0 ? rc.X + margin * (float)System.Math.Sin(angle) : rc.X - margin * (float)System.Math.Sin(angle) - axis.bottomMargin;
                            rc.Y = stepY > 0 ? corners[0].Y + index * (stepY) : corners[0].Y + (index + 1) * (stepY);
                            // This centres the box vertically in its interval using half of
                            // (|stepY| − rightMargin)·sin(angle).
                            rc.Y += (System.Math.Abs(stepY) - axis.rightMargin) * (float)System.Math.Sin(angle) / 2;
                            rc.Width = axis.bottomMargin;
                            rc.Height = axis.rightMargin;
                        }
                    }
                    else if (!matched && axis.Scaling() == (Alignment6)2)
                    {
                        if (corners[0].Y == corners[1].Y)
                        {
                            // Above-edge placement mirrors the below-edge rules, lifting each box
                            // by its height plus margin.
                            rc = new System.Drawing.RectangleF(stepX > 0 ? corners[0].X + index * (stepX) : corners[0].X + (index + 1) * (stepX),
                           corners[0].Y - axis.rightMargin - margin, System.Math.Abs(stepX), axis.rightMargin
                        );
                        }
                        else if (angle <= System.Math.PI / 4)
                        {//0-45度

                            rc = new System.Drawing.RectangleF(stepX < 0 ? corners[0].X + (index + 1) * stepX : corners[0].X + index * stepX,
                                stepY < 0 ? corners[0].Y + (index + 1) * stepY : corners[0].Y + index * stepY, System.Math.Abs(stepX), axis.rightMargin);//摆正
                            rc.Y -= axis.rightMargin;

                        }
                        else
                        {//大于45度

                            rc.X = stepY < 0 ? corners[0].X + index * stepX : corners[0].X + (index + 1) * stepX;
                            rc.X = stepX*stepY >= 0 ? rc.X + margin * (float)System.Math.Sin(angle) : rc.X - margin * (float)System.Math.Sin(angle) - axis.bottomMargin;

                            rc.Y = stepY < 0 ? corners[0].Y + index * stepY : corners[0].Y + (index + 1) * stepY;
                            rc.Y -= (System.Math.Abs(stepY) - axis.rightMargin) * (float)System.Math.Sin(angle) / 2;

                            rc.Y -= axis.rightMargin;
                            rc.Width = axis.bottomMargin;
                            rc.Height = axis.rightMargin;
                        }
                    }
                }
                else
                {
                    if (preview.BorderSize() >= 0)
                    {
                        if (corners[0].Y == corners[1].Y)
                        {
                            // On-tick boxes are centred on tick index and reach half an interval
                            // to each side. Example: corners[0].X 0, stepX 100, index 2 gives X
                            // 150 and width 100.
                            rc = new System.Drawing.RectangleF(
                            stepX > 0 ? corners[0].X + index * (stepX) - stepX / 2 : corners[0].X + index * (stepX) + stepX / 2, corners[0].Y + margin,
                            System.Math.Abs(stepX), axis.rightMargin);

                        } else if (angle <= System.Math.PI / 4) {//0-45度

                            rc = new System.Drawing.RectangleF(corners[0].X + index * stepX - System.Math.Abs(stepX) / 2, corners[0].Y + index * stepY + margin,
                            System.Math.Abs(stepX), axis.rightMargin)
                            ;//摆正

                        } else {//大于45度

                            rc.X = corners[0].X + index * stepX;
                            rc.X = stepX * stepY <= 0 ? rc.X + margin * (float)System.Math.Sin(angle) : rc.X - margin * (float)System.Math.Sin(angle) - axis.bottomMargin ;
                            // The steep-edge box is centred vertically on the tick by subtracting
                            // half its height.
                            rc.Y = corners[0].Y + index * stepY - axis.rightMargin / 2;

                            rc.Width = axis.bottomMargin;
                            rc.Height = axis.rightMargin;
                        }
                    }
                    else if (!matched && axis.Scaling() == (Alignment6)2)
                    {
                        if (corners[0].Y == corners[1].Y)
                        {
                            rc = new System.Drawing.RectangleF(
                                stepX > 0 ? corners[0].X + index * (stepX) - stepX / 2 : corners[0].X + index * (stepX) + stepX / 2,
                               corners[0].Y - axis.rightMargin - margin, System.Math.Abs(stepX), axis.rightMargin
                            );
                        }
                        else if (angle <= System.Math.PI / 4)
                        {//0-45度

                            rc = new System.Drawing.RectangleF(corners[0].X + index * stepX - System.Math.Abs(stepX) / 2,
                                corners[0].Y + index * stepY - axis.rightMargin - margin, System.Math.Abs(stepX), axis.rightMargin)
                            ;//摆正
                        }
                        else
                        {//大于45度

                            rc.X = stepY < 0 ? corners[0].X + index * stepX : corners[0].X + index * stepX;
                            rc.X = stepX * stepY >= 0 ? rc.X + margin * (float)System.Math.Sin(angle) : rc.X - margin * (float)System.Math.Sin(angle) - axis.bottomMargin;

                            rc.Y = corners[0].Y + index * stepY - axis.rightMargin / 2;

                            rc.Width = axis.bottomMargin;
                            rc.Height = axis.rightMargin;
                        }
                    }
                }

                // Rectangle-based drawing handles depths of 0 and ±90 and every box without a
                // midpoint anchor. Only horizontal between-category labels at other depths are
                // drawn at pts by DrawAngledText.
                if (format.Depth() == 0 || format.Depth() == 90 ||
                    format.Depth() == -90 || !anchored)
                {
                    System.Drawing.Size size = RotatedTextHelper.MeasureRotatedTextArea(canvas, text, format.Depth(),
                        format.Font(), rc.Size, (PatternKind)1, (PatternKind)1);
                    RotatedTextHelper.MeasureEllipsizedText(canvas, text, format.Font(), new System.Drawing.SizeF(rc.Height, rc.Width));
                    // The box keeps its position and width but takes the measured height of the
                    // rotated text.
                    rc.Height = size.Height;
                    DrawRotatedText(canvas, System.Drawing.Rectangle.Round(rc), text, format.Depth(), format.Font(), fontColor, (PatternKind)1, (PatternKind)1);
                }
                else
                {
                    DrawAngledText(canvas, text, pts, new System.Drawing.SizeF(axis.bottomMargin, axis.rightMargin), format.Depth(),
                        format.Font(), fontColor, axis.Pane());
                }
            }
        }
        float baseY;
        float posX;
        float posY;

        // The dashed line is drawn after all labels, using the same shift and labelCount.
        DrawDashedLine(canvas, axis, shift, labelCount);

        System.Collections.ArrayList[] groups = preview.PageListHost().PrimaryBuckets;

        preview.RulerTopHost().FitToPage();
        float top = corners[0].Y;

        PatternKind alignment = (PatternKind) 9;
        bool inverted = false;

        // Group captions need non-empty buckets, a non-empty node list and a Scaling other than 3.
        // The first bucket's first element is read and cast to ModelNode, so that bucket must hold
        // one.
        if (groups != null && groups.Length > 0 && nodes.Count > 0 && axis.Scaling() != (Alignment6)3)
        {
            System.Collections.IList first = groups[0];
            ModelNode node = (ModelNode)first[0];
            string caption = CellTextRenderer.FormatValue(preview.RendererHost(), node.GetValue(), node.GetName(), node.HasValue());

            RotatedTextHelper.MeasureRotatedTextArea(axis.Owner2().Canvas, caption, 0, format.Font(), new System.Drawing.SizeF(bounds.Width, bounds.Height), (PatternKind)1, (PatternKind)1);

            // The layout starts at the far endpoint when the axis is reversed by FitToPage,
            // matching the reversed label order.
            if (axis.FitToPage()) 
                posX = corners[1].X;
            else 
                posX = corners[0].X;

            // posY lies below the edge by one margin per group plus one more, plus the axis top
            // margin. Example: top 200, margin 10, 2 groups and topMargin 5 give 235.
            posY = top + margin * (groups.Length + 1) + axis.topMargin;
            baseY = top;

            // The column layout is drawn only when the edge is horizontal.
            if (corners[0].Y == corners[1].Y)
            {
                DrawColumnLayout(canvas, groups, posX, posY, margin, inverted, axis, stepX, format, alignment, baseY, bounds, flag);
            }
        }
    }
}
