/*
 * Replays an enhanced metafile one record at a time, keeping a native GDI device context and a
 * drawing surface in step. The size-based constructors set up a HandleTable, an ImageRegionList
 * and a GdiContext for the canvas size. CreateEnumerateProc hands PlayRecord to GDI+ metafile
 * enumeration, which calls it once per record. PlayRecord sends each record type to a handler,
 * passing either the raw pointer or the record read into a byte array. Handlers update the device
 * context from GetGdiContext() and, where needed, the surface from ooo(). ReleaseResources
 * disposes the context when playback is finished.
 */
using LanvoDex.Actions;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal partial class MetafileCanvas : DataSizes
{
    /// <summary>
    /// Returns the type stored by the public constructor; with the other constructors ooz keeps its
    /// default value.
    /// </summary>
    public override MetafileType __n6b51d431df5d7f141cbececc()
    {
        return ooz;
    }

    /// <summary>
    /// Holds the context built by the size-based constructors; the source-based constructor doesn't
    /// create one in its body.
    /// </summary>
    private GdiContext GetGdiContext()
    {
        return ooy;
    }

    /// <summary>
    /// The `as` cast gives null when oop() holds something other than a HandleTable, so callers
    /// must handle null.
    /// </summary>
    private HandleTable GetBrushHandle()
    {
        return oop() as HandleTable;
    }

    /// <summary>
    /// Gives null through `as` when ooq() isn't an ImageRegionList.
    /// </summary>
    private ImageRegionList GetPathHandle()
    {
        return ooq() as ImageRegionList;
    }

    /// <summary>
    /// Fills the same tables as the internal size constructor and also records the metafile type
    /// that __n6b51d431df5d7f141cbececc() returns.
    /// </summary>
    public MetafileCanvas(MetafileType metafileType, SizeF size)
    {
        ooz = metafileType;
        base.__n4a44dc15364204a80fe80e90(new HandleTable());
        oor(new ImageRegionList());
        ooy = new GdiContext(size);
    }

    /// <summary>
    /// Leaves ooz at its default and builds the handle table, region list and GDI context for the
    /// given size.
    /// </summary>
    internal MetafileCanvas(SizeF size)
    {
        base.__n4a44dc15364204a80fe80e90(new HandleTable());
        oor(new ImageRegionList());
        ooy = new GdiContext(size);
    }

    /// <summary>
    /// Delegates everything to the base constructor and creates no GdiContext here, which is why
    /// ReleaseResources checks ooy for null.
    /// </summary>
    internal MetafileCanvas(MetafileSource source)
        : base(source)
    {
    }

    /// <summary>
    /// Releases base resources first, then the context and opb; nulling each after Dispose keeps a
    /// second call from disposing it again.
    /// </summary>
    public override void ReleaseResources()
    {
        base.ReleaseResources();
        if (ooy != null)
        {
            ooy.Dispose();
            ooy = null;
        }
        if (opb != null)
        {
            opb.Dispose();
            opb = null;
        }
    }

    /// <summary>
    /// GDI+ invokes this delegate once for every record it enumerates.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(PlayRecord);
    }

    /// <summary>
    /// Dispatches one record by type; unlisted types are ignored. Any exception from a handler is
    /// caught and dropped, and true is returned regardless, so enumeration goes on to the next
    /// record.
    /// </summary>
    internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        try
        {
            switch (recordType)
            {
                case EmfPlusRecordType.EmfHeader:
                    // The header handler needs a byte array, so the record is read from the
                    // pointer first.
                    BeginWmfPlayback(ReadBytesFromPointer(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfPolyBezier:
                    oqd(data);
                    break;
                case EmfPlusRecordType.EmfPolygon:
                    oqf(data);
                    break;
                case EmfPlusRecordType.EmfPolyline:
                    oqg(data);
                    break;
                case EmfPlusRecordType.EmfPolyBezierTo:
                    oqi(data);
                    break;
                case EmfPlusRecordType.EmfPolyLineTo:
                    oqk(data);
                    break;
                case EmfPlusRecordType.EmfPolyPolyline:
                    __n4fc82b26aecb47d2868c4efb(ReadBytesFromPointer(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon:
                    // For the PolyPolygon and PolyDraw pairs, the 32-bit record passes true and
                    // its 16-bit counterpart passes false to the same overload.
                    __n6b51d431df5d7f141cbececc(ReadBytesFromPointer(data, dataSize), true);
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
                    // End of file: closes the surface work begun by vmj() in the header handler.
                    FinishPlayback();
                    break;
                case EmfPlusRecordType.EmfSetPixelV:
                    PlayDrawLine(data);
                    break;
                case EmfPlusRecordType.EmfSetMapMode:
                    SetMapMode(data);
                    break;
                case EmfPlusRecordType.EmfSetBkMode:
                    oqs(data);
                    break;
                case EmfPlusRecordType.EmfSetPolyFillMode:
                    SetPolyFillMode(data);
                    break;
                case EmfPlusRecordType.EmfSetStretchBltMode:
                    PlayStretchMode(data);
                    break;
                case EmfPlusRecordType.EmfSetTextAlign:
                    oqt(data);
                    break;
                case EmfPlusRecordType.EmfSetTextColor:
                    oqu(data);
                    break;
                case EmfPlusRecordType.EmfSetBkColor:
                    oqv(data);
                    break;
                case EmfPlusRecordType.EmfOffsetClipRgn:
                    oqm(data);
                    break;
                case EmfPlusRecordType.EmfMoveToEx:
                    MoveToPoint(data);
                    break;
                case EmfPlusRecordType.EmfSetMetaRgn:
                    PlaySetMetaRegion(data);
                    break;
                case EmfPlusRecordType.EmfExcludeClipRect:
                    oqn(data);
                    break;
                case EmfPlusRecordType.EmfIntersectClipRect:
                    oqo(data);
                    break;
                case EmfPlusRecordType.EmfScaleViewportExtEx:
                    ScaleViewportExtent(data);
                    break;
                case EmfPlusRecordType.EmfScaleWindowExtEx:
                    ScaleWindowExtent(data);
                    break;
                case EmfPlusRecordType.EmfSaveDC:
                    // Save and restore both take the record as bytes; RestoreState reads its first
                    // int from them.
                    SaveState(ReadBytesFromPointer(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfRestoreDC:
                    RestoreState(ReadBytesFromPointer(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfSetWorldTransform:
                    oqw(data);
                    break;
                case EmfPlusRecordType.EmfModifyWorldTransform:
                    ApplyWorldTransform(data);
                    break;
                case EmfPlusRecordType.EmfSelectObject:
                    SelectObject(ReadBytesFromPointer(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfCreatePen:
                    oqx(data);
                    break;
                case EmfPlusRecordType.EmfCreateBrushIndirect:
                    SelectBrush(data);
                    break;
                case EmfPlusRecordType.EmfDeleteObject:
                    DeleteObjectRecord(ReadBytesFromPointer(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfAngleArc:
                    oqy(data);
                    break;
                case EmfPlusRecordType.EmfEllipse:
                    oqz(data);
                    break;
                case EmfPlusRecordType.EmfRectangle:
                    ora(data);
                    break;
                case EmfPlusRecordType.EmfRoundRect:
                    orb(data);
                    break;
                case EmfPlusRecordType.EmfRoundArc:
                    // RoundArc and ArcTo go to the pointer overload with opposite flags, not to
                    // the byte-array overload that PolyPolyline uses.
                    __n4fc82b26aecb47d2868c4efb(data, false);
                    break;
                case EmfPlusRecordType.EmfChord:
                    orc(data);
                    break;
                case EmfPlusRecordType.EmfPie:
                    ord(data);
                    break;
                case EmfPlusRecordType.EmfLineTo:
                    LineToPoint(data);
                    break;
                case EmfPlusRecordType.EmfArcTo:
                    __n4fc82b26aecb47d2868c4efb(data, true);
                    break;
                case EmfPlusRecordType.EmfPolyDraw:
                    __n4a44dc15364204a80fe80e90(ReadBytesFromPointer(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfSetArcDirection:
                    oqp(data);
                    break;
                case EmfPlusRecordType.EmfSetMiterLimit:
                    ApplyMiterLimit(data);
                    break;
                case EmfPlusRecordType.EmfBeginPath:
                    BeginPathRecord(data);
                    break;
                case EmfPlusRecordType.EmfEndPath:
                    EndPathRecord(data);
                    break;
                case EmfPlusRecordType.EmfCloseFigure:
                    ore(data);
                    break;
                case EmfPlusRecordType.EmfFillPath:
                    orf(data);
                    break;
                case EmfPlusRecordType.EmfStrokeAndFillPath:
                    org(data);
                    break;
                case EmfPlusRecordType.EmfStrokePath:
                    orh(data);
                    break;
                case EmfPlusRecordType.EmfFlattenPath:
                    oqq(data);
                    break;
                case EmfPlusRecordType.EmfWidenPath:
                    oqr(data);
                    break;
                case EmfPlusRecordType.EmfSelectClipPath:
                    SelectClipRegion(data);
                    break;
                case EmfPlusRecordType.EmfAbortPath:
                    AbortPathRecord(data);
                    break;
                case EmfPlusRecordType.EmfFillRgn:
                    // The region records pass both the byte copy and the raw pointer to their
                    // overloads.
                    __n6b51d431df5d7f141cbececc(ReadBytesFromPointer(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfPaintRgn:
                    __n4fc82b26aecb47d2868c4efb(ReadBytesFromPointer(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfExtSelectClipRgn:
                    __n4a44dc15364204a80fe80e90(ReadBytesFromPointer(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfBitBlt:
                    PlayStretchRecord(data);
                    break;
                case EmfPlusRecordType.EmfStretchBlt:
                    PlayBitmapExRecord(data);
                    break;
                case EmfPlusRecordType.EmfMaskBlt:
                    PlayDrawImageRecord(data);
                    break;
                case EmfPlusRecordType.EmfStretchDIBits:
                    PlayBitmapRecord(data);
                    break;
                case EmfPlusRecordType.EmfExtCreateFontIndirect:
                    PlayFontRecord(data);
                    break;
                case EmfPlusRecordType.EmfExtTextOutA:
                    // Both text-output variants share one handler; the flag is false for the A
                    // record and true for the W record.
                    PlayTextRecord(data, false);
                    break;
                case EmfPlusRecordType.EmfExtTextOutW:
                    PlayTextRecord(data, true);
                    break;
                case EmfPlusRecordType.EmfPolyBezier16:
                    oqe(data);
                    break;
                case EmfPlusRecordType.EmfPolygon16:
                    FillPolygon(data);
                    break;
                case EmfPlusRecordType.EmfPolyline16:
                    oqh(data);
                    break;
                case EmfPlusRecordType.EmfPolyBezierTo16:
                    oqj(data);
                    break;
                case EmfPlusRecordType.EmfPolylineTo16:
                    oql(data);
                    break;
                case EmfPlusRecordType.EmfPolyPolyline16:
                    __n6b51d431df5d7f141cbececc(ReadBytesFromPointer(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon16:
                    __n6b51d431df5d7f141cbececc(ReadBytesFromPointer(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfPolyDraw16:
                    __n4a44dc15364204a80fe80e90(ReadBytesFromPointer(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                    PlayTextureBrushRecord(data);
                    break;
                case EmfPlusRecordType.EmfExtCreatePen:
                    SelectPen(data);
                    break;
                case EmfPlusRecordType.EmfSetIcmMode:
                    SetIcmMode(data);
                    break;
                case EmfPlusRecordType.EmfAlphaBlend:
                    oqc(data);
                    break;
                case EmfPlusRecordType.EmfSetLayout:
                    __n6b51d431df5d7f141cbececc(data);
                    break;
            }
        }
        catch (Exception)
        {
        }
        return true;
    }

    /// <summary>
    /// Starts playback from the header: reads two rectangles, aligns the device window origin with
    /// the first one's corner, then offsets the surface so the drawing begins near its top-left.
    /// </summary>
    private void BeginWmfPlayback(byte[] data)
    {
        if (data == null)
        {
            // A null header can't be parsed; this is caught by PlayRecord like any other handler
            // failure.
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        int offset = 0;
        // Both reads share offset through ref, so the second rectangle is read from where the
        // first one ended; only the first is kept as bounds.
        RectangleF bounds = RectConverter.anis(__n4a44dc15364204a80fe80e90(data, ref offset));
        RectConverter.anis(__n4a44dc15364204a80fe80e90(data, ref offset));
        GdiApi.SetMapMode(GetGdiContext().aboq(), 8);
        DevicePoint previousOrigin = default(DevicePoint);
        // The origin is truncated to ints, so a bounds corner at (10.7, 3.2) sets the window
        // origin to (10, 3).
        GdiApi.SetWindowOrgEx(GetGdiContext().aboq(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
        ooo().vmj();
        PointF location = bounds.Location;
        float offsetX = Math.Abs(location.X);
        float offsetY = Math.Abs(location.Y);
        // Any nonzero corner moves the surface by its absolute coordinates plus one. For example,
        // (-20, 5) appends a translation of (21, 6), and (0, 7) still appends (1, 8).
        if (location != PointF.Empty)
        {
            ooo().vlf(offsetX + 1f, offsetY + 1f, MatrixOrder.Append);
        }
    }

    /// <summary>
    /// Pairs with ooo().vmj() in BeginWmfPlayback.
    /// </summary>
    private void FinishPlayback()
    {
        ooo().vmk();
    }

    /// <summary>
    /// Saves the native DC, then stores the value from ooo().vmh() in the context so RestoreState
    /// can reapply it via abor().
    /// </summary>
    private void SaveState(byte[] data)
    {
        if (data == null)
        {
            // The record's bytes are only checked for null and not otherwise read.
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        GdiApi.SaveDC(GetGdiContext().aboq());
        GetGdiContext().abos(ooo().vmh());
        GetGdiContext().abpj();
    }

    /// <summary>
    /// Restores the native DC using the first four bytes of the record, then reapplies the value
    /// kept by SaveState to the surface.
    /// </summary>
    private void RestoreState(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        // BitConverter reads in machine byte order and throws if the record has fewer than four
        // bytes.
        int savedState = BitConverter.ToInt32(data, 0);
        GdiApi.RestoreDC(GetGdiContext().aboq(), savedState);
        ooo().vlf(GetGdiContext().abor());
        // Stores the restore argument through abos, the same setter SaveState used for the surface
        // value.
        GetGdiContext().abos(savedState);
    }

    /// <summary>
    /// Sets the miter limit on the native DC, then copies the same limit, passed through ope, to
    /// the context's abov() object when one exists.
    /// </summary>
    private void ApplyMiterLimit(IntPtr data)
    {
        MiterLimitRecord record = (MiterLimitRecord)ReadStructure(data, typeof(MiterLimitRecord));
        float previousLimit;
        bool result = GdiApi.SetMiterLimit(GetGdiContext().aboq(), record.angx, out previousLimit);
        // The GDI call's success flag goes to the base static helper.
        DataSizes.__n4a44dc15364204a80fe80e90(result);
        if (GetGdiContext().abov() != null)
        {
            GetGdiContext().abov().MiterLimit = ope((float)record.angx);
        }
    }

    /// <summary>
    /// Computes the rotation angle into opa and runs opf() before changing the native world
    /// transform. The transform is applied with the record's angy value, combined using the mode in
    /// angz.
    /// </summary>
    private void ApplyWorldTransform(IntPtr data)
    {
        WorldTransformRecord record = (WorldTransformRecord)ReadStructure(data, typeof(WorldTransformRecord));
        opa = GetAngleDegrees(record);
        opf();
        bool result = GdiApi.ModifyWorldTransform(GetGdiContext().aboq(), ref record.angy, (int)record.angz);
        DataSizes.__n4a44dc15364204a80fe80e90(result);
    }
}
