/*
 * Replays the records of an enhanced metafile onto a native GDI device context and a managed
 * renderer. CreateEnumerateProc wraps PlayRecord in a Graphics.EnumerateMetafileProc delegate, so
 * each record enumerated from the metafile arrives at PlayRecord, which picks a handler by record
 * type. The handlers share the per-instance device context, renderer transform, pen, brush cache
 * and font cache. The public constructors create both caches and a device context of the given
 * size before any record is played, and ReleaseResources disposes the device context and the owned
 * resource afterwards. The header record resets the renderer transform and sets up the window
 * mapping, and the end-of-file record ends drawing on the renderer.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal partial class BitmapDrawer : DataSizes
{
    /// <summary>
    /// GDI map mode MM_ANISOTROPIC, in which window and viewport extents can scale each axis
    /// independently; DrawEmbeddedImage selects it before moving the window origin.
    /// </summary>
    private const int MM_ANISOTROPIC = 8;

    public override MetafileType GetMetafileType()
    {
        return this.metafileType;
    }

    private DeviceContext GetDeviceContext()
    {
        return this.deviceContext;
    }

    private BrushCache GetBrushCache()
    {
        return this.GetBrushCacheObject() as BrushCache;
    }

    private FontCache GetFontCache()
    {
        return this.GetFontCacheObject() as FontCache;
    }

    /// <summary>
    /// Creates fresh brush and font caches and a device context sized to the target, and records
    /// the metafile type that GetMetafileType returns.
    /// </summary>
    public BitmapDrawer(MetafileType metafileType, SizeF size)
    {
        this.metafileType = metafileType;
        this.SetBrushCache(new BrushCache());
        this.SetFontCache(new FontCache());
        this.deviceContext = new DeviceContext(size);
    }

    /// <summary>
    /// Same setup as the public constructor, except metafileType is not assigned and keeps its
    /// default value.
    /// </summary>
    internal BitmapDrawer(SizeF size)
    {
        this.SetBrushCache(new BrushCache());
        this.SetFontCache(new FontCache());
        this.deviceContext = new DeviceContext(size);
    }

    /// <summary>
    /// Creates no caches and no device context here; all setup comes from the base constructor with
    /// the given state.
    /// </summary>
    internal BitmapDrawer(MetafileState state)
      : base(state)
    {
    }

    /// <summary>
    /// Base resources are released first; each field is disposed and then set to null, so calling
    /// this again does not dispose either object twice.
    /// </summary>
    public override void ReleaseResources()
    {
        base.ReleaseResources();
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

    protected override Graphics.EnumerateMetafileProc CreateEnumerateProc()
    {
        return new Graphics.EnumerateMetafileProc(this.PlayRecord);
    }

    /// <summary>
    /// Dispatches one metafile record to its handler. Some handlers read straight from the native
    /// pointer, while others receive a managed copy of dataSize bytes made by CopyBytesFromHandle
    /// because they parse the record by offset. Record types with no case are ignored. It returns
    /// true in every case, including after a handler throws, so enumeration goes on with the next
    /// record.
    /// </summary>
    internal bool PlayRecord(
      EmfPlusRecordType recordType,
      int flags,
      int dataSize,
      IntPtr data,
      PlayRecordCallback callbackData)
    {
        try
        {
            switch (recordType)
            {
                case EmfPlusRecordType.EmfHeader:
                    this.DrawEmbeddedImage(this.CopyBytesFromHandle(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfPolyBezier:
                    this.DrawPolyBezier(data);
                    break;
                case EmfPlusRecordType.EmfPolygon:
                    this.DrawPolygon(data);
                    break;
                case EmfPlusRecordType.EmfPolyline:
                    this.DrawPolyline(data);
                    break;
                case EmfPlusRecordType.EmfPolyBezierTo:
                    this.DrawPolyBezierTo(data);
                    break;
                case EmfPlusRecordType.EmfPolyLineTo:
                    this.DrawPolylineTo(data);
                    break;
                case EmfPlusRecordType.EmfPolyPolyline:
                    // The boolean is true for the 32-bit poly records here and false for the
                    // 16-bit record types further down.
                    this.DrawPolyPolyline(this.CopyBytesFromHandle(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon:
                    this.DrawPolyPolygon(this.CopyBytesFromHandle(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfSetWindowExtEx:
                    this.SetWindowExtent(data);
                    break;
                case EmfPlusRecordType.EmfSetWindowOrgEx:
                    this.SetWindowOrigin(data);
                    break;
                case EmfPlusRecordType.EmfSetViewportExtEx:
                    this.SetViewportExtent(data);
                    break;
                case EmfPlusRecordType.EmfSetViewportOrgEx:
                    this.SetViewportOrigin(data);
                    break;
                case EmfPlusRecordType.EmfEof:
                    this.FinishPlayback();
                    break;
                case EmfPlusRecordType.EmfSetPixelV:
                    this.DrawLineRecord(data);
                    break;
                case EmfPlusRecordType.EmfSetMapMode:
                    this.ApplyMapMode(data);
                    break;
                case EmfPlusRecordType.EmfSetBkMode:
                    this.ApplyBackgroundMode(data);
                    break;
                case EmfPlusRecordType.EmfSetPolyFillMode:
                    this.ApplyPolyFillMode(data);
                    break;
                case EmfPlusRecordType.EmfSetStretchBltMode:
                    this.SetStretchMode(data);
                    break;
                case EmfPlusRecordType.EmfSetTextAlign:
                    this.ApplyTextAlign(data);
                    break;
                case EmfPlusRecordType.EmfSetTextColor:
                    this.ApplyTextColor(data);
                    break;
                case EmfPlusRecordType.EmfSetBkColor:
                    this.ApplyBackgroundColor(data);
                    break;
                case EmfPlusRecordType.EmfOffsetClipRgn:
                    this.OffsetClipRegion(data);
                    break;
                case EmfPlusRecordType.EmfMoveToEx:
                    this.MoveTo(data);
                    break;
                case EmfPlusRecordType.EmfSetMetaRgn:
                    this.ClearMetaRegion(data);
                    break;
                case EmfPlusRecordType.EmfExcludeClipRect:
                    this.ExcludeClipRect(data);
                    break;
                case EmfPlusRecordType.EmfIntersectClipRect:
                    this.IntersectClipRect(data);
                    break;
                case EmfPlusRecordType.EmfScaleViewportExtEx:
                    this.ScaleViewportExtent(data);
                    break;
                case EmfPlusRecordType.EmfScaleWindowExtEx:
                    this.ScaleWindowExtent(data);
                    break;
                case EmfPlusRecordType.EmfSaveDC:
                    this.SaveState(this.CopyBytesFromHandle(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfRestoreDC:
                    this.RestoreState(this.CopyBytesFromHandle(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfSetWorldTransform:
                    this.SetWorldTransform(data);
                    break;
                case EmfPlusRecordType.EmfModifyWorldTransform:
                    this.ApplyWorldTransform(data);
                    break;
                case EmfPlusRecordType.EmfSelectObject:
                    this.SelectObject(this.CopyBytesFromHandle(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfCreatePen:
                    this.CreatePen(data);
                    break;
                case EmfPlusRecordType.EmfCreateBrushIndirect:
                    this.CreateBrushIndirect(data);
                    break;
                case EmfPlusRecordType.EmfDeleteObject:
                    this.DeleteObject(this.CopyBytesFromHandle(data, dataSize));
                    break;
                case EmfPlusRecordType.EmfAngleArc:
                    this.DrawAngleArc(data);
                    break;
                case EmfPlusRecordType.EmfEllipse:
                    this.DrawEllipse(data);
                    break;
                case EmfPlusRecordType.EmfRectangle:
                    this.DrawRectangle(data);
                    break;
                case EmfPlusRecordType.EmfRoundRect:
                    this.DrawRoundRect(data);
                    break;
                case EmfPlusRecordType.EmfRoundArc:
                    // DrawArcRecord is called with false for EmfRoundArc and with true for
                    // EmfArcTo.
                    this.DrawArcRecord(data, false);
                    break;
                case EmfPlusRecordType.EmfChord:
                    this.DrawChord(data);
                    break;
                case EmfPlusRecordType.EmfPie:
                    this.DrawPie(data);
                    break;
                case EmfPlusRecordType.EmfLineTo:
                    this.LineTo(data);
                    break;
                case EmfPlusRecordType.EmfArcTo:
                    this.DrawArcRecord(data, true);
                    break;
                case EmfPlusRecordType.EmfPolyDraw:
                    this.DrawPolyDraw(this.CopyBytesFromHandle(data, dataSize), true);
                    break;
                case EmfPlusRecordType.EmfSetArcDirection:
                    this.SetArcDirection(data);
                    break;
                case EmfPlusRecordType.EmfSetMiterLimit:
                    this.ApplyMiterLimit(data);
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
                    this.StrokeAndFillPath(data);
                    break;
                case EmfPlusRecordType.EmfStrokePath:
                    this.StrokePath(data);
                    break;
                case EmfPlusRecordType.EmfFlattenPath:
                    this.FlattenPath(data);
                    break;
                case EmfPlusRecordType.EmfWidenPath:
                    this.WidenPath(data);
                    break;
                case EmfPlusRecordType.EmfSelectClipPath:
                    this.SelectClipPath(data);
                    break;
                case EmfPlusRecordType.EmfAbortPath:
                    this.AbortPath(data);
                    break;
                case EmfPlusRecordType.EmfFillRgn:
                    // The region handlers get both the copied bytes and the original native
                    // pointer.
                    this.FillRegion(this.CopyBytesFromHandle(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfPaintRgn:
                    this.PaintRegion(this.CopyBytesFromHandle(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfExtSelectClipRgn:
                    this.SelectClipRegion(this.CopyBytesFromHandle(data, dataSize), data);
                    break;
                case EmfPlusRecordType.EmfBitBlt:
                    this.DrawBitBlt(data);
                    break;
                case EmfPlusRecordType.EmfStretchBlt:
                    this.DrawStretchBlt(data);
                    break;
                case EmfPlusRecordType.EmfMaskBlt:
                    this.DrawMaskBlt(data);
                    break;
                case EmfPlusRecordType.EmfStretchDIBits:
                    this.DrawStretchDIBits(data);
                    break;
                case EmfPlusRecordType.EmfExtCreateFontIndirect:
                    this.SelectFont(data);
                    break;
                case EmfPlusRecordType.EmfExtTextOutA:
                    // The flag is false for the ANSI text record and true for the wide-character
                    // record below.
                    this.DrawTextRecord(data, false);
                    break;
                case EmfPlusRecordType.EmfExtTextOutW:
                    this.DrawTextRecord(data, true);
                    break;
                case EmfPlusRecordType.EmfPolyBezier16:
                    this.DrawPolyBezier16(data);
                    break;
                case EmfPlusRecordType.EmfPolygon16:
                    this.DrawPolygon16(data);
                    break;
                case EmfPlusRecordType.EmfPolyline16:
                    this.DrawPolyline16(data);
                    break;
                case EmfPlusRecordType.EmfPolyBezierTo16:
                    this.DrawPolyBezierTo16(data);
                    break;
                case EmfPlusRecordType.EmfPolylineTo16:
                    this.DrawPolylineTo16(data);
                    break;
                case EmfPlusRecordType.EmfPolyPolyline16:
                    this.DrawPolyPolygon(this.CopyBytesFromHandle(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfPolyPolygon16:
                    this.DrawPolyPolygon(this.CopyBytesFromHandle(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfPolyDraw16:
                    this.DrawPolyDraw(this.CopyBytesFromHandle(data, dataSize), false);
                    break;
                case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                    this.DrawTextureBrush(data);
                    break;
                case EmfPlusRecordType.EmfExtCreatePen:
                    this.CreateExtPen(data);
                    break;
                case EmfPlusRecordType.EmfSetIcmMode:
                    this.SetIcmMode(data);
                    break;
                case EmfPlusRecordType.EmfAlphaBlend:
                    this.DrawAlphaBlend(data);
                    break;
                case EmfPlusRecordType.EmfSetLayout:
                    this.ApplyLayout(data);
                    break;
                default:
                    break;
            }
        }
        catch (Exception)
        {
        }
        return true;
    }

    /// <summary>
    /// Handles the header record. It reads the first rectangle as the bounds, switches the device
    /// context to anisotropic mapping with its window origin at the bounds' top-left corner, and
    /// resets the renderer transform. When that corner is not at (0, 0), it translates the renderer
    /// by the absolute value of each coordinate plus one.
    /// </summary>
    private void DrawEmbeddedImage(byte[] data)
    {
        PointF origin = PointF.Empty;
        float offsetX = 0.0f;
        float offsetY = 0.0f;
        if (data == null)
            throw new ArgumentNullException(nameof (data));
        int offset = 0;
        RectangleF bounds = RecordUtil.ToRectangleF(this.ReadRectangle(data, ref offset));
        // The second rectangle is not used, but reading it advances offset past it.
        RecordUtil.ToRectangleF(this.ReadRectangle(data, ref offset));
        GdiNative.SetMapMode(this.GetDeviceContext().GetHdc(), MM_ANISOTROPIC);
        NativePoint previousOrigin = default(NativePoint);
        // The float bounds are truncated toward zero by the int casts, so an X of 10.7 gives a
        // window origin X of 10.
        GdiNative.SetWindowOrgEx(this.GetDeviceContext().GetHdc(), (int) bounds.X, (int) bounds.Y, ref previousOrigin);
        this.GetRenderer().ResetTransform();
        origin = bounds.Location;
        offsetX = Math.Abs(origin.X);
        offsetY = Math.Abs(origin.Y);
        // Worked example: bounds at (-20, 5) give offsets 20 and 5, so the renderer is translated
        // by (21, 6), appended after the reset. Bounds at (0, 0) leave the transform as the
        // identity from ResetTransform.
        if (origin != PointF.Empty)
            this.GetRenderer().TranslateTransform(offsetX + 1f, offsetY + 1f, MatrixOrder.Append);
    }

    /// <summary>
    /// Runs on the end-of-file record and tells the renderer that drawing is complete.
    /// </summary>
    private void FinishPlayback()
    {
        this.GetRenderer().EndDrawing();
    }

    /// <summary>
    /// The record bytes are checked for null but not otherwise read. It saves the native DC state,
    /// then stores the renderer's own saved state in the device context before calling PushState.
    /// </summary>
    private void SaveState(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(nameof (data));
        GdiNative.SaveDC(this.GetDeviceContext().GetHdc());
        this.GetDeviceContext().SetSavedState(this.GetRenderer().Save());
        this.GetDeviceContext().PushState();
    }

    /// <summary>
    /// Reads the saved-DC number from the first four bytes in machine byte order; fewer than four
    /// bytes makes BitConverter throw, and PlayRecord swallows the exception. In GDI a negative
    /// number restores relative to the most recent save, for example -1 for the last one.
    /// </summary>
    private void RestoreState(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException(nameof (data));
        int nSavedDC = BitConverter.ToInt32(data, 0);
        GdiNative.RestoreDC(this.GetDeviceContext().GetHdc(), nSavedDC);
        // The renderer is restored from the state the device context holds, so the managed
        // transform and clip follow the native restore.
        this.GetRenderer().Restore(this.GetDeviceContext().GetSavedState());
        this.GetDeviceContext().SetSavedState(nSavedDC);
    }

    /// <summary>
    /// Sets the miter limit on the native DC and passes GDI's success flag to CheckResult. If a pen
    /// is currently selected, its managed MiterLimit is also updated to the record's value
    /// converted by ToDeviceX.
    /// </summary>
    private void ApplyMiterLimit(IntPtr data)
    {
        MiterLimitRecord record = (MiterLimitRecord) this.ReadStruct(data, typeof (MiterLimitRecord));
        float pfMiterLimit;
        bool flag = GdiNative.SetMiterLimit(this.GetDeviceContext().GetHdc(), record.MiterLimit, out pfMiterLimit);
        DataSizes.CheckResult(flag);
        if (this.GetDeviceContext().GetPen() != null)
            this.GetDeviceContext().GetPen().MiterLimit = this.ToDeviceX(record.MiterLimit);
    }

    /// <summary>
    /// Computes the rotation angle from the record before the native call, and stores it in
    /// rotationAngle.
    /// </summary>
    private void ApplyWorldTransform(IntPtr data)
    {
        TransformInfo transformInfo = (TransformInfo) this.ReadStruct(data, typeof (TransformInfo));
        this.rotationAngle = this.GetAngleDegrees(transformInfo);
        // GDI applies ModifyWorldTransform only in the advanced graphics mode, so that mode is
        // switched on first.
        this.EnableAdvancedGraphicsMode();
        // The record's mode value, cast to int, tells GDI how to combine the record's matrix with
        // the current world transform, for example by multiplying it in or by resetting to
        // identity.
        bool flag = GdiNative.ModifyWorldTransform(this.GetDeviceContext().GetHdc(), ref transformInfo.Transform, (int) transformInfo.Mode);
        DataSizes.CheckResult(flag);
    }
}
