/// <summary>
/// Turns a pixel gray by setting every color channel to a weighted sum of red, green and blue,
/// keeping alpha.
/// </summary>
internal class GrayscaleFilter : ColorFilter
{
   public override PixelColor ToGrayscale(PixelColor A_0)
   {
     // Green weighs most, so pure red 100 with no green or blue yields 29.9.
     double num = 0.299 * (double) A_0.GetRed() + 0.587 * (double) A_0.GetGreen() + 0.114 * (double) A_0.GetBlue();
     // The cast truncates, so 29.9 becomes 29 in all three channels.
     return new PixelColor(A_0.GetAlpha(), (int) num, (int) num, (int) num);
   }

   public override FilterBase CreateCopy()
   {
     return new GrayscaleFilter();
   }
}
