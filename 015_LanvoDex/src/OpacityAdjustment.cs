/// <summary>
/// Adds round(255 × Amount) to the red channel and keeps alpha, green and blue, so an Amount of 0.2
/// adds 51 to R.
/// </summary>
internal class OpacityAdjustment : Effect
{
    public override Argb ApplyToColor(Argb color)
    {
        return new Argb(color.A, color.R + AngleMath.Round(255d * Amount.ToDouble()), color.G, color.B);
    }

    protected override Effect CreateNew()
    {
        return new OpacityAdjustment();
    }

    public OpacityAdjustment()
    {
    }
}
