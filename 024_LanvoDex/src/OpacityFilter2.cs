/// <summary>
/// Sets the alpha of a color to the parameter value times 255, rounded, and keeps red, green and
/// blue.
/// </summary>
internal class OpacityFilter2 : Filter
{
    public override ArgbColor ApplyOpacity(ArgbColor A_0)
    {
        // A parameter value of 0.5 gives 127.5 before rounding.
        return new ArgbColor(AngleHelper.Round(255.0 * this.GetParameter().GetValue()), A_0.GetRed(), A_0.GetGreen(), A_0.GetBlue());
    }

    protected override Filter CreateFilter()
    {
        return new OpacityFilter2();
    }
}
