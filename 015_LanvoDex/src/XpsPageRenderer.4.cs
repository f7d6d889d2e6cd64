/*
 * Converts XPS page markup values into PDF drawing objects: transform strings become matrices,
 * color and brush strings become PDF brushes, and font and image references become PDF fonts and
 * images. Lengths are scaled from XPS units of 1/96 inch to 72-per-inch points through ToPoints.
 * Fonts, font streams and images are kept in dictionaries on the converter, and ICC color spaces
 * in colorSpaceCache, so repeated references reuse one object. ParseFloat and ParseDouble read
 * numbers with the invariant culture, so page markup parses the same on any machine locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Drawing;
using LanvoDex.Exporting.XPS;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Exporting.XPS.Elements;
using System.IO;
using LanvoDex.ColorSpace;
using System.Windows.Media.Imaging;
using LanvoDex.Graphics;
using LanvoDex.Actions;

internal partial class XpsPageRenderer : IDisposable
{
    #region Help Methods

    /// <summary>
    /// Reads the first six values of a separator-delimited transform; extra values are ignored.
    /// Only the two translation values are converted to points, because the other four are unitless
    /// scale and shear factors; for example "1,0,0,1,96,48" gives offsets 72 and 36.
    /// </summary>
    private System.Drawing.Drawing2D.Matrix ToDrawingMatrix(string A_0)
    {
        float[] numArray = null;
        if (A_0 != null)
        {
            numArray = new float[6];
            string[] strArray = A_0.Split(this.separators);
            for (int i = 0; i < numArray.Length; i++)
                numArray[i] = ParseFloat(strArray[i]);
            return new System.Drawing.Drawing2D.Matrix(numArray[0], numArray[1], numArray[2], numArray[3], this.ToPoints((double)numArray[4]), this.ToPoints((double)numArray[5]));
        }
        throw new ArgumentNullException(PdfNamedAction.b("", 2));
    }

    /// <summary>
    /// Same parse as ToDrawingMatrix, but builds a System.Windows.Media matrix, so the translation
    /// is again scaled to points and the other four values are kept as they are.
    /// </summary>
    private System.Windows.Media.Matrix ToMediaMatrix(string A_0)
    {
        float[] numArray = null;
        if (A_0 != null)
        {
            numArray = new float[6];
            string[] strArray = A_0.Split(this.separators);
            for (int i = 0; i < numArray.Length; i++)
                numArray[i] = ParseFloat(strArray[i]);
            return new System.Windows.Media.Matrix((double)numArray[0], (double)numArray[1], (double)numArray[2], (double)numArray[3], (double)this.ToPoints((double)numArray[4]), (double)this.ToPoints((double)numArray[5]));
        }
        throw new ArgumentNullException(PdfNamedAction.b("", 7));
    }

    /// <summary>
    /// Returns a cached image when the name was seen before; otherwise the extension decides
    /// whether the stream is decoded directly or converted first.
    /// </summary>
    private LanvoDex.Graphics.PdfImage LoadImage(string A_0)
    {
        PdfImage image;
        if (this.converter.GetImages().ContainsKey(A_0))
        {
            image = this.converter.GetImages()[A_0];
        }
        else if (System.IO.Path.GetExtension(A_0) == PdfNamedAction.b("", 3))
        {
            // Only the first frame is decoded and re-encoded as PNG in memory, so PdfImage gets a
            // format it can read; the image from this branch is not put into the image cache.
            WmpBitmapDecoder decoder = new WmpBitmapDecoder(this.converter.GetStream(A_0), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
            MemoryStream stream = new MemoryStream();
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(decoder.Frames[0]));
            encoder.Save(stream);
            image = PdfImage.FromStream(stream);
            stream.Dispose();
        }
        else
        {
            // Bitmaps from this branch are stored under their name, so later calls with the same
            // name return this instance.
            image = new PdfBitmap(this.converter.GetStream(A_0), this.cacheBitmaps);
            this.converter.GetImages()[A_0] = image;
        }
        return image;
    }

    private PdfFontBase GetFont(Glyphs A_0)
    {
        PdfTrueTypeFont font2 = null;
        // The em size is converted to points once, and that value is used both for the font and as
        // part of its cache key.
        float size = this.ToPoints(A_0.FontRenderingEmSize);
        if (A_0.UnicodeString != null)
        {
            GlyphFontHelper.ResolveFont(A_0.UnicodeString);
        }
        if (A_0.FontUri != null)
        {
            // Fonts are cached per URI and size by string concatenation, so "a.ttf" at 12 points
            // is keyed "a.ttf12"; each size gets its own PdfTrueTypeFont.
            if (this.converter.GetFonts().ContainsKey(A_0.FontUri + size))
            {
                font2 = this.converter.GetFonts()[A_0.FontUri + size];
            }
            else if (this.converter.GetFontStreams().ContainsKey(A_0.FontUri))
            {
                // The raw font stream is cached by URI alone, so a second size of the same font
                // reuses the stream; its position is reset because an earlier font construction
                // may have left it at the end.
                MemoryStream stream2 = (MemoryStream) this.converter.GetFontStreams()[A_0.FontUri];
                stream2.Position = 0L;
                stream2.Position = 0L;
                font2 = new PdfTrueTypeFont(stream2, size, A_0.FontUri);
                this.converter.GetFonts().Add(A_0.FontUri + size, font2);
            }
            else
            {
                // First use of this URI: the stream is fetched from the package and stored in both
                // caches, so the next size takes the branch above.
                MemoryStream stream = (MemoryStream) this.converter.GetFontStream(A_0.FontUri);
                stream.Position = 0L;
                stream.Position = 0L;
                font2 = new PdfTrueTypeFont(stream, size, A_0.FontUri);
                this.converter.GetFontStreams().Add(A_0.FontUri, stream);
                this.converter.GetFonts().Add(A_0.FontUri + size, font2);
            }
            return font2;
        }
        // A device font name is only used when there is no font URI; such fonts are built from a
        // System.Drawing font each time and are not cached. With neither set the method returns
        // null.
        if (A_0.DeviceFontName != null)
        {
            Font font4 = new Font(A_0.DeviceFontName, size, this.ToFontStyle(A_0.StyleSimulations));
            font2 = new PdfTrueTypeFont(font4, true);
            return font2;
        }
        return font2;
    }

    private byte[] RewriteBytes(byte[] A_0)
    {
        byte[] buffer = A_0;
        // Reads the bytes as an XPS document and writes it back out through XpsSerializer,
        // returning the re-serialized package bytes.
        DocumentContext3 document = (DocumentContext3) XpsComponentRegistry.GetInstance().GetDocumentReader().Read(FontFactoryProvider.GetDefault(), new ByteArrayXpsSource(buffer));
        using (MemoryStream stream = new MemoryStream())
        {
            XpsSerializer im = XpsSerializer.Create(document, stream);
            im.Serialize();
            stream.Close();
            // ToArray still returns the contents after Close, so the bytes are taken after the
            // stream is closed.
            return stream.ToArray();
        }
    }

    /// <summary>
    /// A null brush string returns null; the first branch resolves a resource reference, the other
    /// treats the string as a color value.
    /// </summary>
    private PdfBrush GetBrush(string A_0)
    {
        PdfBrush brush = null;
        if (A_0 == null)
        {
            return null;
        }
        if (A_0.Contains(PdfNamedAction.b("", 9)))
        {
            // Transparent is returned when the resource holds a brush kind other than the three
            // handled below.
            brush = PdfBrushes.Transparent;
            LanvoDex.Exporting.XPS.Schema.Brush item = FindResource(A_0) as LanvoDex.Exporting.XPS.Schema.Brush;
            if (item.Item is LinearGradientBrush)
            {
                return this.CreateLinearGradientBrush(item.Item as LinearGradientBrush);
            }
            if (item.Item is RadialGradientBrush)
            {
                return this.ConvertRadialGradientBrush(item.Item as RadialGradientBrush);
            }
            if (item.Item is SolidColorBrush)
            {
                return new PdfSolidBrush(new PdfRGBColor(this.ParseColor((item.Item as SolidColorBrush).Color)));
            }
        }
        else
        {
            if (A_0.StartsWith(PdfNamedAction.b("", 9)))
            {
                double alpha = 1d;
                return this.GetIccBrush(A_0, ref alpha);
            }
            else
            {
                return new PdfSolidBrush(new PdfRGBColor(System.Drawing.ColorTranslator.FromHtml(A_0)));
            }
        }
        return brush;
    }

    private FontStyle ToFontStyle(LanvoDex.Exporting.XPS.Schema.StyleSimulations A_0)
    {
        FontStyle style = FontStyle.Regular;
        switch (A_0)
        {
            case LanvoDex.Exporting.XPS.Schema.StyleSimulations.ItalicSimulation:
                style = FontStyle.Italic;
                break;

            case LanvoDex.Exporting.XPS.Schema.StyleSimulations.BoldSimulation:
                style = FontStyle.Bold;
                break;

            case LanvoDex.Exporting.XPS.Schema.StyleSimulations.BoldItalicSimulation:
                style = FontStyle.Bold | FontStyle.Italic;
                break;
        }
        return style;
    }

    private FontStyle ToFontStyle(PdfFontStyle A_0)
    {
        FontStyle style = FontStyle.Regular;
        if ((A_0 & PdfFontStyle.Bold) == PdfFontStyle.Bold)
        {
            style |= FontStyle.Bold;
        }
        if ((A_0 & PdfFontStyle.Italic) == PdfFontStyle.Italic)
        {
            style |= FontStyle.Italic;
        }
        if ((A_0 & PdfFontStyle.Strikeout) == PdfFontStyle.Strikeout)
        {
            style |= FontStyle.Strikeout;
        }
        if ((A_0 & PdfFontStyle.Underline) == PdfFontStyle.Underline)
        {
            style |= FontStyle.Underline;
        }
        return style;
    }

    /// <summary>
    /// XPS lengths are in 1/96 inch and PDF points are 1/72 inch, so 96 becomes 72 and 10 becomes
    /// 7.5.
    /// </summary>
    private float ToPoints(double A_0)
    {
        float num = (float) A_0;
        return ((num * 72f) / 96f);
    }

    private PointF ToPoints(PointF A_0)
    {
        return new PointF(this.ToPoints((double)A_0.X), this.ToPoints((double)A_0.Y));
    }

    /// <summary>
    /// Exact, case-sensitive match on family name; returns -1 when no private font family has that
    /// name.
    /// </summary>
    private int FindFamilyIndex(string A_0)
    {
        for (int i = 0; i < this.GetPrivateFonts().Families.Length; i++)
        {
            if (this.GetPrivateFonts().Families[i].Name == A_0)
            {
                return i;
            }
        }
        return -1;
    }

    private Color ParseColor(string A_0)
    {
        Color empty;
        // Comma-separated values are read as scRGB channels; a string with no comma falls through
        // to the HTML color parser.
        string[] strArray = A_0.Replace(PdfNamedAction.b("", 14), string.Empty).Split(new char[] { ',' });
        if (strArray != null && strArray.Length > 1)
        {
            int index = 0;
            double[] numArray = new double[4];
            // Four values mean alpha comes first; three values mean opaque alpha 1 followed by
            // red, green and blue.
            numArray[0] = this.Clamp((strArray.Length == 4) ? ParseDouble(strArray[index++]) : ((double)1d));
            numArray[1] = this.Clamp(ParseDouble(strArray[index++]));
            numArray[2] = this.Clamp(ParseDouble(strArray[index++]));
            numArray[3] = this.Clamp(ParseDouble(strArray[index++]));
            // Each channel is clamped to 0..1 and multiplied by 256, with exactly 1 mapped to 255
            // because 256 would be out of byte range; 0.5 gives 128.
            int alpha = (numArray[0] == 1d) ? 0xff : ((int)(numArray[0] * 256d));
            int red = (numArray[1] == 1d) ? 0xff : ((int)(numArray[1] * 256d));
            int green = (numArray[2] == 1d) ? 0xff : ((int)(numArray[2] * 256d));
            int blue = (numArray[3] == 1d) ? 0xff : ((int)(numArray[3] * 256d));
            return Color.FromArgb(alpha, red, green, blue);
        }
        empty = System.Drawing.ColorTranslator.FromHtml(A_0);
        return empty;
    }
    #endregion

    #region Static

    /// <summary>
    /// TryParse accepts any number style; if that fails, Parse is called only to raise the usual
    /// parse exception for the bad string.
    /// </summary>
    internal static float ParseFloat(string A_0)
    {
        float num = 0f;
        if (float.TryParse(A_0, NumberStyles.Any, CultureInfo.InvariantCulture, out num))
        {
            return num;
        }
        return float.Parse(A_0, CultureInfo.InvariantCulture);
    }

    internal static double ParseDouble(string A_0)
    {
        double result = 0d;
        if (double.TryParse(A_0, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
        {
            return result;
        }
        return double.Parse(A_0, CultureInfo.InvariantCulture);
    }
    #endregion


    /// <summary>
    /// Limits a color channel or alpha to the range 0 to 1, so out-of-range markup values never
    /// produce invalid color bytes.
    /// </summary>
    internal double Clamp(double A_0)
    {
        if (A_0 < 0d)
        {
            return 0d;
        }
        if (A_0 > 1d)
        {
            return 1d;
        }
        return A_0;
    }

    /// <summary>
    /// Reads an ICC color string split on spaces: the second part is the profile URI and the third
    /// holds comma-separated values, alpha first. The parsed alpha is written to A_1 only when the
    /// profile is found; otherwise, or when the prefix does not match, null is returned.
    /// </summary>
    internal PdfBrush GetIccBrush(string A_0, ref double A_1)
    {
        PdfSolidBrush brush = null;
        if (A_0.StartsWith(PdfNamedAction.b("", 13)))
        {
            string[] strArray = A_0.Split(new char[] { ' ' });
            string profileUri = strArray[1];
            byte[] profileData = null;
            PdfICCColorSpace key = null;
            int num = this.converter.GetColorProfileIndex(profileUri);
            if (num != -1)
            {
                string[] strArray2 = strArray[2].Split(new char[] { ',' });
                int num2 = strArray2.Length;
                // A cached color space is reused only when both the profile index and the number
                // of color components match, so one profile used with different component counts
                // gets separate entries.
                foreach (KeyValuePair<ColorSpaceKey, PdfICCColorSpace> pair in this.colorSpaceCache)
                {
                    if ((pair.Key.GetProfileIndex() == num) && (pair.Key.GetComponentCount() == (num2 - 1)))
                    {
                        key = pair.Value;
                        break;
                    }
                }
                if (key == null)
                {
                    MemoryStream mstream = this.converter.GetColorProfileStream(profileUri) as MemoryStream;
                    profileData = mstream.ToArray();
                    key = new PdfICCColorSpace();
                    key.ProfileData = profileData;
                    // Five values mean alpha plus four components, so the color space is set to
                    // four components with a CMYK alternate; for example "1,0.2,0.3,0.4,0.5" gives
                    // alpha 1 and components 0.2 to 0.5.
                    if (num2 == 5)
                    {
                        key.AlternateColorSpace = new PdfDeviceColorSpace(PdfColorSpace.CMYK);
                        key.ColorComponents = 4;
                    }
                    this.colorSpaceCache.Add(new ColorSpaceKey(num, profileData, num2 - 1), key);
                }
                double[] components = new double[(int)key.ColorComponents];
                A_1 = this.Clamp(ParseDouble(strArray2[0]));
                PdfICCColor pdfcolor = new PdfICCColor(key);
                // Values after the alpha fill the component array in order, each clamped to 0..1.
                for (int i = 1; i < num2; i++)
                {
                    components[i - 1] = this.Clamp(ParseDouble(strArray2[i]));
                }
                pdfcolor.ColorComponents = components;
                brush = new PdfSolidBrush(pdfcolor);
            }
        }
        return brush;
    }
}
