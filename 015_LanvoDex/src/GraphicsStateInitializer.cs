/*
 * Visitor that recolors each visited element with one fixed color. For a path, it hands a new
 * SolidPaintBrush of that color to Matrix().wgt and to Style, each only when the matching getter
 * is not null. For a PNG image, it passes a color matrix built from the color to the image's
 * Overlay().alpp.
 */
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class GraphicsStateInitializer : ElementVisitor
{
    private readonly ArgbColor color;

    private ColorMatrix3 colorMatrix;

    public GraphicsStateInitializer(ArgbColor color)
    {
        this.color = color;
    }

    internal override void __n5feceb66ffc86f38d952786c(PathGeometry2 path)
    {
        if (path.Matrix() != null)
        {
            path.Matrix().wgt(new SolidPaintBrush(this.color));
        }
        if (path.Style() != null)
        {
            path.Style(new SolidPaintBrush(this.color));
        }
    }

    internal override void __n5feceb66ffc86f38d952786c(PngImage image)
    {
        // The matrix is built on the first image only and reused for every later image this
        // instance visits, since the color is fixed at construction.
        if (this.colorMatrix == null)
        {
            this.BuildColorMatrix();
        }
        image.Overlay().alpp(this.colorMatrix);
    }

    private void BuildColorMatrix()
    {
        this.colorMatrix = new ColorMatrix3();
        this.colorMatrix.kqn(0, 0, 0f);
        this.colorMatrix.kqn(4, 0, (float)this.color.Red());
        this.colorMatrix.kqn(1, 1, 0f);
        this.colorMatrix.kqn(4, 1, (float)this.color.Green());
        this.colorMatrix.kqn(2, 2, 0f);
        this.colorMatrix.kqn(4, 2, (float)this.color.Blue());
        this.colorMatrix.kqn(3, 3, 0f);
        this.colorMatrix.kqn(4, 3, (float)this.color.Alpha());
        this.colorMatrix.kqn(4, 0, 0.01f);
        this.colorMatrix.kqn(4, 1, 0.01f);
        this.colorMatrix.kqn(4, 2, 0.01f);
    }
}
