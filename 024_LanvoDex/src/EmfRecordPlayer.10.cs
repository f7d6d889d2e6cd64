/*
 * Replays metafile records onto a drawing canvas while keeping an off-screen GDI device context in
 * step with it. A GDI+ metafile enumeration calls the delegate from CreateEnumerateProc once per
 * record, and EnumEmfPlusRecord dispatches each record type to a Play handler. Handlers that parse
 * by length get the payload copied to a byte array, and the rest read structures from the raw
 * pointer. The header record sets the DC window origin and shifts the canvas, save and restore
 * records keep the GDI stack and canvas states paired through the device context, and
 * ReleaseResources disposes the contexts when playback is over.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal partial class EmfRecordPlayer : ByteSizes
{
    #region Properties

    public override MetafileType Type => _type;

    /// <summary>
    /// Returns the context built by the size-taking constructors; every GDI call in this file goes
    /// through its handle, so those calls need one of those constructors to have run.
    /// </summary>
    private DeviceContext GetDeviceContext()
    {
        return _fakeGettedDC;
    }

    private BrushTable GetBrushTable()
    {
        // The "as" cast yields null when the stored table is some other type, so callers must be
        // ready for null rather than an exception.
        return GetBrushTableObject() as BrushTable;
    }

    private ImageRegionList GetPenTable()
    {
        // Same pattern as the brush table: a stored object of another type comes back as null.
        return GetPenTableObject() as ImageRegionList;
    }

    #endregion

    #region Creating and disposing
    /// <summary>
    /// Creates empty brush and pen tables and a device context sized in points; the type passed
    /// here is what the Type property reports.
    /// </summary>
    public EmfRecordPlayer(MetafileType type, SizeF sizePt)
    {
        _type = type;
        base.SetBrushTable(new BrushTable());
        SetPenTable(new ImageRegionList());
        _fakeGettedDC = new DeviceContext(sizePt);
    }

    /// <summary>
    /// Sets up the same tables and context as the public constructor but leaves _type at its
    /// default value.
    /// </summary>
    internal EmfRecordPlayer(SizeF sizePt)
    {
        base.SetBrushTable(new BrushTable());
        SetPenTable(new ImageRegionList());
        _fakeGettedDC = new DeviceContext(sizePt);
    }

    /// <summary>
    /// Hands setup to the base class; no tables or device context are created here, so
    /// GetDeviceContext returns whatever _fakeGettedDC already holds.
    /// </summary>
    internal EmfRecordPlayer(PdfPageGraphics o)
        : base(o)
    {
    }


    /// <summary>
    /// Base resources go first; then each context is disposed and its field nulled, so a second
    /// call skips both and does not dispose anything twice.
    /// </summary>
    public override void ReleaseResources()
    {
        base.ReleaseResources();
        if (_fakeGettedDC != null)
        {
            _fakeGettedDC.Dispose();
            _fakeGettedDC = null;
        }
        if (_fakeGettedSmallDC != null)
        {
            _fakeGettedSmallDC.Dispose();
            _fakeGettedSmallDC = null;
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Graphics.EnumerateMetafile invokes this delegate once per record with its type, flags,
    /// payload size and payload pointer.
    /// </summary>
    protected override System.Drawing.Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return new System.Drawing.Graphics.EnumerateMetafileProc(EnumEmfPlusRecord);
    }

    /// <summary>
    /// Always returns true, which tells GDI+ to keep enumerating, so one failing or unhandled
    /// record never stops the rest of the metafile from playing.
    /// </summary>
    internal bool EnumEmfPlusRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data,
        PlayRecordCallback callbackData)
    {
        try
        {
            // Record types without a case fall through and are ignored. Cases that call
            // ToByteArray copy dataSize bytes first because their handlers walk variable-length
            // data; the other handlers read a fixed structure straight from the pointer.
            switch (recordType)
            {
                case EmfPlusRecordType.EmfHeader:
                    ApplyHeaderBounds(ToByteArray(data, dataSize));
                    break;

                case EmfPlusRecordType.EmfPolyBezier:
                    PlayPolyBezier32(data);
                    break;

                case EmfPlusRecordType.EmfPolygon:
                    PlayPolygon32(data);
                    break;

                case EmfPlusRecordType.EmfPolyline:
                    PlayPolyline32(data);
                    break;

                case EmfPlusRecordType.EmfPolyBezierTo:
                    PlayPolyBezierTo32(data);
                    break;

                case EmfPlusRecordType.EmfPolyLineTo:
                    PlayPolylineTo32(data);
                    break;

                case EmfPlusRecordType.EmfPolyPolyline:
                    // The boolean picks the point width: true for the 32-bit point records here,
                    // false for the 16-bit variants further down.
                    PlayPolyPolyline(ToByteArray(data, dataSize), true);
                    break;

                case EmfPlusRecordType.EmfPolyPolygon:
                    PlayPolyPolygon(ToByteArray(data, dataSize), true);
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

                case EmfPlusRecordType.EmfEof:
                    EndRecording();
                    break;

                case EmfPlusRecordType.EmfSetPixelV:
                    PlayDrawPenRecord(data);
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
                    PlaySetStretchBltModeRecord(data);
                    break;

                case EmfPlusRecordType.EmfSetTextAlign:
                    PlaySetTextAlign(data);
                    break;

                case EmfPlusRecordType.EmfSetTextColor:
                    PlaySetTextColor(data);
                    break;

                case EmfPlusRecordType.EmfSetBkColor:
                    PlaySetBkColor(data);
                    break;

                case EmfPlusRecordType.EmfOffsetClipRgn:
                    PlayOffsetClipRgn(data);
                    break;

                case EmfPlusRecordType.EmfMoveToEx:
                    PlayMoveTo(data);
                    break;

                case EmfPlusRecordType.EmfSetMetaRgn:
                    PlaySetMetaRgnRecord(data);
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
                    // Saving and restoring both receive a copy of the payload; the restore handler
                    // reads its level from the first four bytes.
                    SaveDeviceState(ToByteArray(data, dataSize));
                    break;

                case EmfPlusRecordType.EmfRestoreDC:
                    RestoreDeviceState(ToByteArray(data, dataSize));
                    break;

                case EmfPlusRecordType.EmfSetWorldTransform:
                    PlaySetWorldTransformRecord(data);
                    break;

                case EmfPlusRecordType.EmfModifyWorldTransform:
                    SetWorldTransform(data);
                    break;

                case EmfPlusRecordType.EmfSelectObject:
                    SelectObject(ToByteArray(data, dataSize));
                    break;

                case EmfPlusRecordType.EmfCreatePen:
                    PlayCreatePenIndirect(data);
                    break;

                case EmfPlusRecordType.EmfCreateBrushIndirect:
                    PlayCreateBrush(data);
                    break;

                case EmfPlusRecordType.EmfDeleteObject:
                    DeleteObject(ToByteArray(data, dataSize));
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
                    // RoundArc and ArcTo share one handler, told apart only by the boolean flag.
                    PlayArc(data, false);
                    break;

                case EmfPlusRecordType.EmfChord:
                    PlayChord(data);
                    break;

                case EmfPlusRecordType.EmfPie:
                    PlayPie(data);
                    break;

                case EmfPlusRecordType.EmfLineTo:
                    PlayLineTo(data);
                    break;

                case EmfPlusRecordType.EmfArcTo:
                    PlayArc(data, true);
                    break;

                case EmfPlusRecordType.EmfPolyDraw:
                    PlayPolyDraw(ToByteArray(data, dataSize), true);
                    break;

                case EmfPlusRecordType.EmfSetArcDirection:
                    PlaySetArcDirection(data);
                    break;

                case EmfPlusRecordType.EmfSetMiterLimit:
                    SetMiterLimit(data);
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
                    DrawPathRecord(data);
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
                    // Region records pass both the copied bytes and the original pointer, so the
                    // handler can read either form.
                    PlayFillRgn(ToByteArray(data, dataSize), data);
                    break;

                case EmfPlusRecordType.EmfPaintRgn:
                    PlayPaintRgn(ToByteArray(data, dataSize), data);
                    break;

                case EmfPlusRecordType.EmfExtSelectClipRgn:
                    PlayExtSelectClipRgn(ToByteArray(data, dataSize), data);
                    break;

                case EmfPlusRecordType.EmfBitBlt:
                    PlayStretchDIBitsRecord(data);
                    break;

                case EmfPlusRecordType.EmfStretchBlt:
                    PlayBitBltRecord(data);
                    break;

                case EmfPlusRecordType.EmfMaskBlt:
                    PlayDrawImageRecord(data);
                    break;

                case EmfPlusRecordType.EmfStretchDIBits:
                    PlayStretchRecord(data);
                    break;

                case EmfPlusRecordType.EmfExtCreateFontIndirect:
                    SelectFontRecord(data);
                    break;

                case EmfPlusRecordType.EmfExtTextOutA:
                    // The flag is false for the A record and true for the W record, letting one
                    // handler decode both text encodings.
                    PlayExtTextOut(data, false);
                    break;

                case EmfPlusRecordType.EmfExtTextOutW:
                    PlayExtTextOut(data, true);
                    break;

                case EmfPlusRecordType.EmfPolyBezier16:
                    PlayPolyBezier16(data);
                    break;

                case EmfPlusRecordType.EmfPolygon16:
                    PlayPolygon(data);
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
                    PlayPolyPolygon(ToByteArray(data, dataSize), false);
                    break;

                case EmfPlusRecordType.EmfPolyPolygon16:
                    PlayPolyPolygon(ToByteArray(data, dataSize), false);
                    break;

                case EmfPlusRecordType.EmfPolyDraw16:
                    PlayPolyDraw(ToByteArray(data, dataSize), false);
                    break;

                case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                    PlayFillWithBitmapRecord(data);
                    break;

                case EmfPlusRecordType.EmfExtCreatePen:
                    PlayCreatePen(data);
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
            // Any exception from a handler, including a short payload, is swallowed here and
            // playback moves on to the next record.
            return true;
        }
        return true;
    }

    /// <summary>
    /// The payload starts with two rectangles; only the first sets the origin. The second read just
    /// moves startIndex past its bytes.
    /// </summary>
    private void ApplyHeaderBounds(byte[] A_0)
    {
        if (A_0 == null)
        {

            throw new ArgumentNullException("");
        }

        int startIndex = 0;
        RectangleF rectangleF = EmfBoundsReader.ReadRectangle(ReadRectBytes(A_0, ref startIndex));
        EmfBoundsReader.ReadRectangle(ReadRectBytes(A_0, ref startIndex));
        // Map mode 8 is set before the window origin so the origin is read in that mode.
        GdiFunctions.SetMapMode(GetDeviceContext().GetHandle(), 8);
        NativePoint previousOrigin = default(NativePoint);
        // The casts drop the fraction toward zero: a bounds origin of (3.7, -2.4) sets the window
        // origin to (3, -2).
        GdiFunctions.SetWindowOrgEx(GetDeviceContext().GetHandle(), (int)rectangleF.X, (int)rectangleF.Y, ref previousOrigin);
        // Clearing the transform first means a second header record replaces the shift instead of
        // adding to it.
        GetCanvas().ResetTransform();
        PointF readPoint = rectangleF.Location;
        float num = Math.Abs(readPoint.X);
        float num2 = Math.Abs(readPoint.Y);
        // A bounds origin of (-10, 5) shifts the canvas by (11, 6): the absolute value of each
        // coordinate plus one. An origin of (0, 0) leaves the canvas untransformed.
        if (readPoint != PointF.Empty)
        {
            GetCanvas().TranslateTransform(num + 1f, num2 + 1f, MatrixOrder.Append);
        }
    }

    private void EndRecording()
    {
        // Flushes pending canvas drawing when the end-of-file record arrives.
        GetCanvas().Flush();
    }

    /// <summary>
    /// The GDI stack and the canvas are saved together so that a later restore can undo both.
    /// </summary>
    private void SaveDeviceState(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        GdiFunctions.SaveDC(this.GetDeviceContext().GetHandle());
        // The handle from Canvas.Save is stored as the state index and then pushed, so
        // RestoreDeviceState can pair each canvas restore with its GDI level.
        this.GetDeviceContext().SetStateIndex(this.GetCanvas().Save());
        this.GetDeviceContext().PushState();
    }

    private void RestoreDeviceState(byte[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        // The first four bytes hold the restore level; a payload under four bytes throws here and
        // is swallowed by the record loop.
        int startIndex = BitConverter.ToInt32(A_0, 0);
        GdiFunctions.RestoreDC(this.GetDeviceContext().GetHandle(), startIndex);
        // The canvas goes back to the saved state held by the context. After that the raw record
        // level, not a canvas handle, becomes the state index.
        this.GetCanvas().Restore(this.GetDeviceContext().GetSavedState());
        this.GetDeviceContext().SetStateIndex(startIndex);
    }

    private void SetMiterLimit(IntPtr A_0)
    {
        // The limit is applied to the GDI context first, and the result is checked before the
        // current pen is touched.
        MiterLimitParams limitParams = (MiterLimitParams)ReadStructure(A_0, typeof(MiterLimitParams));
        bool V_3 = GdiFunctions.SetMiterLimit(GetDeviceContext().GetHandle(), limitParams.MiterLimit, out var num);
        ByteSizes.CheckResult(V_3);
        // With no pen selected the limit lives only in the GDI context; a pen selected later does
        // not get it from this method.
        if (this.GetDeviceContext().GetCurrentPen() != null)
        {
            // The record value is passed through ScaleLength so the pen's limit is in canvas units
            // rather than metafile units.
            this.GetDeviceContext().GetCurrentPen().MiterLimit = this.ScaleLength((float)limitParams.MiterLimit);
        }
    }

    private void SetWorldTransform(IntPtr A_0)
    {
        // The record is read once and used twice: for the canvas rotation and for the GDI
        // transform call.
        System.Type type = typeof(RotationInfo);
        RotationInfo transformRecord = (RotationInfo)ReadStructure(A_0, type);
        // The rotation angle is stored and applied to the canvas before GDI sees the record, so
        // the canvas changes even when the later GDI call fails its check.
        this._worldRotation = GetArcSineDegrees(transformRecord);
        this.ApplyWorldTransform();
        // The record's transform and mode are passed unchanged to ModifyWorldTransform on the
        // device context, and the returned success flag goes to CheckResult.
        bool V_4 = GdiFunctions.ModifyWorldTransform(GetDeviceContext().GetHandle(), ref transformRecord.Transform, (int)transformRecord.Mode);
        ByteSizes.CheckResult(V_4);
    }
    #endregion

}
