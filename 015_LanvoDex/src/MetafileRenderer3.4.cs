/*
 * Replays metafile records onto a managed Graphics surface from Owner(), and passes several of
 * them on to the native device context from Gdi().GetHdc(). The records cover the clip region,
 * background and text state, the world transform, pen creation, shapes, arcs and paths. Each
 * handler reads its record into a struct with ReadStructure and converts logical coordinates to
 * device space with ConvertRectangleToDevice or ConvertPointToDevice. While Gdi().IsInPath() is
 * true, shapes are appended to Gdi().GetPath(); otherwise they are filled with the current brush
 * and outlined with the current pen. The fill and stroke handlers use that path only after
 * recording has stopped, and then clear it with SetPath(null).
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

using LanvoDex.Native;


internal partial class MetafileRenderer3 : MetafileRenderContext
{

    /// <summary>
    /// 选择裁剪区域
    /// </summary>
    private void ReadRecordFromBuffer(byte[] buffer, IntPtr record)
    {
        // The null check runs before the record is read, so a null buffer stops here and no clip
        // change is made.
        if (buffer == null)
        {
            throw new ArgumentNullException(nameof(buffer));
        }

        Type IType = typeof(SizeInfo);
        SizeInfo regionRecord = (SizeInfo)ReadStructure(record, IType);
        // The rectangle data in the buffer begins right after the SizeInfo struct, so its
        // marshalled size is the starting offset.
        int iRecordSize = Marshal.SizeOf(IType);
        // A DataSize of zero or less means there are no rectangles, and the current clip is left
        // unchanged.
        if (regionRecord.DataSize <= 0)
        {
            return;
        }

        int iCount = regionRecord.RegionData.Header.Count;
        int iOffset = iRecordSize;
        // This is a byte limit: Count times IntSize times 4, capped by the bytes left after the
        // header. The loop below adds the IntRectangle size to i on each pass, so the number of
        // rectangles read is this limit divided by that size, rounded up.
        int iMaxSize = System.Math.Min(iCount * IntSize * 4, buffer.Length - iOffset);
        int iRectSize = Marshal.SizeOf(typeof(IntRectangle));
        // The region starts empty. RGN_OR therefore builds the plain union of the rectangles,
        // while RGN_AND against an empty start stays empty.
        Region rgn = new Region(Rectangle.Empty);
        int i = 0;
        COMBINE_RGN combineMode;
        RectangleF rectf;
        while (i < iMaxSize)
        {
            // ReadNativeRect moves iOffset forward by ref, so each pass reads the next rectangle.
            rectf = IntRectangle.ToRectangleF(ReadNativeRect(buffer, ref iOffset));
            combineMode = (COMBINE_RGN)regionRecord.Mode;

            switch (combineMode)
            {
                case COMBINE_RGN.RGN_AND:
                    rgn.Intersect(rectf);
                    break;
                case COMBINE_RGN.RGN_OR:
                    rgn.Union(rectf);
                    break;
                case COMBINE_RGN.RGN_XOR:
                    rgn.Xor(rectf);
                    break;
                case COMBINE_RGN.RGN_DIFF:
                    rgn.Exclude(rectf);
                    break;
                // RGN_COPY replaces the region with an empty one on every pass and does not add
                // the rectangle.
                case COMBINE_RGN.RGN_COPY:
                    rgn = new Region(Rectangle.Empty);
                    break;
                default:
                    break;
            }
            i += iRectSize;
        }

        combineMode = (COMBINE_RGN)regionRecord.Mode;
        CombineMode mode;
        // RGN_COPY maps to Replace. Every other mode is cast by its number, so this relies on
        // COMBINE_RGN and CombineMode sharing the same integer values.
        if (COMBINE_RGN.RGN_COPY == combineMode)
        {
            mode = CombineMode.Replace;
        }
        else
        {
            mode = (CombineMode)(int)combineMode;
        }

        // SetClip merges rgn with the current clip using the mode chosen above. rgn is disposed
        // once it has been passed in.
        Owner().SetClip(rgn, mode);
        rgn.Dispose();
    }


    /// <summary>
    /// 设置背景模式
    /// </summary>
    private void PlaySetBkMode(IntPtr record)
    {
        Type IType = typeof(IntValue);
        IntValue setBkModeData = (IntValue)ReadStructure(record, IType);

        // The background mode is set only on the native HDC; no managed state is changed.
        NativeGdi.SetBkMode(Gdi().GetHdc(), setBkModeData.Value);
    }


    /// <summary>
    /// 设置文本的对齐方式
    /// </summary>
    private void PlaySetTextAlign(IntPtr record)
    {
        Type IType = typeof(IntValue);
        IntValue setTextAlignData = (IntValue)ReadStructure(record, IType);

        // The raw integer is cast to the alignment flags without any range check.
        TA_TEXT_ALIGN AlignMode = (TA_TEXT_ALIGN)setTextAlignData.Value;

        Gdi().SetTextAlign(AlignMode);
    }


    /// <summary>
    /// 设置文本颜色
    /// </summary>
    private void PlaySetTextColor(IntPtr record)
    {
        Type IType = typeof(IntHolder);
        IntHolder setTextColorData = (IntHolder)ReadStructure(record, IType);

        // FromWin32 reads the value as a COLORREF laid out as 0x00BBGGRR, so 0x000000FF gives pure
        // red.
        Color txtColor = ColorTranslator.FromWin32(setTextColorData.Value);
        Gdi().SetTextColor(txtColor);
    }


    /// <summary>
    /// 设置背景色
    /// </summary>
    private void PlaySetBkColor(IntPtr record)
    {
        Type IType = typeof(IntHolder);
        IntHolder setBkColorData = (IntHolder)ReadStructure(record, IType);

        Color bkColor = ColorTranslator.FromWin32(setBkColorData.Value);
        Gdi().SetBkColor(bkColor);
    }


    /// <summary>
    /// 设置世界变换
    /// </summary>
    private void PlaySetWorldTransform(IntPtr record)
    {
        Type IType;
        Wrapper2 setWorldTransform;

        IType = typeof(Wrapper2);
        setWorldTransform = (Wrapper2)ReadStructure(record, IType);
        // Native SetWorldTransform needs the advanced graphics mode, so that mode must be set
        // before the call.
        EnsureAdvancedGraphicsMode();
        bool bSucceed = NativeGdi.SetWorldTransform(Gdi().GetHdc(), ref setWorldTransform.Transform);

        // CheckLastError handles a false result from the native call.
        CheckLastError(bSucceed);
    }


    /// <summary>
    /// 创建画笔
    /// </summary>
    private void PlayCreatePen(IntPtr record)
    {
        Type IType = typeof(PenRecord);
        PenRecord pen = (PenRecord)ReadStructure(record, IType);

        PS_PEN_STYLE penStyle;

        // The style integer is used twice: once to test for the special styles and once as the
        // managed dash style.
        penStyle = (PS_PEN_STYLE)(int)pen.LogPen.Style;

        Color clrPen = ColorTranslator.FromWin32(pen.LogPen.Color);


        // Width comes in as a packed point, and only its X part is used as the pen width.
        Point ptExtent = PackedPoint.ToPoint(pen.LogPen.Width);

        Pen p = new Pen(clrPen);

        // IsEmpty holds only when X and Y are both zero, which gives a width of 1. If only X is
        // zero, the width is LogicalLengthX(0).
        if (!ptExtent.IsEmpty)
        {
            p.Width = LogicalLengthX((float)ptExtent.X);
        }
        else
        {
            p.Width = 1;
        }

        // PS_NULL becomes a transparent pen. PS_INSIDEFRAME keeps the default solid dash. Any
        // other style is cast by number, so a style of 1 becomes DashStyle.Dash.
        if (penStyle == PS_PEN_STYLE.PS_NULL)
        {
            p.Color = Color.Transparent;
        }
        else if (penStyle != PS_PEN_STYLE.PS_INSIDEFRAME)
        {
            p.DashStyle = (DashStyle)(int)pen.LogPen.Style;
        }

        int penIndex = pen.PenIndex;

        // The pen is stored under PenIndex in the object table, where later records can look it
        // up; it is not made the current pen here.
        Gdi().GetObjectTable().SetObject(p, penIndex);
    }


    /// <summary>
    /// 逆时针弧线
    /// </summary>
    private void PlayAngleArc(IntPtr record)
    {
        Type IType = typeof(FontStyleInfo);
        FontStyleInfo angleArc = (FontStyleInfo)ReadStructure(record, IType);
        int radius = angleArc.Radius;
        RectangleF EllipseRect = RectangleF.Empty;
        // The bounding square of the circle is built around Family as the center. A center of
        // (100,50) with radius 20 gives the rectangle (80,30,40,40).
        EllipseRect.X = angleArc.Family.X - radius;
        EllipseRect.Y = angleArc.Family.Y - radius;
        EllipseRect.Width = 2 * radius;
        EllipseRect.Height = 2 * radius;

        // This is the current position before the arc, which is where the connecting line starts.
        PointF ptXY = Gdi().GetPosition();
        // A sweep of 0 makes native AngleArc draw only the line to the start of the arc and move
        // the current position there. The next read therefore gives the arc's start point.
        bool isSuccess = NativeGdi.AngleArc(Gdi().GetHdc(), angleArc.Family.X, angleArc.Family.Y, angleArc.Radius, angleArc.Size, 0f);

        CheckLastError(isSuccess);
        PointF ptPositon = Gdi().GetPosition();

        // The angles are negated because native AngleArc measures counterclockwise, while GDI+
        // angles run clockwise.
        float StartAngle = -angleArc.Size;
        float SweepAngle = -angleArc.SweepAngle;

        EllipseRect = ConvertRectangleToDevice(EllipseRect);
        ptXY = ConvertPointToDevice(ptXY);
        ptPositon = ConvertPointToDevice(ptPositon);

        // Both the line to the arc start and the arc are outlined only; an angle arc is never
        // filled.
        if (Gdi().IsInPath())
        {
            Gdi().GetPath().AddLine(ptXY, ptPositon);
            Gdi().GetPath().AddArc(EllipseRect, StartAngle, SweepAngle);
        }
        else if (Gdi().GetPen() != null)
        {
            PointF[] lines = { ptXY, ptPositon };
            Owner().DrawLines(Gdi().GetPen(), lines);
            Owner().DrawArc(Gdi().GetPen(), EllipseRect, StartAngle, SweepAngle);
        }

        // A second native call with the full sweep moves the native current position to the end of
        // the arc, ready for later records.
        NativeGdi.AngleArc(Gdi().GetHdc(), angleArc.Family.X, angleArc.Family.Y, radius, angleArc.Size, angleArc.SweepAngle);
    }


    /// <summary>
    /// 创建椭圆
    /// </summary>
    private void PlayEllipse(IntPtr record)
    {
        Type IType = typeof(Wrapper3);
        Wrapper3 e = (Wrapper3)ReadStructure(record, IType);
        RectangleF rcF = ConvertRectangleToDevice(IntRectangle.ToRectangleF(e.Bounds));

        // Inside a path the ellipse is only recorded and nothing is drawn now.
        if (Gdi().IsInPath())
        {
            Gdi().GetPath().AddEllipse(rcF);
            return;
        }

        // The fill comes before the outline, so the pen is drawn over the edge of the fill.
        if (Gdi().GetBrush() != null)
        {
            Owner().FillEllipse(Gdi().GetBrush(), rcF);
        }

        if (Gdi().GetPen() != null)
        {
            Owner().DrawEllipse(Gdi().GetPen(), rcF);
        }
    }


    /// <summary>
    /// 绘制矩形
    /// </summary>
    private void PlayRectangle(IntPtr record)
    {
        Type IType;
        Wrapper3 rectangle;

        IType = typeof(Wrapper3);
        rectangle = (Wrapper3)ReadStructure(record, IType);

        RectangleF rcFirst = ConvertRectangleToDevice(IntRectangle.ToRectangleF(rectangle.Bounds));
        // A one-element array is built because FillRectangles and DrawRectangles take arrays.
        RectangleF[] rects = { rcFirst };

        if (Gdi().IsInPath())
        {
            Gdi().GetPath().AddRectangle(rcFirst);
            return;
        }

        if (Gdi().GetBrush() != null)
        {
            Owner().FillRectangles(Gdi().GetBrush(), rects);
        }

        if (Gdi().GetPen() != null)
        {
            Owner().DrawRectangles(Gdi().GetPen(), rects);
        }
    }


    /// <summary>
    /// 绘制圆角矩形
    /// </summary>
    private void PlayRoundRect(IntPtr record)
    {
        Type IType;
        ElementPair roundRect;

        IType = typeof(ElementPair);
        roundRect = (ElementPair)ReadStructure(record, IType);
        // Corner holds the full width and height of the corner ellipse, so the radius is half of
        // it. A Corner of 20x10 gives logical radii of 10 and 5.
        float radiusX = roundRect.Corner.Width / 2f;
        float radiusY = roundRect.Corner.Height / 2f;
        RectangleF rect = IntRectangle.ToRectangleF(roundRect.Bounds);
        GraphicsPath path = new GraphicsPath();
        radiusX = LogicalLengthX(radiusX);
        radiusY = LogicalLengthY(radiusY);
        rect = ConvertRectangleToDevice(rect);

        // The outline starts with the left edge, going upward, and then runs clockwise. Each
        // straight side is followed by one quarter-arc corner, so the segments join end to end.
        path.AddLine(rect.X, rect.Bottom - radiusY, rect.X, rect.Y + radiusY);
        RectangleF rcCorner = RectangleF.Empty;
        rcCorner.Location = rect.Location;
        // The corner box uses the full Corner size, scaled to device units, so each quarter arc
        // has the radii computed above.
        rcCorner.Width = LogicalLengthX((float)roundRect.Corner.Width);
        rcCorner.Height = LogicalLengthY((float)roundRect.Corner.Height);
        path.AddArc(rcCorner, 180f, 90f);

        path.AddLine(rect.X + radiusX, rect.Y, rect.Right - radiusX, rect.Y);
        rcCorner.X = rect.Right - rcCorner.Width;
        rcCorner.Y = rect.Y;
        path.AddArc(rcCorner, -90f, 90f);

        path.AddLine(rect.Right, rect.Y + radiusY, rect.Right, rect.Bottom - radiusY);
        rcCorner.X = rect.Right - rcCorner.Width;
        rcCorner.Y = rect.Bottom - rcCorner.Height;
        path.AddArc(rcCorner, 0f, 90f);

        path.AddLine(rect.Right - radiusX, rect.Bottom, rect.X + radiusX, rect.Bottom);
        rcCorner.X = rect.X;
        rcCorner.Y = rect.Bottom - rcCorner.Height;
        path.AddArc(rcCorner, 90f, 90f);

        if (Gdi().IsInPath())
        {
            // Passing false for connect makes the rounded rectangle start a new figure in the
            // recorded path.
            Gdi().GetPath().AddPath(path, false);
        }
        else
        {
            if (Gdi().GetBrush() != null)
            {
                Owner().FillPath(Gdi().GetBrush(), path);
            }

            if (Gdi().GetPen() != null)
            {
                Owner().DrawPath(Gdi().GetPen(), path);
            }
        }

        // The local path can be disposed because AddPath copies its points into the recorded path.
        path.Dispose();
    }


    /// <summary>
    /// 绘制弦
    /// </summary>
    private void PlayChord(IntPtr record)
    {
        Type IType = typeof(PieRecord);
        PieRecord chord = (PieRecord)ReadStructure(record, IType);
        RectangleF rect = ConvertRectangleToDevice(IntRectangle.ToRectangleF(chord.Bounds));
        // This is the center of the device-space bounds. The angles of the two radial points are
        // measured from it.
        float centerX = (float)(rect.Left + rect.Right) / 2f;
        float centerY = (float)(rect.Top + rect.Bottom) / 2f;
        PointF ptStart = ConvertPointToDevice(PackedPoint.ToPointF(chord.Start));
        PointF ptEnd = ConvertPointToDevice(PackedPoint.ToPointF(chord.End));
        float StartAngle = AngleBetweenPoints(centerX, centerY, ptStart.X, ptStart.Y);
        float SweepAngle = AngleBetweenPoints(centerX, centerY, ptEnd.X, ptEnd.Y);
        // The sweep is forced negative so the arc runs counterclockwise, as in native GDI. A start
        // of 30 and an end of 90 give 60, which becomes -300. Equal angles give 0, which becomes
        // -360, a full ellipse.
        SweepAngle -= StartAngle;
        if (SweepAngle >= 0f)
        {
            SweepAngle -= 360f;
        }

        GraphicsPath path = new GraphicsPath();
        path.AddArc(rect, StartAngle, SweepAngle);
        // CloseFigure joins the two ends of the arc with a straight line, which is what makes the
        // shape a chord.
        path.CloseFigure();

        if (Gdi().IsInPath())
        {
            Gdi().GetPath().AddPath(path, false);
        }
        else
        {
            if (Gdi().GetBrush() != null)
            {
                Owner().FillPath(Gdi().GetBrush(), path);
            }

            if (Gdi().GetPen() != null)
            {
                Owner().DrawPath(Gdi().GetPen(), path);
            }
        }

        path.Dispose();
    }


    /// <summary>
    /// 绘制饼图
    /// </summary>
    private void PlayPie(IntPtr record)
    {
        Type IType = typeof(PieRecord);
        PieRecord pie = (PieRecord)ReadStructure(record, IType);
        // Unlike the chord, the bounds are truncated to integers here, so a device X of 10.7
        // becomes 10.
        Rectangle rect = Rectangle.Truncate(ConvertRectangleToDevice(IntRectangle.ToRectangleF(pie.Bounds)));
        float centerX = (rect.Left + rect.Right) / 2f;
        float centerY = (rect.Top + rect.Bottom) / 2f;
        PointF ptStart = ConvertPointToDevice(PackedPoint.ToPointF(pie.Start));
        PointF ptEnd = ConvertPointToDevice(PackedPoint.ToPointF(pie.End));
        float StartAngle = AngleBetweenPoints(centerX, centerY, ptStart.X, ptStart.Y);
        float SweepAngle = AngleBetweenPoints(centerX, centerY, ptEnd.X, ptEnd.Y);
        SweepAngle -= StartAngle;
        if (SweepAngle >= 0f)
        {
            SweepAngle -= 360f;
        }

        // The sweep rule is the same as for the chord. Inside a path the pie is only recorded.
        if (Gdi().IsInPath())
        {
            Gdi().GetPath().AddPie(rect, StartAngle, SweepAngle);
            return;
        }

        if (Gdi().GetBrush() != null)
        {
            Owner().FillPie(Gdi().GetBrush(), (float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height, StartAngle, SweepAngle);
        }

        if (Gdi().GetPen() != null)
        {
            Owner().DrawPie(Gdi().GetPen(), (RectangleF)rect, StartAngle, SweepAngle);
        }
    }


    /// <summary>
    /// 绘制弧线
    /// </summary>
    private void PlayArcOrArcTo(IntPtr record, bool isArcTo)
    {
        Type IType = typeof(PieRecord);
        PieRecord arc = (PieRecord)ReadStructure(record, IType);
        RectangleF EllipseRect = ConvertRectangleToDevice(IntRectangle.ToRectangleF(arc.Bounds));
        float centerX = (float)(EllipseRect.Left + EllipseRect.Right) / 2f;
        float centerY = (float)(EllipseRect.Top + EllipseRect.Bottom) / 2f;
        PointF ptRadialStart = ConvertPointToDevice(PackedPoint.ToPointF(arc.Start));
        PointF ptRadialEnd = ConvertPointToDevice(PackedPoint.ToPointF(arc.End));
        float StartAngle = AngleBetweenPoints(centerX, centerY, ptRadialStart.X, ptRadialStart.Y);
        float SweepAngle = AngleBetweenPoints(centerX, centerY, ptRadialEnd.X, ptRadialEnd.Y);
        SweepAngle -= StartAngle;
        if (SweepAngle >= 0f)
        {
            SweepAngle -= 360f;
        }

        PointF ptStart = PointF.Empty;
        PointF ptEnd = PointF.Empty;
        // For ArcTo, a line is drawn from the current position to the arc's start before the arc.
        // ArcToAndGetCurrentPoint supplies that start point from the logical bounds and radial
        // point.
        if (isArcTo)
        {
            ptStart = ConvertPointToDevice(Gdi().GetPosition());
            ptEnd = ArcToAndGetCurrentPoint(IntRectangle.ToRectangle(arc.Bounds), PackedPoint.ToPoint(arc.Start));
            ptEnd = ConvertPointToDevice(ptEnd);
        }

        if (Gdi().IsInPath())
        {
            if (isArcTo)
            {
                Gdi().GetPath().AddLine(ptStart, ptEnd);
            }
            Gdi().GetPath().AddArc(EllipseRect, StartAngle, SweepAngle);
        }
        else if (Gdi().GetPen() != null)
        {
            if (isArcTo)
            {
                PointF[] Lines = { ptStart, ptEnd };
                Owner().DrawLines(Gdi().GetPen(), Lines);
            }
            Owner().DrawArc(Gdi().GetPen(), EllipseRect, StartAngle, SweepAngle);
        }

        Point pt1 = PackedPoint.ToPoint(arc.Start);
        Point pt2 = PackedPoint.ToPoint(arc.End);
        // The native call uses the original logical values. Native ArcTo moves the current
        // position to the end of the arc, while native Arc leaves it unchanged.
        if (isArcTo)
        {
            NativeGdi.ArcTo(Gdi().GetHdc(), arc.Bounds.Left, arc.Bounds.Top, arc.Bounds.Right, arc.Bounds.Bottom, pt1.X, pt1.Y, pt2.X, pt2.Y);
            return;
        }

        NativeGdi.Arc(Gdi().GetHdc(), arc.Bounds.Left, arc.Bounds.Top, arc.Bounds.Right, arc.Bounds.Bottom, pt1.X, pt1.Y, pt2.X, pt2.Y);
    }


    /// <summary>
    /// 路径闭合
    /// </summary>
    private void PlayCloseFigure(IntPtr record)
    {
        // Outside a path this record does nothing. Inside one, the managed and native figures are
        // both closed, so they stay in step.
        if (Gdi().IsInPath())
        {
            Gdi().GetPath().CloseFigure();

            NativeGdi.CloseFigure(Gdi().GetHdc());
        }
    }


    /// <summary>
    /// 路径填充
    /// </summary>
    private void PlayFillPath(IntPtr record)
    {
        Type IType = typeof(HandleWrapper);
        ReadStructure(record, IType);

        // The path is filled only when it exists and recording has stopped.
        if (Gdi().GetPath() != null && !Gdi().IsInPath())
        {
            // Every open figure is closed first, because filling a path closes its open figures
            // anyway.
            Gdi().GetPath().CloseAllFigures();
            if (Gdi().GetBrush() != null)
            {
                Gdi().GetPath().FillMode = Gdi().GetPolyFillMode();
                Owner().FillPath(Gdi().GetBrush(), Gdi().GetPath());
            }
        }

        // The native fill runs and the recorded path is cleared even when nothing was drawn, so
        // the next path starts fresh.
        NativeGdi.FillPath(Gdi().GetHdc());
        Gdi().SetPath(null);
    }


    /// <summary>
    /// 路径填充与路径刷新
    /// </summary>
    private void PlayFillAndStrokePath(IntPtr record)
    {
        Type IType = typeof(HandleWrapper);
        ReadStructure(record, IType);

        if (Gdi().GetPath() != null && !Gdi().IsInPath())
        {
            Gdi().GetPath().CloseAllFigures();
            // Here the fill mode is set even without a brush, because the pen draws the same path.
            Gdi().GetPath().FillMode = Gdi().GetPolyFillMode();

            if (Gdi().GetBrush() != null)
            {
                Owner().FillPath(Gdi().GetBrush(), Gdi().GetPath());
            }

            // The outline is drawn after the fill, so it stays visible on top.
            if (Gdi().GetPen() != null)
            {
                Owner().DrawPath(Gdi().GetPen(), Gdi().GetPath());
            }
        }

        NativeGdi.StrokeAndFillPath(Gdi().GetHdc());
        Gdi().SetPath(null);
    }


    /// <summary>
    /// 刷新路径
    /// </summary>
    private void PlayStrokePath(IntPtr record)
    {
        Type IType = typeof(HandleWrapper);
        HandleWrapper strokePath = (HandleWrapper)ReadStructure(record, IType);

        // The path is stroked only when recording has stopped, both a path and a pen exist, and
        // the record's Handle.Bottom is not negative.
        if (Gdi().GetPath() != null && !Gdi().IsInPath() && Gdi().GetPen() != null && strokePath.Handle.Bottom >= 0)
        {
            // Figures are not closed here, so open figures are stroked as open lines.
            Gdi().GetPath().FillMode = Gdi().GetPolyFillMode();
            Owner().DrawPath(Gdi().GetPen(), Gdi().GetPath());
        }

        NativeGdi.StrokePath(Gdi().GetHdc());
        // The recorded path is cleared after stroking, whether or not anything was drawn.
        Gdi().SetPath(null);
    }
}
