/// <summary>
/// Color modifier with a thickness starting at 0.0. Clone gets a fresh object from the subclass's
/// CreateInstance and gives it this thickness, so subclasses need not copy it.
/// </summary>
internal abstract class ThickPathBase : RenderStepBase, ColorModifier
{
    private ScaledValue thickness = new ScaledValue(0.0);
    
    public ScaledValue  GetThickness()
    {
        return thickness;
    }
    
    public void  SetThickness(ScaledValue  value)
    {
        thickness = value;
    }

    public override ColorModifier  Clone()
    {
        ThickPathBase  copy = CreateInstance();
        copy.SetThickness(GetThickness());

        return copy;
    }

    protected abstract ThickPathBase CreateInstance();
}
