internal partial class Rotator : ColorFilterBase, IColorFilter
{
    public Angle GetRotation()
    {
        return this.aslo;
    }

    public void SetRotation(Angle A_0)
    {
        this.aslo = A_0;
    }

    public override ColorValue2 Transform(ColorValue2 A_0)
    {
        Accumulator2 tangentLine = new Accumulator2(A_0);
        // Adds the rotation's aocq value divided by 360 to the accumulator's aiyd value, so 360
        // adds 1.0 and 90 adds 0.25.
        tangentLine.aiyd(tangentLine.aiyd() + GetRotation().aocq()/360d);
        // Keeps the input's aaoa value unchanged and pairs it with the accumulator's aiyf result.
        return new ColorValue2(A_0.aaoa(), tangentLine.aiyf());
    }

    public override IColorFilter Clone()
    {
        Rotator obj = new Rotator();
        obj.SetRotation(this.GetRotation());
        return obj;
    }

    public Rotator()
    {
        // Sets a default Angle so Transform and Clone have a rotation to read before SetRotation
        // is called.
        this.aslo = new Angle();
    }
}
