/// <summary>
/// Keeps a colour's red, green and blue, and adds the parameter amount times 255 to alpha, so an
/// amount of 1.0 adds 255.
/// </summary>
class OpacityEffect2 : ActionBase2
{
    public override ColorValue Apply(ColorValue color)
    {
        return new ColorValue(color.Red(), color.Green(), color.Blue(), color.Alpha() + MathHelper2.ToInt(255.0 * Parameter().Amount()));
    }

    protected override ActionBase2 CreateInstance()
    {
        return new OpacityEffect2();
    }
}
