/*
 * Converts XPS page resources into PDF objects: images, TrueType fonts, brushes, colours and unit
 * sizes. Images and fonts are looked up in dictionaries on resourceCache first and stored there
 * once built, so repeated references reuse one object. ICC colour spaces are reused in the same
 * way through iccColorSpaces. Brush strings are routed by form (static resource reference, sc# ICC
 * colour, or HTML colour) and their numbers go through ParseDouble and ClampUnit. Dispose sets
 * resourceCache to null, so the loading helpers need a parser that has not been disposed.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using System.Globalization;
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.ColorSpace;
using Schema = LanvoDex.Exporting.XPS.Schema;

internal partial class PathDataParser : IDisposable
{
    #region Methods
    private PdfImage LoadImage(string uri)
    {
        PdfImage img = null;
        // The uri itself is the cache key, so an image referenced many times on a page is decoded
        // only once.
        if (resourceCache.jok().ContainsKey(uri))
        {
            img = resourceCache.jok()[uri];
        }
        else if (Path.GetExtension(uri) == ".wdp")
        {
            WmpBitmapDecoder decoder = new WmpBitmapDecoder(resourceCache.jop(uri)
                                , BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
            MemoryStream ms = new MemoryStream();
            var encoder = new PngBitmapEncoder();

            // Only the first frame is kept; it is re-encoded as PNG in memory so PdfImage can read
            // it as an ordinary raster stream.
            encoder.Frames.Add(BitmapFrame.Create(decoder.Frames[0]));
            encoder.Save(ms);
            img = PdfImage.FromStream(ms);
            // The image result is not added to the cache here, so each use of the same .wdp uri
            // decodes it again.
            ms.Dispose();
        }
        else
        {
            img = PdfImage.FromStream(resourceCache.jop(uri));
            resourceCache.jok()[uri] = img;
        }
        return img;
    }

    /// <summary>
    /// Load the PdfFont instance from cache if the font fileUri
    /// has already been added into cache
    /// Otherwise, parse the font file and create a new PdfFont
    /// </summary>
    private PdfFontBase CreateFont(Schema.Glyphs glyph)
    {
        PdfTrueTypeFont font = null;
        string keyString;
        // The size is converted before it is used in the cache key, e.g. an em size of 16 becomes
        // 12 points and the key becomes FontUri + "12".
        float convertedFootSize = DipToPoints(glyph.FontRenderingEmSize);

        //1. Use the font embedded in the document.
        if (glyph.FontUri != null)
        {
            // Fonts are cached per uri and size, because each PdfTrueTypeFont instance is built
            // for one size.
            keyString = glyph.FontUri + convertedFootSize;
            if (resourceCache.joj().ContainsKey(keyString))
            {
                font = resourceCache.joj()[keyString];
            }
            else if (resourceCache.jol().ContainsKey(glyph.FontUri))
            {
                //Reuse the font stream that has already been read
                MemoryStream stream = (MemoryStream)(resourceCache.jol()[glyph.FontUri]);
                // The shared stream may have been read to its end by an earlier font, so it is
                // rewound before the next parse starts.
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                font = new PdfTrueTypeFont(stream, convertedFootSize, glyph.FontUri);
                resourceCache.joj().Add(keyString, font);
            }
            else
            {
                //Read the font from the document font file
                MemoryStream stream = (MemoryStream)(resourceCache.jou(glyph.FontUri));
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                font = new PdfTrueTypeFont(stream, convertedFootSize, glyph.FontUri);
                // The raw stream is kept under the bare uri so that later sizes of the same font
                // skip re-reading the file.
                resourceCache.jol().Add(glyph.FontUri, stream);
                resourceCache.joj().Add(keyString, font);
            }
            return font;
        }

        //2. Otherwise use the device font
        if (glyph.DeviceFontName != null)
        {
            // The device font fallback is not cached, so each call builds a new GDI font and
            // PdfTrueTypeFont.
            System.Drawing.Font tempFont = new System.Drawing.Font(glyph.DeviceFontName, convertedFootSize, ConvertStyleSimulations(glyph.StyleSimulations));
            font = new PdfTrueTypeFont(tempFont, true);
        }

        // Returns null when the glyph has neither a FontUri nor a DeviceFontName.
        return font;
    }

    private byte[] SerializeToBytes(byte[] fontBytes)
    {
        byte[] source = fontBytes;
        // The font bytes are turned into an XmlPartDocument, which is then cast to FontDescriptor
        // and handed to the writer.
        XmlPartDocument document = (XmlPartDocument)XmlTransformHost.amet().__n4e07408562bedb8b60ce05c1().__n5feceb66ffc86f38d952786c((TransformOptions)TransformProvider.nol(), new ByteArrayContentSource(source));

        using (MemoryStream stream = new MemoryStream())
        {
            FontWriterBase writer = FontWriterBase.aebg((FontDescriptor)document, stream);
            writer.aebg();
            // The returned array holds whatever the writer produced; the input array is only read.
            fontBytes = stream.ToArray();
        }

        return fontBytes;
    }

    #region Fill Brush
    private PdfBrush CreateBrush(string brushValue)
    {
        // A missing brush attribute yields no brush, not an error.
        if (brushValue == null)
        {
            return null;
        }

        if (brushValue.Contains("{StaticResource "))
        {
            // Transparent is the result when the resource is found but holds a brush type other
            // than the three handled below.
            PdfBrush brush = PdfBrushes.Transparent;
            Schema.Brush brushResource = FindResource(brushValue) as Schema.Brush;
            if (brushResource.Item is Schema.SolidColorBrush)
            {
                brush = new PdfSolidBrush(new PdfRGBColor(ParseColor((brushResource.Item as Schema.SolidColorBrush).Color)));
            }
            else if (brushResource.Item is Schema.LinearGradientBrush)
            {
                brush = CreateLinearGradientBrush(brushResource.Item as Schema.LinearGradientBrush);
            }
            else if (brushResource.Item is Schema.RadialGradientBrush)
            {
                brush = ConvertRadialGradient(brushResource.Item as Schema.RadialGradientBrush);
            }
            return brush;
        }

        if (brushValue.StartsWith("{sc#"))
        {
            double opacity = 1;
            // The opacity parsed out of the ICC value is discarded here, because this overload
            // returns only the brush.
            return CreateIccBrush(brushValue, ref opacity);
        }

        // Any remaining value is treated as an HTML colour, e.g. "#FF0000" gives red.
        return new PdfSolidBrush(new PdfRGBColor(ColorTranslator.FromHtml(brushValue)));
    }

    internal PdfBrush CreateIccBrush(string brushValue, ref double opacity)
    {
        PdfSolidBrush brush = null;
        if (!brushValue.StartsWith("{sc#"))
        {
            return brush;
        }

        // The value is split on spaces: the second token names the ICC profile and the third holds
        // comma-separated numbers, the first of them opacity.
        string[] variables = brushValue.Split(' ');

        string iccName = variables[1];

        byte[] profileBytes = null;
        PdfICCColorSpace iccPdfColorSpace = null;

        int profileIndex = resourceCache.joo(iccName);
        // An unknown profile name yields a null brush, not an exception.
        if (profileIndex == -1)
        {
            return brush;
        }

        string[] values = variables[2].Split(',');
        // componentCount includes the opacity entry, so the colour-component count is
        // componentCount - 1, e.g. five values give four colour components.
        int componentCount = values.Length;
        // Reuses a colour space already built for the same profile index and the same number of
        // colour components.
        foreach (var item in iccColorSpaces)
        {
            if ((item.Key.yse() == profileIndex)
                && (item.Key.ysg() == componentCount - 1))
            {
                iccPdfColorSpace = item.Value;
                break;
            }
        }

        if (iccPdfColorSpace == null)
        {
            profileBytes = (resourceCache.jon(iccName) as MemoryStream).ToArray();
            iccPdfColorSpace = new PdfICCColorSpace();
            iccPdfColorSpace.ProfileData = profileBytes;

            // Five values mean four colour components, so the space is set up as four-component
            // with a CMYK alternate.
            if (componentCount == 5)
            {
                iccPdfColorSpace.AlternateColorSpace = new PdfDeviceColorSpace(PdfColorSpace.CMYK);
                iccPdfColorSpace.ColorComponents = 4;
            }

            iccColorSpaces.Add(new ColorSpaceKey(profileIndex, profileBytes, componentCount - 1), iccPdfColorSpace);
        }

        Double[] colors = new double[(int)iccPdfColorSpace.ColorComponents];
        // The opacity is written back through the ref parameter, clamped to 0..1.
        opacity = ClampUnit(ParseDouble(values[0]));

        for (int i = 1; i < values.Length; i++)
        {
            // Colour values are shifted down by one index because values[0] was the opacity.
            colors[i - 1] = ClampUnit(ParseDouble(values[i]));
        }
        PdfICCColor iccColor = new PdfICCColor(iccPdfColorSpace);
        iccColor.ColorComponents = colors;

        brush = new PdfSolidBrush(iccColor);
        return brush;
    }

    private bool AreAllPointsFinite(PointF[] points)
    {
        // Null or empty input is rejected rather than reported as legal.
        if (points == null || points.Length < 1)
            throw new ArgumentException("points");

        bool legality = true;
        foreach (PointF point in points)
        {
            // Any coordinate outside the int range, infinities included, makes the whole array
            // illegal, and the scan stops at the first one found.
            if (point.X < int.MinValue || point.X > int.MaxValue || point.Y < int.MinValue || point.Y > int.MaxValue)
            {
                legality = false;
                break;
            }
        }

        return legality;
    }
    #endregion
    #region Get Font Style
    private FontStyle ConvertStyleSimulations(Schema.StyleSimulations styleSimulations)
    {
        FontStyle fontStyle = FontStyle.Regular;
        // Any other simulation value, including none, maps to Regular.
        switch (styleSimulations)
        {
            case Schema.StyleSimulations.ItalicSimulation:
                fontStyle = FontStyle.Italic;
                break;
            case Schema.StyleSimulations.BoldSimulation:
                fontStyle = FontStyle.Bold;
                break;
            case Schema.StyleSimulations.BoldItalicSimulation:
                fontStyle = FontStyle.Bold | FontStyle.Italic;
                break;
            default:
                break;
        }

        return fontStyle;
    }

    private FontStyle ConvertPdfFontStyle(PdfFontStyle style)
    {
        FontStyle gdiStyle = FontStyle.Regular;

        //If bold
        if ((style & PdfFontStyle.Bold) == PdfFontStyle.Bold)
        {
            // Assigns instead of ORing because gdiStyle is still Regular at this point; later
            // flags are added with |=.
            gdiStyle = FontStyle.Bold;
        }

        //if italic
        if ((style & PdfFontStyle.Italic) == PdfFontStyle.Italic)
        {
            gdiStyle |= FontStyle.Italic;
        }

        //if underline
        if ((style & PdfFontStyle.Underline) == PdfFontStyle.Underline)
        {
            gdiStyle |= FontStyle.Underline;
        }

        //if StrikeOut
        if ((style & PdfFontStyle.Strikeout) == PdfFontStyle.Strikeout)
        {
            gdiStyle |= FontStyle.Strikeout;
        }

        return gdiStyle;
    }
    
    #endregion

    #region Unit Corvertor
    /// <summary>
    /// Convert XPS unit to PDF unit
    /// 1 XPS unit = 1/96 inch = 72/96 in PDF unit
    /// </summary>
    private float DipToPoints(double size)
    {
        // One XPS unit is 1/96 inch and one point is 1/72 inch, e.g. 96 becomes 72.
        return (float)size * 72f / 96f;
    }

    /// <summary>
    /// Convert a point in XPS units to PDF units
    /// </summary>
    private PointF ConvertPoint(PointF point)
    {
        return new PointF(DipToPoints(point.X), DipToPoints(point.Y));
    }

    private int FindFontFamilyIndex(string name)
    {
        // Returns the index of the first family whose name matches exactly, or -1 when there is
        // none.
        for (int i = 0; i < this.yrp().Families.Length; i++)
        {
            if (this.yrp().Families[i].Name == name)
                return i;
        }
        return -1;
    }
    #endregion

    #region Convertor
    private Color ParseColor(string colorString)
    {
        #region sc variable
        double[] temp;
        #endregion

        Color returnValue;

        // The sc# prefix is removed, so values with commas are read as scRGB channels in the range
        // 0..1.
        string str = colorString.Replace("sc#", string.Empty);
        string[] variable = str.Split(',');

        // A value with no comma falls through to HTML colour parsing of the unchanged string.
        if (variable != null && variable.Length > 1)
        {
            int position = 0;
            double[] array = new double[4];

            // With four values the first is alpha; with three, alpha defaults to 1 and the first
            // value is red.
            array[0] = ClampUnit(variable.Length == 4 ? ParseDouble(variable[position++]) : 1);
            array[1] = ClampUnit(ParseDouble(variable[position++]));
            array[2] = ClampUnit(ParseDouble(variable[position++]));
            array[3] = ClampUnit(ParseDouble(variable[position++]));

            #region sc 
            // temp is the same array as array, so each channel is overwritten in place after it
            // has been tested.
            temp = array;
            #endregion


            // A value of exactly 1 maps to 255 instead of 256, which would be out of range for
            // Color.FromArgb.
            if (array[0] == 1)
            {
                temp[0] = 255;
            }
            else
            {
                //alpha
                temp[0] = (short)(array[0] * 256);
            }

            if (array[1] == 1)
            {
                temp[1] = 255;
            }
            else
            {
                //R
                temp[1] = (short)(array[1] * 256);
            }

            if (array[2] == 1)
            {
                temp[2] = 255;
            }
            else
            {
                //G
                temp[2] = (short)(array[2] * 256);
            }

            if (array[3] == 1)
            {
                temp[3] = 255;
            }
            else
            {
                //B
                temp[3] = (short)(array[3] * 256);
            }


            int alpha = (int)temp[0];
            int red = (int)temp[1];
            int green = (int)temp[2];
            int blue = (int)temp[3];

            // For example, "sc#1,0.5,0" gives alpha 255, red 255, green 128 and blue 0.
            returnValue = Color.FromArgb(alpha, red, green, blue);
        }
        else
        {
            returnValue = ColorTranslator.FromHtml(colorString);
        }
        return returnValue;
    }

    internal static float ParseFloat(string value)
    {
        float ret = 0;

        // Uses the invariant culture so a decimal point is read the same on every system locale;
        // text that fails TryParse leaves 0.
        if (float.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out ret))
        {
            ret = float.Parse(value, CultureInfo.InvariantCulture);
        }

        return ret;
    }

    internal static double ParseDouble(string value)
    {
        double ret = 0;

        // Unparseable text yields 0, and the invariant culture makes "0.5" parse the same on every
        // system locale.
        if (Double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out ret))
        {
            ret = Double.Parse(value, CultureInfo.InvariantCulture);
        }

        return ret;
    }

    internal double ClampUnit(double value)
    {
        // Clamps to the unit range, e.g. -0.2 gives 0 and 1.3 gives 1.
        if (value < 0)
        {
            return 0;
        }

        if (value > 1)
        {
            return 1;
        }

        return value;
    }
    #endregion
    #endregion XPS drawing context

    #region IDisposable Members
    /// <summary>
    /// Releases the objects held by the parser
    /// </summary>
    public void Dispose()
    {

        fixedPage = null;
        page = null;
        resourceCache = null;
        canvas = null;
        unitConvertor = null;
        // The matrix is disposed only if one exists, and it is set to null so that a second
        // Dispose call skips it.
        if (currentMatrix != null)
        { currentMatrix.Dispose();
          currentMatrix = null;
        }

    }
    #endregion
}
