/*
 * Replays one group of enhanced-metafile records onto a GDI+ Graphics while keeping a parallel
 * native device context in step. Each handler reads its record layout from the record pointer with
 * ReadStructure, converts logical coordinates to device units, and then either appends the shape
 * to the context's open path or fills it with the current brush and outlines it with the current
 * pen. Path records close or consume that managed path, and most geometry handlers also issue the
 * matching GdiNative call on CurrentContext().GetHdc() so that the native current position and
 * path stay aligned with the managed state.
 */
using System;
using System.Web;
using LanvoDex.Native;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

/// <summary>
/// Plays EMF records.
/// </summary>
internal partial class EmfPlayer : MetafilePlayerBase
{
    #region Functions
    /// <summary>
    /// Plays a clipping region record.
    /// </summary>
    private void PlayRegionRecord(byte[] rgndata, IntPtr record_ptr)
    {
        if (rgndata == null)
        {
            throw new System.ArgumentNullException("rgndata");
        }
        // The record struct sits at the start of rgndata, so the rectangle list begins right after
        // it; offset starts at the struct size and ReadIntRect advances it by ref.
        Type recordType = typeof(RegionRecord);
        RegionRecord data = (RegionRecord)ReadStructure(record_ptr, recordType);
        int offset = Marshal.SizeOf(recordType);

        // A record that declares no region bytes changes nothing, so the clip is left as it was.
        if (data.cbRgnData <= 0)
        {
            return;
        }

        int regionCount = data.rgnData.rdh.nCount;
        // The byte limit is nCount × ByteTransferSize × 4, capped by the bytes left after the
        // header; with nCount 3 the limit is 3 × ByteTransferSize × 4 unless the buffer is
        // shorter.
        int size = Math.Min(regionCount * MetafilePlayerBase.ByteTransferSize * 4, rgndata.Length - offset);
        int gdipsize = Marshal.SizeOf(typeof(GeometryConverter));
        // The region starts empty, so with RGN_OR the rectangles accumulate one by one into their
        // union.
        Region region = new Region(Rectangle.Empty);
        int sum = 0;

        // sum counts bytes consumed toward size, advancing by gdipsize per rectangle, while offset
        // is advanced separately by ReadIntRect.
        while (sum < size)
        {
            RectangleF rct = GeometryConverter.ToRectangleF(ReadIntRect(rgndata, ref offset));

            switch ((COMBINE_RGN)data.iMode)
            {
                case COMBINE_RGN.RGN_AND:
                    region.Intersect(rct);
                    break;
                // RGN_COPY starts the accumulated region over as empty instead of combining the
                // rectangle into it.
                case COMBINE_RGN.RGN_COPY:
                    region = new Region(Rectangle.Empty);
                    break;
                case COMBINE_RGN.RGN_DIFF:
                    region.Exclude(rct);
                    break;
                case COMBINE_RGN.RGN_OR:
                    region.Union(rct);
                    break;
                case COMBINE_RGN.RGN_XOR:
                    region.Xor(rct);
                    break;
            }
            sum += gdipsize;
        }

        COMBINE_RGN mode = (COMBINE_RGN)data.iMode;
        // RGN_COPY becomes CombineMode.Replace, and every other mode is cast by its number to
        // CombineMode before the region is combined with the current clip.
        CombineMode combineMode = mode == COMBINE_RGN.RGN_COPY ? CombineMode.Replace : (CombineMode)(int)mode;
        GetGraphics().SetClip(region, combineMode);
        // The local Region is disposed once it has been handed to SetClip.
        region.Dispose();
    }
    /// <summary>
    /// Plays a background mode record.
    /// </summary>
    private void PlaySetBkMode(IntPtr record_ptr)
    {
        IntValueRecord data = (IntValueRecord)ReadStructure(record_ptr, typeof(IntValueRecord));
        // The mode goes straight to the native context; no managed background-mode state is
        // recorded here.
        GdiNative.SetBkMode(CurrentContext().GetHdc(), data.iMode);
    }
    /// <summary>
    /// Plays a text alignment record.
    /// </summary>
    private void PlaySetTextAlign(IntPtr record_ptr)
    {
        IntValueRecord data = (IntValueRecord)ReadStructure(record_ptr, typeof(IntValueRecord));
        TA_TEXT_ALIGN textAlign = (TA_TEXT_ALIGN)data.iMode;
        CurrentContext().SetTextAlign(textAlign);
    }
    /// <summary>
    /// Plays a background color record.
    /// </summary>
    private void PlaySetBkColor(IntPtr record_ptr)
    {
        ColorRecord data = (ColorRecord)
            ReadStructure(record_ptr, typeof(ColorRecord));

        // FromWin32 reads the COLORREF layout, where the low byte is red, then green, then blue.
        Color color = ColorTranslator.FromWin32(data.crColor);
        CurrentContext().SetBkColor(color);
    }
    /// <summary>
    /// Plays a text color record.
    /// </summary>
    private void PlaySetTextColor(IntPtr record_ptr)
    {
        ColorRecord data = (ColorRecord)
           ReadStructure(record_ptr, typeof(ColorRecord));

        Color color = ColorTranslator.FromWin32(data.crColor);
        CurrentContext().SetTextColor(color);
    }
    /// <summary>
    /// Plays a world transform record.
    /// </summary>
    private void PlaySetWorldTransform(IntPtr record_ptr)
    {
        TransformRecord data = (TransformRecord)ReadStructure(record_ptr, typeof(TransformRecord));
        // Native SetWorldTransform only succeeds in the advanced graphics mode, so that mode is
        // switched on first.
        EnsureAdvancedGraphicsMode();
        bool res = GdiNative.SetWorldTransform(CurrentContext().GetHdc(), ref data.xform);
        AssertResult(res);
    }
    /// <summary>
    /// Plays a create pen record.
    /// </summary>
    private void PlayCreatePen(IntPtr record_ptr)
    {
        PenRecord2 data = (PenRecord2)ReadStructure(record_ptr, typeof(PenRecord2));
        int colorref = data.lopn.lopnColor;
        Color color = ColorTranslator.FromWin32(colorref);
        Pen pen = new Pen(color);
        Point width = NativePoint.ToPoint(data.lopn.lopnWidth);
        // Point.IsEmpty is true only when both coordinates are zero, so a width of (0,5) still
        // takes this branch and converts X = 0.
        if (!width.IsEmpty)
        {
            pen.Width = LogicalToDeviceWidth(width.X);
        }
        else
        {
            // A zero logical width becomes a one-unit GDI+ pen.
            pen.Width = 1.0f;
        }

        PS_PEN_STYLE iPenStyle = (PS_PEN_STYLE)(int)data.lopn.lopnStyle;
        // A null pen is kept in the object table as a transparent pen, so later drawing with it
        // leaves no marks.
        if (iPenStyle == PS_PEN_STYLE.PS_NULL)
        {
            pen.Color = Color.Transparent;
        }
        else if (iPenStyle != PS_PEN_STYLE.PS_INSIDEFRAME)
        {
            // Styles other than null and inside-frame are cast by number to DashStyle;
            // inside-frame keeps the default solid style.
            pen.DashStyle = (DashStyle)(int)data.lopn.lopnStyle;
        }

        int index = data.ihPen;
        // The pen is stored under the record's object index, where later select records can find
        // it.
        CurrentContext().GetObjects().Add(pen, index);
    }
    /// <summary>
    /// Plays an angle arc record.
    /// </summary>
    private void PlayAngleArc(IntPtr record_ptr)
    {
        ArcRecord data = (ArcRecord)ReadStructure(record_ptr, typeof(ArcRecord));

        // The bounding square is centred on the arc centre; a centre of (100,50) and radius 20
        // give the box (80,30,40,40).
        int radius = data.nRadius;
        RectangleF rct = RectangleF.Empty;
        rct.X = data.ptlCenter.x - radius;
        rct.Y = data.ptlCenter.y - radius;
        rct.Width = 2 * radius;
        rct.Height = 2 * radius;
        PointF start = CurrentContext().GetCurrentPosition();
        // A native AngleArc with zero sweep moves the native current position to the arc's start
        // point, so start and end bracket the connecting line that AngleArc draws from the old
        // position.
        bool res = GdiNative.AngleArc(CurrentContext().GetHdc(), data.ptlCenter.x, data.ptlCenter.y,
            data.nRadius, data.eStartAngle, 0f);
        AssertResult(res);
        PointF end = CurrentContext().GetCurrentPosition();
        // Both angles are negated to change from GDI's counter-clockwise angles to the clockwise
        // angles that GDI+ uses with y pointing down.
        float startAng = -data.eStartAngle;
        float sweepAng = -data.eSweepAngle;
        rct = LogicalToDeviceRectangle(rct);
        start = LogicalToDevicePoint(start);
        end = LogicalToDevicePoint(end);

        if (CurrentContext().IsPathOpen())
        {
            CurrentContext().GetPath().AddLine(start, end);
            CurrentContext().GetPath().AddArc(rct, startAng, sweepAng);
        }
        else if (CurrentContext().GetPen() != null)
        {
            PointF[] list = new PointF[] { start, end };
            GetGraphics().DrawLines(CurrentContext().GetPen(), list);
            GetGraphics().DrawArc(CurrentContext().GetPen(), rct, startAng, sweepAng);
        }

        // The full native AngleArc leaves the native current position at the end of the arc, ready
        // for the next record.
        GdiNative.AngleArc(CurrentContext().GetHdc(), data.ptlCenter.x, data.ptlCenter.y,
            radius, data.eStartAngle, data.eSweepAngle);
    }
    /// <summary>
    /// Plays an ellipse record.
    /// </summary>
    private void PlayEllipse(IntPtr record_ptr)
    {
        EllipseRecord data = (EllipseRecord)ReadStructure(record_ptr, typeof(EllipseRecord));
        RectangleF rct = LogicalToDeviceRectangle(GeometryConverter.ToRectangleF(data.rclBox));

        // While a path bracket is open, the shape only joins the path, and nothing is drawn until
        // a fill or stroke record.
        if (CurrentContext().IsPathOpen())
        {
            CurrentContext().GetPath().AddEllipse(rct);
            return;
        }

        // The fill comes before the outline so the pen's stroke stays on top.
        if (CurrentContext().GetBrush() != null)
        {
            GetGraphics().FillEllipse(CurrentContext().GetBrush(), rct);
        }
        if (CurrentContext().GetPen() != null)
        {
            GetGraphics().DrawEllipse(CurrentContext().GetPen(), rct);
        }
    }
    /// <summary>
    /// Plays a rectangle record.
    /// </summary>
    private void PlayRectangle(IntPtr record_ptr)
    {
        // The rectangle record uses the same box layout as the ellipse record, so EllipseRecord is
        // reused to read rclBox.
        EllipseRecord data = (EllipseRecord)ReadStructure(record_ptr, typeof(EllipseRecord));
        RectangleF rct = LogicalToDeviceRectangle(GeometryConverter.ToRectangleF(data.rclBox));
        RectangleF[] rects = new RectangleF[] { rct };

        if (CurrentContext().IsPathOpen())
        {
            CurrentContext().GetPath().AddRectangle(rct);
            return;
        }

        if (CurrentContext().GetBrush() != null)
        {
            GetGraphics().FillRectangles(CurrentContext().GetBrush(), rects);
        }
        if (CurrentContext().GetPen() != null)
        {
            GetGraphics().DrawRectangles(CurrentContext().GetPen(), rects);
        }
    }
    /// <summary>
    /// Plays a rounded rectangle record.
    /// </summary>
    private void PlayRoundRect(IntPtr record_ptr)
    {
        RoundRectRecord data = (RoundRectRecord)ReadStructure(record_ptr, typeof(RoundRectRecord));
        // szlCorner holds the full size of the corner ellipse, so the radii are half of it; a
        // 20×10 corner gives radii 10 and 5.
        float radiusX = data.szlCorner.cx / 2f;
        float radiusY = data.szlCorner.cy / 2f;
        RectangleF rct = GeometryConverter.ToRectangleF(data.rclBox);

        using (GraphicsPath path = new GraphicsPath())
        {
            radiusX = LogicalToDeviceWidth(radiusX);
            radiusY = LogicalToDeviceHeight(radiusY);
            rct = LogicalToDeviceRectangle(rct);

            // The outline is built clockwise: the left edge runs upward, then the top-left,
            // top-right, bottom-right and bottom-left corners follow, each joined by a straight
            // edge. For a 0,0,100,60 box with radii 10 and 5, the first edge runs from (0,55) to
            // (0,5).
            path.AddLine(rct.X, rct.Bottom - radiusY, rct.X, rct.Y + radiusY);
            RectangleF corner = RectangleF.Empty;
            corner.Location = rct.Location;
            // Each corner arc is drawn in a box the full corner size; it is placed at the
            // rectangle's corner, so the arc meets the straight edges at the radius offsets.
            corner.Width = LogicalToDeviceWidth(data.szlCorner.cx);
            corner.Height = LogicalToDeviceHeight(data.szlCorner.cy);
            path.AddArc(corner, 180f, 90f);

            path.AddLine(rct.X + radiusX, rct.Y, rct.Right - radiusX, rct.Y);
            corner.X = rct.Right - corner.Width;
            corner.Y = rct.Y;
            path.AddArc(corner, -90f, 90f);

            path.AddLine(rct.Right, rct.Y + radiusY, rct.Right, rct.Bottom - radiusY);
            corner.X = rct.Right - corner.Width;
            corner.Y = rct.Bottom - corner.Height;
            path.AddArc(corner, 0f, 90f);

            path.AddLine(rct.Right - radiusX, rct.Bottom, rct.X + radiusX, rct.Bottom);
            corner.X = rct.X;
            corner.Y = rct.Bottom - corner.Height;
            path.AddArc(corner, 90f, 90f);

            if (CurrentContext().IsPathOpen())
            {
                // Passing false to AddPath starts a new figure instead of joining the shape to the
                // last point of the open path.
                CurrentContext().GetPath().AddPath(path, false);
            }
            else
            {
                if (CurrentContext().GetBrush() != null)
                {
                    GetGraphics().FillPath(CurrentContext().GetBrush(), path);
                }
                if (CurrentContext().GetPen() != null)
                {
                    GetGraphics().DrawPath(CurrentContext().GetPen(), path);
                }
            }
        }
    }
    /// <summary>
    /// Plays an arc record as a closed figure.
    /// </summary>
    private void PlayArcPath(IntPtr record_ptr)
    {
        ArcToRecord data = (ArcToRecord)
            ReadStructure(record_ptr, typeof(ArcToRecord));

        RectangleF rct = LogicalToDeviceRectangle(GeometryConverter.ToRectangleF(data.rclBox));
        float x = (((float)rct.Left) + ((float)rct.Right)) / 2f;
        float y = (((float)rct.Top) + ((float)rct.Bottom)) / 2f;
        PointF start = LogicalToDevicePoint(NativePoint.ToPointF(data.ptlStart));
        PointF end = LogicalToDevicePoint(NativePoint.ToPointF(data.ptlEnd));
        float startAng = ComputeArcAngle(x, y, start.X, start.Y);
        float endAng = ComputeArcAngle(x, y, end.X, end.Y);
        // The sweep is forced to a negative value so the arc always runs from start to end in the
        // GDI+ direction; for example, a start of 30 and an end of 90 give 60, which becomes -300,
        // and equal angles give -360, which is a full ellipse.
        float sweepAng = endAng - startAng;
        if (sweepAng >= 0)
        {
            sweepAng -= 360;
        }

        using (GraphicsPath path = new GraphicsPath())
        {
            path.AddArc(rct, startAng, sweepAng);
            // Closing the figure joins the arc's two ends with a straight line, so the filled
            // shape is the region between that line and the arc.
            path.CloseFigure();

            if (CurrentContext().IsPathOpen())
            {
                CurrentContext().GetPath().AddPath(path, false);
            }
            else
            {
                if (CurrentContext().GetBrush() != null)
                {
                    GetGraphics().FillPath(CurrentContext().GetBrush(), path);
                }
                if (CurrentContext().GetPen() != null)
                {
                    GetGraphics().DrawPath(CurrentContext().GetPen(), path);
                }
            }
        }
    }
    /// <summary>
    /// Plays a pie record.
    /// </summary>
    private void PlayPie(IntPtr record_ptr)
    {
        ArcToRecord data = (ArcToRecord)ReadStructure(record_ptr, typeof(ArcToRecord));

        // Rectangle.Truncate drops fractional parts of the device box, so a left edge of 10.7
        // becomes 10 before the centre is computed.
        Rectangle rct = Rectangle.Truncate(LogicalToDeviceRectangle(GeometryConverter.ToRectangleF(data.rclBox)));
        float x = (rct.Left + rct.Right) / 2f;
        float y = (rct.Top + rct.Bottom) / 2f;
        PointF start = LogicalToDevicePoint(NativePoint.ToPointF(data.ptlStart));
        PointF end = LogicalToDevicePoint(NativePoint.ToPointF(data.ptlEnd));
        float startAng = ComputeArcAngle(x, y, start.X, start.Y);
        float endAng = ComputeArcAngle(x, y, end.X, end.Y);
        float sweepAng = endAng - startAng;
        if (sweepAng >= 0)
        {
            sweepAng -= 360;
        }

        if (CurrentContext().IsPathOpen())
        {
            // AddPie adds the two radii along with the arc, so the wedge is closed inside the
            // path.
            CurrentContext().GetPath().AddPie(rct, startAng, sweepAng);
            return;
        }

        if (CurrentContext().GetBrush() != null)
        {
            GetGraphics().FillPie(CurrentContext().GetBrush(), (float)rct.X, (float)rct.Y,
                (float)rct.Width, (float)rct.Height, startAng, sweepAng);
        }
        if (CurrentContext().GetPen() != null)
        {
            GetGraphics().DrawPie(CurrentContext().GetPen(), (RectangleF)rct, startAng, sweepAng);
        }
    }
    /// <summary>
    /// Plays an arc or arc-to record.
    /// </summary>
    private void PlayArcTo(IntPtr record_ptr, bool isArcTo)
    {
        ArcToRecord data = (ArcToRecord)
            ReadStructure(record_ptr, typeof(ArcToRecord));

        RectangleF rct = LogicalToDeviceRectangle(GeometryConverter.ToRectangleF(data.rclBox));
        float x = (((float)rct.Left) + ((float)rct.Right)) / 2f;
        float y = (((float)rct.Top) + ((float)rct.Bottom)) / 2f;
        PointF start = LogicalToDevicePoint(NativePoint.ToPointF(data.ptlStart));
        PointF end = LogicalToDevicePoint(NativePoint.ToPointF(data.ptlEnd));
        float startAng = ComputeArcAngle(x, y, start.X, start.Y);
        float endAng = ComputeArcAngle(x, y, end.X, end.Y);
        float sweepAng = endAng - startAng;
        if (sweepAng >= 0)
        {
            sweepAng -= 360;
        }
        PointF pt1 = PointF.Empty, pt2 = PointF.Empty;
        if (isArcTo)
        {
            // For arc-to, a line is drawn from the current position to the point that
            // ArcToAndGetPoint returns for the box and end radial, before the arc itself.
            pt1 = LogicalToDevicePoint(CurrentContext().GetCurrentPosition());
            pt2 = ArcToAndGetPoint(GeometryConverter.ToRectangle(data.rclBox), NativePoint.ToPoint(data.ptlEnd));
            pt2 = LogicalToDevicePoint(pt2);
        }

        if (CurrentContext().IsPathOpen())
        {
            if (isArcTo)
            {
                CurrentContext().GetPath().AddLine(pt1, pt2);
            }
            CurrentContext().GetPath().AddArc(rct, startAng, sweepAng);
        }
        else if (CurrentContext().GetPen() != null)
        {
            if (isArcTo)
            {
                PointF[] list = new PointF[] { pt1, pt2 };
                GetGraphics().DrawLines(CurrentContext().GetPen(), list);
            }
            GetGraphics().DrawArc(CurrentContext().GetPen(), rct, startAng, sweepAng);
        }

        Point a = NativePoint.ToPoint(data.ptlStart);
        Point b = NativePoint.ToPoint(data.ptlEnd);
        // The native call uses the raw logical coordinates, so the native context keeps its own
        // arc state; the arc-to form also updates the native current position.
        if (isArcTo)
        {
            GdiNative.ArcTo(CurrentContext().GetHdc(),
                data.rclBox.left, data.rclBox.top, data.rclBox.right, data.rclBox.bottom,
                a.X, a.Y, b.X, b.Y);
        }
        else
        {
            GdiNative.Arc(CurrentContext().GetHdc(),
                data.rclBox.left, data.rclBox.top, data.rclBox.right, data.rclBox.bottom,
                a.X, a.Y, b.X, b.Y);
        }
    }
    /// <summary>
    /// Plays a close figure record.
    /// </summary>
    private void PlayCloseFigure(IntPtr record_ptr)
    {
        // A close-figure record outside a path bracket is ignored; inside one, both the managed
        // and native paths close their current figure.
        if (CurrentContext().IsPathOpen())
        {
            CurrentContext().GetPath().CloseFigure();
            GdiNative.CloseFigure(CurrentContext().GetHdc());
        }
    }
    /// <summary>
    /// Plays a fill path record.
    /// </summary>
    private void PlayFillPath(IntPtr record_ptr)
    {
        // The record layout is read, but none of its fields are used.
        ReadStructure(record_ptr, typeof(FillPathRecord));

        // Filling only happens once the path bracket has ended, meaning a path exists and is no
        // longer open.
        if (CurrentContext().GetPath() != null && !CurrentContext().IsPathOpen())
        {
            // Every figure is closed first, so open subpaths are filled as if their ends were
            // joined.
            CurrentContext().GetPath().CloseAllFigures();

            if (CurrentContext().GetBrush() != null)
            {
                CurrentContext().GetPath().FillMode = CurrentContext().GetFillMode();
                GetGraphics().FillPath(CurrentContext().GetBrush(), CurrentContext().GetPath());
            }
        }

        // The native fill consumes the native path, and clearing the managed path keeps both sides
        // empty for the next bracket.
        GdiNative.FillPath(CurrentContext().GetHdc());
        CurrentContext().SetPath((GraphicsPath)null);
    }
    /// <summary>
    /// Plays a stroke and fill path record.
    /// </summary>
    private void PlayStrokeAndFillPath(IntPtr record_ptr)
    {
        ReadStructure(record_ptr, typeof(FillPathRecord));

        if (CurrentContext().GetPath() != null && !CurrentContext().IsPathOpen())
        {
            CurrentContext().GetPath().CloseAllFigures();
            // The context's fill mode is applied before filling, so overlapping figures follow the
            // alternate or winding rule set by earlier records.
            CurrentContext().GetPath().FillMode = CurrentContext().GetFillMode();

            if (CurrentContext().GetBrush() != null)
            {
                GetGraphics().FillPath(CurrentContext().GetBrush(), CurrentContext().GetPath());
            }
            // The outline is drawn after the fill so that it stays visible over the filled
            // interior.
            if (CurrentContext().GetPen() != null)
            {
                GetGraphics().DrawPath(CurrentContext().GetPen(), CurrentContext().GetPath());
            }
        }

        GdiNative.StrokeAndFillPath(CurrentContext().GetHdc());
        // As with a plain fill, the path is cleared on both sides after stroking and filling.
        CurrentContext().SetPath((GraphicsPath)null);
    }
    #endregion
}
