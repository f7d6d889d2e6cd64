/*
 * Turns a PathGeometry2 into a string of PDF path operators, acting as the visitor passed to the
 * path's __nad57366865126e55649ecb23 method. The path calls back aiwv for each figure start and
 * each segment, and Process at the end of each figure. These callbacks append move, line, curve
 * and close operators to a builder that each entry method creates anew. The startFigure flag
 * carries across callbacks, so the first point of a figure becomes a move-to and later points
 * become line-tos.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class Serializer : Dispatcher {
    private System.Text.StringBuilder builder;
    private bool startFigure;
    private Matrix transform;
    private bool applyTransform;
    /// <summary>
    /// A winding fill rule adds a leading " f"; other fill rules add nothing before the segments.
    /// </summary>
    internal string SerializeFill(PathGeometry2 path) { this.builder = new System.Text.StringBuilder(); if (path.FillRule == FillMode.Winding) this.builder.Append(" f"); path.__nad57366865126e55649ecb23((Dispatcher)this); return this.builder.ToString(); }
    /// <summary>
    /// The Matrix is built from the six Effect components only when
    /// TransformMatrix.ahbe(path.Effect, null) holds, and points are mapped through it only when
    /// transformPoints is also true.
    /// </summary>
    internal string Serialize(PathGeometry2 path, bool transformPoints) { this.builder = new System.Text.StringBuilder(); this.applyTransform = transformPoints; if (TransformMatrix.ahbe(path.Effect, null)) this.transform = new Matrix(path.Effect().ahax(), path.Effect().ahay(), path.Effect().ahaz(), path.Effect().ahba(), path.Effect().ahbb(), path.Effect().ahbc()); path.__nad57366865126e55649ecb23((Dispatcher)this); return this.builder.ToString(); }
    public override void aiwv(PathBuilder4 figure) => startFigure = true;
    public override void Process(PathBuilder4 figure) { if (figure.IsClosed) this.builder.Append(" h"); }
    /// <summary>
    /// With startFigure set, the first pass moves to Points[0] and later passes line to the rest,
    /// so three points give one m and two l. Without it, every point becomes a line-to.
    /// </summary>
    public override void aiwv(PointListElement element) { if (element.Points.Count <= 0) return; for (int i = 0; i < element.Points.Count; i++) { if (startFigure) { MoveTo((PointF)element.Points[0]); startFigure = false; } else { LineTo((PointF)element.Points[i]); } } }
    /// <summary>
    /// A curve segment first moves or lines to its Start, then hands Control1, Control2 and End to
    /// CurveTo.
    /// </summary>
    public override void aiwv(QuadrilateralShape element) { if (startFigure) { var start = element.Points; MoveTo(start.Start); startFigure = false; } else { var start = element.Points; LineTo(start.Start); } var controls = new PointF[3]; var first = element.Points; controls[0] = first.Control1; var second = element.Points; controls[1] = second.Control2; var end = element.Points; controls[2] = end.End; this.CurveTo(controls); }
    private void MoveTo(PointF point) { if (applyTransform && transform != null) { var points = new PointF[] { new PointF(point.X, point.Y) }; transform.TransformPoints(points); this.builder.AppendFormat(" {0} m", PdfValueConverter.PointToPdf(points[0])); } else { this.builder.Append(" m"); this.AppendPoint(point); } }
    private void LineTo(PointF point) { if (applyTransform && transform != null) { var points = new PointF[] { new PointF(point.X, point.Y) }; transform.TransformPoints(points); this.builder.AppendFormat(" {0} l", PdfValueConverter.PointToPdf(points[0])); } else { this.builder.Append(" l"); this.AppendPoint(point); } }
    private void CurveTo(PointF[] points) { this.builder.Append(" c"); if (applyTransform && transform != null) { var transformed = new PointF[points.Length]; for (int i = 0; i < transformed.Length; i++) { transformed[i] = new PointF(points[i].X, points[i].Y); } transform.TransformPoints(transformed); for (int i = 0; i < points.Length; i++) { this.builder.Append(PdfValueConverter.PointToPdf(transformed[i])); this.builder.Append(" c"); } } else { foreach (var point in points) { this.AppendPoint(point); } } }
    /// <summary>
    /// Writes X and then Y, each followed by a space.
    /// </summary>
    private void AppendPoint(PointF point) { this.builder.Append(InvariantConvert.FormatFloatPatternC(point.X)); this.builder.Append(" "); this.builder.Append(InvariantConvert.FormatFloatPatternC(point.Y)); this.builder.Append(" "); }
}
