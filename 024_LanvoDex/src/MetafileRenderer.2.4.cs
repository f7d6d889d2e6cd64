/*
 * Translates enhanced-metafile records for pens, brushes, object selection, polygons, paths,
 * clipping and mapping modes into System.Drawing objects and calls on a native device context. Pen
 * and brush records build GDI+ objects and store them in the device context's object table under
 * the record's index, and later selection records fetch them by that index to make them current.
 * Drawing records then read the current pen, brush, fill mode and path state from the device
 * context. While a path is open, as marked by BeginPath's flag, geometry is added to the stored
 * GraphicsPath instead of being drawn, and SelectClipPath later turns that path into a clip.
 * Mapping-mode, window, viewport and ICM records go straight to the native device context.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Native;

internal partial class MetafileRenderer : MetafileRendererBase
{
    /// <summary>
    /// EMR_CREATEPEN 0x0026 Creates a logical pen that has the specified style, width, and color.
    /// </summary>
    /// <param name="data">EmrCreatePen record that defines the logical pen.</param>
    private void SelectPen(IntPtr data)
    {
        LogPen logPen = default(LogPen);
        logPen = (LogPen)(object)ReadRecordStruct(data, (ValueType)logPen);
        // The style word is split with GDI bit masks: 0xF0000 gives the pen type, 0xF the line
        // style, 0xF00 the end cap and 0xF000 the join.
        PS_PEN_TYPE num = (PS_PEN_TYPE)(logPen.Style & 0xF0000);
        float num2 = logPen.Width;
        // Only geometric pens have their width mapped through TransformWidth; cosmetic pens keep
        // the record's raw width.
        if (num == PS_PEN_TYPE.PS_GEOMETRIC)
        {
            num2 = TransformWidth(num2);
        }
        Color color = ColorTranslator.FromWin32(logPen.Color);
        Pen pen = new Pen(color, num2);
        float result = 0f;
        // The miter limit is copied from the native device context as it is when the pen is
        // created; if the call fails the pen keeps its default.
        bool miterLimit = GdiNative.GetMiterLimit(GetDeviceContext().GetHdc(), out result);
        if (miterLimit)
        {
            pen.MiterLimit = result;
        }
        PS_PEN_STYLE num3 = (PS_PEN_STYLE)(logPen.Style & 0xF);
        // GDI styles below PS_NULL (solid, dash, dot, dash-dot, dash-dot-dot) share their numbers
        // with DashStyle, so a plain cast works; styles above PS_NULL leave the pen solid.
        if (num3 < PS_PEN_STYLE.PS_NULL)
        {
            pen.DashStyle = (DashStyle)num3;
        }
        else if (num3 == PS_PEN_STYLE.PS_NULL)
        {
            // A null pen becomes fully transparent, which PlayPolygon tests through the alpha
            // channel to skip stroking.
            pen.Color = Color.Transparent;
        }
        PS_PEN_CAP_STYLE num4 = (PS_PEN_CAP_STYLE)(logPen.Style & 0xF00);
        switch (num4)
        {
            case PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND:
                pen.EndCap = LineCap.Round;
                break;
            case PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE:
                pen.EndCap = LineCap.Square;
                break;
            case PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT:
                pen.EndCap = LineCap.Flat;
                break;
        }
        PS_PEN_JOIN_STYLE num5 = (PS_PEN_JOIN_STYLE)(logPen.Style & 0xF000);
        switch (num5)
        {
            case PS_PEN_JOIN_STYLE.PS_JOIN_ROUND:
                pen.LineJoin = LineJoin.Round;
                break;
            case PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL:
                pen.LineJoin = LineJoin.Bevel;
                break;
            case PS_PEN_JOIN_STYLE.PS_JOIN_MITER:
                pen.LineJoin = LineJoin.Miter;
                break;
        }
        // The pen is stored under the record's index, so a later select record can find it.
        GetDeviceContext().GetObjectTable().Store((object)pen, logPen.Index);
    }

    private void SelectGdiObject(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        // The first four bytes hold the object-table index; BitConverter throws if the data is
        // shorter.
        int index = BitConverter.ToInt32(data, 0);
        object gdiObject = GetDeviceContext().GetObjectTable().Get(index);
        GetDeviceContext().SetState(gdiObject);
        // A selected font is also cached in currentFont, apart from the device-context state.
        FontContext fontContext = gdiObject as FontContext;
        if (fontContext != null)
        {
            currentFont = fontContext.GetFont();
        }
    }

    private void DeleteGdiObject(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        int index = BitConverter.ToInt32(data, 0);
        // The object is taken out of the table first, so its index can be reused by a later create
        // record.
        object value = GetDeviceContext().GetObjectTable().Remove(index);
        GetDeviceContext().DeleteObject(value);
    }

    /// <summary>
    /// EMR_CREATEBRUSHINDIRECT 0x0027 Creates a logical brush that has the specified style, color, and pattern.
    /// </summary>
    /// <param name="data">Pointer to an EmrCreateBrushIndirect record that defines the logical brush.</param>
    private void SelectBrush(IntPtr data)
    {
        LogBrushRecord val = (LogBrushRecord)(object)ReadRecordStruct(data, typeof(LogBrushRecord));
        Brush value = null;
        Color color = ColorTranslator.FromWin32(val.Brush.Color);
        BS_BRUSH_STYLE brushStyle = val.Brush.Style;
        // Styles other than solid, null and hatched create no brush, and nothing is stored for
        // that index.
        switch (brushStyle)
        {
            case BS_BRUSH_STYLE.BS_SOLID:
                value = new SolidBrush(color);
                break;
            case BS_BRUSH_STYLE.BS_NULL:
                // A null brush is a solid brush of Color.Empty, so fills with it still go through
                // the render target.
                value = new SolidBrush(Color.Empty);
                break;
            case BS_BRUSH_STYLE.BS_HATCHED:
                {
                    HatchStyle hatchstyle = (HatchStyle)(int)val.Brush.Hatch;
                    // The hatch background comes from the native device context's current
                    // background color at creation time, not at draw time.
                    int bkColor = GdiNative.GetBkColor(GetDeviceContext().GetHdc());
                    Color backColor = ColorTranslator.FromWin32(bkColor);
                    value = new HatchBrush(hatchstyle, color, backColor);
                    break;
                }
        }
        if (value != null)
        {
            int num = val.Index;
            GetDeviceContext().GetObjectTable().Store((object)value, num);
        }
    }

    /// <summary>
    /// EMR_SETPOLYFILLMODE 0x0013 Sets the polygon fill mode for GDI polygon fill functions.
    /// </summary>
    /// <param name="data">
    /// Pointer to an EmrSetPolyFillMode record that specifies the fill mode.
    /// The polygon fill modes are ALTERNATE and WINDING.
    /// </param>
    private void SetPolyFillMode(IntPtr data)
    {
        IntModeRecord val = (IntModeRecord)(object)ReadRecordStruct(data, typeof(IntModeRecord));
        // GDI numbers ALTERNATE as 1 and WINDING as 2, while FillMode numbers Alternate as 0 and
        // Winding as 1, so subtracting one maps them; for example mode 2 becomes 1, Winding.
        FillMode value = (FillMode)(val.Mode - 1);
        GetDeviceContext().SetState(value);
    }

    private void DrawPolyPolygon(byte[] data, bool isShort)
    {
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        int startIndex = 0;
        int size = MetafileRendererBase.IntSize;
        SkipBounds(data, ref startIndex);
        // After the bounds come the polygon count and then the total point count; the per-polygon
        // counts follow, then the points, as 16-bit values when isShort is set.
        int num = BitConverter.ToInt32(data, startIndex);
        startIndex += size;
        int num2 = BitConverter.ToInt32(data, startIndex);
        startIndex += size;
        int[] array = ReadInt32Array(data, num, ref startIndex);
        Point[] array2 = ReadPoints(data, num2, ref startIndex, isShort);
        // Running offset of the first point of the next polygon; for counts [3, 4] and 7 points
        // the first polygon uses points 0 to 2 and the second uses 3 to 6.
        int num3 = 0;
        GraphicsPath graphicsPath = new GraphicsPath(GetDeviceContext().GetFillMode());
        foreach (int num5 in array)
        {
            // The loop stops at the first count that is negative or larger than the points left,
            // so a malformed count drops that polygon and every later one.
            if (num5 < 0 || num5 > array2.Length - num3)
            {
                break;
            }
            PointF[] array3 = new PointF[num5];
            int num6 = 0;
            bool flag = false;
            int num7 = num3;
            int num8 = num3 + num5;
            while (num7 < num8)
            {
                PointF val = (PointF)array2[num7];
                array3[num6] = val;
                // A polygon is added only if at least one point differs from the one before it, so
                // a single-point or fully collapsed polygon is skipped.
                if (num6 > 0 && val != array3[num6 - 1])
                {
                    flag = true;
                }
                num6++;
                num7++;
            }
            if (flag)
            {
                graphicsPath.AddPolygon(array3);
                graphicsPath.CloseFigure();
            }
            num3 += num6;
        }
        // Inside an open path the figures are appended to the path being built and nothing is
        // drawn.
        if (GetDeviceContext().IsInPath())
        {
            GetDeviceContext().GetPath().AddPath(graphicsPath, false);
        }
        else
        {
            if (GetDeviceContext().GetBrush() != null)
            {
                // Winding fills go through the path itself, while alternate fills go through a
                // Region built from it; any other fill mode draws no fill.
                if (GetDeviceContext().GetFillMode() == FillMode.Winding)
                {
                    GetRenderTarget().Apply(GetDeviceContext().GetBrush(), graphicsPath);
                }
                else if (GetDeviceContext().GetFillMode() == FillMode.Alternate)
                {
                    GetRenderTarget().Apply(GetDeviceContext().GetBrush(), new Region(graphicsPath));
                }
            }
            if (GetDeviceContext().GetPen() != null)
            {
                GetRenderTarget().Apply(new Pen(GetDeviceContext().GetBrush()), graphicsPath);
            }
        }
        graphicsPath.Dispose();
    }

    private void SetMapMode(IntPtr data)
    {
        IntModeRecord val = (IntModeRecord)(object)ReadRecordStruct(data, typeof(IntModeRecord));
        GdiNative.SetMapMode(GetDeviceContext().GetHdc(), val.Mode);
    }

    private void SetWindowOrigin(IntPtr data)
    {
        WindowPointRecord val = (WindowPointRecord)(object)ReadRecordStruct(data, typeof(WindowPointRecord));
        SizeRecord size = val.Value;
        // The record's Cx and Cy are used as the new origin's x and y; the previous origin
        // returned by GDI is not used.
        PointRecord result = default(PointRecord);
        GdiNative.SetWindowOrgEx(GetDeviceContext().GetHdc(), size.Cx, size.Cy, ref result);
    }

    private void SetWindowExtent(IntPtr data)
    {
        WindowPointRecord val = (WindowPointRecord)(object)ReadRecordStruct(data, typeof(WindowPointRecord));
        SizeRecord size = val.Value;
        SizeRecord result = default(SizeRecord);
        GdiNative.SetWindowExtEx(GetDeviceContext().GetHdc(), size.Cx, size.Cy, ref result);
    }

    private void SetViewportOrigin(IntPtr data)
    {
        ViewportOriginRecord val = (ViewportOriginRecord)(object)ReadRecordStruct(data, typeof(ViewportOriginRecord));
        PointRecord origin = val.Origin;
        PointRecord result = default(PointRecord);
        GdiNative.SetViewportOrgEx(GetDeviceContext().GetHdc(), origin.X, origin.Y, ref result);
    }

    private void SetViewportExtent(IntPtr data)
    {
        WindowPointRecord val = (WindowPointRecord)(object)ReadRecordStruct(data, typeof(WindowPointRecord));
        SizeRecord size = val.Value;
        SizeRecord result = default(SizeRecord);
        GdiNative.SetViewportExtEx(GetDeviceContext().GetHdc(), size.Cx, size.Cy, ref result);
    }

    private bool IsUnitSize(SizeRecord size)
    {
        // Returns true when neither dimension is above one, which includes zero and negative
        // sizes.
        if (size.Cx > 1 || size.Cy > 1)
        {
            return false;
        }
        return true;
    }

    private void ScaleViewportExtent(IntPtr data)
    {
        ScaleExtentRecord val = (ScaleExtentRecord)(object)ReadRecordStruct(data, typeof(ScaleExtentRecord));
        SizeRecord previous = default(SizeRecord);
        // GDI sets each new extent to old times numerator divided by denominator; an x extent of
        // 100 with 3 over 2 becomes 150.
        bool result = GdiNative.ScaleViewportExtEx(GetDeviceContext().GetHdc(), val.XNum, val.XDenom, val.YNum, val.YDenom, ref previous);
        MetafileRendererBase.CheckResult(result);
    }

    private void ScaleWindowExtent(IntPtr data)
    {
        ScaleExtentRecord val = (ScaleExtentRecord)(object)ReadRecordStruct(data, typeof(ScaleExtentRecord));
        SizeRecord previous = default(SizeRecord);
        bool result = GdiNative.ScaleWindowExtEx(GetDeviceContext().GetHdc(), val.XNum, val.XDenom, val.YNum, val.YDenom, ref previous);
        MetafileRendererBase.CheckResult(result);
    }

    private void BeginPath(IntPtr data)
    {
        // The native path is opened first, and then a fresh GraphicsPath with the current fill
        // mode is stored before the in-path flag is set, so later records add to that path.
        bool result = GdiNative.BeginPath(GetDeviceContext().GetHdc());
        MetafileRendererBase.CheckResult(result);
        FillMode fillMode = GetDeviceContext().GetFillMode();
        GraphicsPath val = new GraphicsPath(fillMode);
        GetDeviceContext().SetState(val);
        GetDeviceContext().SetState(true);
    }

    private void MoveTo(IntPtr data)
    {
        LineToRecord val = (LineToRecord)(object)ReadRecordStruct(data, typeof(LineToRecord));
        PointRecord point = val.Point;
        PointF val2 = PointRecord.ToPointF(point);
        // Only the stored current position changes; nothing is drawn and the native device
        // context's position is not moved here.
        GetDeviceContext().SetState(val2);
    }

    private void LineTo(IntPtr data)
    {
        LineToRecord val = (LineToRecord)(object)ReadRecordStruct(data, typeof(LineToRecord));
        PointRecord point = val.Point;
        // The start point is the position stored by MoveTo; LineTo itself does not store its end
        // point there.
        PointF val2 = GetDeviceContext().GetCurrentPosition();
        PointF pointF = new PointF((float)point.X, (float)point.Y);
        val2 = TransformPoint(val2);
        // Both ends are shifted by half the pen width after transformation, so the line is moved
        // by the same amount on x and y.
        val2.X += GetDeviceContext().GetPen().Width / 2f;
        val2.Y += GetDeviceContext().GetPen().Width / 2f;
        pointF = TransformPoint(pointF);
        pointF.X += GetDeviceContext().GetPen().Width / 2f;
        pointF.Y += GetDeviceContext().GetPen().Width / 2f;
        // The native LineTo gets the untransformed record coordinates and keeps the native device
        // context's position in step.
        bool result = GdiNative.LineTo(GetDeviceContext().GetHdc(), point.X, point.Y);
        MetafileRendererBase.CheckResult(result);
        if (GetDeviceContext().IsInPath())
        {
            GetDeviceContext().GetPath().AddLine(val2, pointF);
            return;
        }
        if (GetDeviceContext().GetPen() == null)
        {
            return;
        }
        PointF[] points = new PointF[2] { val2, pointF };
        GetRenderTarget().Apply(GetDeviceContext().GetPen(), points);
    }

    private void EndPath(IntPtr data)
    {
        bool result = GdiNative.EndPath(GetDeviceContext().GetHdc());
        MetafileRendererBase.CheckResult(result);
        // Only the in-path flag is cleared; the finished path stays stored so SelectClipPath or a
        // later record can use it.
        GetDeviceContext().SetState(false);
    }

    private void AbortPath(IntPtr data)
    {
        bool result = GdiNative.AbortPath(GetDeviceContext().GetHdc());
        MetafileRendererBase.CheckResult(result);
        GraphicsPath graphicsPath = GetDeviceContext().GetPath();
        if (graphicsPath != null)
        {
            // Aborting drops the stored path as well as the flag, unlike EndPath.
            GetDeviceContext().SetState((GraphicsPath)null);
        }
        GetDeviceContext().SetState(false);
    }

    private void SelectClipPath(IntPtr data)
    {
        IntModeRecord val = (IntModeRecord)(object)ReadRecordStruct(data, typeof(IntModeRecord));
        bool result = GdiNative.SelectClipPath(GetDeviceContext().GetHdc(), val.Mode);
        MetafileRendererBase.CheckResult(result);
        GraphicsPath gp = GetDeviceContext().GetPath();
        if (gp == null)
        {
            return;
        }
        // GDI region modes are mapped to CombineMode: AND to Intersect, OR to Union, XOR to Xor,
        // DIFF to Exclude and COPY to Replace; any other value is cast through unchanged.
        COMBINE_RGN combineRgn = (COMBINE_RGN)val.Mode;
        int value = 0;
        switch (combineRgn)
        {
            case COMBINE_RGN.RGN_AND:
                value = 1;
                break;
            case COMBINE_RGN.RGN_OR:
                value = 2;
                break;
            case COMBINE_RGN.RGN_XOR:
                value = 3;
                break;
            case COMBINE_RGN.RGN_DIFF:
                value = 4;
                break;
            case COMBINE_RGN.RGN_COPY:
                value = 0;
                break;
            default:
                value = (int)combineRgn;
                break;
        }
        CombineMode combineMode = (CombineMode)value;
        GetRenderTarget().Apply(gp, combineMode);
    }

    private void PlayPolygon(IntPtr data)
    {
        GraphicsPath val = null;
        PolygonRecord val2 = default(PolygonRecord);
        val2 = (PolygonRecord)(object)ReadRecordStruct(data, (ValueType)val2);
        // The record's points are transformed before use; in path mode they are added already
        // transformed.
        PointF[] array = TransformPoints(val2.Points);
        try
        {
            if (GetDeviceContext().IsInPath())
            {
                GetDeviceContext().GetPath().AddPolygon(array);
                return;
            }
            val = new GraphicsPath(GetDeviceContext().GetFillMode());
            val.AddPolygon(array);
            if (GetDeviceContext().GetBrush() != null)
            {
                // The dirty area is recorded only when a fill is drawn, not for the outline.
                GetRenderTarget().Apply(GetDeviceContext().GetBrush(), val);
                InvalidatePolygonBounds(array);
            }
            if (GetDeviceContext().GetPen() != null)
            {
                Color color = GetDeviceContext().GetPen().Color;
                // A pen with zero alpha, such as one SelectPen made from PS_NULL, draws no
                // outline.
                if (color.A != 0)
                {
                    GetRenderTarget().Apply(GetDeviceContext().GetPen(), val);
                }
            }
            val.Dispose();
        }
        catch
        {
        }
    }

    private void InvalidatePolygonBounds(PointF[] points)
    {
        // Fewer than two points give no span, and nothing is invalidated.
        if (points == null || points.Length < 2)
        {
            return;
        }
        float y = points[0].Y;
        float y2 = points[0].Y;
        for (int i = 1; i < points.Length; i++)
        {
            if (points[i].Y > y2)
            {
                y2 = points[i].Y;
            }
            if (points[i].Y < y)
            {
                y = points[i].Y;
            }
        }
        // The range starts at the smallest y and its second argument is the span plus one; points
        // with y of 10, 40 and 25 give 10 and 31.
        FloatRange range = new FloatRange(y, y2 - y + 1f);
        GetMaskSource().Invalidate(range);
    }

    private void SetIcmMode(IntPtr data)
    {
        IntModeRecord val = (IntModeRecord)(object)ReadRecordStruct(data, typeof(IntModeRecord));
        // The ICM mode is passed on unchanged to the native device context.
        GdiNative.SetICMMode(GetDeviceContext().GetHdc(), val.Mode);
    }
}
