/*
 * Replays the records of an enhanced metafile onto a native GDI device context and a GDI+ graphics
 * context at the same time. The base renderer enumerates the metafile through the callback this
 * class supplies; each record is dispatched by type to a handler. Handlers read the record either
 * straight from its unmanaged pointer or from a managed byte copy. They then mirror the change on
 * both targets: device-context state through GdiNative calls on the surface's HDC, and drawing
 * state through Context. Pen and brush state live in the inherited Tag and UserData slots, and the
 * Surface owns the HDC, saved states and selected objects.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Actions;

internal partial class DeviceCoordinateMapper : MetafileRenderer2
{
  public override MetafileType GetMetafileType() => this.metafileType;

  /// <summary>
  /// Returns the surface that holds the device context; it is null after Dispose or when the
  /// options constructor was used.
  /// </summary>
  private Surface GetSurface() => this.surface;

  /// <summary>
  /// Uses as, so this yields null rather than throwing when Tag holds something other than a
  /// PenState.
  /// </summary>
  private PenState GetPenState() => this.Tag as PenState;

  /// <summary>
  /// Like GetPenState, this yields null when UserData is not a BrushState.
  /// </summary>
  private BrushState GetBrushState() => this.UserData as BrushState;

  /// <summary>
  /// Records the metafile type and creates fresh pen state, brush state and a surface of the given
  /// size, so every handler that reaches GetSurface has a target.
  /// </summary>
  public DeviceCoordinateMapper(MetafileType type, SizeF size)
  {
    this.metafileType = type;
    this.Tag = new PenState();
    this.UserData = new BrushState();
    this.surface = new Surface(size);
  }

  /// <summary>
  /// Same setup as the public constructor except that metafileType is not assigned here.
  /// </summary>
  internal DeviceCoordinateMapper(SizeF size)
  {
    this.Tag = new PenState();
    this.UserData = new BrushState();
    this.surface = new Surface(size);
  }

  /// <summary>
  /// Creates no surface, pen state or brush state, so the getters return whatever the base
  /// constructor leaves in those slots.
  /// </summary>
  internal DeviceCoordinateMapper(CanvasOptions options)
    : base(options)
  {
  }

  /// <summary>
  /// Releases base resources first, then both surfaces. Setting each field to null after disposing
  /// makes a second Dispose call skip them instead of disposing twice.
  /// </summary>
  public override void Dispose()
  {
    base.Dispose();
    if (this.surface != null)
    {
      this.surface.Dispose();
      this.surface = (Surface) null;
    }
    if (this.tempSurface != null)
    {
      this.tempSurface.Dispose();
      this.tempSurface = (Metafile) null;
    }
  }

  /// <summary>
  /// Hands the base class EnumerateRecord as the per-record callback used during metafile
  /// enumeration.
  /// </summary>
  protected override Graphics.EnumerateMetafileProc GetEnumerateProc()
  {
    return new Graphics.EnumerateMetafileProc(this.EnumerateRecord);
  }

  /// <summary>
  /// Receives one metafile record per call; data points to the record body, and dataSize gives its
  /// length in bytes.
  /// </summary>
  internal bool EnumerateRecord(
    EmfPlusRecordType recordType,
    int flags,
    int dataSize,
    IntPtr data,
    PlayRecordCallback callbackData)
  {
    // Any exception thrown by a handler is caught and discarded, so one unreadable record does not
    // stop playback of the records after it.
    try
    {
      // Handlers that take a byte array get a managed copy of dataSize bytes, made by
      // CopyMemoryToBytes. The rest read fixed structures straight from the pointer, and a few get
      // both.
      switch (recordType)
      {
        // The header record sets up the coordinate origin that later drawing records rely on.
        case EmfPlusRecordType.EmfHeader:
          this.PlayBitmapRecord(this.CopyMemoryToBytes(data, dataSize));
          break;
        case EmfPlusRecordType.EmfPolyBezier:
          this.DrawBeziersRecord(data);
          break;
        case EmfPlusRecordType.EmfPolygon:
          this.FillPolygonRecord(data);
          break;
        case EmfPlusRecordType.EmfPolyline:
          this.DrawLinesRecord(data);
          break;
        case EmfPlusRecordType.EmfPolyBezierTo:
          this.PolyBezierToRecord(data);
          break;
        case EmfPlusRecordType.EmfPolyLineTo:
          this.PolylineToRecord(data);
          break;
        case EmfPlusRecordType.EmfPolyPolyline:
          // The boolean passed to the poly-poly and poly-draw handlers is true for the 32-bit
          // point records and false for the 16-bit ones further down, so one reader serves both
          // point sizes.
          this.ReadPathRecord(this.CopyMemoryToBytes(data, dataSize), true);
          break;
        case EmfPlusRecordType.EmfPolyPolygon:
          this.PlayPolyPolygonRecord(this.CopyMemoryToBytes(data, dataSize), true);
          break;
        case EmfPlusRecordType.EmfSetWindowExtEx:
          this.PlayWindowExtent(data);
          break;
        case EmfPlusRecordType.EmfSetWindowOrgEx:
          this.PlayWindowOrigin(data);
          break;
        case EmfPlusRecordType.EmfSetViewportExtEx:
          this.PlayViewportExtent(data);
          break;
        case EmfPlusRecordType.EmfSetViewportOrgEx:
          this.PlayViewportOrigin(data);
          break;
        // End of file flushes pending GDI+ drawing.
        case EmfPlusRecordType.EmfEof:
          this.EndFrame();
          break;
        case EmfPlusRecordType.EmfSetPixelV:
          this.RenderPolyline(data);
          break;
        case EmfPlusRecordType.EmfSetMapMode:
          this.PlayMapMode(data);
          break;
        case EmfPlusRecordType.EmfSetBkMode:
          this.PlayBackgroundMode(data);
          break;
        case EmfPlusRecordType.EmfSetPolyFillMode:
          this.PlayPolyFillMode(data);
          break;
        case EmfPlusRecordType.EmfSetStretchBltMode:
          this.ApplyStretchMode(data);
          break;
        case EmfPlusRecordType.EmfSetTextAlign:
          this.PlayTextAlign(data);
          break;
        case EmfPlusRecordType.EmfSetTextColor:
          this.PlayTextColor(data);
          break;
        case EmfPlusRecordType.EmfSetBkColor:
          this.PlayBackgroundColor(data);
          break;
        case EmfPlusRecordType.EmfOffsetClipRgn:
          this.DrawPointRecord(data);
          break;
        case EmfPlusRecordType.EmfMoveToEx:
          this.PlayMoveTo(data);
          break;
        case EmfPlusRecordType.EmfSetMetaRgn:
          this.ClearMetaRegion(data);
          break;
        case EmfPlusRecordType.EmfExcludeClipRect:
          this.DrawRectangleRecord(data);
          break;
        case EmfPlusRecordType.EmfIntersectClipRect:
          this.DrawFilledRectangleRecord(data);
          break;
        case EmfPlusRecordType.EmfScaleViewportExtEx:
          this.PlayScaleViewportExtent(data);
          break;
        case EmfPlusRecordType.EmfScaleWindowExtEx:
          this.PlayScaleWindowExtent(data);
          break;
        case EmfPlusRecordType.EmfSaveDC:
          this.SaveState(this.CopyMemoryToBytes(data, dataSize));
          break;
        case EmfPlusRecordType.EmfRestoreDC:
          this.RestoreState(this.CopyMemoryToBytes(data, dataSize));
          break;
        case EmfPlusRecordType.EmfSetWorldTransform:
          this.PlayWorldTransform(data);
          break;
        case EmfPlusRecordType.EmfModifyWorldTransform:
          this.ModifyWorldTransform(data);
          break;
        case EmfPlusRecordType.EmfSelectObject:
          this.SelectObjectRecord(this.CopyMemoryToBytes(data, dataSize));
          break;
        case EmfPlusRecordType.EmfCreatePen:
          this.PlayPen(data);
          break;
        case EmfPlusRecordType.EmfCreateBrushIndirect:
          this.PlayCreateBrush(data);
          break;
        case EmfPlusRecordType.EmfDeleteObject:
          this.DeleteObjectRecord(this.CopyMemoryToBytes(data, dataSize));
          break;
        case EmfPlusRecordType.EmfAngleArc:
          this.PlayArc(data);
          break;
        case EmfPlusRecordType.EmfEllipse:
          this.PlayEllipse(data);
          break;
        case EmfPlusRecordType.EmfRectangle:
          this.PlayRectangle(data);
          break;
        case EmfPlusRecordType.EmfRoundRect:
          this.PlayRoundRect(data);
          break;
        // Arc and ArcTo share one handler; the flag is true only for ArcTo.
        case EmfPlusRecordType.EmfRoundArc:
          this.PlayArcSegment(data, false);
          break;
        case EmfPlusRecordType.EmfChord:
          this.PlayArcPath(data);
          break;
        case EmfPlusRecordType.EmfPie:
          this.PlayPie(data);
          break;
        case EmfPlusRecordType.EmfLineTo:
          this.PlayLineTo(data);
          break;
        case EmfPlusRecordType.EmfArcTo:
          this.PlayArcSegment(data, true);
          break;
        case EmfPlusRecordType.EmfPolyDraw:
          this.ReadPathPointTypesRecord(this.CopyMemoryToBytes(data, dataSize), true);
          break;
        case EmfPlusRecordType.EmfSetArcDirection:
          this.SetAngleDirectionRecord(data);
          break;
        case EmfPlusRecordType.EmfSetMiterLimit:
          this.SetMiterLimit(data);
          break;
        case EmfPlusRecordType.EmfBeginPath:
          this.PlayBeginPath(data);
          break;
        case EmfPlusRecordType.EmfEndPath:
          this.PlayEndPath(data);
          break;
        case EmfPlusRecordType.EmfCloseFigure:
          this.PlayCloseFigure(data);
          break;
        case EmfPlusRecordType.EmfFillPath:
          this.PlayFillPath(data);
          break;
        case EmfPlusRecordType.EmfStrokeAndFillPath:
          this.PlayStrokeAndFillPath(data);
          break;
        case EmfPlusRecordType.EmfStrokePath:
          this.PlayStrokePath(data);
          break;
        case EmfPlusRecordType.EmfFlattenPath:
          this.FlattenPathRecord(data);
          break;
        case EmfPlusRecordType.EmfWidenPath:
          this.WidenPathRecord(data);
          break;
        case EmfPlusRecordType.EmfSelectClipPath:
          this.PlaySelectClipPath(data);
          break;
        case EmfPlusRecordType.EmfAbortPath:
          this.PlayAbortPath(data);
          break;
        case EmfPlusRecordType.EmfFillRgn:
          this.PlayFillRegion(this.CopyMemoryToBytes(data, dataSize), data);
          break;
        case EmfPlusRecordType.EmfPaintRgn:
          this.SetClipRegionRecord(this.CopyMemoryToBytes(data, dataSize), data);
          break;
        case EmfPlusRecordType.EmfExtSelectClipRgn:
          this.ApplyClipRegion(this.CopyMemoryToBytes(data, dataSize), data);
          break;
        case EmfPlusRecordType.EmfBitBlt:
          this.RenderTransparentBlt(data);
          break;
        case EmfPlusRecordType.EmfStretchBlt:
          this.RenderBitBlt(data);
          break;
        case EmfPlusRecordType.EmfMaskBlt:
          this.RenderStretchBlt(data);
          break;
        case EmfPlusRecordType.EmfStretchDIBits:
          this.RenderStretchDib(data);
          break;
        case EmfPlusRecordType.EmfExtCreateFontIndirect:
          this.RenderFont(data);
          break;
        // The flag selects wide-character text: false for the ANSI record, true for the Unicode
        // record.
        case EmfPlusRecordType.EmfExtTextOutA:
          this.RenderExtTextOut(data, false);
          break;
        case EmfPlusRecordType.EmfExtTextOutW:
          this.RenderExtTextOut(data, true);
          break;
        case EmfPlusRecordType.EmfPolyBezier16:
          this.DrawBeziersWideRecord(data);
          break;
        case EmfPlusRecordType.EmfPolygon16:
          this.PlayPolygon16(data);
          break;
        case EmfPlusRecordType.EmfPolyline16:
          this.DrawLinesWideRecord(data);
          break;
        case EmfPlusRecordType.EmfPolyBezierTo16:
          this.PolyBezierToWideRecord(data);
          break;
        case EmfPlusRecordType.EmfPolylineTo16:
          this.PolylineToWideRecord(data);
          break;
        case EmfPlusRecordType.EmfPolyPolyline16:
          this.PlayPolyPolygonRecord(this.CopyMemoryToBytes(data, dataSize), false);
          break;
        case EmfPlusRecordType.EmfPolyPolygon16:
          this.PlayPolyPolygonRecord(this.CopyMemoryToBytes(data, dataSize), false);
          break;
        case EmfPlusRecordType.EmfPolyDraw16:
          this.ReadPathPointTypesRecord(this.CopyMemoryToBytes(data, dataSize), false);
          break;
        case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
          this.RenderPatternBrush(data);
          break;
        case EmfPlusRecordType.EmfExtCreatePen:
          this.PlayExtCreatePen(data);
          break;
        case EmfPlusRecordType.EmfSetIcmMode:
          this.PlayIcmMode(data);
          break;
        case EmfPlusRecordType.EmfAlphaBlend:
          this.DrawImageRecord(data);
          break;
        case EmfPlusRecordType.EmfSetLayout:
          this.PlaySetLayout(data);
          break;
        // Every record type listed here, and any type not named above, is ignored.
        case EmfPlusRecordType.EmfSetBrushOrgEx:
        case EmfPlusRecordType.EmfSetMapperFlags:
        case EmfPlusRecordType.EmfSetROP2:
        case EmfPlusRecordType.EmfSetColorAdjustment:
        case EmfPlusRecordType.EmfSelectPalette:
        case EmfPlusRecordType.EmfCreatePalette:
        case EmfPlusRecordType.EmfSetPaletteEntries:
        case EmfPlusRecordType.EmfResizePalette:
        case EmfPlusRecordType.EmfRealizePalette:
        case EmfPlusRecordType.EmfExtFloodFill:
        case EmfPlusRecordType.EmfReserved069:
        case EmfPlusRecordType.EmfGdiComment:
        case EmfPlusRecordType.EmfFrameRgn:
        case EmfPlusRecordType.EmfInvertRgn:
        case EmfPlusRecordType.EmfPlgBlt:
        case EmfPlusRecordType.EmfSetDIBitsToDevice:
        case EmfPlusRecordType.EmfCreateMonoBrush:
        case EmfPlusRecordType.EmfPolyTextOutA:
        case EmfPlusRecordType.EmfPolyTextOutW:
        case EmfPlusRecordType.EmfCreateColorSpace:
        case EmfPlusRecordType.EmfSetColorSpace:
        case EmfPlusRecordType.EmfDeleteColorSpace:
        case EmfPlusRecordType.EmfGlsRecord:
        case EmfPlusRecordType.EmfGlsBoundedRecord:
        case EmfPlusRecordType.EmfPixelFormat:
        case EmfPlusRecordType.EmfDrawEscape:
        case EmfPlusRecordType.EmfExtEscape:
        case EmfPlusRecordType.EmfStartDoc:
        case EmfPlusRecordType.EmfSmallTextOut:
        case EmfPlusRecordType.EmfForceUfiMapping:
        case EmfPlusRecordType.EmfNamedEscpae:
        case EmfPlusRecordType.EmfColorCorrectPalette:
        case EmfPlusRecordType.EmfSetIcmProfileA:
        case EmfPlusRecordType.EmfSetIcmProfileW:
        default:
          break;
      }
    }
    catch (Exception)
    {
    }
    // Always returns true, which tells GDI+ to keep enumerating, even when a handler failed.
    return true;
  }

  /// <summary>
  /// Takes the header bytes, reads the bounds rectangle from offset 0, and aligns both targets to
  /// its top-left corner.
  /// </summary>
  private void PlayBitmapRecord(byte[] header)
  {
    // The argument name passed to the exception is produced by DecodeString.
    if (header == null)
      throw new ArgumentNullException(PdfNamedAction.DecodeString("Þ\0Æ\0×\0É\0Ñ\n×\r\vÐ\0×\0Ò\rÖ\0\bÆ\0Ó×\0É\0Ç", 11));
    int offset = 0;
    // ReadBounds takes offset by ref, but the offset is not used after this read.
    RectangleF rectangleF = RectangleConverter.ToRectangleF(this.ReadBounds(header, ref offset));
    // Switches the device context to map mode 8 before its window origin is set.
    GdiNative.SetMapMode(this.GetSurface().GetHdc(), 8);
    PointConverter previousOrigin = default (PointConverter);
    // The window origin takes the bounds corner truncated to integers; for example, a corner at
    // (10.7, 4.2) becomes (10, 4).
    GdiNative.SetWindowOrgEx(this.GetSurface().GetHdc(), (int) rectangleF.X, (int) rectangleF.Y, ref previousOrigin);
    // Drops any transform left on Context, so a new header always starts from identity.
    this.Context.ResetTransform();
    PointF location = rectangleF.Location;
    float x = location.X;
    float y = location.Y;
    // A corner at (0, 0) leaves Context at identity. Otherwise the corner is appended as a
    // translation; for example, a corner at (10, 4) shifts later drawing by +10, +4.
    if (!(location != PointF.Empty))
      return;
    this.Context.TranslateTransform(x, y, MatrixOrder.Append);
  }

  /// <summary>
  /// Called on the end-of-file record so that buffered GDI+ output is pushed to the target.
  /// </summary>
  private void EndFrame()
  {
    this.Context.Flush();
  }

  /// <summary>
  /// The record bytes are not read; the null check only requires that a copy was made.
  /// </summary>
  private void SaveState(byte[] record)
  {
    if (record == null)
      throw new ArgumentNullException(PdfNamedAction.DecodeString("Þ\0Æ\0×\0É\0Ñ\n×\r\vÐ\0×\0Ò\rÖ\0\bÆ\0Ó×\0É\0Ç", 9));
    // Saves three things together: the native DC state, the GDI+ graphics state token (kept on the
    // surface), and the surface's selected objects. All three must be saved here so that
    // RestoreState can bring them back in step.
    GdiNative.SaveDC(this.GetSurface().GetHdc());
    this.GetSurface().SetState(this.Context.Save());
    this.GetSurface().SaveObjects();
  }

  /// <summary>
  /// Reverses SaveState on the native device context and on Context.
  /// </summary>
  private void RestoreState(byte[] record)
  {
    if (record == null)
      throw new ArgumentNullException(PdfNamedAction.DecodeString("Þ\0Æ\0×\0É\0Ñ\n×\r\vÐ\0×\0Ò\rÖ\0\bÆ\0Ó×\0É\0Ç", 15));
    // The saved-state index is the first four bytes of the record. A record shorter than four
    // bytes makes BitConverter throw, and EnumerateRecord's catch swallows that.
    int savedIndex = BitConverter.ToInt32(record, 0);
    // GdiNative.RestoreDC receives the index exactly as it was read from the record.
    GdiNative.RestoreDC(this.GetSurface().GetHdc(), savedIndex);
    // Context is restored from the token the surface currently holds, and then the surface state
    // is overwritten with the record's index.
    this.Context.Restore(this.GetSurface().GetState());
    this.GetSurface().SetState(savedIndex);
  }

  /// <summary>
  /// Applies the record's miter limit to the device context first, then to the pen currently
  /// selected on the surface.
  /// </summary>
  private void SetMiterLimit(IntPtr data)
  {
    Type structureType = typeof (MiterSettings);
    MiterSettings settings = (MiterSettings) this.ReadStructure(data, structureType);
    // The previous limit returned by the native call is discarded.
    bool result = GdiNative.SetMiterLimit(this.GetSurface().GetHdc(), settings.Limit, out float _);
    // The native result goes through CheckResult before the GDI+ pen is changed.
    MetafileRenderer2.CheckResult(result);
    // With no pen selected, only the device context changes. Otherwise the limit goes through
    // LogicalToDeviceX, so it is scaled by the horizontal logical-to-device mapping instead of
    // being copied unchanged.
    if (this.GetSurface().GetPen() != null)
      this.GetSurface().GetPen().MiterLimit = this.LogicalToDeviceX((float) settings.Limit);
  }

  /// <summary>
  /// Reads the transform structure from the record, keeps the value derived from it in
  /// worldTransform, and applies the same matrix to the device context.
  /// </summary>
  private void ModifyWorldTransform(IntPtr data)
  {
    Type structureType = typeof (TransformData);
    TransformData transform = (TransformData) this.ReadStructure(data, structureType);
    // worldTransform is updated before the native call, so it changes even if the call that
    // follows fails.
    this.worldTransform = this.ArcSineDegrees(transform);
    // Must run before ModifyWorldTransform, because GDI rejects world-transform changes unless the
    // device context is in advanced graphics mode.
    this.EnsureAdvancedGraphicsMode();
    // The transform's Mode value goes to GDI as an int, and the matrix is passed by ref straight
    // from the structure read above.
    bool result = GdiNative.ModifyWorldTransform(this.GetSurface().GetHdc(), ref transform.Transform, (int) transform.Mode);
    MetafileRenderer2.CheckResult(result);
  }
}
