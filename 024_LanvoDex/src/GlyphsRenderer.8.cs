/*
 * Helpers for turning XPS page content into PDF objects: invariant-culture number parsing,
 * conversion from 1/96-inch units to points, and resolution of images, fonts, brushes and ICC
 * colors. Images, font streams and PDF fonts are looked up in ResourceCache first and stored there
 * after creation, so repeated references reuse the same objects. CreateBrush picks a brush by the
 * form of its string: resource references become solid or gradient brushes, and other strings are
 * read as HTML colors. CreateIccBrush builds ICC-based solid brushes and keeps each color space in
 * IccProfiles for reuse. Dispose releases ResourceScope and drops the page and cache references.
 */
using System; 
using System.Collections.Generic; 
using System.Linq; 
using System.Xml.Serialization; 
using System.Drawing; 
using System.Globalization;
using LanvoDex.Exporting.XPS.Schema; 
using System.Windows.Media.Imaging; 
using LanvoDex.Graphics; 
using LanvoDex.ColorSpace; 
using LanvoDex.Exporting.XPS; 
using Visibility = LanvoDex.Exporting.XPS.Schema.Visibility; 
using FontStyle = System.Drawing.FontStyle; 
using Brush = LanvoDex.Exporting.XPS.Schema.Brush;
using System.IO;

internal partial class GlyphsRenderer : IDisposable 
{
    /// <summary>
    /// Tries any number style in the invariant culture first; if that fails, double.Parse runs, so
    /// malformed text throws FormatException instead of yielding zero.
    /// </summary>
    internal static double ParseDouble(string text)
    {
        double result;
        if (!double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
            result = double.Parse(text, CultureInfo.InvariantCulture);
        return result;
    }

    /// <summary>
    /// Same approach as ParseDouble, for single-precision values.
    /// </summary>
    internal static float ParseFloat(string text)
    {
        float result;
        if (!float.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
            result = float.Parse(text, CultureInfo.InvariantCulture);
        return result;
    }

    /// <summary>
    /// Converts 1/96-inch units to 1/72-inch points, so 96 becomes 72 and 12 becomes 9.
    /// </summary>
    private float ToPoints(double point)
    {
        return (float)point * 72f / 96f;
    }

    private PointF ToPoints(PointF point)
    {
return new PointF(this.ToPoints(point.X),this.ToPoints(point.Y));
    }

    #region Helper Methods

    /// <summary>
    /// Limits a value to the range 0 to 1. NaN fails both comparisons and is returned unchanged.
    /// </summary>
    internal double Clamp01(double value)
    {
        if (value < 0)
            return 0;
        if (value > 1)
            return 1;
        return value;
    }

    /// <summary>
    /// A cached image is returned when its URI is already in the image cache. Files with the WMP
    /// extension are decoded, and their first frame is re-encoded as PNG in memory and loaded from
    /// there. Other files are loaded straight from the resource stream and stored in the cache
    /// under their URI.
    /// </summary>
    private PdfImage LoadImage(string uri)
    {
        PdfImage image = null;
        if (ResourceCache.GetImages().ContainsKey(uri))
        {
            image = ResourceCache.GetImages()[uri];
        }
        else if (System.IO.Path.GetExtension(uri) == "<wmp-extension>")
        {
            WmpBitmapDecoder decoder = new WmpBitmapDecoder(ResourceCache.OpenStream(uri),
                BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
            MemoryStream ms = new MemoryStream();
            BitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(decoder.Frames[0]));
            encoder.Save(ms);
            image = PdfImage.FromStream(ms);
            ms.Dispose();
        }
        else
        {
            image = PdfImage.FromStream(ResourceCache.OpenStream(uri));
            ResourceCache.GetImages()[uri] = image;
        }
        return image;
    }

    /// <summary>
    /// PDF fonts from a FontUri are cached under the URI joined with the point size, so each size
    /// gets its own PdfTrueTypeFont while the font bytes are cached once per URI. Without a
    /// FontUri, a device font is built from DeviceFontName and the simulated style. If neither is
    /// set, null is returned.
    /// </summary>
    private PdfFontBase CreateFont(Glyphs glyphs)
    {
        PdfTrueTypeFont pdfFont = null;
        // FontRenderingEmSize is in 1/96-inch units, so 16 gives a 12-point font and a cache key
        // of the URI followed by "12".
        float size = ToPoints(glyphs.FontRenderingEmSize);
        if (glyphs.FontUri != null)
        {
            if (ResourceCache.GetPdfFonts().ContainsKey(glyphs.FontUri + size))
            {
                pdfFont = ResourceCache.GetPdfFonts()[glyphs.FontUri + size];
                return pdfFont;
            }
            if (ResourceCache.GetFontStreams().ContainsKey(glyphs.FontUri))
            {
                MemoryStream cached = (MemoryStream)ResourceCache.GetFontStreams()[glyphs.FontUri];
                // The cached stream was read by an earlier font, so it is rewound before another
                // size is created from it.
                cached.Position = 0;
                cached.Position = 0;
                pdfFont = new PdfTrueTypeFont(cached, size, glyphs.FontUri);
                ResourceCache.GetPdfFonts().Add(glyphs.FontUri + size, pdfFont);
                return pdfFont;
            }
            else
            {
                // The cast needs OpenFont to return a MemoryStream; any other stream type throws
                // InvalidCastException.
                MemoryStream ms = (MemoryStream)ResourceCache.OpenFont(glyphs.FontUri);
                ms.Position = 0;
                ms.Position = 0;
                pdfFont = new PdfTrueTypeFont(ms, (float)size, glyphs.FontUri);
                // The opened stream is kept so later sizes of the same font reuse it instead of
                // opening the resource again.
                ResourceCache.GetFontStreams().Add(glyphs.FontUri, ms);
                ResourceCache.GetPdfFonts().Add(glyphs.FontUri + size, pdfFont);
                return pdfFont;
            }
        }

        if (glyphs.DeviceFontName != null)
        {
            Font device = new Font(glyphs.DeviceFontName, size,
                ToFontStyle(glyphs.StyleSimulations));
            pdfFont = new PdfTrueTypeFont(device, true);
        }
        return pdfFont;


    }
    /// <summary>
    /// Wraps the font bytes in a font object from the font factory, writes it out through
    /// FontSubsetWriter into a memory stream, and returns that stream's bytes in place of the
    /// input.
    /// </summary>
    private byte[] RewriteXps(byte[] fontBuffer)
    {
        byte[] bytes = fontBuffer;
        FontData fontData = (FontData)XpselneTraHost.GetInstance().GetFontFactory()
            .Create((NamedItem)Context2.GetDefault(), new XpsByteSource(bytes));
        using (MemoryStream srcStream = new MemoryStream())
        {
            FontSubsetWriter writer = FontSubsetWriter.Create((Brush2)fontData, srcStream);
            writer.Write();
            fontBuffer = srcStream.ToArray();
        }
        return fontBuffer;

    }
    /// <summary>
    /// Case-sensitive linear search of installed family names; returns -1 when no family matches.
    /// GetInstalledFonts is called again on every comparison.
    /// </summary>
    private int FindFamilyIndex(string name)
    {
        for (int i = 0; i < this.GetInstalledFonts().Families.Length; i++)
        {
            if (this.GetInstalledFonts().Families[i].Name == name)
                return i;
        }
        return -1;
    }
    /// <summary>
    /// Each flag is tested on its own, so combinations carry over; Bold with Underline becomes
    /// FontStyle.Bold | FontStyle.Underline.
    /// </summary>
    private FontStyle ToFontStyle(PdfFontStyle pdfStyle)
    {
        var actual = FontStyle.Regular;
        if ((pdfStyle & PdfFontStyle.Bold) == PdfFontStyle.Bold)
            actual |= FontStyle.Bold;
        if ((pdfStyle & PdfFontStyle.Italic) == PdfFontStyle.Italic)
            actual |= FontStyle.Italic;
        if ((pdfStyle & PdfFontStyle.Strikeout) == PdfFontStyle.Strikeout)
            actual |= FontStyle.Strikeout;
        if ((pdfStyle & PdfFontStyle.Underline) == PdfFontStyle.Underline)
            actual |= FontStyle.Underline;
        return actual;
    }
    /// <summary>
    /// Any value other than the three simulations, including no simulation, gives Regular.
    /// </summary>
    private FontStyle ToFontStyle(StyleSimulations style)
    {
        var actual = FontStyle.Regular;
        switch (style)
        {
            case StyleSimulations.BoldSimulation:
                actual = FontStyle.Bold;
                break;
            case StyleSimulations.ItalicSimulation:
                actual = FontStyle.Italic;
                break;
            case StyleSimulations.BoldItalicSimulation:
                actual = FontStyle.Bold | FontStyle.Italic;
                break;
            default: break;
        }
        return actual;

    }

    /// <summary>
    /// Returns null for a null string. A string containing the marker is looked up as a resource.
    /// Solid brushes go through ParseColor and gradients through their own builders. A failed
    /// lookup or any other brush type yields the transparent brush.
    /// </summary>
    private PdfBrush CreateBrush(string str)
    {
        if (str != null)
        {
            PdfBrush brush = null;

            if (str.Contains(Convert.ToString("fuy7tt")))
            {
                brush = PdfBrushes.Transparent;
                var brushItem = LookupResource(str) as Brush;
                if (brushItem != null)
                {
                    if (brushItem.Item is SolidColorBrush)
                    {
                        brush = new PdfSolidBrush((PdfRGBColor)this.ParseColor((brushItem.Item as SolidColorBrush).Color));

                    }
                    else if (brushItem.Item is LinearGradientBrush)
                    {
                        brush = CreateLinearGradientBrush(brushItem.Item as LinearGradientBrush);
                    }
                    else if (brushItem.Item is RadialGradientBrush)
                    {
                        brush = CreateRadialGradientBrush(brushItem.Item as RadialGradientBrush);
                    }
                }
                return brush;
            }

            if (str.StartsWith(Convert.ToString("fuy7tt")))
            { 
             double i=1.0;
           return CreateIccBrush(str,ref i);
              
            }

            // ColorTranslator.FromHtml accepts forms such as #RRGGBB and color names, and throws
            // for text it cannot read as a color.
            return new PdfSolidBrush(new PdfRGBColor(ColorTranslator.FromHtml(str)));
        }
        
        return null;
    }

    #endregion

    /// <summary>
    /// Expects space-separated tokens, with the profile reference second and comma-separated values
    /// third. The first value is opacity and the rest are color components; for 0.5,1,0,0 the
    /// opacity is 0.5 and the components are 1, 0 and 0. Returns null when the string lacks the
    /// marker prefix or the profile is not found.
    /// </summary>
    internal PdfBrush CreateIccBrush(string gradient, ref double opacity)
    {

        double[] colorComponents = null;
        byte[] buffer = null;
        PdfICCColorSpace iccColor = null;
        int index = -1;
        string[] colorValues = null;
        int colorComponentCount = default(int);
        PdfBrush pdfBrush=null;
        if (!gradient.StartsWith("fuy7tt"))
            return pdfBrush;
        string[] fuy7ttValues = gradient.Split(new char[] { ' ' });
        string colorHrefValue = fuy7ttValues[1];
        index = ResourceCache.GetColorProfile(colorHrefValue);

        if (index == -1)
            return pdfBrush;

        colorValues = fuy7ttValues[2].Split(new char[] { ',' });
        colorComponentCount = colorValues.Length;
        // Reuses a color space already built for the same profile index and the same component
        // count, which excludes the opacity value.
        foreach (KeyValuePair<ColorProfileKey, PdfICCColorSpace> entry in IccProfiles)
        {
            if (entry.Key.GetIndex() == index && entry.Key.GetComponentCount() == colorComponentCount - 1)
            {
                iccColor = entry.Value;
                break;
            }
        }

        if (iccColor == null)
        {
            MemoryStream ms = ResourceCache.GetColorProfileContent(colorHrefValue) as MemoryStream;
            buffer = ms.ToArray();
            iccColor = new PdfICCColorSpace();
            iccColor.ProfileData = buffer;
            // Five values mean opacity plus four components, so the profile gets a CMYK alternate
            // space and four components. Other counts keep the PdfICCColorSpace defaults.
            if (colorComponentCount == 5)
            {
                iccColor.AlternateColorSpace = new PdfDeviceColorSpace(LanvoDex.Graphics.PdfColorSpace.CMYK);
                iccColor.ColorComponents = 4;
            }
            IccProfiles.Add(new ColorProfileKey(index, buffer, colorComponentCount - 1), iccColor);
        }

        // The array is sized by the color space, not by the number of values parsed. More values
        // than that makes the loop below throw IndexOutOfRangeException.
        colorComponents = new double[(int)iccColor.ColorComponents];
        // Opacity is clamped and handed back to the caller through the ref parameter.
        opacity = this.Clamp01(ParseDouble(colorValues[0]));
        PdfICCColor pdfColor = new PdfICCColor(iccColor);
        for (int i = 1; i < colorComponentCount; i++)
        {
            colorComponents[i - 1] = this.Clamp01(ParseDouble(colorValues[i]));
        }
        pdfColor.ColorComponents = colorComponents;
        pdfBrush = new PdfSolidBrush(pdfColor);
        return pdfBrush;
    }
    /// <summary>
    /// Strips '#' and splits on commas. With four parts they are A, R, G and B; with three, alpha
    /// is 1. Each channel is clamped and multiplied by 256, with exactly 1 mapped to 255, so 0.5
    /// gives 128. A single part sends the unmodified string to ColorTranslator.FromHtml.
    /// </summary>
    private System.Drawing.Color ParseColor(string strcolor)
    {
        string[] colorsStr = strcolor.Replace("#", string.Empty).Split(',');

        System.Drawing.Color color = System.Drawing.Color.Empty;
        if (colorsStr != null && colorsStr.Length > 1)
        {
            int i = 0;
            double[] dcolors = new double[4];
            dcolors[0] = this.Clamp01(colorsStr.Length == 4 ? ParseDouble(colorsStr[i++]) : 1);
            dcolors[1] = this.Clamp01(ParseDouble(colorsStr[i++]));
            dcolors[2] = this.Clamp01(ParseDouble(colorsStr[i++]));
            dcolors[3] = this.Clamp01(ParseDouble(colorsStr[i++]));

            int A = dcolors[0] == 1 ? 255 : (int)(dcolors[0] * 256);
            int R = dcolors[1] == 1 ? 255 : (int)(dcolors[1] * 256);
            int G = dcolors[2] == 1 ? 255 : (int)(dcolors[2] * 256);
            int B = dcolors[3] == 1 ? 255 : (int)(dcolors[3] * 256);
            color = System.Drawing.Color.FromArgb(A, R, G, B);
        }
        else
            color = System.Drawing.ColorTranslator.FromHtml(strcolor);

        return color;
    }

    /// <summary>
    /// Throws ArgumentException for a null array and returns false for an empty one. Any coordinate
    /// outside the int range, infinities included, gives false. NaN passes because both comparisons
    /// are false for it.
    /// </summary>
    private bool HasFinitePoints(PointF[] points)
    {
        if (points == null)
            throw new ArgumentException("Must be non null array");
        if (points.Length < 1)
            return false;
        foreach (PointF p in points)
        {
            if (p.X > int.MaxValue || p.X < int.MinValue)
                return false;
            if (p.Y > int.MaxValue || p.Y < int.MinValue)
                return false;
        }
        return true;
    }

    /// <summary>
    /// ResourceScope is disposed and nulled, so a second call skips it. The other fields are only
    /// cleared, not disposed.
    /// </summary>
    public void Dispose()
    {
        if (ResourceScope != null) {
            ResourceScope.Dispose();
            ResourceScope = null;
        }
        

        Canvas = null;
        XpsPage = null;
        ResourceCache = null;
        Page = null;
        UnitConverter = null;
    }
}
