/*
 * Paints a table cell's background as a solid fill or as a GDI+ hatch pattern, chosen by the
 * cell's TextureStyle. The cell method first settles the background color. Each hatch case then
 * builds a short-lived brush and fills the bounds on the surface returned by ᜐ(). The solid case
 * instead goes through the color-and-rectangle overload, which may hand the fill to ᜍ().
 */
using WelriTec;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class spr᪼ : RendererBase, IDisposable
{
    private void ᜀ(TableCell cell, Color backColor, Color foreColor, RectangleF bounds)
    {
        // An empty background color gets a fallback from ᜦ.ᜀ on the foreground: black when it
        // returns false, white when it returns true. This gives the hatch brushes two real colors
        // to work with.
        if (backColor.IsEmpty)
        {
            if (!ᜦ.ᜀ(foreColor))
            {
                backColor = Color.Black;
            }
            else
            {
                backColor = Color.White;
            }
        }

        // Styles with no case here, and TextureDarkCross, leave the bounds unpainted.
        switch (cell.TextureStyle)
        {
        case TextureStyle.TextureSolid:
            this.ᜀ(backColor, bounds);
            break;

        case TextureStyle.TextureDarkHorizontal:
            // HatchBrush takes the pattern color first, so the lines are drawn in backColor over a
            // foreColor ground. The using block disposes each brush right after its single fill.
            using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.DarkHorizontal, backColor, foreColor)) { this.ᜐ().FillRectangle(hatchBrush, bounds); }
            break;

        case TextureStyle.TextureDarkVertical:
            using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.DarkVertical, backColor, foreColor)) { this.ᜐ().FillRectangle(hatchBrush, bounds); }
            break;

        case TextureStyle.TextureDarkDiagonalDown:
            using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.DarkDownwardDiagonal, backColor, foreColor)) { this.ᜐ().FillRectangle(hatchBrush, bounds); }
            break;

        case TextureStyle.TextureDarkDiagonalUp:
            using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.DarkUpwardDiagonal, backColor, foreColor)) { this.ᜐ().FillRectangle(hatchBrush, bounds); }
            break;

        case TextureStyle.TextureDarkCross:
            break;

        case TextureStyle.TextureDarkDiagonalCross:
            using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.DiagonalCross, backColor, foreColor)) { this.ᜐ().FillRectangle(hatchBrush, bounds); }
            break;

        case TextureStyle.TextureHorizontal:
            using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.LightHorizontal, backColor, foreColor)) { this.ᜐ().FillRectangle(hatchBrush, bounds); }
            break;

        case TextureStyle.TextureVertical:
            using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.LightVertical, backColor, foreColor)) { this.ᜐ().FillRectangle(hatchBrush, bounds); }
            break;

        case TextureStyle.TextureDiagonalDown:
            using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.LightDownwardDiagonal, backColor, foreColor)) { this.ᜐ().FillRectangle(hatchBrush, bounds); }
            break;

        case TextureStyle.TextureDiagonalUp:
            using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.LightUpwardDiagonal, backColor, foreColor)) { this.ᜐ().FillRectangle(hatchBrush, bounds); }
            break;

        case TextureStyle.TextureCross:
            using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.Cross, backColor, foreColor)) { this.ᜐ().FillRectangle(hatchBrush, bounds); }
            break;

        case TextureStyle.TextureDiagonalCross:
            using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.DiagonalCross, backColor, foreColor)) { this.ᜐ().FillRectangle(hatchBrush, bounds); }
            break;
        }
    }

    private void ᜀ(Color color, RectangleF bounds)
    {
        // RectangleF.IsEmpty is true for zero or negative width or height, so nothing is drawn or
        // delegated.
        if (bounds.IsEmpty)
        {
            return;
        }
        // When byr() is true the fill goes to ᜍ() and no brush is created.
        if (this.byr())
        {
            this.ᜍ().ᜀ(color, bounds);
            return;
        }
        // The brush from ᜀ(color) is disposed once the rectangle is filled.
        using (SolidBrush solidBrush = this.ᜀ(color))
        {
            this.ᜐ().FillRectangle(solidBrush, bounds);
        }
    }
}
