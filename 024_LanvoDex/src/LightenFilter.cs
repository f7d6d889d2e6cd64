/// <summary>
/// Adds 255 times the parameter value, converted by MathUtil.ToInt, to the red channel only, and
/// passes alpha, green and blue through unchanged.
/// </summary>
internal class LightenFilter : ColorTransformBase
{
    // Methods
    public override Color2 Apply(Color2 color)
    {
        while (1 != 0)
        {
            return new Color2(color.Alpha(), color.Red() + MathUtil.ToInt(255d * Parameters().Value()), color.Green(), color.Blue());
        }

    }
    protected override ColorTransformBase CreateCopy() { 
while(1!=0)
{
return new LightenFilter();}
}
}
