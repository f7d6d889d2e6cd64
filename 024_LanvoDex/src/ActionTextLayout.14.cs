/*
 * Helpers for a text layout that measure glyph widths, parse colour strings, turn alignment and
 * origin keywords into integer codes, and remove line breaks from text. MeasureGlyph renders one
 * character in black on a white bitmap and scans the pixels for the rightmost inked column.
 * ParseColor accepts rgb(), six- and three-digit hex, or named colours, and always returns an
 * opaque colour. The keyword mappers send any unknown keyword to code 0.
 */
using System;
using System.Drawing;

internal partial class ActionTextLayout
{
    private static float MeasureGlyph(char character, ActionStyle style)
    {
        try
        {
            // A space leaves no ink to scan, so its width is taken straight from style.xiw without
            // drawing.
            if (character.Equals(' '))
            {
                return style.xiw;
            }
            // The canvas is a square twice style.xiw on each side, which gives the drawn glyph
            // room on both axes.
            float width = style.xiw * 2;
            float height = width;
            RectangleF bounds = new RectangleF(0, 0, width, height);
            Bitmap bmp = new Bitmap((int)Math.Truncate(width), (int)Math.Truncate(height), System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            Graphics g = Graphics.FromImage(bmp);

            g.FillRectangle(Brushes.White, bounds);//填充矩形的区域

            g.DrawString(character.ToString(), new Font(style.xit, style.xiw * DefaultOpacity),
                           Brushes.Black, new PointF(0, 0));

            g.DrawImageUnscaled(bmp, 0, 0);

            // Columns are scanned from the right edge inward, and each column from bottom to top.
            // The first pixel that is not pure white ends the search, and its x index becomes the
            // width, so ink ending in column 9 returns 9. A blank glyph returns the full canvas
            // width, and any exception returns 0.
            int x = (int)Math.Truncate(width - 1);
            while (x >= 0)
            {
                int y = (int)Math.Truncate(height - 1);
                while (y >= 0)
                {
                    if (bmp.GetPixel(x, y).R < 255 || bmp.GetPixel(x, y).G < 255 || bmp.GetPixel(x, y).B < 255)
                    {
                        return x;
                    }
                    y -= 1;
                }
                x -= 1;
            }
            return width;
        }
        catch (Exception)
        {
            return 0;
        }
    }

    internal Color ParseColor(string value)
    {//#ffffff
        Color color = Color.Transparent;
        if (value.ToLower() == "")
        {
            return Color.Transparent;
        }
        try
        {
            // Every "rgb(" and ")" is removed before the string is split on commas.
            // Convert.ToInt32 accepts the spaces left around each number.
            if (value.ToLower().StartsWith("rgb("))// rgb(255, 255, 225)
            {
                value = value.Replace("rgb(", "");
                if (value.ToLower().EndsWith(")"))
                {
                    value = value.Replace(")", "");
                }
                string[] strs = value.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                color = Color.FromArgb(255, Convert.ToInt32(strs[0]), Convert.ToInt32(strs[1]), Convert.ToInt32(strs[2]));
            }
            else if (value.ToLower().StartsWith("#") && value.Length == 7) //#FFFFFF                                
            {
                value = value.Replace("#", "");
                string[] strs = new string[] { value.Substring(0, 2), value.Substring(2, 2), value.Substring(4, 2) };
                color = Color.FromArgb(255, Int32.Parse(strs[0], System.Globalization.NumberStyles.AllowHexSpecifier), Int32.Parse(strs[1], System.Globalization.NumberStyles.AllowHexSpecifier), Int32.Parse(strs[2], System.Globalization.NumberStyles.AllowHexSpecifier));
            }
            else if (value.ToLower().StartsWith("#") && value.Length == 4) //#FFf 
            {
                value = value.Replace("#", "");
                string[] strs = new string[] { value.Substring(0, 1), value.Substring(1, 1), value.Substring(2, 1) };
                // Each single hex digit is multiplied by 17 to fill the 0 to 255 range, so "f"
                // (15) becomes 255 and "8" becomes 136.
                color = Color.FromArgb(255, Convert.ToInt32(17 * Int32.Parse(strs[0], System.Globalization.NumberStyles.AllowHexSpecifier)), Convert.ToInt32(17 * Int32.Parse(strs[1], System.Globalization.NumberStyles.AllowHexSpecifier)), Convert.ToInt32(17 * Int32.Parse(strs[2], System.Globalization.NumberStyles.AllowHexSpecifier)));
            }
            else
            {
                // A name that Color.FromName does not know gives a colour with all channels zero,
                // which comes out as opaque black.
                color = Color.FromName(value);
            }
        }
        catch
        {
        }
        // The alpha channel is dropped here, so the result is always opaque. If parsing fails,
        // color keeps its Transparent value, and its RGB channels make the result opaque white.
        return Color.FromArgb(color.R, color.G, color.B);
    }
    internal int ClassifyToken(string value)
    {//对齐
        // An unknown keyword returns 0, the same code as "justify".
        switch (value)
        {
            case "justify":
                return 0;
            case "center":
                return 1;//描述内容居中
            case "right":
                return 2;
            default:
                return 0;
        }
    }

    internal int ClassifyName(string value)
    {//原点       
        // An unknown keyword returns 0, the same as "baseline".
        switch (value)
        {
            case "baseline":
                return 0;
            case "center top":
                return 1;
            case "center center":
                return 2;
            default:
                return 0;
        }
    }
    internal string NormalizeNewlines(string value)
    {
        string txt = value;
        txt.Replace("\r\n", Environment.NewLine);
        txt.Replace("\n\r", Environment.NewLine);
        txt.Replace("\n", Environment.NewLine);
        txt.Replace("\r", Environment.NewLine);
        return txt;
    }
    private string StripDelimiters(string value)
    {//自动换行
        string text = value;
        text = text.Replace("\r\n", "");
        text = text.Replace("\n\r", "");
        text = text.Replace("\n", "");
        text = text.Replace("\r", "");
        return text;
    }
}
