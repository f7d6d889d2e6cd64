/*
 * Converts pixel samples to opaque colors through a PDF color space, and splits text into arrays
 * of names, numbers and strings. ResolvePixelColor reads one pixel's components from a packed byte
 * array, maps them through the color space's ToRGB and caches the result in a caller-supplied
 * dictionary keyed by pixel index. ParseTokens tests each token against ordered rules and appends
 * a typed PDF object for the first rule that matches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;

internal partial class PDFPixelsColorMode
{
    /// <summary>
    /// 从像素数组中获取颜色
    /// </summary>
    private static Color ResolvePixelColor(byte[] pxls, PDFColorSpace cs, int index, Dictionary<int, Color> colorDict)
    {
        // The caller's dictionary is the cache, so a repeated index skips the conversion.
        if (colorDict.ContainsKey(index))
            return colorDict[index];

        Color color = new Color();
        // With no color space, the default Color value is cached and returned.
        if (cs == null)
        {
            colorDict[index] = color;
            return color;
        }

        float red = 0;
        float green = 0;
        float blue = 0;
        float[] c;
        float[] rgb;
        switch (cs.ColorSpace)
        {
            case ColorSpaceType.Gray:
                c = new float[] { pxls[index] };
                rgb = cs.ToRGB(c);
                // The third ToRGB component is used as red and the first as blue. Gray and RGB
                // results are used as they are, without scaling by 255.
                red = rgb[2];
                green = rgb[1];
                blue = rgb[0];
                break;
            case ColorSpaceType.RGB:
                c = new float[] { pxls[index * 3], pxls[index * 3 + 1], pxls[index * 3 + 2] };
                rgb = cs.ToRGB(c);
                red = rgb[2];
                green = rgb[1];
                blue = rgb[0];
                break;
            case ColorSpaceType.CMYK:
                int comCount = 4;
                if (cs is AlternateColorSpace)
                {
                    // Domain holds a min and a max for each input, so half its length is the input
                    // count. The index is then rescaled: comCount 3 and index 8 give 6, and the
                    // color is cached under that rescaled index.
                    comCount = ((AlternateColorSpace)cs).Function.Domain.Length / 2;
                    index = index * comCount / 4;
                }
                if (comCount == 3)
                {
                    // An index past the end falls back to the last three bytes of the array. The
                    // fourth component is fixed at 1.
                    if (index * 3 < pxls.Length && index * 3 + 2 < pxls.Length)
                        c = new float[] { pxls[index * 3], pxls[index * 3 + 1], pxls[index * 3 + 2], 1f };
                    else
                        c = new float[] { pxls[pxls.Length - 3], pxls[pxls.Length - 2], pxls[pxls.Length - 1], 1f };
                    // The components are divided by 255 only when at least one of them exceeds 1.
                    if (c[0] > 1 || c[1] > 1 || c[2] > 1)
                    {
                        c[0] = c[0] / (float)255;
                        c[1] = c[1] / (float)255;
                        c[2] = c[2] / (float)255;
                    }
                }
                else
                {
                    if (index * 4 < pxls.Length && index * 4 + 3 < pxls.Length)
                        c = new float[] { pxls[index * 4], pxls[index * 4 + 1], pxls[index * 4 + 2], pxls[index * 4 + 3] };
                    else
                        c = new float[] { pxls[pxls.Length - 4], pxls[pxls.Length - 3], pxls[pxls.Length - 2], pxls[pxls.Length - 1] };
                    c[0] = c[0] / (float)255;
                    c[1] = c[1] / (float)255;
                    c[2] = c[2] / (float)255;
                    c[3] = c[3] / (float)255;
                }
                rgb = cs.ToRGB(c);
                // The CMYK result is scaled back to 0–255 before the byte casts.
                red = rgb[2] * 255;
                green = rgb[1] * 255;
                blue = rgb[0] * 255;
                break;
        }
        color = Color.FromArgb(255, (byte)red, (byte)green, (byte)blue);
        colorDict[index] = color;

        return color;
    }

    /// <summary>
    /// 将文本拆分为名称、数字和字符串组成的数组
    /// </summary>
    private PdfArray ParseTokens(string text)
    {
        int stringKey = 14;
        PdfArray array = new PdfArray();
        // The text is split on spaces and newlines only. Empty tokens from repeated separators are
        // skipped below.
        string[] tokens = text.Split(new char[] { ' ', '\n' });
        for (int i = 0; i < tokens.Length; i++)
        {
            string token = tokens[i];
            if (!(token != ""))
                continue;

            // The first matching test wins, and a token that matches none of the tests is dropped.
            if (token.StartsWith(PdfNamedAction.DecryptString("", stringKey)))
            {
                array.Add(new PdfName(token.Substring(1)));
                continue;
            }

            if (token.StartsWith(PdfNamedAction.DecryptString("", stringKey))
                && token.EndsWith(PdfNamedAction.DecryptString("", stringKey)))
            {
                array.Add(new PdfString(token.Substring(1, token.Length - 2)));
                continue;
            }

            // char.IsNumber accepts only a leading digit, so a token that starts with a sign or a
            // decimal point is not added as a number.
            if (char.IsNumber(token[0]))
            {
                array.Add(new PdfNumber(float.Parse(token, CultureInfo.InvariantCulture)));
                continue;
            }

            if (token.StartsWith(PdfNamedAction.DecryptString("", stringKey))
                && token.EndsWith(PdfNamedAction.DecryptString("", stringKey)))
            {
                string hex = token.Substring(1, token.Length - 2);
                string value = "";
                // Each pair of hex digits becomes one char, and an odd trailing digit is ignored:
                // "4A7" yields one char with code 0x4A.
                for (int pos = 0; pos <= hex.Length - 2; pos += 2)
                {
                    string pair = hex.Substring(pos, 2);
                    value = string.Concat(value, (char)long.Parse(pair, NumberStyles.HexNumber));
                }
                array.Add(new PdfString(value));
            }
        }
        return array;
    }
}
