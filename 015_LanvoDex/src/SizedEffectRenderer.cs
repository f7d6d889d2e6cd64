/// <summary>
/// Effect renderer that adds a settable width, initially a ScaledValue of 0.0, to the base
/// behavior.
/// </summary>
internal class SizedEffectRenderer : EffectRenderer
{
    private ScaledValue width = new ScaledValue(0.0);
    
    public SizedEffectRenderer(IThemeResolver  resolver)
        : base(resolver)
    {
    }
    
    public ScaledValue  GetWidth()
    {
        return width;
    }
    
    public void  SetWidth(ScaledValue  value)
    {
        width = value;
    }
}
