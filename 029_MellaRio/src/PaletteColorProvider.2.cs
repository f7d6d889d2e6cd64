/*
 * Maps a 1-based index onto palette entries 8 to 63: 1 reads 8, 56 reads 63, and any other index
 * gives Color.Empty.
 */
using System.Drawing;

internal class PaletteColorProvider:IColorPalette{
   private ColorPalette2 palette;

   internal PaletteColorProvider(ColorPalette2 palette){
      this.palette = palette;
   }

   public Color GetColor(int index){
      if (index <= 0)
      {
          return Color.Empty;
      }
      if (index >= 57)
      {
          return Color.Empty;
      }
      return palette.GetColorByIndex(index + 7);
   }
}
