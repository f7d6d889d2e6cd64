internal partial class GdiGraphicsRenderer : GraphicsStateBase {
    /// <summary>
    /// Returns the metafile type stored in ohy. Only the public constructor assigns it; renderers
    /// built through the internal constructors return the field's default value.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override System.Drawing.Imaging.MetafileType __n6b51d431df5d7f141cbececc() {
        return ohy;
    }
    [System.Runtime.CompilerServices.SpecialName]
    private DeviceContextHandle DeviceContext() {
        return ohx;
    }
    [System.Runtime.CompilerServices.SpecialName]
    private StateStackHandle StateStack() {
        return oho() as StateStackHandle;
    }
    [System.Runtime.CompilerServices.SpecialName]
    private ImageRegionCollection ObjectTable() {
        return ohp() as ImageRegionCollection;
    }
    /// <summary>
    /// Builds a renderer that owns a new state stack, a new image region collection and a device
    /// context of the given size, and records the metafile type returned later by the SpecialName
    /// getter. Each instance gets its own objects, so no playback state is shared between
    /// renderers.
    /// </summary>
    public GdiGraphicsRenderer(System.Drawing.Imaging.MetafileType metafileType, System.Drawing.SizeF size) {
        ohy = metafileType;
        base.__n4a44dc15364204a80fe80e90((object)new StateStackHandle());
        ohq((object)new ImageRegionCollection());
        ohx = new DeviceContextHandle(size);
    }

    /// <summary>
    /// Sets up the same state stack, collection and device context as the public constructor but
    /// leaves ohy unassigned, so the metafile type keeps its default value.
    /// </summary>
    internal GdiGraphicsRenderer(System.Drawing.SizeF size) {
        base.__n4a44dc15364204a80fe80e90((object)new StateStackHandle());
        ohq((object)new ImageRegionCollection());
        ohx = new DeviceContextHandle(size);
    }

    /// <summary>
    /// Leaves all setup to the base constructor; ohx, the state stack and the collection are not
    /// assigned in this class on this path.
    /// </summary>
    internal GdiGraphicsRenderer(GraphicsCanvas canvas) : base(canvas) {
    }

    /// <summary>
    /// Disposes base state first, then the device context and oia. Setting each field to null after
    /// disposal makes a second call skip them instead of disposing twice.
    /// </summary>
    public override void Dispose2() {
        base.Dispose2();
        if (ohx != null) {
            ohx.Dispose();
            ohx = null;
        }
        if (oia != null) {
            oia.Dispose();
            oia = null;
        }
    }
    /// <summary>
    /// Returns a new delegate bound to PlayRecord on every call, so metafile enumeration drives
    /// this instance's handlers one record at a time.
    /// </summary>
    protected override System.Drawing.Graphics.EnumerateMetafileProc GetRecordCallback() {
        return new System.Drawing.Graphics.EnumerateMetafileProc(PlayRecord);
    }
    /// <summary>
    /// Dispatches one metafile record by type. Some handlers get a managed copy of the payload made
    /// with ReadBytes(data, dataSize), others read straight from the unmanaged pointer, and region
    /// records get both. Record types that are not listed fall through without any action.
    /// </summary>
    internal bool PlayRecord(System.Drawing.Imaging.EmfPlusRecordType recordType, int flags, int dataSize, nint data, System.Drawing.Imaging.PlayRecordCallback callbackData) {
        // Any exception thrown by a handler is caught below and discarded, so a malformed record
        // skips only that record and enumeration goes on with the next one.
        try {
            switch (recordType) {
                case System.Drawing.Imaging.EmfPlusRecordType.EmfHeader: {
                    PlayBitmapRecord(ReadBytes(data, dataSize));
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezier: {
                    ojc(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolygon: {
                    oje(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyline: {
                    ojf(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezierTo: {
                    ojh(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyLineTo: {
                    ojj(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolyline: {
                    // The 32-bit poly-polyline passes its copied bytes with true. Its 16-bit
                    // counterpart further down calls a different overload with false.
                    __n4fc82b26aecb47d2868c4efb(ReadBytes(data, dataSize), true);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolygon: {
                    // The 32-bit poly-polygon passes true, and the 16-bit variant passes false to
                    // this same overload, so the flag separates the two point formats for this
                    // record.
                    __n6b51d431df5d7f141cbececc(ReadBytes(data, dataSize), true);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetWindowExtEx: {
                    oio(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetWindowOrgEx: {
                    oin(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetViewportExtEx: {
                    oiq(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetViewportOrgEx: {
                    oip(data);
                    break;
                }
                // The end-of-file record resets the world transform through ResetWorldTransform.
                case System.Drawing.Imaging.EmfPlusRecordType.EmfEof: {
                    ResetWorldTransform();
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetPixelV: {
                    DrawPolyline(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetMapMode: {
                    oim(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetBkMode: {
                    ojr(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetPolyFillMode: {
                    oil(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetStretchBltMode: {
                    SetStretchMode(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetTextAlign: {
                    ojs(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetTextColor: {
                    ojt(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetBkColor: {
                    oju(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfOffsetClipRgn: {
                    ojl(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfMoveToEx: {
                    oiu(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetMetaRgn: {
                    ClearMetaRegion(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExcludeClipRect: {
                    ojm(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfIntersectClipRect: {
                    ojn(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfScaleViewportExtEx: {
                    oir(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfScaleWindowExtEx: {
                    ois(data);
                    break;
                }
                // Save and restore get copied payloads. RestoreState reads a saved index from its
                // copy, while SaveState only checks its copy for null.
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSaveDC: {
                    SaveState(ReadBytes(data, dataSize));
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfRestoreDC: {
                    RestoreState(ReadBytes(data, dataSize));
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetWorldTransform: {
                    ojv(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfModifyWorldTransform: {
                    ApplyWorldTransform(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSelectObject: {
                    __n4fc82b26aecb47d2868c4efb(ReadBytes(data, dataSize));
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfCreatePen: {
                    ojw(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateBrushIndirect: {
                    oik(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfDeleteObject: {
                    __n4a44dc15364204a80fe80e90(ReadBytes(data, dataSize));
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfAngleArc: {
                    ojx(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfEllipse: {
                    ojy(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfRectangle: {
                    ojz(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfRoundRect: {
                    oka(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfRoundArc: {
                    // The arc-type records share one pointer-based overload. This one passes false
                    // and the ArcTo case passes true.
                    __n4fc82b26aecb47d2868c4efb(data, false);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfChord: {
                    okb(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPie: {
                    okc(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfLineTo: {
                    oiv(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfArcTo: {
                    __n4fc82b26aecb47d2868c4efb(data, true);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyDraw: {
                    __n4a44dc15364204a80fe80e90(ReadBytes(data, dataSize), true);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetArcDirection: {
                    ojo(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetMiterLimit: {
                    ApplyMiterLimit(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfBeginPath: {
                    oit(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfEndPath: {
                    oiw(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfCloseFigure: {
                    okd(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfFillPath: {
                    oke(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfStrokeAndFillPath: {
                    okf(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfStrokePath: {
                    okg(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfFlattenPath: {
                    ojp(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfWidenPath: {
                    ojq(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSelectClipPath: {
                    oiy(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfAbortPath: {
                    oix(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfFillRgn: {
                    // The region fill, paint and clip-select cases each pass both a byte copy and
                    // the raw pointer to their overloads.
                    __n6b51d431df5d7f141cbececc(ReadBytes(data, dataSize), data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPaintRgn: {
                    __n4fc82b26aecb47d2868c4efb(ReadBytes(data, dataSize), data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtSelectClipRgn: {
                    __n4a44dc15364204a80fe80e90(ReadBytes(data, dataSize), data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfBitBlt: {
                    oib(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfStretchBlt: {
                    oic(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfMaskBlt: {
                    oid(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfStretchDIBits: {
                    okh(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtCreateFontIndirect: {
                    CreateFontFromRecord(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtTextOutA: {
                    DrawTextRecord(data, false);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtTextOutW: {
                    DrawTextRecord(data, true);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezier16: {
                    ojd(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolygon16: {
                    oiz(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyline16: {
                    ojg(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezierTo16: {
                    oji(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolylineTo16: {
                    ojk(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolyline16: {
                    __n6b51d431df5d7f141cbececc(ReadBytes(data, dataSize), false);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolygon16: {
                    __n6b51d431df5d7f141cbececc(ReadBytes(data, dataSize), false);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyDraw16: {
                    __n4a44dc15364204a80fe80e90(ReadBytes(data, dataSize), false);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateDibPatternBrushPt: {
                    DrawBitmapBrush(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtCreatePen: {
                    oij(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetIcmMode: {
                    oja(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfAlphaBlend: {
                    ojb(data);
                    break;
                }
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetLayout: {
                    __n6b51d431df5d7f141cbececc(data);
                    break;
                }
            }
        } catch (System.Exception) {
        }
        // Always returns true, even after a swallowed exception, so this callback never asks the
        // enumerator to stop early.
        return true;
    }
    /// <summary>
    /// Reads two rectangles one after the other from the start of the payload, since ReadRectangle
    /// advances a shared offset. It sets the device context's map mode and moves its window origin
    /// to the first rectangle's top-left corner. It then calls ohn().uzc() and, unless that corner
    /// is the origin, appends a call with the absolute corner coordinates plus one.
    /// </summary>
    private void PlayBitmapRecord(byte[] record) {
        if (record == null) {
            // A null payload throws here; inside PlayRecord that exception is caught and the
            // record is skipped.
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15));
        }
        int offset = 0;
        // The first rectangle gives the bounds used for the window origin and the appended offset.
        System.Drawing.RectangleF bounds = GdiRect.amgx(ReadRectangle(record, ref offset));
        // The second rectangle's result is not used. Reading it only moves the offset past it.
        GdiRect.amgx(ReadRectangle(record, ref offset));
        GdiApi.SetMapMode(DeviceContext().aawo(), 8);
        GdiPoint previousOrigin = default(GdiPoint);
        // The float bounds are cast to int, which truncates toward zero, so an X of 12.7 becomes
        // 12 and -3.9 becomes -3. previousOrigin receives the old origin but is not used
        // afterwards.
        GdiApi.SetWindowOrgEx(DeviceContext().aawo(), (int)bounds.X, (int)bounds.Y, ref previousOrigin);
        ohn().uzc();
        System.Drawing.PointF location = bounds.Location;
        float offsetX = System.Math.Abs(location.X);
        float offsetY = System.Math.Abs(location.Y);
        // PointF.Empty is (0, 0), so a corner at the origin skips the appended call. For a corner
        // at (-10, 5) the call receives 11 and 6, because the absolute values are taken before
        // adding one.
        if (location != System.Drawing.PointF.Empty) {
            ohn().uxy(offsetX + 1f, offsetY + 1f, System.Drawing.Drawing2D.MatrixOrder.Append);
        }
    }
    private void ResetWorldTransform() {
        ohn().uzd();
    }
    /// <summary>
    /// Only checks the payload for null and does not read it. It pushes the GDI device context
    /// state with SaveDC, then hands the value from ohn().uza() to the device context and calls
    /// aaxh, in that order.
    /// </summary>
    private void SaveState(byte[] record) {
        if (record == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 0));
        }
        GdiApi.SaveDC(DeviceContext().aawo());
        DeviceContext().aawq(ohn().uza());
        DeviceContext().aaxh();
    }
    /// <summary>
    /// Reads the first four bytes of the payload as a 32-bit integer in machine byte order. A
    /// payload shorter than four bytes makes BitConverter throw, and PlayRecord discards that
    /// exception.
    /// </summary>
    private void RestoreState(byte[] record) {
        if (record == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 5));
        }
        int savedIndex = System.BitConverter.ToInt32(record, 0);
        // RestoreDC treats a negative index as relative to the current saved state and a positive
        // one as an absolute save level. The same index is then handed to the device context
        // wrapper after restoring.
        GdiApi.RestoreDC(DeviceContext().aawo(), savedIndex);
        // After the GDI restore, the value kept by the device context (aawp) is passed back to
        // ohn().uxy, and only then is the new index recorded with aawq.
        ohn().uxy(DeviceContext().aawp());
        DeviceContext().aawq(savedIndex);
    }
    /// <summary>
    /// Marshals the record into a MiterLimitData structure and sends its amfc value unchanged to
    /// GDI SetMiterLimit. The Boolean result goes to the base class's static check. The earlier
    /// limit returned by GDI is not used.
    /// </summary>
    private void ApplyMiterLimit(nint record) {
        MiterLimitData miterLimitData = (MiterLimitData)ReadStructure(record, typeof(MiterLimitData));
        float previousLimit;
        bool flag = GdiApi.SetMiterLimit(DeviceContext().aawo(), miterLimitData.amfc, out previousLimit);
        GraphicsStateBase.__n4a44dc15364204a80fe80e90(flag);
        // When the device context exposes a current pen, that pen's MiterLimit is set to amfc
        // converted with ToDeviceX, unlike the raw value given to GDI above.
        if (DeviceContext().aawt() != null) {
            DeviceContext().aawt().MiterLimit = ToDeviceX((float)miterLimitData.amfc);
        }
    }
    /// <summary>
    /// Marshals the record into a RotationInfo structure and stores the result of
    /// ComputeArcSineDegrees in ohz before any GDI call, so ohz is updated even if the transform
    /// call later fails.
    /// </summary>
    private void ApplyWorldTransform(nint record) {
        RotationInfo rotationInfo = (RotationInfo)ReadStructure(record, typeof(RotationInfo));
        ohz = ComputeArcSineDegrees(rotationInfo);
        // GDI world transforms take effect only in the advanced graphics mode, so the mode is
        // ensured before ModifyWorldTransform is called.
        EnsureAdvancedGraphicsMode();
        // The matrix in amfd is passed by reference and amfe, cast to int, supplies the modify
        // mode. The Boolean result is then passed to the base class's static check.
        bool flag = GdiApi.ModifyWorldTransform(DeviceContext().aawo(), ref rotationInfo.amfd, (int)rotationInfo.amfe);
        GraphicsStateBase.__n4a44dc15364204a80fe80e90(flag);
    }
}
