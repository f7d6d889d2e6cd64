/// <summary>
/// Scales a color's brightness by the filter parameter's value through a PixelBuffer, then rebuilds
/// the color with its original alpha; Clone returns a new instance built without arguments.
/// </summary>
internal class BrightnessFilter : ColorFilter
{
   public override ArgbColor Apply  (ArgbColor color)
   {
   PixelBuffer buffer=new PixelBuffer(color);
   buffer.SetBrightness(buffer.GetBrightness() * GetParameter().GetValue());
   return new ArgbColor(color.GetAlpha(),buffer.ToColor());
   }

   protected override ColorFilter Clone  ()
   {
   return new BrightnessFilter();
   }
}
