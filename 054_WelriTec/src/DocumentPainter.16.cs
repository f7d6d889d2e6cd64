/*
 * Fills a rectangle on Canvas with a texture, either for a style and colour pair passed in or for
 * a table cell's own TextureStyle and CellFormat colours. A style whose text form contains a
 * percent sign is turned into a number and painted as one solid colour blended from the fore and
 * back colours. Other styles become a solid fill or a GDI+ HatchBrush fill. When the fore colour
 * is empty, it becomes white if the back colour is in ExcludedColors and black otherwise.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;

internal partial class DocumentPainter : DocumentLayouter, IDisposable
{
    /// <summary>
    /// Returns true only when the cell's owner's owner is a Table with IsTextBox set and a
    /// TextBoxFormat whose FillEfects.Picture is not null. Each step of that chain is tested in
    /// turn and returns false on the first null or mismatch.
    /// </summary>
    internal bool IsPictureTextBoxCell(TableCell cell)
    {
        if (cell.Owner == null)
        {
            return false;
        }
        if (cell.Owner.Owner == null)
        {
            return false;
        }
        // The type test comes before the casts below, so those casts cannot throw
        // InvalidCastException.
        if (!(cell.Owner.Owner is Table))
        {
            return false;
        }
        if (!((Table)cell.Owner.Owner).IsTextBox)
        {
            return false;
        }
        if (((Table)cell.Owner.Owner).TextBoxFormat == null)
        {
            return false;
        }
        if (((Table)cell.Owner.Owner).TextBoxFormat.FillEfects.Picture == null)
        {
            return false;
        }
        return true;
    }

    internal void PaintTexture(TextureStyle style, Color foreColor, Color backColor, RectangleF bounds)
    {
        // Percentage styles are recognised only by their text form, not by comparing enum values.
        if (style.ToString().Contains("%"))
        {
            // Removing '%', '_' and 'u' must leave only a number; float.Parse throws if anything
            // else is left.
            string text = style.ToString().Replace("%", "").Replace("_", "")
                .Replace("u", "");
            float num = float.Parse(text);
            Color color = BlendColors(foreColor, backColor, num);
            // A percentage style draws one flat blended colour with no hatch pattern and returns
            // without reaching PaintTextureStyle.
            Canvas.FillRectangle(new SolidBrush(color), bounds);
        }
        else
        {
            PaintTextureStyle(style, foreColor, backColor, bounds);
        }
    }

    internal void PaintCellTexture(TableCell cell, RectangleF bounds)
    {
        // Unlike PaintTexture there is no else here, so the hatch or solid pass below always runs
        // after a percentage fill.
        if (cell.TextureStyle.ToString().Contains("%"))
        {
            string text = cell.TextureStyle.ToString().Replace("%", "").Replace("_", "")
                .Replace("u", "");
            float num = float.Parse(text);
            Canvas.FillRectangle(new SolidBrush(BlendCellColors(cell, num)), bounds);
        }
        // For a percentage style this pass paints only if that style also equals TextureSolid or
        // one of the switch cases in PaintCellTextureStyle.
        PaintCellTextureStyle(cell, cell.CellFormat.ForeColor, cell.CellFormat.BackColor, bounds);
    }

    /// <summary>
    /// Blends each RGB channel on its own and builds an opaque colour; the alpha of both inputs is
    /// dropped.
    /// </summary>
    private Color BlendColors(Color foreColor, Color backColor, float percent)
    {
        int red = BlendChannelWithEmpty(foreColor.R, backColor.R, percent, foreColor.IsEmpty, backColor.IsEmpty);
        int green = BlendChannelWithEmpty(foreColor.G, backColor.G, percent, foreColor.IsEmpty, backColor.IsEmpty);
        int blue = BlendChannelWithEmpty(foreColor.B, backColor.B, percent, foreColor.IsEmpty, backColor.IsEmpty);
        // Color.FromArgb throws ArgumentException if a channel falls outside 0–255, which can
        // happen when percent is below 0 or above 100.
        return Color.FromArgb(red, green, blue);
    }

    /// <summary>
    /// Reads both colours from cell.CellFormat and blends them through BlendChannel, one channel at
    /// a time.
    /// </summary>
    private Color BlendCellColors(TableCell cell, float percent)
    {
        int red = BlendChannel(cell.CellFormat.ForeColor.R, cell.CellFormat.BackColor.R, percent);
        int green = BlendChannel(cell.CellFormat.ForeColor.G, cell.CellFormat.BackColor.G, percent);
        int blue = BlendChannel(cell.CellFormat.ForeColor.B, cell.CellFormat.BackColor.B, percent);
        return Color.FromArgb(red, green, blue);
    }

    /// <summary>
    /// Uses the same branch order and formulas as BlendChannel; percent is on a 0–100 scale.
    /// </summary>
    private int BlendChannelWithEmpty(int foreChannel, int backChannel, float percent, bool foreEmpty, bool backEmpty)
    {
        int num;
        // Two zero channels count as white fading with percent: at 25 percent, 255 × 0.75 =
        // 191.25, which rounds to 191.
        if (foreChannel == 0 && backChannel == 0)
        {
            num = (int)Math.Round(255f * (1f - percent / 100f));
            return num;
        }
        // A zero fore channel only scales the back channel down: back 200 at 25 percent gives 200
        // × 0.75 = 150.
        if (foreChannel == 0)
        {
            num = (int)Math.Round(backChannel * (1f - percent / 100f));
            return num;
        }
        // Two full channels stay at 255 whatever the percent.
        if (foreChannel == 255 && backChannel == 255)
        {
            num = foreChannel;
            return num;
        }
        // Fore 255 over a zero back channel scales up from zero: 40 percent gives 102.
        if (foreChannel == 255 && backChannel == 0)
        {
            num = (int)Math.Round(255f * (percent / 100f));
            return num;
        }
        if (foreChannel == 255)
        {
            // Fore 255 over back 100 at 50 percent gives 100 + Math.Round(127.5) − 50; Math.Round
            // rounds the half to even, giving 128, so the result is 178.
            num = backChannel + (int)Math.Round(255f * (percent / 100f)) - (int)Math.Round(backChannel * (percent / 100f));
            return num;
        }
        if (backChannel == 0)
        {
            num = (int)Math.Round(foreChannel * (percent / 100f));
            return num;
        }
        // This is back × (1 − p) + fore × p with each product rounded on its own: fore 100, back
        // 200 at 30 percent gives 200 + 30 − 60 = 170.
        return backChannel + (int)Math.Round(foreChannel * (percent / 100f)) - (int)Math.Round(backChannel * (percent / 100f));
    }

    /// <summary>
    /// Takes the same branches as BlendChannelWithEmpty, so both methods give equal results for
    /// equal channels and percent.
    /// </summary>
    private int BlendChannel(int foreChannel, int backChannel, float percent)
    {
        int num;
        if (foreChannel == 0 && backChannel == 0)
        {
            num = (int)Math.Round(255f * (1f - percent / 100f));
            return num;
        }
        if (foreChannel == 0)
        {
            num = (int)Math.Round(backChannel * (1f - percent / 100f));
            return num;
        }
        if (foreChannel == 255 && backChannel == 255)
        {
            num = foreChannel;
            return num;
        }
        if (foreChannel == 255 && backChannel == 0)
        {
            num = (int)Math.Round(255f * (percent / 100f));
            return num;
        }
        if (foreChannel == 255)
        {
            num = backChannel + (int)Math.Round(255f * (percent / 100f)) - (int)Math.Round(backChannel * (percent / 100f));
            return num;
        }
        if (backChannel == 0)
        {
            num = (int)Math.Round(foreChannel * (percent / 100f));
            return num;
        }
        return backChannel + (int)Math.Round(foreChannel * (percent / 100f)) - (int)Math.Round(backChannel * (percent / 100f));
    }

    /// <summary>
    /// An empty fore colour is replaced before any brush is made, so a hatch never uses Color.Empty
    /// as its foreground.
    /// </summary>
    private void PaintTextureStyle(TextureStyle style, Color foreColor, Color backColor, RectangleF bounds)
    {
        if (foreColor.IsEmpty)
        {
            // The fore colour is chosen against the back colour: white when the back colour is in
            // ExcludedColors, black otherwise.
            if (ExcludedColors.Contains(backColor))
            {
                foreColor = Color.White;
            }
            else
            {
                foreColor = Color.Black;
            }
        }
        // A solid style fills with the fore colour alone; the back colour is not used.
        if (style == TextureStyle.TextureSolid)
        {
            Canvas.FillRectangle(new SolidBrush(foreColor), bounds);
            return;
        }
        // A style not listed here matches no case and leaves bounds unpainted.
        switch (style)
        {
            case TextureStyle.TextureDarkHorizontal:
                // The dark horizontal style maps to HatchStyle.Horizontal, not to a Dark hatch.
                Canvas.FillRectangle(new HatchBrush(HatchStyle.Horizontal, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureDarkVertical:
                Canvas.FillRectangle(new HatchBrush(HatchStyle.DarkVertical, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureDarkDiagonalDown:
                Canvas.FillRectangle(new HatchBrush(HatchStyle.DarkDownwardDiagonal, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureDarkDiagonalUp:
                Canvas.FillRectangle(new HatchBrush(HatchStyle.DarkUpwardDiagonal, foreColor, backColor), bounds);
                break;
            // Both the dark and the plain diagonal cross styles map to the same
            // HatchStyle.DiagonalCross.
            case TextureStyle.TextureDarkDiagonalCross:
                Canvas.FillRectangle(new HatchBrush(HatchStyle.DiagonalCross, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureHorizontal:
                Canvas.FillRectangle(new HatchBrush(HatchStyle.LightHorizontal, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureVertical:
                Canvas.FillRectangle(new HatchBrush(HatchStyle.LightVertical, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureDiagonalDown:
                Canvas.FillRectangle(new HatchBrush(HatchStyle.LightDownwardDiagonal, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureDiagonalUp:
                Canvas.FillRectangle(new HatchBrush(HatchStyle.LightUpwardDiagonal, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureCross:
                Canvas.FillRectangle(new HatchBrush(HatchStyle.Cross, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureDiagonalCross:
                Canvas.FillRectangle(new HatchBrush(HatchStyle.DiagonalCross, foreColor, backColor), bounds);
                break;
        }
    }

    /// <summary>
    /// Applies the same colour fallback and style-to-hatch mapping as PaintTextureStyle, but reads
    /// the style from cell.TextureStyle; the order of the cases does not change which brush is
    /// chosen.
    /// </summary>
    private void PaintCellTextureStyle(TableCell cell, Color foreColor, Color backColor, RectangleF bounds)
    {
        if (foreColor.IsEmpty)
        {
            if (ExcludedColors.Contains(backColor))
            {
                foreColor = Color.White;
            }
            else
            {
                foreColor = Color.Black;
            }
        }
        TextureStyle textureStyle = cell.TextureStyle;
        if (textureStyle == TextureStyle.TextureSolid)
        {
            Canvas.FillRectangle(new SolidBrush(foreColor), bounds);
            return;
        }
        // Styles with no case here, which include the percentage styles passed on by
        // PaintCellTexture, draw nothing in this pass.
        switch (textureStyle)
        {
            case TextureStyle.TextureDarkHorizontal:
                Canvas.FillRectangle(new HatchBrush(HatchStyle.Horizontal, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureDarkVertical:
                Canvas.FillRectangle(new HatchBrush(HatchStyle.DarkVertical, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureDarkDiagonalDown:
                Canvas.FillRectangle(new HatchBrush(HatchStyle.DarkDownwardDiagonal, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureDarkDiagonalUp:
                Canvas.FillRectangle(new HatchBrush(HatchStyle.DarkUpwardDiagonal, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureDarkDiagonalCross:
                Canvas.FillRectangle(new HatchBrush(HatchStyle.DiagonalCross, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureHorizontal:
                Canvas.FillRectangle(new HatchBrush(HatchStyle.LightHorizontal, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureVertical:
                Canvas.FillRectangle(new HatchBrush(HatchStyle.LightVertical, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureDiagonalDown:
                Canvas.FillRectangle(new HatchBrush(HatchStyle.LightDownwardDiagonal, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureCross:
                Canvas.FillRectangle(new HatchBrush(HatchStyle.Cross, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureDiagonalCross:
                Canvas.FillRectangle(new HatchBrush(HatchStyle.DiagonalCross, foreColor, backColor), bounds);
                break;
            case TextureStyle.TextureDiagonalUp:
                Canvas.FillRectangle(new HatchBrush(HatchStyle.LightUpwardDiagonal, foreColor, backColor), bounds);
                break;
        }
    }
}
