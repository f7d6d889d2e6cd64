using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
    private void DrawTextureCell(TableCell cell, Color foreColor, Color backColor, RectangleF bounds)
    {
        // An empty pattern colour is replaced by one that contrasts with the background, so the
        // hatch stays visible: white over dark, black over light.
        if (foreColor.IsEmpty)
        {
            if (Measurer.IsDarkColor(backColor))
                foreColor = Color.White;
            else
                foreColor = Color.Black;
        }
        TextureStyle textureStyle = cell.TextureStyle;
        // Solid fills go through FillSolidRectangle rather than a hatch brush, so they get its
        // empty-area check and the external renderer path.
        if (textureStyle == TextureStyle.TextureSolid)
        {
            FillSolidRectangle(foreColor, bounds);
            return;
        }
        // Any style not listed here leaves the cell unpainted.
        switch (textureStyle)
        {
            case TextureStyle.TextureDarkHorizontal:
                // In each hatch brush, foreColor draws the pattern lines and backColor fills the
                // gaps between them.
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.Horizontal, foreColor, backColor), bounds);
                return;
            case TextureStyle.TextureDarkVertical:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.DarkVertical, foreColor, backColor), bounds);
                return;
            case TextureStyle.TextureDarkDiagonalDown:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.DarkDownwardDiagonal, foreColor, backColor), bounds);
                return;
            case TextureStyle.TextureDarkDiagonalUp:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.DarkUpwardDiagonal, foreColor, backColor), bounds);
                return;
            case TextureStyle.TextureDarkCross:
                return;
            case TextureStyle.TextureDarkDiagonalCross:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.DiagonalCross, foreColor, backColor), bounds);
                return;
            case TextureStyle.TextureHorizontal:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.LightHorizontal, foreColor, backColor), bounds);
                return;
            case TextureStyle.TextureVertical:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.LightVertical, foreColor, backColor), bounds);
                return;
            case TextureStyle.TextureDiagonalDown:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.LightDownwardDiagonal, foreColor, backColor), bounds);
                return;
            case TextureStyle.TextureDiagonalUp:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.LightUpwardDiagonal, foreColor, backColor), bounds);
                return;
            case TextureStyle.TextureCross:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.Cross, foreColor, backColor), bounds);
                return;
            case TextureStyle.TextureDiagonalCross:
                GetGraphics().FillRectangle(new HatchBrush(HatchStyle.DiagonalCross, foreColor, backColor), bounds);
                return;
        }
    }

    private void FillSolidRectangle(Color color, RectangleF bounds)
    {
        // RectangleF.IsEmpty is true when width or height is zero or less, so nothing is drawn for
        // zero-size cells.
        if (bounds.IsEmpty)
            return;
        // The external renderer takes the colour directly. The GDI+ path creates a brush and
        // disposes it after the single fill.
        if (!UsesExternalRenderer())
            using (SolidBrush solidBrush = CreateBrush(color))
                GetGraphics().FillRectangle(solidBrush, bounds);
        else
            GetExternalRenderer().FillRectangle(color, bounds);
    }
}
