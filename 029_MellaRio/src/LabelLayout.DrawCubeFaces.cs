/*
 * Draws a box-shaped shape element onto a canvas from eight projected corners: corners 0 to 3 form
 * one quadrilateral, 4 to 7 the other, and each corner i joins corner i+4. It first strokes the
 * whole wireframe with a dashed pen. For a box with depth, it then fills two adjacent side faces
 * chosen from the view's ShadowSize range, and finally one end cap chosen by the signs of the
 * legend width and of depth. Fills are painted over the earlier strokes, so faces are stroked
 * again after filling. Every brush comes from BrushFactory3, using the shape's PageSetup style and
 * the bounds of the face being filled.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
internal partial struct LabelLayout
{
    /// <summary>
    /// When depth is nonzero, corners must hold at least eight points; when depth is zero, only
    /// indexes 0 to 3 are read. Only the zero test and the sign of depth matter here: zero selects
    /// the flat path, and the sign picks which cap is filled. Its magnitude is not otherwise used.
    /// </summary>
    private static void DrawCubeFaces(Canvas canvas, ChartView view, ShapeElement shape, PointF[] corners, float depth)
    {
        // One style object feeds every brush below, so the faces differ only by their path bounds
        // and by the third CreateBrush argument.
        TileStyle defaultAtt = shape.PageSetup();
        // The using block disposes the pen after every stroke, including on the early return for a
        // flat box.
        using (Pen pen = LineStyleRenderer.CreateDashedPen(shape.CommandQueue()))
        {
            // Outline of quadrilateral 0-1-2-3, drawn for both flat and deep boxes.
            canvas.DrawLine(pen, corners[0], corners[1]);
            canvas.DrawLine(pen, corners[1], corners[2]);
            canvas.DrawLine(pen, corners[2], corners[3]);
            canvas.DrawLine(pen, corners[0], corners[3]);

            // The back quadrilateral and the connecting edges are skipped for a flat box, so a
            // four-point array is enough in that case.
            if (depth != 0f)
            {
                canvas.DrawLine(pen, corners[4], corners[5]);
                canvas.DrawLine(pen, corners[5], corners[6]);
                canvas.DrawLine(pen, corners[6], corners[7]);
                canvas.DrawLine(pen, corners[4], corners[7]);
                // Each connecting edge pairs corner i with corner i+4, which fixes the four side
                // faces used below: 0-1-5-4, 1-2-6-5, 2-3-7-6 and 3-0-4-7.
                canvas.DrawLine(pen, corners[0], corners[4]);
                canvas.DrawLine(pen, corners[1], corners[5]);
                canvas.DrawLine(pen, corners[2], corners[6]);
                canvas.DrawLine(pen, corners[3], corners[7]);
            }

            // Flat box: only quad 0-1-2-3 is filled. The third argument is 0.6666667f when the
            // legend width is positive, otherwise 0f.
            if (depth == 0f)
            {
                GraphicsPath frontPath = new GraphicsPath();
                frontPath.AddPolygon(new PointF[] { corners[0], corners[1], corners[2], corners[3] });
                Brush frontBrush;
                if (view.GetLegendWidth() > 0)
                {
                    frontBrush = BrushFactory3.CreateBrush(defaultAtt, GraphicsUtilities.GetPathBounds(frontPath), 0.6666667f);
                }
                else
                {
                    frontBrush = BrushFactory3.CreateBrush(defaultAtt, GraphicsUtilities.GetPathBounds(frontPath), 0f);
                }
                canvas.FillPath(frontBrush, frontPath);
                if (frontBrush != null)
                {
                    frontBrush.Dispose();
                }
                // Stroked after the fill so the outline sits on top of the filled face.
                canvas.DrawPath(pen, frontPath);
                // Returning here skips the side-face and cap logic, both of which index corners 4
                // to 7.
                return;
            }

            // ShadowSize ranges split at multiples of 45, and each range picks a main face
            // (two-argument CreateBrush) and a neighbouring side face (third argument 0.5f).
            // Values up to 45, negatives included, and exactly 360 land in this first branch.
            // Values above 360 match no branch, leaving only the wireframe and the cap. Example:
            // ShadowSize 100 falls in the 90 to 135 branch, giving main face 1-2-6-5 and side face
            // 2-3-7-6.
            if (view.ShadowSize() <= 45 || view.ShadowSize() == 360)
            {
                GraphicsPath mainPath = new GraphicsPath();
                // Face 0-1-5-4 joins front edge 0-1 to back edge 4-5. It is main here and again in
                // the 315 to 360 branch, paired there with a different side face.
                mainPath.AddPolygon(new PointF[] { corners[0], corners[1], corners[5], corners[4] });
                using (Brush mainBrush = BrushFactory3.CreateBrush(defaultAtt, GraphicsUtilities.GetPathBounds(mainPath)))
                {
                    // With a fully transparent pen the outlines below are skipped. Instead, the
                    // edge shared by the two faces (1-5 here) is drawn with a pen built from the
                    // main face's brush, before that face is filled.
                    if (pen.Color.A == 0)
                    {
                        using (Pen edgePen = new Pen(mainBrush))
                        {
                            canvas.DrawLine(edgePen, corners[1].X, corners[1].Y, corners[5].X, corners[5].Y);
                        }
                    }
                    canvas.FillPath(mainBrush, mainPath);
                }
                // Face 1-2-6-5 shares edge 1-5 with the main face. Its brush is built with 0.5f,
                // unlike the main face's two-argument call.
                GraphicsPath sidePath = new GraphicsPath();
                sidePath.AddPolygon(new PointF[] { corners[1], corners[2], corners[6], corners[5] });
                using (Brush sideBrush = BrushFactory3.CreateBrush(defaultAtt, GraphicsUtilities.GetPathBounds(sidePath), 0.5f))
                {
                    canvas.FillPath(sideBrush, sidePath);
                }
                // Both faces are restroked only when the pen has nonzero alpha, since a zero-alpha
                // stroke would leave no visible mark.
                if (pen.Color.A != 0)
                {
                    canvas.DrawPath(pen, mainPath);
                    canvas.DrawPath(pen, sidePath);
                }
            }
            else if (view.ShadowSize() > 45 && view.ShadowSize() <= 90)
            {
                // Same pair as the first branch with roles swapped: 1-2-6-5 is now main and
                // 0-1-5-4 is the 0.5f side, still meeting at edge 1-5.
                GraphicsPath mainPath = new GraphicsPath();
                mainPath.AddPolygon(new PointF[] { corners[1], corners[2], corners[6], corners[5] });
                using (Brush mainBrush = BrushFactory3.CreateBrush(defaultAtt, GraphicsUtilities.GetPathBounds(mainPath)))
                {
                    if (pen.Color.A == 0)
                    {
                        using (Pen edgePen = new Pen(mainBrush))
                        {
                            canvas.DrawLine(edgePen, corners[1].X, corners[1].Y, corners[5].X, corners[5].Y);
                        }
                    }
                    canvas.FillPath(mainBrush, mainPath);
                }
                GraphicsPath sidePath = new GraphicsPath();
                sidePath.AddPolygon(new PointF[] { corners[0], corners[1], corners[5], corners[4] });
                using (Brush sideBrush = BrushFactory3.CreateBrush(defaultAtt, GraphicsUtilities.GetPathBounds(sidePath), 0.5f))
                {
                    canvas.FillPath(sideBrush, sidePath);
                }
                if (pen.Color.A != 0)
                {
                    canvas.DrawPath(pen, mainPath);
                    canvas.DrawPath(pen, sidePath);
                }
            }
            else if (view.ShadowSize() > 90 && view.ShadowSize() <= 135)
            {
                // From 90 to 135 the pair moves on to 1-2-6-5 (main) and 2-3-7-6 (side). Their
                // shared edge 2-6 is the one drawn for a transparent pen.
                GraphicsPath mainPath = new GraphicsPath();
                mainPath.AddPolygon(new PointF[] { corners[1], corners[2], corners[6], corners[5] });
                using (Brush mainBrush = BrushFactory3.CreateBrush(defaultAtt, GraphicsUtilities.GetPathBounds(mainPath)))
                {
                    if (pen.Color.A == 0)
                    {
                        using (Pen edgePen = new Pen(mainBrush))
                        {
                            canvas.DrawLine(edgePen, corners[2].X, corners[2].Y, corners[6].X, corners[6].Y);
                        }
                    }
                    canvas.FillPath(mainBrush, mainPath);
                }
                GraphicsPath sidePath = new GraphicsPath();
                sidePath.AddPolygon(new PointF[] { corners[2], corners[3], corners[7], corners[6] });
                using (Brush sideBrush = BrushFactory3.CreateBrush(defaultAtt, GraphicsUtilities.GetPathBounds(sidePath), 0.5f))
                {
                    canvas.FillPath(sideBrush, sidePath);
                }
                if (pen.Color.A != 0)
                {
                    canvas.DrawPath(pen, mainPath);
                    canvas.DrawPath(pen, sidePath);
                }
            }
            else if (view.ShadowSize() > 135 && view.ShadowSize() <= 180)
            {
                // Swap of the previous pair: 2-3-7-6 is main and 1-2-6-5 is the side, meeting at
                // edge 2-6.
                GraphicsPath mainPath = new GraphicsPath();
                mainPath.AddPolygon(new PointF[] { corners[2], corners[3], corners[7], corners[6] });
                using (Brush mainBrush = BrushFactory3.CreateBrush(defaultAtt, GraphicsUtilities.GetPathBounds(mainPath)))
                {
                    if (pen.Color.A == 0)
                    {
                        using (Pen edgePen = new Pen(mainBrush))
                        {
                            canvas.DrawLine(edgePen, corners[2].X, corners[2].Y, corners[6].X, corners[6].Y);
                        }
                    }
                    canvas.FillPath(mainBrush, mainPath);
                }
                GraphicsPath sidePath = new GraphicsPath();
                sidePath.AddPolygon(new PointF[] { corners[1], corners[2], corners[6], corners[5] });
                using (Brush sideBrush = BrushFactory3.CreateBrush(defaultAtt, GraphicsUtilities.GetPathBounds(sidePath), 0.5f))
                {
                    canvas.FillPath(sideBrush, sidePath);
                }
                if (pen.Color.A != 0)
                {
                    canvas.DrawPath(pen, mainPath);
                    canvas.DrawPath(pen, sidePath);
                }
            }
            else if (view.ShadowSize() > 180 && view.ShadowSize() <= 225)
            {
                // Pair 2-3-7-6 (main) and 3-0-4-7 (side), meeting at edge 3-7.
                GraphicsPath mainPath = new GraphicsPath();
                mainPath.AddPolygon(new PointF[] { corners[2], corners[3], corners[7], corners[6] });
                using (Brush mainBrush = BrushFactory3.CreateBrush(defaultAtt, GraphicsUtilities.GetPathBounds(mainPath)))
                {
                    if (pen.Color.A == 0)
                    {
                        using (Pen edgePen = new Pen(mainBrush))
                        {
                            canvas.DrawLine(edgePen, corners[3].X, corners[3].Y, corners[7].X, corners[7].Y);
                        }
                    }
                    canvas.FillPath(mainBrush, mainPath);
                }
                GraphicsPath sidePath = new GraphicsPath();
                sidePath.AddPolygon(new PointF[] { corners[3], corners[0], corners[4], corners[7] });
                using (Brush sideBrush = BrushFactory3.CreateBrush(defaultAtt, GraphicsUtilities.GetPathBounds(sidePath), 0.5f))
                {
                    canvas.FillPath(sideBrush, sidePath);
                }
                if (pen.Color.A != 0)
                {
                    canvas.DrawPath(pen, mainPath);
                    canvas.DrawPath(pen, sidePath);
                }
            }
            else if (view.ShadowSize() > 225 && view.ShadowSize() <= 270)
            {
                // Swap of the previous pair: 3-0-4-7 is main and 2-3-7-6 is the side, sharing edge
                // 3-7.
                GraphicsPath mainPath = new GraphicsPath();
                mainPath.AddPolygon(new PointF[] { corners[3], corners[0], corners[4], corners[7] });
                using (Brush mainBrush = BrushFactory3.CreateBrush(defaultAtt, GraphicsUtilities.GetPathBounds(mainPath)))
                {
                    if (pen.Color.A == 0)
                    {
                        using (Pen edgePen = new Pen(mainBrush))
                        {
                            canvas.DrawLine(edgePen, corners[3].X, corners[3].Y, corners[7].X, corners[7].Y);
                        }
                    }
                    canvas.FillPath(mainBrush, mainPath);
                }
                GraphicsPath sidePath = new GraphicsPath();
                sidePath.AddPolygon(new PointF[] { corners[2], corners[3], corners[7], corners[6] });
                using (Brush sideBrush = BrushFactory3.CreateBrush(defaultAtt, GraphicsUtilities.GetPathBounds(sidePath), 0.5f))
                {
                    canvas.FillPath(sideBrush, sidePath);
                }
                if (pen.Color.A != 0)
                {
                    canvas.DrawPath(pen, mainPath);
                    canvas.DrawPath(pen, sidePath);
                }
            }
            else if (view.ShadowSize() > 270 && view.ShadowSize() <= 315)
            {
                // Pair 3-0-4-7 (main) and 0-1-5-4 (side), meeting at edge 0-4.
                GraphicsPath mainPath = new GraphicsPath();
                mainPath.AddPolygon(new PointF[] { corners[3], corners[0], corners[4], corners[7] });
                using (Brush mainBrush = BrushFactory3.CreateBrush(defaultAtt, GraphicsUtilities.GetPathBounds(mainPath)))
                {
                    if (pen.Color.A == 0)
                    {
                        using (Pen edgePen = new Pen(mainBrush))
                        {
                            canvas.DrawLine(edgePen, corners[0].X, corners[0].Y, corners[4].X, corners[4].Y);
                        }
                    }
                    canvas.FillPath(mainBrush, mainPath);
                }
                GraphicsPath sidePath = new GraphicsPath();
                sidePath.AddPolygon(new PointF[] { corners[0], corners[1], corners[5], corners[4] });
                using (Brush sideBrush = BrushFactory3.CreateBrush(defaultAtt, GraphicsUtilities.GetPathBounds(sidePath), 0.5f))
                {
                    canvas.FillPath(sideBrush, sidePath);
                }
                if (pen.Color.A != 0)
                {
                    canvas.DrawPath(pen, mainPath);
                    canvas.DrawPath(pen, sidePath);
                }
            }
            else if (view.ShadowSize() > 315 && view.ShadowSize() < 360)
            {
                // The upper bound is exclusive because exactly 360 is taken by the first branch.
                // Here 0-1-5-4 is main and 3-0-4-7 is the side, sharing edge 0-4.
                GraphicsPath mainPath = new GraphicsPath();
                mainPath.AddPolygon(new PointF[] { corners[0], corners[1], corners[5], corners[4] });
                using (Brush mainBrush = BrushFactory3.CreateBrush(defaultAtt, GraphicsUtilities.GetPathBounds(mainPath)))
                {
                    if (pen.Color.A == 0)
                    {
                        using (Pen edgePen = new Pen(mainBrush))
                        {
                            canvas.DrawLine(edgePen, corners[0].X, corners[0].Y, corners[4].X, corners[4].Y);
                        }
                    }
                    canvas.FillPath(mainBrush, mainPath);
                }
                GraphicsPath sidePath = new GraphicsPath();
                sidePath.AddPolygon(new PointF[] { corners[3], corners[0], corners[4], corners[7] });
                using (Brush sideBrush = BrushFactory3.CreateBrush(defaultAtt, GraphicsUtilities.GetPathBounds(sidePath), 0.5f))
                {
                    canvas.FillPath(sideBrush, sidePath);
                }
                if (pen.Color.A != 0)
                {
                    canvas.DrawPath(pen, mainPath);
                    canvas.DrawPath(pen, sidePath);
                }
            }

            // The end cap is filled after the side faces, so it lies over them. With a positive
            // legend width, negative depth fills back quad 4-5-6-7 (0.6666667f) and positive depth
            // fills front quad 0-1-2-3 (0f). A negative legend width reverses that choice, and a
            // zero legend width fills no cap.
            if (view.GetLegendWidth() > 0)
            {
                // Depth cannot be zero here because of the earlier return, so this test in effect
                // means depth is negative.
                if (depth <= 0f)
                {
                    GraphicsPath backPath = new GraphicsPath();
                    backPath.AddPolygon(new PointF[] { corners[4], corners[5], corners[6], corners[7] });
                    using (Brush backBrush = BrushFactory3.CreateBrush(defaultAtt, GraphicsUtilities.GetPathBounds(backPath), 0.6666667f))
                    {
                        canvas.FillPath(backBrush, backPath);
                    }
                    // Cap outlines are stroked whatever the pen's alpha, unlike the side faces
                    // above.
                    canvas.DrawPath(pen, backPath);
                }
                else
                {
                    // The front quad uses 0f, the same value the flat-box path uses when the
                    // legend width is not positive.
                    GraphicsPath frontPath = new GraphicsPath();
                    frontPath.AddPolygon(new PointF[] { corners[0], corners[1], corners[2], corners[3] });
                    using (Brush frontBrush = BrushFactory3.CreateBrush(defaultAtt, GraphicsUtilities.GetPathBounds(frontPath), 0f))
                    {
                        canvas.FillPath(frontBrush, frontPath);
                    }
                    canvas.DrawPath(pen, frontPath);
                }
            }
            else if (view.GetLegendWidth() < 0)
            {
                // Mirror of the branch above: with a negative legend width, negative depth fills
                // the front quad and positive depth the back quad.
                if (depth <= 0f)
                {
                    GraphicsPath frontPath = new GraphicsPath();
                    frontPath.AddPolygon(new PointF[] { corners[0], corners[1], corners[2], corners[3] });
                    using (Brush frontBrush = BrushFactory3.CreateBrush(defaultAtt, GraphicsUtilities.GetPathBounds(frontPath), 0f))
                    {
                        canvas.FillPath(frontBrush, frontPath);
                    }
                    canvas.DrawPath(pen, frontPath);
                }
                else
                {
                    // The back quad keeps the 0.6666667f argument whichever legend sign selected
                    // it.
                    GraphicsPath backPath = new GraphicsPath();
                    backPath.AddPolygon(new PointF[] { corners[4], corners[5], corners[6], corners[7] });
                    using (Brush backBrush = BrushFactory3.CreateBrush(defaultAtt, GraphicsUtilities.GetPathBounds(backPath), 0.6666667f))
                    {
                        canvas.FillPath(backBrush, backPath);
                    }
                    canvas.DrawPath(pen, backPath);
                }
            }
        }
    }
}
