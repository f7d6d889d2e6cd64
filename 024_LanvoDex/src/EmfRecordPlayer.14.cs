/*
 * Replays the records of an enhanced metafile onto a drawing surface that keeps a GDI device
 * context and a GDI+ Graphics in step. The base class enumerates the metafile through the delegate
 * built by CreateEnumerateProc, and each record reaches PlayRecord, which dispatches on the record
 * type to a handler. Handlers either read a structure straight from the unmanaged record pointer
 * or work on a managed byte copy. Handlers share the GraphicsContext2, which holds the HDC, the
 * current pen and the saved Graphics state, plus the object and palette tables set up in the
 * constructors. Dispose2 releases the context and the cached resource once playback is finished.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal partial class EmfRecordPlayer : GdiPlayerBase
{
    #region Fields

    /// <summary>
    /// Owns the HDC, the current pen and the saved Graphics state that handlers read. It stays null
    /// when the instance is built from an existing GraphicsContext, so DeviceContext returns null
    /// in that case.
    /// </summary>
    private GraphicsContext2 m_context;
    /// <summary>
    /// Reported through MetafileType. Only the first constructor sets it, so the other two leave it
    /// at the enum's default value.
    /// </summary>
    private MetafileType m_type;

    #endregion

    #region Constructors

    /// <summary>
    /// Each table is installed before the context is created, so the ObjectTable and PaletteTable
    /// casts below find the expected ObjectCache and BrushCache types.
    /// </summary>
    public EmfRecordPlayer(MetafileType type, SizeF frameSize)
    {
        m_type = type;
        base.SetObjectTable(new ObjectCache());
        SetPaletteTable(new BrushCache());
        m_context = new GraphicsContext2(frameSize);
    }

    /// <summary>
    /// Same setup as the public constructor except the metafile type, which keeps its default.
    /// </summary>
    internal EmfRecordPlayer(SizeF frameSize)
    {
        base.SetObjectTable(new ObjectCache());
        SetPaletteTable(new BrushCache());
        m_context = new GraphicsContext2(frameSize);
    }

    /// <summary>
    /// Hands the supplied context to the base class and creates neither table nor m_context here.
    /// </summary>
    internal EmfRecordPlayer(GraphicsContext context) : base(context)
    {
    }

    #endregion

    #region Dispose

    /// <summary>
    /// The base class is disposed first. Each field is then disposed only if it is non-null and set
    /// to null afterwards, so a second call does nothing more and instances built without m_context
    /// are handled.
    /// </summary>
    public override void Dispose2()
    {
        base.Dispose2();

        if (m_context != null)
        {
            m_context.Dispose();
            m_context = null;
        }

        if (m_resource != null)
        {
            m_resource.Dispose();
            m_resource = null;
        }
    }

    #endregion

    #region Properties

    public override MetafileType MetafileType
    {
        get { return m_type; }
    }

    private GraphicsContext2 DeviceContext
    {
        get { return m_context; }
    }

    /// <summary>
    /// The `as` cast returns null, not an exception, if the base table holds some other type.
    /// </summary>
    private ObjectCache ObjectTable
    {
        get { return GetObjectTable() as ObjectCache; }
    }

    /// <summary>
    /// Like ObjectTable, this is null unless the palette table set earlier is a BrushCache.
    /// </summary>
    private BrushCache PaletteTable
    {
        get { return GetPaletteTable() as BrushCache; }
    }

    #endregion

    #region Record playback

    /// <summary>
    /// The base class uses this delegate to feed every enumerated record into PlayRecord.
    /// </summary>
    protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(PlayRecord);
    }

    /// <summary>
    /// Matches the EnumerateMetafileProc signature. Records whose handlers parse variable-length
    /// data receive a managed copy of dataSize bytes made by CopyUnmanagedBytes. Fixed-layout
    /// records receive the raw pointer, and the region records receive both forms. Record types
    /// with no case fall through the switch and are ignored.
    /// </summary>
    internal bool PlayRecord(EmfPlusRecordType record, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
    {
        try
        {
            // Each case forwards to exactly one handler. The bool passed to the poly handlers
            // separates the 32-bit point records (true) from the 16-bit variants (false).
            switch (record)
            {
            case EmfPlusRecordType.EmfHeader:
                this.DrawImageRecord(CopyUnmanagedBytes(data, dataSize));
                break;
            case EmfPlusRecordType.EmfPolyBezier:
                this.PolyBezier(data);
                break;
            case EmfPlusRecordType.EmfPolygon:
                this.Polygon(data);
                break;
            case EmfPlusRecordType.EmfPolyline:
                this.Polyline(data);
                break;
            case EmfPlusRecordType.EmfPolyBezierTo:
                this.PolyBezierTo(data);
                break;
            case EmfPlusRecordType.EmfPolyLineTo:
                this.PolylineTo(data);
                break;
            case EmfPlusRecordType.EmfPolyPolyline:
                this.PolyPolyline(CopyUnmanagedBytes(data, dataSize), true);
                break;
            case EmfPlusRecordType.EmfPolyPolygon:
                this.PolyPolygon(CopyUnmanagedBytes(data, dataSize), true);
                break;
            case EmfPlusRecordType.EmfSetWindowExtEx:
                this.SetWindowExt(data);
                break;
            case EmfPlusRecordType.EmfSetWindowOrgEx:
                this.SetWindowOrg(data);
                break;
            case EmfPlusRecordType.EmfSetViewportExtEx:
                this.SetViewportExt(data);
                break;
            case EmfPlusRecordType.EmfSetViewportOrgEx:
                this.SetViewportOrg(data);
                break;
            case EmfPlusRecordType.EmfEof:
                this.FinishDrawing();
                break;
            case EmfPlusRecordType.EmfSetPixelV:
                PlayDrawLine(data);
                break;
            case EmfPlusRecordType.EmfSetMapMode:
                this.SetMapMode(data);
                break;
            case EmfPlusRecordType.EmfSetBkMode:
                SetBkMode(data);
                break;
            case EmfPlusRecordType.EmfSetPolyFillMode:
                this.SetPolyFillMode(data);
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
                this.SetBkColor(data);
                break;
            case EmfPlusRecordType.EmfOffsetClipRgn:
                this.OffsetClipRgn(data);
                break;
            case EmfPlusRecordType.EmfMoveToEx:
                this.MoveTo(data);
                break;
            case EmfPlusRecordType.EmfSetMetaRgn:
                PlaySetMetaRgn(data);
                break;
            case EmfPlusRecordType.EmfExcludeClipRect:
                this.ExcludeClipRect(data);
                break;
            case EmfPlusRecordType.EmfIntersectClipRect:
                this.IntersectClipRect(data);
                break;
            case EmfPlusRecordType.EmfScaleViewportExtEx:
                this.ScaleViewportExt(data);
                break;
            case EmfPlusRecordType.EmfScaleWindowExtEx:
                this.ScaleWindowExt(data);
                break;
            case EmfPlusRecordType.EmfSaveDC:
                SaveState(CopyUnmanagedBytes(data, dataSize));
                break;
            case EmfPlusRecordType.EmfRestoreDC:
                RestoreState(CopyUnmanagedBytes(data, dataSize));
                break;
            case EmfPlusRecordType.EmfSetWorldTransform:
                SetWorldTransform(data);
                break;
            case EmfPlusRecordType.EmfModifyWorldTransform:
                ApplyWorldTransform(data);
                break;
            case EmfPlusRecordType.EmfSelectObject:
                SelectObject(CopyUnmanagedBytes(data, dataSize));
                break;
            case EmfPlusRecordType.EmfCreatePen:
                CreateLogPen(data);
                break;
            case EmfPlusRecordType.EmfCreateBrushIndirect:
                CreateBrush(data);
                break;
            case EmfPlusRecordType.EmfDeleteObject:
                this.DeleteObject(CopyUnmanagedBytes(data, dataSize));
                break;
            case EmfPlusRecordType.EmfAngleArc:
                this.AngleArc(data);
                break;
            case EmfPlusRecordType.EmfEllipse:
                this.Ellipse(data);
                break;
            case EmfPlusRecordType.EmfRectangle:
                this.DrawRectangle(data);
                break;
            case EmfPlusRecordType.EmfRoundRect:
                this.RoundRect(data);
                break;
            case EmfPlusRecordType.EmfRoundArc:
                this.Arc(data, false);
                break;
            case EmfPlusRecordType.EmfChord:
                this.Chord(data);
                break;
            case EmfPlusRecordType.EmfPie:
                this.Pie(data);
                break;
            case EmfPlusRecordType.EmfLineTo:
                this.DrawLineTo(data);
                break;
            case EmfPlusRecordType.EmfArcTo:
                Arc(data, true);
                break;
            case EmfPlusRecordType.EmfPolyDraw:
                this.PolyDraw(CopyUnmanagedBytes(data, dataSize), true);
                break;
            case EmfPlusRecordType.EmfSetArcDirection:
                this.SetArcDirection(data);
                break;
            case EmfPlusRecordType.EmfSetMiterLimit:
                ApplyMiterLimit(data);
                break;
            case EmfPlusRecordType.EmfBeginPath:
                this.BeginPath(data);
                break;
            case EmfPlusRecordType.EmfEndPath:
                this.EndPath(data);
                break;
            case EmfPlusRecordType.EmfCloseFigure:
                this.CloseFigure(data);
                break;
            case EmfPlusRecordType.EmfFillPath:
                this.FillPath(data);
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
                this.FillRegion(CopyUnmanagedBytes(data, dataSize), data);
                break;
            case EmfPlusRecordType.EmfPaintRgn:
                this.PaintRegion(CopyUnmanagedBytes(data, dataSize), data);
                break;
            case EmfPlusRecordType.EmfExtSelectClipRgn:
                this.ExtSelectClipRegion(CopyUnmanagedBytes(data, dataSize), data);
                break;
            case EmfPlusRecordType.EmfBitBlt:
                this.PlayStretchBlt(data);
                break;
            case EmfPlusRecordType.EmfStretchBlt:
                this.PlayMaskBlt(data);
                break;
            case EmfPlusRecordType.EmfMaskBlt:
                this.PlayDrawImage(data);
                break;
            case EmfPlusRecordType.EmfStretchDIBits:
                this.PlayBitBlt(data);
                break;
            case EmfPlusRecordType.EmfExtCreateFontIndirect:
                this.PlayCreateFont(data);
                break;
            case EmfPlusRecordType.EmfExtTextOutA:
                // The flag separates the ANSI text record (false) from the wide-character record
                // (true).
                this.PlayExtTextOut(data, false);
                break;
            case EmfPlusRecordType.EmfExtTextOutW:
                this.PlayExtTextOut(data, true);
                break;
            case EmfPlusRecordType.EmfPolyBezier16:
                this.PolyBezier16(data);
                break;
            case EmfPlusRecordType.EmfPolygon16:
                this.FillPolygon(data);
                break;
            case EmfPlusRecordType.EmfPolyline16:
                this.Polyline16(data);
                break;
            case EmfPlusRecordType.EmfPolyBezierTo16:
                this.PolyBezierTo16(data);
                break;
            case EmfPlusRecordType.EmfPolylineTo16:
                this.PolylineTo16(data);
                break;
            case EmfPlusRecordType.EmfPolyPolyline16:
                this.PolyPolyline(CopyUnmanagedBytes(data, dataSize), false);
                break;
            case EmfPlusRecordType.EmfPolyPolygon16:
                this.PolyPolygon(CopyUnmanagedBytes(data, dataSize), false);
                break;
            case EmfPlusRecordType.EmfPolyDraw16:
                this.PolyDraw(CopyUnmanagedBytes(data, dataSize), false);
                break;
            case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                this.PlayCreateTextureBrush(data);
                break;
            case EmfPlusRecordType.EmfExtCreatePen:
                this.CreatePen(data);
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
        }
        catch (Exception)
        {
        }
        // Any exception from a handler is swallowed by the empty catch above, and true is returned
        // on every path, so enumeration goes on to the next record.
        return true;
    }

    /// <summary>
    /// Handles the header record. Its first rectangle becomes the drawing bounds, the HDC is
    /// prepared from it, and the Graphics transform is rebuilt from the bounds location.
    /// </summary>
    private void DrawImageRecord(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("abyRecordDataBuffer");
        }

        int offset = 0;
        // The offset starts at 0, so the rectangle is read from the start of the copied record
        // data.
        RectangleF bounds = MetafileHelper.ToRectangleF(ReadRectangle(data, ref offset));

        // The map mode is switched before the window origin is set, so the origin below applies
        // under the new mode.
        GdiApi.SetMapMode(DeviceContext.GetHdc(), 8);
        DevicePoint oldOrigin = default(DevicePoint);
        // The window origin is moved to the bounds' top-left, truncated to int. The previous
        // origin written into oldOrigin is not used afterwards.
        GdiApi.SetWindowOrgEx(DeviceContext.GetHdc(), (int)bounds.X, (int)bounds.Y, ref oldOrigin);
        // Clearing the transform first means the translation below starts from identity and does
        // not pile up on an earlier header.
        GetGraphics().ResetTransform();

        PointF location = bounds.Location;
        // Absolute values are used, so negative and positive offsets of the same size both shift
        // right and down. For example, a location of (-10, 5) gives offsets 10 and 5.
        float offsetX = Math.Abs(location.X);
        float offsetY = Math.Abs(location.Y);

        // A zero location leaves the Graphics at identity. Otherwise, continuing the example, the
        // translation is (11, 6) because 1 is added to each axis.
        if (location != PointF.Empty)
        {
            GetGraphics().TranslateTransform(offsetX + 1f, offsetY + 1f, MatrixOrder.Append);
        }
    }

    /// <summary>
    /// Runs on the end-of-file record and flushes pending Graphics operations.
    /// </summary>
    private void FinishDrawing()
    {
        GetGraphics().Flush();
    }

    /// <summary>
    /// The record bytes are only checked for null. Three things are then saved in this order: the
    /// HDC state, the Graphics state stored in the context, and the context's own state stack.
    /// </summary>
    private void SaveState(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("abyRecordDataBuffer");
        }
        GdiApi.SaveDC(DeviceContext.GetHdc());
        DeviceContext.SetSavedState(GetGraphics().Save());
        DeviceContext.PushState();
    }

    private void RestoreState(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("abyRecordDataBuffer");
        }
        // The first four bytes of the record are read as the saved-DC index passed to RestoreDC.
        int savedDc = BitConverter.ToInt32(data, 0);
        GdiApi.RestoreDC(DeviceContext.GetHdc(), savedDc);
        // The Graphics is returned to whatever state the context last stored, which SaveState set
        // from Graphics.Save.
        GetGraphics().Restore(DeviceContext.GetSavedState());
        // After restoring, the context's saved state is set to the int index read from the record.
        DeviceContext.SetSavedState(savedDc);
    }

    /// <summary>
    /// The limit is applied to the HDC first. The current pen, if any, is updated only after the
    /// result has gone through CheckResult, and its limit is first converted with ScaleLength.
    /// </summary>
    private void ApplyMiterLimit(IntPtr data)
    {
        MiterLimitRecord record = (MiterLimitRecord)ReadStructure(data, typeof(MiterLimitRecord));
        float oldLimit;
        // The previous limit returned in oldLimit is not used.
        bool result = GdiApi.SetMiterLimit(DeviceContext.GetHdc(), record.Limit, out oldLimit);
        GdiPlayerBase.CheckResult(result);

        // With no current pen, only the HDC gets the new limit.
        if (DeviceContext.GetPen() != null)
        {
            DeviceContext.GetPen().MiterLimit = ScaleLength(record.Limit);
        }
    }

    /// <summary>
    /// The skew angle is computed from the record and the managed transform is rebuilt before the
    /// same record's matrix and mode are applied to the HDC.
    /// </summary>
    private void ApplyWorldTransform(IntPtr data)
    {
        SkewTransform record = (SkewTransform)ReadStructure(data, typeof(SkewTransform));
        m_skewAngle = ComputeSkewAngle(record);
        UpdateTransform();
        // The record's transform is passed by reference, with Mode cast to int, as
        // ModifyWorldTransform expects.
        bool result = GdiApi.ModifyWorldTransform(DeviceContext.GetHdc(), ref record.Transform, (int)record.Mode);
        GdiPlayerBase.CheckResult(result);
    }

    #endregion
}
