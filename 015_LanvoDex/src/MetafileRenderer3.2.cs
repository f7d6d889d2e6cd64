/*
 * Replays Enhanced Metafile records onto a GDI+ surface while mirroring the device state on a
 * native device context. Create records build GDI+ pens and brushes from packed Win32 style bits
 * and store them in the object table at the record's index; select and delete records look them up
 * there by index. Mapping-mode, window, viewport and ICM records go straight to the native HDC.
 * Path records keep a shared GraphicsPath and an in-path flag, so drawing records in between feed
 * that path instead of drawing, and a later clip record turns the kept path into the clip.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using LanvoDex.Actions;
using LanvoDex.Native;

/// the EMF file interpreter
internal partial class MetafileRenderer3 : MetafileRenderContext
{
    /// <summary>
    /// EMR_CREATEPEN(38)
    /// Creates a logical cosmetic or geometric pen
    /// </summary>
    private void CreatePenObject(IntPtr record)
    {
        // The Style field packs four sub-fields that are pulled out below with separate masks: the
        // pen type in bits 16–19, the line style in bits 0–3, the end cap in bits 8–11 and the
        // join in bits 12–15.
        BitmapInfo emrInstance = (BitmapInfo)ReadStructureFields(record, default(BitmapInfo));

        PS_PEN_TYPE PenType = (PS_PEN_TYPE)(emrInstance.Style & 0x000f0000);
        float lopnWidth = emrInstance.Width;
        // Only geometric pens have a width in logical units that must be scaled; cosmetic pens
        // keep the raw record width.
        if (PenType == PS_PEN_TYPE.PS_GEOMETRIC)
            lopnWidth = LogicalLengthX(lopnWidth);

        Color plopnColor = ColorTranslator.FromWin32(emrInstance.Color);
        Pen PenObject = new Pen(plopnColor, lopnWidth);
        float limit;
        // The miter limit comes from the native HDC rather than the record, so it reflects
        // whatever limit is current there when the pen is created.
        bool ifsetmiter = NativeGdi.GetMiterLimit(Gdi().Hdc(), out limit);
        if (ifsetmiter)
            PenObject.MiterLimit = limit;

        // *** Pen styles ***
        PS_PEN_STYLE LineStyle = (PS_PEN_STYLE)(emrInstance.Style & 0x0000000f);
        // PS_SOLID through PS_DASHDOTDOT (0–4) have the same numbers as DashStyle.Solid through
        // DashDotDot, so a direct cast works. A null pen becomes a transparent pen, and the styles
        // above PS_NULL keep the default solid dash.
        if (LineStyle < PS_PEN_STYLE.PS_NULL)
            PenObject.DashStyle = (DashStyle)LineStyle;
        else if (LineStyle == PS_PEN_STYLE.PS_NULL)
            PenObject.Color = Color.Transparent;

        // *** Pen End styles ***
        PS_PEN_CAP_STYLE lineCapStyle = (PS_PEN_CAP_STYLE)(emrInstance.Style & 0x00000f00);
        if (lineCapStyle == PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND)
            PenObject.EndCap = LineCap.Round;
        else if (lineCapStyle == PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE)
            PenObject.EndCap = LineCap.Square;
        else if (lineCapStyle == PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT)
            PenObject.EndCap = LineCap.Flat;

        // *** Pen Line Join styles ***
        PS_PEN_JOIN_STYLE lineJoinStyle = (PS_PEN_JOIN_STYLE)(emrInstance.Style & 0x0000f000);
        if (lineJoinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_ROUND)
            PenObject.LineJoin = LineJoin.Round;
        else if (lineJoinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL)
            PenObject.LineJoin = LineJoin.Bevel;
        else if (lineJoinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_MITER)
            PenObject.LineJoin = LineJoin.Miter;

        // The pen is stored under the index given in the record, which later select and delete
        // records use to find it.
        Gdi().ObjectTable().SetObject(PenObject, emrInstance.Index);
    }

    private void SelectObjectRecord(byte[] data)
    {
        if (data == null) throw new ArgumentNullException(PdfNamedAction.Decrypt("", 10));

        // The first four bytes of the payload are the object-table index.
        int index = BitConverter.ToInt32(data, 0);
        object selectedObject = Gdi().ObjectTable().GetObject(index);
        Gdi().SelectObject(selectedObject);
        // A selected font is also cached in selectedFont, besides being selected into the context.
        if (selectedObject is FontHolder)
        {
            selectedFont = (selectedObject as FontHolder).Font();
        }
    }

    private void DeleteObjectRecord(byte[] data)
    {
        if (data == null) throw new ArgumentNullException(PdfNamedAction.Decrypt("", 16));

        int index = BitConverter.ToInt32(data, 0);
        // The object leaves the table before the context deletes it, so that index no longer
        // resolves to it.
        object PenObject = Gdi().ObjectTable().RemoveObject(index);
        Gdi().DeleteObject(PenObject);
    }

    /// <summary>
    /// EMR_CREATEBRUSHINDIRECT(39)
    /// Creates a logical brush that has the specified style, color and pattern.
    /// </summary>
    private void CreateBrushObject(IntPtr record)
    {
        IndexedDimension emrInstance = (IndexedDimension)ReadStructure(record, typeof(IndexedDimension));

        Brush BrushObject = null;

        // BS_NULL gives a brush of Color.Empty, which paints nothing. Styles not listed, such as
        // pattern or DIB brushes, create no brush and leave that table slot as it was.
        Color BrushColor = ColorTranslator.FromWin32(emrInstance.Dimension.Color);
        BS_BRUSH_STYLE BrushStyle = emrInstance.Dimension.Style;

        switch (BrushStyle)
        {
            case BS_BRUSH_STYLE.BS_SOLID:
                BrushObject = new SolidBrush(BrushColor); break;
            case BS_BRUSH_STYLE.BS_NULL:
                BrushObject = new SolidBrush(Color.Empty);
                break;
            case BS_BRUSH_STYLE.BS_HATCHED:
                {
                    // GDI hatch codes 0–5 have the same numbers as HatchStyle Horizontal,
                    // Vertical, ForwardDiagonal, BackwardDiagonal, Cross and DiagonalCross. The
                    // space between hatch lines uses the native HDC's current background color.
                    HatchStyle hs = (HatchStyle)(int)emrInstance.Dimension.Hatch;
                    Color hcolor = ColorTranslator.FromWin32(NativeGdi.GetBkColor(Gdi().Hdc()));
                    BrushObject = new HatchBrush(hs, BrushColor, hcolor);
                    break;
                }
            default:
                break;
        }

        if (BrushObject != null)
        {
            Gdi().ObjectTable().SetObject(BrushObject, emrInstance.Index);
        }
    }

    /// <summary>
    /// EMR_SETPOLYFILLMODE(19)
    /// Sets the polygon fill mode for GDI paths that are filled or converted to regions. 
    /// </summary>
    private void SetPolyFillMode(IntPtr record)
    {
        IntValue emrInstance = (IntValue)ReadStructure(record, typeof(IntValue));
        // GDI's ALTERNATE (1) and WINDING (2) are one higher than FillMode.Alternate (0) and
        // FillMode.Winding (1), hence the minus one.
        FillMode PolyfillMode = (FillMode)(emrInstance.Value - 1);
        Gdi().SetPolyFillMode(PolyfillMode);
    }

    private void PlayPolyPolygon(byte[] data, bool shortPoints)
    {
        if (data == null) throw new ArgumentNullException(PdfNamedAction.Decrypt("", 6));

        int offset = 0;
        int intSize = MetafileRenderContext.IntSize;
        // The bounding rectangle at the start of the payload is read only to move the offset past
        // it.
        ReadNativeRect(data, ref offset);
        int polygonCount = BitConverter.ToInt32(data, offset);
        offset += intSize;
        int pointCount = BitConverter.ToInt32(data, offset);
        offset += intSize;

        // The payload is laid out as a per-polygon vertex count array followed by one flat point
        // array. Each polygon takes the next run of points from it, and max_num tracks where that
        // run starts.
        int[] PolygonCounts = ReadIntArray(data, polygonCount, ref offset);
        Point[] Polygons = ReadPointArray(data, pointCount, ref offset, shortPoints);

        int max_num = 0;
        GraphicsPath path = new GraphicsPath(Gdi().PolyFillMode());
        for (int PolygonIndex = 0; PolygonIndex < polygonCount && PolygonIndex < PolygonCounts.Length; PolygonIndex++)
        {
            int polygon_length = PolygonCounts[PolygonIndex];
            // A negative count, or a count running past the points still left, ends the loop, so
            // any later polygons are dropped. For example, with 10 points and 8 already used, a
            // count of 3 stops the loop.
            if (polygon_length < 0 || polygon_length > Polygons.Length - max_num)
            {
                break;
            }

            PointF[] tempPoints = new PointF[polygon_length];
            int num = 0;
            bool hasDistinctPoints = false;
            int star = max_num;
            int end = max_num + polygon_length;
            while (star < end)
            {
                PointF valuetemp = (PointF)Polygons[star];

                tempPoints[num] = valuetemp;
                // A polygon is kept only if at least two neighbouring points differ. A run in
                // which every point is the same, such as (5,5),(5,5),(5,5), adds nothing to the
                // path.
                if (num > 0)
                {
                    if (tempPoints[num - 1] != valuetemp)
                    {
                        hasDistinctPoints = true;
                    }
                }
                num++;
                star++;
            }

            max_num += polygon_length;
            if (hasDistinctPoints)
            {
                path.AddPolygon(tempPoints);
                path.CloseFigure();
            }
        }

        // Inside a path bracket the polygons are added to the shared path and nothing is drawn
        // now.
        if (Gdi().InPath())
        {
            Gdi().Path().AddPath(path, false);
        }
        else
        {
            if (Gdi().Brush() != null)
            {
                // Winding fills use FillPath, while alternate fills go through a Region built from
                // the path.
                if (Gdi().PolyFillMode() == FillMode.Winding)
                {
                    Owner().FillPath(Gdi().Brush(), path);
                }
                else if (Gdi().PolyFillMode() == FillMode.Alternate)
                {
                    Owner().FillRegion(Gdi().Brush(), new Region(path));
                }
            }
            if (Gdi().Pen() != null)
            {
                Owner().DrawPath(Gdi().Pen(), path);
            }
        }
        path.Dispose();
    }

    /// <summary>
    /// EMR_SETMAPMODE(17)
    /// Sets the mapping mode, which defines the unit of measure used to transform page-space units into device-space units
    /// </summary>
    private void ApplyMapMode(IntPtr record)
    {
        IntValue emrInstance = (IntValue)ReadStructure(record, typeof(IntValue));
        // Mapping, window and viewport state is held only on the native HDC. The previous values
        // the native calls return are discarded.
        NativeGdi.SetMapMode(Gdi().Hdc(), emrInstance.Value);
    }

    /// <summary>
    /// EMR_SETWINDOWORGEX(10)
    /// Specifies the window origins, in logical units
    /// </summary>
    private void ApplyWindowOrigin(IntPtr record)
    {
        PointSizeRecord emrInstance = (PointSizeRecord)ReadStructure(record, typeof(PointSizeRecord));
        IntSize ptlOrigin = emrInstance.Size;
        PackedPoint previous = default(PackedPoint);
        NativeGdi.SetWindowOrgEx(Gdi().Hdc(), ptlOrigin.Width, ptlOrigin.Height, ref previous);
    }

    /// <summary>
    /// EMR_SETWINDOWEXTEX(9)
    /// Specifies the horizontal and vertical extents of the window for a metafile, in logical units
    /// </summary>
    private void ApplyWindowExtent(IntPtr record)
    {
        PointSizeRecord emrInstance = (PointSizeRecord)ReadStructure(record, typeof(PointSizeRecord));
        IntSize szlExtent = emrInstance.Size;
        IntSize previous = default(IntSize);
        NativeGdi.SetWindowExtEx(Gdi().Hdc(), szlExtent.Width, szlExtent.Height, ref previous);
    }

    /// <summary>
    /// EMR_SETVIEWPORTORGEX(12)
    /// Sets the viewport origin of the device context 
    /// </summary>
    private void ApplyViewportOrigin(IntPtr record)
    {
        ValueHolder2 emrInstance = (ValueHolder2)ReadStructure(record, typeof(ValueHolder2));
        PackedPoint ptlOrigin = emrInstance.Point;
        PackedPoint previous = default(PackedPoint);
        NativeGdi.SetViewportOrgEx(Gdi().Hdc(), ptlOrigin.X, ptlOrigin.Y, ref previous);
    }

    /// <summary>
    /// EMR_SETVIEWPORTEXTEX(11)
    /// Sets the horizontal and vertical extents of the viewport for a device context by using the specified values
    /// </summary>
    private void ApplyViewportExtent(IntPtr record)
    {
        PointSizeRecord emrInstance = (PointSizeRecord)ReadStructure(record, typeof(PointSizeRecord));
        IntSize szlExtent = emrInstance.Size;
        IntSize previous = default(IntSize);
        NativeGdi.SetViewportExtEx(Gdi().Hdc(), szlExtent.Width, szlExtent.Height, ref previous);
    }

    private bool IsUnitExtent(IntSize extent)
    {
        // True when neither extent is above 1, for example (1,1) or (0,-5).
        return (((extent.Width <= 1) && (extent.Height <= 1)));
    }

    /// <summary>
    /// EMR_SCALEVIEWPORTEXTEX(31)
    /// Modifies the viewport for a device context by using the ratios formed by the specified multiplicands and divisors
    /// </summary>
    private void ApplyViewportScale(IntPtr record)
    {
        ScaleRecord emrInstance = (ScaleRecord)ReadStructure(record, typeof(ScaleRecord));
        IntSize previous = default(IntSize);
        bool succeeded = NativeGdi.ScaleViewportExtEx(Gdi().Hdc(), emrInstance.XNumerator, emrInstance.XDenominator, emrInstance.YNumerator, emrInstance.YDenominator, ref previous);
        // The success flag of the native scaling call goes to CheckLastError, as in the path
        // records below.
        CheckLastError(succeeded);
    }

    /// <summary>
    /// EMR_SCALEWINDOWEXTEX(32)
    /// Modifies the window for a device context by using the ratios formed by the specified multiplicands and divisors
    /// </summary>
    private void ApplyWindowScale(IntPtr record)
    {
        ScaleRecord emrInstance = (ScaleRecord)ReadStructure(record, typeof(ScaleRecord));
        IntSize previous = default(IntSize);
        bool succeeded = NativeGdi.ScaleWindowExtEx(Gdi().Hdc(), emrInstance.XNumerator, emrInstance.XDenominator, emrInstance.YNumerator, emrInstance.YDenominator, ref previous);
        CheckLastError(succeeded);
    }

    /// <summary>
    /// EMR_BEGINPATH(59)
    /// Opens a path bracket in the specified device context
    /// </summary>
    private void BeginPathRecord(IntPtr record)
    {
        bool succeeded = NativeGdi.BeginPath(Gdi().Hdc());
        CheckLastError(succeeded);
        FillMode PolyFillMode = Gdi().PolyFillMode();
        // The new path takes the fill mode current at this moment, so a fill-mode record only
        // affects this path if it comes before BeginPath.
        Gdi().SetPath(new GraphicsPath(PolyFillMode));
        Gdi().SetInPath(true);
    }

    private void ApplyMoveTo(IntPtr record)
    {
        PointRecord emrInstance = (PointRecord)ReadStructure(record, typeof(PointRecord));

        // save the pen position
        PackedPoint ptl = emrInstance.Point;
        // Only the stored current position moves here; nothing is drawn. DrawLineTo reads this
        // position as the line's start.
        Gdi().SetCurrentPosition(PackedPoint.ToPointF(ptl));
    }

    private void DrawLineTo(IntPtr record)
    {
        PointRecord emrInstance = (PointRecord)ReadStructure(record, typeof(PointRecord));
        PackedPoint ptl = emrInstance.Point;

        PointF originPen = Gdi().CurrentPosition();
        PointF newPen = new PointF(ptl.X, ptl.Y);

        // Both ends are turned into device coordinates and shifted by half the pen width on each
        // axis. For a pen 4 wide, a device point (100,50) becomes (102,52).
        originPen = ConvertPointToDevice(originPen);
        originPen.X += Gdi().Pen().Width / 2f;
        originPen.Y += Gdi().Pen().Width / 2f;
        newPen = ConvertPointToDevice(newPen);
        newPen.X += Gdi().Pen().Width / 2f;
        newPen.Y += Gdi().Pen().Width / 2f;

        // The native LineTo gets the untransformed logical point, which keeps the HDC's own
        // current position in step.
        bool succeeded = NativeGdi.LineTo(Gdi().Hdc(), ptl.X, ptl.Y);
        CheckLastError(succeeded);

        if (Gdi().InPath())
        {
            Gdi().Path().AddLine(originPen, newPen);
        }
        else if (Gdi().Pen() != null)
        {
            PointF[] temp = new PointF[2] { originPen, newPen };
            Owner().DrawLines(Gdi().Pen(), temp);
        }
    }

    private void EndPathRecord(IntPtr record)
    {
        bool succeeded = NativeGdi.EndPath(Gdi().Hdc());
        CheckLastError(succeeded);
        // The path is kept after the bracket closes so that a later clip record can still use it.
        // Only AbortPathRecord clears it.
        Gdi().SetInPath(false);
    }

    private void AbortPathRecord(IntPtr record)
    {
        bool succeeded = NativeGdi.AbortPath(Gdi().Hdc());
        CheckLastError(succeeded);
        GraphicsPath path = Gdi().Path();
        if (path != null)
        {
            Gdi().SetPath((GraphicsPath)null);
        }
        Gdi().SetInPath(false);
    }

    private void ApplyClipRegion(IntPtr record)
    {
        IntValue emrInstance = (IntValue)ReadStructure(record, typeof(IntValue));
        bool succeeded = NativeGdi.SelectClipPath(Gdi().Hdc(), emrInstance.Value);
        CheckLastError(succeeded);

        GraphicsPath path = Gdi().Path();
        if (path != null)
        {
            COMBINE_RGN mode = (COMBINE_RGN)emrInstance.Value;
            // GDI's RGN_AND, RGN_OR, RGN_XOR and RGN_DIFF (1–4) line up with CombineMode
            // Intersect, Union, Xor and Exclude. RGN_COPY (5) would otherwise map to Complement,
            // so it is handled on its own as Replace.
            CombineMode nm = mode == COMBINE_RGN.RGN_COPY ? CombineMode.Replace : (CombineMode)(int)mode;
            Owner().SetClip(path, nm);
        }
    }

    private void DrawPolygonRecord(IntPtr record)
    {
        TableEntry emrInstance = (TableEntry)ReadStructureFields(record, default(TableEntry));

        PointF[] points = ConvertFixedPointsToPointFs(emrInstance.Points);

        try
        {
            // Inside a path bracket the polygon is only added to the shared path; it is not drawn,
            // and no scanline bounds are recorded.
            if (Gdi().InPath())
            {
                Gdi().Path().AddPolygon(points);
                return;
            }

            GraphicsPath path = new GraphicsPath(Gdi().PolyFillMode());
            path.AddPolygon(points);

            if (Gdi().Brush() != null)
            {
                Owner().FillPath(Gdi().Brush(), path);
                // The vertical span of the polygon is recorded only when it was filled with a
                // brush.
                AddScanlineBounds(points);
            }

            if (Gdi().Pen() != null)
            {
                Color actualColor = Gdi().Pen().Color;
                // A pen with zero alpha, such as the transparent pen CreatePenObject makes for
                // PS_NULL, is not drawn.
                if (actualColor.A != 0)
                {
                    Owner().DrawPath(Gdi().Pen(), path);
                }
            }
            // Any exception thrown while building or drawing the polygon is caught and ignored, so
            // the record is skipped and replay goes on.
            path.Dispose();
        }
        catch
        {

        }
    }

    private void AddScanlineBounds(PointF[] points)
    {
        if (points == null || points.Length < 2)
        {
            return;
        }
        // Only the Y range matters. For points with Y values 10, 25 and 18 the result is start 10
        // and height 25 − 10 + 1 = 16, which counts both the top and bottom rows. Fewer than two
        // points adds nothing.
        float min = points[0].Y;
        float max = points[0].Y;
        for (int i = 1; i < points.Length; i++)
        {
            if (points[i].Y > max)
            {
                max = points[i].Y;
            }
            else if (points[i].Y < min)
            {
                min = points[i].Y;
            }
        }
        Dimensions2 bounds = new Dimensions2(min, max - min + 1f);
        Brush().Add(bounds);
    }

    /// <summary>
    /// EMR_SETICMMODE(98)
    /// Turns color management on and off.
    /// </summary>
    private void ApplyIcmMode(IntPtr record)
    {
        IntValue emrInstance = (IntValue)ReadStructure(record, typeof(IntValue));
        // The color-management mode is applied only to the native HDC.
        NativeGdi.SetICMMode(Gdi().Hdc(), emrInstance.Value);
    }
}
