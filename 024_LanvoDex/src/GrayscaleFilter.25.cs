/// <summary>
/// Replaces each channel with the weighted luma 0.299R+0.587G+0.114B, truncated by the int cast,
/// keeping alpha; pure red 255 gives 76.245, so 76.
/// </summary>
internal class GrayscaleFilter : PixelTransform
{      public override ArgbColor Apply  (ArgbColor color)
      {
      var t=0.299 * color.GetRed() + 0.587 * color.GetGreen() + 0.114 * color.GetBlue();
      return new ArgbColor(color.GetAlpha(),(int)t,(int)t,(int)t);
      }

      public override TransformBase Clone  ()
      {
      return new GrayscaleFilter();
      }
}
