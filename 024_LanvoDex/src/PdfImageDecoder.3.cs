/*
 * Converts raw image samples to pixel colors through a PDF color space, memoizing each result in a
 * caller-supplied dictionary keyed by pixel index, and splits a text content stream into a flat
 * array of names, strings and numbers. GetColorFromSample reads one, three or four bytes per
 * pixel, depending on the color space type and the input count of an alternate function, then
 * calls ToRGB. ParseContentStream tokenizes on spaces and newlines only and keeps no state between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Function;

internal partial class PdfImageDecoder
{
    /// <summary>
    /// Get image color
    /// </summary>
    /// <param name="data">Image data</param>
    /// <param name="colorspace">Colorspace</param>
    /// <param name="currentPix">Current pixel index</param>
    /// <param name="colorCaches">Color dictionary for caching</param>
    /// <returns>Pixel color</returns>
    private static Color GetColorFromSample(byte[] data, PDFColorSpace colorspace, int currentPix, Dictionary<int, Color> colorCaches)
    {
        // Test if the pixel has been cached
        if (colorCaches.ContainsKey(currentPix))
        {
            // A hit returns without reading data, so the dictionary must belong to one sample
            // buffer and color space.
            return colorCaches[currentPix];
        }

        Color pixColor;
        float[] val = null;
        float[] rgb = new float[3];
        float r = 0f, g = 0f, b = 0f;

        if (colorspace == null)
        {
            // Without a color space the result is the default Color, with every channel zero,
            // including alpha.
            pixColor = new Color();
        }
        else
        {
            ColorSpaceType type = colorspace.ColorSpace;
            if (type == ColorSpaceType.Gray)
            {
                val = new float[1] { data[currentPix] };
                rgb = colorspace.ToRGB(val);
                // ToRGB output is read in reverse, with index 2 as red and index 0 as blue. Gray
                // and RGB results are cast to byte without scaling, unlike the CMYK branch.
                r = rgb[2]; g = rgb[1]; b = rgb[0];
            }
            else if (type == ColorSpaceType.RGB)
            {
                val = new float[3] { data[currentPix * 3], data[currentPix * 3 + 1], data[currentPix * 3 + 2] };
                rgb = colorspace.ToRGB(val);
                r = rgb[2]; g = rgb[1]; b = rgb[0];
            }
            else if (type == ColorSpaceType.CMYK)
            {
                //Get color space components
                int components = 4;
                if (colorspace is AlternateColorSpace)
                {
                    PDFFunction alternateFunc = (colorspace as AlternateColorSpace).Function;
                    // A function Domain holds a min/max pair per input, so half its length is the
                    // component count; for example, six entries give 3.
                    components = alternateFunc.Domain.Length / 2;

                    // Adjust color table index
                    currentPix = currentPix * components / 4;
                }

                if (components == 3)
                {
                    //Handle incomplete component
                    if (currentPix * 3 + 2 < data.Length)
                    {
                        val = new float[4] { data[currentPix * 3], data[currentPix * 3 + 1], data[currentPix * 3 + 2], 1.0f };
                    }
                    else
                    {
                        // Past the end of data, the last three bytes are reused instead of
                        // throwing.
                        val = new float[4] { data[data.Length - 3], data[data.Length - 2], data[data.Length - 1], 1.0f };
                    }
                    // Scaling to 0..1 happens only when some value exceeds 1, so samples that are
                    // all 0 or 1 are taken as already normalized. The fourth value stays 1.
                    if (val[0] > 1 || val[1] > 1 || val[2] > 1)
                    {
                        val[0] = val[0] / 255;
                        val[1] = val[1] / 255;
                        val[2] = val[2] / 255;
                    }
                }
                else
                {
                    if (currentPix * 4 + 3 < data.Length)
                    {
                        val = new float[4] { data[currentPix * 4], data[currentPix * 4 + 1], data[currentPix * 4 + 2], data[currentPix * 4 + 3] };
                    }
                    else
                    {
                        val = new float[4] { data[data.Length - 4], data[data.Length - 3], data[data.Length - 2], data[data.Length - 1] };
                    }
                    // Four-byte samples are always divided by 255; for example, 255 becomes 1.0.
                    val[0] = val[0] / 255;
                    val[1] = val[1] / 255;
                    val[2] = val[2] / 255;
                    val[3] = val[3] / 255;
                }
                rgb = colorspace.ToRGB(val);
                r = rgb[2] * 255; g = rgb[1] * 255; b = rgb[0] * 255;
            }
            // Types other than Gray, RGB and CMYK leave r, g and b at zero, which gives opaque
            // black.
            pixColor = Color.FromArgb(255, (byte)r, (byte)g, (byte)b);
        }

        colorCaches[currentPix] = pixColor;
        return pixColor;
    }

    /// <summary>
    /// Parse string contents into commands
    /// </summary>
    /// <param name="oriConts">Original contents</param>
    /// <returns>Command set</returns>
    private PdfArray ParseContentStream(string oriConts)
    {
        PdfArray opts = new PdfArray();
        // Splitting only on space and newline means a parenthesized string containing spaces spans
        // several tokens and fails the ( ... ) test. Tabs and carriage returns stay inside tokens.
        string[] orders = oriConts.Split(new[] { ' ', '\n' });
        int i = 0;

        while (i < orders.Length)
        {
            string ord = orders[i];
            // Consecutive separators yield empty tokens, which are skipped.
            if (ord != "")
            {
                if (ord.StartsWith(@"/"))
                {
                    opts.Add(new PdfName(ord.Substring(1)));
                }
                else if (ord.StartsWith(@"(") && ord.EndsWith(@")"))
                {
                    opts.Add(new PdfString(ord.Substring(1, ord.Length - 2)));
                }
                else if (Char.IsNumber(ord[0]))
                {
                    // Only tokens starting with a digit count as numbers, so ones beginning with a
                    // sign or a dot fall through. Single.Parse follows the current culture.
                    opts.Add(new NumericPrimitive(Single.Parse(ord)));
                }
                else if (ord.StartsWith(@"<") && ord.EndsWith(@">"))
                {
                    Int32 l = 0;
                    string cont = ord.Substring(1, ord.Length - 2);
                    string strHex = "";

                    // Each pair of hex digits becomes one character; for example, <0A1B> gives
                    // codes 0x0A and 0x1B. An odd trailing digit is ignored, and <> yields an
                    // empty string.
                    while (l <= cont.Length - 2)
                    {
                        string value = cont.Substring(l, 2);
                        strHex += (char)(Int64.Parse(value, NumberStyles.HexNumber));
                        l += 2;
                    }

                    opts.Add(new PdfString(strHex));
                }
            }
            // Any token matching none of the branches, such as an operator, is dropped.
            i++;
        }
        return opts;
    }
}
