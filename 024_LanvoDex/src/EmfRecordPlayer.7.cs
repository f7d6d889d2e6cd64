/*
 * Plays back the records of an enhanced metafile by mirroring each one into a native GDI device
 * context and into a managed renderer. The enumeration delegate from CreateEnumerateProc routes
 * every record to PlayRecord, which switches on the record type and hands either the raw record
 * pointer or a managed byte copy to a per-record handler. Handlers share the device context, the
 * selected pen and brush, and the renderer, so state records such as save, restore, transform and
 * object selection change what later drawing records produce. The header record sets up the window
 * origin and renderer translation, and the end-of-file record restores the renderer's base state.
 * DisposeResources releases the device context and any owned resource once playback is finished.
 */
using System;
using System.Drawing;

internal partial class EmfRecordPlayer : EmfPlayerBase
{
    public override System.Drawing.Imaging.MetafileType GetMetafileType()
    {
        return this.metafileType;
    }

    private DeviceContext GetDeviceContext()
    {
        return this.deviceContext;
    }

    /// <summary>
    /// Uses a type test rather than a cast, so this returns null instead of throwing when the
    /// selected pen is not a Pen2; GetBrush below behaves the same way for brushes.
    /// </summary>
    private Pen2 GetPen()
    {
        return this.GetSelectedPen() as Pen2;
    }

    private Brush2 GetBrush()
    {
        return this.GetSelectedBrush() as Brush2;
    }

    /// <summary>
    /// Records the metafile type and prepares a default pen, a default brush and a device context
    /// of the given size before any record is played.
    /// </summary>
    public EmfRecordPlayer(System.Drawing.Imaging.MetafileType type, System.Drawing.SizeF size)
    {
        this.metafileType = type;
        // base.SelectPen calls the base implementation directly, bypassing any override of
        // SelectPen in this class, while the brush goes through normal virtual dispatch.
        base.SelectPen(new Pen2());
        this.SelectBrush(new Brush2());
        this.deviceContext = new DeviceContext(size);
    }

    /// <summary>
    /// Sets up the same default pen, brush and device context as the public constructor, but leaves
    /// metafileType at its default value.
    /// </summary>
    internal EmfRecordPlayer(System.Drawing.SizeF size)
    {
        base.SelectPen(new Pen2());
        this.SelectBrush(new Brush2());
        this.deviceContext = new DeviceContext(size);
    }

    /// <summary>
    /// Only passes the font resolver to the base constructor; no pen, brush or device context is
    /// created here.
    /// </summary>
    internal EmfRecordPlayer(FontResolver renderer) : base(renderer)
    {
    }

    /// <summary>
    /// Releases base resources first, then this class's own, setting each field to null after
    /// disposing it so that a second call skips both blocks.
    /// </summary>
    public override void DisposeResources()
    {
        base.DisposeResources();

        if (this.deviceContext != null)
        {
            this.deviceContext.Dispose();
            this.deviceContext = null;
        }

        if (this.ownedResource != null)
        {
            this.ownedResource.Dispose();
            this.ownedResource = null;
        }
    }

    /// <summary>
    /// Wraps PlayRecord in the delegate that Graphics.EnumerateMetafile invokes once per record.
    /// </summary>
    protected override System.Drawing.Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return new System.Drawing.Graphics.EnumerateMetafileProc(this.PlayRecord);
    }

    /// <summary>
    /// Dispatches one metafile record to its handler. Handlers that parse fixed structures read
    /// from the raw data pointer, while handlers that need the whole variable-length payload first
    /// get a managed copy of dataSize bytes from ReadBytes. Record types listed with an empty case,
    /// and any type not listed at all, are accepted and skipped without touching the device context
    /// or the renderer.
    /// </summary>
    internal bool PlayRecord(System.Drawing.Imaging.EmfPlusRecordType recordType, int flags, int dataSize, System.IntPtr data, System.Drawing.Imaging.PlayRecordCallback callbackData)
    {
        // Any exception thrown by a handler, including ArgumentNullException from the state
        // handlers or a failure while parsing a short record, is caught and discarded so that
        // enumeration carries on with the next record.
        try
        {
            switch (recordType)
            {
                case System.Drawing.Imaging.EmfPlusRecordType.EmfHeader:
                    // The header is read first during playback, so the window origin and renderer
                    // translation it sets apply to every drawing record that follows.
                    this.SetViewport(this.ReadBytes(data, dataSize));
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezier:
                    this.PlayBezierCoords(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolygon:
                    this.PlayPolygonPath(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyline:
                    this.PlayPolyline(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezierTo:
                    this.PlayPolyBezierTo(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyLineTo:
                    this.PlayPolylineTo(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolyline:
                    // The boolean passed to the poly-poly and poly-draw handlers is true for the
                    // full-size record types and false for their 16 variants further down, so the
                    // same handler can parse both layouts.
                    this.PlayPathRecord(this.ReadBytes(data, dataSize), true);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolygon:
                    this.PlayPolyPolygon(this.ReadBytes(data, dataSize), true);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetWindowExtEx:
                    this.PlaySetWindowExt(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetWindowOrgEx:
                    this.PlaySetWindowOrg(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetViewportExtEx:
                    this.PlaySetViewportExt(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetViewportOrgEx:
                    this.PlaySetViewportOrg(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetBrushOrgEx:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfEof:
                    // Restores the renderer's base state so that transforms and other state left
                    // by the metafile do not carry past its end.
                    this.FinishRecording();
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetPixelV:
                    this.PlayCreatePen(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetMapperFlags:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetMapMode:
                    this.PlaySetMapMode(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetBkMode:
                    this.PlaySetBkMode(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetPolyFillMode:
                    this.PlaySetPolyFillMode(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetROP2:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetStretchBltMode:
                    this.PlaySetStretchBltMode(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetTextAlign:
                    this.PlaySetTextAlign(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetColorAdjustment:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetTextColor:
                    this.PlaySetBkColor(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetBkColor:
                    this.PlaySetTextColor(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfOffsetClipRgn:
                    this.PlayTranslate(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfMoveToEx:
                    this.PlayMoveTo(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetMetaRgn:
                    this.PlaySetMetaRgn(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfExcludeClipRect:
                    this.PlayFillRectangle(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfIntersectClipRect:
                    this.PlayRectangleRecord(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfScaleViewportExtEx:
                    this.PlayScaleViewportExt(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfScaleWindowExtEx:
                    this.PlayScaleWindowExt(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSaveDC:
                    // SaveDC and RestoreDC both receive a managed copy of the record; RestoreState
                    // reads the level from that copy.
                    this.SaveState(this.ReadBytes(data, dataSize));
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfRestoreDC:
                    this.RestoreState(this.ReadBytes(data, dataSize));
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetWorldTransform:
                    this.PlaySetWorldTransform(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfModifyWorldTransform:
                    this.ModifyWorldTransform(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSelectObject:
                    this.PlaySelectObject(this.ReadBytes(data, dataSize));
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfCreatePen:
                    this.PlayCreatePen2(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateBrushIndirect:
                    this.PlayCreateBrush(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfDeleteObject:
                    this.PlayDeleteObject(this.ReadBytes(data, dataSize));
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfAngleArc:
                    this.PlayAngleArc(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfEllipse:
                    this.PlayEllipse(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfRectangle:
                    this.PlayRectangle(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfRoundRect:
                    this.PlayRoundRect(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfRoundArc:
                    // PlayArcRecord is shared; ArcTo passes true and the other arc record passes
                    // false.
                    this.PlayArcRecord(data, false);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfChord:
                    this.PlayChord(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfPie:
                    this.PlayPie(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSelectPalette:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfCreatePalette:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetPaletteEntries:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfResizePalette:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfRealizePalette:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtFloodFill:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfLineTo:
                    this.PlayLineTo(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfArcTo:
                    this.PlayArcRecord(data, true);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyDraw:
                    this.PlayPathWithPointTypes(this.ReadBytes(data, dataSize), true);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetArcDirection:
                    this.PlaySetAngleDirection(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetMiterLimit:
                    this.SetMiterLimit(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfBeginPath:
                    this.PlayBeginPath(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfEndPath:
                    this.PlayEndPath(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfCloseFigure:
                    this.PlayCloseFigure(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfFillPath:
                    this.PlayFillPath(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfStrokeAndFillPath:
                    this.PlayStrokeAndFillPath(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfStrokePath:
                    this.PlayFillPath2(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfFlattenPath:
                    this.PlayFlattenPath(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfWidenPath:
                    this.PlayWidenPath(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSelectClipPath:
                    this.PlaySelectClipPath(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfAbortPath:
                    this.PlayAbortPath(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfReserved069:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfGdiComment:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfFillRgn:
                    // The region records pass both the managed copy and the original pointer, so
                    // their handlers can use either form of the payload.
                    this.PlayFillRegion(this.ReadBytes(data, dataSize), data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfFrameRgn:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfInvertRgn:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfPaintRgn:
                    this.PlayClipRegion(this.ReadBytes(data, dataSize), data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtSelectClipRgn:
                    this.ApplyRegionRecord(this.ReadBytes(data, dataSize), data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfBitBlt:
                    this.PlayStretchBlt(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfStretchBlt:
                    this.PlayTransparentBlt(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfMaskBlt:
                    this.PlayDrawImage(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfPlgBlt:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetDIBitsToDevice:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfStretchDIBits:
                    this.PlayBitBlt(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtCreateFontIndirect:
                    this.PlaySelectFont(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtTextOutA:
                    // The A and W text records share one handler, distinguished only by the
                    // boolean: false for ExtTextOutA and true for ExtTextOutW.
                    this.PlayExtTextOut(data, false);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtTextOutW:
                    this.PlayExtTextOut(data, true);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezier16:
                    this.PlayBezierRecordPoints(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolygon16:
                    this.PlayPolygon16(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyline16:
                    this.PlayPolylineRecord(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezierTo16:
                    this.PlayPolyBezierToRecord(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolylineTo16:
                    this.PlayPolylineToRecord(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolyline16:
                    this.PlayPolyPolygon(this.ReadBytes(data, dataSize), false);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolygon16:
                    this.PlayPolyPolygon(this.ReadBytes(data, dataSize), false);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyDraw16:
                    this.PlayPathWithPointTypes(this.ReadBytes(data, dataSize), false);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateMonoBrush:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                    this.PlayTextureBrush(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtCreatePen:
                    this.PlayExtCreatePen(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyTextOutA:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyTextOutW:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetIcmMode:
                    this.PlaySetIcmMode(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateColorSpace:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetColorSpace:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfDeleteColorSpace:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfGlsRecord:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfGlsBoundedRecord:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfPixelFormat:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfDrawEscape:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtEscape:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfStartDoc:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSmallTextOut:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfForceUfiMapping:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfNamedEscpae:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfColorCorrectPalette:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetIcmProfileA:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetIcmProfileW:
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfAlphaBlend:
                    this.DrawImageRecord(data);
                    break;

                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetLayout:
                    this.PlaySetLayout(data);
                    break;

                default:
                    break;
            }
        }
        catch (Exception)
        {
        }
        // Returning true on every path, including after a caught exception, tells the enumeration
        // to continue with the next record.
        return true;
    }

    /// <summary>
    /// Takes the header payload, reads its leading bounds rectangle, and aligns both the native
    /// device context and the renderer with that rectangle's top-left corner.
    /// </summary>
    private void SetViewport(byte[] header)
    {
        if (header == null)
        {
            throw new ArgumentNullException();
        }

        // The offset is passed by reference, so each ReadNativeRect call moves it past the
        // rectangle it has just read.
        int offset = 0;
        RectangleF bounds = EmfGeometry.ToRectangleF(this.ReadNativeRect(header, ref offset));
        // The second rectangle is read and thrown away; the call only advances the offset past it.
        EmfGeometry.ToRectangleF(this.ReadNativeRect(header, ref offset));
        NativePoint previousOrigin = default;
        // The map mode is set before the window origin so that the new origin applies under that
        // mode.
        GdiNative.SetMapMode(this.GetDeviceContext().GetHandle(), 8);
        // The bounds are truncated to integers for the native call. For example, bounds at (10.7,
        // 20.2) set the window origin to (10, 20), while the renderer translation below uses the
        // unrounded 10.7 and 20.2.
        GdiNative.SetWindowOrgEx(this.GetDeviceContext().GetHandle(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
        // EnsureGraphics runs before the translation so that the renderer has a graphics object to
        // transform.
        this.GetRenderer().EnsureGraphics();
        PointF location = bounds.Location;
        float originX = location.X;
        float originY = location.Y;
        // A header whose bounds start at (0, 0) adds no translation; any other origin is appended
        // to the renderer's existing transform.
        if (location != PointF.Empty)
        {
            this.GetRenderer().TranslateTransform2(originX, originY, System.Drawing.Drawing2D.MatrixOrder.Append);
        }
    }

    /// <summary>
    /// Called for the end-of-file record; restores the renderer's base state.
    /// </summary>
    private void FinishRecording()
    {
        this.GetRenderer().RestoreBaseState();
    }

    /// <summary>
    /// Saves state in three places in a fixed order: the native DC stack, the renderer's graphics
    /// state pushed onto the device context, and the device context's current object selection.
    /// RestoreState unwinds the same three places.
    /// </summary>
    private void SaveState(byte[] record)
    {
        // The record's contents are never read here, but a null record throws, and PlayRecord then
        // swallows that exception, so nothing is saved.
        if (record == null)
        {
            throw new ArgumentNullException();
        }

        GdiNative.SaveDC(this.GetDeviceContext().GetHandle());
        this.GetDeviceContext().PushGraphicsState(this.GetRenderer().SaveState());
        this.GetDeviceContext().SaveSelection();
    }

    /// <summary>
    /// Undoes a SaveState by handing the same level value to both the native RestoreDC and the
    /// device context's own stack, so the native and managed stacks unwind together.
    /// </summary>
    private void RestoreState(byte[] record)
    {
        if (record == null)
        {
            throw new ArgumentNullException();
        }

        // The level is the first four bytes of the record, read in machine byte order; a record
        // shorter than four bytes makes BitConverter throw, and PlayRecord then swallows the
        // exception.
        int savedLevel = BitConverter.ToInt32(record, 0);
        GdiNative.RestoreDC(this.GetDeviceContext().GetHandle(), savedLevel);
        // The renderer is restored from the graphics state at the top of the device context's
        // stack, which is only peeked here; the stack itself is trimmed by PopToLevel on the next
        // line.
        this.GetRenderer().RestoreState(this.GetDeviceContext().PeekGraphicsState());
        this.GetDeviceContext().PopToLevel(savedLevel);
    }

    /// <summary>
    /// Applies a miter limit to the native device context and then copies it to the active pen, if
    /// there is one.
    /// </summary>
    private void SetMiterLimit(System.IntPtr record)
    {
        Type structType = typeof(HandleValue);
        // The record is parsed as a HandleValue structure, and its Value field is taken as the
        // limit.
        HandleValue miterLimit = (HandleValue)this.ReadStructFields(record, structType);
        bool succeeded = GdiNative.SetMiterLimit(this.GetDeviceContext().GetHandle(), miterLimit.Value, out float previousLimit);
        // The native result is checked before the active pen is touched.
        EmfPlayerBase.CheckResult(succeeded);

        if (this.GetDeviceContext().GetActivePen() != null)
        {
            // The pen receives the limit converted through LogicalToDeviceX, so its miter limit is
            // in device units rather than the logical units stored in the record.
            this.GetDeviceContext().GetActivePen().MiterLimit = this.LogicalToDeviceX(miterLimit.Value);
        }
    }

    /// <summary>
    /// Applies a world-transform change to the native device context after recording a derived
    /// value in currentTransform.
    /// </summary>
    private void ModifyWorldTransform(System.IntPtr record)
    {
        Type structType = typeof(ArcSource);
        ArcSource transformRecord = (ArcSource)this.ReadStructFields(record, structType);
        // currentTransform is computed from the parsed record before the native call, so it is
        // updated even when the native call fails.
        this.currentTransform = this.ComputeAngleDegrees(transformRecord);
        // GDI only accepts world transforms in advanced graphics mode, so that mode is ensured
        // before ModifyWorldTransform is called.
        this.EnsureAdvancedGraphicsMode();
        // The transform is passed by reference straight from the parsed structure, and its Mode
        // field is cast to int to select how the native call combines it with the existing
        // transform.
        bool succeeded = GdiNative.ModifyWorldTransform(this.GetDeviceContext().GetHandle(), ref transformRecord.Transform, (int)transformRecord.Mode);
        EmfPlayerBase.CheckResult(succeeded);
    }
}
