/*
 * Replays the records of an enhanced metafile through a GDI device context and a renderer, keeping
 * the two in step. CreateEnumerateProc hands PlayRecord to Graphics.EnumerateMetafile, which calls
 * it once per record. PlayRecord dispatches on the record type to a handler that reads its data
 * either from the raw pointer or from a copied byte array. The header record must come first: it
 * sets the mapping mode and window origin and initializes the renderer's graphics. The end-of-file
 * record releases those graphics. Save and restore records push and pop state on both the device
 * context and the renderer, and the device context is disposed with the player.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
internal partial class EmfPlayer : RecordPlayerBase
{
    public override MetafileType GetMetafileType()
    {
        return metafileType;
    }
    private GraphicsContextHandle GetDeviceContext()
    {
        return deviceContext;
    }
    /// <summary>
    /// The "as" cast yields null when the current pen is not a PenHandle, so callers must handle a
    /// null pen.
    /// </summary>
    private PenHandle GetPenResource()
    {
        return GetCurrentPen() as PenHandle;
    }
    /// <summary>
    /// Returns null when the current brush is not a BrushHandle, in the same way as GetPenResource.
    /// </summary>
    private BrushHandle GetBrushResource()
    {
        return GetCurrentBrush() as BrushHandle;
    }
    /// <summary>
    /// Installs a default pen and brush and creates a device context of the given size; only this
    /// constructor records the metafile type that GetMetafileType returns.
    /// </summary>
    public EmfPlayer(MetafileType type, SizeF size)
    {
        metafileType = type;
        base.SetCurrentPen(new PenHandle());
        SetCurrentBrush(new BrushHandle());
        deviceContext = new GraphicsContextHandle(size);
    }
    /// <summary>
    /// Does the same setup as the public constructor but leaves metafileType at its default value.
    /// </summary>
    internal EmfPlayer(SizeF size)
    {
        base.SetCurrentPen(new PenHandle());
        SetCurrentBrush(new BrushHandle());
        deviceContext = new GraphicsContextHandle(size);
    }
    /// <summary>
    /// Passes the renderer to the base class and creates no pen, brush or device context, so
    /// deviceContext stays null until something else assigns it.
    /// </summary>
    internal EmfPlayer(BrushConverter renderer)
        : base(renderer)
    {
    }
    /// <summary>
    /// The base resources are released first; each context is then disposed and nulled, so a second
    /// call does nothing, and a context never created is skipped.
    /// </summary>
    public override void DisposeResources()
    {
        base.DisposeResources();
        if (deviceContext != null)
        {
            deviceContext.Dispose();
            deviceContext = null;
        }
        if (auxiliaryContext != null)
        {
            auxiliaryContext.Dispose();
            auxiliaryContext = null;
        }
    }
    /// <summary>
    /// The delegate is bound to this instance, so every record of the enumeration updates this
    /// player's device context and renderer state.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(PlayRecord);
    }
    /// <summary>
    /// Returning true tells EnumerateMetafile to continue with the next record. Record types with
    /// no case do nothing. An exception thrown by any handler, including one caused by a short or
    /// malformed record, is caught, and enumeration still moves on.
    /// </summary>
    internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, nint data, PlayRecordCallback callbackData)
    {
        try
        {
            // Handlers that parse fixed structures take the raw pointer, while those that need the
            // whole variable-length record, or a null check, get a copy of dataSize bytes from
            // ReadBytes.
            switch (recordType)
            {
                // The header has to be played before any drawing record, because it sets the
                // mapping mode and window origin and initializes the renderer's graphics.
                case EmfPlusRecordType.EmfHeader:
                    SetWindowFromHeader(ReadBytes(data, dataSize));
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
                    // The Boolean is true for the records with 32-bit coordinates and false for
                    // the 16-bit forms further down.
                    PlayPolyPolyline(ReadBytes(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon:
                    PlayPolyPolygon(ReadBytes(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfSetWindowExtEx:
                    PlaySetWindowExt(data);
                    break;
                case EmfPlusRecordType.EmfSetWindowOrgEx:
                    PlaySetWindowOrg(data);
                    break;
                case EmfPlusRecordType.EmfSetViewportExtEx:
                    PlaySetViewportExt(data);
                    break;
                case EmfPlusRecordType.EmfSetViewportOrgEx:
                    PlaySetViewportOrg(data);
                    break;
                // Releases the renderer graphics set up by the header, so records that follow the
                // end-of-file record find no initialized graphics.
                case EmfPlusRecordType.EmfEof:
                    CompleteFrame();
                    break;
                case EmfPlusRecordType.EmfSetPixelV:
                    PlayDrawLine(data);
                    break;
                case EmfPlusRecordType.EmfSetMapMode:
                    PlaySetMapMode(data);
                    break;
                case EmfPlusRecordType.EmfSetBkMode:
                    PlaySetBkMode(data);
                    break;
                case EmfPlusRecordType.EmfSetPolyFillMode:
                    PlaySetPolyFillMode(data);
                    break;
                case EmfPlusRecordType.EmfSetStretchBltMode:
                    PlaySetStretchBltMode(data);
                    break;
                case EmfPlusRecordType.EmfSetTextAlign:
                    PlaySetTextAlign(data);
                    break;
                case EmfPlusRecordType.EmfSetTextColor:
                    PlaySetBkColor(data);
                    break;
                case EmfPlusRecordType.EmfSetBkColor:
                    PlaySetTextColor(data);
                    break;
                case EmfPlusRecordType.EmfOffsetClipRgn:
                    PlayOffsetClipRgn(data);
                    break;
                case EmfPlusRecordType.EmfMoveToEx:
                    PlayMoveTo(data);
                    break;
                case EmfPlusRecordType.EmfSetMetaRgn:
                    PlaySetMetaRgn(data);
                    break;
                case EmfPlusRecordType.EmfExcludeClipRect:
                    PlayExcludeClipRect(data);
                    break;
                case EmfPlusRecordType.EmfIntersectClipRect:
                    PlayIntersectClipRect(data);
                    break;
                case EmfPlusRecordType.EmfScaleViewportExtEx:
                    PlayScaleViewportExt(data);
                    break;
                case EmfPlusRecordType.EmfScaleWindowExtEx:
                    PlayScaleWindowExt(data);
                    break;
                case EmfPlusRecordType.EmfSaveDC:
                    SaveState(ReadBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfRestoreDC:
                    RestoreState(ReadBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfSetWorldTransform:
                    PlaySetWorldTransform(data);
                    break;
                case EmfPlusRecordType.EmfModifyWorldTransform:
                    ModifyWorldTransformRecord(data);
                    break;
                case EmfPlusRecordType.EmfSelectObject:
                    PlaySelectObject(ReadBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfCreatePen:
                    PlayCreatePen(data);
                    break;
                case EmfPlusRecordType.EmfCreateBrushIndirect:
                    PlayCreateBrush(data);
                    break;
                case EmfPlusRecordType.EmfDeleteObject:
                    PlayDeleteObject(ReadBytes(data, dataSize));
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
                    PlayArcTo(data, false);
                    break;
                case EmfPlusRecordType.EmfChord:
                    PlayArcPath(data);
                    break;
                case EmfPlusRecordType.EmfPie:
                    PlayPie(data);
                    break;
                case EmfPlusRecordType.EmfLineTo:
                    PlayLineTo(data);
                    break;
                case EmfPlusRecordType.EmfArcTo:
                    PlayArcTo(data, true);
                    break;
                case EmfPlusRecordType.EmfPolyDraw:
                    PlayPolyDraw(ReadBytes(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfSetArcDirection:
                    PlaySetArcDirection(data);
                    break;
                case EmfPlusRecordType.EmfSetMiterLimit:
                    SetMiterLimitRecord(data);
                    break;
                case EmfPlusRecordType.EmfBeginPath:
                    PlayBeginPath(data);
                    break;
                case EmfPlusRecordType.EmfEndPath:
                    PlayEndPath(data);
                    break;
                case EmfPlusRecordType.EmfCloseFigure:
                    PlayCloseFigure(data);
                    break;
                case EmfPlusRecordType.EmfFillPath:
                    PlayFillPath(data);
                    break;
                case EmfPlusRecordType.EmfStrokeAndFillPath:
                    PlayStrokeAndFillPath(data);
                    break;
                case EmfPlusRecordType.EmfStrokePath:
                    PlayFillPath2(data);
                    break;
                case EmfPlusRecordType.EmfFlattenPath:
                    PlayFlattenPath(data);
                    break;
                case EmfPlusRecordType.EmfWidenPath:
                    PlayWidenPath(data);
                    break;
                case EmfPlusRecordType.EmfSelectClipPath:
                    PlaySelectClipPath(data);
                    break;
                case EmfPlusRecordType.EmfAbortPath:
                    PlayAbortPath(data);
                    break;
                case EmfPlusRecordType.EmfFillRgn:
                    // The region handlers receive both the copied bytes and the original pointer.
                    PlayFillRgn(ReadBytes(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfPaintRgn:
                    PlayPaintRgn(ReadBytes(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfExtSelectClipRgn:
                    PlayExtSelectClipRgn(ReadBytes(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfBitBlt:
                    PlayStretchBlt(data);
                    break;
                case EmfPlusRecordType.EmfStretchBlt:
                    PlayMaskBlt(data);
                    break;
                case EmfPlusRecordType.EmfMaskBlt:
                    PlayImageDraw(data);
                    break;
                case EmfPlusRecordType.EmfStretchDIBits:
                    PlayBitBlt(data);
                    break;
                case EmfPlusRecordType.EmfExtCreateFontIndirect:
                    PlayCreateFont(data);
                    break;
                case EmfPlusRecordType.EmfExtTextOutA:
                    // The flag is false for the ANSI text record and true for the wide-character
                    // one.
                    PlayTextOut(data, false);
                    break;
                case EmfPlusRecordType.EmfExtTextOutW:
                    PlayTextOut(data, true);
                    break;
                case EmfPlusRecordType.EmfPolyBezier16:
                    PlayPolyBezier16(data);
                    break;
                case EmfPlusRecordType.EmfPolygon16:
                    PlayPolygon16(data);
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
                    PlayPolyPolygon(ReadBytes(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon16:
                    PlayPolyPolygon(ReadBytes(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfPolyDraw16:
                    PlayPolyDraw(ReadBytes(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                    PlayCreateTextureBrush(data);
                    break;
                case EmfPlusRecordType.EmfExtCreatePen:
                    PlayExtCreatePen(data);
                    break;
                case EmfPlusRecordType.EmfSetIcmMode:
                    PlaySetIcmMode(data);
                    break;
                case EmfPlusRecordType.EmfAlphaBlend:
                    PlayAlphaBlend(data);
                    break;
                case EmfPlusRecordType.EmfSetLayout:
                    PlaySetLayout(data);
                    break;
            }
        }
        catch (Exception)
        {
        }
        // Reached both after a normal return from a handler and after a caught exception.
        return true;
    }
    private void SetWindowFromHeader(byte[] headerData)
    {
        if (headerData == null)
        {
            // The argument name comes from DecodeString, in the same way as the other null checks
            // below.
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 0));
        }
        // Reading starts at offset 0 of the copied record data, and ReadRectangle advances
        // startIndex past the rectangle it reads.
        int startIndex = 0;
        RectangleF bounds = EmfRect.ToRectangleF(ReadRectangle(headerData, ref startIndex));
        // Fixes the mapping mode on the real HDC so that later GDI calls use the same
        // logical-to-device mapping as the metafile.
        GdiNative.SetMapMode(GetDeviceContext().GetHdc(), 8);
        DcOrigin previousOrigin = default(DcOrigin);
        // The window origin is the bounds' top-left corner truncated to whole units, for example
        // (10.7, -3.2) becomes (10, -3); the previous origin is written to previousOrigin but not
        // used.
        GdiNative.SetWindowOrgEx(GetDeviceContext().GetHdc(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
        // Graphics are initialized before the translation below, so that the translation applies
        // to freshly set-up graphics.
        GetRenderer().InitializeGraphics();
        PointF location = bounds.Location;
        // A header whose bounds start at (0, 0) needs no translation, so the call is skipped. Any
        // other corner is appended to the renderer transform after the existing transformations.
        if (location != PointF.Empty)
        {
            GetRenderer().TranslateTransform2(location.X, location.Y, MatrixOrder.Append);
        }
    }
    private void CompleteFrame()
    {
        GetRenderer().ReleaseGraphics();
    }
    /// <summary>
    /// The record bytes are only checked for null; their contents are not read here.
    /// </summary>
    private void SaveState(byte[] recordData)
    {
        if (recordData == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 1));
        }
        // Saves the GDI state first and then stores the renderer's saved state in the device
        // context. The save level is counted so that it tracks the GDI save stack.
        GdiNative.SaveDC(GetDeviceContext().GetHdc());
        GetDeviceContext().SetState(GetRenderer().SaveState());
        GetDeviceContext().IncrementSaveLevel();
    }
    private void RestoreState(byte[] recordData)
    {
        if (recordData == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 13));
        }
        // The first four bytes are the saved-state index passed to RestoreDC; a record shorter
        // than four bytes makes BitConverter throw, and PlayRecord catches the exception.
        int savedState = BitConverter.ToInt32(recordData, 0);
        GdiNative.RestoreDC(GetDeviceContext().GetHdc(), savedState);
        // The renderer state has to be read from the device context before SetState overwrites it
        // on the next line; reversing the two calls would restore the wrong state.
        GetRenderer().RestoreState(GetDeviceContext().GetSavedState());
        GetDeviceContext().SetState(savedState);
    }
    private void SetMiterLimitRecord(nint data)
    {
        // The miter-limit structure is read straight from the record pointer.
        Type typeFromHandle = typeof(MiterLimitRecord);
        MiterLimitRecord record = (MiterLimitRecord)ReadStructure(data, typeFromHandle);
        float previousLimit;
        // The GDI device context receives the limit in logical units, and a failed call is passed
        // to CheckResult.
        bool result = GdiNative.SetMiterLimit(GetDeviceContext().GetHdc(), record.MiterLimit, out previousLimit);
        RecordPlayerBase.CheckResult(result);
        // Only an existing managed pen is updated, with the limit converted through the horizontal
        // logical-to-device scale. With no pen, only the GDI context holds the new value.
        if (GetDeviceContext().GetPen() != null)
        {
            GetDeviceContext().GetPen().MiterLimit = LogicalToDeviceX(record.MiterLimit);
        }
    }
    private void ModifyWorldTransformRecord(nint data)
    {
        Type typeFromHandle = typeof(TransformInfo);
        // The transform and its combination mode are read together, and the mode enum is cast to
        // the integer that ModifyWorldTransform expects.
        TransformInfo transformInfo = (TransformInfo)ReadStructure(data, typeFromHandle);
        // The rotation angle is computed from the record itself, so it is stored before GDI
        // combines the transform with the current one.
        savedTransform = ComputeRotationAngle(transformInfo);
        // GDI applies world transforms only to a device context in advanced graphics mode, so this
        // call has to come before ModifyWorldTransform.
        EnsureAdvancedGraphicsMode();
        bool result = GdiNative.ModifyWorldTransform(GetDeviceContext().GetHdc(), ref transformInfo.Transform, (int)transformInfo.Mode);
        RecordPlayerBase.CheckResult(result);
    }
}
