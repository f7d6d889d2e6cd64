/// <summary>
/// Sets a color's level to the filter parameter's value, whatever it was before, and keeps the
/// input's alpha; CreateNew returns another ReplaceFilter.
/// </summary>
internal class ReplaceFilter : ColorFilter
{
    public override Color Apply(Color A_0)
    {
        AdjustableColor adjusted = new AdjustableColor(A_0);
        adjusted.SetLevel(Parameter().Value());
        return new Color(A_0.Alpha(), adjusted.ToColor());
    }

    protected override ColorFilter CreateNew()
    {
        return new ReplaceFilter();
    }
}
