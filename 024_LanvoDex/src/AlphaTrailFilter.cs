/*
 * Sets a color's trail alpha from the filter parameter, keeping its format, lead alpha and color.
 */
using LanvoDex.Graphics;

internal class AlphaTrailFilter : ColorFilter
{

 public override ArgbColor Apply(ArgbColor A_0)
    {
      // Scaled the same way as the lead alpha: a parameter of 1.0 gives 255.
      return new ArgbColor(A_0.GetFormat(), A_0.GetLeadAlpha(), A_0.GetColor(), MathUtil.RoundToByte(255.0 *  GetParameter().GetValue()));
              
    }

    protected override ColorFilter Clone()
    {
       return new AlphaTrailFilter();
    }
}
