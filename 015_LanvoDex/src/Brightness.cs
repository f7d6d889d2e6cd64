/// <summary>
/// Shifts the green channel by Amount.Value times 255, rounded, keeping alpha, red and blue.
/// </summary>
internal class Brightness : Effect
{
    public Brightness()
    {
    }

    public override Argb Apply(Argb color)
    {
        return new Argb(color.Alpha, color.Red, color.Green + AngleMath.Round(255d * Amount.Value), color.Blue);
    }

    protected override Effect Clone()
    {
        return new Brightness();
    }
}
