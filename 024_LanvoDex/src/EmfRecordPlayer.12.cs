/*
 * Replays the records of an enhanced metafile onto an offscreen canvas that pairs a GDI device
 * context with a managed graphics surface. PlayRecord is the callback handed to metafile
 * enumeration: it dispatches each record type to a handler, and those handlers share the canvas,
 * the current pen and brush, and the rotation angle. Handlers that walk a variable-length payload
 * get a managed copy of the record bytes, while the others read a fixed structure straight from
 * the native pointer. Several handlers update the device context and the managed graphics side by
 * side, so both stay in step. ReleaseResources disposes the canvas and one other held resource
 * when playback is finished.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO.Compression;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Spire.License;
using LanvoDex.Actions;
using CompressionMode = System.IO.Compression.CompressionMode;

internal partial class EmfRecordPlayer : MetafileRecordBase
{
    /// <summary>
    /// Within this class only the (MetafileType, SizeF) constructor assigns metafileType, so the
    /// other constructors leave it at its default value.
    /// </summary>
    [SpecialName]
    public override MetafileType GetMetafileType() => metafileType;

    [SpecialName]
    private OffscreenCanvas GetCanvas() => canvas;

    /// <summary>
    /// The as cast yields null when the current pen was set to something other than a PenState, so
    /// callers must handle null.
    /// </summary>
    [SpecialName]
    private PenState GetPenState() => GetCurrentPen() as PenState;

    [SpecialName]
    private BrushState GetBrushState() => GetCurrentBrush() as BrushState;

    /// <summary>
    /// The default pen and brush are installed before the canvas is created. Record handlers later
    /// change these same objects rather than starting from null.
    /// </summary>
    public EmfRecordPlayer(MetafileType type, SizeF size)
    {
        metafileType = type;
        base.SetCurrentPen(new PenState());
        SetCurrentBrush(new BrushState());
        canvas = new OffscreenCanvas(size);
    }

    /// <summary>
    /// Builds the same default pen, brush and canvas as the constructor above but does not assign
    /// metafileType.
    /// </summary>
    internal EmfRecordPlayer(SizeF size)
    {
        base.SetCurrentPen(new PenState());
        SetCurrentBrush(new BrushState());
        canvas = new OffscreenCanvas(size);
    }

    /// <summary>
    /// Sets neither the canvas nor the default pen and brush in this class, leaving that state to
    /// the base constructor that receives the source.
    /// </summary>
    internal EmfRecordPlayer(MetafileSource source)
        : base(source)
    {
    }

    /// <summary>
    /// The base resources are released first. Each field is then disposed and set to null, so a
    /// second call skips both disposals.
    /// </summary>
    public override void ReleaseResources()
    {
        base.ReleaseResources();

        if (canvas != null)
        {
            canvas.Dispose();
            canvas = null;
        }

        if (disposableResource != null)
        {
            disposableResource.Dispose();
            disposableResource = null;
        }
    }

    /// <summary>
    /// Wraps PlayRecord so the base class can hand it to metafile enumeration, which calls it once
    /// for each record.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumerator() => new Graphics.EnumerateMetafileProc(PlayRecord);

    /// <summary>
    /// Any exception a handler throws is caught and discarded, and the method returns true in every
    /// case, so enumeration always moves on to the next record. A record that fails partway can
    /// therefore leave its state changes half applied.
    /// </summary>
    internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        try
        {
            switch (recordType)
            {
                case EmfPlusRecordType.EmfHeader:
                    // The header handler reads two rectangles one after the other from a shared
                    // offset, so it needs an indexable copy of the record.
                    SetWindowFromBounds(CopyBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfPolyBezier:
                    PlayPolyBezier(data);
                    break;
                case EmfPlusRecordType.EmfPolygon:
                    PlayPolygon(data);
                    break;
                case EmfPlusRecordType.EmfPolyline:
                    PlayPolyline(data);
                    break;
                case EmfPlusRecordType.EmfPolyBezierTo:
                    PlayPolyBezierTo(data);
                    break;
                case EmfPlusRecordType.EmfPolyLineTo:
                    PlayPolylineTo(data);
                    break;
                case EmfPlusRecordType.EmfPolyPolyline:
                    // For the poly-poly and poly-draw handlers, the second argument is true for
                    // the record types without the 16 suffix and false for the 16 variants.
                    PlayPolyPolyline(CopyBytes(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon:
                    PlayPolyPolygon(CopyBytes(data, dataSize), true);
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
                    EndRecording();
                    break;
                case EmfPlusRecordType.EmfSetPixelV:
                    PlayLineTo(data);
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
                    PlaySetStretchBltMode(data);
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
                    PlaySetMetaRgn(data);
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
                    // The save and restore handlers only need a byte array; RestoreState reads its
                    // first four bytes as the saved-state index.
                    SaveState(CopyBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfRestoreDC:
                    RestoreState(CopyBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfSetWorldTransform:
                    SetWorldTransform(data);
                    break;
                case EmfPlusRecordType.EmfModifyWorldTransform:
                    PlayModifyWorldTransform(data);
                    break;
                case EmfPlusRecordType.EmfSelectObject:
                    SelectObject(CopyBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfCreatePen:
                    CreatePen(data);
                    break;
                case EmfPlusRecordType.EmfCreateBrushIndirect:
                    CreateBrush(data);
                    break;
                case EmfPlusRecordType.EmfDeleteObject:
                    DeleteObject(CopyBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfAngleArc:
                    PlayAngleArc(data);
                    break;
                case EmfPlusRecordType.EmfEllipse:
                    PlayEllipse(data);
                    break;
                case EmfPlusRecordType.EmfRectangle:
                    PlayRectangle(data);
                    break;
                case EmfPlusRecordType.EmfRoundRect:
                    PlayRoundRect(data);
                    break;
                case EmfPlusRecordType.EmfRoundArc:
                    // PlayArc is shared by two record types: the flag is false here and true for
                    // ArcTo.
                    PlayArc(data, false);
                    break;
                case EmfPlusRecordType.EmfChord:
                    PlayChord(data);
                    break;
                case EmfPlusRecordType.EmfPie:
                    PlayPie(data);
                    break;
                case EmfPlusRecordType.EmfLineTo:
                    LineTo(data);
                    break;
                case EmfPlusRecordType.EmfArcTo:
                    PlayArc(data, true);
                    break;
                case EmfPlusRecordType.EmfPolyDraw:
                    PlayPolyDraw(CopyBytes(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfSetArcDirection:
                    SetArcDirection(data);
                    break;
                case EmfPlusRecordType.EmfSetMiterLimit:
                    PlaySetMiterLimit(data);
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
                    PlayStrokePath(data);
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
                    // Region records get both a managed copy of the bytes and the raw pointer, so
                    // the handler can index the copy and still pass the original pointer on.
                    FillRegion(CopyBytes(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfPaintRgn:
                    PaintRegion(CopyBytes(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfExtSelectClipRgn:
                    ExtSelectClipRegion(CopyBytes(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfBitBlt:
                    PlayStretchDib(data);
                    break;
                case EmfPlusRecordType.EmfStretchBlt:
                    PlayAlphaBlend(data);
                    break;
                case EmfPlusRecordType.EmfMaskBlt:
                    PlayDrawImage(data);
                    break;
                case EmfPlusRecordType.EmfStretchDIBits:
                    PlayBitBlt(data);
                    break;
                case EmfPlusRecordType.EmfExtCreateFontIndirect:
                    PlayExtCreateFont(data);
                    break;
                case EmfPlusRecordType.EmfExtTextOutA:
                    PlayExtTextOut(data, false);
                    break;
                case EmfPlusRecordType.EmfExtTextOutW:
                    PlayExtTextOut(data, true);
                    break;
                case EmfPlusRecordType.EmfPolyBezier16:
                    PlayPolyBezier16(data);
                    break;
                case EmfPlusRecordType.EmfPolygon16:
                    PaintPolygon(data);
                    break;
                case EmfPlusRecordType.EmfPolyline16:
                    PlayPolyline16(data);
                    break;
                case EmfPlusRecordType.EmfPolyBezierTo16:
                    PlayPolyBezierTo16(data);
                    break;
                case EmfPlusRecordType.EmfPolylineTo16:
                    PlayPolylineTo16(data);
                    break;
                case EmfPlusRecordType.EmfPolyPolyline16:
                    PlayPolyPolygon(CopyBytes(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon16:
                    PlayPolyPolygon(CopyBytes(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfPolyDraw16:
                    PlayPolyDraw(CopyBytes(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                    PlayPatternBrush(data);
                    break;
                case EmfPlusRecordType.EmfExtCreatePen:
                    SelectPen(data);
                    break;
                case EmfPlusRecordType.EmfSetIcmMode:
                    SetICMMode(data);
                    break;
                case EmfPlusRecordType.EmfAlphaBlend:
                    AlphaBlend(data);
                    break;
                case EmfPlusRecordType.EmfSetLayout:
                    SetLayout(data);
                    break;
                // These record types are recognised but deliberately do nothing. Types that are
                // not listed anywhere also fall through the switch without action, and both cases
                // still return true.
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

        // Because this line is reached whether or not a handler threw, a failed record never stops
        // playback.
        return true;
    }

    private void SetWindowFromBounds(byte[] data)
    {
        // A null payload raises ArgumentNullException. Inside PlayRecord that exception is
        // swallowed, so the header is simply skipped.
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("욄윆쌈\ud828\ude0aႌ렎\uf850뤒걔\uda17\ude3c๖ꈘ敚〜", 8));
        }

        int offset = 0;
        // The first rectangle read from the header supplies the bounds whose origin drives both
        // the GDI window origin and the managed translation below.
        RectangleF rectangleF = RecordDecoder.ToRectangle(ReadRectangle(data, ref offset));
        RecordDecoder.ToRectangle(ReadRectangle(data, ref offset));
        // The mapping mode is set to 8 before the window origin, so the origin applies under that
        // mode.
        GdiNative.SetMapMode(GetCanvas().GetHdc(), 8);
        DevicePoint lpPoint = default(DevicePoint);
        // The bounds origin is truncated to integers for GDI. lpPoint only receives the previous
        // origin.
        GdiNative.SetWindowOrgEx(GetCanvas().GetHdc(), (int)rectangleF.X, (int)rectangleF.Y, ref lpPoint);
        // The managed transform is reset so that the header translation replaces any earlier
        // transform instead of adding to it.
        GetGraphics().ResetTransform();
        PointF pointF = rectangleF.Location;
        // The absolute values mean a negative origin and a positive origin both shift the drawing
        // in the positive direction. For example, bounds at (-20, 15) give a translation of (21,
        // 16), including the extra 1 on each axis.
        float offsetX = Math.Abs(pointF.X);
        float offsetY = Math.Abs(pointF.Y);

        // When the origin is exactly (0, 0), no translation is applied and the transform stays
        // identity; the one-unit shift is not added in that case.
        if (pointF != PointF.Empty)
        {
            GetGraphics().TranslateTransform(offsetX + 1f, offsetY + 1f, MatrixOrder.Append);
        }
    }

    private void EndRecording()
    {
        // The end-of-file record calls Finish on the graphics object, so any drawing still pending
        // on it is completed before playback ends.
        GetGraphics().Finish();
    }

    /// <summary>
    /// The payload is only checked for null and never read. State is saved on both sides: the
    /// device context through SaveDC, and the managed graphics state, which is stored on the canvas
    /// before PushState runs.
    /// </summary>
    private void SaveState(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("욄윆쌈\ud828\ude0aႌ렎\uf850뤒걔\uda17\ude3c๖쇌", 7));
        }

        // SaveDC runs first so that the device-context save and the managed save made next
        // describe the same moment in playback.
        GdiNative.SaveDC(GetCanvas().GetHdc());
        GetCanvas().SetSavedState(GetGraphics().Save());
        GetCanvas().PushState();
    }

    private void RestoreState(byte[] data)
    {
        if (data == null)
        {
            // As with the other handlers, the null check throws into PlayRecord, which discards
            // the exception and skips the record.
            throw new ArgumentNullException(PdfNamedAction.b("욄윆쌈\ud828\ude0aႌ렎\uf850뤒걔\uda17\ude3c๖ꑐ瑒≜", 9));
        }

        // The first Int32 of the payload is the saved-state index. In GDI a negative value is
        // relative, so -1 means the most recent save. A payload shorter than four bytes makes
        // BitConverter throw, which PlayRecord swallows.
        int savedIndex = BitConverter.ToInt32(data, 0);
        GdiNative.RestoreDC(GetCanvas().GetHdc(), savedIndex);
        // The managed graphics are restored from the state the canvas last stored, so the device
        // context and the managed surface return together.
        GetGraphics().Restore(GetCanvas().GetSavedState());
        GetCanvas().SetSavedState(savedIndex);
    }

    /// <summary>
    /// Reads a fixed miter-limit record from the pointer and applies it to the device context
    /// first. lpeNewLimit receives the previous limit from GDI, and the return value goes to
    /// CheckResult.
    /// </summary>
    private void PlaySetMiterLimit(IntPtr data)
    {
        Type recordType = typeof(MiterLimitRecord);
        MiterLimitRecord record = (MiterLimitRecord)ReadStructure(data, recordType);
        float lpeNewLimit;
        bool value = GdiNative.SetMiterLimit(GetCanvas().GetHdc(), record.MiterLimit, out lpeNewLimit);
        MetafileRecordBase.CheckResult(value);

        // The managed pen is updated only when the canvas holds one. Its limit passes through
        // ScaleLength, so it follows the same scaling that lengths drawn with that pen receive.
        if (GetCanvas().GetPen() != null)
        {
            GetCanvas().GetPen().MiterLimit = ScaleLength((float)record.MiterLimit);
        }
    }

    private void PlayModifyWorldTransform(IntPtr data)
    {
        Type recordType = typeof(RotationInfo);
        // The rotation angle is taken from the record and applied on the managed side before the
        // GDI call. If CheckResult rejects the GDI result, the managed rotation has already
        // changed.
        RotationInfo rotation = (RotationInfo)ReadStructure(data, recordType);
        rotationAngle = GetAngleDegrees(rotation);
        ApplyRotation();
        // The record's transform field is passed by reference together with its mode, so GDI
        // combines it with the current world transform of the device context.
        bool result = GdiNative.ModifyWorldTransform(GetCanvas().GetHdc(), ref rotation.Transform, (int)rotation.Mode);
        MetafileRecordBase.CheckResult(result);
    }
}
