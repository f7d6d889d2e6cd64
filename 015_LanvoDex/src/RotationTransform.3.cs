/*
 * Holds an angle and two dimensions and resolves them to a colour through ColorComponents. Clone
 * hands the same three values to a new instance and then passes it to CopyTo.
 */
using System;
using System.Runtime.CompilerServices;

internal class RotationTransform : FillBase
{
    private AngleValue angle;
    private Dimension y;
    private Dimension x;

    [SpecialName]
    public Dimension X()
    {
        return this.x;
    }

    [SpecialName]
    public void X(Dimension value)
    {
        this.x = value;
    }

    [SpecialName]
    public Dimension Y()
    {
        return this.y;
    }

    [SpecialName]
    public void Y(Dimension value)
    {
        this.y = value;
    }

    [SpecialName]
    public AngleValue Angle()
    {
        return this.angle;
    }

    [SpecialName]
    public void Angle(AngleValue value)
    {
        this.angle = value;
    }

    public override StyleNode Clone()
    {
        RotationTransform clone = new RotationTransform();
        clone.X(this.X());
        clone.Y(this.Y());
        clone.Angle(this.Angle());
        this.CopyTo(clone);
        return clone;
    }

    protected override ArgbColor Resolve(RenderContext context)
    {
        // The angle is passed as a fraction of a full turn, so 90 degrees gives 0.25 and 360 gives
        // 1.0.
        ColorComponents components = new ColorComponents(this.Angle().Degrees() / 360.0, this.X().Value(), this.Y().Value());
        return components.ToColor();
    }

    public RotationTransform()
    {
        // By default both dimensions are zero and the angle is a default AngleValue.
        this.angle = new AngleValue();
        this.y = new Dimension(0.0);
        this.x = new Dimension(0.0);
    }
}
