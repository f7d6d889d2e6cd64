/// <summary>
/// Carries an enabled flag, written through IsEnabled and read through Order, along with a ratio.
/// The resolver is passed on to the EffectRendererBase constructor.
/// </summary>
internal class ValueOption : EffectRendererBase
{
    private bool enabled;

    private double ratio;

    public ValueOption(ThemeResolver A_0) : base(A_0)
    {
    }

    public bool Order
    {
        get
        {
            return enabled;
        }
    }

    public bool IsEnabled
    {
        set
        {
            enabled = value;
        }
    }

    public double Ratio
    {
        get
        {
            return ratio;
        }
        set
        {
            ratio = value;
        }
    }
}
