/*
 * Stretches an image brush over a chart element. The brush is clamped, the element bounds are
 * converted from EMUs to points and adjusted by the stretch rectangle, and a transform mapping the
 * brush's default rectangle onto the result is appended.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class StretchFillOperation : IFillOperation
{
    private StretchRect brushData;

    [System.Runtime.CompilerServices.SpecialName]
    public StretchRect BrushData()
    {
        if (brushData == null)
        {
            brushData = new StretchRect();
        }
        return brushData;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void BrushData(StretchRect A_0)
    {
        brushData = A_0;
    }

    public IFillOperation Clone()
    {
        StretchFillOperation copy = new StretchFillOperation();
        // Clone is called on the stretch data, creating it first if it is unset.
        copy.BrushData(BrushData().Clone());
        return copy;
    }

    public void Execute(PsImageBrush A_0, ChartElement A_1, ImageBounds A_2)
    {
        A_0.SetWrapMode(System.Drawing.Drawing2D.WrapMode.Clamp);
        RectangleF a = Units.RectangleEmusToPoints(A_1.Bounds());
        RectangleF rectangleF = BrushData().Apply(a);
        TransformMatrix value = TransformMatrix.FromRectangles(A_0.CreateDefault(), rectangleF);
        // Append places the mapping after any transform already on the brush.
        A_0.GetTransform().Multiply(value, MatrixOrder.Append);
    }
}
