/*
 * Replays the records of an enhanced metafile onto a GDI target context. GetEnumerateMetafileProc
 * hands out PlayRecord as the enumeration callback, and PlayRecord routes each record type to its
 * own handler, passing either the raw record pointer or a managed copy made by ReadBytes. The
 * header record starts a frame by setting the mapping mode and window origin, and the end-of-file
 * record closes it, so the handlers in between work on that state. Save and restore records pair
 * GDI's SaveDC and RestoreDC with values kept on the target context. ReleaseResources disposes the
 * target context and any pending resource.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Annotations;

internal partial class GdiPageRenderer : PainterBase
{
    public override MetafileType GetMetafileType()
    {
        // fileKind is assigned only by the public constructor; the other two constructors leave it
        // at its default value.
        return fileKind;
    }

    private spr4576 GetDeviceContext()
    {
        return targetContext;
    }

    private TextRegionCollection GetRenderState()
    {
        // The as cast yields null rather than throwing when the stored object is not a
        // TextRegionCollection.
        return doy() as TextRegionCollection;
    }

    private ImageRegionCollection GetClipState()
    {
        // The as cast yields null rather than throwing when the stored object is not an
        // ImageRegionCollection.
        return doz() as ImageRegionCollection;
    }

    public GdiPageRenderer(MetafileType kind, SizeF pageSize)
    {
        fileKind = kind;
        
        // Installs a fresh text collection and image collection, each passed as object, before the
        // target context exists.
        __n4a44dc15364204a80fe80e90((object) new TextRegionCollection());
    
        dpa((object) new ImageRegionCollection());

        // Every GDI call in this class reaches this context through GetDeviceContext().xfi(), so
        // it must exist before any record is played.
        targetContext = new spr4576(pageSize);
    }

    /// <summary>
    /// Same setup as the public constructor but with no metafile kind, so fileKind keeps its
    /// default.
    /// </summary>
    internal GdiPageRenderer(SizeF pageSize)
        : base()
    {
        __n4a44dc15364204a80fe80e90((object) new TextRegionCollection());
        dpa((object) new ImageRegionCollection());
        targetContext = new spr4576(pageSize);
    }

    /// <summary>
    /// Hands the context to the base class; no collections or target context are created in this
    /// constructor.
    /// </summary>
    internal GdiPageRenderer(GraphicsContext context)
        : base(context)
    {

    }

    public override void ReleaseResources()
    {
        // Base resources are released first, then each owned field is disposed and set to null, so
        // a repeated call skips fields already released.
        base.ReleaseResources();

        if (targetContext != null)
        {
            targetContext.Dispose();
            targetContext = null;
        }

        if (pendingResource == null)
            return;

        pendingResource.Dispose();
        pendingResource = null;
    }

    protected override Graphics.EnumerateMetafileProc GetEnumerateMetafileProc()
    {
        // Each delegate made here runs PlayRecord once per record during enumeration.
        return new Graphics.EnumerateMetafileProc(PlayRecord);
    }

    internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callback)
    {
        // Any exception from a handler is caught and dropped, and the method returns true for
        // every record, so enumeration continues even when one handler throws.
        try
        {
            // Record types without a case are skipped. Handlers that parse the payload themselves
            // take a byte copy of dataSize bytes; the others take the raw pointer. The boolean on
            // overloaded calls picks a variant, for example true for PolyDraw and false for
            // PolyDraw16.
            switch (recordType)
            {
                case EmfPlusRecordType.EmfHeader:
                    BeginFrame(ReadBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfPolyBezier:
                    dqn(data);
                    break;
                case EmfPlusRecordType.EmfPolygon:
                    dqp(data);
                    break;
                case EmfPlusRecordType.EmfPolyline:
                    dqq(data);
                    break;
                case EmfPlusRecordType.EmfPolyBezierTo:
                    dqs(data);
                    break;
                case EmfPlusRecordType.EmfPolyLineTo:
                    dqu(data);
                    break;
                case EmfPlusRecordType.EmfPolyPolyline:
                    __n4fc82b26aecb47d2868c4efb(ReadBytes(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon:
                    __n6b51d431df5d7f141cbececc(ReadBytes(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfSetWindowExtEx:
                    dpz(data);
                    break;
                case EmfPlusRecordType.EmfSetWindowOrgEx:
                    dpy(data);
                    break;
                case EmfPlusRecordType.EmfSetViewportExtEx:
                    dqb(data);
                    break;
                case EmfPlusRecordType.EmfSetViewportOrgEx:
                    dqa(data);
                    break;
                case EmfPlusRecordType.EmfEof:
                    // Closes the frame that BeginFrame opened for the header record.
                    EndFrame();
                    break;
                case EmfPlusRecordType.EmfSetPixelV:
                    DrawPenRecord(data);
                    break;
                case EmfPlusRecordType.EmfSetMapMode:
                    dpx(data);
                    break;
                case EmfPlusRecordType.EmfSetBkMode:
                    drc(data);
                    break;
                case EmfPlusRecordType.EmfSetPolyFillMode:
                    dpw(data);
                    break;
                case EmfPlusRecordType.EmfSetStretchBltMode:
                    SetStretchMode(data);
                    break;
                case EmfPlusRecordType.EmfSetTextAlign:
                    drd(data);
                    break;
                case EmfPlusRecordType.EmfSetTextColor:
                    dre(data);
                    break;
                case EmfPlusRecordType.EmfSetBkColor:
                    drf(data);
                    break;
                case EmfPlusRecordType.EmfOffsetClipRgn:
                    dqw(data);
                    break;
                case EmfPlusRecordType.EmfMoveToEx:
                    dqf(data);
                    break;
                case EmfPlusRecordType.EmfSetMetaRgn:
                    ResetMetaRegion(data);
                    break;
                case EmfPlusRecordType.EmfExcludeClipRect:
                    dqx(data);
                    break;
                case EmfPlusRecordType.EmfIntersectClipRect:
                    dqy(data);
                    break;
                case EmfPlusRecordType.EmfScaleViewportExtEx:
                    dqc(data);
                    break;
                case EmfPlusRecordType.EmfScaleWindowExtEx:
                    dqd(data);
                    break;
                case EmfPlusRecordType.EmfSaveDC:
                    SaveState(ReadBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfRestoreDC:
                    // Both save and restore receive byte copies; RestoreState reads its payload
                    // from that copy with BitConverter.
                    RestoreState(ReadBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfSetWorldTransform:
                    drg(data);
                    break;
                case EmfPlusRecordType.EmfModifyWorldTransform:
                    ApplyWorldTransform(data);
                    break;
                case EmfPlusRecordType.EmfSelectObject:
                    __n4fc82b26aecb47d2868c4efb(ReadBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfCreatePen:
                    drh(data);
                    break;
                case EmfPlusRecordType.EmfCreateBrushIndirect:
                    dpv(data);
                    break;
                case EmfPlusRecordType.EmfDeleteObject:
                    __n4a44dc15364204a80fe80e90(ReadBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfAngleArc:
                    dri(data);
                    break;
                case EmfPlusRecordType.EmfEllipse:
                    drj(data);
                    break;
                case EmfPlusRecordType.EmfRectangle:
                    drk(data);
                    break;
                case EmfPlusRecordType.EmfRoundRect:
                    drl(data);
                    break;
                case EmfPlusRecordType.EmfRoundArc:
                    __n4fc82b26aecb47d2868c4efb(data, false);
                    break;
                case EmfPlusRecordType.EmfChord:
                    drm(data);
                    break;
                case EmfPlusRecordType.EmfPie:
                    drn(data);
                    break;
                case EmfPlusRecordType.EmfLineTo:
                    dqg(data);
                    break;
                case EmfPlusRecordType.EmfArcTo:
                    __n4fc82b26aecb47d2868c4efb(data, true);
                    break;
                case EmfPlusRecordType.EmfPolyDraw:
                    __n4a44dc15364204a80fe80e90(ReadBytes(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfSetArcDirection:
                    dqz(data);
                    break;
                case EmfPlusRecordType.EmfSetMiterLimit:
                    ApplyMiterLimit(data);
                    break;
                case EmfPlusRecordType.EmfBeginPath:
                    dqe(data);
                    break;
                case EmfPlusRecordType.EmfEndPath:
                    dqh(data);
                    break;
                case EmfPlusRecordType.EmfCloseFigure:
                    dro(data);
                    break;
                case EmfPlusRecordType.EmfFillPath:
                    drp(data);
                    break;
                case EmfPlusRecordType.EmfStrokeAndFillPath:
                    drq(data);
                    break;
                case EmfPlusRecordType.EmfStrokePath:
                    drr(data);
                    break;
                case EmfPlusRecordType.EmfFlattenPath:
                    dra(data);
                    break;
                case EmfPlusRecordType.EmfWidenPath:
                    drb(data);
                    break;
                case EmfPlusRecordType.EmfSelectClipPath:
                    dqj(data);
                    break;
                case EmfPlusRecordType.EmfAbortPath:
                    dqi(data);
                    break;
                case EmfPlusRecordType.EmfFillRgn:
                    __n6b51d431df5d7f141cbececc(ReadBytes(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfPaintRgn:
                    __n4fc82b26aecb47d2868c4efb(ReadBytes(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfExtSelectClipRgn:
                    __n4a44dc15364204a80fe80e90(ReadBytes(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfBitBlt:
                    dpm(data);
                    break;
                case EmfPlusRecordType.EmfStretchBlt:
                    dpn(data);
                    break;
                case EmfPlusRecordType.EmfMaskBlt:
                    DrawImageRecord(data);
                    break;
                case EmfPlusRecordType.EmfStretchDIBits:
                    drs(data);
                    break;
                case EmfPlusRecordType.EmfExtCreateFontIndirect:
                    CreateFontRecord(data);
                    break;
                case EmfPlusRecordType.EmfExtTextOutA:
                    DrawTextRecord(data, false);
                    break;
                case EmfPlusRecordType.EmfExtTextOutW:
                    DrawTextRecord(data, true);
                    break;
                case EmfPlusRecordType.EmfPolyBezier16:
                    dqo(data);
                    break;
                case EmfPlusRecordType.EmfPolygon16:
                    dqk(data);
                    break;
                case EmfPlusRecordType.EmfPolyline16:
                    dqr(data);
                    break;
                case EmfPlusRecordType.EmfPolyBezierTo16:
                    dqt(data);
                    break;
                case EmfPlusRecordType.EmfPolylineTo16:
                    dqv(data);
                    break;
                case EmfPlusRecordType.EmfPolyPolyline16:
                    __n6b51d431df5d7f141cbececc(ReadBytes(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon16:
                    __n6b51d431df5d7f141cbececc(ReadBytes(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfPolyDraw16:
                    __n4a44dc15364204a80fe80e90(ReadBytes(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                    dpp(data);
                    break;
                case EmfPlusRecordType.EmfExtCreatePen:
                    dpu(data);
                    break;
                case EmfPlusRecordType.EmfSetIcmMode:
                    dql(data);
                    break;
                case EmfPlusRecordType.EmfAlphaBlend:
                    dqm(data);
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

    private void BeginFrame(byte[] header)
    {
        // A null copy from ReadBytes throws here; PlayRecord catches it and the frame is not
        // started.
        if (header == null)
            throw new ArgumentNullException(Pdf3DActivation.b("", 11));

        // offset advances past each rectangle read, so the two calls read consecutive rectangles
        // from the header; the second result is discarded.
        int offset = 0;
        RectangleF bounds = RectangleConverter.idt(__n4a44dc15364204a80fe80e90(header, ref offset));
        RectangleConverter.idt(__n4a44dc15364204a80fe80e90(header, ref offset));
        // Mapping mode 8 is set before the window origin, on the same device context.
        GdiNative.SetMapMode(GetDeviceContext().xfi(), 8);
        DevicePoint origin = default(DevicePoint);
        // The cast truncates toward zero, so an X of -20.7 becomes -20; the previous origin that
        // GDI writes into origin is not used afterwards.
        GdiNative.SetWindowOrgEx(GetDeviceContext().xfi(), (int) bounds.X, (int) bounds.Y, ref origin);
        dox().yvt();

        // Example: a location of (-20, 5) gives offsets 21 and 6, which are appended after
        // dox().yvt() has run; a location of (0, 0) skips the call entirely.
        PointF location = bounds.Location;
        float offsetX = Math.Abs(location.X);
        float offsetY = Math.Abs(location.Y);
        if (location != PointF.Empty)
            dox().yup(offsetX + 1f, offsetY + 1f, MatrixOrder.Append);
    }

    private void EndFrame()
    {
        dox().yvu();
    }

    private void SaveState(byte[] record)
    {
        // Only the presence of the record is checked; its bytes are not read.
        if (record == null)
            throw new ArgumentNullException(Pdf3DActivation.b("", 7));

        // SaveDC's return value is discarded; the value from dox().yvr() is stored on the target
        // context only after GDI has saved its state.
        GdiNative.SaveDC(GetDeviceContext().xfi());
        GetDeviceContext().xfk(dox().yvr());
        GetDeviceContext().xgb();
    }

    private void RestoreState(byte[] record)
    {
        if (record == null)
            throw new ArgumentNullException(Pdf3DActivation.b("", 10));

        // The first four bytes are read as a signed int; under GDI a negative value counts back
        // from the latest save, so -1 restores the most recent one. A record shorter than four
        // bytes makes BitConverter throw, and PlayRecord swallows that exception.
        int savedState = BitConverter.ToInt32(record, 0);
        GdiNative.RestoreDC(GetDeviceContext().xfi(), savedState);
        // GDI is restored before dox().yup reads xfj() from the target context, and the
        // saved-state value is handed to xfk last.
        dox().yup(GetDeviceContext().xfj());
        GetDeviceContext().xfk(savedState);
    }

    private void ApplyMiterLimit(IntPtr data)
    {
        Type recordType = typeof(spr593);
        spr593 record = (spr593) ReadStructure(data, recordType);
        float previousLimit;
        // The previous limit reported by GDI is discarded; only the success flag is passed on to
        // the base helper.
        bool result = GdiNative.SetMiterLimit(GetDeviceContext().xfi(), record.iby, out previousLimit);
        PainterBase.__n4a44dc15364204a80fe80e90(result);

        // When xfn() returns an object, its MiterLimit takes the record value converted by
        // ConvertXToDevice; otherwise only the GDI context changes.
        if (GetDeviceContext().xfn() != null)
            GetDeviceContext().xfn().MiterLimit = ConvertXToDevice((float) record.iby);
    }

    private void ApplyWorldTransform(IntPtr data)
    {
        Type recordType = typeof(AngleInput);
        AngleInput record = (AngleInput) ReadStructure(data, recordType);
        // worldTransform is recomputed from the record before dpp() runs and before GDI applies
        // the change, with ibz passed by reference as the transform and ica cast to int as the
        // mode.
        worldTransform = ArcSineDegrees(record);
        dpp();
        bool result = GdiNative.ModifyWorldTransform(GetDeviceContext().xfi(), ref record.ibz, (int) record.ica);
        PainterBase.__n4a44dc15364204a80fe80e90(result);
    }
}
