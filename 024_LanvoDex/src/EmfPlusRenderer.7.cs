/*
 * Replays individual Windows metafile records against a native device context and a managed GDI+
 * drawing state at the same time. Each handler decodes a record struct from a native pointer or a
 * byte array. Many handlers forward the matching GdiNative call on the handle from pja().acct()
 * and pass its success flag to pim. Pens and brushes are stored in an object table under the
 * record's handle index, so the select handlers can find them later. Path records build a
 * GraphicsPath while pja()'s path flag is set, and shape handlers append to that path instead of
 * drawing through pil().
 */
using LanvoDex.Actions;
using LanvoDex.Native;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class EmfPlusRenderer : RenderContextBase
{
private void SelectPen(nint A_0)
{
    LogPenRecord record = (LogPenRecord)__n4a44dc15364204a80fe80e90(A_0, (ValueType)default(LogPenRecord));
    // The style word packs several fields: 0xF0000 is the pen type, 0xF the dash style, 0xF00 the
    // end cap and 0xF000 the line join. Only geometric pens send their width through pjd, and
    // other pen types keep the raw record width.
    PS_PEN_TYPE pS_PEN_TYPE = (PS_PEN_TYPE)(record.ankl & 0xF0000);
    float num = record.ankm;
    if (pS_PEN_TYPE == PS_PEN_TYPE.PS_GEOMETRIC)
    {
        num = pjd(num);
    }
    Color color = ColorTranslator.FromWin32(record.anko);
    Pen pen = new Pen(color, num);
    float miterLimit;
    // The miter limit comes from the device context's current setting, not from the record. If the
    // call fails, the Pen keeps its GDI+ default.
    bool miterLimit_2 = GdiNative.GetMiterLimit(pja().acct(), out miterLimit);
    if (miterLimit_2)
    {
        pen.MiterLimit = miterLimit;
    }
    PS_PEN_STYLE pS_PEN_STYLE = (PS_PEN_STYLE)(record.ankl & 0xF);
    // GDI styles 0 to 4 (solid, dash, dot, dash-dot, dash-dot-dot) have the same numbers as
    // DashStyle, so a direct cast works. Style 5, the null pen, keeps the width but becomes
    // transparent. Higher styles leave a solid line.
    if ((int)pS_PEN_STYLE < 5)
    {
        pen.DashStyle = (DashStyle)pS_PEN_STYLE;
    }
    else if ((int)pS_PEN_STYLE == 5)
    {
        pen.Color = Color.Transparent;
    }
    PS_PEN_CAP_STYLE pS_PEN_CAP_STYLE = (PS_PEN_CAP_STYLE)(record.ankl & 0xF00);
    // In GDI the round cap and the round join are both zero bits, so a style word of 0 gives a
    // round cap and a round join.
    if (pS_PEN_CAP_STYLE == PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND)
    {
        pen.EndCap = LineCap.Round;
    }
    else if (pS_PEN_CAP_STYLE == PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE)
    {
        pen.EndCap = LineCap.Square;
    }
    else if (pS_PEN_CAP_STYLE == PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT)
    {
        pen.EndCap = LineCap.Flat;
    }
    PS_PEN_JOIN_STYLE pS_PEN_JOIN_STYLE = (PS_PEN_JOIN_STYLE)(record.ankl & 0xF000);
    if (pS_PEN_JOIN_STYLE == PS_PEN_JOIN_STYLE.PS_JOIN_ROUND)
    {
        pen.LineJoin = LineJoin.Round;
    }
    else if (pS_PEN_JOIN_STYLE == PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL)
    {
        pen.LineJoin = LineJoin.Bevel;
    }
    else if (pS_PEN_JOIN_STYLE == PS_PEN_JOIN_STYLE.PS_JOIN_MITER)
    {
        pen.LineJoin = LineJoin.Miter;
    }
    // The pen is stored under the record's handle index (ankg). SelectObjectFromHandle later
    // retrieves it by that index.
    pja().accs().aixl(pen, record.ankg);
}

private void SelectObjectFromHandle(byte[] A_0)
{
    if (A_0 == null)
    {
        throw new ArgumentNullException(PdfNamedAction.b("\uec66\ub7d4\ud42a䉪䡹", 2));
    }
    // The first four bytes hold the object-table index. A FontHolder selected this way also
    // refreshes piz from its acdp().
    int num3 = BitConverter.ToInt32(A_0, 0);
    object A_ = pja().accs().aixm(num3);
    pja().acdi(A_);
    if (A_ is FontHolder)
    {
        piz = ((FontHolder)A_).acdp();
    }
}

private void RestoreObjectFromHandle(byte[] A_0)
{
    if (A_0 == null)
    {
        throw new ArgumentNullException(PdfNamedAction.b("\uec66\ub7d4\ud42a䉪䡹", 12));
    }
    int A_2 = BitConverter.ToInt32(A_0, 0);
    object cont = pja().accs().aixn(A_2);
    pja().accv(cont);
}

private void CreateBrush(nint A_0)
{
    Type typeFromHandle = typeof(LogBrushRecord);
    LogBrushRecord record = (LogBrushRecord)__n4a44dc15364204a80fe80e90(A_0, typeFromHandle);
    Brush brush = null;
    // The brush color is a Win32 COLORREF from the record's inner brush fields.
    Color color = ColorTranslator.FromWin32(record.anll.anli);
    BS_BRUSH_STYLE anlh = record.anll.anlh;
    switch (anlh)
    {
        case BS_BRUSH_STYLE.BS_SOLID:
            brush = new SolidBrush(color);
            break;
        case BS_BRUSH_STYLE.BS_NULL:
            // A null brush becomes Color.Empty, whose alpha is 0, so fills with it paint nothing
            // while the handle slot is still filled.
            brush = new SolidBrush(Color.Empty);
            break;
        case BS_BRUSH_STYLE.BS_HATCHED:
        {
            HatchStyle hatchstyle = (HatchStyle)(int)record.anll.anlj;
            // The hatch background is the device context's background color at the time the brush
            // is created, not at the time it is used.
            int num4 = GdiNative.GetBkColor(pja().acct());
            Color backColor = ColorTranslator.FromWin32(num4);
            brush = new HatchBrush(hatchstyle, color, backColor);
            break;
        }
    }
    // Other brush styles leave brush null, so nothing is stored for their handle index.
    if (brush != null)
    {
        int num3 = record.anlk;
        pja().accs().aixl(brush, num3);
    }
}

private void SetPolyFillMode(nint A_0)
{
    Type typeFromHandle = typeof(LayoutRecord);
    LayoutRecord record = (LayoutRecord)__n4a44dc15364204a80fe80e90(A_0, typeFromHandle);
    // GDI fill modes are 1 (alternate) and 2 (winding), and subtracting 1 matches FillMode. For
    // example, a record value of 2 gives FillMode.Winding.
    FillMode cont = (FillMode)(record.anlm - 1);
    pja().accv(cont);
}

private void PlayPolyPolygon(byte[] A_0, bool A_1)
{
    if (A_0 == null)
    {
        throw new ArgumentNullException(PdfNamedAction.b("\uec66\ub7d4\ud42a䉪䡹", 16));
    }
    int offset = 0;
    int num3 = RenderContextBase.phz;
    // This advances offset past the record's leading fields. The polygon count and point count are
    // then read, each followed by a phz-byte step.
    __n4a44dc15364204a80fe80e90(A_0, ref offset);
    int polygonCount = BitConverter.ToInt32(A_0, offset);
    offset += num3;
    int pointCount = BitConverter.ToInt32(A_0, offset);
    offset += num3;
    int available = A_0.Length - offset;
    // Each polygon count takes 4 bytes and each point is budgeted at 4 bytes. For example, with 40
    // bytes left and 2 polygons, at most (40-8)/4 = 8 points are accepted. Any failing check
    // returns without drawing anything.
    if (polygonCount < 0 || pointCount < 0 || available < 0 || polygonCount > available / 4 || pointCount > (available - polygonCount * 4) / 4)
    {
        return;
    }
    int[] counts = __n4a44dc15364204a80fe80e90(A_0, polygonCount, ref offset);
    // A_1 is forwarded unchanged to the point reader.
    Point[] points = __n4a44dc15364204a80fe80e90(A_0, pointCount, ref offset, A_1);
    int start = 0;
    GraphicsPath path = new GraphicsPath(pja().acdj());
    for (int i = 0; i < polygonCount && i < counts.Length; i++)
    {
        int count = counts[i];
        // The loop stops at the first count that is negative or larger than the points left.
        // Polygons added before it are still drawn.
        if (count < 0 || count > points.Length - start)
        {
            break;
        }
        PointF[] polygon = new PointF[count];
        int n = 0;
        bool hasDistinctPoints = false;
        int end = start + count;
        for (int p = start; p < end; p++)
        {
            PointF point = points[p];
            polygon[n] = point;
            // A polygon whose points all coincide, such as three copies of (4,4), is not added.
            // Its points are still consumed through start, so later polygons stay aligned.
            if (n > 0 && polygon[n - 1] != point)
            {
                hasDistinctPoints = true;
            }
            n++;
        }
        start += n;
        if (hasDistinctPoints)
        {
            path.AddPolygon(polygon);
            path.CloseFigure();
        }
    }
    // While a path is being recorded, the polygons only extend that path. Otherwise winding fills
    // use the path directly, alternate fills use a Region built from it, and the current pen
    // outlines it.
    if (pja().acdd())
    {
        pja().accz().AddPath(path, false);
    }
    else
    {
        if (pja().accx() != null && pja().acdj() == FillMode.Winding)
        {
            pil().wdv(pja().accx(), path);
        }
        else if (pja().accx() != null && pja().acdj() == FillMode.Alternate)
        {
            pil().wdv(pja().accx(), new Region(path));
        }
        if (pja().accy() != null)
        {
            pil().wdv(pja().accy(), path);
        }
    }
    path.Dispose();
}

private void SetMapMode(nint A_0)
{
    Type typeFromHandle = typeof(LayoutRecord);
    LayoutRecord record = (LayoutRecord)__n4a44dc15364204a80fe80e90(A_0, typeFromHandle);
    GdiNative.SetMapMode(pja().acct(), record.anlm);
}

private void SetWindowOrigin(nint A_0)
{
    Type typeFromHandle = typeof(SizeRecord);
    SizeRecord record = (SizeRecord)__n4a44dc15364204a80fe80e90(A_0, typeFromHandle);
    ResourceData anmv = record.anmv;
    // The previous origin is required by the native call and then ignored. The same holds for the
    // other extent and origin setters below.
    PointConverter previous = default(PointConverter);
    GdiNative.SetWindowOrgEx(pja().acct(), anmv.anlv, anmv.anlw, ref previous);
}

private void SetWindowExtent(nint A_0)
{
    Type typeFromHandle = typeof(SizeRecord);
    SizeRecord record = (SizeRecord)__n4a44dc15364204a80fe80e90(A_0, typeFromHandle);
    ResourceData anmv = record.anmv;
    ResourceData previous = default(ResourceData);
    GdiNative.SetWindowExtEx(pja().acct(), anmv.anlv, anmv.anlw, ref previous);
}

private void SetViewportOrigin(nint A_0)
{
    Type typeFromHandle = typeof(ViewportOriginRecord);
    ViewportOriginRecord record = (ViewportOriginRecord)__n4a44dc15364204a80fe80e90(A_0, typeFromHandle);
    PointConverter anmw = record.anmw;
    PointConverter previous = default(PointConverter);
    GdiNative.SetViewportOrgEx(pja().acct(), anmw.ankz, anmw.anla, ref previous);
}

private void SetViewportExtent(nint A_0)
{
    Type typeFromHandle = typeof(SizeRecord);
    SizeRecord record = (SizeRecord)__n4a44dc15364204a80fe80e90(A_0, typeFromHandle);
    ResourceData anmv = record.anmv;
    ResourceData previous = default(ResourceData);
    GdiNative.SetViewportExtEx(pja().acct(), anmv.anlv, anmv.anlw, ref previous);
}

private bool IsDegenerateSize(ResourceData A_0)
{
    // This is true only when both dimensions are at most 1. For example, (1,0) gives true and
    // (2,0) gives false.
    if (A_0.anlv <= 1)
    {
        return A_0.anlw <= 1;
    }
    return false;
}

private void ScaleViewportExtent(nint A_0)
{
    Type typeFromHandle = typeof(ScaleExtentRecord);
    ScaleExtentRecord record = (ScaleExtentRecord)__n4a44dc15364204a80fe80e90(A_0, typeFromHandle);
    ResourceData previous = default(ResourceData);
    // The record carries numerator and denominator pairs for x and y, which the native call
    // applies to the current viewport extent.
    bool cont = GdiNative.ScaleViewportExtEx(pja().acct(), record.anmx, record.anmy, record.anmz, record.anna, ref previous);
    pim(cont);
}

private void ScaleWindowExtent(nint A_0)
{
    Type typeFromHandle = typeof(ScaleExtentRecord);
    ScaleExtentRecord record = (ScaleExtentRecord)__n4a44dc15364204a80fe80e90(A_0, typeFromHandle);
    ResourceData previous = default(ResourceData);
    bool cont = GdiNative.ScaleWindowExtEx(pja().acct(), record.anmx, record.anmy, record.anmz, record.anna, ref previous);
    pim(cont);
}

private void BeginPath(nint A_0)
{
    bool cont = GdiNative.BeginPath(pja().acct());
    pim(cont);
    // A new empty path with the current fill mode replaces any earlier one, and the path flag is
    // set so that shape handlers append to it.
    FillMode fillMode = pja().acdj();
    pja().accv(new GraphicsPath(fillMode));
    pja().accv(true);
}

private void MoveTo(nint A_0)
{
    Type typeFromHandle = typeof(PointRecord);
    PointRecord record = (PointRecord)__n4a44dc15364204a80fe80e90(A_0, typeFromHandle);
    PointConverter annb = record.annb;
    pja().accv(PointConverter.anlc(annb));
}

private void DrawLineTo(nint A_0)
{
    Type typeFromHandle = typeof(PointRecord);
    PointRecord record = (PointRecord)__n4a44dc15364204a80fe80e90(A_0, typeFromHandle);
    PointConverter annb = record.annb;
    // The start point is the current position stored by MoveTo. Both endpoints go through the
    // point converter and are then shifted by half the pen width.
    PointF point = pja().acdc();
    PointF point2 = new PointF((float)annb.ankz, (float)annb.anla);
    point = __n4fc82b26aecb47d2868c4efb(point);
    point.X += pja().accy().Width / 2f;
    point.Y += pja().accy().Width / 2f;
    point2 = __n4fc82b26aecb47d2868c4efb(point2);
    point2.X += pja().accy().Width / 2f;
    point2.Y += pja().accy().Width / 2f;
    // The native LineTo gets the raw record coordinates, not the converted and shifted ones.
    bool cont = GdiNative.LineTo(pja().acct(), annb.ankz, annb.anla);
    pim(cont);
    if (pja().acdd())
    {
        pja().accz().AddLine(point, point2);
        return;
    }
    if (pja().accy() == null)
    {
        return;
    }
    PointF[] points = new PointF[2] { point, point2 };
    pil().wdr(pja().accy(), points);
}

private void EndPath(nint A_0)
{
    bool cont = GdiNative.EndPath(pja().acct());
    pim(cont);
    // Only the path flag is cleared here. The path itself stays stored, so SelectClipPath can
    // still use it.
    pja().accv(false);
}

private void AbortPath(nint A_0)
{
    bool cont = GdiNative.AbortPath(pja().acct());
    pim(cont);
    GraphicsPath gp = pja().accz();
    if (gp != null)
    {
        // Unlike EndPath, aborting also drops the recorded path.
        pja().accv((GraphicsPath)null);
    }
    pja().accv(false);
}

private void SelectClipPath(nint A_0)
{
    Type typeFromHandle = typeof(LayoutRecord);
    LayoutRecord record = (LayoutRecord)__n4a44dc15364204a80fe80e90(A_0, typeFromHandle);
    bool cont = GdiNative.SelectClipPath(pja().acct(), record.anlm);
    pim(cont);
    GraphicsPath ocp = pja().accz();
    if (ocp == null)
    {
        return;
    }
    COMBINE_RGN combine = (COMBINE_RGN)record.anlm;
    // RGN_AND through RGN_DIFF (1 to 4) have the same numbers as CombineMode Intersect, Union, Xor
    // and Exclude. RGN_COPY (5) is mapped to 0, which is Replace.
    int mode = combine == COMBINE_RGN.RGN_COPY ? 0 : (int)combine;
    pil().wdv(ocp, (CombineMode)mode);
}

private void PlayPolygon(nint A_0)
{
    PolygonRecord record = (PolygonRecord)__n4a44dc15364204a80fe80e90(A_0, (ValueType)default(PolygonRecord));
    PointF[] array = __n4fc82b26aecb47d2868c4efb(record.anne);
    // Any exception thrown while building or drawing the polygon is caught and ignored, so that
    // record draws nothing.
    try
    {
        if (pja().acdd())
        {
            pja().accz().AddPolygon(array);
            return;
        }
        GraphicsPath currentDevicePath = new GraphicsPath(pja().acdj());
        currentDevicePath.AddPolygon(array);
        if (pja().accx() != null)
        {
            pil().wdv(pja().accx(), currentDevicePath);
            // After a fill, the polygon's vertical extent is passed on through ApplyPointBounds.
            ApplyPointBounds(array);
        }
        if (pja().accy() != null)
        {
            Color color = pja().accy().Color;
            // The outline is skipped for a fully transparent pen, such as the null-style pen built
            // in SelectPen.
            if (color.A != 0)
            {
                pil().wdv(pja().accy(), currentDevicePath);
            }
        }
        currentDevicePath.Dispose();
    }
    catch
    {
    }
}

private void ApplyPointBounds(PointF[] A_0)
{
    if (A_0 == null || A_0.Length < 2)
    {
        return;
    }
    // This tracks the lowest and highest Y. For example, Y values 5, 12 and 3 give a top of 3 and
    // a height of 12-3+1 = 10, counted inclusively. Fewer than two points report nothing.
    float y = A_0[0].Y;
    float y2 = A_0[0].Y;
    for (int num3 = 1; num3 < A_0.Length; num3++)
    {
        if (A_0[num3].Y > y2)
        {
            y2 = A_0[num3].Y;
        }
        else if (A_0[num3].Y < y)
        {
            y = A_0[num3].Y;
        }
    }
    FloatRect rect = new FloatRect(y, y2 - y + 1f);
    pjc().sps(rect);
}

private void SetIcmMode(nint A_0)
{
    Type typeFromHandle = typeof(LayoutRecord);
    LayoutRecord record = (LayoutRecord)__n4a44dc15364204a80fe80e90(A_0, typeFromHandle);
    // The ICM mode is applied only to the native device context. No managed state changes.
    GdiNative.SetICMMode(pja().acct(), record.anlm);
}
}
