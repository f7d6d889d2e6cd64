/*
 * Plays back the records of an enhanced metafile onto a graphics canvas while mirroring selected
 * state into a native GDI device context. The enumeration callback returned by EnumerateProc sends
 * each record to PlayRecord, which dispatches on the record type to a handler that reads either
 * the raw record pointer or a byte array built from it. The header record sets up the mapping
 * mode, the window origin and an initial canvas save, and the end-of-file record restores that
 * save, so these two must bracket the drawing records. Save and restore records keep the native
 * DC, the canvas graphics state and the saved objects in step through the shared Surface. Dispose
 * releases the device context and any owned resource after the base class.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal partial class EmfPlayer : EmfRecordBase
{
    /// <summary>
    /// Passed to GdiNative.SetMapMode when the header is applied, so later window and viewport
    /// extent records are scaled independently on each axis.
    /// </summary>
    private const int MapModeAnisotropic = 8;

    /// <summary>
    /// Only the public constructor assigns metafileType; an instance built with the internal
    /// size-only or context constructor reports the field's default value.
    /// </summary>
    public override MetafileType MetafileKind
    {
        get { return metafileType; }
    }

    private DeviceContext Surface
    {
        get { return deviceContext; }
    }

    /// <summary>
    /// Uses an "as" cast, so this is null whenever the current pen object is not a PenHandle.
    /// </summary>
    private PenHandle PenObject
    {
        get { return GetCurrentPen() as PenHandle; }
    }

    /// <summary>
    /// Uses an "as" cast, so this is null whenever the current brush object is not a BrushHandle.
    /// </summary>
    private BrushHandle BrushObject
    {
        get { return GetCurrentBrush() as BrushHandle; }
    }

    /// <summary>
    /// Installs a default pen and brush before the DeviceContext is created, so the current pen and
    /// brush are never unset before the first record arrives.
    /// </summary>
    public EmfPlayer(MetafileType type, SizeF size)
    {
        metafileType = type;
        base.SetCurrentPen(new PenHandle());
        SetCurrentBrush(new BrushHandle());
        deviceContext = new DeviceContext(size);
    }

    /// <summary>
    /// Same setup as the public constructor except that metafileType is not assigned.
    /// </summary>
    internal EmfPlayer(SizeF size)
    {
        base.SetCurrentPen(new PenHandle());
        SetCurrentBrush(new BrushHandle());
        deviceContext = new DeviceContext(size);
    }

    /// <summary>
    /// Hands the context to the base class; no pen, brush or DeviceContext is created here, so
    /// deviceContext stays unset unless the base assigns it.
    /// </summary>
    internal EmfPlayer(PdfGraphicsContext context) : base(context)
    {
    }

    /// <summary>
    /// The base is disposed first, then each owned object; every field is nulled after disposal, so
    /// a second call skips them.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        if (deviceContext != null)
        {
            deviceContext.Dispose();
            deviceContext = null;
        }
        if (ownedResource != null)
        {
            ownedResource.Dispose();
            ownedResource = null;
        }
    }

    /// <summary>
    /// GDI+ invokes this delegate once per record during Graphics.EnumerateMetafile.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc EnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(PlayRecord);
    }

    /// <summary>
    /// Every record type not listed falls through with no action. Any exception thrown by a handler
    /// is caught and discarded, and the method always returns true, which tells GDI+ to keep
    /// enumerating, so one failing record does not stop playback of the rest.
    /// </summary>
    internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callback)
    {
        try
        {
            switch (recordType)
            {
                case EmfPlusRecordType.EmfHeader:
                    // The header handler reads its two rectangles from a byte array built from the
                    // pointer and dataSize, not from the raw pointer.
                    ApplyHeader(ReadRecordData(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfPolyBezier:
                    DrawPolyBezier(data);
                    break;
                case EmfPlusRecordType.EmfPolygon:
                    FillPolygonPath(data);
                    break;
                case EmfPlusRecordType.EmfPolyline:
                    DrawLinesPath(data);
                    break;
                case EmfPlusRecordType.EmfPolyBezierTo:
                    DrawPolyBezierTo(data);
                    break;
                case EmfPlusRecordType.EmfPolyLineTo:
                    DrawPolyline(data);
                    break;
                case EmfPlusRecordType.EmfPolyPolyline:
                    // The boolean passed to DrawPathFigures, DrawPolyPath and DrawPolyPoints is
                    // true for the 32-bit point records and false for their 16-bit variants below.
                    DrawPathFigures(ReadRecordData(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon:
                    DrawPolyPath(ReadRecordData(data, dataSize), true);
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
                    // Pops the canvas state pushed by ApplyHeader; a file with no header record
                    // would call Restore with no matching Save.
                    FinishDraw();
                    break;
                case EmfPlusRecordType.EmfSetPixelV:
                    DrawPenMark(data);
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
                    SetStretchMode(data);
                    break;
                case EmfPlusRecordType.EmfSetTextAlign:
                    SetTextAlignment(data);
                    break;
                case EmfPlusRecordType.EmfSetTextColor:
                    SetBrushColor(data);
                    break;
                case EmfPlusRecordType.EmfSetBkColor:
                    SetTextColor(data);
                    break;
                case EmfPlusRecordType.EmfOffsetClipRgn:
                    SetViewportOrigin2(data);
                    break;
                case EmfPlusRecordType.EmfMoveToEx:
                    MoveToPoint(data);
                    break;
                case EmfPlusRecordType.EmfSetMetaRgn:
                    SetMetaRegion(data);
                    break;
                case EmfPlusRecordType.EmfExcludeClipRect:
                    DrawRectangle(data);
                    break;
                case EmfPlusRecordType.EmfIntersectClipRect:
                    DrawRectangleBounds(data);
                    break;
                case EmfPlusRecordType.EmfScaleViewportExtEx:
                    ScaleViewportExtent(data);
                    break;
                case EmfPlusRecordType.EmfScaleWindowExtEx:
                    ScaleWindowExtent(data);
                    break;
                case EmfPlusRecordType.EmfSaveDC:
                    SaveState(ReadRecordData(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfRestoreDC:
                    RestoreState(ReadRecordData(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfSetWorldTransform:
                    ApplyWorldTransform2(data);
                    break;
                case EmfPlusRecordType.EmfModifyWorldTransform:
                    ApplyWorldTransform(data);
                    break;
                case EmfPlusRecordType.EmfSelectObject:
                    SelectObject(ReadRecordData(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfCreatePen:
                    CreateSimplePen(data);
                    break;
                case EmfPlusRecordType.EmfCreateBrushIndirect:
                    CreateBrush(data);
                    break;
                case EmfPlusRecordType.EmfDeleteObject:
                    DeleteObject(ReadRecordData(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfAngleArc:
                    DrawAngleArc(data);
                    break;
                case EmfPlusRecordType.EmfEllipse:
                    DrawEllipse(data);
                    break;
                case EmfPlusRecordType.EmfRectangle:
                    DrawRectangleShape(data);
                    break;
                case EmfPlusRecordType.EmfRoundRect:
                    DrawRoundRectangle(data);
                    break;
                case EmfPlusRecordType.EmfRoundArc:
                    // The flag is false for this record and true for ArcTo.
                    DrawArc(data, false);
                    break;
                case EmfPlusRecordType.EmfChord:
                    DrawChord(data);
                    break;
                case EmfPlusRecordType.EmfPie:
                    DrawPie(data);
                    break;
                case EmfPlusRecordType.EmfLineTo:
                    DrawLineTo(data);
                    break;
                case EmfPlusRecordType.EmfArcTo:
                    DrawArc(data, true);
                    break;
                case EmfPlusRecordType.EmfPolyDraw:
                    DrawPolyPoints(ReadRecordData(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfSetArcDirection:
                    SetArcDirection(data);
                    break;
                case EmfPlusRecordType.EmfSetMiterLimit:
                    ApplyMiterLimit(data);
                    break;
                case EmfPlusRecordType.EmfBeginPath:
                    BeginPathBracket(data);
                    break;
                case EmfPlusRecordType.EmfEndPath:
                    EndPathBracket(data);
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
                    AbortPathBracket(data);
                    break;
                case EmfPlusRecordType.EmfFillRgn:
                    FillRegionWithBrush(ReadRecordData(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfPaintRgn:
                    FillRegionData(ReadRecordData(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfExtSelectClipRgn:
                    SelectClipRegion(ReadRecordData(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfBitBlt:
                    DrawBitBlt(data);
                    break;
                case EmfPlusRecordType.EmfStretchBlt:
                    DrawStretchBlt(data);
                    break;
                case EmfPlusRecordType.EmfMaskBlt:
                    DrawMaskBlt(data);
                    break;
                case EmfPlusRecordType.EmfStretchDIBits:
                    DrawStretchDIBits(data);
                    break;
                case EmfPlusRecordType.EmfExtCreateFontIndirect:
                    ApplyFont(data);
                    break;
                case EmfPlusRecordType.EmfExtTextOutA:
                    // The flag is false for the ANSI text record and true for the wide-character
                    // record.
                    DrawText(data, false);
                    break;
                case EmfPlusRecordType.EmfExtTextOutW:
                    DrawText(data, true);
                    break;
                case EmfPlusRecordType.EmfPolyBezier16:
                    DrawBezierPath(data);
                    break;
                case EmfPlusRecordType.EmfPolygon16:
                    PaintPolygon(data);
                    break;
                case EmfPlusRecordType.EmfPolyline16:
                    DrawPolyLinesPath(data);
                    break;
                case EmfPlusRecordType.EmfPolyBezierTo16:
                    DrawPolyBezierFromPoints(data);
                    break;
                case EmfPlusRecordType.EmfPolylineTo16:
                    DrawPolylineFromPoints(data);
                    break;
                case EmfPlusRecordType.EmfPolyPolyline16:
                    DrawPolyPath(ReadRecordData(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon16:
                    DrawPolyPath(ReadRecordData(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfPolyDraw16:
                    DrawPolyPoints(ReadRecordData(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                    DrawBitmap(data);
                    break;
                case EmfPlusRecordType.EmfExtCreatePen:
                    CreatePen(data);
                    break;
                case EmfPlusRecordType.EmfSetIcmMode:
                    SetIcmMode(data);
                    break;
                case EmfPlusRecordType.EmfAlphaBlend:
                    PaintBitmap(data);
                    break;
                case EmfPlusRecordType.EmfSetLayout:
                    SetLayoutMode(data);
                    break;
            }
        }
        catch (Exception)
        {
        }
        return true;
    }

    private void ApplyHeader(byte[] header)
    {
        if (header == null)
        {
            throw new ArgumentNullException(nameof(header));
        }
        int offset = 0;
        // The first rectangle in the header is the bounds used below. The second is read only so
        // that the offset advances past it, and its value is discarded.
        RectangleF bounds = RawRect.ToRectangle(ReadRect(header, ref offset));
        RawRect.ToRectangle(ReadRect(header, ref offset));
        // Anisotropic mode is set before the window origin so that the origin is interpreted under
        // the mapping mode that the rest of the metafile expects.
        GdiNative.SetMapMode(Surface.GetHandle(), MapModeAnisotropic);
        DevicePoint previousOrigin = default(DevicePoint);
        // The bounds are truncated to integers for the native call; the previous origin written
        // back is not used.
        GdiNative.SetWindowOrgEx(Surface.GetHandle(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
        // This save is paired with the Restore in FinishDraw.
        GetCanvas().Save();
        PointF location = bounds.Location;
        // The absolute values are taken, so bounds whose origin is negative or positive both shift
        // the drawing toward positive coordinates. For example, bounds at (-10, 5) give a
        // translation of (11, 6).
        float offsetX = Math.Abs(location.X);
        float offsetY = Math.Abs(location.Y);
        // When the bounds start exactly at the origin, no translation is added, not even the
        // one-unit margin.
        if (location != PointF.Empty)
        {
            // MatrixOrder.Append applies this shift after any transform already on the canvas.
            GetCanvas().TranslateTransform(offsetX + 1f, offsetY + 1f, MatrixOrder.Append);
        }
    }

    private void FinishDraw()
    {
        GetCanvas().Restore();
    }

    /// <summary>
    /// The record contents are not read; only a non-null array is required. The native SaveDC, the
    /// canvas GraphicsState (stored through SetStateLevel) and the selected objects are all saved
    /// together so that RestoreState can unwind them as one step.
    /// </summary>
    private void SaveState(byte[] record)
    {
        if (record == null)
        {
            throw new ArgumentNullException(nameof(record));
        }
        GdiNative.SaveDC(Surface.GetHandle());
        Surface.SetStateLevel(GetCanvas().SaveGraphicsState());
        Surface.SaveObjects();
    }

    private void RestoreState(byte[] record)
    {
        if (record == null)
        {
            throw new ArgumentNullException(nameof(record));
        }
        // The first four bytes of the record hold the saved-state index passed to RestoreDC; under
        // GDI rules a negative value counts back from the current state.
        int savedIndex = BitConverter.ToInt32(record, 0);
        GdiNative.RestoreDC(Surface.GetHandle(), savedIndex);
        // The canvas is restored from the state held by Surface, not from savedIndex, while the
        // native DC uses the index.
        GetCanvas().RestoreGraphicsState(Surface.GetSavedState());
        // Records the restored index as the current level in Surface.
        Surface.SetStateLevel(savedIndex);
    }

    private void ApplyMiterLimit(IntPtr record)
    {
        PenSettings settings = (PenSettings)ReadStructure(record, typeof(PenSettings));
        float previousLimit;
        // The native DC takes the limit as given, while the managed pen below gets the limit
        // converted from logical to device units along the X axis.
        bool result = GdiNative.SetMiterLimit(Surface.GetHandle(), settings.Limit, out previousLimit);
        // CheckResult is called before the managed pen is updated, so the pen keeps its old limit
        // if that check throws.
        EmfRecordBase.CheckResult(result);
        // Only an existing pen is updated; when Surface has no pen, the limit is applied to the
        // native DC alone.
        if (Surface.GetPen() != null)
        {
            Surface.GetPen().MiterLimit = LogicalToDeviceX((float)settings.Limit);
        }
    }

    private void ApplyWorldTransform(IntPtr record)
    {
        TextMatrix transform = (TextMatrix)ReadStructure(record, typeof(TextMatrix));
        // worldTransform is replaced by the record's matrix, and the mode is used only by the
        // native call below.
        worldTransform = ToMatrix(transform);
        // The canvas gets the transform before the native DC does, so the canvas is already
        // updated even if the native call then fails its check.
        ApplyTransform();
        bool result = GdiNative.ModifyWorldTransform(Surface.GetHandle(), ref transform.Matrix, (int)transform.Mode);
        EmfRecordBase.CheckResult(result);
    }
}
