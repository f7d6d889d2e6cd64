/*
 * Plays back EMF records by handing PlayRecord to GDI+ metafile enumeration, which sends each
 * record to a handler for its type. Some handlers read the record in place through its pointer,
 * while others get the record body as a byte array of dataSize bytes. The handlers share the
 * DeviceContext held in kuz, whose handle from uls() is the target of the native GDI calls, plus
 * the pen and font caches and the object returned by kup(). The header record must come before the
 * drawing records, because it sets the anisotropic mapping mode and window origin and calls pqc()
 * on kup(); the end-of-file record calls pqd(). Disposal releases kuz and kvc.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal partial class MetafileRecordRenderer : MetafileRecordBase
{
    // GDI mapping mode with arbitrary scaling on both axes
    private const int MM_ANISOTROPIC = 8;

    /// <summary>
    /// Returns the type stored by the public constructor; the other two constructors leave kva
    /// unassigned.
    /// </summary>
    public override MetafileType GetMetafileType()
    {
        return kva;
    }

    /// <summary>
    /// The same DeviceContext instance the constructors create; disposal sets kuz to null, so this
    /// returns null after that.
    /// </summary>
    private DeviceContext Device
    {
        get { return kuz; }
    }

    /// <summary>
    /// Uses an "as" cast, so this yields null whenever kuq() returns anything other than a
    /// PenCache.
    /// </summary>
    private PenCache Pens
    {
        get { return kuq() as PenCache; }
    }

    /// <summary>
    /// Uses an "as" cast, so this yields null whenever kur() returns anything other than a
    /// FontCacheEntry.
    /// </summary>
    private FontCacheEntry Fonts
    {
        get { return kur() as FontCacheEntry; }
    }

    /// <summary>
    /// Registers a new pen cache and font cache and creates a DeviceContext of the given size, then
    /// records the metafile type for GetMetafileType.
    /// </summary>
    public MetafileRecordRenderer(MetafileType type, SizeF size)
    {
        kva = type;
        base.__n5feceb66ffc86f38d952786c(new PenCache());
        kus(new FontCacheEntry());
        kuz = new DeviceContext(size);
    }

    /// <summary>
    /// Does the same setup as the public constructor but leaves the metafile type unset.
    /// </summary>
    internal MetafileRecordRenderer(SizeF size)
    {
        base.__n5feceb66ffc86f38d952786c(new PenCache());
        kus(new FontCacheEntry());
        kuz = new DeviceContext(size);
    }

    /// <summary>
    /// Hands the context to the base class; this constructor creates no caches or device context.
    /// </summary>
    internal MetafileRecordRenderer(PdfGraphicsContext context)
        : base(context)
    {
    }

    /// <summary>
    /// The base cleanup runs first, then kuz and kvc are disposed. Setting each field to null
    /// afterwards means a second call skips them and does not dispose them twice.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();

        if (kuz != null)
        {
            kuz.Dispose();
            kuz = null;
        }

        if (kvc != null)
        {
            kvc.Dispose();
            kvc = null;
        }
    }

    /// <summary>
    /// Wraps PlayRecord in the delegate GDI+ calls once for every record during metafile
    /// enumeration.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(PlayRecord);
    }

    /// <summary>
    /// Always returns true, so enumeration moves on to the next record even when a handler fails or
    /// the record type has no case below.
    /// </summary>
    internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        try
        {
            switch (recordType)
            {
                case EmfPlusRecordType.EmfHeader:
                    ProcessHeader(__n5feceb66ffc86f38d952786c(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfPolyBezier:
                    kwe(data);
                    break;
                case EmfPlusRecordType.EmfPolygon:
                    kwg(data);
                    break;
                case EmfPlusRecordType.EmfPolyline:
                    kwh(data);
                    break;
                case EmfPlusRecordType.EmfPolyBezierTo:
                    kwj(data);
                    break;
                case EmfPlusRecordType.EmfPolyLineTo:
                    kwl(data);
                    break;
                case EmfPlusRecordType.EmfPolyPolyline:
                    // The flag passed is true for the 32-bit PolyPolyline, PolyPolygon and
                    // PolyDraw records and false for their 16-bit counterparts further down.
                    __n6b86b273ff34fce19d6b804e(__n5feceb66ffc86f38d952786c(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon:
                    __nd4735e3a265e16eee03f5971(__n5feceb66ffc86f38d952786c(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfSetWindowExtEx:
                    kvq(data);
                    break;
                case EmfPlusRecordType.EmfSetWindowOrgEx:
                    kvp(data);
                    break;
                case EmfPlusRecordType.EmfSetViewportExtEx:
                    kvs(data);
                    break;
                case EmfPlusRecordType.EmfSetViewportOrgEx:
                    kvr(data);
                    break;
                case EmfPlusRecordType.EmfEof:
                    EndOfFile();
                    break;
                case EmfPlusRecordType.EmfSetPixelV:
                    DrawPenPoint(data);
                    break;
                case EmfPlusRecordType.EmfSetMapMode:
                    kvo(data);
                    break;
                case EmfPlusRecordType.EmfSetBkMode:
                    kwt(data);
                    break;
                case EmfPlusRecordType.EmfSetPolyFillMode:
                    kvn(data);
                    break;
                case EmfPlusRecordType.EmfSetStretchBltMode:
                    SetStretchModeRecord(data);
                    break;
                case EmfPlusRecordType.EmfSetTextAlign:
                    kwu(data);
                    break;
                case EmfPlusRecordType.EmfSetTextColor:
                    kwv(data);
                    break;
                case EmfPlusRecordType.EmfSetBkColor:
                    kww(data);
                    break;
                case EmfPlusRecordType.EmfOffsetClipRgn:
                    kwn(data);
                    break;
                case EmfPlusRecordType.EmfMoveToEx:
                    kvw(data);
                    break;
                case EmfPlusRecordType.EmfSetMetaRgn:
                    __n5feceb66ffc86f38d952786c(data);
                    break;
                case EmfPlusRecordType.EmfExcludeClipRect:
                    kwo(data);
                    break;
                case EmfPlusRecordType.EmfIntersectClipRect:
                    kwp(data);
                    break;
                case EmfPlusRecordType.EmfScaleViewportExtEx:
                    kvt(data);
                    break;
                case EmfPlusRecordType.EmfScaleWindowExtEx:
                    kvu(data);
                    break;
                case EmfPlusRecordType.EmfSaveDC:
                    // SaveDC and RestoreDC are paired: the save pushes the current kup() value
                    // into the device context, and the restore later reads a value back from it.
                    SaveDeviceContext(__n5feceb66ffc86f38d952786c(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfRestoreDC:
                    RestoreDeviceContext(__n5feceb66ffc86f38d952786c(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfSetWorldTransform:
                    kwx(data);
                    break;
                case EmfPlusRecordType.EmfModifyWorldTransform:
                    ModifyWorldTransform(data);
                    break;
                case EmfPlusRecordType.EmfSelectObject:
                    __n6b86b273ff34fce19d6b804e(__n5feceb66ffc86f38d952786c(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfCreatePen:
                    kwy(data);
                    break;
                case EmfPlusRecordType.EmfCreateBrushIndirect:
                    kvm(data);
                    break;
                case EmfPlusRecordType.EmfDeleteObject:
                    __n5feceb66ffc86f38d952786c(__n5feceb66ffc86f38d952786c(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfAngleArc:
                    kwz(data);
                    break;
                case EmfPlusRecordType.EmfEllipse:
                    kxa(data);
                    break;
                case EmfPlusRecordType.EmfRectangle:
                    kxb(data);
                    break;
                case EmfPlusRecordType.EmfRoundRect:
                    kxc(data);
                    break;
                case EmfPlusRecordType.EmfRoundArc:
                    // RoundArc passes false and ArcTo passes true to the same handler.
                    __n6b86b273ff34fce19d6b804e(data, false);
                    break;
                case EmfPlusRecordType.EmfChord:
                    kxd(data);
                    break;
                case EmfPlusRecordType.EmfPie:
                    kxe(data);
                    break;
                case EmfPlusRecordType.EmfLineTo:
                    kvx(data);
                    break;
                case EmfPlusRecordType.EmfArcTo:
                    __n6b86b273ff34fce19d6b804e(data, true);
                    break;
                case EmfPlusRecordType.EmfPolyDraw:
                    __n5feceb66ffc86f38d952786c(__n5feceb66ffc86f38d952786c(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfSetArcDirection:
                    kwq(data);
                    break;
                case EmfPlusRecordType.EmfSetMiterLimit:
                    SetMiterLimit(data);
                    break;
                case EmfPlusRecordType.EmfBeginPath:
                    kvv(data);
                    break;
                case EmfPlusRecordType.EmfEndPath:
                    kvy(data);
                    break;
                case EmfPlusRecordType.EmfCloseFigure:
                    kxf(data);
                    break;
                case EmfPlusRecordType.EmfFillPath:
                    kxg(data);
                    break;
                case EmfPlusRecordType.EmfStrokeAndFillPath:
                    kxh(data);
                    break;
                case EmfPlusRecordType.EmfStrokePath:
                    kxi(data);
                    break;
                case EmfPlusRecordType.EmfFlattenPath:
                    kwr(data);
                    break;
                case EmfPlusRecordType.EmfWidenPath:
                    kws(data);
                    break;
                case EmfPlusRecordType.EmfSelectClipPath:
                    kwa(data);
                    break;
                case EmfPlusRecordType.EmfAbortPath:
                    kvz(data);
                    break;
                case EmfPlusRecordType.EmfFillRgn:
                    __nd4735e3a265e16eee03f5971(__n5feceb66ffc86f38d952786c(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfPaintRgn:
                    __n6b86b273ff34fce19d6b804e(__n5feceb66ffc86f38d952786c(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfExtSelectClipRgn:
                    __n5feceb66ffc86f38d952786c(__n5feceb66ffc86f38d952786c(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfBitBlt:
                    kvd(data);
                    break;
                case EmfPlusRecordType.EmfStretchBlt:
                    kve(data);
                    break;
                case EmfPlusRecordType.EmfMaskBlt:
                    kvf(data);
                    break;
                case EmfPlusRecordType.EmfStretchDIBits:
                    kxj(data);
                    break;
                case EmfPlusRecordType.EmfExtCreateFontIndirect:
                    ApplyFontRecord(data);
                    break;
                case EmfPlusRecordType.EmfExtTextOutA:
                    // The ANSI and wide-character text records share one handler and differ only
                    // in this flag.
                    __n5feceb66ffc86f38d952786c(data, false);
                    break;
                case EmfPlusRecordType.EmfExtTextOutW:
                    __n5feceb66ffc86f38d952786c(data, true);
                    break;
                case EmfPlusRecordType.EmfPolyBezier16:
                    kwf(data);
                    break;
                case EmfPlusRecordType.EmfPolygon16:
                    kwb(data);
                    break;
                case EmfPlusRecordType.EmfPolyline16:
                    kwi(data);
                    break;
                case EmfPlusRecordType.EmfPolyBezierTo16:
                    kwk(data);
                    break;
                case EmfPlusRecordType.EmfPolylineTo16:
                    kwm(data);
                    break;
                case EmfPlusRecordType.EmfPolyPolyline16:
                    __nd4735e3a265e16eee03f5971(__n5feceb66ffc86f38d952786c(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon16:
                    __nd4735e3a265e16eee03f5971(__n5feceb66ffc86f38d952786c(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfPolyDraw16:
                    __n5feceb66ffc86f38d952786c(__n5feceb66ffc86f38d952786c(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                    DrawBitmapRecord(data);
                    break;
                case EmfPlusRecordType.EmfExtCreatePen:
                    kvl(data);
                    break;
                case EmfPlusRecordType.EmfSetIcmMode:
                    kwc(data);
                    break;
                case EmfPlusRecordType.EmfAlphaBlend:
                    kwd(data);
                    break;
                case EmfPlusRecordType.EmfSetLayout:
                    SetLayoutRecord(data);
                    break;
                default:
                    // Records without a handler are skipped
                    break;
            }
        }
        catch (Exception)
        {
        }

        // Any exception thrown by a handler is caught and dropped above, so a record that fails to
        // parse is skipped instead of stopping playback.
        return true;
    }

    /// <summary>
    /// Sets up the coordinate space from the header record, so it must run before any drawing
    /// record.
    /// </summary>
    private void ProcessHeader(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        // Both rectangles are read one after another from the same cursor, and each read moves
        // offset past the one it reads.
        int offset = 0;
        RectangleF bounds = BitmapHelper.aedy(__n5feceb66ffc86f38d952786c(data, ref offset));
        // This second rectangle is read but not kept, and offset is not used after it.
        BitmapHelper.aedy(__n5feceb66ffc86f38d952786c(data, ref offset));

        // Anisotropic mode lets the window and viewport extents scale each axis on its own, as the
        // later SetWindowExtEx and SetViewportExtEx records require.
        GdiFunctions.SetMapMode(Device.uls(), MM_ANISOTROPIC);
        DevicePoint previousOrigin = default(DevicePoint);
        // The casts drop the fractional part, so bounds X = 10.7 sets an origin x of 10.
        GdiFunctions.SetWindowOrgEx(Device.uls(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);

        kup().pqc();

        PointF location = bounds.Location;
        // Only the size of each coordinate is kept, so origins (-20, 5) and (20, 5) both give
        // offsets 20 and 5.
        float offsetX = Math.Abs(location.X);
        float offsetY = Math.Abs(location.Y);
        // When the origin is (0, 0) this call is skipped. For an origin of (-20, 5) it passes 21
        // and 6 with MatrixOrder.Append.
        if (location != PointF.Empty)
        {
            kup().pov(offsetX + 1f, offsetY + 1f, MatrixOrder.Append);
        }
    }

    /// <summary>
    /// Calls pqd() on kup(), matching the pqc() call made when the header was read.
    /// </summary>
    private void EndOfFile()
    {
        kup().pqd();
    }

    /// <summary>
    /// The record bytes are only checked for null here; their content is never read.
    /// </summary>
    private void SaveDeviceContext(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        // Native GDI state is saved first, then the current kup() value from pqa() is stored in
        // the device context before umn() runs.
        GdiFunctions.SaveDC(Device.uls());
        Device.ulu(kup().pqa());
        Device.umn();
    }

    /// <summary>
    /// Needs at least four bytes. A shorter array makes BitConverter throw, and PlayRecord drops
    /// that exception.
    /// </summary>
    private void RestoreDeviceContext(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        // This is the saved-state index from the record. Under GDI rules a negative value counts
        // back from the most recent SaveDC, so -1 means the last save.
        int savedIndex = BitConverter.ToInt32(data, 0);
        GdiFunctions.RestoreDC(Device.uls(), savedIndex);
        // The native DC is restored before ult() is read, and the value it returns is passed back
        // to kup().
        kup().pov(Device.ult());
        Device.ulu(savedIndex);
    }

    /// <summary>
    /// Reads the record into a MiterLimitRecord and applies its limit both to the native DC and to
    /// the object returned by ulz().
    /// </summary>
    private void SetMiterLimit(IntPtr data)
    {
        MiterLimitRecord record = (MiterLimitRecord)__n5feceb66ffc86f38d952786c(data, typeof(MiterLimitRecord));
        float previousLimit;
        bool result = GdiFunctions.SetMiterLimit(Device.uls(), record.aecd, out previousLimit);
        // The boolean result of the GDI call goes to the base class helper instead of being
        // checked here.
        MetafileRecordBase.__n5feceb66ffc86f38d952786c(result);

        // ulz() can return null, and in that case only the native DC gets the new limit. Otherwise
        // the limit is converted with ToDeviceX before it is assigned.
        if (Device.ulz() != null)
        {
            Device.ulz().MiterLimit = ToDeviceX(record.aecd);
        }
    }

    /// <summary>
    /// Keeps the managed state and the native DC in step for the same transform record.
    /// </summary>
    private void ModifyWorldTransform(IntPtr data)
    {
        TransformContext record = (TransformContext)__n5feceb66ffc86f38d952786c(data, typeof(TransformContext));
        // kvb is computed from the record and kvg() is called before the GDI call, so both run
        // even if ModifyWorldTransform then fails.
        kvb = __n5feceb66ffc86f38d952786c(record);
        kvg();
        // aecf is passed as the GDI modify mode. In GDI, 1 resets to identity, 2 left-multiplies
        // and 3 right-multiplies the matrix in aece into the world transform.
        bool result = GdiFunctions.ModifyWorldTransform(Device.uls(), ref record.aece, (int)record.aecf);
        MetafileRecordBase.__n5feceb66ffc86f38d952786c(result);
    }
}
