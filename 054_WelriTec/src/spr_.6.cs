using WelriTec;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class spr᪼ : RendererBase, IDisposable
{
    /// <summary>
    /// Fills one table cell's bounds with its TextureStyle: solid styles go through the solid-fill
    /// overload, the others through a HatchBrush in backColor and foreColor.
    /// </summary>
    private void ᜀ(TableCell cell, Color backColor, Color foreColor, RectangleF bounds)
    {
        // With no back colour, black or white is picked from the result of ᜦ.ᜀ on foreColor.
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

        switch (cell.TextureStyle)
        {
        case TextureStyle.TextureSolid:
            // Solid fills use the overload below so that the alternate output path can take them.
            this.ᜀ(backColor, bounds);
            break;

        case TextureStyle.TextureDarkHorizontal:
            this.ᜐ().FillRectangle(new HatchBrush(HatchStyle.Horizontal, backColor, foreColor), bounds);
            break;

        case TextureStyle.TextureDarkVertical:
            this.ᜐ().FillRectangle(new HatchBrush(HatchStyle.DarkVertical, backColor, foreColor), bounds);
            break;

        case TextureStyle.TextureDarkDiagonalDown:
            this.ᜐ().FillRectangle(new HatchBrush(HatchStyle.DarkDownwardDiagonal, backColor, foreColor), bounds);
            break;

        case TextureStyle.TextureDarkDiagonalUp:
            this.ᜐ().FillRectangle(new HatchBrush(HatchStyle.DarkUpwardDiagonal, backColor, foreColor), bounds);
            break;

        // TextureDarkCross paints nothing, and unlisted styles fall through the switch with no
        // fill.
        case TextureStyle.TextureDarkCross:
            break;

        case TextureStyle.TextureDarkDiagonalCross:
            this.ᜐ().FillRectangle(new HatchBrush(HatchStyle.DiagonalCross, backColor, foreColor), bounds);
            break;

        case TextureStyle.TextureHorizontal:
            this.ᜐ().FillRectangle(new HatchBrush(HatchStyle.LightHorizontal, backColor, foreColor), bounds);
            break;

        case TextureStyle.TextureVertical:
            this.ᜐ().FillRectangle(new HatchBrush(HatchStyle.LightVertical, backColor, foreColor), bounds);
            break;

        case TextureStyle.TextureDiagonalDown:
            this.ᜐ().FillRectangle(new HatchBrush(HatchStyle.LightDownwardDiagonal, backColor, foreColor), bounds);
            break;

        case TextureStyle.TextureDiagonalUp:
            this.ᜐ().FillRectangle(new HatchBrush(HatchStyle.LightUpwardDiagonal, backColor, foreColor), bounds);
            break;

        case TextureStyle.TextureCross:
            this.ᜐ().FillRectangle(new HatchBrush(HatchStyle.Cross, backColor, foreColor), bounds);
            break;

        case TextureStyle.TextureDiagonalCross:
            this.ᜐ().FillRectangle(new HatchBrush(HatchStyle.DiagonalCross, backColor, foreColor), bounds);
            break;
        }
    }

    private void ᜀ(Color color, RectangleF bounds)
    {
        // An empty rectangle draws nothing, on either output path.
        if (bounds.IsEmpty)
        {
            return;
        }
        // When byr() is true, ᜍ() receives the colour and bounds and no GDI+ brush is made.
        if (this.byr())
        {
            this.ᜍ().ᜀ(color, bounds);
            return;
        }
        // The brush is disposed once the fill is done.
        using (SolidBrush solidBrush = this.ᜀ(color))
        {
            this.ᜐ().FillRectangle(solidBrush, bounds);
        }
    }
}
