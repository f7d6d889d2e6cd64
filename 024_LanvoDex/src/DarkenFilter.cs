/// <summary>
/// Darkens or lightens a colour's red, green and blue components by the filter's level.
/// </summary>
internal class DarkenFilter : ColorFilter
{
   /// <summary>
   /// Initializes a new instance of the DarkenFilter class without a level.
   /// </summary>
   public DarkenFilter()
   {
   }
   /// <summary>
   /// Initializes a new instance of the DarkenFilter class with the given level.
   /// </summary>
   /// <param name="level"></param>
   public DarkenFilter(FilterLevel level)
   {
      SetLevel(level);
   }
   /// <summary>
   /// Returns the colour with its red, green and blue components adjusted and its alpha kept.
   /// </summary>
   /// <param name="color"></param>
   /// <returns></returns>
   public override ColorValue Apply(ColorValue color)
   {
      return new ColorValue(color.GetAlpha(), Adjust(color.GetRed()), Adjust(color.GetGreen()), Adjust(color.GetBlue()));
   }
   /// <summary>
   /// Adjusts a single component based on the filter's level.
   /// </summary>
   /// <param name="component"></param>
   /// <returns></returns>
   private int Adjust(int component)
   {
      double value = ColorComponent.ToUnit(component);
      double level = GetLevel().GetValue();
      if (level > 0.0)
      {
         // A positive level blends toward full intensity: level 0.25 turns 0.4 into 0.4*0.25+0.75
         // = 0.85, and level 1 leaves the component unchanged.
         value = value * level + (1.0 - level);
      }
      else
      {
         // A zero or negative level scales down: level -0.25 turns 0.4 into 0.3, level -1 gives 0,
         // and level 0 changes nothing.
         value *= 1.0 + level;
      }
      return ColorComponent.FromUnit(value);
   }
   /// <summary>
   /// Returns a new instance of the DarkenFilter class.
   /// </summary>
   /// <returns></returns>
   protected override ColorFilter Clone()
   {
      return new DarkenFilter();
   }
}
