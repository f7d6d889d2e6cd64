/*
 * Fills a table cell's rectangle with either a solid color or a GDI+ hatch pattern, chosen by the
 * cell's texture style. When no foreground color is given, black or white is picked from how dark
 * the background is. Solid fills go through FillSolidRectangle, which draws through the external
 * renderer when one is in use and otherwise on GetGraphics. Each hatch fill draws directly on
 * GetGraphics.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
    private void DrawTextureCell(TableCell cell, Color foreColor, Color backColor, RectangleF bounds)
    {
        // An empty foreColor means no pattern color was set, so a contrasting one is derived from
        // the background: a background that Measurer.IsDarkColor judges dark gets white lines, and
        // any other gets black.
        if (foreColor.IsEmpty)
        {
            if (Measurer.IsDarkColor(backColor))
                foreColor = Color.White;
            else
                foreColor = Color.Black;
        }
        TextureStyle textureStyle = cell.TextureStyle;
        // The solid style is handled before the switch because it needs no hatch brush and is the
        // only texture path that can reach the external renderer.
        if (textureStyle == TextureStyle.TextureSolid)
        {
            FillSolidRectangle(foreColor, bounds);
            return;
        }
        // Each hatch brush paints foreColor lines on a backColor ground, so the whole bounds is
        // covered, and its using block disposes the brush right after the single fill; style
        // values with no case here draw nothing.
        switch (textureStyle)
        {
            case TextureStyle.TextureDarkHorizontal:
                using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.Horizontal, foreColor, backColor)) GetGraphics().FillRectangle(hatchBrush, bounds);
                return;
            case TextureStyle.TextureDarkVertical:
                using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.DarkVertical, foreColor, backColor)) GetGraphics().FillRectangle(hatchBrush, bounds);
                return;
            case TextureStyle.TextureDarkDiagonalDown:
                using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.DarkDownwardDiagonal, foreColor, backColor)) GetGraphics().FillRectangle(hatchBrush, bounds);
                return;
            case TextureStyle.TextureDarkDiagonalUp:
                using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.DarkUpwardDiagonal, foreColor, backColor)) GetGraphics().FillRectangle(hatchBrush, bounds);
                return;
            case TextureStyle.TextureDarkCross:
                return;
            case TextureStyle.TextureDarkDiagonalCross:
                using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.DiagonalCross, foreColor, backColor)) GetGraphics().FillRectangle(hatchBrush, bounds);
                return;
            case TextureStyle.TextureHorizontal:
                using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.LightHorizontal, foreColor, backColor)) GetGraphics().FillRectangle(hatchBrush, bounds);
                return;
            case TextureStyle.TextureVertical:
                using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.LightVertical, foreColor, backColor)) GetGraphics().FillRectangle(hatchBrush, bounds);
                return;
            case TextureStyle.TextureDiagonalDown:
                using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.LightDownwardDiagonal, foreColor, backColor)) GetGraphics().FillRectangle(hatchBrush, bounds);
                return;
            case TextureStyle.TextureDiagonalUp:
                using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.LightUpwardDiagonal, foreColor, backColor)) GetGraphics().FillRectangle(hatchBrush, bounds);
                return;
            case TextureStyle.TextureCross:
                using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.Cross, foreColor, backColor)) GetGraphics().FillRectangle(hatchBrush, bounds);
                return;
            case TextureStyle.TextureDiagonalCross:
                using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.DiagonalCross, foreColor, backColor)) GetGraphics().FillRectangle(hatchBrush, bounds);
                return;
        }
    }

    private void FillSolidRectangle(Color color, RectangleF bounds)
    {
        // A rectangle with no area is skipped before any brush is created or any renderer is
        // called.
        if (bounds.IsEmpty)
            return;
        // The external renderer takes a plain color, while the GDI+ path builds a brush and
        // disposes it after the fill.
        if (!UsesExternalRenderer())
            using (SolidBrush solidBrush = CreateBrush(color))
                GetGraphics().FillRectangle(solidBrush, bounds);
        else
            GetExternalRenderer().FillRectangle(color, bounds);
    }
}
