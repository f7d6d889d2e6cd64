/// <summary>
/// Stores width and height as scaled values for an effect renderer. Both start at zero, so reads
/// before any assignment never return null.
/// </summary>
internal class SizeSettings : EffectRenderer
{
    private ScaledValue width = new ScaledValue(0d);
    private ScaledValue height = new ScaledValue(0d);

    public SizeSettings(IThemeResolver resolver) : base(resolver)
    {
    }

    public ScaledValue Width
    {
        get
        {
            return width;
        }
        set
        {
            width = value;
        }
    }

    public ScaledValue Height
    {
        get
        {
            return height;
        }
        set
        {
            height = value;
        }
    }
}
