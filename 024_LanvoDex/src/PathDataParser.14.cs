internal partial class PathDataParser {
    /// <summary>
    /// Measures how far a glyph's ink reaches by drawing it black on a white square bitmap and
    /// finding the rightmost column holding any non-white pixel. A space returns options.xiz
    /// unchanged, a glyph that leaves no ink returns the full width, and any exception returns 0.
    /// </summary>
    private static float MeasureGlyphInk(char glyph, ArcOptions options) {
        float width, height;
        System.Drawing.Bitmap bitmap;
        int column, row;
        System.Drawing.Color pixel;
        try
        {
            System.Drawing.RectangleF bounds;
            System.Drawing.Graphics graphics;
            if (glyph == ' ')
            {
                return options.xiz;
            }
            // The square's side is twice options.xiz; with xiz = 10 the bitmap is 20 by 20 and
            // columns 19 down to 0 are scanned.
            width = options.xiz * 2f;
            height = width;
            bounds = new System.Drawing.RectangleF(0f, 0f, width, height);
            bitmap = new System.Drawing.Bitmap((int)System.Math.Truncate((double)width), (int)System.Math.Truncate((double)height), System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            graphics = System.Drawing.Graphics.FromImage(bitmap);
            graphics.FillRectangle(System.Drawing.Brushes.White, bounds);
            graphics.DrawString(glyph.ToString(), new System.Drawing.Font(options.xiw, options.xiz * Ratio), System.Drawing.Brushes.Black, new System.Drawing.PointF(0f, 0f));
            graphics.DrawImageUnscaled(bitmap, 0, 0);
            column = (int)System.Math.Truncate((double)(width - 1f));
            // Columns are walked from right to left and each column from bottom to top, so the
            // first dark pixel found gives the rightmost inked column.
            while (column >= 0)
            {
                row = (int)System.Math.Truncate((double)(height - 1f));
                while (row >= 0)
                {
                    pixel = bitmap.GetPixel(column, row);
                    if (pixel.R < 255 || pixel.G < 255 || pixel.B < 255)
                    {
                        return column;
                    }
                    row--;
                }
                column--;
            }
            return width;
        }
        catch (System.Exception)
        {
            return 0f;
        }
    }
    /// <summary>
    /// Turns a color string into an opaque Color by trying, in order, a decimal component list, a
    /// six-digit hex form, a three-digit hex form, and finally a known color name. A null value
    /// throws at the first ToLower call, since that call sits outside the try block.
    /// </summary>
    internal System.Drawing.Color ParseColor(string value)
    {
        System.Drawing.Color color;
        string[] parts;
        string[] hexPairs;
        string[] hexDigits;
        if (value.ToLower() == LanvoDex.Actions.PdfNamedAction.b("", 11))
        {
            return System.Drawing.Color.Transparent;
        }
        color = System.Drawing.Color.Transparent;
        try
        {
            if (value.ToLower().StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 11)))
            {
                value = value.Replace(LanvoDex.Actions.PdfNamedAction.b("", 11), "");
                if (value.ToLower().EndsWith(LanvoDex.Actions.PdfNamedAction.b("", 11)))
                {
                    value = value.Replace(LanvoDex.Actions.PdfNamedAction.b("", 11), "");
                }
                // Empty entries are dropped, and the first three remaining parts become R, G and
                // B. Fewer than three parts, or a part that is not an integer, ends in the catch
                // block.
                parts = value.Split(new string[]{LanvoDex.Actions.PdfNamedAction.b("", 11)}, System.StringSplitOptions.RemoveEmptyEntries);
                color = System.Drawing.Color.FromArgb(255, System.Convert.ToInt32(parts[0]), System.Convert.ToInt32(parts[1]), System.Convert.ToInt32(parts[2]));
            }
            else if (value.ToLower().StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 11)) && value.Length == 7)
            {
                value = value.Replace(LanvoDex.Actions.PdfNamedAction.b("", 11), "");
                hexPairs = new string[3];
                // Two hex digits per channel, so pairs 1A, 2B and 3C give 26, 43 and 60.
                hexPairs[0] = value.Substring(0, 2);
                hexPairs[1] = value.Substring(2, 2);
                hexPairs[2] = value.Substring(4, 2);
                color = System.Drawing.Color.FromArgb(255, int.Parse(hexPairs[0], System.Globalization.NumberStyles.AllowHexSpecifier), int.Parse(hexPairs[1], System.Globalization.NumberStyles.AllowHexSpecifier), int.Parse(hexPairs[2], System.Globalization.NumberStyles.AllowHexSpecifier));
            }
            else if (value.ToLower().StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 11)) && value.Length == 4)
            {
                value = value.Replace(LanvoDex.Actions.PdfNamedAction.b("", 11), "");
                hexDigits = new string[3];
                hexDigits[0] = value.Substring(0, 1);
                hexDigits[1] = value.Substring(1, 1);
                hexDigits[2] = value.Substring(2, 1);
                // Multiplying a single hex digit by 17 repeats it, so A becomes 170 (AA) and F
                // becomes 255 (FF).
                color = System.Drawing.Color.FromArgb(255, 17 * int.Parse(hexDigits[0], System.Globalization.NumberStyles.AllowHexSpecifier), 17 * int.Parse(hexDigits[1], System.Globalization.NumberStyles.AllowHexSpecifier), 17 * int.Parse(hexDigits[2], System.Globalization.NumberStyles.AllowHexSpecifier));
            }
            else
            {
                color = System.Drawing.Color.FromName(value);
            }
        }
        catch
        {
        }
        // Rebuilding from R, G and B alone forces alpha to 255, so a Transparent left from the
        // fallback comes back as opaque white. Only the early return gives a truly transparent
        // result.
        return System.Drawing.Color.FromArgb(color.R, color.G, color.B);
    }
    /// <summary>
    /// Maps a selection keyword to 0, 1 or 2. Null and any unmatched string give 0.
    /// </summary>
    internal int ParseSelection(string value)
    {
        if (value == null)
        {
            return 0;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 6))
        {
            return 0;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 6))
        {
            return 1;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 6))
        {
            return 2;
        }
        return 0;
    }
    /// <summary>
    /// Maps a mode keyword to 0, 1 or 2 in the same way. Null and unmatched values give 0.
    /// </summary>
    internal int ParseMode(string value)
    {
        if (value == null)
        {
            return 0;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 19))
        {
            return 0;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 19))
        {
            return 1;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 19))
        {
            return 2;
        }
        return 0;
    }
    /// <summary>
    /// Each pass works on the output of the one before it, so the order of these four replacements
    /// decides which sequences get matched. A null value throws.
    /// </summary>
    internal string NormalizeLineBreaks(string value)
    {
        string result;
        result = value;
        result = result.Replace(LanvoDex.Actions.PdfNamedAction.b("", 8), System.Environment.NewLine);
        result = result.Replace(LanvoDex.Actions.PdfNamedAction.b("", 8), System.Environment.NewLine);
        result = result.Replace(LanvoDex.Actions.PdfNamedAction.b("", 8), System.Environment.NewLine);
        result = result.Replace(LanvoDex.Actions.PdfNamedAction.b("", 8), System.Environment.NewLine);
        return result;
    }
    /// <summary>
    /// Deletes four delimiter strings in sequence and returns what is left. A null value throws on
    /// the first Replace call.
    /// </summary>
    private string RemoveDelimiters(string value)
    {
        string result;
        result = value;
        result = result.Replace(LanvoDex.Actions.PdfNamedAction.b("", 11), "");
        result = result.Replace(LanvoDex.Actions.PdfNamedAction.b("", 11), "");
        result = result.Replace(LanvoDex.Actions.PdfNamedAction.b("", 11), "");
        result = result.Replace(LanvoDex.Actions.PdfNamedAction.b("", 11), "");
        return result;
    }
}
