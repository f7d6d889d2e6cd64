/*
 * Replays the records of an enhanced metafile onto a GDI device context held in ojb and reached
 * through Surface. GetEnumerateProc hands PlayRecord to GDI+ metafile enumeration. PlayRecord
 * sends each record type to a handler, passing either the raw record pointer or the byte array
 * returned by ReadBitmapBytes. The header record sets the map mode, the window origin and a start
 * offset through oir(), and EmfEof ends playback through oir().vah(). SaveDc and RestoreDc keep
 * the native DC save stack and the Surface state in step, and Dispose2 releases ojb and oje.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Actions;

/// <summary>
/// Plays back enhanced metafile (.emf) records onto a GDI device context.
/// </summary>
internal partial class GdiTextPainter : GraphicsRenderBase
{
    #region Properties

    /// <summary>
    /// Gets the type of the metafile being played.
    /// </summary>
    public override MetafileType MetafileType
    {
        // The first constructor assigns ojc; the other two constructors shown here leave it
        // untouched.
        get { return ojc; }
    }

    private DeviceContext Surface
    {
        // Returns ojb, which Dispose2 sets to null, so any handler that reads Surface after
        // disposal gets null.
        get { return ojb; }
    }

    private PenObject CurrentPen
    {
        // Uses as, so this is null whenever the object returned by ois() is not a PenObject.
        get { return ois() as PenObject; }
    }

    private BrushObject CurrentBrush
    {
        // Uses as, so this is null whenever the object returned by oit() is not a BrushObject.
        get { return oit() as BrushObject; }
    }

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the GdiTextPainter class.
    /// </summary>
    /// <param name="type">The type of the metafile.</param>
    /// <param name="szMetafile">The size of the metafile.</param>
    public GdiTextPainter(MetafileType type, SizeF szMetafile)
    {
        // Stores the metafile type that the MetafileType property returns.
        ojc = type;
        // A new PenObject is installed through the base helper and a new BrushObject through oiu
        // before the device context is created.
        base.__n4a44dc15364204a80fe80e90(new PenObject());
        oiu(new BrushObject());
        // The DeviceContext is sized from szMetafile and belongs to this painter; Dispose2
        // disposes it and clears the field.
        ojb = new DeviceContext(szMetafile);
    }

    /// <summary>
    /// Initializes a new instance of the GdiTextPainter class.
    /// </summary>
    /// <param name="size">The size of the metafile.</param>
    internal GdiTextPainter(SizeF size)
    {
        // Same setup as the public constructor, except that ojc is not assigned.
        base.__n4a44dc15364204a80fe80e90(new PenObject());
        oiu(new BrushObject());
        ojb = new DeviceContext(size);
    }

    /// <summary>
    /// Initializes a new instance of the GdiTextPainter class from a metafile source.
    /// </summary>
    /// <param name="source">The metafile source.</param>
    internal GdiTextPainter(MetafileSource source) : base(source)
    {}

    #endregion

    #region Methods

    /// <summary>
    /// Releases the resources used by the painter.
    /// </summary>
    public override void Dispose2()
    {
        // The base cleanup runs first, then ojb and oje are disposed; each field is set to null
        // afterwards, so a second Dispose2 call skips them.
        base.Dispose2();
        if (this.ojb != null)
        {
            this.ojb.Dispose();
            this.ojb = null;
        }
        if (this.oje != null)
        {
            this.oje.Dispose();
            this.oje = null;
        }
    }

    /// <summary>
    /// Gets the callback used to enumerate the metafile records.
    /// </summary>
    /// <returns>The enumeration callback.</returns>
    protected override Graphics.EnumerateMetafileProc GetEnumerateProc()
    {
        // Each call wraps PlayRecord in a new delegate, which GDI+ invokes once for every record
        // during enumeration.
        return new Graphics.EnumerateMetafileProc(PlayRecord);
    }

    /// <summary>
    /// PlayRecordCallback delegate.
    /// </summary>
    /// <param name="recordType">Type of the record to be played back.</param>
    /// <param name="flags">Set of flags that specify attributes of the record.</param>
    /// <param name="dataSize">Number of bytes in the record data.</param>
    /// <param name="dataBytes">Pointer to the record data.</param>
    /// <param name="callbackData">Pointer to callback data.</param>
    /// <returns>Bool value.</returns>
    internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr dataBytes, PlayRecordCallback callbackData)
    {
        // Every exception thrown by a handler is swallowed and the method returns true anyway, so
        // a malformed or unsupported record never stops enumeration; EnumerateMetafileProc treats
        // true as continue.
        try
        {
            // The overloaded __n handlers are chosen by argument types, for example (byte[],
            // bool), (byte[]), (IntPtr, bool), (byte[], IntPtr) and (IntPtr), so changing an
            // argument type silently routes a record to a different overload.
            switch (recordType)
            {
                case EmfPlusRecordType.EmfHeader:
                    {
                        // An EMF stream starts with its header, so this runs before the drawing
                        // records and sets the mapping they draw against.
                        BeginImageRecord(ReadBitmapBytes(dataBytes, dataSize));
                    }
                    break;

                case EmfPlusRecordType.EmfPolyBezier:
                    {
                        okg(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfPolygon:
                    {
                        oki(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfPolyline:
                    {
                        okj(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfPolyBezierTo:
                    {
                        okl(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfPolyLineTo:
                    {
                        okn(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfPolyPolyline:
                    {
                        __n4fc82b26aecb47d2868c4efb(ReadBitmapBytes(dataBytes, dataSize), true);
                    }
                    break;

                case EmfPlusRecordType.EmfPolyPolygon:
                    {
                        __n6b51d431df5d7f141cbececc(ReadBitmapBytes(dataBytes, dataSize), true);
                    }
                    break;

                case EmfPlusRecordType.EmfSetWindowExtEx:
                    {
                        ojs(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfSetWindowOrgEx:
                    {
                        ojr(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfSetViewportExtEx:
                    {
                        oju(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfSetViewportOrgEx:
                    {
                        ojt(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfEof:
                    {
                        // EmfEof is the final record, so this closes the playback state set up by
                        // the header record.
                        FinishPlayback();
                    }
                    break;

                case EmfPlusRecordType.EmfSetPixelV:
                    {
                        DrawPenLine(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfSetMapMode:
                    {
                        ojq(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfSetBkMode:
                    {
                        okv(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfSetPolyFillMode:
                    {
                        ojp(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfSetStretchBltMode:
                    {
                        SetStretchMode(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfSetTextAlign:
                    {
                        okw(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfSetTextColor:
                    {
                        okx(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfSetBkColor:
                    {
                        oky(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfOffsetClipRgn:
                    {
                        okp(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfMoveToEx:
                    {
                        ojy(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfSetMetaRgn:
                    {
                        ClearMetaRegion(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfExcludeClipRect:
                    {
                        okq(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfIntersectClipRect:
                    {
                        okr(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfScaleViewportExtEx:
                    {
                        ojv(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfScaleWindowExtEx:
                    {
                        ojw(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfSaveDC:
                    {
                        // SaveDC and RestoreDC take the byte-array path because RestoreDc reads
                        // its index from the array with BitConverter.
                        SaveDc(ReadBitmapBytes(dataBytes, dataSize));
                    }
                    break;

                case EmfPlusRecordType.EmfRestoreDC:
                    {
                        RestoreDc(ReadBitmapBytes(dataBytes, dataSize));
                    }
                    break;

                case EmfPlusRecordType.EmfSetWorldTransform:
                    {
                        okz(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfModifyWorldTransform:
                    {
                        ModifyWorldTransformRecord(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfSelectObject:
                    {
                        // SelectObject and DeleteObject pass only the byte array and so reach the
                        // single-argument byte[] overloads.
                        __n4fc82b26aecb47d2868c4efb(ReadBitmapBytes(dataBytes, dataSize));
                    }
                    break;

                case EmfPlusRecordType.EmfCreatePen:
                    {
                        ola(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfCreateBrushIndirect:
                    {
                        ojo(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfDeleteObject:
                    {
                        __n4a44dc15364204a80fe80e90(ReadBitmapBytes(dataBytes, dataSize));
                    }
                    break;

                case EmfPlusRecordType.EmfAngleArc:
                    {
                        olb(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfEllipse:
                    {
                        olc(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfRectangle:
                    {
                        old(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfRoundRect:
                    {
                        ole(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfRoundArc:
                    {
                        // EmfRoundArc and EmfArcTo share the (IntPtr, bool) overload and differ
                        // only in the flag: false here, true for EmfArcTo.
                        __n4fc82b26aecb47d2868c4efb(dataBytes, false);
                    }
                    break;

                case EmfPlusRecordType.EmfChord:
                    {
                        olf(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfPie:
                    {
                        olg(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfLineTo:
                    {
                        ojz(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfArcTo:
                    {
                        __n4fc82b26aecb47d2868c4efb(dataBytes, true);
                    }
                    break;

                case EmfPlusRecordType.EmfPolyDraw:
                    {
                        __n4a44dc15364204a80fe80e90(ReadBitmapBytes(dataBytes, dataSize), true);
                    }
                    break;

                case EmfPlusRecordType.EmfSetArcDirection:
                    {
                        oks(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfSetMiterLimit:
                    {
                        SetMiterLimitRecord(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfBeginPath:
                    {
                        ojx(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfEndPath:
                    {
                        oka(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfCloseFigure:
                    {
                        olh(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfFillPath:
                    {
                        oli(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfStrokeAndFillPath:
                    {
                        olj(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfStrokePath:
                    {
                        olk(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfFlattenPath:
                    {
                        okt(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfWidenPath:
                    {
                        oku(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfSelectClipPath:
                    {
                        okc(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfAbortPath:
                    {
                        okb(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfFillRgn:
                    {
                        // FillRgn, PaintRgn and ExtSelectClipRgn each pass the byte array together
                        // with the raw pointer.
                        __n6b51d431df5d7f141cbececc(ReadBitmapBytes(dataBytes, dataSize), dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfPaintRgn:
                    {
                        __n4fc82b26aecb47d2868c4efb(ReadBitmapBytes(dataBytes, dataSize), dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfExtSelectClipRgn:
                    {
                        __n4a44dc15364204a80fe80e90(ReadBitmapBytes(dataBytes, dataSize), dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfBitBlt:
                    {
                        ojf(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfStretchBlt:
                    {
                        ojg(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfMaskBlt:
                    {
                        ojh(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfStretchDIBits:
                    {
                        oll(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfExtCreateFontIndirect:
                    {
                        SetFontFromRecord(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfExtTextOutA:
                    {
                        DrawTextRecord(dataBytes, false);
                    }
                    break;

                case EmfPlusRecordType.EmfExtTextOutW:
                    {
                        DrawTextRecord(dataBytes, true);
                    }
                    break;

                case EmfPlusRecordType.EmfPolyBezier16:
                    {
                        okh(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfPolygon16:
                    {
                        okd(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfPolyline16:
                    {
                        okk(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfPolyBezierTo16:
                    {
                        okm(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfPolylineTo16:
                    {
                        oko(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfPolyPolyline16:
                    {
                        __n6b51d431df5d7f141cbececc(ReadBitmapBytes(dataBytes, dataSize), false);
                    }
                    break;

                case EmfPlusRecordType.EmfPolyPolygon16:
                    {
                        __n6b51d431df5d7f141cbececc(ReadBitmapBytes(dataBytes, dataSize), false);
                    }
                    break;

                case EmfPlusRecordType.EmfPolyDraw16:
                    {
                        __n4a44dc15364204a80fe80e90(ReadBitmapBytes(dataBytes, dataSize), false);
                    }
                    break;

                case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                    {
                        DrawImageRecord(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfExtCreatePen:
                    {
                        ojn(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfSetIcmMode:
                    {
                        oke(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfAlphaBlend:
                    {
                        okf(dataBytes);
                    }
                    break;

                case EmfPlusRecordType.EmfSetLayout:
                    {
                        __n6b51d431df5d7f141cbececc(dataBytes);
                    }
                    break;

                // These record types are accepted and do nothing, and any type not named in the
                // switch is skipped the same way.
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
                    break;
            }
        }
        catch (Exception)
        {
        }

        // Always true, including after a caught exception, so every record in the metafile is
        // offered to this callback.
        return true;
    }

    /// <summary>
    /// Sets up the window origin and the starting offset from the bounds at the front of the header
    /// data.
    /// </summary>
    private void BeginImageRecord(byte[] A_0)
    {
        PointF ptStart = new PointF();

        // A null array throws here; PlayRecord's catch absorbs it, so the header is skipped and no
        // mapping is set up.
        if (A_0 == null)
            throw new System.ArgumentNullException(PdfNamedAction.b("\x0015\x0011\x0006\x0014", 0));

        Byte[] tmpData = A_0;
        int nIndex = 0;

        // ReadBounds reads from tmpData at nIndex, passed by ref, and BoundsRecord.amia turns the
        // first result into the RectangleF used for the origin and the offset.
        RectangleF rtBound = BoundsRecord.amia(ReadBounds(tmpData, ref nIndex));
        BoundsRecord.amia(ReadBounds(tmpData, ref nIndex));

        // The map mode is set on the native handle from Surface.aaxc() before the window origin,
        // so the origin applies under that mode.
        GdiNative.SetMapMode(Surface.aaxc(), 8);

        NativePoint pt = default(NativePoint);
        // The bounds are truncated toward zero for GDI, so an X of 10.7 becomes 10 and -10.7
        // becomes -10; the previous origin is written into pt.
        GdiNative.SetWindowOrgEx(Surface.aaxc(), (int)rtBound.X, (int)rtBound.Y, ref pt);
        oir().vag();

        ptStart = rtBound.Location;

        float startX = Math.Abs(ptStart.X);
        float startY = Math.Abs(ptStart.Y);
        // PointF.Empty is (0,0), so only bounds whose location is off the origin add an offset,
        // built from the absolute values plus one; for a location of (-10, 5) this calls uzc(11,
        // 6, MatrixOrder.Append).
        if (ptStart != PointF.Empty)
        {
            oir().uzc(startX + 1, startY + 1, MatrixOrder.Append);
        }
    }

    private void FinishPlayback()
    {
        // Runs when EmfEof arrives and pairs with the oir().vag() call made while the header was
        // read.
        oir().vah();
    }

    private void SaveDc(byte[] A_0)
    {
        // A null array throws, and PlayRecord's catch then skips the save entirely, so no native
        // or Surface state is pushed.
        if (A_0 == null)
            throw new System.ArgumentNullException(PdfNamedAction.b("\x0015\x0011\x0006\x0014", 2));
        // The native DC state is saved first, then Surface.aaxe receives oir().vae() and aaxv
        // runs, so the managed state is recorded alongside the GDI save level.
        GdiNative.SaveDC(Surface.aaxc());
        Surface.aaxe(oir().vae());
        Surface.aaxv();
    }

    private void RestoreDc(byte[] A_0)
    {
        if (A_0 == null)
            throw new System.ArgumentNullException(PdfNamedAction.b("\x0015\x0011\x0006\x0014", 16));

        // The restore index is the first four bytes of the record data in machine byte order;
        // fewer than four bytes makes BitConverter throw, and PlayRecord catches it. GDI treats a
        // negative index as relative to the current save level, so -1 restores the latest save.
        int index = System.BitConverter.ToInt32(A_0, 0);

        // GDI restores first, then oir().uzc receives Surface.aaxd() and Surface.aaxe stores the
        // index, the reverse of the order SaveDc uses.
        GdiNative.RestoreDC(Surface.aaxc(), index);
        oir().uzc(Surface.aaxd());
        Surface.aaxe(index);
    }

    private void SetMiterLimitRecord(IntPtr A_0)
    {
        // The record is read as a MiterLimitRecord straight from the record pointer.
        MiterLimitRecord winMitreLimit = (MiterLimitRecord)ReadStructure(A_0, typeof(MiterLimitRecord));

        float oldMiterLimit;
        // The native miter limit is set from amgf, and the bool result is handed to the base
        // helper overload that takes a bool.
        bool setMiterLimit = GdiNative.SetMiterLimit(Surface.aaxc(), winMitreLimit.amgf, out oldMiterLimit);
        GraphicsRenderBase.__n4a44dc15364204a80fe80e90(setMiterLimit);

        // When aaxh() returns null only the native limit changes; otherwise the value is converted
        // by ToDeviceX before it is stored in MiterLimit.
        if (Surface.aaxh() != null)
        {
            Surface.aaxh().MiterLimit = ToDeviceX((float)winMitreLimit.amgf);
        }
    }

    private void ModifyWorldTransformRecord(IntPtr A_0)
    {
        // The record is read as a SkewInfo, which holds both the transform and the mode used
        // below.
        SkewInfo tmpXForm = (SkewInfo)ReadStructure(A_0, typeof(SkewInfo));

        // ojd keeps the angle that GetAngleDegrees works out from the record, taken before the
        // transform is applied to the DC.
        ojd = GetAngleDegrees(tmpXForm);

        // GDI rejects world-transform changes on a DC that is not in advanced graphics mode, so
        // this has to run before ModifyWorldTransform.
        EnableAdvancedGraphicsMode();

        // amgg is passed by ref as the transform and amgh, cast to int, as the mode that says how
        // it combines with the current world transform.
        bool combineTransform = GdiNative.ModifyWorldTransform(Surface.aaxc(), ref tmpXForm.amgg, (int)tmpXForm.amgh);

        // The bool result goes to the same base helper used by SetMiterLimitRecord.
        GraphicsRenderBase.__n4a44dc15364204a80fe80e90(combineTransform);
    }

    #endregion
}
