/*
 * Plays back enhanced-metafile records by enumerating them through a callback that sends each
 * record type to its own handler, applying state changes both to a native GDI device context and
 * to the managed Graphics. The constructors set up a state stack, a transform-data collection and
 * a device-context wrapper sized to the metafile, in that order. The header record opens a
 * graphics container that the end-of-file record closes, so the two records bracket all drawing.
 * Save and restore records keep the native context and the Graphics transform in step. Dispose2
 * releases the device context and any owned object.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal class MetafileRecordPlayer : MetafileRecordBase
{
    /// <summary>
    /// GDI mapping-mode value passed to SetMapMode by the header handler; in anisotropic mode the
    /// window and viewport extents scale x and y independently, so later extent and origin records
    /// decide the final mapping.
    /// </summary>
    private const int MM_ANISOTROPIC = 8;

    /// <summary>
    /// Returns the type given to the public constructor; the other two constructors never assign
    /// metafileType.
    /// </summary>
    public override MetafileType GetMetafileType()
    {
        return metafileType;
    }

    private GraphicsHandle GetDeviceContext()
    {
        return deviceContext;
    }

    /// <summary>
    /// The as-cast yields null rather than throwing when the base state is not a StateStack.
    /// </summary>
    private StateStack GetGraphicsState()
    {
        return GetState() as StateStack;
    }

    /// <summary>
    /// As with the state stack, a value of any other type comes back as null instead of raising an
    /// exception.
    /// </summary>
    private ImageRegionCollection GetTransformState()
    {
        return GetTransformData() as ImageRegionCollection;
    }

    /// <summary>
    /// Each player made here gets its own state stack, transform collection and device-context
    /// wrapper, so no instances share GDI state.
    /// </summary>
    public MetafileRecordPlayer(MetafileType type, SizeF size)
    {
        this.metafileType = type;
        base.SetState(new StateStack());
        this.SetTransformData(new ImageRegionCollection());
        this.deviceContext = new GraphicsHandle(size);
    }

    /// <summary>
    /// Same setup as the public constructor except that metafileType is left unassigned.
    /// </summary>
    internal MetafileRecordPlayer(SizeF size)
    {
        base.SetState(new StateStack());
        this.SetTransformData(new ImageRegionCollection());
        this.deviceContext = new GraphicsHandle(size);
    }

    /// <summary>
    /// Creates no state stack, transform collection or device context of its own; all setup comes
    /// from the base constructor with the given context.
    /// </summary>
    internal MetafileRecordPlayer(RenderContext context) : base(context)
    {
    }

    /// <summary>
    /// Base cleanup runs first; each field is then disposed and set to null, so a repeated call
    /// skips what is already released.
    /// </summary>
    public override void Dispose2()
    {
        base.Dispose2();
        if (this.deviceContext != null)
        {
            this.deviceContext.Dispose();
            this.deviceContext = null;
        }
        if (this.ownedObject != null)
        {
            this.ownedObject.Dispose();
            this.ownedObject = null;
        }
    }

    /// <summary>
    /// PlayRecord's parameter list matches EnumerateMetafileProc, so it can be wrapped directly as
    /// the per-record callback.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc GetEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(PlayRecord);
    }

    /// <summary>
    /// Called once per record during enumeration. Some handlers read from the raw pointer, others
    /// get a managed copy of dataSize bytes made by ReadBytes. The boolean passed to the poly
    /// handlers is true for the 32-bit point records and false for the 16-bit ones.
    /// </summary>
    internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callback)
    {
        // Any exception from a handler is caught and discarded, and true is returned regardless,
        // which tells the enumeration to go on to the next record.
        try
        {
            switch (recordType)
            {
                // The header sets the mapping mode and opens the container that the EmfEof case
                // closes, so the drawing records in between are played inside that container.
                case EmfPlusRecordType.EmfHeader:
                    ApplyHeaderRecord(ReadBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfPolyBezier:
                    PolyBezier(data);
                    break;
                case EmfPlusRecordType.EmfPolygon:
                    Polygon(data);
                    break;
                case EmfPlusRecordType.EmfPolyline:
                    Polyline(data);
                    break;
                case EmfPlusRecordType.EmfPolyBezierTo:
                    PolyBezierTo(data);
                    break;
                case EmfPlusRecordType.EmfPolyLineTo:
                    PolylineTo(data);
                    break;
                case EmfPlusRecordType.EmfPolyPolyline:
                    // Passing true selects the 32-bit point layout; the 16-bit poly cases further
                    // down pass false.
                    this.DrawPolyPolyline(ReadBytes(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon:
                    this.DrawPolyPolygon(ReadBytes(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfSetWindowExtEx:
                    SetWindowExtent(data);
                    break;
                case EmfPlusRecordType.EmfSetWindowOrgEx:
                    SetWindowOrigin(data);
                    break;
                case EmfPlusRecordType.EmfSetViewportExtEx:
                    SetViewportExtent(data);
                    break;
                case EmfPlusRecordType.EmfSetViewportOrgEx:
                    SetViewportOrigin(data);
                    break;
                case EmfPlusRecordType.EmfEof:
                    FinishRecord();
                    break;
                case EmfPlusRecordType.EmfSetPixelV:
                    this.SetPixel(data);
                    break;
                case EmfPlusRecordType.EmfSetMapMode:
                    SetMapMode(data);
                    break;
                case EmfPlusRecordType.EmfSetBkMode:
                    SetBackgroundMode(data);
                    break;
                case EmfPlusRecordType.EmfSetPolyFillMode:
                    SetPolyFillMode(data);
                    break;
                case EmfPlusRecordType.EmfSetStretchBltMode:
                    SetStretchBltMode(data);
                    break;
                case EmfPlusRecordType.EmfSetTextAlign:
                    SetTextAlign(data);
                    break;
                case EmfPlusRecordType.EmfSetTextColor:
                    SetTextColor(data);
                    break;
                case EmfPlusRecordType.EmfSetBkColor:
                    SetBackgroundColor(data);
                    break;
                case EmfPlusRecordType.EmfOffsetClipRgn:
                    OffsetClipRegion(data);
                    break;
                case EmfPlusRecordType.EmfMoveToEx:
                    MoveTo(data);
                    break;
                case EmfPlusRecordType.EmfSetMetaRgn:
                    this.SetMetaRegion(data);
                    break;
                case EmfPlusRecordType.EmfExcludeClipRect:
                    ExcludeClipRect(data);
                    break;
                case EmfPlusRecordType.EmfIntersectClipRect:
                    IntersectClipRect(data);
                    break;
                case EmfPlusRecordType.EmfScaleViewportExtEx:
                    ScaleViewportExtent(data);
                    break;
                case EmfPlusRecordType.EmfScaleWindowExtEx:
                    ScaleWindowExtent(data);
                    break;
                case EmfPlusRecordType.EmfSaveDC:
                    SaveState(ReadBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfRestoreDC:
                    this.RestoreState(ReadBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfSetWorldTransform:
                    SetWorldTransform(data);
                    break;
                case EmfPlusRecordType.EmfModifyWorldTransform:
                    ModifyWorldTransform(data);
                    break;
                case EmfPlusRecordType.EmfSelectObject:
                    this.SelectObject(ReadBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfCreatePen:
                    CreatePen(data);
                    break;
                case EmfPlusRecordType.EmfCreateBrushIndirect:
                    CreateBrushIndirect(data);
                    break;
                case EmfPlusRecordType.EmfDeleteObject:
                    this.DeleteObject(ReadBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfAngleArc:
                    AngleArc(data);
                    break;
                case EmfPlusRecordType.EmfEllipse:
                    DrawEllipse(data);
                    break;
                case EmfPlusRecordType.EmfRectangle:
                    DrawRectangle(data);
                    break;
                case EmfPlusRecordType.EmfRoundRect:
                    DrawRoundRect(data);
                    break;
                case EmfPlusRecordType.EmfRoundArc:
                    // The false flag separates this case from EmfArcTo, which calls the same
                    // method with true.
                    this.DrawArc(data, false);
                    break;
                case EmfPlusRecordType.EmfChord:
                    DrawChord(data);
                    break;
                case EmfPlusRecordType.EmfPie:
                    DrawPie(data);
                    break;
                case EmfPlusRecordType.EmfLineTo:
                    LineTo(data);
                    break;
                case EmfPlusRecordType.EmfArcTo:
                    this.DrawArc(data, true);
                    break;
                case EmfPlusRecordType.EmfPolyDraw:
                    // The 16-bit variant below reaches the same method with false.
                    this.PolyDraw(ReadBytes(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfSetArcDirection:
                    SetArcDirection(data);
                    break;
                case EmfPlusRecordType.EmfSetMiterLimit:
                    SetMiterLimit(data);
                    break;
                case EmfPlusRecordType.EmfBeginPath:
                    BeginPath(data);
                    break;
                case EmfPlusRecordType.EmfEndPath:
                    EndPath(data);
                    break;
                case EmfPlusRecordType.EmfCloseFigure:
                    CloseFigure(data);
                    break;
                case EmfPlusRecordType.EmfFillPath:
                    FillPath(data);
                    break;
                case EmfPlusRecordType.EmfStrokeAndFillPath:
                    StrokeAndFillPath(data);
                    break;
                case EmfPlusRecordType.EmfStrokePath:
                    StrokePath(data);
                    break;
                case EmfPlusRecordType.EmfFlattenPath:
                    FlattenPath(data);
                    break;
                case EmfPlusRecordType.EmfWidenPath:
                    WidenPath(data);
                    break;
                case EmfPlusRecordType.EmfSelectClipPath:
                    SelectClipPath(data);
                    break;
                case EmfPlusRecordType.EmfAbortPath:
                    AbortPath(data);
                    break;
                case EmfPlusRecordType.EmfFillRgn:
                    // Region records get both the managed copy and the original pointer, so the
                    // handler can read either one.
                    this.FillRegion(ReadBytes(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfPaintRgn:
                    this.PaintRegion(ReadBytes(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfExtSelectClipRgn:
                    this.ExtSelectClipRegion(ReadBytes(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfBitBlt:
                    BitBlt(data);
                    break;
                case EmfPlusRecordType.EmfStretchBlt:
                    StretchBlt(data);
                    break;
                case EmfPlusRecordType.EmfMaskBlt:
                    MaskBlt(data);
                    break;
                case EmfPlusRecordType.EmfStretchDIBits:
                    StretchDIBits(data);
                    break;
                case EmfPlusRecordType.EmfExtCreateFontIndirect:
                    ExtCreateFontIndirect(data);
                    break;
                case EmfPlusRecordType.EmfExtTextOutA:
                    // The flag is false for the ANSI record and true for the wide-character
                    // EmfExtTextOutW record.
                    this.ExtTextOut(data, false);
                    break;
                case EmfPlusRecordType.EmfExtTextOutW:
                    this.ExtTextOut(data, true);
                    break;
                case EmfPlusRecordType.EmfPolyBezier16:
                    PolyBezier16(data);
                    break;
                case EmfPlusRecordType.EmfPolygon16:
                    Polygon16(data);
                    break;
                case EmfPlusRecordType.EmfPolyline16:
                    Polyline16(data);
                    break;
                case EmfPlusRecordType.EmfPolyBezierTo16:
                    PolyBezierTo16(data);
                    break;
                case EmfPlusRecordType.EmfPolylineTo16:
                    PolylineTo16(data);
                    break;
                case EmfPlusRecordType.EmfPolyPolyline16:
                    this.DrawPolyPolygon(ReadBytes(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon16:
                    this.DrawPolyPolygon(ReadBytes(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfPolyDraw16:
                    this.PolyDraw(ReadBytes(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                    CreateDibPatternBrush(data);
                    break;
                case EmfPlusRecordType.EmfExtCreatePen:
                    ExtCreatePen(data);
                    break;
                case EmfPlusRecordType.EmfSetIcmMode:
                    SetIcmMode(data);
                    break;
                case EmfPlusRecordType.EmfAlphaBlend:
                    AlphaBlend(data);
                    break;
                case EmfPlusRecordType.EmfSetLayout:
                    this.SetLayout(data);
                    break;
                // These records are accepted but change nothing. A record type that matches no
                // case at all also leaves the switch unhandled, and both still return true.
                case EmfPlusRecordType.EmfSetBrushOrgEx:
                case EmfPlusRecordType.EmfSetMapperFlags:
                case EmfPlusRecordType.EmfSetROP2:
                case EmfPlusRecordType.EmfSetColorAdjustment:
                case EmfPlusRecordType.EmfSelectPalette:
                case EmfPlusRecordType.EmfCreatePalette:
                case EmfPlusRecordType.EmfSetPaletteEntries:
                case EmfPlusRecordType.EmfResizePalette:
                case EmfPlusRecordType.EmfRealizePalette:
                case EmfPlusRecordType.EmfExtFloodFill:
                case EmfPlusRecordType.EmfReserved069:
                case EmfPlusRecordType.EmfGdiComment:
                case EmfPlusRecordType.EmfFrameRgn:
                case EmfPlusRecordType.EmfInvertRgn:
                case EmfPlusRecordType.EmfPlgBlt:
                case EmfPlusRecordType.EmfSetDIBitsToDevice:
                case EmfPlusRecordType.EmfCreateMonoBrush:
                case EmfPlusRecordType.EmfPolyTextOutA:
                case EmfPlusRecordType.EmfPolyTextOutW:
                case EmfPlusRecordType.EmfCreateColorSpace:
                case EmfPlusRecordType.EmfSetColorSpace:
                case EmfPlusRecordType.EmfDeleteColorSpace:
                case EmfPlusRecordType.EmfGlsRecord:
                case EmfPlusRecordType.EmfGlsBoundedRecord:
                case EmfPlusRecordType.EmfPixelFormat:
                case EmfPlusRecordType.EmfDrawEscape:
                case EmfPlusRecordType.EmfExtEscape:
                case EmfPlusRecordType.EmfStartDoc:
                case EmfPlusRecordType.EmfSmallTextOut:
                case EmfPlusRecordType.EmfForceUfiMapping:
                case EmfPlusRecordType.EmfNamedEscpae:
                case EmfPlusRecordType.EmfColorCorrectPalette:
                case EmfPlusRecordType.EmfSetIcmProfileA:
                case EmfPlusRecordType.EmfSetIcmProfileW:
                    // unneeded records
                    break;
            }
        }
        catch (Exception)
        {
        }
        return true;
    }

    /// <summary>
    /// Reads two rectangles from the start of the record. The first gives the bounds whose origin
    /// is used; the second is read only to advance the offset, and its value is dropped. The window
    /// origin is set to the truncated X and Y, and the previous origin filled in by GDI is not
    /// used. For bounds at (-10, 5) the origin becomes (-10, 5) and the Graphics is translated by
    /// (11, 6), because each translation is the absolute coordinate plus one, so -10 and 10 both
    /// translate by 11.
    /// </summary>
    private void ApplyHeaderRecord(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int offset = 0;
        System.Drawing.RectangleF rectangleF = Bounds2.ToRectangleF(ReadRectangle(data, ref offset));
        Bounds2.ToRectangleF(ReadRectangle(data, ref offset));
        GdiNative.SetMapMode(this.GetDeviceContext().GetHdc(), MM_ANISOTROPIC);
        DevicePoint previousOrigin = default(DevicePoint);
        int x = (int)rectangleF.X;
        int y = (int)rectangleF.Y;
        GdiNative.SetWindowOrgEx(this.GetDeviceContext().GetHdc(), x, y, ref previousOrigin);
        // The container is opened before the empty-origin check, so EmfEof finds a container to
        // close even when no translation is applied.
        this.GetGraphics().BeginContainer();
        PointF location = rectangleF.Location;
        float offsetX = Math.Abs(location.X);
        float offsetY = Math.Abs(location.Y);
        // At location (0, 0) playback keeps the transform unchanged; any other location appends
        // the offset after the existing transform.
        if (location == PointF.Empty)
        {
            return;
        }
        this.GetGraphics().TranslateTransform(offsetX + 1f, offsetY + 1f, MatrixOrder.Append);
    }

    /// <summary>
    /// Pairs with the BeginContainer call made by ApplyHeaderRecord.
    /// </summary>
    private void FinishRecord()
    {
        this.GetGraphics().EndContainer();
    }

    /// <summary>
    /// The record bytes are only checked for null and never read. The native context is saved
    /// first, then the current Graphics transform is handed to the handle before its Save call.
    /// </summary>
    private void SaveState(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        GdiNative.SaveDC(this.GetDeviceContext().GetHdc());
        this.GetDeviceContext().SetState(this.GetGraphics().GetTransform());
        this.GetDeviceContext().Save();
    }

    /// <summary>
    /// The first four bytes hold the saved-context index passed to RestoreDC. A record shorter than
    /// four bytes makes BitConverter throw, and PlayRecord swallows that exception.
    /// </summary>
    private void RestoreState(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int nSavedDC = System.BitConverter.ToInt32(data, 0);
        GdiNative.RestoreDC(this.GetDeviceContext().GetHdc(), nSavedDC);
        // The managed transform is reset from the snapshot stored by SaveState, so the native and
        // managed sides return to the same saved point.
        this.GetGraphics().SetTransform(this.GetDeviceContext().GetSavedTransform());
        // The handle receives the same index given to RestoreDC, keeping its own saved states
        // aligned with the native context.
        this.GetDeviceContext().SetState(nSavedDC);
    }

    /// <summary>
    /// The limit is set on the native context first, and CheckResult then checks the returned flag.
    /// Only after that, and only when a pen is selected, is the pen's MiterLimit set to the scaled
    /// value; without a selected pen only the native context changes.
    /// </summary>
    private void SetMiterLimit(IntPtr data)
    {
        System.Type recordType = typeof(MiterLimitRecord);
        MiterLimitRecord miterLimitRecord = (MiterLimitRecord)ReadStructure(data, recordType);
        float previousLimit;
        bool flag = GdiNative.SetMiterLimit(this.GetDeviceContext().GetHdc(), miterLimitRecord.MiterLimit, out previousLimit);
        MetafileRecordBase.CheckResult(flag);
        if (this.GetDeviceContext().GetPen() != null)
        {
            this.GetDeviceContext().GetPen().MiterLimit = this.ScaleLength((float)miterLimitRecord.MiterLimit);
        }
    }

    /// <summary>
    /// Reads the record as a GlyphMetrics structure, from which the rotation angle is computed and
    /// stored before UpdateTransform refreshes the managed side. The same Transform field and Mode
    /// are then applied to the native context, so the managed update has already happened when
    /// CheckResult checks the native result.
    /// </summary>
    private void ModifyWorldTransform(IntPtr data)
    {
        System.Type recordType = typeof(GlyphMetrics);
        GlyphMetrics transformRecord = (GlyphMetrics)ReadStructure(data, recordType);
        this.rotationAngle = ComputeAngleDegrees(transformRecord);
        this.UpdateTransform();
        bool flag = GdiNative.ModifyWorldTransform(this.GetDeviceContext().GetHdc(), ref transformRecord.Transform, (int)transformRecord.Mode);
        MetafileRecordBase.CheckResult(flag);
    }
}
