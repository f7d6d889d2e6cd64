/// <summary>
/// Turns a colour's hue half a turn.
/// </summary>
internal class IterativeFilter : ColorTransform
{
   /// <summary>
   /// Returns the colour with its hue moved by one half, wrapped into range.
   /// </summary>
   /// <param name="color"></param>
   /// <returns></returns>
   public override ColorValue Apply(ColorValue color)
   {
      HsbColor hsb = new HsbColor(color);
      double num = hsb.GetHue() + 0.5;
      double num2 = num;
      // Subtracting one wraps the shifted hue, so 0.7 becomes 1.2 and then 0.2. Only values above
      // 1.0 wrap, so 1.0 is kept.
      if (num2 > 1.0)
      {
         num2 = num2 - 1.0;
      }
      hsb.SetHue(num2);
      return hsb.ToColor();
   }
   /// <summary>
   /// Returns a new instance of the IterativeFilter class.
   /// </summary>
   public override TransformBase Copy()
   {
      return new IterativeFilter();
   }
}
