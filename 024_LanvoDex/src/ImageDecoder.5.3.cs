/*
 * Converts image sample bytes to System.Drawing colors and parses space- or newline-separated
 * tokens into a PdfArray. ConvertPixelColor reads a pixel's components in Gray, RGB or CMYK
 * layout, passes them through the color space's ToRGB, and caches the result by pixel index in a
 * dictionary the caller supplies. ParseArray sorts each token by its leading and trailing
 * characters and adds names, strings, numbers or hex-decoded strings in token order.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Globalization;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Function;

internal partial class ImageDecoder
{
    /// <summary>
    /// The cache key is only the pixel index, so callers must use a separate dictionary for each
    /// data buffer and color space.
    /// </summary>
    private static Color ConvertPixelColor(byte[] data, PDFColorSpace colorSpace, int index, Dictionary<int, Color> colors)
    {
        Color colorFromPdfWithIndex;
        float[] colorValues;
        float[] colorValueArray;
        float red = 0f;
        float green = 0f;
        float blue = 0f;
        if (colors.ContainsKey(index))
        {
            return colors[index];
        }
        // Saved before the CMYK branch can rescale index, so the cache entry stays under the
        // caller's pixel index.
        int key = index;
        if (colorSpace == null)
        {
            // A null color space yields the default Color, and that value is cached too.
            colorFromPdfWithIndex = new Color();
        }
        else
        {
            switch (colorSpace.ColorSpace)
            {
                case ColorSpaceType.Gray:
                    colorValues = new float[] { (float)data[index] };
                    colorValueArray = colorSpace.ToRGB(colorValues);
                    // In every branch, component 2 of ToRGB's result is taken as red and component
                    // 0 as blue.
                    red = colorValueArray[2];
                    green = colorValueArray[1];
                    blue = colorValueArray[0];
                    break;
                case ColorSpaceType.RGB:
                    colorValues = new float[] { (float)data[index * 3], (float)data[(index * 3) + 1], (float)data[(index * 3) + 2] };
                    colorValueArray = colorSpace.ToRGB(colorValues);
                    red = colorValueArray[2];
                    green = colorValueArray[1];
                    blue = colorValueArray[0];
                    break;
                case ColorSpaceType.CMYK:
                    int n = 4;
                    if (colorSpace is AlternateColorSpace)
                    {
                        PDFFunction function = ((AlternateColorSpace)colorSpace).Function;
                        // Domain holds a min/max pair for each input, so a Domain of length 6
                        // gives n = 3.
                        n = function.Domain.Length / 2;
                        // Rescales a four-component pixel position to n components. For example,
                        // with n = 3, index 8 becomes 6, and bytes 18 to 20 are read.
                        index = index * n / 4;
                    }
                    if (n == 3)
                    {
                        if ((index * 3) + 2 < data.Length)
                        {
                            colorValues = new float[] { (float)data[index * 3], (float)data[(index * 3) + 1], (float)data[(index * 3) + 2], 1f };
                        }
                        else
                        {
                            // When the pixel would run past the end of data, the last three bytes
                            // are used instead.
                            colorValues = new float[] { (float)data[data.Length - 3], (float)data[data.Length - 2], (float)data[data.Length - 1], 1f };
                        }
                        // Bytes are scaled to 0..1 only when some component exceeds 1, so a pixel
                        // whose bytes are all 0 or 1 keeps its raw values.
                        if (colorValues[0] > 1f || colorValues[1] > 1f || colorValues[2] > 1f)
                        {
                            colorValues[0] /= 255f;
                            colorValues[1] /= 255f;
                            colorValues[2] /= 255f;
                        }
                    }
                    else
                    {
                        if ((index * 4) + 3 < data.Length)
                        {
                            colorValues = new float[] { (float)data[index * 4], (float)data[(index * 4) + 1], (float)data[(index * 4) + 2], (float)data[(index * 4) + 3] };
                        }
                        else
                        {
                            colorValues = new float[] { (float)data[data.Length - 4], (float)data[data.Length - 3], (float)data[data.Length - 2], (float)data[data.Length - 1] };
                        }
                        colorValues[0] /= 255f;
                        colorValues[1] /= 255f;
                        colorValues[2] /= 255f;
                        colorValues[3] /= 255f;
                    }
                    colorValueArray = colorSpace.ToRGB(colorValues);
                    // The CMYK result is treated as 0..1 and scaled back to 0..255, unlike the
                    // Gray and RGB results.
                    red = colorValueArray[2] * 255f;
                    green = colorValueArray[1] * 255f;
                    blue = colorValueArray[0] * 255f;
                    break;
            }
            // Alpha is always 255. A ColorSpace value the switch does not list leaves all channels
            // at 0, which gives opaque black.
            colorFromPdfWithIndex = Color.FromArgb(0xff, (int)(byte)red, (int)(byte)green, (int)(byte)blue);
        }
        colors[key] = colorFromPdfWithIndex;
        return colorFromPdfWithIndex;
    }

    private PdfArray ParseArray(string buffer)
    {
        PdfArray tembers = new PdfArray();
        // Consecutive separators produce empty tokens, and the loop skips them.
        string[] arr = buffer.Split(new char[] { ' ', '\n' });
        int i = 0;
        for (; arr.Length > i; i++)
        {
            string op = arr[i];
            if (op == "")
            {
                continue;
            }
            // The markers come from PdfNamedAction.b. The name check runs first, so a token that
            // matches it never reaches the later branches.
            if (op.StartsWith(LanvoDex.Actions.PdfNamedAction.b("'", (char)2)))
            {
                tembers.Add(new PdfName(op.Substring(1)));
            }
            else if (op.StartsWith(LanvoDex.Actions.PdfNamedAction.b("&", (char)2)) && op.EndsWith(LanvoDex.Actions.PdfNamedAction.b("&", (char)2)))
            {
                tembers.Add(new PdfString(op.Substring(1, op.Length - 2)));
            }
            else if (char.IsNumber(op[0]))
            {
                // Only a leading digit selects this branch. Parsing uses the invariant culture, so
                // "1.5" reads as one and a half.
                tembers.Add(new PdfNumber(float.Parse(op, CultureInfo.InvariantCulture)));
            }
            else if (op.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", (char)2)) && op.EndsWith(LanvoDex.Actions.PdfNamedAction.b("$", (char)2)))
            {
                // Strips both markers and decodes the rest as two-digit hex pairs, so "4869"
                // becomes "Hi". The loop bound drops an odd trailing digit.
                var cs = op.Substring(1, op.Length - 2);
                var str = "";
                for (int j = 0; j <= cs.Length - 2; j += 2)
                {
                    var s = cs.Substring(j, 2);
                    str += (char)long.Parse(s, System.Globalization.NumberStyles.HexNumber);
                }
                tembers.Add(new PdfString(str));
            }
        }
        // Tokens that match no branch are left out, so the array can be shorter than the token
        // count.
        return tembers;
    }
}
