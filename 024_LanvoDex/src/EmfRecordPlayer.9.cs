/*
 * Plays classic EMF records onto a GDI+ Graphics context and mirrors much of the drawing state
 * onto a native GDI device context. CreateEnumerateProc wraps PlayRecord as the delegate that
 * Graphics.EnumerateMetafile calls for each record. PlayRecord switches on the record type and
 * passes the raw record pointer, a byte array from ReadBytes, or both to a handler, and it accepts
 * many record types without doing anything. The header record sets the window origin and the base
 * translation. Save and restore records keep the native DC and the Graphics state in step through
 * the shared DeviceContext, and the end-of-file record flushes the Graphics. Dispose2 releases the
 * device context and the owned resource after the base cleanup.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Actions;

internal partial class EmfRecordPlayer : EmfPlayerBase
{
    /// <summary>
    /// Returns the type passed to the public constructor; the other two constructors never assign
    /// metafileType, so it keeps the enum's default value.
    /// </summary>
    public override MetafileType MetafileType
    {
        get
        {
            return metafileType;
        }
    }

    /// <summary>
    /// Returns the deviceContext field, which handlers use to reach the native HDC and the pen and
    /// state bookkeeping; the GraphicsContext constructor does not assign it, and Dispose2 sets it
    /// to null.
    /// </summary>
    private DeviceContext GetDeviceContext
    {
        get
        {
            return deviceContext;
        }
    }

    /// <summary>
    /// The as-cast gives null when the current pen object is not a PenResource, so callers must
    /// check for null before using the result.
    /// </summary>
    private PenResource GetPenResource
    {
        get
        {
            return GetPenObject() as PenResource;
        }
    }

    /// <summary>
    /// Like GetPenResource, this gives null when the current brush object is some other type.
    /// </summary>
    private BrushResource GetBrushResource
    {
        get
        {
            return GetBrushObject() as BrushResource;
        }
    }

    /// <summary>
    /// Makes a fresh PenResource and BrushResource the current objects before any record plays, and
    /// sizes the device context to the output size.
    /// </summary>
    public EmfRecordPlayer(MetafileType type, SizeF size)
    {
        metafileType = type;
        SetPenObject(new PenResource());
        SetBrushObject(new BrushResource());
        deviceContext = new DeviceContext(size);
    }

    /// <summary>
    /// Does the same set-up as the public constructor but leaves metafileType unset.
    /// </summary>
    internal EmfRecordPlayer(SizeF size)
    {
        SetPenObject(new PenResource());
        SetBrushObject(new BrushResource());
        deviceContext = new DeviceContext(size);
    }

    /// <summary>
    /// All state comes through the base from the supplied context; this constructor creates no pen,
    /// brush or device context.
    /// </summary>
    internal EmfRecordPlayer(GraphicsContext context) : base(context)
    {
    }

    /// <summary>
    /// The base cleanup runs first. Each field is set to null after it is disposed, so a second
    /// call skips it instead of disposing it twice.
    /// </summary>
    public override void Dispose2()
    {
        base.Dispose2();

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

    protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        // PlayRecord matches the EnumerateMetafileProc signature, so GDI+ calls it once per record
        // during enumeration.
        return new Graphics.EnumerateMetafileProc(PlayRecord);
    }

    /// <summary>
    /// Returning true tells GDI+ to continue with the next record. Every path returns true,
    /// including the catch, so a record whose handler throws is skipped and playback goes on with
    /// the records after it.
    /// </summary>
    internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        try
        {
            switch (recordType)
            {
                case EmfPlusRecordType.EmfHeader:
                {
                    // The header is passed as a byte array so that ApplyHeaderViewport can walk
                    // through it with a running offset.
                    ApplyHeaderViewport(ReadBytes(data, dataSize));
                    break;
                }

                case EmfPlusRecordType.EmfPolyBezier:
                {
                    PlayPolyBezier(data);
                    break;
                }

                case EmfPlusRecordType.EmfPolygon:
                {
                    PlayPolygon(data);
                    break;
                }

                case EmfPlusRecordType.EmfPolyline:
                {
                    PlayPolyline(data);
                    break;
                }

                case EmfPlusRecordType.EmfPolyBezierTo:
                {
                    PlayPolyBezierTo(data);
                    break;
                }

                case EmfPlusRecordType.EmfPolyLineTo:
                {
                    PlayPolylineTo(data);
                    break;
                }

                case EmfPlusRecordType.EmfPolyPolyline:
                {
                    // The 32-bit poly-poly records pass true as the flag, and the 16-bit forms
                    // further down pass false.
                    PlayPolyPolyline(ReadBytes(data, dataSize), true);
                    break;
                }

                case EmfPlusRecordType.EmfPolyPolygon:
                {
                    PlayPolyPolygon(ReadBytes(data, dataSize), true);
                    break;
                }

                case EmfPlusRecordType.EmfSetWindowExtEx:
                {
                    SetWindowExtent(data);
                    break;
                }

                case EmfPlusRecordType.EmfSetWindowOrgEx:
                {
                    SetWindowOrigin(data);
                    break;
                }

                case EmfPlusRecordType.EmfSetViewportExtEx:
                {
                    SetViewportExtent(data);
                    break;
                }

                case EmfPlusRecordType.EmfSetViewportOrgEx:
                {
                    SetViewportOrigin(data);
                    break;
                }

                // Brush-origin records are consumed with no effect. Every empty case in this
                // switch works the same way: the record is accepted and ignored.
                case EmfPlusRecordType.EmfSetBrushOrgEx:
                {
                    break;
                }

                case EmfPlusRecordType.EmfEof:
                {
                    // At end of file, pending GDI+ drawing is flushed to the target.
                    FinishFrame();
                    break;
                }

                case EmfPlusRecordType.EmfSetPixelV:
                {
                    PlayDrawLine(data);
                    break;
                }

                case EmfPlusRecordType.EmfSetMapperFlags:
                {
                    break;
                }

                case EmfPlusRecordType.EmfSetMapMode:
                {
                    SetMapModeRecord(data);
                    break;
                }

                case EmfPlusRecordType.EmfSetBkMode:
                {
                    SetBackgroundMode(data);
                    break;
                }

                case EmfPlusRecordType.EmfSetPolyFillMode:
                {
                    SetPolygonFillMode(data);
                    break;
                }

                case EmfPlusRecordType.EmfSetROP2:
                {
                    break;
                }

                case EmfPlusRecordType.EmfSetStretchBltMode:
                {
                    PlaySetStretchMode(data);
                    break;
                }

                case EmfPlusRecordType.EmfSetTextAlign:
                {
                    SetTextAlignment(data);
                    break;
                }

                case EmfPlusRecordType.EmfSetColorAdjustment:
                {
                    break;
                }

                case EmfPlusRecordType.EmfSetTextColor:
                {
                    SetBackgroundColor(data);
                    break;
                }

                case EmfPlusRecordType.EmfSetBkColor:
                {
                    SetTextColor(data);
                    break;
                }

                case EmfPlusRecordType.EmfOffsetClipRgn:
                {
                    OffsetClipRegion(data);
                    break;
                }

                case EmfPlusRecordType.EmfMoveToEx:
                {
                    MoveToPoint(data);
                    break;
                }

                case EmfPlusRecordType.EmfSetMetaRgn:
                {
                    PlaySetMetaRgn(data);
                    break;
                }

                case EmfPlusRecordType.EmfExcludeClipRect:
                {
                    ExcludeClipRectangle(data);
                    break;
                }

                case EmfPlusRecordType.EmfIntersectClipRect:
                {
                    IntersectClipRectangle(data);
                    break;
                }

                case EmfPlusRecordType.EmfScaleViewportExtEx:
                {
                    ScaleViewportExtent(data);
                    break;
                }

                case EmfPlusRecordType.EmfScaleWindowExtEx:
                {
                    ScaleWindowExtent(data);
                    break;
                }

                case EmfPlusRecordType.EmfSaveDC:
                {
                    // Save and restore get the record as bytes; RestoreState reads its index from
                    // the first four bytes.
                    SaveState(ReadBytes(data, dataSize));
                    break;
                }

                case EmfPlusRecordType.EmfRestoreDC:
                {
                    RestoreState(ReadBytes(data, dataSize));
                    break;
                }

                case EmfPlusRecordType.EmfSetWorldTransform:
                {
                    SetWorldTransform(data);
                    break;
                }

                case EmfPlusRecordType.EmfModifyWorldTransform:
                {
                    ModifyWorldTransformRecord(data);
                    break;
                }

                case EmfPlusRecordType.EmfSelectObject:
                {
                    // Object selection and deletion take the byte-array form of the record, while
                    // object creation below takes the raw pointer.
                    SelectObjectRecord(ReadBytes(data, dataSize));
                    break;
                }

                case EmfPlusRecordType.EmfCreatePen:
                {
                    SetPen(data);
                    break;
                }

                case EmfPlusRecordType.EmfCreateBrushIndirect:
                {
                    CreateBrushRecord(data);
                    break;
                }

                case EmfPlusRecordType.EmfDeleteObject:
                {
                    DeleteObjectRecord(ReadBytes(data, dataSize));
                    break;
                }

                case EmfPlusRecordType.EmfAngleArc:
                {
                    DrawArc(data);
                    break;
                }

                case EmfPlusRecordType.EmfEllipse:
                {
                    DrawEllipse(data);
                    break;
                }

                case EmfPlusRecordType.EmfRectangle:
                {
                    DrawRectangle(data);
                    break;
                }

                case EmfPlusRecordType.EmfRoundRect:
                {
                    DrawRoundRect(data);
                    break;
                }

                case EmfPlusRecordType.EmfRoundArc:
                {
                    // RoundArc and ArcTo share DrawArcPath; the flag is false here and true for
                    // ArcTo.
                    DrawArcPath(data, false);
                    break;
                }

                case EmfPlusRecordType.EmfChord:
                {
                    DrawChord(data);
                    break;
                }

                case EmfPlusRecordType.EmfPie:
                {
                    DrawPie(data);
                    break;
                }

                case EmfPlusRecordType.EmfSelectPalette:
                {
                    break;
                }

                case EmfPlusRecordType.EmfCreatePalette:
                {
                    break;
                }

                case EmfPlusRecordType.EmfSetPaletteEntries:
                {
                    break;
                }

                case EmfPlusRecordType.EmfResizePalette:
                {
                    break;
                }

                case EmfPlusRecordType.EmfRealizePalette:
                {
                    break;
                }

                case EmfPlusRecordType.EmfExtFloodFill:
                {
                    break;
                }

                case EmfPlusRecordType.EmfLineTo:
                {
                    DrawLineTo(data);
                    break;
                }

                case EmfPlusRecordType.EmfArcTo:
                {
                    DrawArcPath(data, true);
                    break;
                }

                case EmfPlusRecordType.EmfPolyDraw:
                {
                    // PolyDraw passes true as the flag here, and PolyDraw16 further down passes
                    // false.
                    PlayPolyDraw(ReadBytes(data, dataSize), true);
                    break;
                }

                case EmfPlusRecordType.EmfSetArcDirection:
                {
                    SetArcDirection(data);
                    break;
                }

                case EmfPlusRecordType.EmfSetMiterLimit:
                {
                    SetMiterLimitRecord(data);
                    break;
                }

                case EmfPlusRecordType.EmfBeginPath:
                {
                    BeginPathRecord(data);
                    break;
                }

                case EmfPlusRecordType.EmfEndPath:
                {
                    EndPathRecord(data);
                    break;
                }

                case EmfPlusRecordType.EmfCloseFigure:
                {
                    CloseFigure2(data);
                    break;
                }

                case EmfPlusRecordType.EmfFillPath:
                {
                    FillPath(data);
                    break;
                }

                case EmfPlusRecordType.EmfStrokeAndFillPath:
                {
                    StrokeAndFillPath(data);
                    break;
                }

                case EmfPlusRecordType.EmfStrokePath:
                {
                    PlayFillMode(data);
                    break;
                }

                case EmfPlusRecordType.EmfFlattenPath:
                {
                    FlattenPath(data);
                    break;
                }

                case EmfPlusRecordType.EmfWidenPath:
                {
                    WidenPath(data);
                    break;
                }

                case EmfPlusRecordType.EmfSelectClipPath:
                {
                    ExtendClipRegion(data);
                    break;
                }

                case EmfPlusRecordType.EmfAbortPath:
                {
                    AbortPathRecord(data);
                    break;
                }

                case EmfPlusRecordType.EmfReserved069:
                {
                    break;
                }

                case EmfPlusRecordType.EmfGdiComment:
                {
                    break;
                }

                case EmfPlusRecordType.EmfFillRgn:
                {
                    // Region records pass their handlers both the byte array and the original
                    // pointer.
                    FillRegion(ReadBytes(data, dataSize), data);
                    break;
                }

                case EmfPlusRecordType.EmfFrameRgn:
                {
                    break;
                }

                case EmfPlusRecordType.EmfInvertRgn:
                {
                    break;
                }

                case EmfPlusRecordType.EmfPaintRgn:
                {
                    PaintRegion(ReadBytes(data, dataSize), data);
                    break;
                }

                case EmfPlusRecordType.EmfExtSelectClipRgn:
                {
                    ApplyRegionRecord(ReadBytes(data, dataSize), data);
                    break;
                }

                case EmfPlusRecordType.EmfBitBlt:
                {
                    PlayStretchBlt(data);
                    break;
                }

                case EmfPlusRecordType.EmfStretchBlt:
                {
                    PlayMaskBlt(data);
                    break;
                }

                case EmfPlusRecordType.EmfMaskBlt:
                {
                    PlayDrawImage(data);
                    break;
                }

                case EmfPlusRecordType.EmfPlgBlt:
                {
                    break;
                }

                case EmfPlusRecordType.EmfSetDIBitsToDevice:
                {
                    break;
                }

                case EmfPlusRecordType.EmfStretchDIBits:
                {
                    PlayBitBlt(data);
                    break;
                }

                case EmfPlusRecordType.EmfExtCreateFontIndirect:
                {
                    PlayCreateFont(data);
                    break;
                }

                case EmfPlusRecordType.EmfExtTextOutA:
                {
                    // The ANSI and wide text-out records share one handler; the flag is false for
                    // the A form and true for the W form.
                    PlayExtTextOut(data, false);
                    break;
                }

                case EmfPlusRecordType.EmfExtTextOutW:
                {
                    PlayExtTextOut(data, true);
                    break;
                }

                case EmfPlusRecordType.EmfPolyBezier16:
                {
                    PlayPolyBezier16(data);
                    break;
                }

                case EmfPlusRecordType.EmfPolygon16:
                {
                    FillPolygonRecord(data);
                    break;
                }

                case EmfPlusRecordType.EmfPolyline16:
                {
                    PlayPolyline16(data);
                    break;
                }

                case EmfPlusRecordType.EmfPolyBezierTo16:
                {
                    PlayPolyBezierTo16(data);
                    break;
                }

                case EmfPlusRecordType.EmfPolylineTo16:
                {
                    PlayPolylineTo16(data);
                    break;
                }

                case EmfPlusRecordType.EmfPolyPolyline16:
                {
                    PlayPolyPolygon(ReadBytes(data, dataSize), false);
                    break;
                }

                case EmfPlusRecordType.EmfPolyPolygon16:
                {
                    PlayPolyPolygon(ReadBytes(data, dataSize), false);
                    break;
                }

                case EmfPlusRecordType.EmfPolyDraw16:
                {
                    PlayPolyDraw(ReadBytes(data, dataSize), false);
                    break;
                }

                case EmfPlusRecordType.EmfCreateMonoBrush:
                {
                    break;
                }

                case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                {
                    PlayCreateBrush(data);
                    break;
                }

                case EmfPlusRecordType.EmfExtCreatePen:
                {
                    ApplyPenRecord(data);
                    break;
                }

                case EmfPlusRecordType.EmfPolyTextOutA:
                {
                    break;
                }

                case EmfPlusRecordType.EmfPolyTextOutW:
                {
                    break;
                }

                case EmfPlusRecordType.EmfSetIcmMode:
                {
                    SetIcmModeRecord(data);
                    break;
                }

                case EmfPlusRecordType.EmfCreateColorSpace:
                {
                    break;
                }

                case EmfPlusRecordType.EmfSetColorSpace:
                {
                    break;
                }

                case EmfPlusRecordType.EmfDeleteColorSpace:
                {
                    break;
                }

                case EmfPlusRecordType.EmfGlsRecord:
                {
                    break;
                }

                case EmfPlusRecordType.EmfGlsBoundedRecord:
                {
                    break;
                }

                case EmfPlusRecordType.EmfPixelFormat:
                {
                    break;
                }

                case EmfPlusRecordType.EmfDrawEscape:
                {
                    break;
                }

                case EmfPlusRecordType.EmfExtEscape:
                {
                    break;
                }

                case EmfPlusRecordType.EmfStartDoc:
                {
                    break;
                }

                case EmfPlusRecordType.EmfSmallTextOut:
                {
                    break;
                }

                case EmfPlusRecordType.EmfForceUfiMapping:
                {
                    break;
                }

                case EmfPlusRecordType.EmfNamedEscpae:
                {
                    break;
                }

                case EmfPlusRecordType.EmfColorCorrectPalette:
                {
                    break;
                }

                case EmfPlusRecordType.EmfSetIcmProfileA:
                {
                    break;
                }

                case EmfPlusRecordType.EmfSetIcmProfileW:
                {
                    break;
                }

                case EmfPlusRecordType.EmfAlphaBlend:
                {
                    PlayAlphaBlend(data);
                    break;
                }

                case EmfPlusRecordType.EmfSetLayout:
                {
                    PlaySetLayout(data);
                    break;
                }
            }
        }
        catch
        {
            // An exception from any handler is swallowed here and reported as success, so
            // enumeration is not stopped.
            return true;
        }

        return true;
    }

    /// <summary>
    /// Reads two rectangles from the start of the header. The first becomes the bounds; the second
    /// is read only to move the offset past it.
    /// </summary>
    private void ApplyHeaderViewport(byte[] header)
    {
        if (header == null)
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 8));

        int offset = 0;
        // ReadRectangle advances offset, so the order of these two calls decides which rectangle
        // is used as the bounds.
        RectangleF bounds = RectangleConverter.ToRectangleF(ReadRectangle(header, ref offset));
        RectangleConverter.ToRectangleF(ReadRectangle(header, ref offset));
        GdiNative.SetMapMode(GetDeviceContext.GetHdc(), 8);
        PointConverter previousOrigin = default(PointConverter);

        // The native window origin is the top-left of the bounds cut to int. previousOrigin
        // receives the old origin and is not read afterwards.
        GdiNative.SetWindowOrgEx(GetDeviceContext.GetHdc(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
        // The Graphics transform is reset, then the same top-left is appended as a translation.
        // For bounds at (10.7, 20) the context ends with a pure translation of (10.7, 20), while
        // the native origin gets (10, 20) because of the int casts above.
        GetContext().ResetTransform();
        PointF location = bounds.Location;
        // When the bounds start at the origin, the transform is left as the identity from the
        // reset.
        if (location != PointF.Empty)
        {
            GetContext().TranslateTransform(location.X, location.Y, MatrixOrder.Append);
        }
    }

    private void FinishFrame()
    {
        GetContext().Flush();
    }

    private void SaveState(byte[] record)
    {
        // The array is checked only for null here; its content is not read.
        if (record == null)
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 1));

        // The native DC is saved first. The token from Graphics.Save is then stored on the
        // DeviceContext before PushState, so RestoreState can later unwind both sides together.
        GdiNative.SaveDC(GetDeviceContext.GetHdc());
        GetDeviceContext.SetStateId(GetContext().Save());
        GetDeviceContext.PushState();
    }

    private void RestoreState(byte[] record)
    {
        if (record == null)
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 5));

        // Reads the first four bytes in machine byte order. A record shorter than four bytes makes
        // ToInt32 throw, and PlayRecord's catch then skips the record.
        int savedIndex = BitConverter.ToInt32(record, 0);
        // The native restore uses the index from the record, while the Graphics restore uses the
        // token stored by the most recent SaveState. The record's index then replaces that stored
        // token.
        GdiNative.RestoreDC(GetDeviceContext.GetHdc(), savedIndex);
        GetContext().Restore(GetDeviceContext.GetStateId());
        GetDeviceContext.SetStateId(savedIndex);
    }

    private void SetMiterLimitRecord(IntPtr record)
    {
        // The record is read as a MiterLimitRecord structure straight from the unmanaged pointer.
        MiterLimitRecord miterLimit = (MiterLimitRecord)ReadStructure(record, typeof(MiterLimitRecord));
        float oldLimit;
        // The limit is applied to the native DC first, and CheckResult handles a false return from
        // the call.
        bool result = GdiNative.SetMiterLimit(GetDeviceContext.GetHdc(), miterLimit.Limit, out oldLimit);
        EmfPlayerBase.CheckResult(result);

        // If no pen is current, only the native DC receives the limit.
        if (GetDeviceContext.GetPen() == null)
            return;

        // The pen's miter limit goes through ScaleWidth, the same scaling used for widths, before
        // it is assigned.
        GetDeviceContext.GetPen().MiterLimit = ScaleWidth((float)miterLimit.Limit);
    }

    private void ModifyWorldTransformRecord(IntPtr record)
    {
        // The AngleInfo read here feeds both sides: its angle drives the GDI+ rotation, and its
        // matrix and mode go to the native call.
        AngleInfo transform = (AngleInfo)ReadStructure(record, typeof(AngleInfo));
        // The rotation is stored and UpdateTransform runs before the native call, so the GDI+ side
        // changes even when CheckResult then rejects the native result.
        rotationAngle = GetAngleDegrees(transform);
        UpdateTransform();
        // The matrix is passed by reference, and the mode is cast to int for the native signature.
        bool result = GdiNative.ModifyWorldTransform(GetDeviceContext.GetHdc(), ref transform.Transform, (int)transform.Mode);
        EmfPlayerBase.CheckResult(result);
    }

    /// <summary>
    /// Set only by the public constructor and read back through the MetafileType property.
    /// </summary>
    private MetafileType metafileType;
}
