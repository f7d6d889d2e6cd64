/*
 * Builds a shape outline as a GDI+ path made of two elliptical arcs, then draws it through the
 * base renderer. CreatePath turns the first canvas adjustment into a signed offset scaled by the
 * larger side of the bounds. It flips the offset's sign for some flag and orientation combinations
 * and hands it to BuildPath with the renderer's start point and border width. BuildPath asks
 * GetBevelOffsets for a shift for each side of the style, picks the arc geometry by orientation,
 * flag combination and offset range, and returns the path. Draw renders only when the style is not
 * active.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedCornerPath : ShapeRenderer4
{
    internal RoundedCornerPath(Canvas canvas, float originX, float originY, Shape shape) : base(canvas, originX, originY, shape)
    {
    }

    /// <summary>
    /// Only the width and height of bounds are used here; the path's position comes from StartX and
    /// StartY, not from bounds.X or bounds.Y.
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float num = 0f;
        // The larger side sets the scale, so the offset is proportional to the shape's long axis.
        float size = (bounds.Width > bounds.Height) ? bounds.Width : bounds.Height;
        if (this.Shape.canvas != null)
        {
            // The adjustment is read as centered on 10800: subtracting 10800 makes it signed, and
            // dividing by 21600 makes it a fraction of size. For example, size 200 with adjustment
            // 16200 gives 200 * 5400 / 21600 = 50, and adjustment 10800 gives 0.
            num = (size * (Convert.ToSingle(((PathToken) this.Shape.canvas.Adjustments[0]).Value) - 10800f)) / 21600f;
        }
        else
        {
            // Without a canvas the offset is half the larger side. For a 200 x 80 shape that is
            // 100, which lands exactly on the offset <= width/2 boundary in the wide branch of
            // BuildPath.
            num = (size * 10800f) / 21600f;
        }
        // The sign is flipped for locked shapes that are tall or square, and for hidden shapes
        // that are wide, so those combinations move the meeting point of the arcs to the other
        // side.
        if ((this.Shape.getIsLocked() && (bounds.Width <= bounds.Height)) || (this.Shape.getIsHidden() && (bounds.Width > bounds.Height)))
        {
            num = -num;
        }
        return this.BuildPath(this.StartX, this.StartY, num, bounds.Width, bounds.Height, this.Shape.getStyle().BorderWidth);
    }

    /// <summary>
    /// Both arcs are appended to one open figure. GDI+ joins an arc to the previous segment with a
    /// straight line when they do not meet. The offset moves the point where the two ellipses meet
    /// along the long axis of the shape.
    /// </summary>
    private GraphicsPath BuildPath(float x, float y, float offset, float width, float height, float borderWidth)
    {
        GraphicsPath path = new GraphicsPath();
        float primaryShift = 0f;
        float secondaryShift = 0f;
        float depth = 0f;
        // primaryShift comes from the style's Offset, Target and Effect, and secondaryShift from
        // Origin, Source and Mask. Each stays 0 when its PaperSize2 value is None.
        if (this.Shape.getStyle().Offset != PaperSize2.None)
        {
            GetBevelOffsets(this.Shape.getStyle().Offset, this.Shape.getStyle().Target, this.Shape.getStyle().Effect, this.Shape.getStyle(), ref depth, ref primaryShift);
        }
        if (this.Shape.getStyle().Origin != PaperSize2.None)
        {
            GetBevelOffsets(this.Shape.getStyle().Origin, this.Shape.getStyle().Source, this.Shape.getStyle().Mask, this.Shape.getStyle(), ref depth, ref secondaryShift);
        }
        // Half the border width is added to the cross-axis coordinate of every arc, and to both
        // coordinates in the offset < -side/2 cases, where both ellipses share one corner.
        float halfBorder = borderWidth / 2f;
        bool hidden = this.Shape.getIsHidden();
        bool locked = this.Shape.getIsLocked();

        // Wide shapes lay the arcs out horizontally and add the shift to y; tall or square shapes
        // do the reverse in the else branch.
        if (width > height)
        {
            // Each hidden/locked combination picks its own start and sweep angles, which mirrors
            // the curve. The neither and hidden-only cases use primaryShift for wide shapes. The
            // locked cases use secondaryShift.
            if (!hidden && !locked)
            {
                // Three offset ranges keep every ellipse width non-negative. Below -width/2 the
                // widths are -width-2*offset and width-2*offset: width 200 and offset -150 give
                // 100 and 500, both starting at the same left edge.
                if (offset < (-width / 2f))
                {
                    path.AddArc(x + halfBorder, y + primaryShift + halfBorder, -width - (2f * offset), height, -90f, -90f);
                    path.AddArc(x + halfBorder, y + primaryShift + halfBorder, width - (2f * offset), height, -180f, -90f);
                }
                else if (offset <= (width / 2f))
                {
                    // Between -width/2 and width/2 the widths are width+2*offset and
                    // width-2*offset. For width 200 and offset 50, the first ellipse starts at
                    // x-150 with width 300 and the second at x+150 with width 100.
                    path.AddArc(x - (width / 2f) - offset, y + primaryShift + halfBorder, width + (2f * offset), height, -90f, 90f);
                    path.AddArc(x + (width / 2f) + offset, y + primaryShift + halfBorder, width - (2f * offset), height, -180f, -90f);
                }
                else
                {
                    // Above width/2 the second ellipse uses 2*offset-width instead. Offset 150 on
                    // width 200 gives width 100 starting at x+150.
                    path.AddArc(x - (width / 2f) - offset, y + primaryShift + halfBorder, width + (2f * offset), height, -90f, 90f);
                    path.AddArc(x + ((3f * width) / 2f) - offset, y + primaryShift + halfBorder, (2f * offset) - width, height, 0f, 90f);
                }
            }
            else if (!hidden)
            {
                if (offset < (-width / 2f))
                {
                    // Locked-only shapes use the same three ranges but start at -270 degrees (the
                    // same direction as 90) with changed sweeps, so the arcs trace the mirrored
                    // quarters.
                    path.AddArc(x + halfBorder, y + secondaryShift + halfBorder, -width - (2f * offset), height, -270f, 90f);
                    path.AddArc(x + halfBorder, y + secondaryShift + halfBorder, width - (2f * offset), height, -180f, 90f);
                }
                else if (offset <= (width / 2f))
                {
                    path.AddArc(x - (width / 2f) - offset, y + secondaryShift + halfBorder, width + (2f * offset), height, -270f, -90f);
                    path.AddArc(x + (width / 2f) + offset, y + secondaryShift + halfBorder, width - (2f * offset), height, -180f, 90f);
                }
                else
                {
                    path.AddArc(x - (width / 2f) - offset, y + secondaryShift + halfBorder, width + (2f * offset), height, -270f, -90f);
                    path.AddArc(x + ((3f * width) / 2f) - offset, y + secondaryShift + halfBorder, (2f * offset) - width, height, 0f, -90f);
                }
            }
            else if (locked)
            {
                if (offset < (-width / 2f))
                {
                    // With both flags set the ellipses swap order: the first arc uses the
                    // width-2*offset ellipse and the second the one that grows with offset.
                    path.AddArc(x + halfBorder, y + secondaryShift + halfBorder, width - (2f * offset), height, -270f, 90f);
                    path.AddArc(x + halfBorder, y + secondaryShift + halfBorder, -width - (2f * offset), height, -180f, 90f);
                }
                else if (offset <= (width / 2f))
                {
                    path.AddArc(x + (width / 2f) + offset, y + secondaryShift + halfBorder, width - (2f * offset), height, -270f, 90f);
                    path.AddArc(x - (width / 2f) - offset, y + secondaryShift + halfBorder, width + (2f * offset), height, 0f, -90f);
                }
                else
                {
                    path.AddArc(x + ((3f * width) / 2f) - offset, y + secondaryShift + halfBorder, (2f * offset) - width, height, -270f, -90f);
                    path.AddArc(x - (width / 2f) - offset, y + secondaryShift + halfBorder, width + (2f * offset), height, 0f, -90f);
                }
            }
            else
            {
                if (offset < (-width / 2f))
                {
                    // Hidden-only wide shapes keep the swapped ellipse order of the both-flags
                    // case, but start the first arc at -90 degrees like the unflagged case, with
                    // primaryShift.
                    path.AddArc(x + halfBorder, y + primaryShift + halfBorder, width - (2f * offset), height, -90f, -90f);
                    path.AddArc(x + halfBorder, y + primaryShift + halfBorder, -width - (2f * offset), height, -180f, -90f);
                }
                else if (offset <= (width / 2f))
                {
                    path.AddArc(x + (width / 2f) + offset, y + primaryShift + halfBorder, width - (2f * offset), height, -90f, -90f);
                    path.AddArc(x - (width / 2f) - offset, y + primaryShift + halfBorder, width + (2f * offset), height, 0f, 90f);
                }
                else
                {
                    path.AddArc(x + ((3f * width) / 2f) - offset, y + primaryShift + halfBorder, (2f * offset) - width, height, -90f, 90f);
                    path.AddArc(x - (width / 2f) - offset, y + primaryShift + halfBorder, width + (2f * offset), height, 0f, 90f);
                }
            }
        }
        else
        {
            // Here the offset moves along the height and the shift is added to x. The hidden cases
            // take secondaryShift and the unhidden ones primaryShift, whereas in the wide branch
            // the locked flag decides.
            if (!hidden && !locked)
            {
                if (offset < (-height / 2f))
                {
                    // Same range split on height. Below -height/2 both ellipses share the top
                    // edge, with heights -2*offset-height and height-2*offset; height 200 and
                    // offset -150 give 100 and 500.
                    path.AddArc(x + primaryShift + halfBorder, y + halfBorder, width, (-2f * offset) - height, -180f, 90f);
                    path.AddArc(x + primaryShift + halfBorder, y + halfBorder, width, height - (2f * offset), -90f, 90f);
                }
                else if (offset <= (height / 2f))
                {
                    path.AddArc(x + primaryShift + halfBorder, y - (height / 2f) - offset, width, height + (2f * offset), -180f, -90f);
                    path.AddArc(x + primaryShift + halfBorder, y + (height / 2f) + offset, width, height - (2f * offset), -90f, 90f);
                }
                else
                {
                    path.AddArc(x + primaryShift + halfBorder, y - (height / 2f) - offset, width, height + (2f * offset), -180f, -90f);
                    path.AddArc(x + primaryShift + halfBorder, y + ((3f * height) / 2f) - offset, width, (2f * offset) - height, -270f, -90f);
                }
            }
            else if (!hidden)
            {
                if (offset < (-height / 2f))
                {
                    // In every range, locked-only tall shapes swap the two ellipses relative to
                    // the unflagged case.
                    path.AddArc(x + primaryShift + halfBorder, y + halfBorder, width, (-2f * offset) + height, -180f, 90f);
                    path.AddArc(x + primaryShift + halfBorder, y + halfBorder, width, -height - (2f * offset), -90f, 90f);
                }
                else if (offset <= (height / 2f))
                {
                    path.AddArc(x + primaryShift + halfBorder, y + (height / 2f) + offset, width, height - (2f * offset), -180f, 90f);
                    path.AddArc(x + primaryShift + halfBorder, y - (height / 2f) - offset, width, height + (2f * offset), -270f, -90f);
                }
                else
                {
                    path.AddArc(x + primaryShift + halfBorder, y + ((3f * height) / 2f) - offset, width, -height + (2f * offset), -180f, -90f);
                    path.AddArc(x + primaryShift + halfBorder, y - (height / 2f) - offset, width, (2f * offset) + height, -270f, -90f);
                }
            }
            else if (locked)
            {
                if (offset < (-height / 2f))
                {
                    // With both flags set, the ellipse order matches the locked-only case, but
                    // with secondaryShift and the first arc starting at 0 degrees.
                    path.AddArc(x + secondaryShift + halfBorder, y + halfBorder, width, (-2f * offset) + height, 0f, -90f);
                    path.AddArc(x + secondaryShift + halfBorder, y + halfBorder, width, -height - (2f * offset), -90f, -90f);
                }
                else if (offset <= (height / 2f))
                {
                    path.AddArc(x + secondaryShift + halfBorder, y + (height / 2f) + offset, width, height - (2f * offset), 0f, -90f);
                    path.AddArc(x + secondaryShift + halfBorder, y - (height / 2f) - offset, width, height + (2f * offset), -270f, 90f);
                }
                else
                {
                    path.AddArc(x + secondaryShift + halfBorder, y + ((3f * height) / 2f) - offset, width, -height + (2f * offset), 0f, 90f);
                    path.AddArc(x + secondaryShift + halfBorder, y - (height / 2f) - offset, width, (2f * offset) + height, -270f, 90f);
                }
            }
            else
            {
                if (offset < (-height / 2f))
                {
                    // Hidden-only tall shapes use the unflagged ellipse order, with secondaryShift
                    // and the first arc starting at 0 degrees.
                    path.AddArc(x + secondaryShift + halfBorder, y + halfBorder, width, (-2f * offset) - height, 0f, -90f);
                    path.AddArc(x + secondaryShift + halfBorder, y + halfBorder, width, height - (2f * offset), -90f, -90f);
                }
                else if (offset <= (height / 2f))
                {
                    path.AddArc(x + secondaryShift + halfBorder, y - (height / 2f) - offset, width, height + (2f * offset), 0f, 90f);
                    path.AddArc(x + secondaryShift + halfBorder, y + (height / 2f) + offset, width, height - (2f * offset), -90f, -90f);
                }
                else
                {
                    path.AddArc(x + secondaryShift + halfBorder, y - (height / 2f) - offset, width, height + (2f * offset), 0f, 90f);
                    path.AddArc(x + secondaryShift + halfBorder, y + ((3f * height) / 2f) - offset, width, (2f * offset) - height, -270f, 90f);
                }
            }
        }
        // No CloseFigure is called, so the returned path holds an open curve.
        return path;
    }

    /// <summary>
    /// Looks up step sizes from a PaperSize2 kind, an anchor and an arrow kind. It writes to the
    /// ref parameters only in matching branches, so an unlisted kind on thin borders leaves the
    /// caller's values unchanged.
    /// </summary>
    private static void GetBevelOffsets(PaperSize2 kind, Anchor anchor, ArrowShapeKind arrow, ShapeStyle3 style, ref float depth, ref float shift)
    {
        // Borders of 1 or less use a per-kind table; thicker borders ignore the kind and pick
        // between two step sizes.
        if (style.BorderWidth <= 1f)
        {
            // Start and End anchors set depth, and any other anchor sets shift first.
            switch (anchor)
            {
                case Anchor.Start:
                case Anchor.End:
                    switch (kind)
                    {
                        case PaperSize2.Letter:
                        case PaperSize2.Legal:
                        case PaperSize2.A3:
                        case PaperSize2.A4:
                            depth = 4f;
                            break;

                        case PaperSize2.A5:
                            depth = 8f;
                            break;
                    }
                    break;

                default:
                    switch (kind)
                    {
                        case PaperSize2.Letter:
                        case PaperSize2.Legal:
                        case PaperSize2.A3:
                        case PaperSize2.A4:
                            shift = 4f;
                            break;

                        case PaperSize2.A5:
                            shift = 8f;
                            break;
                    }
                    break;
            }

            // The arrow kind sets shift for the listed kinds. None gives 4, or 8 for A5. Triangle
            // gives 6 for Letter, 4 for Legal, A3 and A4, and 10 for A5. Other arrows give 6, or
            // 10 for A5.
            switch (arrow)
            {
                case ArrowShapeKind.None:
                    switch (kind)
                    {
                        case PaperSize2.Letter:
                        case PaperSize2.Legal:
                        case PaperSize2.A3:
                        case PaperSize2.A4:
                            shift = 4f;
                            break;

                        case PaperSize2.A5:
                            shift = 8f;
                            break;
                    }
                    break;

                case ArrowShapeKind.Triangle:
                    switch (kind)
                    {
                        case PaperSize2.Letter:
                            shift = 6f;
                            break;

                        case PaperSize2.Legal:
                        case PaperSize2.A3:
                        case PaperSize2.A4:
                            shift = 4f;
                            break;

                        case PaperSize2.A5:
                            shift = 10f;
                            break;
                    }
                    break;

                default:
                    switch (kind)
                    {
                        case PaperSize2.Letter:
                        case PaperSize2.Legal:
                        case PaperSize2.A3:
                        case PaperSize2.A4:
                            shift = 6f;
                            break;

                        case PaperSize2.A5:
                            shift = 10f;
                            break;
                    }
                    break;
            }
        }
        else
        {
            // The kind is not consulted here: Start and End anchors give depth 3, and other
            // anchors give 5.
            if ((anchor == Anchor.Start) || (anchor == Anchor.End))
            {
                depth = 3f;
            }
            else
            {
                depth = 5f;
            }
            // None and Triangle arrows give shift 3, and others give 5. For example, a border 2
            // wide with a Triangle arrow yields 3.
            if ((arrow == ArrowShapeKind.None) || (arrow == ArrowShapeKind.Triangle))
            {
                shift = 3f;
            }
            else
            {
                shift = 5f;
            }
        }
    }

    /// <summary>
    /// Draws only while the style's IsActive flag is false, passing the canvas, the origin and the
    /// size of the shape's bounds to the base DrawPath.
    /// </summary>
    internal override void Draw()
    {
        if (!this.Shape.getStyle().IsActive)
        {
            this.DrawPath(this.Canvas, this.OriginX, this.OriginY, this.Shape.getBoundsRect().Width, this.Shape.getBoundsRect().Height);
        }
    }
}
