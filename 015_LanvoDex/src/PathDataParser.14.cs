/*
 * Helpers for a text path parser: measure a glyph's rendered width by drawing it on an off-screen
 * bitmap and scanning for ink, turn color strings into opaque colors, map alignment words to small
 * integer codes, and remove or convert line-break tags. The methods share no state and need no
 * call order. Each works only from its arguments, plus the font settings and DefaultScale when
 * measuring.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;

internal partial class PathDataParser
{
    /// <summary>
    /// Draws the glyph in black on a white square twice the font size wide, then scans columns
    /// right to left and rows bottom to top. It returns the column index of the first non-white
    /// pixel, so with FontSize 10 the 20x20 bitmap is scanned from column 19 down. A blank render
    /// returns the full width, and any exception returns 0.
    /// </summary>
    private static float MeasureGlyphWidth(char glyph, TextState2 state)
    {
        try
        {
            // A space leaves no ink to find, so its width is taken as the font size.
            if (glyph == ' ')
            {
                return state.FontSize;
            }

            float width, height;
            width = state.FontSize * 2;
            height = width;
            RectangleF bounds = new RectangleF(0, 0, width, height);
            Bitmap bitmap = new Bitmap((int)Math.Truncate(width), (int)Math.Truncate(height), PixelFormat.Format24bppRgb);
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.FillRectangle(Brushes.White, bounds);

            graphics.DrawString(glyph.ToString(), new Font(state.FontName, state.FontSize * DefaultScale), Brushes.Black, new PointF(0, 0));
            graphics.DrawImageUnscaled(bitmap, 0, 0);
            for (int i = (int)Math.Truncate(width - 1) ; i >= 0 ; i--)
            {
                for (int j = (int)Math.Truncate(height - 1) ; j >= 0 ; j--)
                {
                    Color pixel = bitmap.GetPixel(i, j);
                    // Any channel below 255 counts as ink, which includes antialiased edge pixels.
                    if (pixel.R < 0xff || pixel.G < 0xff || pixel.B < 0xff)
                    {
                        return i;
                    }
                }
            }

            return width;
        }
        catch (Exception)
        {
            return 0;
        }
    }

    // Gets the Color from a color string: a comma separated list, a hex value or a color name.
    internal Color ParseColor(string colorText)
    {
        // Starts as Transparent, whose color channels are 255, so a parse failure ends as opaque
        // white once alpha is dropped; only the text "null" returns Transparent with its alpha
        // kept.
        Color retcol = Color.Transparent;

        if (colorText.ToLower() == "null")
        {
            return Color.Transparent;
        }
        try
        {
            // For "x255,128,0" the lowercase x is removed and the rest is split into decimal red,
            // green and blue; values outside 0..255 make FromArgb throw.
            if (colorText.ToLower().StartsWith("x"))
            {
                colorText = colorText.Replace("x", "");
                if (colorText.ToLower().EndsWith(","))
                {
                    colorText = colorText.Replace(",", "");
                }
                string[] parts = colorText.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                retcol = Color.FromArgb(255, Convert.ToInt32(parts[0]), Convert.ToInt32(parts[1]), Convert.ToInt32(parts[2]));
            }
            else if (colorText.ToLower().StartsWith("#") && colorText.Length == 7)
            {
                colorText = colorText.Replace("#", "");
                string[] cols = new string[3];
                cols[0] = colorText.Substring(0, 2);
                cols[1] = colorText.Substring(2, 2);
                cols[2] = colorText.Substring(4, 2);

                // "#FF8000" gives red 255, green 128, blue 0.
                retcol = Color.FromArgb(255, int.Parse(cols[0], NumberStyles.AllowHexSpecifier), int.Parse(cols[1], NumberStyles.AllowHexSpecifier), int.Parse(cols[2], NumberStyles.AllowHexSpecifier));
            }
            else if (colorText.ToLower().StartsWith("#") && colorText.Length == 4)
            {
                colorText = colorText.Replace("#", "");
                string[] cols = new string[3];
                cols[0] = colorText.Substring(0, 1);
                cols[1] = colorText.Substring(1, 1);
                cols[2] = colorText.Substring(2, 1);

                // Each single hex digit is multiplied by 15, so "#F80" gives 225, 120, 0.
                retcol = Color.FromArgb(
                255,
                15 * int.Parse(cols[0], NumberStyles.AllowHexSpecifier),
                15 * int.Parse(cols[1], NumberStyles.AllowHexSpecifier),
                15 * int.Parse(cols[2], NumberStyles.AllowHexSpecifier)
                );
            }
            else
            {
                // Names are matched by Color.FromName; an unknown name yields a color whose
                // channels are all zero.
                retcol = Color.FromName(colorText);
            }
        }
        catch
        { // will only be here if wasn't made correctly.

        }

        // remove transparency.
        return Color.FromArgb(retcol.R, retcol.G, retcol.B);
    }


    /// <summary>
    /// Exact, case-sensitive match: "center" gives 1, "right" gives 2, and anything else, null
    /// included, gives 0.
    /// </summary>
    internal int ParseOptionCode(string value)
    {
        if (value == "center")
        {
            return 1;
        }
        else if (value == "right")
        {
            return 2;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Same scheme as ParseOptionCode, but "bottom" gives 2.
    /// </summary>
    internal int ParseStyleCode(string value)
    {
        if (value == "center")
        {
            return 1;
        }
        else if (value == "bottom")
        {
            return 2;
        }
        else
        {
            return 0;
        }
    }

    // Strips out line-break tags.
    private string StripDelimiters(string text)
    {
        // Only these four exact casings are removed; a mixed form such as "<Br>" stays in the
        // text.
        string dummy;
        dummy = text;
        dummy = dummy.Replace("<br>", "");
        dummy = dummy.Replace("<BR>", "");
        dummy = dummy.Replace("</br>", "");
        dummy = dummy.Replace("</BR>", "");
        return dummy;
    }

    // Converts line-break tags to the system's new line.
    internal string NormalizeNewlines(string text)
    {
        // Each tag becomes Environment.NewLine, so "a<br>b" becomes a and b separated by the
        // platform's line ending.
        string dummy;
        dummy = text;
        dummy = dummy.Replace("<br>", System.Environment.NewLine);
        dummy = dummy.Replace("<BR>", System.Environment.NewLine);
        dummy = dummy.Replace("</br>", System.Environment.NewLine);
        dummy = dummy.Replace("</BR>", System.Environment.NewLine);
        return dummy;
    }
}
