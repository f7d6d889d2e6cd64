/*
 * Replays individual metafile records: each method reads its record struct with ReadStructure and
 * then either updates state held by CanvasState() or draws geometry. The drawing methods share one
 * pattern. Coordinates are mapped through __n4fc82b26aecb47d2868c4efb. If advr() is true, the
 * shape is appended to the GraphicsPath from advn(). Otherwise it is passed to pmi().xdi or xdm
 * with advl() and/or advm() when those are non-null. Several methods also replay the raw record
 * through GdiNative on the advh() handle, so the native device context stays in step with the
 * managed one.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

using LanvoDex.Actions;
using LanvoDex.Native;

//
// Metafile rendering code
//
internal partial class MetafileRenderer : MetafileRecordBase
{
private void ApplyClipRegion(Byte[] data, IntPtr record)
{
  // The message string comes from PdfNamedAction.b and is passed through unchanged.
  if (data == null) {throw new
  ArgumentNullException(PdfNamedAction.b("", 5));}

  System.Type recordType = typeof (RegionRecord);
  RegionRecord regionRecord = (RegionRecord)this.ReadStructure(record,
  recordType);
  Int32 headerSize = Marshal.SizeOf(recordType);
  // A record whose arba field is zero or negative leaves the current clip untouched.
  if (regionRecord.arba <= 0) {return;}

  Int32 rectCount = regionRecord.arbc.arar.arau;
  Int32 offset = headerSize;
  // Caps the rectangle bytes at what actually remains after the header, so a count larger than the
  // buffer cannot read past its end.
  Int32 dataLength = System.Math.Min(rectCount * MetafileRecordBase.plx * 4,
  data.Length - offset);
  Int32 rectSize = Marshal.SizeOf(typeof (RectConverter));
  Region region = new Region(Rectangle.Empty);
  // The position variable only counts bytes; the read itself advances offset through the ref
  // argument. If rectSize were 16 and dataLength 40, reads happen at positions 0, 16 and 32,
  // giving three rectangles.
  for (Int32 position = 0; position < dataLength; position += rectSize)
  {
    RectangleF rect = RectConverter.aqxz(this.
    __n4a44dc15364204a80fe80e90(data, ref offset));
    // Every rectangle is folded into a single accumulating region using the record's combine mode.
    switch ((COMBINE_RGN)regionRecord.arbb)
    {
      case COMBINE_RGN.RGN_AND:
        region.Intersect(rect);
        break;

      case COMBINE_RGN.RGN_OR:
        region.Union(rect);
        break;

      case COMBINE_RGN.RGN_XOR:
        region.Xor(rect);
        break;

      case COMBINE_RGN.RGN_DIFF:
        region.Exclude(rect);
        break;

      case COMBINE_RGN.RGN_COPY:
        region = new Region(Rectangle.Empty);
        break;
    }
  }

  COMBINE_RGN combine = (COMBINE_RGN)regionRecord.arbb;
  // The numeric values line up: RGN_AND 1, RGN_OR 2, RGN_XOR 3 and RGN_DIFF 4 cast to Intersect,
  // Union, Xor and Exclude. RGN_COPY (5) would cast to Complement, so it is mapped to Replace
  // explicitly.
  CombineMode combineMode = combine == COMBINE_RGN.RGN_COPY
    ? CombineMode.Replace
    : (CombineMode)(Int32)combine;
  this.pmi().xdi(region, combineMode);
  // The region is disposed right after xdi returns, so xdi must not keep a reference to it.
  region.Dispose();
}
private void SetBackgroundMode(IntPtr record)
{
  System.Type recordType = typeof (ModeRecord);
  ModeRecord modeRecord = (ModeRecord)this.ReadStructure(record,
  recordType);
  // Only this mode is sent straight to the native handle; nothing is stored in CanvasState().
  GdiNative.SetBkMode(this.CanvasState().advh(), modeRecord.aqxt);
}
private void SetTextAlign(IntPtr record)
{
  System.Type recordType = typeof (ModeRecord);
  ModeRecord modeRecord = (ModeRecord)this.ReadStructure(record,
  recordType);
  // Text alignment is stored in CanvasState() through advj and is not sent to GDI here.
  TA_TEXT_ALIGN textAlign = (TA_TEXT_ALIGN)modeRecord.aqxt;
  this.CanvasState().advj(textAlign);
}
private void SetTextColor(IntPtr record)
{
  System.Type recordType = typeof (ColorRecord);
  ColorRecord colorRecord = (ColorRecord)this.ReadStructure(record,
  recordType);
  // FromWin32 reads a COLORREF laid out as 0x00BBGGRR, so 0x000000FF becomes red.
  System.Drawing.Color color =
  System.Drawing.ColorTranslator.FromWin32(colorRecord.arbd);
  this.CanvasState().advv(color);
}
private void SetBackgroundColor(IntPtr record)
{
  System.Type recordType = typeof (ColorRecord);
  ColorRecord colorRecord = (ColorRecord)this.ReadStructure(record,
  recordType);
  System.Drawing.Color color =
  System.Drawing.ColorTranslator.FromWin32(colorRecord.arbd);
  // This uses the Color overload of advj, separate from the text-colour setter advv.
  this.CanvasState().advj(color);
}
private void SetWorldTransform(IntPtr record)
{
  System.Type recordType = typeof (TransformRecord);
  TransformRecord transformRecord = (TransformRecord)this.ReadStructure(record,
  recordType);
  // pmz() is called before the native transform is replaced; its success result is then handed to
  // the static helper.
  this.pmz();
  Boolean success = GdiNative.SetWorldTransform(this.CanvasState().advh(),
  ref transformRecord.arbe);
  MetafileRecordBase.__n4a44dc15364204a80fe80e90(success);
}
private void DrawWithPen(IntPtr record)
{
  System.Type recordType = typeof (PenRecord3);
  PenRecord3 penRecord = (PenRecord3)this.ReadStructure(record,
  recordType);
  Int32 colorRef = penRecord.arbg.arbj;
  Color color = System.Drawing.ColorTranslator.FromWin32(colorRef);
  Pen pen = new Pen(color);
  // A non-empty width point takes its X through pmz as the width. An empty point falls back to a
  // 1-unit pen.
  Point width = PointConverter.aqxi(penRecord.arbg.arbi);
  if (!width.IsEmpty)
  {
    pen.Width = this.pmz((Single)width.X);
  }
  else
  {
    pen.Width = 1f;
  }

  // The PS values 0 to 4 (solid, dash, dot, dash-dot, dash-dot-dot) share their numbers with
  // DashStyle, so a direct cast works. PS_NULL becomes a transparent pen, and PS_INSIDEFRAME keeps
  // the default solid style.
  PS_PEN_STYLE penStyle = (PS_PEN_STYLE)(Int32)penRecord.arbg.arbh;
  if (penStyle == PS_PEN_STYLE.PS_NULL)
  {
    pen.Color = Color.Transparent;
  }
  else if (penStyle != PS_PEN_STYLE.PS_INSIDEFRAME)
  {
    DashStyle dashStyle = (DashStyle)(Int32)penRecord.arbg.arbh;
    pen.DashStyle = dashStyle;
  }

  Int32 objectIndex = penRecord.arbf;
  // The pen is registered under the record's object index.
  this.CanvasState().advg().altd((Object)pen, objectIndex);
}
private void DrawAngleArc(IntPtr record)
{
  System.Type recordType = typeof (ArcRecord);
  ArcRecord arcRecord = (ArcRecord)this.ReadStructure(record,
  recordType);
  Int32 radius = arcRecord.arbl;
  System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;
  bounds.X = arcRecord.arbk.aqxg - radius;
  bounds.Y = arcRecord.arbk.aqxh - radius;
  bounds.Width = 2 * radius;
  bounds.Height = 2 * radius;
  // The first AngleArc call uses a zero sweep, so GDI draws only the line to the arc's start.
  // advq() is read before and after that call to get the two ends of that line.
  System.Drawing.PointF startPoint = this.CanvasState().advq();

  Boolean success = GdiNative.AngleArc(this.CanvasState().advh(),
  arcRecord.arbk.aqxg, arcRecord.arbk.aqxh, arcRecord.arbl, arcRecord.arbm,
  0f);
  MetafileRecordBase.__n4a44dc15364204a80fe80e90(success);
  System.Drawing.PointF endPoint = this.CanvasState().advq();
  // Win32 AngleArc angles run counter-clockwise while GraphicsPath arcs run clockwise in y-down
  // space, so both angles are negated.
  Single startAngle = -arcRecord.arbm;
  Single sweepAngle = -arcRecord.arbn;
  bounds = this.__n4fc82b26aecb47d2868c4efb(bounds);
  startPoint = this.__n4fc82b26aecb47d2868c4efb(startPoint);
  endPoint = this.__n4fc82b26aecb47d2868c4efb(endPoint);

  if (this.CanvasState().advr())
  {
    this.CanvasState().advn().AddLine(startPoint, endPoint);
    this.CanvasState().advn().AddArc(bounds, startAngle, sweepAngle);
  }
  else if (this.CanvasState().advm() != null)
  {
    PointF[] linePoints = new PointF[] {startPoint, endPoint};
    this.pmi().xdi(this.CanvasState().advm(), linePoints);
    this.pmi().xdm(this.CanvasState().advm(), bounds, startAngle,
    sweepAngle);
  }

  // This call replays the full arc natively. Per Win32 AngleArc, the current position is left at
  // the arc's end.
  GdiNative.AngleArc(this.CanvasState().advh(), arcRecord.arbk.aqxg,
  arcRecord.arbk.aqxh, radius, arcRecord.arbm, arcRecord.arbn);
}
private void DrawEllipse(IntPtr record)
{
  System.Type recordType = typeof (RectangleRecord);
  RectangleRecord rectangleRecord = (RectangleRecord)this.ReadStructure(record,
  recordType);
  System.Drawing.RectangleF bounds =
  this.__n4fc82b26aecb47d2868c4efb(RectConverter.aqxz(rectangleRecord.arbo));
  // In path mode the shape is only appended to advn() and the method returns without calling xdi.
  if (this.CanvasState().advr())
  {
    this.CanvasState().advn().AddEllipse(bounds);
    return;
  }

  if (this.CanvasState().advl() != null)
  {
    // advl() and advm() are each passed to xdi when present, advl() first.
    this.pmi().xdi(this.CanvasState().advl(), bounds);
  }

  if (this.CanvasState().advm() != null)
  {
    this.pmi().xdi(this.CanvasState().advm(), bounds);
  }
}
private void DrawRectangle(IntPtr record)
{
  System.Type recordType = typeof (RectangleRecord);
  RectangleRecord rectangleRecord = (RectangleRecord)this.ReadStructure(record,
  recordType);
  System.Drawing.RectangleF bounds =
  this.__n4fc82b26aecb47d2868c4efb(RectConverter.aqxz(rectangleRecord.arbo));
  // A one-element array is built because this xdi overload takes rectangles as an array.
  System.Drawing.RectangleF[] rects = new System.Drawing.RectangleF[] {bounds};
  if (this.CanvasState().advr())
  {
    this.CanvasState().advn().AddRectangle(bounds);
    return;
  }

  if (this.CanvasState().advl() != null)
  {
    this.pmi().xdi(this.CanvasState().advl(), rects);
  }

  if (this.CanvasState().advm() != null)
  {
    this.pmi().xdi(this.CanvasState().advm(), rects);
  }
}
private void DrawRoundedRectangle(IntPtr record)
{
  System.Type recordType = typeof (RoundRectRecord);
  RoundRectRecord roundRectRecord = (RoundRectRecord)this.ReadStructure(record,
  recordType);
  // The record holds the corner ellipse's full width and height, so the radii are half of them.
  // For a 20-by-10 ellipse that gives 10 and 5 before scaling, with X scaled by pmz and Y by pnb.
  Single radiusX = roundRectRecord.arbq.aqyc / 2f;
  Single radiusY = roundRectRecord.arbq.aqyd / 2f;
  System.Drawing.RectangleF bounds = RectConverter.aqxz(roundRectRecord.arbp);
  GraphicsPath path = new GraphicsPath();
  radiusX = this.pmz(radiusX);
  radiusY = this.pnb(radiusY);
  bounds = this.__n4fc82b26aecb47d2868c4efb(bounds);

  // The outline is built clockwise starting on the left edge. Each straight edge stops one radius
  // short of the corners. Each quarter arc sits in a corner box of full ellipse size: at 180, -90,
  // 0 and 90 degrees for top-left, top-right, bottom-right and bottom-left.
  path.AddLine(bounds.X, bounds.Bottom - radiusY, bounds.X,
  bounds.Y + radiusY);
  System.Drawing.RectangleF corner = System.Drawing.RectangleF.Empty;
  corner.Location = bounds.Location;
  corner.Width = this.pmz((Single)roundRectRecord.arbq.aqyc);
  corner.Height = this.pnb((Single)roundRectRecord.arbq.aqyd);
  path.AddArc(corner, 180f, 90f);

  path.AddLine(bounds.X + radiusX, bounds.Y, bounds.Right - radiusX,
  bounds.Y);
  corner.X = bounds.Right - corner.Width;
  corner.Y = bounds.Y;
  path.AddArc(corner, -90f, 90f);

  path.AddLine(bounds.Right, bounds.Y + radiusY, bounds.Right,
  bounds.Bottom - radiusY);
  corner.X = bounds.Right - corner.Width;
  corner.Y = bounds.Bottom - corner.Height;
  path.AddArc(corner, 0f, 90f);

  path.AddLine(bounds.Right - radiusX, bounds.Bottom, bounds.X + radiusX,
  bounds.Bottom);
  corner.X = bounds.X;
  corner.Y = bounds.Bottom - corner.Height;
  path.AddArc(corner, 90f, 90f);

  if (this.CanvasState().advr())
  {
    this.CanvasState().advn().AddPath(path, false);
  }
  else
  {
    if (this.CanvasState().advl() != null)
    {
      this.pmi().xdi(this.CanvasState().advl(), path);
    }

    if (this.CanvasState().advm() != null)
    {
      this.pmi().xdi(this.CanvasState().advm(), path);
    }
  }

  // The temporary path is disposed in both branches, so xdi and AddPath must not hold on to it.
  path.Dispose();
}
private void DrawArc(IntPtr record)
{
  System.Type recordType = typeof (RadialArcRecord);
  RadialArcRecord arcRecord = (RadialArcRecord)this.ReadStructure(record,
  recordType);
  System.Drawing.RectangleF bounds =
  this.__n4fc82b26aecb47d2868c4efb(RectConverter.aqxz(arcRecord.arbr));
  Single centerX = (Single)(bounds.Left + bounds.Right) / 2f;
  Single centerY = (Single)(bounds.Top + bounds.Bottom) / 2f;
  System.Drawing.PointF startPoint =
  this.__n4fc82b26aecb47d2868c4efb(PointConverter.aqxj(arcRecord.arbs));
  System.Drawing.PointF endPoint =
  this.__n4fc82b26aecb47d2868c4efb(PointConverter.aqxj(arcRecord.arbt));
  Single startAngle = this.
  __n4a44dc15364204a80fe80e90(centerX, centerY, startPoint.X, startPoint.Y);
  Single sweepAngle = this.
  __n4a44dc15364204a80fe80e90(centerX, centerY, endPoint.X, endPoint.Y);
  // The sweep runs from the start point's value to the end point's value. A non-negative
  // difference has 360 subtracted, so the sweep always lands in -360 to below 0. Example: 30 and
  // 120 give 90, which becomes -270. Equal points give -360.
  sweepAngle -= startAngle;
  if (sweepAngle >= 0)
  {
    sweepAngle = sweepAngle - 360f;
  }

  GraphicsPath path = new GraphicsPath();
  path.AddArc(bounds, startAngle, sweepAngle);
  // CloseFigure joins the arc's end back to its start with a straight segment.
  path.CloseFigure();
  if (this.CanvasState().advr())
  {
    this.CanvasState().advn().AddPath(path, false);
  }
  else
  {
    if (this.CanvasState().advl() != null)
    {
      this.pmi().xdi(this.CanvasState().advl(), path);
    }

    if (this.CanvasState().advm() != null)
    {
      this.pmi().xdi(this.CanvasState().advm(), path);
    }
  }

  path.Dispose();
}
private void DrawPie(IntPtr record)
{
  System.Type recordType = typeof (RadialArcRecord);
  RadialArcRecord arcRecord = (RadialArcRecord)this.ReadStructure(record,
  recordType);
  // The bounds are truncated to integers before the centre is taken, so the centre can differ by a
  // fraction from the one DrawArc would compute.
  System.Drawing.Rectangle bounds = System.Drawing.Rectangle.Truncate(
  this.__n4fc82b26aecb47d2868c4efb(RectConverter.aqxz(arcRecord.arbr)));
  Single centerX = (bounds.Left + bounds.Right) / 2f;
  Single centerY = (bounds.Top + bounds.Bottom) / 2f;
  System.Drawing.PointF startPoint =
  this.__n4fc82b26aecb47d2868c4efb(PointConverter.aqxj(arcRecord.arbs));
  System.Drawing.PointF endPoint =
  this.__n4fc82b26aecb47d2868c4efb(PointConverter.aqxj(arcRecord.arbt));
  Single startAngle = this.
  __n4a44dc15364204a80fe80e90(centerX, centerY, startPoint.X, startPoint.Y);
  Single sweepAngle = this.
  __n4a44dc15364204a80fe80e90(centerX, centerY, endPoint.X, endPoint.Y);
  sweepAngle -= startAngle;
  if (sweepAngle >= 0)
  {
    sweepAngle = sweepAngle - 360f;
  }

  if (this.CanvasState().advr())
  {
    this.CanvasState().advn().AddPie(bounds, startAngle, sweepAngle);
    return;
  }

  if (this.CanvasState().advl() != null)
  {
    // advl() gets the pie as separate float coordinates and advm() gets it as a RectangleF. Both
    // receive the same angles.
    this.pmi().xdi(this.CanvasState().advl(), (Single)bounds.X,
    (Single)bounds.Y, (Single)bounds.Width, (Single)bounds.Height,
    startAngle, sweepAngle);
  }

  if (this.CanvasState().advm() != null)
  {
    this.pmi().xdi(this.CanvasState().advm(), (RectangleF)bounds, startAngle,
    sweepAngle);
  }
}
private void DrawArcOrPath(IntPtr record,
Boolean moveCurrentPosition)
{
  System.Type recordType = typeof (RadialArcRecord);
  RadialArcRecord arcRecord = (RadialArcRecord)this.ReadStructure(record,
  recordType);
  System.Drawing.RectangleF bounds =
  this.__n4fc82b26aecb47d2868c4efb(RectConverter.aqxz(arcRecord.arbr));
  Single centerX = (Single)(bounds.Left + bounds.Right) / 2f;
  Single centerY = (Single)(bounds.Top + bounds.Bottom) / 2f;
  System.Drawing.PointF startPoint =
  this.__n4fc82b26aecb47d2868c4efb(PointConverter.aqxj(arcRecord.arbs));
  System.Drawing.PointF endPoint =
  this.__n4fc82b26aecb47d2868c4efb(PointConverter.aqxj(arcRecord.arbt));
  Single startAngle = this.
  __n4a44dc15364204a80fe80e90(centerX, centerY, startPoint.X, startPoint.Y);
  Single sweepAngle = this.
  __n4a44dc15364204a80fe80e90(centerX, centerY, endPoint.X, endPoint.Y);
  sweepAngle -= startAngle;
  if (sweepAngle >= 0)
  {
    sweepAngle = sweepAngle - 360f;
  }

  PointF lineStart = System.Drawing.PointF.Empty;
  PointF lineEnd = System.Drawing.PointF.Empty;
  // When moving the current position, lineStart is the managed current position. lineEnd is
  // derived from the record's rectangle and start radial point, which gives the connecting segment
  // that ArcTo draws first.
  if (moveCurrentPosition)
  {
    lineStart = this.__n4fc82b26aecb47d2868c4efb(this.CanvasState().advq());
    lineEnd = this.
    __n4a44dc15364204a80fe80e90(RectConverter.__n4a44dc15364204a80fe80e90(arcRecord.arbr),
    PointConverter.aqxi(arcRecord.arbs));
    lineEnd = this.__n4fc82b26aecb47d2868c4efb(lineEnd);
  }

  if (this.CanvasState().advr())
  {
    if (moveCurrentPosition)
    {
      this.CanvasState().advn().AddLine(lineStart, lineEnd);
    }

    this.CanvasState().advn().AddArc(bounds, startAngle, sweepAngle);
  }
  else if (this.CanvasState().advm() != null)
  {
    if (moveCurrentPosition)
    {
      PointF[] linePoints = new PointF[] {lineStart, lineEnd};
      this.pmi().xdi(this.CanvasState().advm(), linePoints);
    }

    this.pmi().xdm(this.CanvasState().advm(), bounds, startAngle, sweepAngle);
  }

  // The native replay uses the untransformed record coordinates. Per Win32, ArcTo updates the GDI
  // current position to the arc's end, while Arc leaves it unchanged.
  Point radialStart = PointConverter.aqxi(arcRecord.arbs);
  Point radialEnd = PointConverter.aqxi(arcRecord.arbt);
  if (moveCurrentPosition)
  {
    GdiNative.ArcTo(this.CanvasState().advh(), arcRecord.arbr.aqxu,
    arcRecord.arbr.aqxv, arcRecord.arbr.aqxw, arcRecord.arbr.aqxx,
    radialStart.X, radialStart.Y, radialEnd.X, radialEnd.Y);
    return;
  }

  GdiNative.Arc(this.CanvasState().advh(), arcRecord.arbr.aqxu,
  arcRecord.arbr.aqxv, arcRecord.arbr.aqxw, arcRecord.arbr.aqxx,
  radialStart.X, radialStart.Y, radialEnd.X, radialEnd.Y);
}
private void CloseFigurePath(IntPtr record)
{
  // Outside path mode, the record is ignored both in managed state and in GDI.
  if (this.CanvasState().advr())
  {
    this.CanvasState().advn().CloseFigure();
    GdiNative.CloseFigure(this.CanvasState().advh());
  }
}
private void FillPathRecord(IntPtr record)
{
  System.Type recordType = typeof (PathRecord);
  this.ReadStructure(record, recordType);
  // The managed fill runs only when a path exists and path construction has ended (advr() false).
  // Open figures are closed first, and the path takes its fill mode from advx().
  if (this.CanvasState().advn() != null && !this.CanvasState().advr())
  {
    this.CanvasState().advn().CloseAllFigures();
    if (this.CanvasState().advl() != null)
    {
      this.CanvasState().advn().FillMode = this.CanvasState().advx();
      this.pmi().xdi(this.CanvasState().advl(), this.CanvasState().advn());
    }
  }

  GdiNative.FillPath(this.CanvasState().advh());
  // The native fill runs in every case, and the stored path is cleared afterwards, so a later fill
  // cannot reuse it.
  this.CanvasState().advj((GraphicsPath)null);
}
private void StrokeAndFillPathRecord(IntPtr record)
{
  System.Type recordType = typeof (PathRecord);
  this.ReadStructure(record, recordType);
  if (this.CanvasState().advn() != null && !this.CanvasState().advr())
  {
    this.CanvasState().advn().CloseAllFigures();
    // Unlike FillPathRecord, the fill mode is set before the advl() check, then advl() and advm()
    // are each passed to xdi in that order.
    this.CanvasState().advn().FillMode = this.CanvasState().advx();
    if (this.CanvasState().advl() != null)
    {
      this.pmi().xdi(this.CanvasState().advl(), this.CanvasState().advn());
    }

    if (this.CanvasState().advm() != null)
    {
      this.pmi().xdi(this.CanvasState().advm(), this.CanvasState().advn());
    }
  }

  // The native stroke-and-fill runs in every case and the stored path is cleared afterwards,
  // matching FillPathRecord.
  GdiNative.StrokeAndFillPath(this.CanvasState().advh());
  this.CanvasState().advj((GraphicsPath)null);
}

} // End of Source
