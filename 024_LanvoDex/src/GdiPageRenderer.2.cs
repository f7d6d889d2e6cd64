/*
 * Replays enhanced-metafile drawing records onto a managed canvas. Each handler reads its
 * fixed-layout record from the pointer with ReadStructure and converts box and point coordinates
 * to page space. It then either appends the shape to the device context's current path, while a
 * path bracket is open, or paints it at once with the selected brush and pen. Many handlers also
 * call the matching native GDI function on the device context's HDC with the raw record values, so
 * native state such as current position, world transform and the native path keeps pace. The fill
 * and stroke path handlers paint the collected path and then clear it.
 */
using System;
using System.Drawing.Drawing2D;
using LanvoDex.Native;
using System.Drawing;
using System.Runtime.InteropServices;

internal partial class GdiPageRenderer : MetafilePlayerBase
{
    #region Path state
    private void EmfSelectClipPath(byte[] buffer, IntPtr ptr)
    {
        if (buffer == null)
            throw new ArgumentNullException(nameof(buffer));

        // The record header is read from ptr, but the rectangle list is read from buffer, starting
        // right after the header's marshalled size.
        ClipRegionRecord pEmr = (ClipRegionRecord)ReadStructure(ptr, typeof(ClipRegionRecord));
        int offset = Marshal.SizeOf(typeof(ClipRegionRecord));

        if (pEmr.RegionDataSize > 0)
        {
            Region PdfRegion1;
            // This is a byte limit for the rectangle data: the header's rectangle count times four
            // coordinates times the coordinate size, capped at the bytes left in buffer after the
            // header.
            int rcl1 = Math.Min(pEmr.RegionData.Header.Count * MetafilePlayerBase.CoordinateSize * 4, buffer.Length - offset);
            int szlRegionDataSize = Marshal.SizeOf(typeof(PlaceableHeaderReader));
            RectangleF rcl12;
            COMBINE_RGN rgnmode;

            // The accumulating region starts empty, and each rectangle is combined into it with
            // the record's single mode.
            PdfRegion1 = new Region(Rectangle.Empty);
            int i = 0;
            while (i < rcl1)
            {
                // offset is passed by reference, so each read moves it on to the next rectangle.
                rcl12 = PlaceableHeaderReader.ToRectangleF(ConvertByteArrayToPointer(buffer, ref offset));

                rgnmode = (COMBINE_RGN)pEmr.Mode;
                switch (rgnmode)
                {
                    // intersection of the two regions
                    case COMBINE_RGN.RGN_AND:
                        {
                            PdfRegion1.Intersect(rcl12);
                            break;
                        }
                    // union of the two regions
                    case COMBINE_RGN.RGN_OR:
                        {
                            PdfRegion1.Union(rcl12);
                            break;
                        }
                    // combination of the two regions except the intersection
                    case COMBINE_RGN.RGN_XOR:
                        {
                            PdfRegion1.Xor(rcl12);
                            break;
                        }
                    //the portion of the existing region that is not in the new region
                    case COMBINE_RGN.RGN_DIFF:
                        {
                            PdfRegion1.Exclude(rcl12);
                            break;
                        }
                    //copy
                    case COMBINE_RGN.RGN_COPY:
                        // A copy record discards everything gathered so far, so after the loop the
                        // region is whatever the later iterations leave.
                        PdfRegion1 = new Region(Rectangle.Empty);
                        break;
                }

                // i counts bytes in steps of one rectangle structure, matching the bytes that the
                // offset-based read has consumed.
                i += szlRegionDataSize;
            }

            rgnmode = (COMBINE_RGN)pEmr.Mode;
            // default(COMBINE_RGN) is the zero value, which the cast below turns into
            // CombineMode.Replace, so a copy replaces the canvas clip outright. Other modes pass
            // through the cast by numeric value.
            if (rgnmode == COMBINE_RGN.RGN_COPY)
                rgnmode = default(COMBINE_RGN);

            GetCanvas().SetClip(PdfRegion1, (CombineMode)rgnmode);
            // SetClip uses the region's area when it is called, so the local region is released
            // right after.
            PdfRegion1.Dispose();
        }
    }
    #endregion

    #region Draw state
    private void EmfSetBkMode(IntPtr ptr)
    {
        BkModeRecord setBkModeParam = (BkModeRecord)ReadStructure(ptr, typeof(BkModeRecord));

        // Only the native device context learns the new background mode; no managed state is
        // changed here.
        GdiNative.SetBkMode(GetDeviceContext().GetHdc(), setBkModeParam.Mode);
    }

    private void EmfSetTextAlign(IntPtr ptr)
    {
        // The text-align record has the same layout as the background-mode record, so its Mode
        // field holds the alignment flags.
        BkModeRecord settextalginParam = (BkModeRecord)ReadStructure(ptr, typeof(BkModeRecord));
        TA_TEXT_ALIGN textalign = (TA_TEXT_ALIGN)settextalginParam.Mode;
        GetDeviceContext().SetTextAlign(textalign);
    }

    private void EmfSetTextColor(IntPtr ptr)
    {
        TextColorRecord settextcolorParam = (TextColorRecord)ReadStructure(ptr, typeof(TextColorRecord));
        // FromWin32 unpacks the record's packed red, green and blue value into a Color.
        Color textColor = ColorTranslator.FromWin32(settextcolorParam.Color);
        GetDeviceContext().SetTextColor(textColor);
    }

    private void EmfSetTextBkMode(IntPtr ptr)
    {
        TextColorRecord settextcolorParam = (TextColorRecord)ReadStructure(ptr, typeof(TextColorRecord));
        Color textColor = ColorTranslator.FromWin32(settextcolorParam.Color);
        // The color goes to the SetState overload that takes a Color, not to SetTextColor.
        GetDeviceContext().SetState(textColor);
    }

    private void EmfSetWorldTransform(IntPtr ptr)
    {
        WorldTransformRecord setWorldTransformParam = (WorldTransformRecord)ReadStructure(ptr, typeof(WorldTransformRecord));
        // PrepareDC runs before the transform is set on the HDC.
        PrepareDC();

        // The transform is set on the native HDC, so later native calls and any coordinate mapping
        // done through that HDC see the new matrix.
        bool result = GdiNative.SetWorldTransform(GetDeviceContext().GetHdc(), ref setWorldTransformParam.Transform);

        Assert(result);
    }

    private void EmfExtCreatePen(IntPtr ptr)
    {
        Pen newPen;
        PenRecord3 exCreatePenParam = (PenRecord3)ReadStructure(ptr, typeof(PenRecord3));

        //set new pen
        int comColor = exCreatePenParam.LogPen.Color;
        Color comCol = ColorTranslator.FromWin32(comColor);
        newPen = new Pen(comCol);

        // The pen width field is read as a point, and only its X value sets the width; an empty
        // point means a 1-unit pen.
        Point penSize = NativePoint.ToPoint(exCreatePenParam.LogPen.Width);
        if (!penSize.IsEmpty)
        {
            newPen.Width = WidthUnitConvert(penSize.X);
        }
        else
            newPen.Width = 1;

        PS_PEN_STYLE style = (PS_PEN_STYLE)exCreatePenParam.LogPen.Style;

        if (style == PS_PEN_STYLE.PS_NULL)
        {
            // A null pen is kept as a real Pen object with a transparent color, so pen-null checks
            // elsewhere still find a pen but nothing visible is drawn.
            newPen.Color = Color.Transparent;
        }
        else if (!(style == PS_PEN_STYLE.PS_INSIDEFRAME))
        {
            // Any other style except inside-frame is cast straight to DashStyle by numeric value.
            // Inside-frame keeps the Pen's default solid dash.
            newPen.DashStyle = (DashStyle)exCreatePenParam.LogPen.Style;
        }

        int penIndex = exCreatePenParam.PenIndex;

        // The pen is stored in the object table under the record's own index, replacing whatever
        // object that slot held.
        GetDeviceContext().GetObjectTable().SetObject(newPen, penIndex);
    }

    /// <summary>
    /// Draw arc
    /// </summary>
    private void EmfAngleArc(IntPtr ptr)
    {
        // 1) Processing params            
        ArcRecord angleArcParam = (ArcRecord)ReadStructure(ptr, typeof(ArcRecord));
        int radius = angleArcParam.Radius;

        //convert boundary
        RectangleF drawRegion = RectangleF.Empty;

        // Square bounds of the circle: center (100, 50) with radius 20 gives X 80, Y 30, width and
        // height 40.
        drawRegion.X = angleArcParam.Center.X - radius;
        drawRegion.Y = angleArcParam.Center.Y - radius;
        drawRegion.Width = 2 * radius;
        drawRegion.Height = 2 * radius;

        //store current point
        PointF currPoint = GetDeviceContext().GetCurrentPoint();

        //update current point
        bool result = GdiNative.AngleArc(GetDeviceContext().GetHdc(),
            angleArcParam.Center.X, angleArcParam.Center.Y, angleArcParam.Radius, angleArcParam.StartAngle, 0f);
        // A native AngleArc with zero sweep only draws the lead-in line from the current position
        // to the arc's start, and leaves the current position at that start point. Reading the
        // current point back then gives the end of the connecting line.
        Assert(result);

        //get the new current point
        PointF X = GetDeviceContext().GetCurrentPoint();

        // GDI measures these angles counterclockwise, while the managed arc methods measure
        // clockwise on a y-down canvas, so both angles are negated.
        float startAngle = -angleArcParam.StartAngle;
        float offsetAngle = -angleArcParam.SweepAngle;

        // The bounds and both line ends are moved to page coordinates only after the native call,
        // which needs the raw record values.
        drawRegion = Doc2PageConvert(drawRegion);
        currPoint = TransformPoint(currPoint);
        PointF xPoint = TransformPoint(X);

        if (GetDeviceContext().IsInPath())
        {
            // Inside a path bracket the line and arc are appended to the path and nothing is
            // painted yet.
            GetDeviceContext().GetPath().AddLine(currPoint, xPoint);
            GetDeviceContext().GetPath().AddArc(drawRegion, startAngle, offsetAngle);
        }
        else
        {
            if (GetDeviceContext().GetPen() != null)
            {
                GetCanvas().DrawLines(GetDeviceContext().GetPen(), new PointF[] { currPoint, xPoint });
                GetCanvas().DrawArc(GetDeviceContext().GetPen(), drawRegion, startAngle, offsetAngle);
            }
        }

        // The second native call uses the full sweep, so the native current position ends at the
        // arc's end point for the next record.
        GdiNative.AngleArc(GetDeviceContext().GetHdc(),
            angleArcParam.Center.X, angleArcParam.Center.Y, radius, angleArcParam.StartAngle, angleArcParam.SweepAngle);
    }

    /// <summary>
    /// Draw an ellipse
    /// </summary>
    private void EmfEllipse(IntPtr ptr)
    {
        EllipseRecord ellipseParam = (EllipseRecord)ReadStructure(ptr, typeof(EllipseRecord));
        RectangleF drawRegion = Doc2PageConvert(PlaceableHeaderReader.ToRectangleF(ellipseParam.Box));
        // Inside a path bracket the ellipse becomes part of the path, and it is painted only later
        // by a fill or stroke path record.
        if (GetDeviceContext().IsInPath())
        {
            GetDeviceContext().GetPath().AddEllipse(drawRegion);
            return;
        }

        // The fill is drawn before the outline so the pen stroke stays on top; either step is
        // skipped when that tool is missing.
        if (GetDeviceContext().GetBrush() != null)
        {
            GetCanvas().FillEllipse(GetDeviceContext().GetBrush(), drawRegion);
        }
        if (GetDeviceContext().GetPen() != null)
        {
            GetCanvas().DrawEllipse(GetDeviceContext().GetPen(), drawRegion);
        }
    }

    /// <summary>
    /// Draw a rect
    /// </summary>
    private void EmfRectangle(IntPtr ptr)
    {
        EllipseRecord rectangleParam = (EllipseRecord)ReadStructure(ptr, typeof(EllipseRecord));
        RectangleF drawRegion = Doc2PageConvert(PlaceableHeaderReader.ToRectangleF(rectangleParam.Box));
        RectangleF[] drawRegions = new RectangleF[] { drawRegion };
        // Same path-or-paint choice as the ellipse: path mode appends and returns, otherwise fill
        // first, then outline.
        if (GetDeviceContext().IsInPath())
        {
            GetDeviceContext().GetPath().AddRectangle(drawRegion);
            return;
        }

        if (GetDeviceContext().GetBrush() != null)
        {
            GetCanvas().FillRectangles(GetDeviceContext().GetBrush(), drawRegions);
        }
        if (GetDeviceContext().GetPen() != null)
        {
            GetCanvas().DrawRectangles(GetDeviceContext().GetPen(), drawRegions);
        }
    }

    private void EmfRoundRect(IntPtr ptr)
    {
        RoundRectRecord roundRectParam = (RoundRectRecord)ReadStructure(ptr, typeof(RoundRectRecord));
        // The record's corner size is the full width and height of the corner ellipse, so halving
        // gives the corner radii. A 20 by 10 corner gives radii 10 and 5.
        SizeF eclipSize = new SizeF(roundRectParam.Corner.cx / 2f, roundRectParam.Corner.cy / 2f);
        RectangleF boundingBox = PlaceableHeaderReader.ToRectangleF(roundRectParam.Box);
        GraphicsPath shapePath = new GraphicsPath();

        eclipSize.Width = WidthUnitConvert(eclipSize.Width);
        eclipSize.Height = HeightUnitConvert(eclipSize.Height);

        // Only the outer box goes through the page conversion; the corner sizes use the separate
        // width and height unit conversions.
        boundingBox = Doc2PageConvert(boundingBox);

        //start from (left, bottom-h)
        PointF currPoint = new PointF(boundingBox.X, boundingBox.Bottom - eclipSize.Height);

        //line to (left, y+h)
        PointF nextPoint = new PointF(currPoint.X, boundingBox.Y + eclipSize.Height);
        // The outline is built clockwise from the left edge. With a box from (0,0) to (100,60) and
        // radii 10 and 5, the first line runs from (0,55) up to (0,5).
        shapePath.AddLine(currPoint, nextPoint);

        //arc to (x+w, y) & update current point                
        float startAngle = 180;
        float sweepAngle = 90;

        //arc parameters                
        RectangleF ovlBox = RectangleF.Empty;
        // Each corner arc is drawn in a box the size of the full corner ellipse, placed in the
        // matching corner of the bounding box.
        ovlBox.Location = boundingBox.Location;
        ovlBox.Width = WidthUnitConvert(roundRectParam.Corner.cx);
        ovlBox.Height = HeightUnitConvert(roundRectParam.Corner.cy);

        //add arc
        shapePath.AddArc(ovlBox, startAngle, sweepAngle);

        //line to (x+w-eclipWidth, y)
        currPoint = new PointF(boundingBox.X + eclipSize.Width, boundingBox.Y);
        nextPoint = new PointF(boundingBox.Right - eclipSize.Width, boundingBox.Y);
        shapePath.AddLine(currPoint, nextPoint);

        startAngle = -90;
        sweepAngle = 90;

        //arc parameters
        ovlBox.X = boundingBox.Right - ovlBox.Width;
        ovlBox.Y = boundingBox.Y;
        shapePath.AddArc(ovlBox, startAngle, sweepAngle);

        //line to (x+w,y+h-eclipheight)
        currPoint = new PointF(boundingBox.Right, boundingBox.Y + eclipSize.Height);
        nextPoint = new PointF(boundingBox.Right, boundingBox.Bottom - eclipSize.Height);
        shapePath.AddLine(currPoint, nextPoint);

        startAngle = 0;
        sweepAngle = 90;

        //arc parameters
        ovlBox.X = boundingBox.Right - ovlBox.Width;
        ovlBox.Y = boundingBox.Bottom - ovlBox.Height;
        // The bottom-right arc sweeps from 0 to 90 degrees, that is, from the right edge down to
        // the bottom edge.
        shapePath.AddArc(ovlBox, startAngle, sweepAngle);

        //line to (x+width-eclipWidth,y+h)
        currPoint = new PointF(boundingBox.Right - eclipSize.Width, boundingBox.Bottom);
        nextPoint = new PointF(boundingBox.X + eclipSize.Width, boundingBox.Bottom);
        shapePath.AddLine(currPoint, nextPoint);

        //arc to x, y+h-eclipheight
        startAngle = 90;
        sweepAngle = 90;

        //arc parameters
        ovlBox.X = boundingBox.X;
        ovlBox.Y = boundingBox.Bottom - ovlBox.Height;
        // The last arc ends at the start of the left-edge line, so the outline meets itself
        // without an explicit close.
        shapePath.AddArc(ovlBox, startAngle, sweepAngle);

        if (GetDeviceContext().IsInPath())
        {
            // The shape is appended to the collected path as its own figure, so the temporary path
            // can be released below in both branches.
            GetDeviceContext().GetPath().AddPath(shapePath, false);
        }
        else
        {
            if (GetDeviceContext().GetBrush() != null)
                GetCanvas().FillPath(GetDeviceContext().GetBrush(), shapePath);
            if (GetDeviceContext().GetPen() != null)
                GetCanvas().DrawPath(GetDeviceContext().GetPen(), shapePath);
        }
        shapePath.Dispose();
    }

    /// <summary>
    /// Draw a chord
    /// </summary>
    private void EmfChord(IntPtr ptr)
    {
        PieRecord chordParam = (PieRecord)ReadStructure(ptr, typeof(PieRecord));
        RectangleF drawRegion = Doc2PageConvert(PlaceableHeaderReader.ToRectangleF(chordParam.Box));
        // The box center is the pivot for both radial points. Each point only sets a direction, so
        // it need not lie on the ellipse.
        float x = (drawRegion.Left + drawRegion.Right) / 2f;
        float y = (drawRegion.Top + drawRegion.Bottom) / 2f;
        PointF startPoint = TransformPoint(NativePoint.ToPointF(chordParam.Start));
        PointF endPoint = TransformPoint(NativePoint.ToPointF(chordParam.End));
        float startAngle = GetLineAngle(x, y, startPoint.X, startPoint.Y);
        float sweepAngle = GetLineAngle(x, y, endPoint.X, endPoint.Y);
        // The sweep is end angle minus start angle. A non-negative result is shifted down by 360,
        // which draws the arc the opposite way round: start 30 and end 120 gives 90, then -270,
        // while start 120 and end 30 stays at -90. Equal angles give -360, a full ellipse.
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
        {
            sweepAngle -= 360f;
        }

        GraphicsPath shapePath = new GraphicsPath();
        shapePath.AddArc(drawRegion, startAngle, sweepAngle);
        // Closing the figure joins the two arc ends with a straight line, which is what makes this
        // a chord rather than an open arc.
        shapePath.CloseFigure();

        if (GetDeviceContext().IsInPath())
        {
            GetDeviceContext().GetPath().AddPath(shapePath, false);
        }
        else
        {
            if (GetDeviceContext().GetBrush() != null)
                GetCanvas().FillPath(GetDeviceContext().GetBrush(), shapePath);
            if (GetDeviceContext().GetPen() != null)
                GetCanvas().DrawPath(GetDeviceContext().GetPen(), shapePath);
        }
        shapePath.Dispose();
    }

    /// <summary>
    /// Draw a pie
    /// </summary>
    private void EmfPie(IntPtr ptr)
    {
        PieRecord pieParam = (PieRecord)ReadStructure(ptr, typeof(PieRecord));
        // The box is truncated to whole numbers, and the center below comes from the truncated box
        // rather than the float one.
        Rectangle drawRegion = Rectangle.Truncate(Doc2PageConvert(PlaceableHeaderReader.ToRectangleF(pieParam.Box)));
        float x = (drawRegion.Left + drawRegion.Right) / 2f;
        float y = (drawRegion.Top + drawRegion.Bottom) / 2f;
        PointF startPoint = TransformPoint(NativePoint.ToPointF(pieParam.Start));
        PointF endPoint = TransformPoint(NativePoint.ToPointF(pieParam.End));
        float startAngle = GetLineAngle(x, y, startPoint.X, startPoint.Y);
        float sweepAngle = GetLineAngle(x, y, endPoint.X, endPoint.Y);
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
        {
            sweepAngle -= 360f;
        }

        if (GetDeviceContext().IsInPath())
        {
            // In path mode the pie, meaning the arc plus two radii to the center, is added
            // directly and nothing is painted.
            GetDeviceContext().GetPath().AddPie(drawRegion, startAngle, sweepAngle);
            return;
        }

        if (GetDeviceContext().GetBrush() != null)
        {
            GetCanvas().FillPie(GetDeviceContext().GetBrush(), drawRegion.X, drawRegion.Y, drawRegion.Width, drawRegion.Height, startAngle, sweepAngle);
        }
        if (GetDeviceContext().GetPen() != null)
        {
            GetCanvas().DrawPie(GetDeviceContext().GetPen(), (RectangleF)drawRegion, startAngle, sweepAngle);
        }
    }
    #endregion

    private void EmfArc(IntPtr ptr, bool isArcTo)
    {
        PieRecord emrArc = (PieRecord)ReadStructure(ptr, typeof(PieRecord));
        // Angles are found the same way as for chords and pies: negative sweeps are kept, and
        // non-negative ones lose 360.
        RectangleF drawRegion = Doc2PageConvert(PlaceableHeaderReader.ToRectangleF(emrArc.Box));
        float x = (drawRegion.Left + drawRegion.Right) / 2f;
        float y = (drawRegion.Top + drawRegion.Bottom) / 2f;
        PointF startPoint = TransformPoint(NativePoint.ToPointF(emrArc.Start));
        PointF endPoint = TransformPoint(NativePoint.ToPointF(emrArc.End));
        float startAngle = GetLineAngle(x, y, startPoint.X, startPoint.Y);
        float sweepAngle = GetLineAngle(x, y, endPoint.X, endPoint.Y);
        sweepAngle -= startAngle;
        if (sweepAngle >= 0f)
        {
            sweepAngle -= 360f;
        }

        PointF lineStart = PointF.Empty;
        PointF lineEnd = PointF.Empty;
        if (isArcTo)
        {
            lineStart = TransformPoint(GetDeviceContext().GetCurrentPoint());
            // For the arc-to form, a straight line runs from the current point to the place on the
            // ellipse found from the raw box and start point. That place is then moved to page
            // space.
            lineEnd = GetEllipsePoint(PlaceableHeaderReader.ToRectangle(emrArc.Box), NativePoint.ToPoint(emrArc.Start));
            lineEnd = TransformPoint(lineEnd);
        }

        if (GetDeviceContext().IsInPath())
        {
            if (isArcTo)
            {
                // The connecting line is added before the arc so the two join in one figure.
                GetDeviceContext().GetPath().AddLine(lineStart, lineEnd);
            }
            GetDeviceContext().GetPath().AddArc(drawRegion, startAngle, sweepAngle);
        }
        else
        {
            if (GetDeviceContext().GetPen() != null)
            {
                if (isArcTo)
                {
                    GetCanvas().DrawLines(GetDeviceContext().GetPen(), new PointF[] { lineStart, lineEnd });
                }
                GetCanvas().DrawArc(GetDeviceContext().GetPen(), drawRegion, startAngle, sweepAngle);
            }
        }

        Point P_5 = NativePoint.ToPoint(emrArc.Start);
        Point P_6 = NativePoint.ToPoint(emrArc.End);
        // The native call gets the raw record coordinates. ArcTo also moves the native current
        // position to the arc's end, and Arc leaves it unchanged, so later current-point reads
        // follow the right form.
        if (isArcTo)
        {
            GdiNative.ArcTo(GetDeviceContext().GetHdc(), emrArc.Box.Left, emrArc.Box.Top, emrArc.Box.Right, emrArc.Box.Bottom, P_5.X, P_5.Y, P_6.X, P_6.Y);
            return;
        }
        GdiNative.Arc(GetDeviceContext().GetHdc(), emrArc.Box.Left, emrArc.Box.Top, emrArc.Box.Right, emrArc.Box.Bottom, P_5.X, P_5.Y, P_6.X, P_6.Y);
    }

    #region Paint
    private void EmfCloseFigure(IntPtr ptr)
    {
        // Closing has an effect only inside a path bracket, and it is applied both to the managed
        // path and to the native one so both stay matched.
        if (GetDeviceContext().IsInPath())
        {
            GetDeviceContext().GetPath().CloseFigure();
            GdiNative.CloseFigure(GetDeviceContext().GetHdc());
        }
    }

    private void EmfFillPath(IntPtr ptr)
    {
        // Painting happens only once the bracket is closed and a path exists; a fill record that
        // arrives while the path is still open paints nothing.
        if (GetDeviceContext().GetPath() != null && !GetDeviceContext().IsInPath())
        {
            //close all open figure
            GetDeviceContext().GetPath().CloseAllFigures();

            if (GetDeviceContext().GetBrush() != null)
            {
                //set brushmode
                GetDeviceContext().GetPath().FillMode = GetDeviceContext().GetFillMode();
                GetCanvas().FillPath(GetDeviceContext().GetBrush(), GetDeviceContext().GetPath());
            }
        }

        //starts next object
        GdiNative.FillPath(GetDeviceContext().GetHdc());
        // Whether or not anything was painted, the native path is consumed and the managed path is
        // cleared. The cast picks the GraphicsPath overload of SetState.
        GetDeviceContext().SetState(null as GraphicsPath);
    }

    private void EmfStrokeAndFillPath(IntPtr ptr)
    {
        if (GetDeviceContext().GetPath() != null && !GetDeviceContext().IsInPath())
        {
            //close all open figure
            GetDeviceContext().GetPath().CloseAllFigures();
            //set brushmode
            GetDeviceContext().GetPath().FillMode = GetDeviceContext().GetFillMode();

            if (GetDeviceContext().GetBrush() != null)
            {
                GetCanvas().FillPath(GetDeviceContext().GetBrush(), GetDeviceContext().GetPath());
            }
            if (GetDeviceContext().GetPen() != null)
            {
                GetCanvas().DrawPath(GetDeviceContext().GetPen(), GetDeviceContext().GetPath());
            }
        }

        //starts next path
        GdiNative.StrokeAndFillPath(GetDeviceContext().GetHdc());
        // As with fill path, both the native and the managed path are consumed after this record.
        GetDeviceContext().SetState(null as GraphicsPath);
    }

    private void EmfStrokePath(IntPtr ptr)
    {
        // The record's bounds are read only to test their bottom edge below.
        PathRecord strokePathParam = (PathRecord)ReadStructure(ptr, typeof(PathRecord));

        // Stroking needs a closed bracket, a collected path and a pen. Figures are not closed
        // here, so open lines stay open.
        if (GetDeviceContext().GetPath() != null && !GetDeviceContext().IsInPath() && GetDeviceContext().GetPen() != null)
        {
            // A path whose bounds have a negative bottom edge is not drawn, but it is still
            // consumed below.
            if (strokePathParam.Bounds.Bottom >= 0)
            {
                //set brushmode
                GetDeviceContext().GetPath().FillMode = GetDeviceContext().GetFillMode();
                GetCanvas().DrawPath(GetDeviceContext().GetPen(), GetDeviceContext().GetPath());
            }
        }

        //starts next object
        GdiNative.StrokePath(GetDeviceContext().GetHdc());
        GetDeviceContext().SetState(null as GraphicsPath);
    }
    #endregion
}
