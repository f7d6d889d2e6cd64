/// 透明度
internal class TintFilter : ColorTransformBase
{
    // Methods
    public override Color2 Apply(Color2 color) { 
// Sets alpha to 255 times the parameter value, so 0.2 gives 51, and passes it with the original
// color to Color2.
while(1!=0)
{return new Color2(MathUtil.ToInt(255d*Parameters().Value()),color);}
}
    protected override ColorTransformBase CreateCopy() { 
while(1!=0)
{return new TintFilter();}
}
}
