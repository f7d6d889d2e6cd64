/*
 * Renders a shape from a preset geometry description. The constructor can mirror the canvas across
 * the shape's width. DrawShape then assembles a PresetGeometry from one guide holding the
 * adjustment value, twelve formula tokens, three connection entries, one handle and two path
 * definitions. BuildPaths turns that description into GraphicsPath objects sized to the shape's
 * bounds; the second path is filled and outlined with anti-aliasing on, the label is drawn, and
 * the earlier smoothing mode is put back.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal class FlippedShape2 : ShapeRenderer7
{
  internal FlippedShape2(Canvas canvas, float left, float top, ShapeStyle5 shape)
    : base(canvas, left, top, shape)
  {
    // When aora is 4 the matrix maps x to aotf().Width - x. Because it is multiplied into the
    // canvas in the constructor, it is already in effect when DrawShape draws.
    if (this.Shape.aora == 4)
    {
      Matrix mirror = new Matrix(-1f, 0f, 0f, 1f, this.Shape.aotf().Width, 0f);
      this.Canvas.MultiplyTransform(mirror);
      mirror.Dispose();
    }
  }

  internal override void DrawShape()
  {
    int stringKey = 18;
    long adjust;
    // Without an adjustment entry the guide value is 8333; otherwise the first entry is taken as a
    // whole number with no scaling.
    if (this.Shape.aorn == null || this.Shape.aorn.ktl.Count <= 0)
      adjust = 8333L;
    else
      adjust = Convert.ToInt64(this.Shape.aorn.ktl[0]);

    NamedValue[] guides = new NamedValue[1];
    guides[0] = new NamedValue(RecordTableEnumerator.b("", stringKey), adjust);

    // Each token pairs an operation kind with three operands. Several of the large negative
    // operands recur in the connection, handle and path arrays below. The last three tokens use
    // MultiplyDivide with the plain factor pairs 1 and 4, 3 and 4, and 1 and 2.
    FormulaToken5[] formulas = new FormulaToken5[12];
    formulas[0] = new FormulaToken5(RecordTableEnumerator.b("", stringKey), SegmentKind.MultiplyDivide, 50000L, -27273042329603L, -27273042329604L, false);
    formulas[1] = new FormulaToken5(RecordTableEnumerator.b("", stringKey), SegmentKind.Pin, 0L, 27273042316901L, -27273042329612L, false);
    formulas[2] = new FormulaToken5(RecordTableEnumerator.b("", stringKey), SegmentKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false);
    formulas[3] = new FormulaToken5(RecordTableEnumerator.b("", stringKey), SegmentKind.AddSubtract, -27273042329611L, 0L, -27273042329614L, false);
    formulas[4] = new FormulaToken5(RecordTableEnumerator.b("", stringKey), SegmentKind.Cos, -27273042329602L, 2700000L, 0L, false);
    formulas[5] = new FormulaToken5(RecordTableEnumerator.b("", stringKey), SegmentKind.Sin, -27273042329614L, 2700000L, 0L, false);
    formulas[6] = new FormulaToken5(RecordTableEnumerator.b("", stringKey), SegmentKind.AddSubtract, -27273042329608L, -27273042329616L, 0L, false);
    formulas[7] = new FormulaToken5(RecordTableEnumerator.b("", stringKey), SegmentKind.AddSubtract, -27273042329614L, 0L, -27273042329617L, false);
    formulas[8] = new FormulaToken5(RecordTableEnumerator.b("", stringKey), SegmentKind.AddSubtract, -27273042329611L, -27273042329617L, -27273042329614L, false);
    formulas[9] = new FormulaToken5(RecordTableEnumerator.b("", stringKey), SegmentKind.MultiplyDivide, -27273042329601L, 1L, 4L, true);
    formulas[10] = new FormulaToken5(RecordTableEnumerator.b("", stringKey), SegmentKind.MultiplyDivide, -27273042329601L, 3L, 4L, true);
    formulas[11] = new FormulaToken5(RecordTableEnumerator.b("", stringKey), SegmentKind.MultiplyDivide, -27273042329601L, 1L, 2L, true);

    ArchiveEntry2[] connections = new ArchiveEntry2[3];
    connections[0] = new ArchiveEntry2(-27273042329608L, -27273042329609L, -27273042329621L);
    connections[1] = new ArchiveEntry2(-27273042329608L, -27273042329611L, -27273042329622L);
    connections[2] = new ArchiveEntry2(-27273042329610L, -27273042329607L, -27273042329623L);

    FontMetricsData[] handles = new FontMetricsData[1];
    handles[0] = new FontMetricsData(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329612L, -27273042329610L, -27273042329614L);

    PathGeometry[] paths = new PathGeometry[2];
    // Both path definitions use the same point list and the same move, arc, line, arc sequence.
    // The first is built with FillMode2.Normal and false flags, the second with FillMode2.None and
    // true flags.
    PathPointType[] fillTypes = new PathPointType[5];
    fillTypes[0] = PathPointType.MoveTo;
    fillTypes[1] = PathPointType.ArcTo;
    fillTypes[2] = PathPointType.LineTo;
    fillTypes[3] = PathPointType.ArcTo;
    paths[0] = new PathGeometry(fillTypes, new long[] { -27273042329608L, -27273042329609L, -27273042329602L, -27273042329614L, -27273042329622L, -27273042329621L, -27273042329610L, -27273042329615L, -27273042329602L, -27273042329614L, 0L, -27273042329621L }, 0L, 0L, FillMode2.Normal, false, false);
    PathPointType[] strokeTypes = new PathPointType[4];
    strokeTypes[0] = PathPointType.MoveTo;
    strokeTypes[1] = PathPointType.ArcTo;
    strokeTypes[2] = PathPointType.LineTo;
    strokeTypes[3] = PathPointType.ArcTo;
    paths[1] = new PathGeometry(strokeTypes, new long[] { -27273042329608L, -27273042329609L, -27273042329602L, -27273042329614L, -27273042329622L, -27273042329621L, -27273042329610L, -27273042329615L, -27273042329602L, -27273042329614L, 0L, -27273042329621L }, 0L, 0L, FillMode2.None, true, true);

    PresetGeometry geometry = new PresetGeometry(guides, formulas, connections, handles, paths, new SegmentBounds(-27273042329608L, -27273042329619L), new SegmentBounds(-27273042329618L, -27273042329620L));
    geometry.Kind(RenderFlags.None);

    RectangleF bounds = new RectangleF(this.OriginalLeft, this.OriginalTop, this.Shape.aosi().Width, this.Shape.aosi().Height);
    SmoothingMode oldMode = this.Canvas.SmoothingMode();
    this.Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
    Pen pen = CapRenderer.CreatePen(this.Shape.aosk());
    GraphicsPath[] shapePaths = geometry.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
    // When BuildPaths yields no paths, nothing is filled, outlined or labelled.
    if (shapePaths.Length == 0)
      return;

    // The brush is laid over the second built path, which is both filled and outlined below. The
    // fill is skipped when aosj().absu() is true, and the outline is skipped when aosk().aihl() is
    // true.
    Brush brush = CapRenderer.CreatePathBrush(this.Shape.aosj(), shapePaths[1]);
    if (!this.Shape.aosj().absu())
      this.Canvas.FillPath(brush, shapePaths[1]);
    if (!this.Shape.aosk().aihl())
      this.Canvas.DrawPath(pen, shapePaths[1]);

    // The label is drawn while anti-aliasing is still on, and only then is the earlier smoothing
    // mode put back.
    base.DrawLabel();
    this.Canvas.SetSmoothingMode(oldMode);
  }
}
