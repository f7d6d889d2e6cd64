/// <summary>
/// Scales a color by multiplying its state value by the configured factor, keeping the input
/// color's color space.
/// </summary>
internal class ScalingTransform : ColorFilter
{
    public override FilterColor Scale(FilterColor A_0)
    {
        ScaleState state = new ScaleState(A_0);
        state.SetValue(state.GetValue() * base.GetParameters().GetFactor());
        return new FilterColor(A_0.GetColorSpace(), state.GetComponents());
    }

    protected override ColorFilter CreateInstance()
    {
        return new ScalingTransform();
    }
}
