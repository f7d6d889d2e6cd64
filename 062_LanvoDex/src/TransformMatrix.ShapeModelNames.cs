// The float 2-D matrix under the scrambled names 024's shape model (GraphicElement, ScaledElement, GeometryHelper2; they name the
// type TransformMatrix2, the name 062's PDF double matrix holds in this build) calls: alhe = translate / rotate / rotate about a
// point / multiply / map points and rectangles by the argument types, alhg = scale, as System.Drawing.Drawing2D.Matrix does.
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class TransformMatrix
{
    public void alhe(float x, float y, MatrixOrder order) { Translate(x, y, order); }
    public void alhe(float angle, MatrixOrder order) { Rotate(angle, order); }
    public void alhe(float angle, PointF point) { RotateAt(angle, point); }
    public void alhe(TransformMatrix matrix, MatrixOrder order) { Multiply(matrix, order); }
    public PointF alhe(PointF point) { return TransformPoint(point); }
    public void alhe(PointF[] points) { TransformPoints(points); }
    public RectangleF alhe(RectangleF rect) { return TransformRectangle(rect); }
    public void alhg(float x, float y, MatrixOrder order) { Scale(x, y, order); }
}
