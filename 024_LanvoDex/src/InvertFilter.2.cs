/// 反转
internal class InvertFilter : RotatorBase, ExportOptions
{
    // Methods
    public override Color2 Apply(Color2 color)
    {
        //反转
        while (1 != 0)
        {
            // Each color channel c becomes 255 - c, so 0 maps to 255 and 200 maps to 55, while
            // alpha is kept.
            return new Color2(color.Alpha(), 255 - color.Red(), 255 - color.Green(), 255 - color.Blue());
        }

    }
    public override ExportOptions CreateCopy() { 
while(1!=0)
{
return new InvertFilter();}
}
}
