/*
 * Replays metafile records for pens, brushes, object selection and deletion, mapping and window or
 * viewport settings, path brackets, lines and polygons. Each Play method reads its record from a
 * pointer or byte array, repeats the change on the value from Surface().aauo() through GdiNative,
 * and updates the state held by Surface(). Pens and brushes are stored under their record index
 * with aaun().ahsr, fetched again by PlaySelectObject and removed by PlayDeleteObject.
 * PlayBeginPath creates a GraphicsPath and sets the flag read by aauy(); while that flag is set,
 * lines and polygons are appended to aauu() instead of being drawn through oha().uwf, and
 * PlayEndPath clears the flag.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class MetafileRenderer : EmfRenderBase
{
    #region pen
    /// <summary>
    /// Builds a managed pen from a logical pen record and stores it under the record's index so a
    /// later select record can find it. The bit field pen.amew is split by masks into type
    /// (0xF0000), style (0xF), end cap (0xF00) and join (0xF000); for example 0x00012201 gives type
    /// 0x10000, join 0x2000, cap 0x200 and style 1.
    /// </summary>
    private void PlayCreatePen(IntPtr hObject)
    {
        LogPen pen = new LogPen();
        pen = (LogPen)ReadStructureFields(hObject, pen);
        PS_PEN_TYPE fpenType = (PS_PEN_TYPE)(pen.amew & 0xF0000);
        // Only geometric pens have their width converted by ToLogicalWidth; every other pen type
        // keeps the record width unchanged.
        float width = pen.amex;
        if (fpenType == PS_PEN_TYPE.PS_GEOMETRIC)
        {
            width = ToLogicalWidth(width);
        }
        Color color = ColorTranslator.FromWin32(pen.amez);
        System.Drawing.Pen res = new System.Drawing.Pen(color, width);
        float miterLimit;
        // The miter limit comes from the current native state, not from the record, and is applied
        // further down only when the call reports success.
        bool hasMiter = GdiNative.GetMiterLimit(Surface().aauo(), out miterLimit);
        PS_PEN_STYLE penStyle = (PS_PEN_STYLE)(pen.amew & 0xF);
        // Style values 0 to 4 are cast straight to DashStyle, which relies on the numbering
        // matching (0 Solid up to 4 DashDotDot). Value 5 gives a transparent pen, which
        // PlayPolygon then skips when outlining, and higher values keep the default solid style.
        if ((int)penStyle < 5)
        {
            res.DashStyle = (System.Drawing.Drawing2D.DashStyle)penStyle;
        }
        else if ((int)penStyle == 5)
        {
            res.Color = Color.Transparent;
        }
        PS_PEN_CAP_STYLE penEndCap = (PS_PEN_CAP_STYLE)(pen.amew & 0xF00);
        // Only EndCap is set and StartCap keeps its default; unmatched cap bits leave EndCap at
        // the Pen default as well.
        switch (penEndCap)
        {
            case PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND:
                res.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                break;
            case PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE:
                res.EndCap = System.Drawing.Drawing2D.LineCap.Square;
                break;
            case PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT:
                res.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
                break;
            default:
                break;
        }
        PS_PEN_JOIN_STYLE penJoin = (PS_PEN_JOIN_STYLE)(pen.amew & 0xF000);
        switch (penJoin)
        {
            case PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL:
                res.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
                break;
            case PS_PEN_JOIN_STYLE.PS_JOIN_MITER:
                res.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
                break;
            case PS_PEN_JOIN_STYLE.PS_JOIN_ROUND:
                res.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
                break;
            default:
                break;
        }
        if (hasMiter == true)
        {
            res.MiterLimit = miterLimit;
        }
        // pen.amer carries the object index that later select and delete records use to look this
        // pen up.
        int ihPen = (int)pen.amer;
        Surface().aaun().ahsr((object)res, ihPen);
    }

    /// <summary>
    /// Reads a 32-bit object index from the first four bytes, fetches the stored object with ahsq
    /// and hands it to aauq. If that object is a ContextState, backBuffer is replaced by its aavk()
    /// result. A null array throws here, and fewer than four bytes makes BitConverter throw.
    /// </summary>
    private void PlaySelectObject(byte[] pShareData)
    {
        if (pShareData == null)
        {
            throw new ArgumentNullException("pShareData");
        }
        int ihObject = BitConverter.ToInt32(pShareData, 0);
        object obj = Surface().aaun().ahsq(ihObject);
        Surface().aauq(obj);
        if (obj is ContextState)
        {
            backBuffer = (obj as ContextState).aavk();
        }
        return;
    }

    /// <summary>
    /// Takes the same four-byte index, removes the entry with ahss and passes the returned object
    /// on to aavc.
    /// </summary>
    private void PlayDeleteObject(byte[] pShareData)
    {
        if (pShareData == null)
        {
            throw new ArgumentNullException("pShareData");
        }
        int ihObject = BitConverter.ToInt32(pShareData, 0);
        object obj = Surface().aaun().ahss(ihObject);
        Surface().aavc(obj);
        return;
    }
    #endregion

    #region brush
    /// <summary>
    /// Turns a brush record into a managed brush. Solid and null styles become solid brushes, the
    /// null style using Color.Empty. Hatched brushes cast amfu straight to HatchStyle and take
    /// their background from the native background color at the time of creation, not at the time
    /// of use. Any other style leaves res null, so this record stores nothing.
    /// </summary>
    private void PlayCreateBrush(IntPtr hObject)
    {
        BrushEntry brush = (BrushEntry)ReadStructure(hObject, typeof(BrushEntry));
        Brush res = null;
        Color color = ColorTranslator.FromWin32((int)brush.Brush.amft);
        switch (brush.Brush.amfs)
        {
            case BS_BRUSH_STYLE.BS_SOLID:
                res = new SolidBrush(color);
                break;
            case BS_BRUSH_STYLE.BS_NULL:
                res = new SolidBrush(Color.Empty);
                break;
            case BS_BRUSH_STYLE.BS_HATCHED:
                System.Drawing.Drawing2D.HatchStyle hatchStyle = (System.Drawing.Drawing2D.HatchStyle)(int)brush.Brush.amfu;
                int bkColor = GdiNative.GetBkColor(Surface().aauo());
                Color _bkColor = ColorTranslator.FromWin32(bkColor);
                res = new HatchBrush(hatchStyle, color, _bkColor);
                break;
        }
        if (res != null)
        {
            int ihBrush = (int)brush.Handle;
            Surface().aaun().ahsr((object)res, ihBrush);
        }
    }
    #endregion

    #region set
    /// <summary>
    /// Subtracting 1 maps record value 1 to FillMode 0 (Alternate) and 2 to 1 (Winding). The mode
    /// is stored with aauq rather than set natively, and new paths read it back through aave().
    /// </summary>
    private void PlaySetPolyFillMode(IntPtr hObject)
    {
        LayoutModeRecord polyFillMode = (LayoutModeRecord)ReadStructure(hObject, typeof(LayoutModeRecord));
        System.Drawing.Drawing2D.FillMode fillMode = (System.Drawing.Drawing2D.FillMode)(polyFillMode.amfx - 1);
        Surface().aauq(fillMode);
    }

    /// <summary>
    /// The map mode goes straight to the native call, and nothing in the managed state changes
    /// here.
    /// </summary>
    private void PlaySetMapMode(IntPtr hObject)
    {
        LayoutModeRecord pdfInt32 = new LayoutModeRecord();
        pdfInt32 = (LayoutModeRecord)ReadStructure(hObject, typeof(LayoutModeRecord));
        GdiNative.SetMapMode(Surface().aauo(), pdfInt32.amfx);
        return;
    }

    /// <summary>
    /// The size record is reused for a point, with amgg as x and amgh as y. The previous origin is
    /// written into pointStruct and discarded.
    /// </summary>
    private void PlaySetWindowOrg(IntPtr hObject)
    {
        SizeRecord window = (SizeRecord)ReadStructure(hObject, typeof(SizeRecord));
        SizeL size = window.amhg;
        DevicePoint pointStruct = new DevicePoint();
        GdiNative.SetWindowOrgEx(Surface().aauo(), size.amgg, size.amgh, ref pointStruct);
        return;
    }

    private void PlaySetWindowExt(IntPtr hObject)
    {
        SizeRecord window = (SizeRecord)ReadStructure(hObject, typeof(SizeRecord));
        SizeL size = window.amhg;
        SizeL sizeStruct = new SizeL();
        GdiNative.SetWindowExtEx(Surface().aauo(), size.amgg, size.amgh, ref sizeStruct);
    }

    /// <summary>
    /// The origin point sits in the Color field of ColorRecord2. The native result is not checked
    /// here, unlike the scale methods below.
    /// </summary>
    private void PlaySetViewportOrg(IntPtr hObject)
    {
        ColorRecord2 pdfPoint = (ColorRecord2)ReadStructure(hObject, typeof(ColorRecord2));
        DevicePoint pointStruct = pdfPoint.Color;
        DevicePoint output = new DevicePoint();
        GdiNative.SetViewportOrgEx(Surface().aauo(), pointStruct.amfk, pointStruct.amfl, ref output);
    }

    private void PlaySetViewportExt(IntPtr hObject)
    {
        SizeRecord pdfSize = (SizeRecord)ReadStructure(hObject, typeof(SizeRecord));
        SizeL Size = pdfSize.amhg;
        SizeL output = new SizeL();
        GdiNative.SetViewportExtEx(Surface().aauo(), Size.amgg, Size.amgh, ref output);
    }

    /// <summary>
    /// Returns true when both components are at most 1, which includes zero and negative values;
    /// for example (1, 0) gives true and (2, 1) gives false.
    /// </summary>
    private bool IsUnitSize(SizeL size)
    {
        return size.amgg <= 1 && size.amgh <= 1;
    }

    private void PlayScaleViewportExt(IntPtr hObject)
    {
        // Left, Top, Right and Bottom are passed in the order x numerator, x denominator, y
        // numerator, y denominator that ScaleViewportExtEx expects. The success flag goes to the
        // base-class helper.
        IntBounds scale = (IntBounds)ReadStructure(hObject, typeof(IntBounds));
        SizeL size = new SizeL();
        bool iSuccess = GdiNative.ScaleViewportExtEx(Surface().aauo(),
            scale.Left, scale.Top, scale.Right, scale.Bottom, ref size);
        EmfRenderBase.__n4a44dc15364204a80fe80e90(iSuccess);
    }

    private void PlayScaleWindowExt(IntPtr hObject)
    {
        IntBounds scale = (IntBounds)ReadStructure(hObject, typeof(IntBounds));
        SizeL size = new SizeL();
        bool iSuccess = GdiNative.ScaleWindowExtEx(Surface().aauo(),
          scale.Left, scale.Top, scale.Right, scale.Bottom, ref size);
        EmfRenderBase.__n4a44dc15364204a80fe80e90(iSuccess);
    }
    #endregion

    #region draw
    /// <summary>
    /// Opens the native path bracket, then a managed GraphicsPath that uses the current fill mode.
    /// Setting aauq(true) afterwards makes the drawing methods append to this path instead of
    /// drawing.
    /// </summary>
    private void PlayBeginPath(IntPtr hObject)
    {
        bool iSuccess = GdiNative.BeginPath(Surface().aauo());
        EmfRenderBase.__n4a44dc15364204a80fe80e90(iSuccess);
        System.Drawing.Drawing2D.FillMode filmMode = Surface().aave();
        Surface().aauq(new System.Drawing.Drawing2D.GraphicsPath(filmMode));
        Surface().aauq(true);
    }

    /// <summary>
    /// Stores the record point, converted by DevicePoint.amfn, through aauq. PlayLineTo takes its
    /// start point from aaux().
    /// </summary>
    private void PlayMoveTo(IntPtr hObject)
    {
        ColorBox pdfPoint = (ColorBox)ReadStructure(hObject, typeof(ColorBox));
        DevicePoint pointStruct = pdfPoint.Color;
        Surface().aauq(DevicePoint.amfn(pointStruct));
    }

    /// <summary>
    /// line from the current position to the specified point.
    /// </summary>
    private void PlayLineTo(IntPtr hObject)
    {
        ColorBox pdfPoint = (ColorBox)ReadStructure(hObject, typeof(ColorBox));
        DevicePoint pointStruct = pdfPoint.Color;
        System.Drawing.PointF from = Surface().aaux();
        System.Drawing.PointF to = new System.Drawing.PointF(pointStruct.amfk, pointStruct.amfl);
        // Both ends are converted to device space and shifted by half the pen width; a 3-unit pen
        // moves each point by 1.5 in x and y.
        from = ToDevicePoint(from);
        from.X += Surface().aaut().Width / 2;
        from.Y += Surface().aaut().Width / 2;
        to = ToDevicePoint(to);
        to.X += Surface().aaut().Width / 2;
        to.Y += Surface().aaut().Width / 2;
        // The native LineTo receives the raw record coordinates, not the shifted managed ones.
        bool canLineTo = GdiNative.LineTo(Surface().aauo(), pointStruct.amfk, pointStruct.amfl);
        EmfRenderBase.__n4a44dc15364204a80fe80e90(canLineTo);
        // Outside a bracket the segment is drawn at once with the current pen; inside a bracket it
        // is appended to the open path.
        if (Surface().aauy() == false)
        {
            if (Surface().aaut() != null)
            {
                oha().uwf(Surface().aaut(), new System.Drawing.PointF[] { from, to });
            }
        }
        else
        {
            Surface().aauu().AddLine(from, to);
        }
    }

    /// <summary>
    /// end a path bracket
    /// </summary>
    private void PlayEndPath(IntPtr hObject)
    {
        // Only the flag is cleared. The path stays in aauu(), so a following PlaySelectClipPath
        // can still use it.
        bool iSuccess = GdiNative.EndPath(Surface().aauo());
        EmfRenderBase.__n4a44dc15364204a80fe80e90(iSuccess);
        Surface().aauq(false);
    }

    /// <summary>
    /// Discard the open path bracket.
    /// </summary>
    private void PlayAbortPath(IntPtr hObject)
    {
        // Unlike PlayEndPath, this drops the managed path as well as clearing the flag.
        bool iSuccess = GdiNative.AbortPath(Surface().aauo());
        EmfRenderBase.__n4a44dc15364204a80fe80e90(iSuccess);
        GraphicsPath path = Surface().aauu();
        if (path != null)
        {
            Surface().aauq((GraphicsPath)null);
        }
        Surface().aauq(false);
    }

    /// <summary>
    /// Select current path as a clipping region for a device context
    /// </summary>
    private void PlaySelectClipPath(IntPtr hObject)
    {
        // Uses the record value both as the native mode and, when a managed path exists, as the
        // combine mode. RGN_COPY maps to CombineMode 0 (Replace); the other values cast
        // numerically, so 1 (RGN_AND) becomes Intersect, 2 Union, 3 Xor and 4 Exclude.
        System.Drawing.Drawing2D.CombineMode combineMode;
        LayoutModeRecord selectClip = (LayoutModeRecord)ReadStructure(hObject, typeof(LayoutModeRecord));
        bool iSuccess = GdiNative.SelectClipPath(Surface().aauo(), selectClip.amfx);
        EmfRenderBase.__n4a44dc15364204a80fe80e90(iSuccess);
        GraphicsPath path = Surface().aauu();
        if (path != null)
        {
            COMBINE_RGN combineRgnMode = (COMBINE_RGN)selectClip.amfx;
            if (combineRgnMode != COMBINE_RGN.RGN_COPY)
            {
                combineMode = (System.Drawing.Drawing2D.CombineMode)(int)combineRgnMode;
            }
            else
            {
                combineMode = 0;
            }
            oha().uwf(path, combineMode);
        }
    }

    /// <summary>
    /// Draw a polygon consisting of two or more vertices cconnected by straight lines.
    /// </summary>
    private void PlayPolygon(IntPtr hObject)
    {
        GraphicsPath polygonPath = null;
        Color tmp = new Color();
        PixelBlock pdfPolygon = new PixelBlock();
        pdfPolygon = (PixelBlock)ReadStructureFields(hObject, pdfPolygon);
        PointF[] drawPoint = ToLogicalPointFArray(pdfPolygon.Entries);
        try
        {
            if (Surface().aauy())
            {
                Surface().aauu().AddPolygon(drawPoint);
            }
            else
            {
                polygonPath = new System.Drawing.Drawing2D.GraphicsPath(Surface().aave());
                polygonPath.AddPolygon(drawPoint);
                if (Surface().aaus() != null)
                {
                    oha().uwf(Surface().aaus(), polygonPath);
                    ExpandYRange(drawPoint);
                }
                if (Surface().aaut() != null)
                {
                    tmp = Surface().aaut().Color;
                    if (tmp.A != 0)
                    {
                        oha().uwf(Surface().aaut(), polygonPath);
                    }
                }
                polygonPath.Dispose();
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Finds the smallest and largest Y and passes a Span starting at minY with length max minus
    /// min plus 1 to BrushTable().rjf. For Y values 10, 4 and 7 this gives Span(4, 7); fewer than
    /// two points change nothing.
    /// </summary>
    private void ExpandYRange(PointF[] points)
    {
        if (points == null || points.Length < 2)
        {
            return;
        }
        float minY = points[0].Y;
        float maxY = points[0].Y;
        for (int i = 1; i < points.Length; i++)
        {
            if (points[i].Y > maxY)
            {
                maxY = points[i].Y;
            }
            else if (points[i].Y < minY)
            {
                minY = points[i].Y;
            }
        }
        Span range = new Span(minY, maxY - minY + 1f);
        BrushTable().rjf(range);
    }

    /// <summary>
    /// Set the image color management mode
    /// </summary>
    private void PlaySetIcmMode(IntPtr hObject)
    {
        LayoutModeRecord icm = (LayoutModeRecord)ReadStructure(hObject, typeof(LayoutModeRecord));
        GdiNative.SetICMMode(Surface().aauo(), icm.amfx);
        return;
    }

    /// <summary>
    /// fill and outline a set of closed polygons
    /// </summary>
    private void PlayPolyPolygon(byte[] pShareData, bool compact)
    {
        if (pShareData == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        int offset = 0;
        int size = EmfRenderBase.ogp;
        ReadNativeRect(pShareData, ref offset);
        int polygonCount = BitConverter.ToInt32(pShareData, offset);
        offset += size;
        int pointCount = BitConverter.ToInt32(pShareData, offset);
        offset += size;
        int[] counts = ReadInt32Array(pShareData, polygonCount, ref offset);
        Point[] points = ReadPointArray(pShareData, pointCount, ref offset, compact);
        int start = 0;
        GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath(Surface().aave());
        for (int i = 0; i < polygonCount; i++)
        {
            int count = counts[i];
            if (count < 0 || count > points.Length - start)
            {
                break;
            }
            PointF[] polygon = new PointF[count];
            int n = 0;
            // A polygon is added only if some pair of consecutive points differs. With counts {3,
            // 1} and points (0,0), (5,0), (0,5), (2,2), the first polygon is added and closed,
            // while the single-point second one is skipped but still uses up its point.
            bool hasArea = false;
            int end = start + count;
            for (int p = start; p < end; p++)
            {
                PointF current = points[p];
                polygon[n] = current;
                if (n > 0 && polygon[n - 1] != current)
                {
                    hasArea = true;
                }
                n++;
            }
            start += n;
            if (hasArea)
            {
                path.AddPolygon(polygon);
                path.CloseFigure();
            }
        }
        if (Surface().aauy())
        {
            Surface().aauu().AddPath(path, false);
        }
        else
        {
            if (Surface().aaus() != null)
            {
                // Winding mode fills the path directly; Alternate fills a Region built from it.
                // Any other mode draws no fill.
                if (Surface().aave() == System.Drawing.Drawing2D.FillMode.Winding)
                {
                    oha().uwf(Surface().aaus(), path);
                }
                else if (Surface().aave() == System.Drawing.Drawing2D.FillMode.Alternate)
                {
                    oha().uwf(Surface().aaus(), new Region(path));
                }
            }
            if (Surface().aaut() != null)
            {
                oha().uwf(new System.Drawing.Pen(Surface().aaus()), path);
            }
        }
        // AddPath copies the figures into the bracket path, so the temporary path is disposed in
        // both branches.
        path.Dispose();
    }
    #endregion
}
