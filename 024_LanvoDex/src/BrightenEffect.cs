    /// <summary>
    /// Adds 255 times the parameter value, rounded, to a stop's red channel (0.2 adds 51), leaving
    /// alpha, green and blue unchanged.
    /// </summary>
    internal class BrightenEffect : Transform2
    {
 public override GradientStop Apply(GradientStop stop)
 {
     return new GradientStop(stop.GetAlpha(),
      stop.GetRed()
      + AngleUtil.Round(255d * GetParameter().GetValue()),
      stop.GetGreen(), stop.GetBlue());
 }
 protected override Transform2 Clone()
 {
     return new BrightenEffect();
 }
    }
