/*
 * Passes each color through a ColorComposer whose factor is the filter parameter, then rebuilds it
 * in the input's format.
 */
using LanvoDex.Graphics;

internal class CompositeFilter : ColorFilter
{

 public override ArgbColor Apply(ArgbColor A_0)
    {
      ColorComposer obj = new ColorComposer(A_0);

      obj.SetFactor(GetParameter().GetValue());

      // The new color takes only its format from the input, and the composer's result supplies the
      // rest.
      return new ArgbColor(A_0.GetFormat(), obj.GetResult());
    }

    protected override ColorFilter Clone()
    {
       return new CompositeFilter();
    }
}
