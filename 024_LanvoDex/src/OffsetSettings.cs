/// <summary>
/// Holds one FixedDecimal offset, zero by default, beside the EffectBase state built from the
/// resolver.
/// </summary>
internal class OffsetSettings : EffectBase
{
    private FixedDecimal offset = new FixedDecimal(0d);

    public OffsetSettings(IThemeResolver resolver) : base(resolver)
    {
    }

    public FixedDecimal Offset
    {
        get { return offset; }
        set { offset = value; }
    }
}
