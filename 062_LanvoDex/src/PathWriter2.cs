/*
 * Turns a DmlPath into path operator text by acting as a visitor. BuildPath or
 * BuildTransformedPath starts a fresh string builder and calls path.Accept. That call then runs
 * Enter and Exit for each figure, polyline and curve, and these append move, line, curve and close
 * tokens plus coordinates. Every operator and separator token comes from
 * PdfNamedAction.DecryptString. BuildTransformedPath can also run each point through the owner's
 * transform matrix before it is written.
 */
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal class PathWriter2 : DmlWriter
{
    private StringBuilder m_str;
    /// <summary>
    /// Set when a figure starts, so that the first point written in that figure becomes a move-to
    /// and not a line-to.
    /// </summary>
    private bool m_bMoveTo;
    /// <summary>
    /// Set only by BuildTransformedPath, and only when the owner's transform differs from null.
    /// Points are transformed only when m_pointsOnCanvas is also true.
    /// </summary>
    private Matrix m_matrix;

    private bool m_pointsOnCanvas;

    internal string BuildPath(DmlPath path)
    {
        m_str = new StringBuilder();
        if (path.FillMode == FillMode.Winding)
        {
            // A winding fill mode puts an extra token in front of the path text.
            m_str.Append(PdfNamedAction.DecryptString("", 9));
        }
        path.Accept(this);
        return m_str.ToString();
    }

    internal string BuildTransformedPath(DmlPath path, bool pointsOnCanvas)
    {
        m_str = new StringBuilder();
        this.m_pointsOnCanvas = pointsOnCanvas;

        if (TransformMatrix.IsDifferent(path.Owner, null))
        {
            // Copies the owner's six affine values into a GDI+ Matrix so that TransformPoints can
            // map the points.
            m_matrix = new Matrix(path.Owner.M_a, path.Owner.M_b, path.Owner.M_c, path.Owner.M_d, path.Owner.M_tx, path.Owner.M_ty);
        }
        path.Accept(this);
        return m_str.ToString();
    }

    public override void Enter(PathFigure2 figure)
    {
        m_bMoveTo = true;
    }

    public override void Exit(PathFigure2 figure)
    {
        if (figure.IsClosed)
        {
            // A closed figure ends with a close token after its last segment.
            m_str.Append(PdfNamedAction.DecryptString("", 15));
        }
    }

    public override void Enter(Polyline polyline)
    {
        // At the start of a figure, point 0 is written as a move-to and the rest as line-tos. For
        // example, three points give move P0, line P1, line P2. When the polyline follows another
        // segment, every point, including point 0, is written as a line-to. An empty polyline
        // writes nothing.
        for (int i = 0; i < polyline.Points.Count; i++)
        {
            if (this.m_bMoveTo)
            {
                this.WriteMoveTo((PointF)polyline.Points[0]);
                this.m_bMoveTo = false;
            }
            else
            {
                this.WriteLineTo((PointF)polyline.Points[i]);
            }
        }
    }

    public override void Enter(DmlPathCurveTo curve)
    {
        // The start point opens the figure, or it draws a line from the current position when a
        // segment came before it.
        if (this.m_bMoveTo)
        {
            this.WriteMoveTo(curve.Quad.StartPoint);
            this.m_bMoveTo = false;
        }
        else
        {
            this.WriteLineTo(curve.Quad.StartPoint);
        }
        PointF[] arr = new PointF[3];
        arr[0] = curve.Quad.FirstControl;
        arr[1] = curve.Quad.SecondControl;
        arr[2] = curve.Quad.EndPoint;
        // Writes the two control points and then the end point, in that order, after one curve
        // token.
        this.WriteCurve(arr);
    }

    private void WriteMoveTo(PointF point)
    {
        if (this.m_matrix != null && this.m_pointsOnCanvas)
        {
            // TransformPoints changes the array in place, so a one-element copy is transformed.
            PointF[] array = new PointF[] { new PointF(point.X, point.Y) };
            this.m_matrix.TransformPoints(array);
            // Here the token is used as a composite format string, filled with the transformed
            // point formatted by PdfValueFormatter.
            this.m_str.AppendFormat(PdfNamedAction.DecryptString("", 11), PdfValueFormatter.FormatPoint(array[0]));
            return;
        }
        this.m_str.Append(PdfNamedAction.DecryptString("", 11));
        this.WriteCoord(point);
    }

    private void WriteLineTo(PointF point)
    {
        if (this.m_matrix != null && this.m_pointsOnCanvas)
        {
            PointF[] array = new PointF[] { new PointF(point.X, point.Y) };
            this.m_matrix.TransformPoints(array);
            this.m_str.AppendFormat(PdfNamedAction.DecryptString("", 14), PdfValueFormatter.FormatPoint(array[0]));
            return;
        }
        this.m_str.Append(PdfNamedAction.DecryptString("", 14));
        this.WriteCoord(point);
    }

    private void WriteCurve(PointF[] points)
    {
        this.m_str.Append(PdfNamedAction.DecryptString("", 15));
        if (this.m_matrix != null && this.m_pointsOnCanvas)
        {
            // Transforms a copy, so the points passed in stay as they were. Each transformed point
            // is followed by the separator token.
            PointF[] array = new PointF[points.Length];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = new PointF(points[i].X, points[i].Y);
            }
            this.m_matrix.TransformPoints(array);
            for (int j = 0; j < points.Length; j++)
            {
                this.m_str.Append(PdfValueFormatter.FormatPoint(array[j]));
                this.m_str.Append(PdfNamedAction.DecryptString("", 15));
            }
            return;
        }
        for (int k = 0; k < points.Length; k++)
        {
            this.WriteCoord(points[k]);
        }
    }

    private void WriteCoord(PointF point)
    {
        // Writes X and Y in invariant round-trip form, each one followed by the same separator
        // token.
        m_str.Append(InvariantConvert.FormatFloatWithRoundTrip(point.X));
        m_str.Append(PdfNamedAction.DecryptString("", 7));
        m_str.Append(InvariantConvert.FormatFloatWithRoundTrip(point.Y));
        m_str.Append(PdfNamedAction.DecryptString("", 7));
    }

    public PathWriter2()
    {
    }
}
