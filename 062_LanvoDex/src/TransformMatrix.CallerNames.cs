using System.Drawing;
using System.Drawing.Drawing2D;

// The members the callers use on TransformMatrix (an affine 2-D matrix m11 m12 m21 m22 offsetX offsetY):
// each operation runs on a System.Drawing.Drawing2D.Matrix built from the six elements and stores
// the result back, so GetM11() and the other accessors see it.
internal partial class TransformMatrix
{
    public TransformMatrix() : this(1, 0, 0, 1, 0, 0)
    {
    }

    internal TransformMatrix(Matrix matrix) : this(1, 0, 0, 1, 0, 0)
    {
        Store(matrix);
    }

    internal override Matrix ComputeMatrix()
    {
        return new Matrix((float)m11, (float)m12, (float)m21, (float)m22, (float)offsetX, (float)offsetY);
    }

    internal Matrix juh() { return ComputeMatrix(); }

    private void Store(Matrix matrix)
    {
        float[] e = matrix.Elements;
        m11 = e[0]; m12 = e[1]; m21 = e[2]; m22 = e[3]; offsetX = e[4]; offsetY = e[5];
        matrix.Dispose();
    }

    public float M11() { return (float)m11; }
    public float M12() { return (float)m12; }
    public float M21() { return (float)m21; }
    public float M22() { return (float)m22; }
    public float OffsetX() { return (float)offsetX; }
    public float OffsetY() { return (float)offsetY; }

    public void Translate(float x, float y) { Translate(x, y, MatrixOrder.Prepend); }
    public void Translate(float x, float y, MatrixOrder order)
    {
        Matrix m = ComputeMatrix(); m.Translate(x, y, order); Store(m);
    }

    public void Scale(float x, float y) { Scale(x, y, MatrixOrder.Prepend); }
    public void Scale(float x, float y, MatrixOrder order)
    {
        Matrix m = ComputeMatrix(); m.Scale(x, y, order); Store(m);
    }

    public void Rotate(float angle) { Rotate(angle, MatrixOrder.Prepend); }
    public void Rotate(float angle, MatrixOrder order)
    {
        Matrix m = ComputeMatrix(); m.Rotate(angle, order); Store(m);
    }

    public void RotateAt(float angle, PointF point) { RotateAt(angle, point, MatrixOrder.Prepend); }
    public void RotateAt(float angle, PointF point, MatrixOrder order)
    {
        Matrix m = ComputeMatrix(); m.RotateAt(angle, point, order); Store(m);
    }

    public void Multiply(TransformMatrix matrix) { Multiply(matrix, MatrixOrder.Prepend); }
    public void Multiply(TransformMatrix matrix, MatrixOrder order)
    {
        Matrix m = ComputeMatrix();
        using (Matrix other = matrix.ComputeMatrix())
        {
            m.Multiply(other, order);
        }
        Store(m);
    }

    public TransformMatrix Clone()
    {
        return new TransformMatrix(m11, m12, m21, m22, offsetX, offsetY);
    }

    public TransformMatrix Inverse()
    {
        Matrix m = ComputeMatrix();
        m.Invert();
        return new TransformMatrix(m);
    }

    public PointF TransformPoint(PointF point)
    {
        PointF[] points = new PointF[] { point };
        TransformPoints(points);
        return points[0];
    }

    public void TransformPoints(PointF[] points)
    {
        using (Matrix m = ComputeMatrix())
        {
            m.TransformPoints(points);
        }
    }

    // The bounding rectangle of the four transformed corners.
    public RectangleF TransformRectangle(RectangleF rect)
    {
        PointF[] points = new PointF[]
        {
            new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top),
            new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Bottom)
        };
        TransformPoints(points);
        float left = points[0].X, top = points[0].Y, right = left, bottom = top;
        foreach (PointF p in points)
        {
            left = System.Math.Min(left, p.X); right = System.Math.Max(right, p.X);
            top = System.Math.Min(top, p.Y); bottom = System.Math.Max(bottom, p.Y);
        }
        return RectangleF.FromLTRB(left, top, right, bottom);
    }

    public RectangleF TransformRect(RectangleF rect)
    {
        return TransformRectangle(rect);
    }

    public static TransformMatrix CreateMapping(RectangleF source, RectangleF target)
    {
        return CreateMapping(source, new PointF[] { new PointF(target.Left, target.Top), new PointF(target.Right, target.Top), new PointF(target.Left, target.Bottom) });
    }

    public static TransformMatrix CreateMapping(RectangleF source, PointF[] target)
    {
        return new TransformMatrix(new Matrix(source, target));
    }

    public static bool AreEqual(TransformMatrix a, TransformMatrix b)
    {
        return object.Equals(a, b);
    }

    public static bool NotEqual(TransformMatrix a, TransformMatrix b)
    {
        return !object.Equals(a, b);
    }

    public static bool NotEquals(TransformMatrix a, TransformMatrix b)
    {
        return !object.Equals(a, b);
    }

    // 015 XpsBoundsVisitor/TextElement5: the scrambled name of the same test (TransformMatrix.ahbe(element.Effect(), null): a transform is set).
    public static bool ahbe(TransformMatrix a, TransformMatrix b)
    {
        return NotEqual(a, b);
    }
    public void Reset()
    {
        m11 = 1; m12 = 0; m21 = 0; m22 = 1; offsetX = 0; offsetY = 0;
    }

    public bool IsIdentity()
    {
        return m11 == 1 && m12 == 0 && m21 == 0 && m22 == 1 && offsetX == 0 && offsetY == 0;
    }

    // The names under which the other renderings of the library call the members above (lined up
    // by argument shapes and by the wrappers that name them, e.g. TransformMatrix3.Elements, the
    // "{0} {1} {2} {3} {4} {5} cm" writer and ClipTracker's m11..m22); each forwards to its member.

    public float ahax() { return M11(); }
    public float ahay() { return M12(); }
    public float ahaz() { return M21(); }
    public float ahba() { return M22(); }
    public float ahbb() { return OffsetX(); }
    public float ahbc() { return OffsetY(); }
    public void ahbn() { Reset(); }
    public TransformMatrix ahbo() { return Clone(); }
    public void ahbe(float x, float y) { Translate(x, y); }
    public void ahbe(float x, float y, MatrixOrder order) { Translate(x, y, order); }
    public void ahbe(float angle) { Rotate(angle); }
    public void ahbe(float angle, MatrixOrder order) { Rotate(angle, order); }
    public void ahbe(float angle, PointF point) { RotateAt(angle, point); }
    public PointF ahbe(PointF point) { return TransformPoint(point); }
    public void ahbe(PointF[] points) { TransformPoints(points); }
    public RectangleF ahbe(RectangleF rect) { return TransformRectangle(rect); }
    public void ahbe(TransformMatrix matrix, MatrixOrder order) { Multiply(matrix, order); }
    public void ahbg(float x, float y) { Scale(x, y); }
    public void ahbg(float x, float y, MatrixOrder order) { Scale(x, y, order); }
    public void ahbg(TransformMatrix matrix) { Multiply(matrix); }

    public bool agye() { return IsIdentity(); }
    public float agyg() { return M11(); }
    public float agyh() { return M12(); }
    public float agyi() { return M21(); }
    public float agyj() { return M22(); }
    public TransformMatrix agyo() { return Inverse(); }
    public TransformMatrix agyx() { return Clone(); }
    public void agyn(float x, float y) { Translate(x, y); }
    public void agyn(float x, float y, MatrixOrder order) { Translate(x, y, order); }
    public void agyn(float angle) { Rotate(angle); }
    public void agyn(float angle, MatrixOrder order) { Rotate(angle, order); }
    public PointF agyn(PointF point) { return TransformPoint(point); }
    public void agyn(PointF[] points) { TransformPoints(points); }
    public void agyn(TransformMatrix matrix, MatrixOrder order) { Multiply(matrix, order); }
    public void agyp(float x, float y) { Scale(x, y); }
    public void agyp(float x, float y, MatrixOrder order) { Scale(x, y, order); }

    public float ᜀ() { return M11(); }
    public float ᜁ() { return M12(); }
    public float ᜂ() { return M21(); }
    public float ᜃ() { return M22(); }
    public float ᜄ() { return OffsetX(); }
    public float ᜅ() { return OffsetY(); }
    public void ᜀ(float x, float y) { Translate(x, y); }
    public void ᜀ(float x, float y, MatrixOrder order) { Translate(x, y, order); }
    public void ᜀ(float angle) { Rotate(angle); }
    public void ᜀ(float angle, MatrixOrder order) { Rotate(angle, order); }
    public void ᜀ(float angle, PointF point) { RotateAt(angle, point); }
    public PointF ᜀ(PointF point) { return TransformPoint(point); }
    public void ᜀ(TransformMatrix matrix, MatrixOrder order) { Multiply(matrix, order); }
    public void ᜁ(float x, float y) { Scale(x, y); }
    public void ᜁ(float x, float y, MatrixOrder order) { Scale(x, y, order); }

    public float ᜐ() { return M11(); }
    public float lvq() { return M12(); }
    public float lvr() { return M21(); }
    public float ᜌ() { return M22(); }
    public float ᜊ() { return OffsetX(); }
    public float ᜍ() { return OffsetY(); }

    public void akpo(float x, float y) { Translate(x, y); }
    public void akpo(float x, float y, MatrixOrder order) { Translate(x, y, order); }
    public void akpq(float x, float y) { Scale(x, y); }
    public void akpq(float x, float y, MatrixOrder order) { Scale(x, y, order); }
    public TransformMatrix akpf() { return Clone(); }
    public TransformMatrix akpy() { return Clone(); }
    public static bool akov(TransformMatrix a, TransformMatrix b) { return NotEqual(a, b); }

    public void xul(float angle) { Rotate(angle); }
    public void xul(float x, float y) { Translate(x, y); }
    public void xun(float x, float y) { Scale(x, y); }
    public TransformMatrix ᜎ() { return Clone(); }
    public TransformMatrix Copy() { return Clone(); }
    public float Dx() { return OffsetX(); }
    public float Dy() { return OffsetY(); }
    public float ScaleX() { return M11(); }
    public Matrix ToMatrix() { return ComputeMatrix(); }
    public PointF Transform(PointF point) { return TransformPoint(point); }
    public double GetDeterminant() { return m11 * m22 - m12 * m21; }
    public static bool Inequality(TransformMatrix a, TransformMatrix b) { return NotEqual(a, b); }
    public void alhv(float x, float y) { Translate(x, y); }
    public RectangleF alhv(RectangleF rect) { return TransformRectangle(rect); }
    public void aliq(float x, float y) { Translate(x, y); }
    public RectangleF aliq(RectangleF rect) { return TransformRectangle(rect); }
}
