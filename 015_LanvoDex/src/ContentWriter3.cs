/*
 * Writes graphics-state operators into a PdfContentWriter and mirrors each setting in a
 * GraphicsState5, so most setters can skip a value that is already current. InitState must run
 * first, because the constructors leave the state null and every setter and transform helper reads
 * it. SaveState pushes a copy of the current state as it writes an operator, and RestoreState pops
 * that copy back, so the mirror follows the nesting of the written stream. ApplyTransform extends
 * the mirrored matrix, which TransformPoint and TransformRectangle then use to map coordinates.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

using LanvoDex.Actions;

internal class ContentWriter3
{
    private RenderContext context;
    private GraphicsState5 state;
    /// <summary>
    /// Holds the GraphicsState5 copies pushed by SaveState, and each RestoreState pops one. Popping
    /// an empty Stack throws InvalidOperationException, so the calls must pair up.
    /// </summary>
    private Stack stateStack = new Stack();

    private ContentWriter3() { }

    /// <summary>
    /// No state is created here, so InitState must be called before any other member.
    /// </summary>
    internal ContentWriter3(RenderContext A_0)
    {
        this.context = A_0;
    }

    internal void InitState()
    {
        this.state = new GraphicsState5();
    }

    internal void SaveState(PdfContentWriter A_0)
    {
        int a = 8;
        A_0.WriteRawOperator(PdfNamedAction.b("", a));
        // Copy clones the matrix, so later ApplyTransform calls on the live state leave this saved
        // copy unchanged.
        this.stateStack.Push(this.state.Copy());
    }

    internal void RestoreState(PdfContentWriter A_0)
    {
        int a = 4;
        A_0.WriteRawOperator(PdfNamedAction.b("", a));
        this.state = (this.stateStack.Pop() as GraphicsState5);
    }

    internal void ApplyTransform(Matrix A_0, PdfContentWriter A_1)
    {
        int a = 16;
        A_1.WriteMatrix(A_0, PdfNamedAction.b("", a));
        // Matrix.Multiply without an order argument prepends A_0, so the new matrix is applied to
        // points before the transforms already in place.
        this.state.Transform.Multiply(A_0);
    }

    /// <summary>
    /// Writes each figure as its start point followed by its segments, then one closing operator
    /// after all figures.
    /// </summary>
    internal void WritePath(PathGeometry2 A_0, PdfContentWriter A_1)
    {
        int a = 4;
        foreach (PathBuilder4 figure in A_0.hvk())
        {
            A_1.WriteOperandPair(PdfNamedAction.b("", a), PdfContentWriter2.FormatPoint(figure.StartPoint));
            foreach (PathElement2 segment in figure.hvk())
            {
                if (segment is PointListElement)
                {
                    PointListElement pointList = (PointListElement)segment;
                    ArrayList points = pointList.Points;
                    for (int i = 0; i < points.Count; i = i + 1)
                    {
                        A_1.WriteOperandPair(PdfNamedAction.b("", a), PdfContentWriter2.FormatPoint((PointF)points[i]));
                    }
                }
                else if (segment is ArcPathBuilder)
                {
                    ArcPathBuilder arc = (ArcPathBuilder)segment;
                    // Each quad becomes one three-point operand made of its TopRight, BottomLeft
                    // and BottomRight points, and its TopLeft is not written. The bezier array is
                    // refilled for every quad.
                    PointQuad[] quads = arc.ToBezierSegments();
                    PointF[] bezier = new PointF[3];
                    for (int j = 0; j < quads.Length; j = j + 1)
                    {
                        PointQuad quad = quads[j];
                        bezier[0] = quad.TopRight;
                        bezier[1] = quad.BottomLeft;
                        bezier[2] = quad.BottomRight;
                        A_1.WriteOperandPair(PdfNamedAction.b("", a), PdfContentWriter2.FormatPoints(bezier));
                    }
                }
                else if (segment is ObjectList)
                {
                    ObjectList curves = (ObjectList)segment;
                    PointF[] bezier = new PointF[3];
                    // Uses the same three-point mapping as the arc branch, applied to the stored
                    // quads directly.
                    foreach (PointQuad quad in curves.GetItems())
                    {
                        bezier[0] = quad.TopRight;
                        bezier[1] = quad.BottomLeft;
                        bezier[2] = quad.BottomRight;
                        A_1.WriteOperandPair(PdfNamedAction.b("", a), PdfContentWriter2.FormatPoints(bezier));
                    }
                }
            }
        }
        // The closing operator is written only when the geometry has at least one figure, so an
        // empty geometry writes nothing at all.
        if (A_0.hvk().Count > 0)
        {
            A_1.WriteRawOperator(PdfNamedAction.b("", a));
        }
    }

    /// <summary>
    /// A_1 selects the fill side when true and the stroke side when false. The matching cached
    /// color space is checked and updated, and nothing is written if it already equals A_0.
    /// </summary>
    internal void SetColorSpace(LabelPair2 A_0, bool A_1, PdfContentWriter A_2)
    {
        int a = 4;
        string string_0;
        if (A_1)
        {
            if (A_0 == this.state.FillColorSpace)
                return;
            this.state.FillColorSpace = A_0;
        }
        else
        {
            if (A_0 == this.state.StrokeColorSpace)
                return;
            this.state.StrokeColorSpace = A_0;
        }
        string format = PdfNamedAction.b("", a);
        string label = A_0.Label;
        if (A_1)
            string_0 = PdfNamedAction.b("", a);
        else
            string_0 = PdfNamedAction.b("", a);
        A_2.WriteOperandTriple(format, label, string_0);
    }

    internal void SetColor(Color A_0, bool A_1, PdfContentWriter A_2)
    {
        int a = 3;
        if (A_1)
        {
            // The cached color is compared with ToArgb, which includes alpha, so the same RGB with
            // a different alpha still writes. The Extended space is recorded here without a
            // color-space operator, so a later SetColorSpace with Extended writes nothing.
            if (this.state.FillColorSpace == LabelPair2.Extended && A_0.ToArgb() == this.state.FillColor.ToArgb())
                return;
            this.state.FillColorSpace = LabelPair2.Extended;
            this.state.FillColor = A_0;
        }
        else
        {
            if (this.state.StrokeColorSpace == LabelPair2.Extended && A_0.ToArgb() == this.state.StrokeColor.ToArgb())
                return;
            this.state.StrokeColorSpace = LabelPair2.Extended;
            this.state.StrokeColor = A_0;
        }
        if (A_0.A <= 255)
        {
            // Example: alpha 128 gives 128 / 255, about 0.502, which is passed to mzx with the
            // fill/stroke flag. SetSoftMask writes only when the returned resource differs from
            // the cached one.
            float alpha = A_0.A / 255f;
            ExtGStateResource alphaState = this.context.Secondary.mzx(alpha, A_1);
            this.SetSoftMask(alphaState, A_2);
        }
        string format = PdfNamedAction.b("", a);
        string color = PdfContentWriter2.FormatColor(A_0);
        string operatorName;
        if (A_1)
            operatorName = PdfNamedAction.b("", a);
        else
            operatorName = PdfNamedAction.b("", a);
        A_2.WriteOperandTriple(format, color, operatorName);
    }

    internal void SetLineWidth(float A_0, PdfContentWriter A_1)
    {
        int a = 19;
        // This is an exact float comparison against the cached width. Right after InitState the
        // cached width is 0, so SetLineWidth(0) writes nothing.
        if (A_0 == this.state.LineWidth)
            return;
        this.state.LineWidth = A_0;
        A_1.WriteOperandPair(PdfNamedAction.b("", a), PdfContentWriter2.FormatFloat(A_0));
    }

    internal void SetFont(FontResource A_0, float A_1, PdfContentWriter A_2)
    {
        int a = 0;
        // A new font or a new size rewrites both, as one operand triple of name and size.
        if (A_0 != this.state.Font || A_1 != this.state.FontSize)
        {
            this.state.Font = A_0;
            this.state.FontSize = A_1;
            A_2.WriteOperandTriple(PdfNamedAction.b("", a), A_0.Name, PdfContentWriter2.FormatFloat(A_1));
        }
    }

    internal void SetLineCap(int A_0, PdfContentWriter A_1)
    {
        int a = 7;
        if (A_0 == this.state.LineCap)
            return;
        this.state.LineCap = A_0;
        A_1.WriteOperandPair(PdfNamedAction.b("", a), A_0);
    }

    /// <summary>
    /// Unlike most setters, this one keeps no cached value and writes on every call.
    /// </summary>
    internal void SetWordSpacing(float A_0, PdfContentWriter A_1)
    {
        int a = 4;
        A_1.WriteOperandPair(PdfNamedAction.b("", a), PdfContentWriter2.FormatFloat(A_0));
    }

    internal void SetFlatness(float A_0, PdfContentWriter A_1)
    {
        int a = 0;
        if (A_0 == this.state.Flatness)
            return;
        this.state.Flatness = A_0;
        A_1.WriteOperandPair(PdfNamedAction.b("", a), PdfContentWriter2.FormatFloat(A_0));
    }

    internal void SetRenderingIntent(int A_0, PdfContentWriter A_1)
    {
        int a = 15;
        if (A_0 == this.state.RenderingIntent)
            return;
        this.state.RenderingIntent = A_0;
        A_1.WriteOperandPair(PdfNamedAction.b("", a), A_0);
    }

    internal void SetLineJoin(int A_0, PdfContentWriter A_1)
    {
        int a = 4;
        if (A_0 == this.state.LineJoin)
            return;
        this.state.LineJoin = A_0;
        A_1.WriteOperandPair(PdfNamedAction.b("", a), A_0);
    }

    internal void SetMiterLimit(float A_0, PdfContentWriter A_1)
    {
        int a = 8;
        if (A_0 == this.state.MiterLimit)
            return;
        this.state.MiterLimit = A_0;
        A_1.WriteOperandPair(PdfNamedAction.b("", a), PdfContentWriter2.FormatFloat(A_0));
    }

    /// <summary>
    /// This setter is also uncached: the dash array and phase are written on every call.
    /// </summary>
    internal void SetDashPattern(float[] A_0, float A_1, PdfContentWriter A_2)
    {
        int a = 10;
        A_2.WriteOperandTriple(PdfNamedAction.b("", a), PdfContentWriter2.FormatFloats(A_0), PdfContentWriter2.FormatFloat(A_1));
    }

    private void SetSoftMask(ExtGStateResource A_0, PdfContentWriter A_1)
    {
        int a = 12;
        // IsEqualTo decides whether the resource changed. Only then is the cache updated and the
        // resource's Name written.
        if (!A_0.IsEqualTo(this.state.SoftMask))
        {
            this.state.SoftMask = A_0;
            A_1.WriteOperandPair(PdfNamedAction.b("", a), A_0.Name);
        }
    }

    /// <summary>
    /// Maps only the top-left and bottom-right corners, then rebuilds a rectangle with Min and Abs
    /// so that negative scaling still gives a positive size. Example: X=10, Y=20, W=30, H=40 under
    /// scale (1, -1) maps to (10, -20) and (40, -60), giving X=10, Y=-60, W=30, H=40.
    /// </summary>
    internal RectangleF TransformRectangle(RectangleF A_0)
    {
        PointF[] points = new PointF[2];
        points[0] = new PointF(A_0.Left, A_0.Top);
        points[1] = new PointF(A_0.Right, A_0.Bottom);
        this.state.Transform.TransformPoints(points);
        return new RectangleF()
        {
            X = Math.Min(points[0].X, points[1].X),
            Y = Math.Min(points[0].Y, points[1].Y),
            Width = Math.Abs(points[0].X - points[1].X),
            Height = Math.Abs(points[0].Y - points[1].Y)
        };
    }

    internal PointF TransformPoint(PointF A_0)
    {
        PointF[] points = new PointF[1];
        points[0] = A_0;
        this.state.Transform.TransformPoints(points);
        return points[0];
    }

    /// <summary>
    /// Returns the live object, not a copy, so changes made through it alter what the setters
    /// compare against.
    /// </summary>
    internal GraphicsState5 CurrentState
    {
        get
        {
            return this.state;
        }
    }
}
