/*
 * Sets a color's lead alpha from the filter parameter, keeping its format, color and trail alpha.
 */
using LanvoDex.Graphics;

internal class AlphaLeadFilter : ColorFilter
{

 public override ArgbColor Apply(ArgbColor A_0)
    {
      // A parameter of 1.0 gives a lead alpha of 255.
      return new ArgbColor(A_0.GetFormat(), MathUtil.RoundToByte(255.0 *  GetParameter().GetValue()), A_0.GetColor(), A_0.GetTrailAlpha());
               
    }

    protected override ColorFilter Clone()
    {
       return new AlphaLeadFilter();
    }

}
