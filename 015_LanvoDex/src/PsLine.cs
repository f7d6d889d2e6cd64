/// <summary>
/// A straight line segment between two points, drawn with an optional pen and handled through a
/// Dispatcher visit.
/// </summary>
internal class PsLine : PathElement2 {
    public System.Drawing.PointF Start;
    public System.Drawing.PointF End;
    public PenSettings Pen;
    public PsLine(float x1, float y1, float x2, float y2, PenSettings pen) {
        Start = new System.Drawing.PointF(x1, y1);
        End = new System.Drawing.PointF(x2, y2);
        Pen = pen;
    }
    /// <summary>
    /// This overload leaves Pen at its default value.
    /// </summary>
    public PsLine(System.Drawing.PointF start, System.Drawing.PointF end) {
        Start = start;
        End = end;
    }
    public override void Accept(Dispatcher dispatcher) {
        dispatcher.Visit(this);
    }
}
