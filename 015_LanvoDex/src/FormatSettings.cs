/// <summary>
/// Carries a color scheme for an effect renderer. Unlike in ChartData, Format stays null until it
/// is assigned.
/// </summary>
internal class FormatSettings : EffectRenderer
{
    private IColorScheme format;

    public FormatSettings(IThemeResolver resolver) : base(resolver)
    {
    }

    public IColorScheme Format
    {
        get
        {
            return format;
        }
        set
        {
            format = value;
        }
    }
}
