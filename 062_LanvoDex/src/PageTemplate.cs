/*
 * Holds a built page tree and its bounding rectangle, and rescales both. Resize maps the bounds,
 * taken as EMU, onto a target size in points by appending a scale matrix to the page's parent
 * matrix. FitToSize appends a plain width and height ratio instead. ScaleToUnits then converts the
 * tree and the bounds from EMU to the requested unit, so TemplateParser calls it after the other
 * two.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

class PageTemplate
{
    private DocumentNode _page;

    private RectangleF _bounds;

    internal PageTemplate(DocumentNode page, RectangleF bounds)
    {
        this.Page = page;
        this.Bounds = bounds;
    }

    public DocumentNode Page
    {
        get { return this._page; }
        set { this._page = value; }
    }

    public RectangleF Bounds
    {
        get { return this._bounds; }
        set { this._bounds = value; }
    }

    public void ScaleToUnits(LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits units)
    {
        NormalizeVisitor lNormalizeMatrix = new NormalizeVisitor();
        lNormalizeMatrix.ScaleStrokes = true;
        // Stroke widths are scaled along with the geometry, and the same visitor then rescales
        // Bounds, so the tree and the rectangle end up in one unit.
        lNormalizeMatrix.ConvertUnits(this.Page, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu, units);
        this.Bounds = lNormalizeMatrix.ScaleRectangle(this.Bounds);
    }

    public void Resize(SizeF size)
    {
        // Resize expects Page to have a parent matrix already; only FitToSize creates one.
        TransformMatrix lScaleMatrix = CreateScaleMatrix(this.Bounds, size);
        this.Page.GetParent().Multiply(lScaleMatrix, MatrixOrder.Append);
        this.Bounds = TransformRectangle(this.Bounds, lScaleMatrix);
    }

    public void FitToSize(float width, float height, SizeF size)
    {
        // A zero source dimension leaves that axis at scale 1; for example, width 200 and
        // size.Width 100 give 0.5.
        float lScaleX = width != 0 ? size.Width / width : 1;
        float lScaleY = height != 0 ? size.Height / height : 1;

        if (this.Page.GetParent() == null)
        {
            this.Page.SetParent(new TransformMatrix());
        }

        this.Page.GetParent().Scale(lScaleX, lScaleY, MatrixOrder.Append);
    }

    private static RectangleF TransformRectangle(RectangleF rectangle, TransformMatrix matrix)
    {
        PointF[] lPoints = new PointF[2];
        lPoints[0] = new PointF(rectangle.Left, rectangle.Top);
        // Only two corners are mapped, so the result matches the transformed rectangle when the
        // matrix only scales and translates.
        lPoints[1] = new PointF(rectangle.Right, rectangle.Bottom);
        matrix.TransformPoints(lPoints);

        float width = lPoints[1].X - lPoints[0].X;
        float height = lPoints[1].Y - lPoints[0].Y;

        return new RectangleF(lPoints[0], new SizeF(width, height));
    }

    private static TransformMatrix CreateScaleMatrix(RectangleF source, SizeF destination)
    {
        // The destination is given in points and converted to EMU, so each factor is a pure ratio
        // against the source bounds in EMU.
        double lX = Units.PointsToEmus(destination.Width) / source.Width;
        double lY = Units.PointsToEmus(destination.Height) / source.Height;
        return new TransformMatrix((float) lX, 0, 0, (float) lY, 0, 0);
    }
}
