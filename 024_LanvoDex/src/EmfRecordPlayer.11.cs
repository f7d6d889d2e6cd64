/*
 * Replays the records of an enhanced metafile, one at a time, as a delegate callback during GDI+
 * metafile enumeration. PlayRecord switches on each record type and hands it to a handler. Some
 * handlers get the raw record pointer, and others get a managed byte copy made by ReadBytes. The
 * handlers shown here mirror each change twice: once onto a native device context reached through
 * GetDeviceContext, and once onto the render canvas from GetCanvas, so the two stay in step. The
 * first two constructors install fresh state and brush holders and create the device context
 * before any record is played.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal partial class EmfRecordPlayer : EmfRecordPlayerBase
{
    /// <summary>
    /// Returns the type stored at construction. Only the (type, size) constructor shown here
    /// assigns it.
    /// </summary>
    public override MetafileType GetMetafileType()
    {
        return metafileType;
    }

    private DeviceContextHandle GetDeviceContext()
    {
        return deviceContext;
    }

    /// <summary>
    /// Uses an "as" cast, so this yields null rather than throwing when the stored state object is
    /// not a StateHolder.
    /// </summary>
    private StateHolder GetStateHolder()
    {
        return GetState() as StateHolder;
    }

    /// <summary>
    /// Like GetStateHolder, this yields null if the stored brush state is some other type.
    /// </summary>
    private BrushHolder GetBrushHolder()
    {
        return GetBrushState() as BrushHolder;
    }

    /// <summary>
    /// The state and brush holders are installed before the device context is created, so all three
    /// exist by the time enumeration calls PlayRecord.
    /// </summary>
    public EmfRecordPlayer(MetafileType type, SizeF size)
    {
        this.metafileType = type;
        base.SetState(new StateHolder());
        SetBrushState(new BrushHolder());
        this.deviceContext = new DeviceContextHandle(size);
    }

    /// <summary>
    /// Matches the first constructor except that it leaves the metafile type unassigned.
    /// </summary>
    internal EmfRecordPlayer(SizeF size)
    {
        base.SetState(new StateHolder());
        SetBrushState(new BrushHolder());
        this.deviceContext = new DeviceContextHandle(size);
    }

    /// <summary>
    /// Passes the canvas to the base class and creates no device context or holders here.
    /// </summary>
    internal EmfRecordPlayer(RenderCanvas canvas)
        : base(canvas)
    {
    }

    /// <summary>
    /// Disposes the base first, then its own handles. Each field is nulled after disposal, so a
    /// second call skips what is already released.
    /// </summary>
    public override void Dispose2()
    {
        base.Dispose2();

        if (this.deviceContext != null)
        {
            this.deviceContext.Dispose();
            this.deviceContext = null;
        }

        if (this.stateHolder != null)
        {
            this.stateHolder.Dispose();
            this.stateHolder = null;
        }
    }

    /// <summary>
    /// Wraps PlayRecord as the enumeration delegate, so every record enumerated from the metafile
    /// is routed through its switch.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateCallback()
    {
        return new Graphics.EnumerateMetafileProc(this.PlayRecord);
    }

    /// <summary>
    /// dataSize is used only where a handler needs a managed copy of the record body. The other
    /// handlers read structures directly from the unmanaged pointer.
    /// </summary>
    internal bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        try
        {
            // Record types with an empty case, and any type not listed, are consumed without
            // effect. The enumeration still moves past them because the method returns true.
            switch (recordType)
            {
                case EmfPlusRecordType.EmfAbortPath:
                    this.AbortPath(data);
                    break;
                case EmfPlusRecordType.EmfAlphaBlend:
                    this.AlphaBlend(data);
                    break;
                case EmfPlusRecordType.EmfAngleArc:
                    this.DrawAngleArc(data);
                    break;
                case EmfPlusRecordType.EmfArcTo:
                    // The bool tells DrawArc which record it is drawing: true for ArcTo, false for
                    // the RoundArc record handled further down.
                    this.DrawArc(data, true);
                    break;
                case EmfPlusRecordType.EmfBeginPath:
                    this.BeginPathBracket(data);
                    break;
                case EmfPlusRecordType.EmfBitBlt:
                    this.BitBlt(data);
                    break;
                case EmfPlusRecordType.EmfChord:
                    this.DrawChord(data);
                    break;
                case EmfPlusRecordType.EmfCloseFigure:
                    this.CloseFigure(data);
                    break;
                case EmfPlusRecordType.EmfColorCorrectPalette:
                    break;
                case EmfPlusRecordType.EmfCreateBrushIndirect:
                    this.CreateBrush(data);
                    break;
                case EmfPlusRecordType.EmfCreateColorSpace:
                    break;
                case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                    this.CreatePatternBrush(data);
                    break;
                case EmfPlusRecordType.EmfCreateMonoBrush:
                    break;
                case EmfPlusRecordType.EmfCreatePalette:
                    break;
                case EmfPlusRecordType.EmfCreatePen:
                    this.CreateSimplePen(data);
                    break;
                case EmfPlusRecordType.EmfDeleteColorSpace:
                    break;
                case EmfPlusRecordType.EmfDeleteObject:
                    // DeleteObject works on a byte copy of the record, not on the pointer.
                    this.DeleteObject(this.ReadBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfDrawEscape:
                    break;
                case EmfPlusRecordType.EmfEllipse:
                    this.DrawEllipse(data);
                    break;
                case EmfPlusRecordType.EmfEndPath:
                    this.EndPathBracket(data);
                    break;
                case EmfPlusRecordType.EmfEof:
                    // The end-of-file record resets the canvas, so state left by this metafile
                    // does not carry over to later drawing.
                    this.ResetTransform();
                    break;
                case EmfPlusRecordType.EmfExcludeClipRect:
                    this.ExcludeClipRect(data);
                    break;
                case EmfPlusRecordType.EmfExtCreateFontIndirect:
                    this.CreateFont(data);
                    break;
                case EmfPlusRecordType.EmfExtCreatePen:
                    this.CreatePen(data);
                    break;
                case EmfPlusRecordType.EmfExtEscape:
                    break;
                case EmfPlusRecordType.EmfExtFloodFill:
                    break;
                case EmfPlusRecordType.EmfExtSelectClipRgn:
                    // The clip-region handler gets both a managed copy and the original pointer.
                    // The region fill and paint handlers below are called the same way.
                    this.SelectClipRegion(this.ReadBytes(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfExtTextOutA:
                    // The flag selects the string width: false for the ANSI text record, true for
                    // the wide-character one.
                    this.ExtTextOut(data, false);
                    break;
                case EmfPlusRecordType.EmfExtTextOutW:
                    this.ExtTextOut(data, true);
                    break;
                case EmfPlusRecordType.EmfFillPath:
                    this.FillPath(data);
                    break;
                case EmfPlusRecordType.EmfFillRgn:
                    this.FillRegion(this.ReadBytes(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfFlattenPath:
                    this.FlattenPath(data);
                    break;
                case EmfPlusRecordType.EmfForceUfiMapping:
                    break;
                case EmfPlusRecordType.EmfFrameRgn:
                    break;
                case EmfPlusRecordType.EmfGdiComment:
                    break;
                case EmfPlusRecordType.EmfGlsBoundedRecord:
                    break;
                case EmfPlusRecordType.EmfGlsRecord:
                    break;
                case EmfPlusRecordType.EmfHeader:
                    // The header record's bytes are used to set up the window origin and the
                    // canvas translation before drawing records follow.
                    this.SetWindowOrigin(this.ReadBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfIntersectClipRect:
                    this.IntersectClipRect(data);
                    break;
                case EmfPlusRecordType.EmfInvertRgn:
                    break;
                case EmfPlusRecordType.EmfLineTo:
                    this.LineToPoint(data);
                    break;
                case EmfPlusRecordType.EmfMaskBlt:
                    this.MaskBlt(data);
                    break;
                case EmfPlusRecordType.EmfModifyWorldTransform:
                    // ModifyWorldTransform records go to SetWorldTransform, while
                    // SetWorldTransform records go to ReplaceWorldTransform further down.
                    this.SetWorldTransform(data);
                    break;
                case EmfPlusRecordType.EmfMoveToEx:
                    this.MoveToPoint(data);
                    break;
                case EmfPlusRecordType.EmfNamedEscpae:
                    break;
                case EmfPlusRecordType.EmfOffsetClipRgn:
                    this.OffsetClipRegion(data);
                    break;
                case EmfPlusRecordType.EmfPaintRgn:
                    this.PaintRegion(this.ReadBytes(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfPie:
                    this.DrawPie(data);
                    break;
                case EmfPlusRecordType.EmfPixelFormat:
                    break;
                case EmfPlusRecordType.EmfPlgBlt:
                    break;
                case EmfPlusRecordType.EmfPolyBezier:
                    this.DrawPolyBezier32(data);
                    break;
                case EmfPlusRecordType.EmfPolyBezier16:
                    this.DrawPolyBezier16(data);
                    break;
                case EmfPlusRecordType.EmfPolyBezierTo:
                    this.DrawPolyBezierTo32(data);
                    break;
                case EmfPlusRecordType.EmfPolyBezierTo16:
                    this.DrawPolyBezierTo16(data);
                    break;
                case EmfPlusRecordType.EmfPolyDraw:
                    // true means the points are 32-bit and false means 16-bit. The poly-polygon
                    // and poly-polyline cases below use the same flag.
                    this.DrawPolyDraw(this.ReadBytes(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfPolyDraw16:
                    this.DrawPolyDraw(this.ReadBytes(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfPolygon:
                    this.DrawPolygon32(data);
                    break;
                case EmfPlusRecordType.EmfPolygon16:
                    this.DrawPolygon(data);
                    break;
                case EmfPlusRecordType.EmfPolyline:
                    this.DrawPolyline32(data);
                    break;
                case EmfPlusRecordType.EmfPolyline16:
                    this.DrawPolyline16(data);
                    break;
                case EmfPlusRecordType.EmfPolyLineTo:
                    this.DrawPolylineTo32(data);
                    break;
                case EmfPlusRecordType.EmfPolylineTo16:
                    this.DrawPolylineTo16(data);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon:
                    this.DrawPolyPolygon(this.ReadBytes(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon16:
                    this.DrawPolyPolygon(this.ReadBytes(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfPolyPolyline:
                    this.DrawPolyPolyline(this.ReadBytes(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfPolyPolyline16:
                    this.DrawPolyPolygon(this.ReadBytes(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfPolyTextOutA:
                    break;
                case EmfPlusRecordType.EmfPolyTextOutW:
                    break;
                case EmfPlusRecordType.EmfRealizePalette:
                    break;
                case EmfPlusRecordType.EmfRectangle:
                    this.DrawRectangle(data);
                    break;
                case EmfPlusRecordType.EmfResizePalette:
                    break;
                case EmfPlusRecordType.EmfRestoreDC:
                    // Restore and save both receive byte copies. RestoreState reads the
                    // saved-state index from the first four bytes.
                    this.RestoreState(this.ReadBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfReserved069:
                    break;
                case EmfPlusRecordType.EmfRoundArc:
                    this.DrawArc(data, false);
                    break;
                case EmfPlusRecordType.EmfRoundRect:
                    this.DrawRoundRect(data);
                    break;
                case EmfPlusRecordType.EmfSaveDC:
                    this.SaveState(this.ReadBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfScaleViewportExtEx:
                    this.ScaleViewportExt(data);
                    break;
                case EmfPlusRecordType.EmfScaleWindowExtEx:
                    this.ScaleWindowExt(data);
                    break;
                case EmfPlusRecordType.EmfSelectClipPath:
                    this.SelectClipPath(data);
                    break;
                case EmfPlusRecordType.EmfSelectObject:
                    this.SelectObject(this.ReadBytes(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfSelectPalette:
                    break;
                case EmfPlusRecordType.EmfSetArcDirection:
                    this.SetArcDirection(data);
                    break;
                case EmfPlusRecordType.EmfSetBkColor:
                    this.SetBackgroundColor(data);
                    break;
                case EmfPlusRecordType.EmfSetBkMode:
                    this.SetBackgroundMode(data);
                    break;
                case EmfPlusRecordType.EmfSetBrushOrgEx:
                    break;
                case EmfPlusRecordType.EmfSetColorAdjustment:
                    break;
                case EmfPlusRecordType.EmfSetColorSpace:
                    break;
                case EmfPlusRecordType.EmfSetDIBitsToDevice:
                    break;
                case EmfPlusRecordType.EmfSetIcmMode:
                    this.SetIcmMode(data);
                    break;
                case EmfPlusRecordType.EmfSetIcmProfileA:
                    break;
                case EmfPlusRecordType.EmfSetIcmProfileW:
                    break;
                case EmfPlusRecordType.EmfSetLayout:
                    this.SetLayout(data);
                    break;
                case EmfPlusRecordType.EmfSetMapMode:
                    this.SetMapMode(data);
                    break;
                case EmfPlusRecordType.EmfSetMapperFlags:
                    break;
                case EmfPlusRecordType.EmfSetMetaRgn:
                    this.SetMetaRegion(data);
                    break;
                case EmfPlusRecordType.EmfSetMiterLimit:
                    this.SetMiterLimit(data);
                    break;
                case EmfPlusRecordType.EmfSetPaletteEntries:
                    break;
                case EmfPlusRecordType.EmfSetPixelV:
                    this.SetPixel(data);
                    break;
                case EmfPlusRecordType.EmfSetPolyFillMode:
                    this.SetPolyFillMode(data);
                    break;
                case EmfPlusRecordType.EmfSetROP2:
                    break;
                case EmfPlusRecordType.EmfSetStretchBltMode:
                    this.SetStretchBltMode(data);
                    break;
                case EmfPlusRecordType.EmfSetTextAlign:
                    this.SetTextAlign(data);
                    break;
                case EmfPlusRecordType.EmfSetTextColor:
                    this.SetTextColor(data);
                    break;
                case EmfPlusRecordType.EmfSetViewportExtEx:
                    this.SetViewportExt(data);
                    break;
                case EmfPlusRecordType.EmfSetViewportOrgEx:
                    this.SetViewportOrg(data);
                    break;
                case EmfPlusRecordType.EmfSetWindowExtEx:
                    this.SetWindowExt(data);
                    break;
                case EmfPlusRecordType.EmfSetWindowOrgEx:
                    this.SetWindowOrg(data);
                    break;
                case EmfPlusRecordType.EmfSetWorldTransform:
                    this.ReplaceWorldTransform(data);
                    break;
                case EmfPlusRecordType.EmfSmallTextOut:
                    break;
                case EmfPlusRecordType.EmfStartDoc:
                    break;
                case EmfPlusRecordType.EmfStretchBlt:
                    this.StretchBlt(data);
                    break;
                case EmfPlusRecordType.EmfStretchDIBits:
                    this.StretchDIBits(data);
                    break;
                case EmfPlusRecordType.EmfStrokeAndFillPath:
                    this.StrokeAndFillPath(data);
                    break;
                case EmfPlusRecordType.EmfStrokePath:
                    this.StrokePath(data);
                    break;
                case EmfPlusRecordType.EmfWidenPath:
                    this.WidenPath(data);
                    break;
                default:
                    break;
            }
        }
        catch (Exception)
        {
        }

        // Always true, which tells GDI+ to keep enumerating the remaining records.
        return true;
    }

    private void SetWindowOrigin(byte[] header)
    {
        if (header == null)
        {
            throw new ArgumentNullException("polygon");
        }

        // ReadRect advances offset past each rectangle it reads, so the second call reads the
        // bytes that follow the first.
        int offset = 0;
        RectangleF bounds = RectConverter.ToRectangleF(this.ReadRect(header, ref offset));

        RectConverter.ToRectangleF(this.ReadRect(header, ref offset));

        // The native mapping mode is set before the window origin, so the origin call applies
        // under that mode.
        GdiNative.SetMapMode(this.GetDeviceContext().GetHandle(), 8);

        PointConverter previousOrigin = default(PointConverter);
        // The (int) casts truncate toward zero: a bounds X of -10.7 becomes -10. The previous
        // origin written into previousOrigin is not used afterwards.
        GdiNative.SetWindowOrgEx(this.GetDeviceContext().GetHandle(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);

        // The canvas transform is cleared first, so the translation below replaces any earlier
        // offset instead of stacking on it.
        this.GetCanvas().ResetTransform();

        PointF location = bounds.Location;

        // Math.Abs shifts both negative and positive origins in the positive direction. For
        // example, bounds at (-20, 5) give offsets of 20 and 5.
        float offsetX = Math.Abs(location.X);

        float offsetY = Math.Abs(location.Y);

        // A header origin of exactly (0, 0) skips the translation entirely, including the extra
        // one unit.
        if (location != PointF.Empty)
        {
            // Continuing the example, the canvas is translated by (21, 6). Append applies the
            // shift after the existing transform, which is the identity right after the reset
            // above.
            this.GetCanvas().TranslateTransform(offsetX + 1f, offsetY + 1f, MatrixOrder.Append);
        }
    }

    /// <summary>
    /// Called for the end-of-file record. It clears the canvas through its Reset method.
    /// </summary>
    private void ResetTransform()
    {
        this.GetCanvas().Reset();
    }

    private void SaveState(byte[] record)
    {
        // The record contents are not read; only a null record is rejected.
        if (record == null)
        {
            throw new ArgumentNullException("saveDc");
        }

        // The native DC is saved first. The canvas save token is then stored on the device
        // context, and PushState records one more saved level there.
        GdiNative.SaveDC(this.GetDeviceContext().GetHandle());

        this.GetDeviceContext().SetSavedState(this.GetCanvas().Save());

        this.GetDeviceContext().PushState();
    }

    private void RestoreState(byte[] record)
    {
        if (record == null)
        {
            throw new ArgumentNullException("restoreDc");
        }

        // The index is read as a little-endian or big-endian Int32 according to the machine's byte
        // order, from the start of the record body.
        int savedIndex = BitConverter.ToInt32(record, 0);

        // The same index goes to the native RestoreDC call and, below, to SetSavedState, so both
        // sides refer to the same saved level.
        GdiNative.RestoreDC(this.GetDeviceContext().GetHandle(), savedIndex);

        // The canvas transform is replaced with the transform held by the device context, not
        // recomputed from the record.
        this.GetCanvas().SetTransform(this.GetDeviceContext().GetTransform());

        this.GetDeviceContext().SetSavedState(savedIndex);
    }

    private void SetMiterLimit(IntPtr data)
    {
        Type recordType = typeof(MiterLimitHolder);

        // The record is copied out of unmanaged memory into a MiterLimitHolder before its value is
        // used.
        MiterLimitHolder record = (MiterLimitHolder)this.ReadStructure(data, recordType);

        float previousLimit;

        // The native call reports the previous limit through previousLimit, which is discarded.
        // Its success flag is passed to CheckResult.
        bool succeeded = GdiNative.SetMiterLimit(this.GetDeviceContext().GetHandle(), record.MiterLimit, out previousLimit);

        EmfRecordPlayerBase.CheckResult(succeeded);

        // The managed pen is updated only if one is currently selected. Its limit goes through
        // ConvertLength, while the native DC receives the raw record value.
        if (this.GetDeviceContext().GetCurrentPen() != null)
        {
            this.GetDeviceContext().GetCurrentPen().MiterLimit = this.ConvertLength((float)record.MiterLimit);
        }
    }

    private void SetWorldTransform(IntPtr data)
    {
        Type recordType = typeof(WorldTransform);

        // The record is read once and used twice: once for the canvas and once, by reference, for
        // the native call.
        WorldTransform record = (WorldTransform)this.ReadStructure(data, recordType);

        // The rotation angle derived from the record is stored before UpdateTransform runs, so
        // that call sees the new value.
        this.worldTransformHolder = this.ComputeRotationAngle(record);

        this.UpdateTransform();

        // The canvas has already been updated when the native ModifyWorldTransform runs. The
        // record's mode is cast to int for the native signature, and the result is passed to
        // CheckResult.
        bool succeeded = GdiNative.ModifyWorldTransform(this.GetDeviceContext().GetHandle(), ref record.Transform, (int)record.Mode);

        EmfRecordPlayerBase.CheckResult(succeeded);
    }
}
