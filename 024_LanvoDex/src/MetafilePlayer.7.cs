/*
 * Replays an enhanced metafile by handling one record at a time. Each record goes to a matching
 * Play or Draw method. Those methods keep a native GDI device context in step with a managed
 * renderer, so that mapping, transforms, pens and saved states stay the same on both sides.
 * Records whose payload must be read as bytes are first copied into a managed array. Other records
 * are read straight from the native pointer. Setup starts when the header record arrives, and the
 * end-of-file record releases the renderer's graphics.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal partial class MetafilePlayer : ByteSizes
{
    /// <summary>
    /// GDI map mode value for anisotropic mapping, where the window and viewport extents scale x
    /// and y independently; the header handler sets it on the native context.
    /// </summary>
    private const int MM_ANISOTROPIC = 8;

    #region properties
    /// <summary>
    /// Returns the type given to the first constructor; the other constructors leave it at its
    /// default value.
    /// </summary>
    public override MetafileType EmfType
    {
        get
        {
            return m_type;
        }
    }

    /// <summary>
    /// Holds the native context and its tracked state, such as the current pen and the saved
    /// renderer state; it is null after Dispose2.
    /// </summary>
    private GdiDeviceContext DeviceContext
    {
        get
        {
            return m_dcState;
        }
    }

    /// <summary>
    /// Returns null when BrushData holds any other collection type, because the cast uses "as".
    /// </summary>
    private ItemCollection2 BrushObject
    {
        get
        {
            return BrushData as ItemCollection2;
        }
    }

    /// <summary>
    /// Returns null when PenData holds any other collection type, because the cast uses "as".
    /// </summary>
    private ImageRegionCollection PenObject
    {
        get
        {
            return PenData as ImageRegionCollection;
        }
    }

    #endregion properties

    #region ctor
    /// <summary>
    /// Creates the brush and pen tables and a device context sized to the drawing surface; all
    /// three must exist before any record that uses DeviceContext is played.
    /// </summary>
    public MetafilePlayer(MetafileType type, SizeF size)
    {
        m_type = type;

        BrushData = new ItemCollection2();
        PenData = new ImageRegionCollection();
        m_dcState = new GdiDeviceContext(size);
    }

    /// <summary>
    /// Same setup as the typed constructor, except that m_type keeps its default value.
    /// </summary>
    internal MetafilePlayer(SizeF size)
    {
        BrushData = new ItemCollection2();
        PenData = new ImageRegionCollection();
        m_dcState = new GdiDeviceContext(size);
    }

    /// <summary>
    /// Only passes the renderer to the base class; this constructor creates no brush table, pen
    /// table or device context.
    /// </summary>
    internal MetafilePlayer(FontResolver renderer)
        : base(renderer)
    {

    }
    #endregion ctor

    #region memebers
    /// <summary>
    /// Releases base resources first, then the context and the header. Each field is set to null,
    /// so a second call skips what was already disposed.
    /// </summary>
    public override void Dispose2()
    {
        base.Dispose2();

        if (m_dcState != null)
        {
            m_dcState.Dispose();
            m_dcState = null;
        }

        if (m_header != null)
        {
            m_header.Dispose();
            m_header = null;
        }
    }

    /// <summary>
    /// The returned delegate sends each enumerated record, with its type, flags, size and native
    /// data pointer, to metafileCallback.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc GetEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(metafileCallback);
    }

    /// <summary>
    /// Dispatches one record by type; types that are not listed fall through to the default branch
    /// and are ignored.
    /// </summary>
    internal bool metafileCallback(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        // Any exception thrown by a handler is caught below, so one malformed record does not stop
        // the records after it from playing.
        try
        {
            switch (recordType)
            {
                case EmfPlusRecordType.EmfRectangle:
                    PlayRectangle(data);
                    break;

                case EmfPlusRecordType.EmfExtTextOutA:
                    PlayExtTextOut(data, false);
                    break;

                case EmfPlusRecordType.EmfHeader:
                    // The header is copied to managed bytes because ApplyEmfHeader reads it field
                    // by field with a running offset.
                    ApplyEmfHeader(ReadNativeBytes(data, dataSize));
                    break;

                case EmfPlusRecordType.EmfEllipse:
                    PlayEllipse(data);
                    break;

                case EmfPlusRecordType.EmfRoundRect:
                    PlayRoundRect(data);
                    break;

                case EmfPlusRecordType.EmfRoundArc:
                    PlayArc(data, false);
                    break;

                case EmfPlusRecordType.EmfExtTextOutW:
                    PlayExtTextOut(data, true);
                    break;

                case EmfPlusRecordType.EmfPolyBezier16:
                    PlayBezierPoints(data);
                    break;

                case EmfPlusRecordType.EmfPolygon16:
                    PlayPolygon(data);
                    break;

                case EmfPlusRecordType.EmfPolyline16:
                    PlayLineStrip(data);
                    break;

                case EmfPlusRecordType.EmfPolylineTo16:
                    PlayPolylineCompact(data);
                    break;

                case EmfPlusRecordType.EmfPolyPolyline16:
                    PlayPolyPolygon(ReadNativeBytes(data, dataSize), false);
                    break;

                case EmfPlusRecordType.EmfPolyPolygon16:
                    PlayPolyPolygon(ReadNativeBytes(data, dataSize), false);
                    break;

                case EmfPlusRecordType.EmfPolyBezier:
                    PlayBeziers(data);
                    break;

                case EmfPlusRecordType.EmfPolygon:
                    PlayPolygon2(data);
                    break;

                case EmfPlusRecordType.EmfPolyline:
                    PlayLines(data);
                    break;

                case EmfPlusRecordType.EmfPolyBezierTo:
                    PlayPolyBezier(data);
                    break;

                case EmfPlusRecordType.EmfPolyLineTo:
                    PlayPolyline(data);
                    break;

                case EmfPlusRecordType.EmfLineTo:
                    PlayLineTo(data);
                    break;

                case EmfPlusRecordType.EmfPolyDraw:
                    // The boolean is true for the record forms without the 16 suffix and false for
                    // the 16-bit forms, as with the poly-polygon calls.
                    PlayGraphicsPath(ReadNativeBytes(data, dataSize), true);
                    break;

                case EmfPlusRecordType.EmfPolyDraw16:
                    PlayGraphicsPath(ReadNativeBytes(data, dataSize), false);
                    break;

                case EmfPlusRecordType.EmfAbortPath:
                    PlayAbortPath(data);
                    break;

                case EmfPlusRecordType.EmfPolyBezierTo16:
                    PlayPolyBezierCompact(data);
                    break;

                case EmfPlusRecordType.EmfPolyPolyline:
                    PlayPathPoints(ReadNativeBytes(data, dataSize), true);
                    break;

                case EmfPlusRecordType.EmfPolyPolygon:
                    PlayPolyPolygon(ReadNativeBytes(data, dataSize), true);
                    break;

                    /**------------  Device Context -------------*/
                case EmfPlusRecordType.EmfSetLayout:
                    PlaySetLayout(data);
                    break;

                case EmfPlusRecordType.EmfSetMapMode:
                    PlaySetMapMode(data);
                    break;

                    /**------------  Device Context -------------*/

                    /**------------  Bitmap -------------*/
                case EmfPlusRecordType.EmfStretchBlt:
                    DrawImagePointsRecord(data);
                    break;

                case EmfPlusRecordType.EmfBitBlt:
                    DrawBitmapRecord(data);
                    break;

                case EmfPlusRecordType.EmfStretchDIBits:
                    DrawImageRecord(data);
                    break;

                case EmfPlusRecordType.EmfMaskBlt:
                    DrawImageRectsRecord(data);
                    break;
                    /**------------  Bitmap -------------*/

                    /**------------  Object -------------*/
                case EmfPlusRecordType.EmfDeleteObject:
                    PlayDeleteObject(ReadNativeBytes(data, dataSize));
                    break;

                case EmfPlusRecordType.EmfCreateBrushIndirect:
                    PlayCreateBrushIndirect(data);
                    break;

                case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                    DrawTextureBrushRecord(data);
                    break;

                case EmfPlusRecordType.EmfSelectObject:
                    PlaySelectObject(ReadNativeBytes(data, dataSize));
                    break;

                case EmfPlusRecordType.EmfExtCreateFontIndirect:
                    CreateFontRecord(data);
                    break;

                case EmfPlusRecordType.EmfCreatePen:
                    PlayCreateSimplePen(data);
                    break;

                case EmfPlusRecordType.EmfExtCreatePen:
                    PlayCreatePen(data);
                    break;
                    /**------------  Object -------------*/

                    /**-------- set -----------*/
                case EmfPlusRecordType.EmfSetWindowOrgEx:
                    PlaySetWindowOrgEx(data);
                    break;

                case EmfPlusRecordType.EmfSetViewportOrgEx:
                    PlaySetViewportOrgEx(data);
                    break;

                case EmfPlusRecordType.EmfSetWindowExtEx:
                    PlaySetWindowExtEx(data);
                    break;

                case EmfPlusRecordType.EmfSetViewportExtEx:
                    PlaySetViewportExtEx(data);
                    break;

                case EmfPlusRecordType.EmfSetMiterLimit:
                    ApplyMiterLimit(data);
                    break;

                case EmfPlusRecordType.EmfSetArcDirection:
                    PlaySetAngleDirection(data);
                    break;

                case EmfPlusRecordType.EmfSetBkMode:
                    PlaySetBkMode(data);
                    break;

                case EmfPlusRecordType.EmfSetStretchBltMode:
                    SetStretchBltModeRecord(data);
                    break;

                case EmfPlusRecordType.EmfSetBkColor:
                    PlaySetBkColor(data);
                    break;

                case EmfPlusRecordType.EmfSetTextColor:
                    PlaySetTextColor(data);
                    break;

                case EmfPlusRecordType.EmfSetTextAlign:
                    PlaySetTextAlign(data);
                    break;

                case EmfPlusRecordType.EmfSetPixelV:
                    PlaySetPixelV(data);
                    break;

                case EmfPlusRecordType.EmfSetPolyFillMode:
                    PlaySetPolyFillMode(data);
                    break;

                case EmfPlusRecordType.EmfSetIcmMode:
                    PlaySetIcmMode(data);
                    break;
                    /**-------- set -----------*/

                    /**------------------------      Path             -------------------*/
                case EmfPlusRecordType.EmfBeginPath:
                    PlayBeginPath(data);
                    break;

                case EmfPlusRecordType.EmfEndPath:
                    PlayEndPath(data);
                    break;

                case EmfPlusRecordType.EmfCloseFigure:
                    PlayCloseFigure(data);
                    break;

                case EmfPlusRecordType.EmfStrokePath:
                    PlayStrokePath(data);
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

                case EmfPlusRecordType.EmfFillPath:
                    PlayFillPath(data);
                    break;

                case EmfPlusRecordType.EmfStrokeAndFillPath:
                    PlayStrokeAndFillPath(data);
                    break;

                case EmfPlusRecordType.EmfArcTo:
                    PlayArc(data, true);
                    break;

                case EmfPlusRecordType.EmfAngleArc:
                    PlayAngleArc(data);
                    break;
                    /**------------------------      Path             -------------------*/
                    /**----------------------- FILL ------------------------------*/
                case EmfPlusRecordType.EmfFillRgn:
                    // The region handlers get both the copied bytes and the original pointer, so
                    // they can read the record either way.
                    PlayFillRegion(ReadNativeBytes(data, dataSize), data);
                    break;

                case EmfPlusRecordType.EmfPie:
                    PlayPie(data);
                    break;

                case EmfPlusRecordType.EmfPaintRgn:
                    PlayRegionPoints(ReadNativeBytes(data, dataSize), data);
                    break;

                case EmfPlusRecordType.EmfChord:
                    PlayChord(data);
                    break;
                    /**----------------------- FILL ------------------------------*/
                    /**------------------ REGION && SAVE&&RESTORE--------------------------*/
                case EmfPlusRecordType.EmfExtSelectClipRgn:
                    PlayExtSelectClipRegion(ReadNativeBytes(data, dataSize), data);
                    break;

                case EmfPlusRecordType.EmfIntersectClipRect:
                    PlayFillRectangle(data);
                    break;

                case EmfPlusRecordType.EmfSaveDC:
                    // A save record carries no operand that SaveState reads; the byte copy is only
                    // checked for null.
                    SaveState(ReadNativeBytes(data, dataSize));
                    break;

                case EmfPlusRecordType.EmfRestoreDC:
                    // The restore record's first 32-bit value is the saved level that RestoreState
                    // passes to GDI.
                    RestoreState(ReadNativeBytes(data, dataSize));
                    break;

                case EmfPlusRecordType.EmfMoveToEx:
                    PlayMoveToEx(data);
                    break;

                case EmfPlusRecordType.EmfSetWorldTransform:
                    PlaySetWorldTransform(data);
                    break;

                case EmfPlusRecordType.EmfModifyWorldTransform:
                    ApplyWorldTransform(data);
                    break;

                case EmfPlusRecordType.EmfSetMetaRgn:
                    PlaySetMetaRgn(data);
                    break;

                case EmfPlusRecordType.EmfExcludeClipRect:
                    PlayDrawRectangle(data);
                    break;

                case EmfPlusRecordType.EmfOffsetClipRgn:
                    PlayDrawPointAt(data);
                    break;

                case EmfPlusRecordType.EmfScaleViewportExtEx:
                    PlayScaleViewportExtEx(data);
                    break;

                case EmfPlusRecordType.EmfScaleWindowExtEx:
                    PlayScaleWindowExtEx(data);
                    break;
                    /**------------------ REGION && SAVE&&RESTORE--------------------------*/
                case EmfPlusRecordType.EmfAlphaBlend:
                    PlayDrawImageRecord(data);
                    break;
                case EmfPlusRecordType.EmfEof:
                    // End of file releases the renderer's graphics, so drawing records after this
                    // point have no target.
                    FinishDrawing();
                    break;
                default:
                    break;
            }
        }
        catch (Exception)
        {

        }

        // Returning true tells the enumeration to continue, even when the record was ignored or
        // its handler threw.
        return true;
    }

    /// <summary>
    /// Reads the first bounds rectangle from the header and sets up mapping from it. A null payload
    /// throws, but inside metafileCallback that exception is caught.
    /// </summary>
    private void ApplyEmfHeader(byte[] data)
    {
        if (data != null)
        {
            // The offset advances past each rectangle read, so the two ReadBounds calls below
            // consume consecutive fields.
            int offset = 0;
            RectangleF bounds = MetafileBounds.ToRectangleF(ReadBounds(data, ref offset));
            // The second rectangle is read only to move the offset past it; its value is
            // discarded.
            MetafileBounds.ToRectangleF(ReadBounds(data, ref offset));

            // Anisotropic mode must be set before the window origin, so that later window and
            // viewport extent records can scale each axis on their own.
            GdiNative.SetMapMode(DeviceContext.Hdc, MM_ANISOTROPIC);
            NativePoint p = default(NativePoint);
            // The origin is cast to int toward zero, so bounds starting at (12.8, -3.6) give a
            // window origin of (12, -3).
            GdiNative.SetWindowOrgEx(DeviceContext.Hdc, (int)bounds.X, (int)bounds.Y, ref p);

            // The renderer is initialised only once the header arrives, so drawing records before
            // the header do not reach a prepared renderer.
            Renderer.Initialize();

            PointF location = bounds.Location;
            float x = location.X;
            float y = location.Y;
            // A translation is appended only for a non-zero origin. For example, a location of
            // (10, 20) shifts all later drawing by (10, 20), while (0, 0) adds no transform.
            if (location != PointF.Empty)
                Renderer.TranslateTransform2(x, y, MatrixOrder.Append);
        }
        else
            throw new ArgumentNullException("data");
    }

    private void FinishDrawing()
    {
        Renderer.ReleaseGraphics();
    }

    /// <summary>
    /// The payload is only checked for null; the save pushes the native context and the tracked
    /// device context, and stores the renderer state.
    /// </summary>
    private void SaveState(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException("data");

        // The native save runs first, so the native and tracked context stacks grow together on
        // every save record.
        GdiNative.SaveDC(DeviceContext.Hdc);
        // The renderer's state object is kept on the device context, where RestoreState takes it
        // back.
        DeviceContext.SavedState = Renderer.SaveState();
        DeviceContext.SaveState();
    }

    /// <summary>
    /// Restores the native context, the renderer and the tracked context from the same record, so
    /// all three return to one saved point.
    /// </summary>
    private void RestoreState(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException("data");

        // In GDI a positive level names an absolute save, and a negative one counts back from the
        // most recent save; for example, -1 undoes the last SaveDC.
        int savedLevel = System.BitConverter.ToInt32(data, 0);
        // The same level goes to both the native RestoreDC and the tracked context, so that their
        // stacks unwind by the same amount.
        GdiNative.RestoreDC(DeviceContext.Hdc, savedLevel);
        // The renderer is restored from the single state object stored on the device context, not
        // from a state looked up by the level.
        Renderer.RestoreState(DeviceContext.SavedState);
        DeviceContext.RestoreState(savedLevel);
    }

    /// <summary>
    /// Marshals the record into its struct, applies the limit natively, then mirrors it on the
    /// current pen if one is selected.
    /// </summary>
    private void ApplyMiterLimit(IntPtr data)
    {
        Type type = typeof(MiterLimitRecord);
        MiterLimitRecord miterLimit = (MiterLimitRecord)ConvertIntPtr2Struct(data, type);
        float sizeOut = 0;

        // CheckResult receives the Boolean from SetMiterLimit, so a failed native call is reported
        // through the base class's check.
        bool result = GdiNative.SetMiterLimit(DeviceContext.Hdc, miterLimit.miterLimit, out sizeOut);
        ByteSizes.CheckResult(result);

        // With no pen selected, only the native context gets the new limit; a pen selected later
        // does not get this value from here.
        if (DeviceContext.CurrentPen != null)
        {
            // The limit is converted from logical units with the x-axis scale before it is stored
            // on the pen.
            DeviceContext.CurrentPen.MiterLimit = LogicalToDeviceSizeX((float)miterLimit.miterLimit);
        }
    }

    /// <summary>
    /// Marshals the transform record, updates the page matrix from it, and then changes the native
    /// world transform.
    /// </summary>
    private void ApplyWorldTransform(IntPtr data)
    {
        Type type = typeof(RotationInfo);
        RotationInfo param = (RotationInfo)ConvertIntPtr2Struct(data, type);

        // mtxPage is derived from the whole record, both the transform and its mode, before the
        // native context is changed.
        mtxPage = ComputeAngleDegrees(param);
        // GDI rejects world transform changes unless the context is in advanced graphics mode, so
        // this call must come before ModifyWorldTransform.
        EnsureAdvancedGraphicsMode();
        // The record's mode value tells GDI how to apply xForm to the current world transform, for
        // example whether to multiply it or to reset it.
        bool result = GdiNative.ModifyWorldTransform(DeviceContext.Hdc, ref param.xForm, (int)param.iMode);
        ByteSizes.CheckResult(result);
    }
    #endregion members
}
