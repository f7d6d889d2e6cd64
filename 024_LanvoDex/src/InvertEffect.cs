    /// <summary>
    /// Replaces red, green and blue of a stop with 255 minus each value (red 55 becomes 200),
    /// keeping alpha unchanged.
    /// </summary>
    internal class InvertEffect : EffectBase, IEffect
    {
 public override GradientStop Apply(GradientStop stop)
 {
     return new GradientStop(stop.GetAlpha(),
       255 - stop.GetRed(),
       255 - stop.GetGreen(),
       255 - stop.GetBlue());
 }
 public override IEffect Clone()
 {
     return new InvertEffect();
 }
    }
