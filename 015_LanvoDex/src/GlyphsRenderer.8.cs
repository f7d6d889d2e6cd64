/*
 * Turns XPS page values into PDF drawing objects for the glyph renderer: images, fonts, brushes,
 * colours and font styles, and converts 96-per-inch units to points. Images and fonts are cached
 * in the shared Resources object, with fonts keyed by URI plus point size, so repeated references
 * reuse one PDF object. ICC colour spaces are cached in a colour-space collection keyed by
 * IccProfileKey. CreateBrush picks a path from the form of the brush string and hands off to
 * ParseColor, CreateColorBrush or the gradient builders. Dispose clears the shared references, so
 * it has to be the last call.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Windows.Media.Imaging;

using LanvoDex.Graphics;
using LanvoDex.Exporting.XPS.Schema;
using System.IO.Packaging;
using LanvoDex.ColorSpace;

internal partial class GlyphsRenderer : IDisposable
{
    #region Methods

    /// <summary>
    /// Only drops references and disposes none of them; any later method that reads Resources or
    /// the page will find null.
    /// </summary>
    public void Dispose()
    {
        fixedPage = null;
        page = null;
        Resources = null;
        canvas = null;
        unitConverter = null;
    }

    /// <summary>
    /// Returns the PDF image for a part URI. A URI already in BitmapDictionary returns the stored
    /// image without reading the part again.
    /// </summary>
    private PdfImage LoadImage(string sourceUri)
    {
        PdfImage newImage = null;

        if (!Resources.BitmapDictionary.ContainsKey(sourceUri))
        {
            // .wdp images are converted to PNG first
            if (System.IO.Path.GetExtension(sourceUri) == ".wdp")
            {
                    // Only the first frame is taken; it is re-encoded as PNG so
                    // PdfImage.FromStream can read it.
                    WmpBitmapDecoder wdp = new WmpBitmapDecoder(Resources.GetMemoryStream(sourceUri), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);

                    MemoryStream ms = new MemoryStream();
                    BitmapEncoder enc = new PngBitmapEncoder();
                    enc.Frames.Add(BitmapFrame.Create(wdp.Frames[0]));
                    enc.Save(ms);
                    newImage = PdfImage.FromStream(ms);

                    ms.Dispose();
            }
            else
            {
                // keepBitmapAlpha decides whether the bitmap's alpha channel is carried into the
                // PDF image.
                newImage = new PdfBitmap(Resources.GetMemoryStream(sourceUri), keepBitmapAlpha);

                Resources.BitmapDictionary[sourceUri] = newImage;
            }
        }
        else
        {
            newImage = Resources.BitmapDictionary[sourceUri];
        }


        return newImage;
    }

    /// <summary>
    /// Returns a cached or new TrueType font at the glyph run's size in points. An embedded FontUri
    /// takes priority over DeviceFontName. Returns null when neither is set.
    /// </summary>
    private PdfFontBase CreateFont(Glyphs glyphs)
    {
        PdfTrueTypeFont newFont = null;
        float rendEmSize = ToPoints(glyphs.FontRenderingEmSize);

        if (glyphs.UnicodeString != null)
            PdfString.ToUnicode(glyphs.UnicodeString);

        if (glyphs.FontUri != null)
        {
            // The cache key is the URI with the point size appended, for example "font.odttf" at
            // 12 units becomes "font.odttf9", so each size gets its own PDF font.
            if (Resources.FontDictionary.ContainsKey(glyphs.FontUri + rendEmSize))
            {
                newFont = Resources.FontDictionary[glyphs.FontUri + rendEmSize];
                 return newFont;
            }
            
            MemoryStream stream = null;

            // Raw font bytes are kept per URI in TempFontDictionary, so a font used at several
            // sizes is read from the package once and only a new PdfTrueTypeFont is built.
            if (!Resources.TempFontDictionary.ContainsKey(glyphs.FontUri))
            {
                stream = (MemoryStream)Resources.GetTempMemoryStream(glyphs.FontUri);
                // The stream is rewound because an earlier font construction may have left it at
                // the end.
                stream.Position = 0;
                stream.Position = 0;
                newFont = new PdfTrueTypeFont(stream, rendEmSize, glyphs.FontUri);
                Resources.TempFontDictionary.Add(glyphs.FontUri, stream);
                Resources.FontDictionary.Add(glyphs.FontUri + rendEmSize, newFont);
                return newFont;
            }
            else
            {
                stream = (MemoryStream)Resources.TempFontDictionary[glyphs.FontUri];
                stream.Position = 0;
                stream.Position = 0;
                newFont = new PdfTrueTypeFont(stream, rendEmSize, glyphs.FontUri);
                Resources.FontDictionary.Add(glyphs.FontUri + rendEmSize, newFont);
                return newFont;
            }

        }else
        {
            if (glyphs.DeviceFontName != null)
            {
                // A device font becomes a system font with the simulated style, and this font is
                // not added to FontDictionary.
                Font font = new Font(glyphs.DeviceFontName, rendEmSize, ToFontStyle(glyphs.StyleSimulations));
                newFont = new PdfTrueTypeFont(font, true);
            }
        }
        return newFont;
    }

    /// <summary>
    /// Runs font bytes through the font loader and FontConverterBase and returns the converted
    /// bytes. MemoryStream.ToArray still works after Close, so the result is read after the stream
    /// is closed.
    /// </summary>
    private byte[] RecompressBytes(byte[] data)
    {
        byte[] compressByte = data;
        TrueTypeFont font = (TrueTypeFont)FontCacheBuilder.GetInstance().GetFontLoader().Load(DefaultPolicy.GetInstance(), new ByteStreamSource(compressByte));

        using (MemoryStream stream = new MemoryStream())
        {
            FontConverterBase converter = FontConverterBase.Create(font, stream);
            converter.Convert();
            stream.Close();
            data = stream.ToArray();
        }
        return data;
    }


    /// <summary>
    /// Null gives null. "Brush:" references are resolved as resources and default to transparent
    /// for kinds not handled here. Strings starting with "#" go to CreateColorBrush. Anything else
    /// is read as an HTML or named colour.
    /// </summary>
    private PdfBrush CreateBrush(string brushCode)
    {
        PdfBrush pdfBrush = null;

        if (brushCode == null)
        {
            return null;
        }
        else if (brushCode.Contains("Brush:"))
        {
            pdfBrush = PdfBrushes.Transparent;
            LanvoDex.Exporting.XPS.Schema.Brush bs = ResolveResource(brushCode) as LanvoDex.Exporting.XPS.Schema.Brush;

            if (bs.Item is SolidColorBrush)
            {
                pdfBrush = new PdfSolidBrush((PdfRGBColor)ParseColor((bs.Item as SolidColorBrush).Color));
            }
            else if (bs.Item is LinearGradientBrush)
            {
                pdfBrush = CreateLinearGradient(bs.Item as LinearGradientBrush);
            }
            else if (bs.Item is RadialGradientBrush)
            {
                pdfBrush = CreateRadialGradient(bs.Item as RadialGradientBrush);
            }
        }
        else if (brushCode.StartsWith("#"))
        {
            double currentAlpha = 1;

            return CreateColorBrush(brushCode, ref currentAlpha);
        }
        else
        {
            return new PdfSolidBrush(new PdfRGBColor(ColorTranslator.FromHtml(brushCode)));
        }
        
        return pdfBrush;
    }

    /// <summary>
    /// Only the three simulation values map to a style; any other value stays Regular.
    /// </summary>
    private FontStyle ToFontStyle(StyleSimulations styleSimulations)
    {
        FontStyle fontStyle = FontStyle.Regular;

        switch (styleSimulations)
        {
            case StyleSimulations.ItalicSimulation:
                fontStyle = FontStyle.Italic;
                break;
            case StyleSimulations.BoldSimulation:
                fontStyle = FontStyle.Bold;
                break;
            case StyleSimulations.BoldItalicSimulation:
                fontStyle = FontStyle.Bold | FontStyle.Italic;
                break;
        }

        return fontStyle;
    }

    /// <summary>
    /// Each PDF flag is tested on its own, so combinations such as Bold plus Underline carry over
    /// together.
    /// </summary>
    private FontStyle ToFontStyle(PdfFontStyle fontStyle)
    {
        FontStyle newFontStyle = FontStyle.Regular;

        if ((fontStyle & PdfFontStyle.Strikeout) == PdfFontStyle.Strikeout)
            newFontStyle |= FontStyle.Strikeout;
        if ((fontStyle & PdfFontStyle.Underline) == PdfFontStyle.Underline)
            newFontStyle |= FontStyle.Underline;
        if ((fontStyle & PdfFontStyle.Bold) == PdfFontStyle.Bold)
            newFontStyle |= FontStyle.Bold;
        if ((fontStyle & PdfFontStyle.Italic) == PdfFontStyle.Italic)
            newFontStyle |= FontStyle.Italic;

        return newFontStyle;
    }

    private float ToPoints(double value)
    {
        // Converts 96-per-inch units to 72-per-inch points: 96 becomes 72, and 12 becomes 9.
        return (float)value * 72f / 96f;
    }

    private PointF ToPoints(PointF point)
    {
        return new PointF(ToPoints((double)point.X), ToPoints((double)point.Y));
    }

    /// <summary>
    /// Index of the family in the private font collection.
    /// </summary>
    private int FindFontFamilyIndex(string faceName)
    {
        // The name must match exactly; -1 means the face is not in the private collection.
        for (int i = 0; i < GetPrivateFonts().Families.Length; i++)
        {
            if (GetPrivateFonts().Families[i].Name == faceName)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// A string without commas is read by ColorTranslator.FromHtml. Comma-separated channels run
    /// from 0 to 1; with four parts the first is alpha, and with three parts alpha is 1.
    /// </summary>
    private Color ParseColor(string colorString)
    {
        string[] strColors = colorString.Replace(" ContextColor ", string.Empty).Split(',');
        int index = 0;
        Color color = Color.Empty;

        if (strColors == null || strColors.Length <= 1)
        {
            color = ColorTranslator.FromHtml(colorString);
        }
        else
        {
            double[] colorValues = new double[4];
            colorValues[0] = ClampUnit(strColors.Length == 4 ? ParseDouble(strColors[index++]) : 1);
            colorValues[1] = ClampUnit(ParseDouble(strColors[index++]));
            colorValues[2] = ClampUnit(ParseDouble(strColors[index++]));
            colorValues[3] = ClampUnit(ParseDouble(strColors[index++]));

            int alpha, red, green, blue;

            if (colorValues[0] == 1)
            {
                alpha = 255;
            }
            else
            {
                // Scaling by 256 maps 0.5 to 128. Exactly 1 is handled above because 1 × 256 would
                // be 256, which is past the 0–255 byte range.
                alpha = (int)(colorValues[0] * 256);
            }
            if (colorValues[1] == 1)
            {
                red = 255;
            }
            else
            {
                red = (int)(colorValues[1] * 256);
            }
            if (colorValues[2] == 1)
            {
                green = 255;
            }
            else
            {
                green = (int)(colorValues[2] * 256);
            }
            if (colorValues[3] == 1)
            {
                blue = 255;
            }
            else
            {
                blue = (int)(colorValues[3] * 256);
            }

            // Example: "0.5,1,0,0" gives alpha 128, red 255, green 0 and blue 0.
            color = Color.FromArgb(alpha, red, green, blue);
        }

        return color;
    }

    /// <summary>
    /// Parses with invariant culture, so "1.5" reads the same in every locale; text that does not
    /// parse gives 0.
    /// </summary>
    internal static float ParseFloat(string str)
    {
        float result = 0;
        if (float.TryParse(str, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result))
        {
            result = float.Parse(str, System.Globalization.CultureInfo.InvariantCulture);
        }

        return result;
    }

    /// <summary>
    /// Parses with invariant culture like ParseFloat and returns 0 for text that does not parse.
    /// </summary>
    internal static double ParseDouble(string str)
    {
        double result = 0;
        if (double.TryParse(str, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result))
        {
            result = double.Parse(str, System.Globalization.CultureInfo.InvariantCulture);
        }

        return result;
    }

    /// <summary>
    /// Clamps a channel or alpha value into 0–1, so 1.2 becomes 1 and -0.1 becomes 0.
    /// </summary>
    internal double ClampUnit(double alpha)
    {

        if (alpha > 1)
        {
            return 1;
        }
        else if (alpha < 0)
        {
            return 0;
        }
        return alpha;

    }

    /// <summary>
    /// Expects "ContextBrush: uri a,c1,…,cn", split on spaces: the first value is alpha, written
    /// back through currentAlpha, and the rest are colour components. Returns null for other
    /// strings or an unknown profile.
    /// </summary>
    internal PdfBrush CreateColorBrush(string brushCode, ref double currentAlpha)
    {
        PdfBrush pdfBrush = null;

        if (brushCode.StartsWith("ContextBrush:"))
        {
            string[] strArray = brushCode.Split(' ');
            string Uri = strArray[1];
            byte[] profileContent = null;
            PdfICCColorSpace iccProfile = null;
            int profileId = Resources.GetIccProfileId(Uri);

            if (profileId != -1)
            {
                string[] comsValue = strArray[2].Split(',');
                int comsValueLength = comsValue.Length;

                // Colour spaces are matched on profile id and component count, so one profile used
                // with different component counts gets separate entries.
                foreach (KeyValuePair<IccProfileKey, PdfICCColorSpace> keyValue in colorSpaces)
                {
                    if (keyValue.Key.Id == profileId && keyValue.Key.ComponentCount == (comsValueLength - 1))
                    {
                        iccProfile = keyValue.Value;
                        break;
                    }
                }

                if (iccProfile == null)
                {
                    MemoryStream profileStream = Resources.GetIccProfileStream(Uri) as MemoryStream;
                    profileContent = profileStream.ToArray();

                    iccProfile = new PdfICCColorSpace();
                    iccProfile.ProfileData = profileContent;

                    // Five values mean alpha plus four components, so a CMYK alternate is set.
                    // Example: "1,0.2,0.3,0.4,0.5" gives alpha 1 and CMYK components 0.2, 0.3,
                    // 0.4, 0.5.
                    if (comsValueLength == 5)
                    {
                        iccProfile.AlternateColorSpace = new PdfDeviceColorSpace(PdfColorSpace.CMYK);
                        iccProfile.ColorComponents = 4;
                    }

                    colorSpaces.Add(new IccProfileKey(profileId, profileContent, comsValueLength - 1), iccProfile);
                }

                // The array is sized from the colour space; the loop below fills it starting from
                // the second value, skipping alpha.
                double[] com = new double[(int)iccProfile.ColorComponents];
                currentAlpha = ClampUnit(ParseDouble(comsValue[0]));
                PdfICCColor iccColor = new PdfICCColor(iccProfile);

                for (int i = 1; i < comsValue.Length; i++)
                {
                    com[i - 1] = ClampUnit(ParseDouble(comsValue[i]));
                }

                iccColor.ColorComponents = com;
                pdfBrush = new PdfSolidBrush(iccColor as PdfComplexColor);
            }
        }

        return pdfBrush;
    }

    /// <summary>
    /// Throws ArgumentException for null or empty input. Returns false when any coordinate falls
    /// outside the int range, for example X = 3e9.
    /// </summary>
    private bool IsValidPolygon(PointF[] segmentPoints)
    {
        bool pass = true;

        if (segmentPoints == null || segmentPoints.Length <= 0)
            throw new ArgumentException();

        foreach (PointF point in segmentPoints)
        {
            if (point.X < int.MinValue || point.X > int.MaxValue
                || point.Y < int.MinValue || point.Y > int.MaxValue)
            {
                pass = false;
                break;
            }
        }

        return pass;
    }

    #endregion Methods
}
