using System.Drawing.Drawing2D;
using System.Drawing;
internal partial class FontResolver : DocumentPaginator, System.IDisposable
{
  private void FillCellTexture(WelriTec.TableCell cell, Color foreColor, Color backColor, RectangleF bounds)
  {
    if(foreColor.IsEmpty)
    {
      // An empty pattern color becomes white when etl reports true for the background, otherwise
      // black, so a hatch always gets a definite foreground.
      foreColor = this.colorRules.etl(backColor) ? Color.White : Color.Black;
    }
    WelriTec.TextureStyle textureStyle = cell.TextureStyle;
    // A solid texture is painted entirely in the pattern color, not the background color, and goes
    // through FillSolidRectangle so an empty rectangle is skipped.
    if(textureStyle == WelriTec.TextureStyle.TextureSolid)
    {
      this.FillSolidRectangle(foreColor, bounds);
      return;
    }
    // Each hatch brush draws foreColor lines over backColor. Texture styles not listed here fall
    // through and paint nothing.
    switch(textureStyle)
    {
      case WelriTec.TextureStyle.TextureDarkHorizontal:
        this.eml().FillRectangle(new HatchBrush(HatchStyle.Horizontal, foreColor, backColor), bounds);
        return;
      case WelriTec.TextureStyle.TextureDarkVertical:
        this.eml().FillRectangle(new HatchBrush(HatchStyle.DarkVertical, foreColor, backColor), bounds);
        return;
      case WelriTec.TextureStyle.TextureDarkDiagonalDown:
        this.eml().FillRectangle(new HatchBrush(HatchStyle.DarkDownwardDiagonal, foreColor, backColor), bounds);
        return;
      case WelriTec.TextureStyle.TextureDarkDiagonalUp:
        this.eml().FillRectangle(new HatchBrush(HatchStyle.DarkUpwardDiagonal, foreColor, backColor), bounds);
        return;
      case WelriTec.TextureStyle.TextureDarkCross:
        return;
      case WelriTec.TextureStyle.TextureDarkDiagonalCross:
        this.eml().FillRectangle(new HatchBrush(HatchStyle.DiagonalCross, foreColor, backColor), bounds);
        return;
      case WelriTec.TextureStyle.TextureHorizontal:
        this.eml().FillRectangle(new HatchBrush(HatchStyle.LightHorizontal, foreColor, backColor), bounds);
        return;
      case WelriTec.TextureStyle.TextureVertical:
        this.eml().FillRectangle(new HatchBrush(HatchStyle.LightVertical, foreColor, backColor), bounds);
        return;
      case WelriTec.TextureStyle.TextureDiagonalDown:
        this.eml().FillRectangle(new HatchBrush(HatchStyle.LightDownwardDiagonal, foreColor, backColor), bounds);
        return;
      case WelriTec.TextureStyle.TextureDiagonalUp:
        this.eml().FillRectangle(new HatchBrush(HatchStyle.LightUpwardDiagonal, foreColor, backColor), bounds);
        return;
      case WelriTec.TextureStyle.TextureCross:
        this.eml().FillRectangle(new HatchBrush(HatchStyle.Cross, foreColor, backColor), bounds);
        return;
      case WelriTec.TextureStyle.TextureDiagonalCross:
        this.eml().FillRectangle(new HatchBrush(HatchStyle.DiagonalCross, foreColor, backColor), bounds);
        return;
    }
  }
  private void FillSolidRectangle(Color color, RectangleF bounds)
  {
    // An empty rectangle returns before any brush is created or any drawing call is made.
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
    // The brush is disposed as soon as this one rectangle is filled.
    using(SolidBrush solidBrush = this.CreateBrush(color))
    {
      this.eml().FillRectangle(solidBrush, bounds);
    }
  }
}
