/*
 * Replays drawing records onto a GDI+ canvas while also passing many of them to a native device
 * context. Pen and brush records become GDI+ objects stored in the device context's object table
 * under the record's index, and select and delete records later find them by that index.
 * Coordinate records only set mapping mode, origins, extents and scales on the native HDC. Path
 * records switch an open-path flag on the device context. While that flag is set, line and polygon
 * records add geometry to the shared GraphicsPath instead of painting, and a later clip-path
 * record can use that path as the canvas clip.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using LanvoDex.Native;

internal partial class MetafileRenderer : GdiDeviceBase
{

  #region Attributes Record
  /// <summary>
  /// Splits Style into four bit fields: type in bits 16–19, dash style in the low nibble, end cap
  /// in bits 8–11 and join in bits 12–15. For example, Style 0x00011203 gives type bits 0x10000,
  /// dash value 3, cap bits 0x200 and join bits 0x1000. The finished pen goes into the object table
  /// under handle.Index.
  /// </summary>
  private void Create_PEN(IntPtr handlePtr)
  {
    PenRecord2 handle = (PenRecord2)FillStructFromPointer(handlePtr, default(PenRecord2));

    PS_PEN_TYPE PenType = (PS_PEN_TYPE)(handle.Style & 0x000F0000);
    float fWidth = handle.Width;

    // Only geometric pens have their width converted from logical to device units; every other
    // type keeps the raw record width.
    switch (PenType)
    {
      case PS_PEN_TYPE.PS_GEOMETRIC:
        fWidth = LogicalToDeviceWidth(fWidth);
        break;
    }

    Pen pen = new Pen(ColorTranslator.FromWin32(handle.Color), fWidth);

    // The miter limit comes from the native HDC's current state, not from the record; if the call
    // fails, the pen keeps the GDI+ default.
    bool bLimit = GdiNative.GetMiterLimit(GetDeviceContext().GetHdc(), out float f);

    if (bLimit)
    {
      pen.MiterLimit = f;
    }

    PS_PEN_STYLE PenStyle = (PS_PEN_STYLE)(handle.Style & 0x0000000F);

    // Values below PS_NULL are cast straight to DashStyle, which depends on the two enums sharing
    // numeric values; values above PS_NULL leave the pen solid.
    if (PenStyle < PS_PEN_STYLE.PS_NULL)
    {
      pen.DashStyle = (DashStyle)PenStyle;
    }
    else if (PenStyle == PS_PEN_STYLE.PS_NULL)
    {
      // A null pen stays a real, transparent Pen, so later GetPen() != null checks still pass;
      // PlayPolygon skips it by testing alpha.
      pen.Color = Color.Transparent;
    }

    var dw = (handle.Style & 0x00000F00);

    PS_PEN_CAP_STYLE CapStyle = (PS_PEN_CAP_STYLE)(dw);

    // Cap bits that match no case leave the GDI+ default end cap, and the start cap is never set.
    switch (CapStyle)
    {
      case PS_PEN_CAP_STYLE.PS_ENDCAP_FLAT: pen.EndCap = LineCap.Flat; break;
      case PS_PEN_CAP_STYLE.PS_ENDCAP_ROUND: pen.EndCap = LineCap.Round; break;
      case PS_PEN_CAP_STYLE.PS_ENDCAP_SQUARE: pen.EndCap = LineCap.Square; break;
    }

    var dstStyle = handle.Style & 0x0000F000;
    PS_PEN_JOIN_STYLE JoinStyle = (PS_PEN_JOIN_STYLE)dstStyle;

    switch (JoinStyle)
    {
      case PS_PEN_JOIN_STYLE.PS_JOIN_BEVEL: pen.LineJoin = LineJoin.Bevel; break;
      case PS_PEN_JOIN_STYLE.PS_JOIN_MITER: pen.LineJoin = LineJoin.Miter; break;
      case PS_PEN_JOIN_STYLE.PS_JOIN_ROUND: pen.LineJoin = LineJoin.Round; break;
    }

    GetDeviceContext().GetObjectTable().AddObject(pen, handle.Index);
  }


  /// <summary>
  /// Reads the object-table index from the first four bytes of the record and selects that object.
  /// When the object is a FontState, its handle is also kept in ownedHandle.
  /// </summary>
  private void PlaySelectObject(byte[] recordData)
  {
    if (recordData == null)
    {
      throw new ArgumentNullException("lpXForm");
    }

    int index = BitConverter.ToInt32(recordData, 0);
    object graphicObject = GetDeviceContext().GetObjectTable().GetObject(index);
    GetDeviceContext().SelectObject(graphicObject);

    if (graphicObject is FontState)
    {
      ownedHandle = (graphicObject as FontState).GetHandle();
    }
  }


  /// <summary>
  /// Takes the object out of the table before deleting it, so its index is free for a later create
  /// record.
  /// </summary>
  private void PlayDeleteObject(byte[] recordData)
  {
    if (recordData == null)
    {
      throw new ArgumentNullException("lpXForm");
    }

    int index = BitConverter.ToInt32(recordData, 0);
    object obj = GetDeviceContext().GetObjectTable().RemoveObject(index);
    GetDeviceContext().DeleteObject(obj);
  }


  /// <summary>
  /// Builds a brush only for the solid, null and hatched styles; any other style stores nothing
  /// under handle.Index.
  /// </summary>
  private void Create_BRUSH(IntPtr handlePtr)
  {
    BrushRecord handle = (BrushRecord)ReadStructure(handlePtr, typeof(BrushRecord));
    Brush brush = null;
    Color color = ColorTranslator.FromWin32(handle.LogBrush.Color);

    BS_BRUSH_STYLE brushStyle = handle.LogBrush.Style;

    switch (brushStyle)
    {
      case BS_BRUSH_STYLE.BS_SOLID:
        brush = new SolidBrush(color); 
        break;
      case BS_BRUSH_STYLE.BS_NULL:
        // The null brush is a non-null SolidBrush of Color.Empty, so fill code still runs with it
        // and paints nothing visible.
        brush = new SolidBrush(Color.Empty); 
        break;
      case BS_BRUSH_STYLE.BS_HATCHED:
        // The hatch background comes from the native HDC's colour at creation time, so a later
        // background-colour change does not affect this brush.
        var m = GdiNative.GetBkColor(GetDeviceContext().GetHdc());
        var bkColor = ColorTranslator.FromWin32(m);
        brush = new HatchBrush((HatchStyle)handle.LogBrush.Hatch, color, bkColor);
        break;
    }

    if (brush != null)
    {
      GetDeviceContext().GetObjectTable().AddObject(brush, handle.Index);
    }
  }


  /// <summary>
  /// Reuses the single-mode record layout and subtracts one to reach GDI+ FillMode, so Mode 1
  /// becomes 0 (Alternate) and Mode 2 becomes 1 (Winding).
  /// </summary>
  private void PlaySetPolyFillMode(IntPtr handlePtr)
  {
    BackgroundModeRecord polyFillMode = (BackgroundModeRecord)ReadStructure(handlePtr, typeof(BackgroundModeRecord));

    FillMode mode = (FillMode)(polyFillMode.Mode - 1);

    GetDeviceContext().SetFillMode(mode);
  }


  /// <summary>
  /// Record layout: bounds, polygon count, point count, one int size per polygon, then the points,
  /// at 4 bytes each when compact is true and 8 otherwise.
  /// </summary>
  private void PlayPolyPolygon(byte[] recordData, bool compact)
  {
    if (recordData == null)
    {
      throw new ArgumentNullException("pHeader");
    }

    int offset = 0;
    int Sizeofint = GdiDeviceBase.intSize;

    ReadBounds(recordData, ref offset);

    int polygonCount = BitConverter.ToInt32(recordData, offset);
    offset += Sizeofint;
    int pointCount = BitConverter.ToInt32(recordData, offset);
    offset += Sizeofint;

    long available = recordData.Length - offset;
    // The sum uses long so large counts cannot overflow. With a 4-byte int, 2 polygons and 6
    // compact points need 2*4 + 6*4 = 32 bytes after the counts.
    long required = (long)polygonCount * Sizeofint + (long)pointCount * (compact ? 4 : 8);

    // A negative count or a too-short buffer drops the whole record without drawing.
    if (polygonCount < 0 || pointCount < 0 || required > available)
    {
      return;
    }

    int[] polygonSizes = ReadIntArray(recordData, polygonCount, ref offset);
    Point[] lpPoints = ReadPointArray(recordData, pointCount, ref offset, compact);
    
    int firstPoint = 0;
    GraphicsPath path = new GraphicsPath(GetDeviceContext().GetFillMode());

    for (int i = 0; i < polygonCount; i++)
    {
      int size = polygonSizes[i];

      // A bad size stops the loop, but polygons already added to the path are still drawn.
      if (size < 0 || size > lpPoints.Length - firstPoint)
      {
        break;
      }

      PointF[] polygon = new PointF[size];
      int filled = 0;
      // A polygon whose points all equal their predecessor is not added, yet firstPoint still
      // moves past its points. With sizes {3, 4}, the first polygon uses points 0–2 and the second
      // uses points 3–6.
      bool hasDistinctPoints = false;
      int end = firstPoint + size;

      for (int pointIndex = firstPoint; pointIndex < end; pointIndex++)
      {
        PointF point = lpPoints[pointIndex];
        polygon[filled] = point;

        if (filled > 0 && polygon[filled - 1] != point)
        {
          hasDistinctPoints = true;
        }

        filled++;
      }

      firstPoint += filled;

      if (hasDistinctPoints)
      {
        path.AddPolygon(polygon);
        path.CloseFigure();
      }
    }

    // Inside an open path the geometry is only gathered, to be filled, stroked or clipped by later
    // records.
    if (GetDeviceContext().IsPathOpen())
    {
      GetDeviceContext().GetPath().AddPath(path, false);
    }
    else
    {
      bool strokeOutline = true;

      // Winding mode fills the path and then strokes it; Alternate fills through a Region and
      // skips the stroke. The stroke pen is built from the current brush, and the selected pen is
      // only checked for null.
      if (GetDeviceContext().GetBrush() != null && GetDeviceContext().GetFillMode() == FillMode.Winding)
      {
        GetCanvas().FillPath(GetDeviceContext().GetBrush(), path);
      }
      else if (GetDeviceContext().GetBrush() != null && GetDeviceContext().GetFillMode() == FillMode.Alternate)
      {
        GetCanvas().FillRegion(GetDeviceContext().GetBrush(), new Region(path));
        strokeOutline = false;
      }

      if (strokeOutline && GetDeviceContext().GetPen() != null)
      {
        GetCanvas().DrawPath(new Pen(GetDeviceContext().GetBrush()), path);
      }
    }

    path.Dispose();
  }
  #endregion


  #region Coordinate systems Records
  /********************************************************************/
  /// <summary>
  /// SetMapMode
  /// </summary>
  /********************************************************************/
  private void Record_SetMapMode(IntPtr handlePtr)
  {
    // The mode goes only to the native HDC; no GDI+ canvas transform changes here.
    System.Type type = typeof(BackgroundModeRecord);
    BackgroundModeRecord modeRecord = (BackgroundModeRecord)ReadStructure(handlePtr, type);
    GdiNative.SetMapMode(GetDeviceContext().GetHdc(), modeRecord.Mode);
  }


  /********************************************************************/
  /// <summary>
  /// SetWindowOrg
  /// </summary>
  /********************************************************************/
  private void Record_SetWindowOrg(IntPtr handlePtr)
  {
    Type type = typeof(PointSizeRecord);
    PointSizeRecord metaPoint = (PointSizeRecord)ReadStructure(handlePtr, type);
    // The new origin is read from the record's Size field. The previous origin that the native
    // call writes into point is discarded.
    SizeL origin = metaPoint.Size;
    PointConverter point = default(PointConverter);

    GdiNative.SetWindowOrgEx(GetDeviceContext().GetHdc(), origin.Cx, origin.Cy, ref point);
  }


  /********************************************************************/
  /// <summary>
  /// SetWindowExt
  /// </summary>
  /********************************************************************/
  private void Record_SetWindowExt(IntPtr handlePtr)
  {
    Type type = typeof(PointSizeRecord);
    var metaPoint = (PointSizeRecord)ReadStructure(handlePtr, type);
    var point = metaPoint.Size;
    // The previous extent written into Size is ignored.
    SizeL Size = default(SizeL);

    GdiNative.SetWindowExtEx(GetDeviceContext().GetHdc(), point.Cx, point.Cy, ref Size);
  }


  /********************************************************************/
  /// <summary>
  /// SetViewportOrg
  /// </summary>
  /********************************************************************/
  private void Record_SetViewportOrg(IntPtr handlePtr)
  {
    Type type = typeof(ViewportOriginRecord);
    ViewportOriginRecord metaPoint = (ViewportOriginRecord)ReadStructure(handlePtr, type);
    PointConverter origin = metaPoint.Origin;
    PointConverter lpPoint = default(PointConverter);

    GdiNative.SetViewportOrgEx(GetDeviceContext().GetHdc(), origin.X, origin.Y, ref lpPoint);
  }


  /********************************************************************/
  /// <summary>
  /// SetViewportExt
  /// </summary>
  /********************************************************************/
  private void Record_SetViewportExt(IntPtr handlePtr)
  {
    Type type = typeof(PointSizeRecord);
    PointSizeRecord metaPoint = (PointSizeRecord)ReadStructure(handlePtr, type);
    SizeL extent = metaPoint.Size;
    SizeL Size = default(SizeL);

    GdiNative.SetViewportExtEx(GetDeviceContext().GetHdc(), extent.Cx, extent.Cy, ref Size);
  }


  /// <summary>
  /// True when both extents are at most 1, which includes zero and negative sizes.
  /// </summary>
  private static bool IsUnitSize(SizeL size)
  {
    return size.Cx <= 1 && size.Cy <= 1;
  }


  /// <summary>
  /// Multiplies the HDC's viewport extent by Num/Denom on each axis; XNum 2 with XDenom 1 doubles
  /// the x extent.
  /// </summary>
  private void PlayScaleViewportExt(IntPtr handlePtr)
  {
    Type type = typeof(ScaleExtentRecord);
    ScaleExtentRecord scaleRecord = (ScaleExtentRecord)ReadStructure(handlePtr, type);
    SizeL previous = default(SizeL);
    bool result = GdiNative.ScaleViewportExtEx(GetDeviceContext().GetHdc(), scaleRecord.XNum, scaleRecord.XDenom, scaleRecord.YNum, scaleRecord.YDenom, ref previous);
    Try(result);
  }


  private void PlayScaleWindowExt(IntPtr handlePtr)
  {
    Type type = typeof(ScaleExtentRecord);
    ScaleExtentRecord scaleRecord = (ScaleExtentRecord)ReadStructure(handlePtr, type);
    SizeL prev = default(SizeL);
    bool result = GdiNative.ScaleWindowExtEx(GetDeviceContext().GetHdc(), scaleRecord.XNum, scaleRecord.XDenom, scaleRecord.YNum, scaleRecord.YDenom, ref prev);
    Try(result);
  }
  #endregion


  #region Drawing Records
  /// <summary>
  /// Starts a native path and replaces any earlier GraphicsPath with a fresh one using the current
  /// fill mode. Setting the open flag sends the following geometry into that path.
  /// </summary>
  private void PlayBeginPath(IntPtr handlePtr)
  {
    bool beginPath = GdiNative.BeginPath(GetDeviceContext().GetHdc());
    Try(beginPath);

    FillMode FillMode = GetDeviceContext().GetFillMode();
    
    GetDeviceContext().SetPath(new GraphicsPath(FillMode));
    GetDeviceContext().SetPathOpen(true);
  }


  /// <summary>
  /// Stores the point in logical units on the device context only; the native HDC position is not
  /// changed here.
  /// </summary>
  private void PlayMoveTo(IntPtr handlePtr)
  {
    Type type = typeof(MoveToRecord);
    MoveToRecord moveRecord = (MoveToRecord)ReadStructure(handlePtr, type);
    PointConverter point = moveRecord.Point;

    GetDeviceContext().SetPosition(PointConverter.ToPointF(point));
  }


  /// <summary>
  /// Both ends are converted to device units and shifted by half the pen width on each axis. The
  /// native LineTo gets the raw logical target instead.
  /// </summary>
  private void PlayLineTo(IntPtr handlePtr)
  {
    Type type = typeof(MoveToRecord);
    MoveToRecord lineRecord = (MoveToRecord)ReadStructure(handlePtr, type);
    PointConverter target = lineRecord.Point;
    PointF position = GetDeviceContext().GetPosition();
    PointF endPoint = new PointF(target.X, target.Y);
    position = LogicalToDevicePoint(position);
    position.X += GetDeviceContext().GetPen().Width / 2f;
    position.Y += GetDeviceContext().GetPen().Width / 2f;
    endPoint = LogicalToDevicePoint(endPoint);
    endPoint.X += GetDeviceContext().GetPen().Width / 2f;
    endPoint.Y += GetDeviceContext().GetPen().Width / 2f;

    bool result = GdiNative.LineTo(GetDeviceContext().GetHdc(), target.X, target.Y);
    Try(result);

    // With an open path the shifted segment is added to the path and not drawn.
    if (GetDeviceContext().IsPathOpen())
    {
      GetDeviceContext().GetPath().AddLine(position, endPoint);
      return;
    }

    if (GetDeviceContext().GetPen() == null)
    {
      return;
    }

    PointF[] line = new PointF[2] { position, endPoint };
    GetCanvas().DrawLines(GetDeviceContext().GetPen(), line);
  }


  /// <summary>
  /// Clears the flag but keeps the path, so a following clip-path record can still use it.
  /// </summary>
  private void PlayEndPath(IntPtr handlePtr)
  {
    bool endPath = GdiNative.EndPath(GetDeviceContext().GetHdc());
    Try(endPath);

    GetDeviceContext().SetPathOpen(false);
  }


  /// <summary>
  /// Discards the gathered path and closes path mode, so later clip-path records find no path.
  /// </summary>
  private void PlayAbortPath(IntPtr handlePtr)
  {
    bool flag = GdiNative.AbortPath(GetDeviceContext().GetHdc());
    Try(flag);
    GraphicsPath graphicsPath = GetDeviceContext().GetPath();
    if (graphicsPath != null)
    {
      GetDeviceContext().SetPath(null);
    }

    GetDeviceContext().SetPathOpen(false);
  }


  /// <summary>
  /// The record's Mode is both the native region mode and the GDI+ combine mode. RGN_COPY becomes
  /// Replace, and other values are cast by number. The GDI+ clip is set only if a path exists.
  /// </summary>
  private void PlaySelectClipPath(IntPtr handlePtr)
  {
    Type type = typeof(BackgroundModeRecord);
    BackgroundModeRecord modeRecord = (BackgroundModeRecord)ReadStructure(handlePtr, type);
    bool selectClipPath = GdiNative.SelectClipPath(GetDeviceContext().GetHdc(), modeRecord.Mode);
    Try(selectClipPath);
    GraphicsPath clipPath = GetDeviceContext().GetPath();

    if (clipPath != null)
    {
      COMBINE_RGN combineRgn = (COMBINE_RGN)modeRecord.Mode;
      CombineMode mode = combineRgn == COMBINE_RGN.RGN_COPY ? CombineMode.Replace : (CombineMode)(int)combineRgn;

      GetCanvas().SetClip(clipPath, mode);
    }
  }


  /// <summary>
  /// Converts points to device units, then either adds them to an open path or fills and strokes
  /// them at once. Any exception is caught, so a failing polygon is skipped without stopping
  /// playback.
  /// </summary>
  private void PlayPolygon(IntPtr handlePtr)
  {
    PolygonRecord polygonRecord = (PolygonRecord)FillStructFromPointer(handlePtr, default(PolygonRecord));

    PointF[] points = LogicalToDevicePoints(polygonRecord.Points);

    try
    {
      if (GetDeviceContext().IsPathOpen())
      {
        GetDeviceContext().GetPath().AddPolygon(points);
        return;
      }

      GraphicsPath path = new GraphicsPath(GetDeviceContext().GetFillMode());
      path.AddPolygon(points);

      if (GetDeviceContext().GetBrush() != null)
      {
        GetCanvas().FillPath(GetDeviceContext().GetBrush(), path);
        // Only filled polygons record their vertical extent in the region.
        UpdateVerticalSpan(points);
      }

      if (GetDeviceContext().GetPen() != null)
      {
        Color penColor = GetDeviceContext().GetPen().Color;

        // Alpha zero, which is how a null pen is stored, skips the outline.
        if (penColor.A != 0)
        {
          GetCanvas().DrawPath(GetDeviceContext().GetPen(), path);
        }
      }

      path.Dispose();
    }
    catch
    {
    }
  }


  /// <summary>
  /// Finds the lowest and highest Y and adds an inclusive span. For Y values 10, 25 and 18, top is
  /// 10 and bottom is 25, giving LineSpan(10, 16). Fewer than two points add nothing.
  /// </summary>
  private void UpdateVerticalSpan(PointF[] points)
  {
    if (points == null || points.Length < 2)
    {
      return;
    }

    float top = points[0].Y;
    float bottom = points[0].Y;

    for (int i = 1; i < points.Length; i++)
    {
      if (points[i].Y > bottom)
      {
        bottom = points[i].Y;
      }
      else if (points[i].Y < top)
      {
        top = points[i].Y;
      }
    }

    LineSpan span = new LineSpan(top, bottom - top + 1f);
    GetRegion().AddSpan(span);
  }


  /// <summary>
  /// Passes the colour-management mode to the native HDC only.
  /// </summary>
  private void Record_SetICMMode(IntPtr handlePtr)
  {
    Type type = typeof(BackgroundModeRecord);
    BackgroundModeRecord modeRecord = (BackgroundModeRecord)ReadStructure(handlePtr, type);

    GdiNative.SetICMMode(GetDeviceContext().GetHdc(), modeRecord.Mode);
  }
  #endregion


}
