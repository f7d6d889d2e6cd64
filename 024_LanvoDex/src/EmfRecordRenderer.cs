/*
 * Plays back EMF records: each record from metafile enumeration is routed to a handler that
 * updates a native GDI device context and a managed Graphics. CreateEnumerateProc hands PlayRecord
 * to the base class as the enumeration callback. PlayRecord passes some handlers the raw record
 * pointer and others the record bytes read through ReadRecordData. State lives in three places
 * that must stay in step: the native DC handle, the stack of saved Graphics states on
 * EmfDeviceContext, and the render state and object table held by the base class. Dispose releases
 * the device context and the current font after the base class.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal partial class EmfRecordRenderer : MetafileRendererBase {
    /// <summary>
    /// Typographic points per inch.
    /// </summary>
    private const int PointsPerInch = 72;
    internal const float HalfTurnDegrees = 180f;
    /// <summary>
    /// Owned by this renderer and released in Dispose. The constructor that takes a
    /// MetafileRendererSource does not create one, so it is null there.
    /// </summary>
    private EmfDeviceContext deviceContext;
    /// <summary>
    /// Set only by the constructor that takes a MetafileType. The other constructors leave the
    /// enum's default value.
    /// </summary>
    private MetafileType metafileType;
    /// <summary>
    /// Written by ModifyWorldTransform from each record before UpdatePageTransform runs, so the
    /// page transform sees the new scale.
    /// </summary>
    internal float worldScale;
    /// <summary>
    /// Disposed and cleared in Dispose together with the device context.
    /// </summary>
    private Font currentFont;

    public override MetafileType MetafileType {
        get { return metafileType; }
    }

    private EmfDeviceContext DeviceContext {
        get { return deviceContext; }
    }

    /// <summary>
    /// Uses an as-cast, so this is null when the base state is not an EmfRenderState rather than
    /// throwing.
    /// </summary>
    private EmfRenderState RenderState {
        get { return GetState() as EmfRenderState; }
    }

    /// <summary>
    /// Same as-cast rule as RenderState: this is null if the base object table is of another type.
    /// </summary>
    private EmfObjectTable ObjectTable {
        get { return GetObjectTable() as EmfObjectTable; }
    }

    /// <summary>
    /// Installs a fresh render state and object table, so playback starts from default state. A_1
    /// sizes the device context.
    /// </summary>
    public EmfRecordRenderer(MetafileType A_0, SizeF A_1) {
        metafileType = A_0;
        base.SetState(new EmfRenderState());
        base.SetObjectTable(new EmfObjectTable());
        deviceContext = new EmfDeviceContext(A_1);
    }

    /// <summary>
    /// Same setup as the public constructor, but metafileType keeps its default value.
    /// </summary>
    internal EmfRecordRenderer(SizeF A_0) {
        base.SetState(new EmfRenderState());
        base.SetObjectTable(new EmfObjectTable());
        deviceContext = new EmfDeviceContext(A_0);
    }

    /// <summary>
    /// Leaves state setup to the base constructor and creates no device context.
    /// </summary>
    internal EmfRecordRenderer(MetafileRendererSource A_0) : base(A_0) {
    }

    /// <summary>
    /// The base is disposed first, then the owned resources. Nulling each field means a second
    /// Dispose call skips them.
    /// </summary>
    public override void Dispose() {
        base.Dispose();
        if (deviceContext != null) {
            deviceContext.Dispose();
            deviceContext = null;
        }
        if (currentFont != null) {
            currentFont.Dispose();
            currentFont = null;
        }
    }

    /// <summary>
    /// The returned delegate is the per-record callback used during enumeration, so every record
    /// passes through PlayRecord.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumerateProc() {
        return new Graphics.EnumerateMetafileProc(PlayRecord);
    }

    /// <summary>
    /// Always returns true, so enumeration continues past every record. Any exception from a
    /// handler is caught and discarded, and record types not listed fall through the switch. A
    /// failing record loses only the rest of its own handler's work; changes made before the throw
    /// stay in effect.
    /// </summary>
    internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData) {
        try {
            switch (recordType) {
            case EmfPlusRecordType.EmfHeader:
                ProcessHeader(ReadRecordData(data, dataSize));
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
                // The bool tells the poly handlers whether points are in the 32-bit form (true) or
                // the 16-bit form (false, as in the 16-bit cases further down).
                PolyPolyline(ReadRecordData(data, dataSize), true);
                break;
            case EmfPlusRecordType.EmfPolyPolygon:
                PolyPolygon(ReadRecordData(data, dataSize), true);
                break;
            case EmfPlusRecordType.EmfSetWindowExtEx:
                SetWindowExtEx(data);
                break;
            case EmfPlusRecordType.EmfSetWindowOrgEx:
                SetWindowOrgEx(data);
                break;
            case EmfPlusRecordType.EmfSetViewportExtEx:
                SetViewportExtEx(data);
                break;
            case EmfPlusRecordType.EmfSetViewportOrgEx:
                SetViewportOrgEx(data);
                break;
            case EmfPlusRecordType.EmfEof:
                EndOfFile();
                break;
            case EmfPlusRecordType.EmfSetPixelV:
                SetPixel(data);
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
                SetMetaRegion(data);
                break;
            case EmfPlusRecordType.EmfExcludeClipRect:
                ExcludeClipRect(data);
                break;
            case EmfPlusRecordType.EmfIntersectClipRect:
                IntersectClipRect(data);
                break;
            case EmfPlusRecordType.EmfScaleViewportExtEx:
                ScaleViewportExtEx(data);
                break;
            case EmfPlusRecordType.EmfScaleWindowExtEx:
                ScaleWindowExtEx(data);
                break;
            case EmfPlusRecordType.EmfSaveDC:
                SaveDC(ReadRecordData(data, dataSize));
                break;
            case EmfPlusRecordType.EmfRestoreDC:
                RestoreDC(ReadRecordData(data, dataSize));
                break;
            case EmfPlusRecordType.EmfSetWorldTransform:
                SetWorldTransform(data);
                break;
            case EmfPlusRecordType.EmfModifyWorldTransform:
                ModifyWorldTransform(data);
                break;
            case EmfPlusRecordType.EmfSelectObject:
                SelectObject(ReadRecordData(data, dataSize));
                break;
            case EmfPlusRecordType.EmfCreatePen:
                CreatePen(data);
                break;
            case EmfPlusRecordType.EmfCreateBrushIndirect:
                CreateBrushIndirect(data);
                break;
            case EmfPlusRecordType.EmfDeleteObject:
                DeleteObject(ReadRecordData(data, dataSize));
                break;
            case EmfPlusRecordType.EmfAngleArc:
                AngleArc(data);
                break;
            case EmfPlusRecordType.EmfEllipse:
                Ellipse(data);
                break;
            case EmfPlusRecordType.EmfRectangle:
                Rectangle(data);
                break;
            case EmfPlusRecordType.EmfRoundRect:
                RoundRect(data);
                break;
            case EmfPlusRecordType.EmfRoundArc:
                // Both arc records share one handler. The flag is true only for ArcTo.
                Arc(data, false);
                break;
            case EmfPlusRecordType.EmfChord:
                Chord(data);
                break;
            case EmfPlusRecordType.EmfPie:
                Pie(data);
                break;
            case EmfPlusRecordType.EmfLineTo:
                LineTo(data);
                break;
            case EmfPlusRecordType.EmfArcTo:
                Arc(data, true);
                break;
            case EmfPlusRecordType.EmfPolyDraw:
                PolyDraw(ReadRecordData(data, dataSize), true);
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
                // The region handlers receive both the byte copy and the raw pointer to the same
                // record.
                FillRegion(ReadRecordData(data, dataSize), data);
                break;
            case EmfPlusRecordType.EmfPaintRgn:
                PaintRegion(ReadRecordData(data, dataSize), data);
                break;
            case EmfPlusRecordType.EmfExtSelectClipRgn:
                ExtSelectClipRegion(ReadRecordData(data, dataSize), data);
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
                ExtTextOut(data, false);
                break;
            case EmfPlusRecordType.EmfExtTextOutW:
                ExtTextOut(data, true);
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
                PolyPolygon(ReadRecordData(data, dataSize), false);
                break;
            case EmfPlusRecordType.EmfPolyPolygon16:
                PolyPolygon(ReadRecordData(data, dataSize), false);
                break;
            case EmfPlusRecordType.EmfPolyDraw16:
                PolyDraw(ReadRecordData(data, dataSize), false);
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
                SetLayout(data);
                break;
            }
        } catch (Exception) {
        }
        return true;
    }

    private void ProcessHeader(byte[] A_0) {
        // The reported parameter name "record" differs from the actual parameter name.
        if (A_0 == null) {
            throw new ArgumentNullException("record");
        }
        int offset = 0;
        // The header starts with two rectangles read in sequence, and offset advances past each
        // one. Only the first is kept, as the bounds.
        RectangleF bounds = RectConverter.ToRectangleF(ReadRect(A_0, ref offset));
        // Read only to move offset past the second rectangle; the value is discarded.
        RectConverter.ToRectangleF(ReadRect(A_0, ref offset));
        // The native map mode is fixed when the header is played, before any drawing record.
        GdiNativeMethods.SetMapMode(DeviceContext.Handle, 8);
        GdiPoint origin = default(GdiPoint);
        // The window origin takes the bounds' top-left truncated to int, e.g. X = 10.7 becomes 10.
        // The previous origin written into origin is not used.
        GdiNativeMethods.SetWindowOrgEx(DeviceContext.Handle, (int)bounds.X, (int)bounds.Y, ref origin);
        // The Graphics transform is reset, then shifted by the bounds location appended after any
        // later-composed transform. When the location is (0,0) the translation is skipped, since
        // it would change nothing.
        GetGraphics().ResetTransform();
        PointF location = bounds.Location;
        if (location != PointF.Empty) {
            GetGraphics().TranslateTransform(location.X, location.Y, MatrixOrder.Append);
        }
    }

    private void EndOfFile() {
        // Only the managed Graphics is completed here; native DC state is left as is.
        GetGraphics().Complete();
    }

    /// <summary>
    /// Beyond the null check, the record data is not read.
    /// </summary>
    private void SaveDC(byte[] A_0) {
        if (A_0 == null) {
            throw new ArgumentNullException("record");
        }
        // Three saves happen in a fixed order: native DC, then the Graphics state pushed onto the
        // device context, then the device context's own state. RestoreDC undoes them in the same
        // order.
        GdiNativeMethods.SaveDC(DeviceContext.Handle);
        DeviceContext.PushGraphicsState(GetGraphics().Save());
        DeviceContext.SaveState();
    }

    private void RestoreDC(byte[] A_0) {
        if (A_0 == null) {
            throw new ArgumentNullException("record");
        }
        // The save number is the record's first four bytes, read in machine byte order. In GDI a
        // negative number counts back from the latest save.
        int iSaveDCNumber = BitConverter.ToInt32(A_0, 0);
        GdiNativeMethods.RestoreDC(DeviceContext.Handle, iSaveDCNumber);
        // Exactly one Graphics state is popped per RestoreDC record, whatever iSaveDCNumber holds.
        // DeviceContext.RestoreState does receive the number.
        GetGraphics().Restore(DeviceContext.PopGraphicsState());
        DeviceContext.RestoreState(iSaveDCNumber);
    }

    private void SetMiterLimit(IntPtr A_0) {
        // The record structure is read straight from the record pointer.
        Type recordType = typeof(SetMiterLimitRecord);
        SetMiterLimitRecord record = (SetMiterLimitRecord)ReadStructure(A_0, recordType);
        float oldLimit;
        // The native DC is updated first, and CheckResult is given the native call's result before
        // the managed pen changes.
        bool result = GdiNativeMethods.SetMiterLimit(DeviceContext.Handle, record.MiterLimit, out oldLimit);
        MetafileRendererBase.CheckResult(result);
        // With no pen selected, only the native limit changes. A pen selected later does not
        // receive this value here.
        if (DeviceContext.CurrentPen != null) {
            DeviceContext.CurrentPen.MiterLimit = ConvertMiterLimit((float)record.MiterLimit);
        }
    }

    /// <summary>
    /// The order matters: worldScale is computed from the record and the page transform is updated
    /// before the native world transform is modified.
    /// </summary>
    private void ModifyWorldTransform(IntPtr A_0) {
        Type recordType = typeof(ModifyWorldTransformRecord);
        ModifyWorldTransformRecord record = (ModifyWorldTransformRecord)ReadStructure(A_0, recordType);
        worldScale = GetTransformScale(record);
        UpdatePageTransform();
        // record.Transform is passed by reference and the mode is cast to int for the native call.
        bool result = GdiNativeMethods.ModifyWorldTransform(DeviceContext.Handle, ref record.Transform, (int)record.Mode);
        MetafileRendererBase.CheckResult(result);
    }
}
