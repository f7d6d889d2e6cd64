/// <summary>
/// Rotates a colour's hue half a turn on a 0–1 scale, wrapping above 1. For example, 0.7 becomes
/// 0.2.
/// </summary>
internal class RoundingFilter : ColorFilter
{
   public override Color Round(Color color)
   {
      HslColor hsl = new HslColor(color);
      double hue = hsl.Hue() + 0.5;
      if (hue > 1.0)
      {
         hue -= 1.0;
      }
      hsl.SetHue(hue);
      return hsl.ToColor();
   }

   public override FilterBase CreatePrototype()
   {
      return new RoundingFilter();
   }
}
