/*
 * Plays back an enhanced metafile by acting as the GDI+ enumeration callback. `PlayRecord`
 * receives each record and sends it by type to a handler. The handler either changes shared state
 * or draws: the `DeviceContext` in `oqn`, the current pen and brush objects, and the object
 * returned by `oqd()`. The constructors that take a page size build that device context and the
 * default pen and brush, and the header record then sets the window mapping. `SaveDC`/`RestoreDC`
 * records keep GDI and the `oqd()` state in step, and the EOF record calls `oqd().vmq()`.
 * `ReleaseResources` disposes the device context, after which handlers that reach it no longer
 * have one.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.Actions;

internal partial class MetafilePlayer : RecordRendererBase
{
    /// <summary>
    /// Returns `oqo`, which only the public constructor assigns; the other two constructors leave
    /// it at the value it already has.
    /// </summary>
    public override MetafileType GetMetafileType()
    {
        return oqo;
    }

    /// <summary>
    /// Gives handlers the `oqn` device context. This is null after `ReleaseResources`, and this
    /// method does not create one when the instance was built from a canvas.
    /// </summary>
    private DeviceContext DeviceContextProperty()
    {
        return oqn;
    }

    /// <summary>
    /// Casts the result of `oqe()` with `as`, so callers get null rather than an exception when
    /// that object is not a `PenState`.
    /// </summary>
    private PenState ActivePen()
    {
        return oqe() as PenState;
    }

    /// <summary>
    /// Same pattern as `ActivePen`: the result of `oqf()` is returned only if it is a `BrushState`,
    /// otherwise null.
    /// </summary>
    private BrushState ActiveBrush()
    {
        return oqf() as BrushState;
    }

    /// <summary>
    /// Records the metafile type first, then installs a fresh default pen through the base method
    /// and a fresh default brush through `oqg`. Finally it creates the device context for the page
    /// size, so record handlers that call `DeviceContextProperty()` have a context to use.
    /// </summary>
    public MetafilePlayer(MetafileType metafileType, SizeF pageSize)
    {
        oqo = metafileType;
        base.__n4a44dc15364204a80fe80e90(new PenState());
        oqg(new BrushState());
        oqn = new DeviceContext(pageSize);
    }

    /// <summary>
    /// Same setup as the public constructor except that `oqo` is not assigned, so `GetMetafileType`
    /// returns whatever value that field already holds.
    /// </summary>
    internal MetafilePlayer(SizeF pageSize)
    {
        base.__n4a44dc15364204a80fe80e90(new PenState());
        oqg(new BrushState());
        oqn = new DeviceContext(pageSize);
    }

    /// <summary>
    /// Passes the canvas to the base constructor; this constructor itself creates no
    /// `DeviceContext`, pen or brush state.
    /// </summary>
    internal MetafilePlayer(PdfGraphicsCanvas canvas)
        : base(canvas)
    {
    }

    /// <summary>
    /// Base resources are released first, then `oqn` and `oqq` are each disposed only when non-null
    /// and set to null afterwards. A second call therefore does not dispose either object twice.
    /// </summary>
    public override void ReleaseResources()
    {
        base.ReleaseResources();
        if (oqn != null)
        {
            oqn.Dispose();
            oqn = null;
        }
        if (oqq != null)
        {
            oqq.Dispose();
            oqq = null;
        }
    }

    /// <summary>
    /// Hands `PlayRecord` to the base class as the delegate GDI+ invokes for every metafile record
    /// during enumeration.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateMetafileCallback()
    {
        return PlayRecord;
    }

    /// <summary>
    /// Dispatches one record. Some handlers take the raw `data` pointer, others the byte array
    /// produced by `ReadBytes(data, dataSize)`. Types listed with only a `break`, such as palette,
    /// color-space and escape records, are ignored exactly like types that have no case at all. The
    /// `flags` and `callbackData` arguments are not used here.
    /// </summary>
    internal bool PlayRecord(global::System.Drawing.Imaging.EmfPlusRecordType recordType, int flags, int dataSize, global::System.IntPtr data, global::System.Drawing.Imaging.PlayRecordCallback callbackData)
    {
        // Any exception thrown by a handler is caught and discarded. One malformed record, a null
        // byte array or a disposed device context therefore skips only that record and playback
        // goes on.
        try
        {
            switch (recordType)
            {
                // The header is handled like any other record, so the window mapping is only set
                // if GDI+ delivers this record before the drawing records that depend on it.
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfHeader:
                    SetupMetafileMapping(ReadBytes(data, dataSize));
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezier:
                    ors(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfPolygon:
                    oru(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfPolyline:
                    orv(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezierTo:
                    orx(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfPolyLineTo:
                    orz(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolyline:
                    __n4fc82b26aecb47d2868c4efb(ReadBytes(data, dataSize), true);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolygon:
                    // The `true` here and the `false` for `EmfPolyPolygon16` let the shared
                    // handler tell the 32-bit-coordinate record from its 16-bit form.
                    __n6b51d431df5d7f141cbececc(ReadBytes(data, dataSize), true);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetWindowExtEx:
                    ore(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetWindowOrgEx:
                    ord(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetViewportExtEx:
                    org(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetViewportOrgEx:
                    orf(data);
                    break;
                // Recognised but deliberately ignored: the record is consumed with no state
                // change.
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetBrushOrgEx:
                    break;
                // End of the record stream; `oqd().vmq()` is called once here.
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfEof:
                    EndOfRecords();
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetPixelV:
                    DrawPenLineRecord(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetMapperFlags:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetMapMode:
                    orc(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetBkMode:
                    osh(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetPolyFillMode:
                    orb(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetROP2:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetStretchBltMode:
                    SetStretchModeRecord(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetTextAlign:
                    osi(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetColorAdjustment:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetTextColor:
                    osj(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetBkColor:
                    osk(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfOffsetClipRgn:
                    osb(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfMoveToEx:
                    ork(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetMetaRgn:
                    ClearMetaRegion(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfExcludeClipRect:
                    osc(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfIntersectClipRect:
                    osd(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfScaleViewportExtEx:
                    orh(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfScaleWindowExtEx:
                    ori(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSaveDC:
                    // Save and restore both take the byte-array form; `RestoreState` needs at
                    // least four bytes, otherwise `BitConverter` throws and the catch below drops
                    // the record.
                    SaveState(ReadBytes(data, dataSize));
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfRestoreDC:
                    RestoreState(ReadBytes(data, dataSize));
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetWorldTransform:
                    osl(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfModifyWorldTransform:
                    ApplyWorldTransform(data);
                    break;
                // Selection and deletion of objects both go through overloads that take only the
                // record bytes, matching on argument types rather than on names.
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSelectObject:
                    __n4fc82b26aecb47d2868c4efb(ReadBytes(data, dataSize));
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfCreatePen:
                    osm(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfCreateBrushIndirect:
                    ora(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfDeleteObject:
                    __n4a44dc15364204a80fe80e90(ReadBytes(data, dataSize));
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfAngleArc:
                    osn(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfEllipse:
                    oso(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfRectangle:
                    osp(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfRoundRect:
                    osq(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfRoundArc:
                    __n4fc82b26aecb47d2868c4efb(data, false);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfChord:
                    osr(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfPie:
                    oss(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSelectPalette:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfCreatePalette:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetPaletteEntries:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfResizePalette:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfRealizePalette:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfExtFloodFill:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfLineTo:
                    orl(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfArcTo:
                    __n4fc82b26aecb47d2868c4efb(data, true);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfPolyDraw:
                    // The `true`/`false` argument again separates this 32-bit record from
                    // `EmfPolyDraw16` below.
                    __n4a44dc15364204a80fe80e90(ReadBytes(data, dataSize), true);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetArcDirection:
                    ose(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetMiterLimit:
                    SetMiterLimit(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfBeginPath:
                    orj(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfEndPath:
                    orm(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfCloseFigure:
                    ost(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfFillPath:
                    osu(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfStrokeAndFillPath:
                    osv(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfStrokePath:
                    osw(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfFlattenPath:
                    osf(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfWidenPath:
                    osg(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSelectClipPath:
                    oro(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfAbortPath:
                    orn(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfReserved069:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfGdiComment:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfFillRgn:
                    __n6b51d431df5d7f141cbececc(ReadBytes(data, dataSize), data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfFrameRgn:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfInvertRgn:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfPaintRgn:
                    __n4fc82b26aecb47d2868c4efb(ReadBytes(data, dataSize), data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfExtSelectClipRgn:
                    __n4a44dc15364204a80fe80e90(ReadBytes(data, dataSize), data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfBitBlt:
                    oqr(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfStretchBlt:
                    oqs(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfMaskBlt:
                    DrawImageRecord(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfPlgBlt:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetDIBitsToDevice:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfStretchDIBits:
                    osx(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfExtCreateFontIndirect:
                    SelectFontRecord(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfExtTextOutA:
                    // The `bool` selects between the ANSI form (`false`) and the wide-character
                    // form (`true`) of the text record.
                    DrawTextRecord(data, false);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfExtTextOutW:
                    DrawTextRecord(data, true);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezier16:
                    ort(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfPolygon16:
                    orp(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfPolyline16:
                    orw(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezierTo16:
                    ory(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfPolylineTo16:
                    osa(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolyline16:
                    __n6b51d431df5d7f141cbececc(ReadBytes(data, dataSize), false);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolygon16:
                    __n6b51d431df5d7f141cbececc(ReadBytes(data, dataSize), false);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfPolyDraw16:
                    __n4a44dc15364204a80fe80e90(ReadBytes(data, dataSize), false);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfCreateMonoBrush:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                    FillPatternBrushRecord(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfExtCreatePen:
                    oqz(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfPolyTextOutA:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfPolyTextOutW:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetIcmMode:
                    orq(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfCreateColorSpace:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetColorSpace:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfDeleteColorSpace:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfGlsRecord:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfGlsBoundedRecord:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfPixelFormat:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfDrawEscape:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfExtEscape:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfStartDoc:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSmallTextOut:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfForceUfiMapping:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfNamedEscpae:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfColorCorrectPalette:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetIcmProfileA:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetIcmProfileW:
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfAlphaBlend:
                    orr(data);
                    break;
                case global::System.Drawing.Imaging.EmfPlusRecordType.EmfSetLayout:
                    // `EmfSetLayout` goes to the overload that takes only the pointer.
                    __n6b51d431df5d7f141cbececc(data);
                    break;
            }
        }
        catch (Exception)
        {
        }

        // Returning `true` tells GDI+ to keep enumerating, whether the record was handled, ignored
        // or threw.
        return true;
    }

    /// <summary>
    /// Reads the first rectangle in the header as the metafile bounds. It then puts the GDI device
    /// context into a fixed mapping mode with its window origin at the bounds' corner, resets the
    /// `oqd()` state with `vmp()` and, if the corner is not at the origin, calls `vll` with offsets
    /// derived from it.
    /// </summary>
    private void SetupMetafileMapping(byte[] header)
    {
        if (header == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }

        int offset = 0;
        // The header is read sequentially through `offset`, which is passed by `ref`;
        // `RecordReader.amug` turns each read value into a `RectangleF`.
        RectangleF bounds = RecordReader.amug(__n4a44dc15364204a80fe80e90(header, ref offset));
        // The second rectangle is read and its value discarded; only `bounds` drives the mapping
        // below.
        _ = RecordReader.amug(__n4a44dc15364204a80fe80e90(header, ref offset));
        // The mapping mode is set before the window origin, on the handle returned by `abks()`.
        GdiApi.SetMapMode(DeviceContextProperty().abks(), 8);
        NativePoint lpPoint = default(NativePoint);
        // The casts to `int` truncate toward zero. For bounds at (-10.5, 3.7), the window origin
        // becomes (-10, 3). The previous origin written to `lpPoint` is not used.
        GdiApi.SetWindowOrgEx(DeviceContextProperty().abks(), (int)bounds.X, (int)bounds.Y, ref lpPoint);
        // `vmp()` is called before the optional `vll` call below, so that call is applied after
        // it.
        oqd().vmp();
        PointF location = bounds.Location;
        // Absolute values are used, so a corner at (-10.5, 3.7) and one at (10.5, -3.7) both
        // produce the arguments (11.5, 4.7) below.
        float num = Math.Abs(location.X);
        float num2 = Math.Abs(location.Y);
        // A corner exactly at (0, 0) skips the call entirely, so the `+1` offsets are never
        // applied in that case.
        if (location != PointF.Empty)
        {
            // `MatrixOrder.Append` is passed with each component's absolute value plus one.
            oqd().vll(num + 1f, num2 + 1f, System.Drawing.Drawing2D.MatrixOrder.Append);
        }
    }

    private void EndOfRecords()
    {
        oqd().vmq();
    }

    /// <summary>
    /// The record's contents are not read; only the null check depends on it.
    /// </summary>
    private void SaveState(byte[] record)
    {
        if (record == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }

        // GDI saves its own device-context state first, and then the value from `oqd().vmn()` is
        // stored in the device context with `abku` before `abll()` is called. `RestoreState` later
        // reads a stored value back through `abkt()`.
        GdiApi.SaveDC(DeviceContextProperty().abks());
        DeviceContextProperty().abku(oqd().vmn());
        DeviceContextProperty().abll();
    }

    /// <summary>
    /// The first 32-bit integer of the record is the saved-state argument. It goes to GDI
    /// `RestoreDC` unchanged, and afterwards the `oqd()` state is reapplied from the device
    /// context, which keeps the two in step.
    /// </summary>
    private void RestoreState(byte[] record)
    {
        if (record == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }

        // `BitConverter.ToInt32` reads four bytes at offset 0; a record shorter than four bytes
        // throws `ArgumentException`.
        int num = BitConverter.ToInt32(record, 0);
        GdiApi.RestoreDC(DeviceContextProperty().abks(), num);
        // `abkt()` is read after `RestoreDC` and handed to `oqd().vll`, so the `oqd()` state
        // follows the restored context.
        oqd().vll(DeviceContextProperty().abkt());
        // The restore argument itself, not the value read back, is stored with `abku`.
        DeviceContextProperty().abku(num);
    }

    /// <summary>
    /// Marshals the record into a `MiterLimitRecord` and gives its limit to GDI. The same limit is
    /// also copied onto the object returned by `abkx()` after converting it with
    /// `LogicalToDeviceX`.
    /// </summary>
    private void SetMiterLimit(global::System.IntPtr record)
    {
        global::System.Type typeFromHandle = typeof(MiterLimitRecord);
        MiterLimitRecord miterLimitRecord = (MiterLimitRecord)(object)ReadStructure(record, typeFromHandle);
        // The old limit returned by GDI is not used; only the success flag is kept and passed to
        // the base class's static method on the next line.
        bool miterLimitSet = GdiApi.SetMiterLimit(DeviceContextProperty().abks(), miterLimitRecord.amsl, out float oldLimit);
        RecordRendererBase.__n4a44dc15364204a80fe80e90(miterLimitSet);
        // `abkx()` may return null, in which case only the GDI miter limit changes.
        if (DeviceContextProperty().abkx() != null)
        {
            // The limit is converted as an X distance from logical to device units before being
            // assigned to `MiterLimit`.
            DeviceContextProperty().abkx().MiterLimit = LogicalToDeviceX((float)miterLimitRecord.amsl);
        }
    }

    /// <summary>
    /// Marshals the record into an `AngleSource`, stores the angle derived from it by
    /// `AngleFromSine` in `oqp`, and calls `oqu()`. Only then does it give the record's matrix and
    /// mode to GDI `ModifyWorldTransform`, so `oqp` is updated even if the GDI call fails.
    /// </summary>
    private void ApplyWorldTransform(global::System.IntPtr record)
    {
        global::System.Type typeFromHandle = typeof(AngleSource);
        AngleSource angleSource = (AngleSource)(object)ReadStructure(record, typeFromHandle);
        oqp = AngleFromSine(angleSource);
        oqu();
        // `amsm` is passed by `ref` as the matrix, and `amsn` is cast to `int` as the combine
        // mode.
        bool flag = GdiApi.ModifyWorldTransform(DeviceContextProperty().abks(), ref angleSource.amsm, (int)angleSource.amsn);
        // The GDI result is passed to the same base method used for the miter limit; nothing here
        // checks it.
        RecordRendererBase.__n4a44dc15364204a80fe80e90(flag);
    }
}
