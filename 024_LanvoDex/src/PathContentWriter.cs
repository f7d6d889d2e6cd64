/// <summary>
/// Turns a LineShape into a string of path operators by visiting its tree, with this instance as
/// the visitor. Both export methods start a fresh builder, and ExportPath also prefixes "W n" when
/// the fill mode is winding. VisitStartFigure only raises figureStartPending. The next point
/// written by a segment visit then goes to WriteFigureStart instead of WriteNextPoint, and the flag
/// drops. Points are transformed only when a matrix has been stored and applyTransform is true.
/// </summary>
internal class PathContentWriter : ExportState
{
    private System.Text.StringBuilder builder;
    private bool figureStartPending;
    private System.Drawing.Drawing2D.Matrix transform;
    private bool applyTransform;

    internal string ExportPath(LineShape shape)
    {
        this.builder = new System.Text.StringBuilder();
        if (shape.izt() == System.Drawing.Drawing2D.FillMode.Winding)
        {
            this.builder.Append("W n");
        }
        ((TreeNode)shape).Accept(this);
        return this.builder.ToString();
    }

    internal string ExportPathWithTransform(LineShape shape, bool applyTransform)
    {
        this.builder = new System.Text.StringBuilder();
        this.applyTransform = applyTransform;
        // The matrix's six elements are copied into a System.Drawing Matrix only when
        // TransformMatrix2.alhe with null returns true; otherwise the transform field is left as
        // it is.
        if (TransformMatrix2.alhe(shape.__nd4735e3a265e16eee03f5971(), null))
        {
            this.transform = new System.Drawing.Drawing2D.Matrix(shape.__nd4735e3a265e16eee03f5971().algx(), shape.__nd4735e3a265e16eee03f5971().algy(), shape.__nd4735e3a265e16eee03f5971().algz(), shape.__nd4735e3a265e16eee03f5971().alha(), shape.__nd4735e3a265e16eee03f5971().alhb(), shape.__nd4735e3a265e16eee03f5971().alhc());
        }
        ((TreeNode)shape).Accept(this);
        return this.builder.ToString();
    }

    public override void VisitStartFigure(PdfPath2 path)
    {
        this.figureStartPending = true;
    }

    public override void VisitCloseFigure(PdfPath2 path)
    {
        if (path.IsClosed())
        {
            this.builder.Append("h");
        }
    }

    public override void VisitPathSegments(PointPath path)
    {
        // A NaN coordinate in any point drops the whole point run, so nothing is written for it.
        if (!this.ArePointsValid(path.Points().ToArray()))
        {
            return;
        }
        if (path.Points().Count <= 0)
        {
            return;
        }
        for (int i = 0; i < path.Points().Count; i++)
        {
            // At i = 0 with a figure start pending, point 0 opens the figure. Every later point,
            // and point 0 when nothing is pending, goes to WriteNextPoint. For example, three
            // points after a start figure give one start and two next points.
            if (this.figureStartPending)
            {
                this.WriteFigureStart((System.Drawing.PointF)path.Points()[0]);
                this.figureStartPending = false;
            }
            else
            {
                this.WriteNextPoint((System.Drawing.PointF)path.Points()[i]);
            }
        }
    }

    public override void VisitBezierSegment(BezierSegment segment)
    {
        object[] points = new object[4];
        points[0] = segment.aqdr().StartPoint();
        points[1] = segment.aqdr().FirstControl();
        points[2] = segment.aqdr().SecondControl();
        points[3] = segment.aqdr().EndPoint();
        // All four Bézier points are checked together, so a NaN anywhere drops the segment,
        // including its start point.
        if (!this.ArePointsValid(points))
        {
            return;
        }
        if (this.figureStartPending)
        {
            this.WriteFigureStart(segment.aqdr().StartPoint());
            this.figureStartPending = false;
        }
        else
        {
            this.WriteNextPoint(segment.aqdr().StartPoint());
        }
        // The start point was already written above, so the curve gets only the two control points
        // and the end point.
        System.Drawing.PointF[] curve = new System.Drawing.PointF[3];
        curve[0] = segment.aqdr().FirstControl();
        curve[1] = segment.aqdr().SecondControl();
        curve[2] = segment.aqdr().EndPoint();
        this.WriteCurve(curve);
    }

    private void WriteFigureStart(System.Drawing.PointF point)
    {
        if (this.transform != null && this.applyTransform)
        {
            // TransformPoints rewrites the array it is given, so a one-element array holding a
            // copy of the point is transformed.
            System.Drawing.PointF[] array = new System.Drawing.PointF[]
            {
                new System.Drawing.PointF(point.X, point.Y)
            };
            this.transform.TransformPoints(array);
            this.builder.AppendFormat("{0} {1} v", PdfFormatter.Format(array[0]));
            return;
        }
        this.builder.Append("v");
        this.WriteCoordinates(point);
    }

    private void WriteNextPoint(System.Drawing.PointF point)
    {
        if (this.transform != null && this.applyTransform)
        {
            System.Drawing.PointF[] array = new System.Drawing.PointF[]
            {
                new System.Drawing.PointF(point.X, point.Y)
            };
            this.transform.TransformPoints(array);
            this.builder.AppendFormat("{0} {1} m", PdfFormatter.Format(array[0]));
            return;
        }
        this.builder.Append("m");
        this.WriteCoordinates(point);
    }

    private void WriteCurve(System.Drawing.PointF[] points)
    {
        // The operator goes before the coordinates; in the transformed branch a further "c" also
        // follows each formatted point.
        this.builder.Append("c");
        if (this.transform != null && this.applyTransform)
        {
            // The points are copied before transforming so the caller's array keeps its
            // untransformed values.
            System.Drawing.PointF[] array = new System.Drawing.PointF[points.Length];
            for (int j = 0; j < array.Length; j++)
            {
                array[j] = new System.Drawing.PointF(points[j].X, points[j].Y);
            }
            this.transform.TransformPoints(array);
            for (int i = 0; i < points.Length; i++)
            {
                this.builder.Append(PdfFormatter.Format(array[i]));
                this.builder.Append("c");
            }
            return;
        }
        for (int i = 0; i < points.Length; i++)
        {
            this.WriteCoordinates(points[i]);
        }
    }

    private void WriteCoordinates(System.Drawing.PointF point)
    {
        // Each coordinate is followed by a space, so repeated calls yield "x y x y " for the
        // curve's points.
        this.builder.Append(NumberFormatter2.atfq(point.X));
        this.builder.Append("\u0020");
        this.builder.Append(NumberFormatter2.atfq(point.Y));
        this.builder.Append("\u0020");
    }

    private bool ArePointsValid(params object[] points)
    {
        bool result = true;
        for (int i = 0; i < points.Length; i++)
        {
            // Each element is unboxed as PointF, so callers must pass PointF values; the scan
            // stops at the first NaN X or Y.
            System.Drawing.PointF pointF = (System.Drawing.PointF)points[i];
            if (float.IsNaN(pointF.X) || float.IsNaN(pointF.Y))
            {
                result = false;
                break;
            }
        }
        return result;
    }
}
