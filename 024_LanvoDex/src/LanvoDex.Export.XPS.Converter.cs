/*
 * Converts XPS page content into PDF drawing objects: images, TrueType fonts, brushes and colors,
 * plus unit and style conversions. Images and fonts are cached in the shared conversion context,
 * so later requests for the same part reuse the earlier object. Brush parsing sends a fill string
 * down one of three paths: a resource lookup, an ICC color space built from a profile part, or an
 * HTML-style color. ICC color spaces are kept in `colorSpaces` and matched on profile index and
 * component count. Dispose drops the context and page references, so no conversion call may follow
 * it.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Graphics;
using LanvoDex.Exporting.XPS.Schema;
using System.Globalization;
using System.Drawing;
using System.Windows.Media.Imaging;

internal partial class GlyphRunRenderer : IDisposable
{
    private PdfImage LoadImage(string tagName)
    {
        PdfImage image = null;

        // A cached image is returned as is; the key is the part name.
        if (context.Images().ContainsKey(tagName))
        {

            image = context.Images()[tagName];
        }
        else if (System.IO.Path.GetExtension(tagName) == ".wdp")
        {
            // Only the first frame of the .wdp part is used; it is re-encoded as PNG in memory
            // before being handed to PdfImage.
            BitmapSource source = new WmpBitmapDecoder(context.ReadPart(tagName), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default).Frames[0];

            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                BitmapEncoder be = new PngBitmapEncoder();
                be.Frames.Add(BitmapFrame.Create(source));
                be.Save(ms);

                // This branch does not add the result to the image cache, so every request for a
                // .wdp part decodes it again.
                image = PdfImage.FromStream(ms);
            }
        }
        else
        {
            image = PdfImage.FromStream(context.ReadPart(tagName));
            // Stored after loading so the next call for this part takes the cache branch.
            context.Images()[tagName] = image;
        }

        return image;
    }

	
    private PdfFontBase CreateFont(Glyphs glyph)
    {
        PdfTrueTypeFont pdfttFont = null;    	
    	
        // The XPS em size is converted to points first, so both the font and its cache key use
        // point sizes.
        float emSize = ToPoints(glyph.FontRenderingEmSize);

        if (glyph.FontUri != null)
        {
        	// The key joins URI and size as text, so one font file at two sizes yields two
        	// entries: a URI with 12 units becomes 9 points and the key ends in "9".
        	string key = glyph.FontUri + emSize;
        	
            if (context.Fonts().ContainsKey(key))
            {
                pdfttFont = context.Fonts()[key];
                return pdfttFont;
            }

            if (context.ResourceStreams().ContainsKey(glyph.FontUri))
            {
                // The font file stream is shared by every size of this font, so its position is
                // rewound before each new PdfTrueTypeFont reads it.
                System.IO.MemoryStream fontMs = (System.IO.MemoryStream)context.ResourceStreams()[glyph.FontUri];
                fontMs.Position = 0;
                fontMs.Position = 0;
                pdfttFont = new PdfTrueTypeFont(fontMs, emSize, glyph.FontUri);
                context.Fonts().Add(key, pdfttFont);

                return pdfttFont;
            }
            
            System.IO.MemoryStream ms = (System.IO.MemoryStream)context.GetPartStream(glyph.FontUri);
			ms.Position = 0;
			ms.Position = 0;
			
            pdfttFont = new PdfTrueTypeFont(
            ms,
            emSize, glyph.FontUri);
            // The stream is kept under the bare URI so other sizes of the same font skip reading
            // the part again.
            context.ResourceStreams().Add(glyph.FontUri, ms);
            context.Fonts().Add(key, pdfttFont);
         
            return pdfttFont;
        }
		else if (glyph.DeviceFontName != null)
        {
            // Device fonts are built from the system font name with simulated styles and are not
            // cached.
            Font font = new Font(glyph.DeviceFontName, emSize, ToFontStyleFromSimulations(glyph.StyleSimulations));
            pdfttFont = new PdfTrueTypeFont(font, true);
        }
		
        return pdfttFont;
	}
	
	
	private byte[] TransformBytes(byte[] data){
		
		byte[] cdata = data;
		
		// Loads the font from the byte array, writes a subset of it into a memory stream, and
		// returns those bytes; the stream is closed even when building fails.
		EmbeddedFont font = (EmbeddedFont)FontServiceLocator.GetInstance().GetFontLoader().LoadFont((KeyedItem)FontFactory4.Create(), new ByteArraySource(cdata));
		System.IO.MemoryStream subsetStream = new System.IO.MemoryStream();
        try{
            FontSubsetBuilder builder = FontSubsetBuilder.Create((FontProgram3)font, subsetStream);
		    builder.Build();
		    
		    cdata = subsetStream.ToArray();	
        }
        finally{
            subsetStream.Close();
        }
		return cdata;
	}
	
	private PdfBrush ParseBrush(string fill)
    {
        PdfBrush brush = null;
        

        // A null fill yields a null brush rather than an exception.
        if (fill == null)
        {
            return brush;            
        }

        // Fills naming Transparent begin as a transparent brush, which is replaced when the
        // resolved resource holds a solid, linear or radial brush.
        if (fill.Contains("Transparent"))
        {
            brush = PdfBrushes.Transparent;
            LanvoDex.Exporting.XPS.Schema.Brush b = ResolveResourceReference(fill) as LanvoDex.Exporting.XPS.Schema.Brush;

            if (b.Item is SolidColorBrush)
            {
                brush = new PdfSolidBrush((PdfRGBColor)ParseColor((b.Item as SolidColorBrush).Color));
            }
            else if (b.Item is LinearGradientBrush)
            {
                brush = CreateLinearBrush(b.Item as LinearGradientBrush);
            }
            else if (b.Item is RadialGradientBrush)
            {
                brush = CreateRadialBrush(b.Item as RadialGradientBrush);
            }

            return brush;
        }
        else if (fill.StartsWith("#"))
        {
        	double opacity = 1d;
            // The opacity read by CreateIccBrush is discarded here; only the brush is returned.
            return CreateIccBrush(fill, ref opacity);
        }

        // Any other fill is read as an HTML-style color by ColorTranslator.
        return new PdfSolidBrush(new LanvoDex.Graphics.PdfRGBColor(ColorTranslator.FromHtml(fill)));
    }

    private FontStyle ToFontStyleFromSimulations(StyleSimulations simulations)
    {
        FontStyle fs = FontStyle.Regular;

        // Values without a matching case, including no simulation, stay Regular.
        switch (simulations)
        {
            case StyleSimulations.ItalicSimulation:
                fs = FontStyle.Italic;
                break;
            case StyleSimulations.BoldSimulation:
                fs = FontStyle.Bold;
                break;
            case StyleSimulations.BoldItalicSimulation:
                fs = FontStyle.Bold | FontStyle.Italic;
                break;
        }

        return fs;
    }

    private FontStyle ToFontStyle(PdfFontStyle style)
    {
        FontStyle fs = FontStyle.Regular;

        // Each PDF style flag is tested on its own, so combined styles map to the matching
        // combined FontStyle.
        if ((style & PdfFontStyle.Bold) == PdfFontStyle.Bold)
        {
            fs |= FontStyle.Bold;
        }
        if ((style & PdfFontStyle.Italic) == PdfFontStyle.Italic)
        {
            fs |= FontStyle.Italic;
        }
        if ((style & PdfFontStyle.Strikeout) == PdfFontStyle.Strikeout)
        {
            fs |= FontStyle.Strikeout;
        }
        if ((style & PdfFontStyle.Underline) == PdfFontStyle.Underline)
        {
            fs |= FontStyle.Underline;
        }

        return fs;
    }

    private float ToPoints(double value)
    {
        // Converts XPS units at 96 per inch to PDF points at 72 per inch: 96 becomes 72 and 12
        // becomes 9.
        return (float)value * 72f / 96f;
    }

    private PointF PointToPoints(PointF point)
    {
        return new PointF(ToPoints(point.X), ToPoints(point.Y));
    }

    private int FindFontFamilyIndex(string familyName)
    {
        // Returns the first family whose name matches exactly, case included, or -1 when none
        // does.
        for (int i = 0; i < DocumentFonts().Families.Length; i++)
        {
            if (DocumentFonts().Families[i].Name == familyName)
            {
                return i;
            }
        }

        return -1;
    }

    private Color ParseColor(string value)
    {
        string text = value.Replace("", string.Empty);
        string[] parts = text.Split(',');
        Color color = Color.Empty;

        // With four comma parts the first is alpha; with three, alpha defaults to 1.
        if (parts != null && parts.Length > 1)
        {
            int index = 0;
            double[] channels = new double[4];
            channels[0] = Clamp01(parts.Length == 4 ? CreateBrush(parts[index++]) : 1d);
            channels[1] = Clamp01(CreateBrush(parts[index++]));
            channels[2] = Clamp01(CreateBrush(parts[index++]));
            channels[3] = Clamp01(CreateBrush(parts[index++]));

            // A channel of exactly 1 maps to 255, others scale by 256 and truncate: 0.5 gives 128
            // and 0.25 gives 64.
            int alpha = (int)(channels[0] == 1d ? 255d : channels[0] * 256d);
            int red = (int)(channels[1] == 1d ? 255d : channels[1] * 256d);
            int green = (int)(channels[2] == 1d ? 255d : channels[2] * 256d);
            int blue = (int)(channels[3] == 1d ? 255d : channels[3] * 256d);
            color = Color.FromArgb(alpha, red, green, blue);
        }
        else
        {
            color = ColorTranslator.FromHtml(value);
        }

        return color;
    }

    internal static float ParseFloat(string value)
    {
        float result = 0f;

        // Text that does not parse leaves the result at 0.
        if (float.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
        {
            result = float.Parse(value, CultureInfo.InvariantCulture);
        }

        return result;
    }

    internal static double CreateBrush(string value)
    {
        double result = 0d;

        // Text that does not parse gives 0, which the color code then reads as an empty channel.
        if (double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
        {
            result = double.Parse(value, CultureInfo.InvariantCulture);
        }

        return result;
    }

    /// <summary>
    /// Bounds a color channel or opacity to the range 0 to 1.
    /// </summary>
    internal double Clamp01(double value)
    {
        if (value < 0d)
        {
            return 0d;
        }
        if (value > 1d)
        {
            return 1d;
        }

        return value;
    }
	
    internal LanvoDex.Graphics.PdfBrush CreateIccBrush(string fill, ref double opacity)
    {
        PdfSolidBrush brush = null;

        if (!fill.StartsWith(""))
        {
            return brush;
        }

        // Second token names the profile part; the third is a comma list with opacity first and
        // the color components after it.
        string[] fills = fill.Split(' ');

        string key = fills[1];

        byte[] data = null;

        LanvoDex.ColorSpace.PdfICCColorSpace sc = null;

        // A profile part that cannot be found gives a null brush.
        int type = context.FindPartIndex(key);
        if (type == -1)
        {
            return brush;
        }

        string[] colors = fills[2].Split(',');
        // n counts opacity too, so the profile must supply n - 1 components; five values mean
        // opacity plus four CMYK components.
        int n = colors.Length;

        // Reuses an ICC color space already built for the same profile part and component count.
        foreach (KeyValuePair<ColorSpaceKey, LanvoDex.ColorSpace.PdfICCColorSpace> cs in colorSpaces)
        {

            if (cs.Key.GetProfileIndex() != type)
            {
            	continue;
            }

            if (cs.Key.GetComponentCount() == n - 1)
            {
                sc = cs.Value;
                break;
            }
        }

        if (sc == null)
        {
            System.IO.MemoryStream ms = context.GetContentStream(key) as System.IO.MemoryStream;
            data = ms.ToArray();

            sc = new LanvoDex.ColorSpace.PdfICCColorSpace();
            sc.ProfileData = data;
            // A five-value color gets a CMYK alternate space with four components; other counts
            // leave the color space defaults.
            if (n == 5)
            {
                sc.AlternateColorSpace = new LanvoDex.ColorSpace.PdfDeviceColorSpace(PdfColorSpace.CMYK);
                sc.ColorComponents = 4;
            }
            colorSpaces.Add(new ColorSpaceKey(type, data, n - 1), sc);
        }
        double[] colors1 = new double[(int)sc.ColorComponents];
        // Opacity goes back through the ref parameter, clamped to 0..1; "0.8,0.1,0.2,0.3,0.4"
        // gives opacity 0.8 and components 0.1 to 0.4.
        opacity = Clamp01(CreateBrush(colors[0]));
        LanvoDex.ColorSpace.PdfICCColor cc = new LanvoDex.ColorSpace.PdfICCColor(sc);
        for (int i = 1; i < colors.Length; i++)
        {
            colors1[i - 1] = Clamp01(CreateBrush(colors[i]));
        }
        cc.ColorComponents = colors1;
        brush = new PdfSolidBrush(cc);
        return brush;
    }
	
    private bool ArePointsInRange(PointF[] pointFs)
    {
        bool isvalid = true;
        

        // Null or empty input throws instead of returning false.
        if (pointFs == null || pointFs.Length < 1)
        {
            throw (new ArgumentException("wrong arguments"));
        }

        foreach (PointF p in pointFs)
        {
            // Any coordinate outside the Int32 range makes the whole set invalid; the scan stops
            // at the first one.
            if (p.X < Int32.MinValue || p.X > Int32.MaxValue || p.Y < Int32.MinValue || p.Y > Int32.MaxValue)
            {
                isvalid= false;
                break;
            }
        }

        return isvalid;
    }
    
    public void Dispose()
    {
        fixedPage = null;
        page = null;
        context = null;
        canvas = null;
        unitConvertor = null;

        // The scope is set to null after disposal, so a second Dispose call does not dispose it
        // again.
        if (conversionScope != null)
        {
            conversionScope.Dispose();
            conversionScope = null;
        }
    }
}
