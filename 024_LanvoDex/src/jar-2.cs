/*
 * Three rendering types. ContentRenderer creates its items by passing hso() and hsm to a
 * BitmapRenderer and returning that worker's hqu result. PointShifter maps a Colour through a
 * Matrix2D. PathGradientBrush2 keeps a path key, centre, points, focus point and focus scale
 * behind paired getter and setter methods.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;

internal class ContentRenderer : BaseRenderer
{
    public ContentRenderer(RenderContext2 context, RenderSettings settings) : base(context, settings)
    {
    }

    protected override ItemCollection CreateItems(SizeF size, RenderOptions options)
    {
        Renderer worker = new BitmapRenderer(hso(), hsm);
        return worker.hqu(size, options.acvh());
    }
}


internal class PointShifter : PointMapper
{
    public override Colour Map(Colour value)
    {
        // zaf sets the matrix to its zah() value plus fun().yml(), and the new Colour is built
        // from value.sjr() and the matrix's zag().
        Matrix2D worker = new Matrix2D(value);
        worker.zaf(worker.zah() + fun().yml());
        return new Colour(value.sjr(), worker.zag());
    }

    protected override PointMapper CreateInstance()
    {
        return new PointShifter();
    }

    public PointShifter()
    {
    }
}

internal partial class PathGradientBrush2 : Brush2
{
    /// <summary>
    /// Wrap mode starts as Clamp. Points, focus point and focus scale stay at their defaults until
    /// their setters are called.
    /// </summary>
    public PathGradientBrush2(ElementKey pathKey, PointF center) : base(PsBrushType.PathGradient)
    {
        this.Path(pathKey);
        this.CenterPoint(center);
        this.mgj(WrapMode.Clamp);
    }

    public ElementKey Path()
    {
        return this.path;
    }

    public void Path(ElementKey value)
    {
        this.path = value;
    }

    public PointF CenterPoint()
    {
        return this.centerPoint;
    }

    public void CenterPoint(PointF value)
    {
        this.centerPoint = value;
    }

    public Colour[] Points()
    {
        return this.points;
    }

    /// <summary>
    /// Stores the caller's array reference, so later changes to that array show through Points().
    /// </summary>
    public void Points(Colour[] value)
    {
        this.points = value;
    }

    public Colour FocusPoint()
    {
        return this.focusPoint;
    }

    public void FocusPoint(Colour value)
    {
        this.focusPoint = value;
    }

    public PointF FocusScale()
    {
        return this.focusScale;
    }

    public void FocusScale(PointF value)
    {
        this.focusScale = value;
    }
}
