/// <summary>
/// Style holder built on EffectRendererBase, which receives the theme resolver through the
/// constructor. Paragraph, Props and Order start as fresh instances, so they stay non-null until a
/// setter stores null. set_Fallback writes the field that Order returns, and no set_Order exists.
/// </summary>
class TextRunStyle
    : EffectRendererBase
{
    private Angle _paragraph = new Angle();

    private ScaledValue _props = new ScaledValue();

    private ScaledValue _order = new ScaledValue();

    public TextRunStyle(ThemeResolver theme)
        : base(theme)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Angle Paragraph()
    {
        return _paragraph;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Paragraph(Angle value)
    {
        _paragraph = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ScaledValue Props()
    {
        return _props;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Props(ScaledValue value)
    {
        _props = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ScaledValue Order()
    {
        return _order;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Fallback(ScaledValue value)
    {
        _order = value;
    }
}
