/*
 * Replays the records of an enhanced metafile while Graphics.EnumerateMetafile walks it, sending
 * each record type to a handler that updates a native device context and draws on the GDI+ context
 * held by the base class. The two size-based constructors create fresh pen and brush caches and a
 * DeviceContextHandle of the given size, while the context-based constructor relies on the base
 * class alone. Record order matters: the header record sets the map mode and window origin that
 * later extent records build on, and save/restore records keep the native context, the GDI+
 * graphics state and the selected objects in step. Dispose2 releases the native context after the
 * base cleanup.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Actions;

#nullable disable
internal partial class BitmapRegionPainter : GdiDeviceBase
{
  /// <summary>
  /// Passed to GdiNative.SetMapMode when the header record is played, so that later window and
  /// viewport extent records take effect.
  /// </summary>
  private const int AnisotropicMapMode = 8;

  /// <summary>
  /// Assigned only by the public constructor; the other constructors leave it at the enum's default
  /// value, which GetMetafileType then returns.
  /// </summary>
  private MetafileType metafileType;
  /// <summary>
  /// Native context that mirrors the GDI state named by the records; it is null after Dispose2 and
  /// is never assigned by the GraphicsContext constructor.
  /// </summary>
  private DeviceContextHandle deviceContext;

  public override MetafileType GetMetafileType() => this.metafileType;

  private DeviceContextHandle GetDeviceContextHandle() => this.deviceContext;

  /// <summary>
  /// The "as" cast gives null rather than throwing when the stored pen store is not a PenCache.
  /// </summary>
  private PenCache GetPenCache() => this.GetPenStore() as PenCache;

  /// <summary>
  /// Same as GetPenCache: null when the brush store is some other type.
  /// </summary>
  private BrushCache GetBrushCache() => this.GetBrushStore() as BrushCache;

  public BitmapRegionPainter(MetafileType type, SizeF size)
  {
    this.metafileType = type;
    this.SetPenStore((object) new PenCache());
    this.SetBrushStore((object) new BrushCache());
    // Created last, after both stores are in place.
    this.deviceContext = new DeviceContextHandle(size);
  }

  /// <summary>
  /// Same setup as the public constructor, except that metafileType keeps its default value.
  /// </summary>
  internal BitmapRegionPainter(SizeF size)
  {
    this.SetPenStore((object) new PenCache());
    this.SetBrushStore((object) new BrushCache());
    this.deviceContext = new DeviceContextHandle(size);
  }

  /// <summary>
  /// Only the base class is initialised here, so deviceContext stays null and the stores are
  /// whatever the base sets.
  /// </summary>
  internal BitmapRegionPainter(GraphicsContext context)
    : base(context)
  {
  }

  public override void Dispose2()
  {
    // The base cleanup runs before the native context is released; setting the field to null
    // afterwards makes a second call skip the release.
    base.Dispose2();
    if (this.deviceContext != null)
    {
      this.deviceContext.Dispose();
      this.deviceContext = (DeviceContextHandle) null;
    }
  }

  /// <summary>
  /// The delegate wraps PlayRecord, so every record enumerated by the base goes through the switch
  /// below.
  /// </summary>
  protected override Graphics.EnumerateMetafileProc CreateEnumerateProc() => new Graphics.EnumerateMetafileProc(this.PlayRecord);

  /// <summary>
  /// Returns true for every record, so enumeration is never stopped by this method.
  /// </summary>
  internal bool PlayRecord(
    EmfPlusRecordType recordType,
    int flags,
    int dataSize,
    nint data,
    PlayRecordCallback callbackData)
  {
    // Any exception from a handler is discarded, so one bad record only loses its own effect and
    // playback moves on to the next.
    try
    {
      // Some handlers get a managed copy of the record made with ReadBytesFromPointer and
      // dataSize, others read straight from the native pointer; record types not listed are
      // ignored.
      switch (recordType)
      {
        case EmfPlusRecordType.EmfHeader:
          // Must see the header before extent records, because it sets the map mode those records
          // depend on.
          this.BeginPlayback(this.ReadBytesFromPointer(data, dataSize));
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
          this.PolyBezierTo(data);
          break;
        case EmfPlusRecordType.EmfPolyLineTo:
          this.PolylineTo(data);
          break;
        case EmfPlusRecordType.EmfPolyPolyline:
          // The true flag selects the 32-bit point layout; the 16-bit cases further down pass
          // false to the same methods.
          this.DrawPolyPolyline(this.ReadBytesFromPointer(data, dataSize), true);
          break;
        case EmfPlusRecordType.EmfPolyPolygon:
          this.DrawPolyPolygon(this.ReadBytesFromPointer(data, dataSize), true);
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
          this.Flush();
          break;
        case EmfPlusRecordType.EmfSetPixelV:
          this.DrawLine(data);
          break;
        case EmfPlusRecordType.EmfSetMapMode:
          this.SetMapMode(data);
          break;
        case EmfPlusRecordType.EmfSetBkMode:
          this.SetBackgroundMode(data);
          break;
        case EmfPlusRecordType.EmfSetPolyFillMode:
          this.SetPolyFillMode(data);
          break;
        case EmfPlusRecordType.EmfSetStretchBltMode:
          this.SetStretchMode(data);
          break;
        case EmfPlusRecordType.EmfSetTextAlign:
          this.SetTextAlign(data);
          break;
        case EmfPlusRecordType.EmfSetTextColor:
          this.SetTextColor(data);
          break;
        case EmfPlusRecordType.EmfSetBkColor:
          this.SetBackgroundColor(data);
          break;
        case EmfPlusRecordType.EmfOffsetClipRgn:
          this.OffsetClipRegion(data);
          break;
        case EmfPlusRecordType.EmfMoveToEx:
          this.MoveTo(data);
          break;
        case EmfPlusRecordType.EmfSetMetaRgn:
          this.ResetMetaRegion(data);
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
          this.SaveState(this.ReadBytesFromPointer(data, dataSize));
          break;
        case EmfPlusRecordType.EmfRestoreDC:
          this.RestoreState(this.ReadBytesFromPointer(data, dataSize));
          break;
        case EmfPlusRecordType.EmfSetWorldTransform:
          this.SetWorldTransform(data);
          break;
        case EmfPlusRecordType.EmfModifyWorldTransform:
          this.ModifyWorldTransformRecord(data);
          break;
        case EmfPlusRecordType.EmfSelectObject:
          this.SelectObject(this.ReadBytesFromPointer(data, dataSize));
          break;
        case EmfPlusRecordType.EmfCreatePen:
          this.CreatePen(data);
          break;
        case EmfPlusRecordType.EmfCreateBrushIndirect:
          this.CreateBrushIndirect(data);
          break;
        case EmfPlusRecordType.EmfDeleteObject:
          this.DeleteObject(this.ReadBytesFromPointer(data, dataSize));
          break;
        case EmfPlusRecordType.EmfAngleArc:
          this.AngleArc(data);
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
          // The bool passed to DrawArc is false here and true for the ArcTo record below.
          this.DrawArc(data, false);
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
          this.DrawArc(data, true);
          break;
        case EmfPlusRecordType.EmfPolyDraw:
          this.PolyDraw(this.ReadBytesFromPointer(data, dataSize), true);
          break;
        case EmfPlusRecordType.EmfSetArcDirection:
          this.SetArcDirection(data);
          break;
        case EmfPlusRecordType.EmfSetMiterLimit:
          this.SetMiterLimitRecord(data);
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
          // The region handlers receive both the copied bytes and the original pointer.
          this.FillRegion(this.ReadBytesFromPointer(data, dataSize), data);
          break;
        case EmfPlusRecordType.EmfPaintRgn:
          this.PaintRegion(this.ReadBytesFromPointer(data, dataSize), data);
          break;
        case EmfPlusRecordType.EmfExtSelectClipRgn:
          this.SelectClipRegion(this.ReadBytesFromPointer(data, dataSize), data);
          break;
        case EmfPlusRecordType.EmfBitBlt:
          this.BitBlt(data);
          break;
        case EmfPlusRecordType.EmfStretchBlt:
          this.StretchBlt(data);
          break;
        case EmfPlusRecordType.EmfMaskBlt:
          this.MaskBlt(data);
          break;
        case EmfPlusRecordType.EmfStretchDIBits:
          this.StretchDibits(data);
          break;
        case EmfPlusRecordType.EmfExtCreateFontIndirect:
          this.SetFont(data);
          break;
        case EmfPlusRecordType.EmfExtTextOutA:
          this.DrawText(data, false);
          break;
        case EmfPlusRecordType.EmfExtTextOutW:
          this.DrawText(data, true);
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
          this.PolyBezierTo16(data);
          break;
        case EmfPlusRecordType.EmfPolylineTo16:
          this.PolylineTo16(data);
          break;
        case EmfPlusRecordType.EmfPolyPolyline16:
          this.DrawPolyPolygon(this.ReadBytesFromPointer(data, dataSize), false);
          break;
        case EmfPlusRecordType.EmfPolyPolygon16:
          this.DrawPolyPolygon(this.ReadBytesFromPointer(data, dataSize), false);
          break;
        case EmfPlusRecordType.EmfPolyDraw16:
          this.PolyDraw(this.ReadBytesFromPointer(data, dataSize), false);
          break;
        case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
          this.DrawImage(data);
          break;
        case EmfPlusRecordType.EmfExtCreatePen:
          this.ExtCreatePen(data);
          break;
        case EmfPlusRecordType.EmfSetIcmMode:
          this.SetIcmMode(data);
          break;
        case EmfPlusRecordType.EmfAlphaBlend:
          this.AlphaBlend(data);
          break;
        case EmfPlusRecordType.EmfSetLayout:
          this.SetLayout(data);
          break;
      }
    }
    catch (Exception)
    {
    }
    return true;
  }

  private void BeginPlayback(byte[] header)
  {
    if (header == null)
      throw new ArgumentNullException(PdfNamedAction.DecodeString("}vgugyg)pgix_5", 17));
    int offset = 0;
    // The first bounds read from the header become the playback rectangle; the offset moves past
    // them for the next read.
    RectangleF bounds = RawRectangle.ToRectangleF(this.ReadBounds(header, ref offset));
    // This second read only advances the offset; its value is not kept.
    this.ReadBounds(header, ref offset);
    GdiNative.SetMapMode(this.GetDeviceContextHandle().GetHdc(), AnisotropicMapMode);
    NativePoint previousOrigin = new NativePoint();
    // The window origin moves to the truncated top-left of the bounds; the previous origin written
    // back by the call is not used.
    GdiNative.SetWindowOrgEx(this.GetDeviceContextHandle().GetHdc(), (int) bounds.X, (int) bounds.Y, ref previousOrigin);
    // Clears any earlier GDI+ transform so the optional scale below starts from identity.
    this.GetContext().ResetTransform();
    PointF origin = bounds.Location;
    // Example: bounds at (-3, 2) give factors 4 and 3, which are appended to the transform; bounds
    // at (0, 0) leave the transform as identity.
    float scaleX = Math.Abs(origin.X);
    float scaleY = Math.Abs(origin.Y);
    if (origin != PointF.Empty)
      this.GetContext().ScaleTransform(scaleX + 1f, scaleY + 1f, MatrixOrder.Append);
  }

  private void Flush()
  {
    this.GetContext().Flush();
  }

  private void SaveState(byte[] record)
  {
    // The record bytes are not otherwise read here; only a null copy is rejected.
    if (record == null)
      throw new ArgumentNullException(PdfNamedAction.DecodeString("}vgugyg)pgix_5", 17));
    // Three saves in a fixed order: the native DC, then the GDI+ state pushed on the handle's
    // stack, then the selected objects; RestoreState undoes them in the same order.
    GdiNative.SaveDC(this.GetDeviceContextHandle().GetHdc());
    this.GetDeviceContextHandle().PushGraphicsState(this.GetContext().Save());
    this.GetDeviceContextHandle().SaveObjects();
  }

  private void RestoreState(byte[] record)
  {
    if (record == null)
      throw new ArgumentNullException(PdfNamedAction.DecodeString("}vgugyg)pgix_5", 0));
    // The saved level is the first four bytes of the record and is passed unchanged to both
    // RestoreDC and RestoreObjects.
    int savedLevel = BitConverter.ToInt32(record, 0);
    GdiNative.RestoreDC(this.GetDeviceContextHandle().GetHdc(), savedLevel);
    // PeekGraphicsState reads the top saved GDI+ state and leaves the stack as it is.
    this.GetContext().Restore(this.GetDeviceContextHandle().PeekGraphicsState());
    this.GetDeviceContextHandle().RestoreObjects(savedLevel);
  }

  private void SetMiterLimitRecord(nint record)
  {
    // Reads the record's fixed layout from the native pointer into a managed struct.
    MiterLimitRecord miterLimit = (MiterLimitRecord) this.ReadStruct(record, typeof (MiterLimitRecord));
    float previousLimit;
    // Sets the limit on the native context first; CheckResult then handles a false return from the
    // call.
    bool result = GdiNative.SetMiterLimit(this.GetDeviceContextHandle().GetHdc(), miterLimit.Limit, out previousLimit);
    GdiDeviceBase.CheckResult(result);
    // With no pen selected only the native limit changes.
    if (this.GetDeviceContextHandle().GetCurrentPen() == null)
      return;
    // The integer limit is converted through ToDeviceX before it is stored on the selected GDI+
    // pen.
    this.GetDeviceContextHandle().GetCurrentPen().MiterLimit = this.ToDeviceX((float) miterLimit.Limit);
  }

  private void ModifyWorldTransformRecord(nint record)
  {
    SlopeInfo transform = (SlopeInfo) this.ReadStruct(record, typeof (SlopeInfo));
    // The angle is taken from the record before the native call, so it is stored even if that call
    // later fails.
    this.worldTransformAngle = this.ComputeAngleDegrees(transform);
    // GDI accepts world transform changes only in the advanced graphics mode, so the mode is
    // applied before ModifyWorldTransform.
    this.ApplyAdvancedGraphicsMode();
    // The transform is passed by reference and the record's mode is cast to int for the native
    // call.
    bool result = GdiNative.ModifyWorldTransform(this.GetDeviceContextHandle().GetHdc(), ref transform.Transform, (int) transform.Mode);
    GdiDeviceBase.CheckResult(result);
  }
}
