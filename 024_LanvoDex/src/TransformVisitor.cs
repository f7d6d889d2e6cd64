/// <summary>
/// Recolors visited elements to one fixed color. For line shapes, the pen's brush and the fill are
/// replaced with that color only where they already exist. For images, one color matrix is built on
/// the first image visit and shared by every later image. In that matrix the diagonal entries 0 to
/// 3 are zero, row 4 column 3 holds the color's alpha, and row 4 columns 0 to 2 end at 0.01.
/// </summary>
internal class TransformVisitor : ElementVisitor
{
    private readonly ArgbColor color;

    private ColorMatrix2 colorMatrix;

    public TransformVisitor(ArgbColor fillColor)
    {
        color = fillColor;
    }

    internal override void Visit(LineShape shape)
    {
        if (shape.GetPen() != null)
        {
            shape.GetPen().SetBrush(new ChildInfo(color));
        }
        if (shape.GetFill() != null)
        {
            shape.SetFill(new ChildInfo(color));
        }
    }

    internal override void Visit(ImageEditor image)
    {
        if (colorMatrix == null)
        {
            BuildColorMatrix();
        }
        image.get_RenderState().SetColorMatrix(colorMatrix);
    }

    private void BuildColorMatrix()
    {
        colorMatrix = new ColorMatrix2();
        colorMatrix.SetElement(0, 0, 0f);
        colorMatrix.SetElement(4, 0, color.Red());
        colorMatrix.SetElement(1, 1, 0f);
        colorMatrix.SetElement(4, 1, color.Green());
        colorMatrix.SetElement(2, 2, 0f);
        colorMatrix.SetElement(4, 2, color.Blue());
        colorMatrix.SetElement(3, 3, 0f);
        colorMatrix.SetElement(4, 3, color.Alpha());
        colorMatrix.SetElement(4, 0, 0.01f);
        colorMatrix.SetElement(4, 1, 0.01f);
        colorMatrix.SetElement(4, 2, 0.01f);
    }
}
