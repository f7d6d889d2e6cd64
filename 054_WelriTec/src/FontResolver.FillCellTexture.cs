/*
 * Paints a table cell's background texture. FillCellTexture first settles the foreground color.
 * Solid textures go to FillSolidRectangle. Each hatch texture is drawn straight on eml() with a
 * HatchBrush built from a matching hatch pattern, the foreground color and the background color.
 * FillSolidRectangle skips empty bounds, then fills either through the PS renderer or through
 * eml().
 */
using System.Drawing.Drawing2D;
using System.Drawing;
internal partial class FontResolver : DocumentPaginator, System.IDisposable
{
  private void FillCellTexture(WelriTec.TableCell cell, Color foreColor, Color backColor, RectangleF bounds)
  {
    // An empty foreground is replaced by white or black, picked by colorRules.etl on the
    // background color, so the pattern always has a concrete line color.
    if(foreColor.IsEmpty)
    {
      foreColor = this.colorRules.etl(backColor) ? Color.White : Color.Black;
    }
    WelriTec.TextureStyle textureStyle = cell.TextureStyle;
    // A solid fill uses only the foreground color and ignores backColor. It goes through
    // FillSolidRectangle, so the empty-bounds check and PS conversion apply here but not to the
    // hatch cases below.
    if(textureStyle == WelriTec.TextureStyle.TextureSolid)
    {
      this.FillSolidRectangle(foreColor, bounds);
      return;
    }
    // In each case the foreground color draws the hatch lines over the background color. A style
    // not listed here falls out of the switch and draws nothing.
    switch(textureStyle)
    {
      case WelriTec.TextureStyle.TextureDarkHorizontal:
        // The using block disposes the brush right after the single fill.
        using(HatchBrush hatchBrush = new HatchBrush(HatchStyle.DarkHorizontal, foreColor, backColor)) this.eml().FillRectangle(hatchBrush, bounds);
        return;
      case WelriTec.TextureStyle.TextureDarkVertical:
        using(HatchBrush hatchBrush = new HatchBrush(HatchStyle.DarkVertical, foreColor, backColor)) this.eml().FillRectangle(hatchBrush, bounds);
        return;
      case WelriTec.TextureStyle.TextureDarkDiagonalDown:
        using(HatchBrush hatchBrush = new HatchBrush(HatchStyle.DarkDownwardDiagonal, foreColor, backColor)) this.eml().FillRectangle(hatchBrush, bounds);
        return;
      case WelriTec.TextureStyle.TextureDarkDiagonalUp:
        using(HatchBrush hatchBrush = new HatchBrush(HatchStyle.DarkUpwardDiagonal, foreColor, backColor)) this.eml().FillRectangle(hatchBrush, bounds);
        return;
      case WelriTec.TextureStyle.TextureDarkCross:
        using(HatchBrush hatchBrush = new HatchBrush(HatchStyle.Cross, foreColor, backColor)) this.eml().FillRectangle(hatchBrush, bounds);
        return;
      case WelriTec.TextureStyle.TextureDarkDiagonalCross:
        using(HatchBrush hatchBrush = new HatchBrush(HatchStyle.DiagonalCross, foreColor, backColor)) this.eml().FillRectangle(hatchBrush, bounds);
        return;
      case WelriTec.TextureStyle.TextureHorizontal:
        using(HatchBrush hatchBrush = new HatchBrush(HatchStyle.LightHorizontal, foreColor, backColor)) this.eml().FillRectangle(hatchBrush, bounds);
        return;
      case WelriTec.TextureStyle.TextureVertical:
        using(HatchBrush hatchBrush = new HatchBrush(HatchStyle.LightVertical, foreColor, backColor)) this.eml().FillRectangle(hatchBrush, bounds);
        return;
      case WelriTec.TextureStyle.TextureDiagonalDown:
        using(HatchBrush hatchBrush = new HatchBrush(HatchStyle.LightDownwardDiagonal, foreColor, backColor)) this.eml().FillRectangle(hatchBrush, bounds);
        return;
      case WelriTec.TextureStyle.TextureDiagonalUp:
        using(HatchBrush hatchBrush = new HatchBrush(HatchStyle.LightUpwardDiagonal, foreColor, backColor)) this.eml().FillRectangle(hatchBrush, bounds);
        return;
      case WelriTec.TextureStyle.TextureCross:
        using(HatchBrush hatchBrush = new HatchBrush(HatchStyle.Cross, foreColor, backColor)) this.eml().FillRectangle(hatchBrush, bounds);
        return;
      case WelriTec.TextureStyle.TextureDiagonalCross:
        using(HatchBrush hatchBrush = new HatchBrush(HatchStyle.DiagonalCross, foreColor, backColor)) this.eml().FillRectangle(hatchBrush, bounds);
        return;
    }
  }
  private void FillSolidRectangle(Color color, RectangleF bounds)
  {
    // Bounds with no area are skipped before any brush or renderer call.
    if(bounds.IsEmpty)
    {
      return;
    }
    // With PS conversion on, the fill goes to GetPsRenderer().FillRectangle instead of eml(), and no brush is created.
    if(this.GetUsePsConversion())
    {
      this.GetPsRenderer().FillRectangle(color, bounds);
      return;
    }
    // The brush from CreateBrush is disposed once the fill is done.
    using(SolidBrush solidBrush = this.CreateBrush(color))
    {
      this.eml().FillRectangle(solidBrush, bounds);
    }
  }
}
