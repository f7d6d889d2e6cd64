/*
 * Replays classic EMF records onto two targets at once: a GDI device context and a managed drawing
 * context. The delegate from CreateEnumerateProc has the type that Graphics.EnumerateMetafile
 * calls once per record. PlayRecord switches on the record type and hands each record to one
 * handler, passing either the raw record pointer or the bytes from ReadBytes. Handlers share the
 * GraphicsWrapper in graphics, whose HDC receives native GDI calls, and the context from
 * GetContext, which receives the matching managed transform and state changes. The header record
 * sets the mapping mode and origin. Save and restore records keep a stack of managed states in
 * step with the device context.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Actions;

internal partial class EmfRecordRenderer : MetafileRenderBase {
    /// <summary>
    /// Passed to SetMapMode when the header record is played; 8 is the GDI anisotropic mapping
    /// mode, in which window and viewport extents scale the two axes independently, so later
    /// SetWindowExtEx and SetViewportExtEx records take effect.
    /// </summary>
    private const int MapModeAnisotropic = 8;

    [System.Runtime.CompilerServices.SpecialName]
    public override System.Drawing.Imaging.MetafileType GetMetafileType() {
        // Holds the value given to the public constructor; the two internal constructors never
        // assign it, so it keeps its default there.
        return this.metafileType;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private GraphicsWrapper GetGraphics() {
        // Can be null after Dispose2, and nothing in this class assigns it when the RenderContext
        // constructor was used, so any handler that calls GetHdc depends on a wrapper being
        // present.
        return this.graphics;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private PenObject GetPenObject() {
        // The as-cast yields null rather than throwing when the current pen is some other type.
        return GetPen() as PenObject;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private BrushObject GetBrushObject() {
        // The as-cast yields null rather than throwing when the current brush is some other type.
        return GetBrush() as BrushObject;
    }

    // public methods
    public EmfRecordRenderer(System.Drawing.Imaging.MetafileType metafileType, System.Drawing.SizeF size) {
        // Each new renderer starts with a fresh pen and brush, so records that draw before any
        // SelectObject still find a current pen and brush.
        this.metafileType = metafileType;
        this.SetPen(new PenObject());
        this.SetBrush(new BrushObject());
        // The wrapper is created at the given size and owned by this renderer until Dispose2
        // releases it.
        this.graphics = new GraphicsWrapper(size);
    }

    // internal constructors
    internal EmfRecordRenderer(SizeF size)
    {
        // Same setup as the public constructor except that metafileType is left at its default.
        this.SetPen(new PenObject());
        this.SetBrush(new BrushObject());
        this.graphics = new GraphicsWrapper(size);
    }

    /// <summary>
    /// Delegates all setup to the base class; no pen, brush or graphics wrapper is created here.
    /// </summary>
    internal EmfRecordRenderer(RenderContext context)
        : base(context) { }

    public override void Dispose2() {
        // The base cleanup runs before the wrapper is released.
        base.Dispose2();

        if (this.graphics != null) {
            this.graphics.Dispose();
            // Clearing the field makes a second Dispose2 call skip the wrapper instead of
            // disposing it twice.
            this.graphics = null;
        }
    }

    protected override System.Drawing.Graphics.EnumerateMetafileProc CreateEnumerateProc() {
        // Binds PlayRecord as the per-record callback, so each enumerated record is routed through
        // the switch below.
        return new System.Drawing.Graphics.EnumerateMetafileProc(this.PlayRecord);
    }

    /// <summary>
    /// Dispatches one record to its handler. Record types listed with only a break, and any type
    /// not listed, are accepted and produce no output. The 32-bit point variants pass true as the
    /// second argument and the 16-bit variants pass false. Any exception thrown by a handler is
    /// caught and discarded, and the method returns true in every case, so enumeration moves on to
    /// the next record.
    /// </summary>
    internal bool PlayRecord(System.Drawing.Imaging.EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, System.Drawing.Imaging.PlayRecordCallback callbackData) {
        try 
        {
            switch (recordType) 
            {
                case System.Drawing.Imaging.EmfPlusRecordType.EmfHeader:
                    // The header must be handled before drawing records, because it sets the
                    // mapping mode, window origin and base translation that later coordinates rely
                    // on.
                    this.DrawMetafileBounds(this.ReadBytes(data, dataSize));
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezier:
                    this.PlayPolyBezier(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolygon:
                    this.PlayPolygon(data);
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
                    // Multi-figure records receive the byte array from ReadBytes rather than the
                    // raw pointer, because their length is given by dataSize.
                    this.PlayPolyPolyline(this.ReadBytes(data, dataSize), true);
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
                    // Brush origin changes are accepted but have no effect on output.
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfEof:
                    // End-of-file closes the drawing on the managed context, so records after it
                    // draw onto a context that has already ended.
                    this.EndPlayback();
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetPixelV:
                    // SetPixelV records are drawn through the pen-line handler.
                    this.PlayPenLine(data);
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
                    this.PlayStretchMode(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetTextAlign:
                    this.PlaySetTextAlign(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetColorAdjustment:
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetTextColor:
                    this.PlaySetTextColor(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetBkColor:
                    this.PlaySetBkColor(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfOffsetClipRgn:
                    this.PlayOffsetClipRgn(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfMoveToEx:
                    this.PlayMoveTo(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetMetaRgn:
                    this.PlaySetMetaRgn(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExcludeClipRect:
                    this.PlayExcludeClipRect(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfIntersectClipRect:
                    this.PlayIntersectClipRect(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfScaleViewportExtEx:
                    this.PlayScaleViewportExt(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfScaleWindowExtEx:
                    this.PlayScaleWindowExt(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSaveDC:
                    // SaveDC and RestoreDC records must stay paired so that the managed state
                    // stack and the device context stack stay the same depth.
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
                    // Object selection and deletion work on the record bytes, which hold the
                    // handle-table index.
                    this.PlaySelectObject(this.ReadBytes(data, dataSize));
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfCreatePen:
                    this.PlayCreatePen(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateBrushIndirect:
                    this.PlayCreateBrushIndirect(data);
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
                    // The flag is false for the plain arc record and true for ArcTo.
                    this.PlayArc(data, false);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfChord:
                    this.PlayChord(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPie:
                    this.PlayPie(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSelectPalette:
                case System.Drawing.Imaging.EmfPlusRecordType.EmfCreatePalette:
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetPaletteEntries:
                case System.Drawing.Imaging.EmfPlusRecordType.EmfResizePalette:
                case System.Drawing.Imaging.EmfPlusRecordType.EmfRealizePalette:
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtFloodFill:
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfLineTo:
                    this.PlayLineTo(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfArcTo:
                    this.PlayArc(data, true);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyDraw:
                    this.PlayPolyDraw(this.ReadBytes(data, dataSize), true);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetArcDirection:
                    this.PlaySetArcDirection(data);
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
                    this.FillCurrentPath(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfStrokeAndFillPath:
                    this.PlayStrokeAndFillPath(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfStrokePath:
                    this.PlayFillPath(data);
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
                case System.Drawing.Imaging.EmfPlusRecordType.EmfGdiComment:
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfFillRgn:
                    // Region records receive both the copied bytes and the original pointer, so
                    // the handler can read the region data either way.
                    this.PlayFillRgn(this.ReadBytes(data, dataSize), data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfFrameRgn:
                case System.Drawing.Imaging.EmfPlusRecordType.EmfInvertRgn:
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPaintRgn:
                    this.PlayPaintRgn(this.ReadBytes(data, dataSize), data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtSelectClipRgn:
                    this.PlayExtSelectClipRgn(this.ReadBytes(data, dataSize), data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfBitBlt:
                    this.PlayStretchBlt(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfStretchBlt:
                    this.PlayMaskBlt(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfMaskBlt:
                    this.PlayDrawImage(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPlgBlt:
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetDIBitsToDevice:
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfStretchDIBits:
                    this.PlayBitmapBlit(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtCreateFontIndirect:
                    this.PlayCreateFont(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtTextOutA:
                    this.PlayExtTextOut(data, false);
                    // The flag is false for the ANSI text record and true for the wide-character
                    // text record.
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtTextOutW:
                    this.PlayExtTextOut(data, true);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezier16:
                    this.PlayPolyBezier16(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolygon16:
                    this.PlayPolygon16(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyline16:
                    this.PlayPolyline16(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezierTo16:
                    this.PlayPolyBezierTo16(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolylineTo16:
                    this.PlayPolylineTo16(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolyline16:
                    this.PlayPolyPolygon(this.ReadBytes(data, dataSize), false);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolygon16:
                    this.PlayPolyPolygon(this.ReadBytes(data, dataSize), false);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyDraw16:
                    this.PlayPolyDraw(this.ReadBytes(data, dataSize), false);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateMonoBrush:
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                    this.PlayTextureBrush(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtCreatePen:
                    this.PlayExtCreatePen(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetIcmMode:
                    this.PlaySetIcmMode(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyTextOutA:
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyTextOutW:
                case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateColorSpace:
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetColorSpace:
                case System.Drawing.Imaging.EmfPlusRecordType.EmfDeleteColorSpace:
                case System.Drawing.Imaging.EmfPlusRecordType.EmfGlsRecord:
                case System.Drawing.Imaging.EmfPlusRecordType.EmfGlsBoundedRecord:
                case System.Drawing.Imaging.EmfPlusRecordType.EmfPixelFormat:
                case System.Drawing.Imaging.EmfPlusRecordType.EmfDrawEscape:
                case System.Drawing.Imaging.EmfPlusRecordType.EmfExtEscape:
                case System.Drawing.Imaging.EmfPlusRecordType.EmfStartDoc:
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSmallTextOut:
                case System.Drawing.Imaging.EmfPlusRecordType.EmfForceUfiMapping:
                case System.Drawing.Imaging.EmfPlusRecordType.EmfNamedEscpae:
                case System.Drawing.Imaging.EmfPlusRecordType.EmfColorCorrectPalette:
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetIcmProfileA:
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetIcmProfileW:
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfAlphaBlend:
                    this.PlayAlphaBlend(data);
                    break;
                
                case System.Drawing.Imaging.EmfPlusRecordType.EmfSetLayout:
                    this.PlaySetLayout(data);
                    break;
                
            }
        }
        catch (System.Exception) { }
        
        // Returning true tells the enumerator to continue with the next record.
        return true;
    }

    private void DrawMetafileBounds(byte[] data) {
        // Reads the header's first rectangle as the drawing bounds and sets up the coordinate
        // mapping from it.
        PointF pointF;
        int num = 0;
        if (data == null)
        {
            // The header bytes are required; a null array is rejected before any GDI call.
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, num));
        }

        // Shared read offset: each ReadRecordRect call advances it, so the two reads take
        // consecutive rectangles from the header.
        int num4 = 0;
        RectangleF rectangleF = MetafileHelper.ToRectangle(this.ReadRecordRect(data, ref num4));
        // The second rectangle is read only to advance the offset and is then discarded.
        MetafileHelper.ToRectangle(this.ReadRecordRect(data, ref num4));
        GdiNative.SetMapMode(this.GetGraphics().GetHdc(), MapModeAnisotropic);
        NativePoint point = default(NativePoint);
        // The window origin is the bounds origin truncated to integers: bounds at (-20.7, 5.4)
        // give an origin of (-20, 5). The previous origin is written into point and not used.
        GdiNative.SetWindowOrgEx(this.GetGraphics().GetHdc(), (int)rectangleF.X, (int)rectangleF.Y, ref point);
        // Clears any earlier managed transform so the translation below is the only one in effect
        // when drawing starts.
        this.GetContext().ResetTransform();
        pointF = rectangleF.Location;
        // Absolute values are used, so an origin of (-20, 5) and one of (20, -5) both produce a
        // translation of (21, 6).
        float num2 = Math.Abs(pointF.X);
        float num3 = Math.Abs(pointF.Y);
        // Bounds that start at (0, 0) need no managed offset, so no translation is applied.
        if (pointF != PointF.Empty)
        {
            // Adds one unit on each axis past the absolute origin. Append places this translation
            // after any transform already on the context.
            this.GetContext().Translate(num2 + 1f, num3 + 1f, MatrixOrder.Append);
        }
    }

    /// <summary>
    /// Ends drawing on the managed context; the device context is left as it is.
    /// </summary>
    private void EndPlayback() { this.GetContext().EndDrawing(); }

    private void SaveState(byte[] data) {
        // Only used to build the exception message.
        int num = 14;
        if (data == null) {
            // The record bytes are checked for null but their contents are not read; SaveDC needs
            // no argument.
            throw new ArgumentNullException(PdfNamedAction.b(string.Empty, num));
        }
        // Native save first, then the managed state is captured and pushed. This keeps the GDI
        // stack and the wrapper's stack at the same depth.
        GdiNative.SaveDC(this.GetGraphics().GetHdc());
        this.GetGraphics().SetSavedState(this.GetContext().GetState());
        this.GetGraphics().PushState();
    }

    private void RestoreState(byte[] data) {
        // Only used to build the exception message.
        int saved = 6;
        if (data == null) { throw new ArgumentNullException(PdfNamedAction.b(string.Empty, saved)); }
        // The first four bytes hold the saved-state index. BitConverter throws if fewer than four
        // bytes are present. In GDI, a negative index counts back from the most recent save, so -1
        // restores the last one.
        int rstint = BitConverter.ToInt32(data, 0);
        GdiNative.RestoreDC(this.GetGraphics().GetHdc(), rstint);
        // One managed state is popped whatever the index, so it matches the native restore only
        // when the index names the most recent save.
        this.GetContext().SetState(this.GetGraphics().PopState());
        // Stores the record's index in the wrapper after the pop.
        this.GetGraphics().SetSavedState(rstint); 
    }

    private void SetMiterLimit(IntPtr data) {
        Type type = typeof(MiterInfo);
        // The record pointer is read as a MiterInfo structure, whose Limit is applied to both
        // targets.
        MiterInfo miterInfo = (MiterInfo)this.ReadStructure(data, type);
        float num;
        // The previous device limit is returned in num and not used.
        bool flag = GdiNative.SetMiterLimit(this.GetGraphics().GetHdc(), miterInfo.Limit, out num);
        // The native result is checked before the managed pen is changed.
        MetafileRenderBase.CheckResult(flag);
        // With no current pen on the wrapper, only the device context receives the new limit.
        if (this.GetGraphics().GetCurrentPen() != null)
        {
            // The managed pen gets the scaled limit, while the device context above got the raw
            // record value.
            this.GetGraphics().GetCurrentPen().MiterLimit = this.ScaleValue(miterInfo.Limit);
        }
    }

    private void ModifyWorldTransform(IntPtr data) {
        Type type = typeof(GlyphTransform);
        // The record pointer is read as a GlyphTransform, which carries both the matrix and the
        // combine mode.
        GlyphTransform glyphTransform = (GlyphTransform)this.ReadStructure(data, type);

        // The rotation derived from the record is stored and applied to the managed side first,
        // before the native call is made.
        this.transformHandle = this.GetRotationAngle(glyphTransform);
        this.UpdateTransform();

        // Applies the same matrix to the device context, combined according to the record's mode
        // cast to the GDI integer value. The struct's Transform field is passed by reference, as
        // the native call requires.
        bool flag = GdiNative.ModifyWorldTransform(this.GetGraphics().GetHdc(), ref glyphTransform.Transform, (int)glyphTransform.Mode);
        // A failed native call is reported only after the managed transform has already been
        // updated.
        MetafileRenderBase.CheckResult(flag);
    }
}
