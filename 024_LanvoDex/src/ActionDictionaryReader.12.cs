internal partial class ActionDictionaryReader
{
    /// <summary>
    /// Measures how far a character's ink reaches to the right, in pixels, by drawing it rather
    /// than asking the font. A space has no ink, so it returns the table's aakt value instead. Any
    /// exception, such as a failed bitmap or font creation, gives 0.
    /// </summary>
    private static float MeasureGlyphWidth(char ch, CharWidthTable table)
    {
        float result;
        try
        {
            if (ch == ' ')
            {
                result = table.aakt;
            }
            else
            {
                // The canvas is a square with side twice aakt. For example, aakt 10 gives a 20×20
                // bitmap, drawn with a font of size aakt times FontSizeScale.
                float width = table.aakt * 2f;
                float height = width;
                System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(0f, 0f, width, height);
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap((int)System.Math.Truncate((double)width), (int)System.Math.Truncate((double)height), System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
                // A white background is needed because the scan below treats any pixel below 255
                // in a channel as ink.
                graphics.FillRectangle(System.Drawing.Brushes.White, bounds);
                graphics.DrawString(ch.ToString(), new System.Drawing.Font(table.aakq, table.aakt * FontSizeScale), System.Drawing.Brushes.Black, new System.Drawing.PointF(0f, 0f));
                graphics.DrawImageUnscaled(bitmap, 0, 0);
                // Columns are scanned from the rightmost one leftward, each from the bottom up.
                // The first column with a non-white pixel is the rightmost inked column, and its
                // index is returned. For example, ink whose last column is 7 returns 7. If there
                // is no ink, the full width is returned.
                for (int x = (int)System.Math.Truncate((double)(width - 1f)); x >= 0; x--)
                {
                    for (int y = (int)System.Math.Truncate((double)(height - 1f)); y >= 0; y--)
                    {
                        System.Drawing.Color pixel = bitmap.GetPixel(x, y);
                        if (pixel.R < 255 || pixel.G < 255 || pixel.B < 255)
                        {
                            return x;
                        }
                    }
                }
                result = width;
            }
        }
        catch (System.Exception)
        {
            result = 0f;
        }
        return result;
    }

    /// <summary>
    /// Turns text into an opaque color. The input must not be null, because ToLower runs before the
    /// try block. The early return is the only path that can keep an alpha of 0.
    /// </summary>
    internal System.Drawing.Color ParseColor(string value)
    {
        System.Drawing.Color color = System.Drawing.Color.Transparent;
        if (value.ToLower() == LanvoDex.Actions.PdfNamedAction.b("⣏ⳍⳚ⭆", 14))
        {
            return System.Drawing.Color.Transparent;
        }
        try
        {
            string[] array;
            // Strips the prefix and splits the rest on a separator. The first three parts are
            // parsed as decimal red, green and blue.
            if (value.ToLower().StartsWith(LanvoDex.Actions.PdfNamedAction.b("⣅Ⳑⳓ⭆", 14)))
            {
                value = value.Replace(LanvoDex.Actions.PdfNamedAction.b("⣅Ⳑⳓ⭆", 14), "");
                if (value.ToLower().EndsWith(LanvoDex.Actions.PdfNamedAction.b("", 14)))
                {
                    value = value.Replace(LanvoDex.Actions.PdfNamedAction.b("", 14), "");
                }
                array = value.Split(new string[]
                    {
                    LanvoDex.Actions.PdfNamedAction.b("⣺ⳁⳜ⬂ⶁ⅓☈⍵", 14)
                }, System.StringSplitOptions.RemoveEmptyEntries);
                color = System.Drawing.Color.FromArgb(255, System.Convert.ToInt32(array[0]), System.Convert.ToInt32(array[1]), System.Convert.ToInt32(array[2]));
            }
            else if (value.ToLower().StartsWith(LanvoDex.Actions.PdfNamedAction.b("⣟Ⳍⳇ⭆", 14)) && value.Length == 7)
            {
                value = value.Replace(LanvoDex.Actions.PdfNamedAction.b("⣏ⳍⳚ⭆", 14), "");
                array = new string[]
                    {
                    value.Substring(0, 2),
                    value.Substring(2, 2),
                    value.Substring(4, 2)
                    };
                color = System.Drawing.Color.FromArgb(255, int.Parse(array[0], System.Globalization.NumberStyles.AllowHexSpecifier), int.Parse(array[1], System.Globalization.NumberStyles.AllowHexSpecifier), int.Parse(array[2], System.Globalization.NumberStyles.AllowHexSpecifier));
            }
            else if (value.ToLower().StartsWith(LanvoDex.Actions.PdfNamedAction.b("⣟Ⳍⳇ⭆", 14)) && value.Length == 4)
            {
                value = value.Replace(LanvoDex.Actions.PdfNamedAction.b("⣏ⳍⳚ⭆", 14), "");
                array = new string[]
                {
                    value.Substring(0, 1),
                    value.Substring(1, 1),
                    value.Substring(2, 1)
                };
                color = System.Drawing.Color.FromArgb(255, 15 * int.Parse(array[0], System.Globalization.NumberStyles.AllowHexSpecifier), 15 * int.Parse(array[1], System.Globalization.NumberStyles.AllowHexSpecifier), 15 * int.Parse(array[2], System.Globalization.NumberStyles.AllowHexSpecifier));
            }
            else
            {
                // An unknown name gives a color whose components are all zero, which ends up black
                // after the rebuild below.
                color = System.Drawing.Color.FromName(value);
            }
        }
        catch
        {
        }
        // Rebuilding from R, G and B alone forces alpha to 255.
        return System.Drawing.Color.FromArgb(color.R, color.G, color.B);
    }

    /// <summary>
    /// Maps three exact, case-sensitive strings to 0, 1 and 2. Null or any other text also gives 0,
    /// so it can't be told apart from the first match.
    /// </summary>
    internal int MapNamedValue(string value)
    {
        string text;
        if ((text = value) != null)
        {
            if (text == LanvoDex.Actions.PdfNamedAction.b("⢸⳿ⳑⱢⵢⱚ", 10))
            {
                return 0;
            }
            if (text == LanvoDex.Actions.PdfNamedAction.b("⢸ⶈⲎⱄ", 10))
            {
                return 1;
            }
            if (text == LanvoDex.Actions.PdfNamedAction.b("⢸⵾ⵆⵢⲿⱄⵯ", 10))
            {
                return 2;
            }
        }
        return 0;
    }

    /// <summary>
    /// Same scheme as MapNamedValue with a different set of three strings. Unmatched or null input
    /// gives 0.
    /// </summary>
    internal int MapLegacyValue(string value)
    {
        string text;
        if ((text = value) != null)
        {
            if (text == LanvoDex.Actions.PdfNamedAction.b("ⳑⵀⵜⷛ", 16))
            {
                return 0;
            }
            if (text == LanvoDex.Actions.PdfNamedAction.b("ⳑ⢯Ⳍⷡⶑⱅ🬥░⎻", 16))
            {
                return 1;
            }
            if (text == LanvoDex.Actions.PdfNamedAction.b("ⳑⶐⲬⷥⱗ", 16))
            {
                return 2;
            }
        }
        return 0;
    }

    /// <summary>
    /// Replaces four literals with the platform newline. The replacements run in order, so each one
    /// sees the output of the ones before it. Null input throws.
    /// </summary>
    internal string NormalizeLineBreaks(string value)
    {
        string text = value;
        text = text.Replace(LanvoDex.Actions.PdfNamedAction.b("⢤⳺⵭䶶⁴╲⢕⳺⵭⭃", 1), System.Environment.NewLine);
        text = text.Replace(LanvoDex.Actions.PdfNamedAction.b("⢤⳺⵭䶶⁴╲⢩Ⳍⵃ⭆👜╷✥⣛ⳑⵀⵜⷛ🬨▮☳", 1), System.Environment.NewLine);
        text = text.Replace(LanvoDex.Actions.PdfNamedAction.b("⢤⳺⵭䶶⁴╲⢩Ⳍⵃ⭆👜╷✥⠋⵰ⳑⵀⵜⷛ", 1), System.Environment.NewLine);
        text = text.Replace(LanvoDex.Actions.PdfNamedAction.b("⢤⳺⵭䶶⁴╲⢩Ⳍⵃ⭆👜╷✥⠋ⳍⶍⶒ⭆", 1), System.Environment.NewLine);
        return text;
    }

    /// <summary>
    /// Deletes four literals outright, in the order listed.
    /// </summary>
    private string StripMarkers(string value)
    {
        string text = value;
        text = text.Replace(LanvoDex.Actions.PdfNamedAction.b("　႐ဠでჿ㻕", 2), "");
        text = text.Replace(LanvoDex.Actions.PdfNamedAction.b("ºÞÙÅ´ú", 2), "");
        text = text.Replace(LanvoDex.Actions.PdfNamedAction.b("Õë¦Õ¯Ø", 2), "");
        text = text.Replace(LanvoDex.Actions.PdfNamedAction.b("^à÷¡·æ", 2), "");
        return text;
    }
}
