/*
 * Replays GDI metafile records on two targets at once: the native device context returned by
 * GetState().GetHdc(), and the managed canvas and path that this class draws with. Pen and brush
 * records build GDI+ objects and store them in the state's object table under the record's index,
 * and select records later fetch them from that table into the current state. Path records toggle
 * an in-path flag. While that flag is set, shape records add their geometry to the state's path
 * rather than drawing it. Mapping-mode, window and viewport records are only forwarded to the
 * native context.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Annotations;
using LanvoDex.Native;

internal partial class EmfPlusRecordPlayer : ByteSizes
{
  /// <summary>
  /// Splits the packed LOGPEN style word with the GDI masks: 0xF0000 for pen type, 0xF for line
  /// style, 0xF00 for end cap and 0xF000 for join. Only geometric pens have their width passed
  /// through TransformWidth; cosmetic pens keep the raw record width. The pen is only registered
  /// under logPen.Index, and a later select record makes it current.
  /// </summary>
  private void CreateAndSelectPen(IntPtr record)
  {
    LogPenRecord logPen = (LogPenRecord) this.ReadStructureFields(record, default (LogPenRecord));
    PS_PEN_TYPE psPenType = (PS_PEN_TYPE) (logPen.Style & 0xF0000);
    float width = logPen.Width;
    if (psPenType == PS_PEN_TYPE.PS_GEOMETRIC)
      width = this.TransformWidth(width);
    Color color = ColorTranslator.FromWin32(logPen.Color);
    Pen pen = new Pen(color, width);
    float miterLimit;
    // The miter limit comes from the native context's current setting, not from the record, and is
    // applied only when the call succeeds.
    if (NativeGdi.GetMiterLimit(this.GetState().GetHdc(), out miterLimit))
      pen.MiterLimit = miterLimit;
    PS_PEN_STYLE psPenStyle = (PS_PEN_STYLE) (logPen.Style & 0xF);
    // GDI styles 0 through 4 (solid, dash, dot, dash-dot, dash-dot-dot) have the same numbers as
    // DashStyle, so a direct cast works. Style 5 (null pen) keeps the pen but makes it
    // transparent. Higher styles keep the default solid dash.
    if ((int) psPenStyle < 5)
      pen.DashStyle = (DashStyle) psPenStyle;
    else if ((int) psPenStyle == 5)
      pen.Color = Color.Transparent;
    PS_PEN_CAP_STYLE psPenCapStyle = (PS_PEN_CAP_STYLE) (logPen.Style & 0xF00);
    if (psPenCapStyle == PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND)
      pen.EndCap = LineCap.Round;
    else if (psPenCapStyle == PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE)
      pen.EndCap = LineCap.Square;
    else if (psPenCapStyle == PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT)
      pen.EndCap = LineCap.Flat;
    PS_PEN_JOIN_STYLE psPenJoinStyle = (PS_PEN_JOIN_STYLE) (logPen.Style & 0xF000);
    if (psPenJoinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_ROUND)
      pen.LineJoin = LineJoin.Round;
    else if (psPenJoinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL)
      pen.LineJoin = LineJoin.Bevel;
    else if (psPenJoinStyle == PS_PEN_JOIN_STYLE.PS_JOIN_MITER)
      pen.LineJoin = LineJoin.Miter;
    this.GetState().GetObjectTable().Register((object) pen, logPen.Index);
  }

  private void SelectObjectRecord(byte[] data)
  {
    if (data == null)
      throw new ArgumentNullException(Pdf3DActivation.DecodeString("", 17));
    // The first four bytes of the record data hold the object-table handle.
    int handleObject = BitConverter.ToInt32(data, 0);
    object wrapperObject = this.GetState().GetObjectTable().Lookup(handleObject);
    this.GetState().SelectObject(wrapperObject);
    // A selected font also becomes CurrentFont, so later text records use it without reading the
    // state.
    if (wrapperObject is FontSelection)
      this.CurrentFont = (wrapperObject as FontSelection).GetFont();
  }

  private void SelectStockObjectRecord(byte[] data)
  {
    if (data == null)
      throw new ArgumentNullException(Pdf3DActivation.DecodeString("", 11));
    int handleObject = BitConverter.ToInt32(data, 0);
    // Stock handles are looked up separately from the handles that records created, and they are
    // applied through Set rather than SelectObject.
    object wrapperObject = this.GetState().GetObjectTable().LookupStock(handleObject);
    this.GetState().Set(wrapperObject);
  }

  private void CreateAndSelectBrush(IntPtr record)
  {
    Type type = typeof (LogBrushRecord);
    LogBrushRecord logBrush = (LogBrushRecord) this.ReadStructure(record, type);
    Brush brush = (Brush) null;
    Color color = ColorTranslator.FromWin32(logBrush.LogBrush.Color);
    BS_BRUSH_STYLE brushStyle = logBrush.LogBrush.Style;
    // Solid, null and hatched brushes are supported. Any other style leaves brush null, and the
    // method returns without registering anything at that index.
    switch (brushStyle)
    {
      case BS_BRUSH_STYLE.BS_SOLID:
        brush = (Brush) new SolidBrush(color);
        break;
      case BS_BRUSH_STYLE.BS_NULL:
        brush = (Brush) new SolidBrush(Color.Empty);
        break;
      case BS_BRUSH_STYLE.BS_HATCHED:
        // The record's hatch value is cast straight to HatchStyle. The hatch background is the
        // native context's current background color.
        HatchStyle hatchStyle = (HatchStyle) (int) logBrush.LogBrush.Hatch;
        int backColor = NativeGdi.GetBkColor(this.GetState().GetHdc());
        Color background = ColorTranslator.FromWin32(backColor);
        brush = (Brush) new HatchBrush(hatchStyle, color, background);
        break;
    }
    if (brush == null)
      return;
    this.GetState().GetObjectTable().Register((object) brush, logBrush.Index);
  }

  private void SetPolyFillMode(IntPtr record)
  {
    ModeRecord mode = (ModeRecord) this.ReadStructure(record, typeof (ModeRecord));
    // GDI uses ALTERNATE = 1 and WINDING = 2, while FillMode uses Alternate = 0 and Winding = 1.
    // For example, a record mode of 2 becomes 1, which is Winding.
    FillMode fillMode = (FillMode) (mode.Mode - 1);
    this.GetState().Set(fillMode);
  }

  private void PlayPolyPolygonRecord(byte[] data, bool compact)
  {
    if (data == null)
      throw new ArgumentNullException(Pdf3DActivation.DecodeString("", 10));
    int offset = 0;
    int int32Size = ByteSizes.Int32Size;
    this.SkipBounds(data, ref offset);
    int polygonCount = BitConverter.ToInt32(data, offset);
    offset += int32Size;
    int pointCount = BitConverter.ToInt32(data, offset);
    offset += int32Size;
    // Counts are checked against the remaining bytes before any array is read. A polygon count
    // larger than the space left for one Int32 per polygon is rejected.
    if (polygonCount < 0 || polygonCount > (data.Length - offset) / int32Size)
      throw new ArgumentException();
    int[] polygonPointCounts = this.ReadInt32Array(data, polygonCount, ref offset);
    // Compact records store each point in Int32Size bytes, and full records store each point in
    // twice that.
    int pointSize = compact ? int32Size : 2 * int32Size;
    if (pointCount < 0 || pointCount > (data.Length - offset) / pointSize)
      throw new ArgumentException();
    Point[] pointArray = this.ReadPoints(data, pointCount, ref offset, compact);
    int firstPoint = 0;
    GraphicsPath graphicsPath = new GraphicsPath(this.GetState().GetFillMode());
    for (int polygon = 0; polygon < polygonCount; ++polygon)
    {
      int count = polygonPointCounts[polygon];
      // Each polygon uses the next `count` points from the shared point array. For counts [3, 4]
      // and seven points, polygon 0 takes points 0 to 2 and polygon 1 takes points 3 to 6. A count
      // that would run past the end of the array throws.
      if (count < 0 || count > pointArray.Length - firstPoint)
        throw new ArgumentException();
      PointF[] points = new PointF[count];
      int index = 0;
      bool hasDistinctPoints = false;
      int lastPoint = firstPoint + count;
      for (int pointIndex = firstPoint; pointIndex < lastPoint; ++pointIndex)
      {
        PointF point = (PointF) pointArray[pointIndex];
        points[index] = point;
        // Only neighbouring points are compared. A polygon whose points are all equal, or which
        // has a single point, never sets the flag and is left out of the path.
        if (index > 0 && points[index - 1] != point)
          hasDistinctPoints = true;
        ++index;
      }
      firstPoint += index;
      if (hasDistinctPoints)
      {
        graphicsPath.AddPolygon(points);
        graphicsPath.CloseFigure();
      }
    }
    // Inside a path bracket the polygons are only gathered into the state's path. Outside it they
    // are drawn at once.
    if (this.GetState().IsInPath())
    {
      this.GetState().GetPath().AddPath(graphicsPath, false);
    }
    else
    {
      if (this.GetState().GetBrush() != null)
      {
        // Under winding mode the brush is applied to the path directly. Under alternate mode it is
        // applied to a Region built from the path.
        if (this.GetState().GetFillMode() == FillMode.Winding)
          this.GetCanvas().Apply(this.GetState().GetBrush(), graphicsPath);
        else if (this.GetState().GetFillMode() == FillMode.Alternate)
          this.GetCanvas().Apply(this.GetState().GetBrush(), new Region(graphicsPath));
      }
      if (this.GetState().GetPen() != null)
        this.GetCanvas().Apply(new Pen(this.GetState().GetBrush()), graphicsPath);
    }
    graphicsPath.Dispose();
  }

  private void SetMapMode(IntPtr record)
  {
    ModeRecord mode = (ModeRecord) this.ReadStructure(record, typeof (ModeRecord));
    NativeGdi.SetMapMode(this.GetState().GetHdc(), mode.Mode);
  }

  private void SetWindowOrigin(IntPtr record)
  {
    SizeRecord sizeRecord = (SizeRecord) this.ReadStructure(record, typeof (SizeRecord));
    DimensionPair lpSize = sizeRecord.Size;
    DevicePoint lpret1 = default (DevicePoint);
    NativeGdi.SetWindowOrgEx(this.GetState().GetHdc(), lpSize.Width, lpSize.Height, ref lpret1);
  }

  private void SetWindowExtent(IntPtr record)
  {
    SizeRecord sizeRecord = (SizeRecord) this.ReadStructure(record, typeof (SizeRecord));
    DimensionPair lpSize = sizeRecord.Size;
    DimensionPair lpret1 = default (DimensionPair);
    NativeGdi.SetWindowExtEx(this.GetState().GetHdc(), lpSize.Width, lpSize.Height, ref lpret1);
  }

  private void SetViewportOrigin(IntPtr record)
  {
    ViewportOriginRecord originRecord = (ViewportOriginRecord) this.ReadStructure(record, typeof (ViewportOriginRecord));
    DevicePoint origin = originRecord.Origin;
    DevicePoint lpret1 = default (DevicePoint);
    NativeGdi.SetViewportOrgEx(this.GetState().GetHdc(), origin.X, origin.Y, ref lpret1);
  }

  private void SetViewportExtent(IntPtr record)
  {
    SizeRecord sizeRecord = (SizeRecord) this.ReadStructure(record, typeof (SizeRecord));
    DimensionPair lpSize = sizeRecord.Size;
    DimensionPair lpret1 = default (DimensionPair);
    NativeGdi.SetViewportExtEx(this.GetState().GetHdc(), lpSize.Width, lpSize.Height, ref lpret1);
  }

  /// <summary>
  /// Returns true only when both sides are at most 1. For example, (1, 0) gives true and (2, 1)
  /// gives false.
  /// </summary>
  private bool IsUnitSize(DimensionPair size)
  {
    return size.Width <= 1 && size.Height <= 1;
  }

  private void ScaleViewportExtent(IntPtr record)
  {
    ScaleRecord scale = (ScaleRecord) this.ReadStructure(record, typeof (ScaleRecord));
    DimensionPair lpret1 = default (DimensionPair);
    bool flag = NativeGdi.ScaleViewportExtEx(this.GetState().GetHdc(), scale.XNum, scale.XDenom, scale.YNum, scale.YDenom, ref lpret1);
    ByteSizes.CheckResult(flag);
  }

  private void ScaleWindowExtent(IntPtr record)
  {
    ScaleRecord scale = (ScaleRecord) this.ReadStructure(record, typeof (ScaleRecord));
    DimensionPair lpret1 = default (DimensionPair);
    bool flag = NativeGdi.ScaleWindowExtEx(this.GetState().GetHdc(), scale.XNum, scale.XDenom, scale.YNum, scale.YDenom, ref lpret1);
    ByteSizes.CheckResult(flag);
  }

  private void BeginPathRecord(IntPtr record)
  {
    // The native context's path bracket is opened first. The managed path then starts with the
    // current fill mode, and the in-path flag makes later shape records add to that path.
    bool flag = NativeGdi.BeginPath(this.GetState().GetHdc());
    ByteSizes.CheckResult(flag);
    FillMode fillMode = this.GetState().GetFillMode();
    this.GetState().Set(new GraphicsPath(fillMode));
    this.GetState().Set(true);
  }

  private void MoveToPoint(IntPtr record)
  {
    PointRecord pointRecord = (PointRecord) this.ReadStructure(record, typeof (PointRecord));
    DevicePoint point = pointRecord.Point;
    // The current position is stored in logical units. LineToPoint converts it when it is used.
    this.GetState().Set(DevicePoint.ToPointF(point));
  }

  private void LineToPoint(IntPtr record)
  {
    PointRecord pointRecord = (PointRecord) this.ReadStructure(record, typeof (PointRecord));
    DevicePoint point = pointRecord.Point;
    PointF pointF1 = this.GetState().GetCurrentPosition();
    PointF pointF2 = new PointF((float) point.X, (float) point.Y);
    // Both endpoints are moved by half the pen width after they are converted to device space. For
    // a 4-unit pen, (10, 10) becomes (12, 12).
    float halfWidth = this.GetState().GetPen() != null ? this.GetState().GetPen().Width / 2f : 0f;
    pointF1 = this.LogicalToDevicePoint(pointF1);
    pointF1.X += halfWidth;
    pointF1.Y += halfWidth;
    pointF2 = this.LogicalToDevicePoint(pointF2);
    pointF2.X += halfWidth;
    pointF2.Y += halfWidth;
    // The native LineTo gets the untransformed logical point so that the context's own current
    // position moves along with the record.
    bool flag = NativeGdi.LineTo(this.GetState().GetHdc(), point.X, point.Y);
    ByteSizes.CheckResult(flag);
    if (this.GetState().IsInPath())
    {
      this.GetState().GetPath().AddLine(pointF1, pointF2);
      return;
    }
    if (this.GetState().GetPen() == null)
      return;
    PointF[] points = new PointF[2]{ pointF1, pointF2 };
    this.GetCanvas().DrawLines(this.GetState().GetPen(), points);
  }

  private void EndPathRecord(IntPtr record)
  {
    bool flag = NativeGdi.EndPath(this.GetState().GetHdc());
    ByteSizes.CheckResult(flag);
    // Only the flag is cleared. The path is kept so that later clip or fill records can still use
    // it.
    this.GetState().Set(false);
  }

  private void AbortPathRecord(IntPtr record)
  {
    bool flag1 = NativeGdi.AbortPath(this.GetState().GetHdc());
    ByteSizes.CheckResult(flag1);
    GraphicsPath graphicsPath = this.GetState().GetPath();
    // Aborting throws away the collected path and leaves path mode.
    if (graphicsPath != null)
      this.GetState().Set((GraphicsPath) null);
    this.GetState().Set(false);
  }

  private void SelectClipPathRecord(IntPtr record)
  {
    Type type = typeof (ModeRecord);
    ModeRecord modeRecord = (ModeRecord) this.ReadStructure(record, type);
    bool flag = NativeGdi.SelectClipPath(this.GetState().GetHdc(), modeRecord.Mode);
    ByteSizes.CheckResult(flag);
    GraphicsPath path = this.GetState().GetPath();
    if (path == null)
      return;
    COMBINE_RGN RgnCombineMode = (COMBINE_RGN) modeRecord.Mode;
    // RGN_AND through RGN_DIFF (1 to 4) have the same numbers as CombineMode Intersect, Union, Xor
    // and Exclude. RGN_COPY (5) has to be remapped to 0, which is Replace.
    int mode = RgnCombineMode == COMBINE_RGN.RGN_COPY ? 0 : (int) RgnCombineMode;
    CombineMode combineMode = (CombineMode) mode;
    this.GetCanvas().Apply(path, combineMode);
  }

  private void FillPathRecord(IntPtr record)
  {
    GraphicsPath path = null;
    PolygonRecord polygonRecord = (PolygonRecord) this.ReadStructureFields(record, default (PolygonRecord));
    PointF[] pointFArray = this.ConvertPoints(polygonRecord.Points);
    try
    {
      // Inside a path bracket the polygon is only appended to the path and is not drawn.
      if (this.GetState().IsInPath())
      {
        this.GetState().GetPath().AddPolygon(pointFArray);
        return;
      }
      path = new GraphicsPath(this.GetState().GetFillMode());
      path.AddPolygon(pointFArray);
      if (this.GetState().GetBrush() != null)
      {
        this.GetCanvas().Apply(this.GetState().GetBrush(), path);
        // Vertical bounds are recorded only for filled polygons, not for outlined ones.
        this.AddPointBounds(pointFArray);
      }
      if (this.GetState().GetPen() != null)
      {
        Color color1 = this.GetState().GetPen().Color;
        // Pens with an alpha of zero are skipped. This includes null-style pens, which
        // CreateAndSelectPen made transparent.
        if (color1.A != (byte) 0)
          this.GetCanvas().Apply(this.GetState().GetPen(), path);
      }
      path.Dispose();
    }
    catch
    {
    }
  }

  private void AddPointBounds(PointF[] points)
  {
    if (points == null || points.Length < 2)
      return;
    float minY = points[0].Y;
    float maxY = points[0].Y;
    for (int index = 1; index < points.Length; ++index)
    {
      if (points[index].Y > maxY)
        maxY = points[index].Y;
      else if (points[index].Y < minY)
        minY = points[index].Y;
    }
    // The height counts both end rows. For Y values 10, 30 and 20, minY is 10, maxY is 30, and the
    // range starts at 10 with a height of 21.
    ClipRange range = new ClipRange(minY, maxY - minY + 1f);
    this.GetBounds().Include(range);
  }

  private void SetIcmMode(IntPtr record)
  {
    ModeRecord mode = (ModeRecord) this.ReadStructure(record, typeof (ModeRecord));
    NativeGdi.SetICMMode(this.GetState().GetHdc(), mode.Mode);
  }
}
