/*
 * Turns raw image sample bytes into System.Drawing colours through a PDF colour space, and splits
 * a short PDF-like text into a PdfArray of names, strings and numbers. DecodeColor reads one
 * pixel's components from the byte buffer, converts them with the colour space's ToRGB, and
 * memoises the result per pixel index in a cache the caller owns. ParseObjects tokenises on spaces
 * and newlines and keeps only the token forms it recognises.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Function;

internal partial class ImageDecoder
{
    private static Color DecodeColor(byte[] data, PDFColorSpace colorSpace, int index, Dictionary<int, Color> cache)
    {
        // The cache is keyed only by pixel index, so one cache must be used with a single data
        // array and colour space.
        if (cache.ContainsKey(index))
        {
            return cache[index];
        }
        // The key is taken before index is rescaled for alternate colour spaces, so the cache
        // stays keyed by the caller's index.
        int key = index;
        float[] components;
        float[] rgb = new float[3];
        float red = 0f;
        float green = 0f;
        float blue = 0f;
        Color result;
        if (colorSpace == null)
        {
            // A null colour space yields default(Color), all ARGB channels zero, and that is
            // cached too.
            result = default(Color);
            cache[key] = result;
            return result;
        }
        // Colour space types not listed leave red, green and blue at zero, giving opaque black.
        switch (colorSpace.ColorSpace)
        {
            case ColorSpaceType.Gray:
                components = new float[] { data[index] };
                rgb = colorSpace.ToRGB(components);
                // Red is read from slot 2 and blue from slot 0 of the ToRGB result.
                red = rgb[2];
                green = rgb[1];
                blue = rgb[0];
                break;
            case ColorSpaceType.RGB:
                components = new float[]
                {
                    data[index * 3],
                    data[index * 3 + 1],
                    data[index * 3 + 2]
                };
                rgb = colorSpace.ToRGB(components);
                red = rgb[2];
                green = rgb[1];
                blue = rgb[0];
                break;
            case ColorSpaceType.CMYK:
                int componentCount = 4;
                AlternateColorSpace alternate = colorSpace as AlternateColorSpace;
                if (alternate != null)
                {
                    PDFFunction function = alternate.Function;
                    // Domain holds min/max pairs, so half its length is the function's input
                    // count; a Domain of length 6 gives 3.
                    componentCount = function.Domain.Length / 2;
                    // With 3 inputs, index 8 becomes 8*3/4 = 6, so the bytes read are data[18] to
                    // data[20].
                    index = index * componentCount / 4;
                }
                if (componentCount == 3)
                {
                    if (index * 3 < data.Length && index * 3 + 2 < data.Length)
                    {
                        components = new float[]
                        {
                            data[index * 3],
                            data[index * 3 + 1],
                            data[index * 3 + 2],
                            1f
                        };
                    }
                    else
                    {
                        // When the pixel would run past the buffer, the last three bytes are used
                        // instead of throwing.
                        components = new float[]
                        {
                            data[data.Length - 3],
                            data[data.Length - 2],
                            data[data.Length - 1],
                            1f
                        };
                    }
                    // Scaling to 0..1 happens only if some component exceeds 1, so bytes that are
                    // all 0 or 1 stay unscaled.
                    if (components[0] > 1f || components[1] > 1f || components[2] > 1f)
                    {
                        components[0] /= 255f;
                        components[1] /= 255f;
                        components[2] /= 255f;
                    }
                }
                else
                {
                    if (index * 4 < data.Length && index * 4 + 3 < data.Length)
                    {
                        components = new float[]
                        {
                            data[index * 4],
                            data[index * 4 + 1],
                            data[index * 4 + 2],
                            data[index * 4 + 3]
                        };
                    }
                    else
                    {
                        components = new float[]
                        {
                            data[data.Length - 4],
                            data[data.Length - 3],
                            data[data.Length - 2],
                            data[data.Length - 1]
                        };
                    }
                    // Four-component samples are always divided by 255, unlike the conditional
                    // three-component case.
                    components[0] /= 255f;
                    components[1] /= 255f;
                    components[2] /= 255f;
                    components[3] /= 255f;
                }
                rgb = colorSpace.ToRGB(components);
                // Only this branch multiplies by 255; the Gray and RGB branches pass ToRGB output
                // through unscaled.
                red = rgb[2] * 255f;
                green = rgb[1] * 255f;
                blue = rgb[0] * 255f;
                break;
        }
        // The byte casts truncate the fractional part of each channel.
        result = Color.FromArgb(255, (byte)red, (byte)green, (byte)blue);
        cache[key] = result;
        return result;
    }

    private PdfArray ParseObjects(string text)
    {
        PdfArray array = new PdfArray();
        // Consecutive separators produce empty tokens, which are skipped; tokens matching no
        // branch are dropped.
        foreach (string token in text.Split(' ', '\n'))
        {
            if (token == "")
            {
                continue;
            }
            if (token.StartsWith("/"))
            {
                array.Add(new PdfName2(token.Substring(1)));
            }
            else if (token.StartsWith(PdfNamedAction.b("", 16)) && token.EndsWith("]"))
            {
                // The first and last characters are stripped, keeping the text between them.
                array.Add(new PdfString(token.Substring(1, token.Length - 2)));
            }
            else if (char.IsNumber(token[0]))
            {
                array.Add(new PdfNumber(float.Parse(token, CultureInfo.InvariantCulture)));
            }
            else if (token.StartsWith("<") && token.EndsWith(">"))
            {
                string hex = token.Substring(1, token.Length - 2);
                string decoded = "";
                int position = 0;
                // Digits are read in pairs, so an odd trailing digit is ignored: "<414>" yields
                // one char with code 0x41.
                while (position <= hex.Length - 2)
                {
                    string value = hex.Substring(position, 2);
                    decoded += (char)long.Parse(value, NumberStyles.HexNumber);
                    position += 2;
                }
                array.Add(new PdfString(decoded));
            }
        }
        return array;
    }
}
