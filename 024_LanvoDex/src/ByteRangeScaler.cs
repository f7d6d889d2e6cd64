/*
 * Replaces a color's third component with the adjustment parameter times 255, rounded, and copies
 * the other three components through.
 */
#region Using directives
using System.Web;
using System.Data;
using System.Drawing.Text;
using System.Drawing.Imaging;
#endregion
internal class ByteRangeScaler : ColorAdjustment
{
    public override ColorValue Apply(ColorValue color)
    {
        // The incoming third component is ignored, so a parameter of 1.0 gives 255.0 before
        // rounding.
        return new ColorValue(color.GetFirst(), color.GetSecond(), MathUtil.Round(255.0 * GetParameter().GetValue()), color.GetFourth());
    }
    protected override ColorAdjustment Clone()
    {
        return new ByteRangeScaler();
    }
}
