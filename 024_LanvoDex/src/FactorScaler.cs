/*
 * Multiplies a color's second component by the adjustment parameter and rounds the product,
 * copying the first, third and fourth components through.
 */
#region Using directives
using System.Web;
using System.Data;
using System.Drawing.Text;
using System.Drawing.Imaging;
#endregion
internal class FactorScaler : ColorAdjustment
{
    public override ColorValue Apply(ColorValue color)
    {
        while(true)
        {
            // The loop returns on its first pass; for example, a second component of 200 with
            // parameter 0.5 gives 100.0 before rounding.
            return new ColorValue(color.GetFirst(), MathUtil.Round(color.GetSecond() * GetParameter().GetValue()), color.GetThird(), color.GetFourth());
        }
    }
    protected override ColorAdjustment Clone()
    {
        while(true)
        {
            return new FactorScaler();
        }
    }
}
