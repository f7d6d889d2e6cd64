/// <summary>
/// Scales a colour's green component by the filter's level.
/// </summary>
internal class GreenScaleFilter : ColorFilter
{
   /// <summary>
   /// Returns the colour with its green component scaled and clamped.
   /// </summary>
   /// <param name="color"></param>
   /// <returns></returns>
   public override ColorValue Apply(ColorValue color)
   {
      // Green times the level is a double, and Clamp bounds it. For example, green 200 at level
      // 1.5 gives 300 before clamping.
      return new ColorValue(color.GetAlpha(), color.GetRed(), ColorMath.Clamp(color.GetGreen() * GetLevel().GetValue()), color.GetBlue());
   }
   /// <summary>
   /// Returns a new instance of the GreenScaleFilter class.
   /// </summary>
   /// <returns></returns>
   protected override ColorFilter Clone()
   {
      return new GreenScaleFilter();
   }
}
