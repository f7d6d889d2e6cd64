/*
 * Turns the resources named by an XPS page into PDF drawing objects: images, TrueType or device
 * fonts, and solid, gradient or ICC-based brushes built from XPS color strings. Images, fonts and
 * font streams are cached in the shared context, and ICC color spaces in the colorSpaces
 * collection, so repeated references reuse one PDF object. Font sizes and points are converted
 * from 96 units per inch to 72 points per inch. Dispose releases the last transform and drops the
 * page, context and canvas references, after which the parser cannot be used.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Media.Imaging;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.ColorSpace;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;

internal partial class PathDataParser2 : IDisposable
{
    #region 资源处理的方法

    /// <summary>
    /// Loads the image.
    /// </summary>
    /// <param name="res">The res.</param>
    /// <returns></returns>
    private PdfImage GetImage(string res)
    {
        // Images already converted under this resource name are returned from the context cache
        // without reading the package again.
        if (context.GetImages().ContainsKey(res))
        {
            return context.GetImages()[res];
        }
        // Images with this extension are read with the WPF WmpBitmapDecoder and re-encoded as PNG
        // for PdfImage. This branch returns the image without storing it in the cache.
        if (System.IO.Path.GetExtension(res)==PdfNamedAction.wyi(5033, 7))
        {
            PdfImage image = null;
            WmpBitmapDecoder decoder = new WmpBitmapDecoder(context.GetEntryStream(res), 
                BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
            MemoryStream stream = new MemoryStream();                
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            // Only the first frame of the source is converted.
            encoder.Frames.Add(BitmapFrame.Create((BitmapSource)decoder.Frames[0]));
            encoder.Save(stream);
            image = PdfImage.FromStream(stream);
            stream.Dispose();
            return image;
        }
        // All other image formats are handed to PdfBitmap directly and cached under the resource
        // name.
        PdfImage t=new PdfBitmap(context.GetEntryStream(res), cacheBitmaps);
        context.GetImages()[res] = t;
        return t;
    }

    /// <summary>
    /// Loads the font.
    /// </summary>
    /// <param name="glyphs">The glyphs.</param>
    /// <returns></returns>
    private PdfFontBase GetFont(Glyphs glyphs)
    {
        Font winFont = null;
        PdfTrueTypeFont font = null;

        // The cache key joins the font URI and the size in points, so one font file used at two
        // sizes gives two PdfTrueTypeFont objects sharing one stream; for example URI "/f.ttf" at
        // 12 units becomes size 9 and key "/f.ttf9".
        float devFontSize = ToPoints(glyphs.FontRenderingEmSize);

        if (glyphs.FontUri != null)
        {
            if (context.GetFonts().ContainsKey(glyphs.FontUri + devFontSize))
            {
                font = context.GetFonts()[glyphs.FontUri + devFontSize];
            }
            else if (context.GetStreams().ContainsKey(glyphs.FontUri)) //Font stream has been added.
            {
                MemoryStream fontStream = (MemoryStream)context.GetStreams()[glyphs.FontUri];
                fontStream.Position = 0;
                // Redirect position of stream to zero for reading.
                fontStream.Position = 0;
                font = new PdfTrueTypeFont(fontStream, devFontSize, glyphs.FontUri);
                context.GetFonts().Add(glyphs.FontUri + devFontSize, font);
            }
            else //Font stream has not been added.
            {
                // On first use the font data is opened from the package and its stream kept under
                // the bare URI so later sizes can reuse it.
                MemoryStream fontStream = (MemoryStream)context.OpenObfuscatedFont(glyphs.FontUri);

                // Redirect position of stream to zero for reading.
                fontStream.Position = 0;
                font = new PdfTrueTypeFont(fontStream, devFontSize, glyphs.FontUri);
                context.GetStreams().Add(glyphs.FontUri, fontStream);
                context.GetFonts().Add(glyphs.FontUri + devFontSize, font);
            }
        }
        else if (glyphs.DeviceFontName != null)
        {
            winFont = new Font(glyphs.DeviceFontName, devFontSize, SimulationToFontStyle(glyphs.StyleSimulations));
            font = new PdfTrueTypeFont(winFont, true);
        }
        
        return font;
    }

    #endregion

    #region 辅助功能的方法
    /// <summary>
    /// Loads the brush.
    /// </summary>
    /// <param name="brushID">The brush ID.</param>
    /// <returns></returns>
    private PdfBrush GetBrush(string brushID)
    {
        // A null brush ID means the element has no fill or stroke, so no brush is returned.
        if (brushID == null)
            return null;

        PdfBrush pdfBrush = null;
        // IDs containing this marker refer to a resource; the brush starts transparent and stays
        // so unless the resolved item is a solid, linear or radial brush.
        if (brushID.Contains(PdfNamedAction.wyi(5042, 12)))
        {
            pdfBrush = LanvoDex.Graphics.PdfBrushes.Transparent;
            LanvoDex.Exporting.XPS.Schema.Brush brush=ResolveResource(brushID) as LanvoDex.Exporting.XPS.Schema.Brush;

            if (brush.Item is LanvoDex.Exporting.XPS.Schema.SolidColorBrush)
            {
                pdfBrush = new PdfSolidBrush((PdfRGBColor)ParseColor((brush.Item as LanvoDex.Exporting.XPS.Schema.SolidColorBrush).Color));
            }
            else if (brush.Item is LinearGradientBrush)
            {
                pdfBrush = ConvertLinearGradient(brush.Item as LinearGradientBrush);
            }
            else if (brush.Item is RadialGradientBrush)
            {
                pdfBrush = ConvertRadialGradient(brush.Item as RadialGradientBrush);
            }
        }
        else if (brushID.StartsWith(PdfNamedAction.wyi(5057, 10)))
        {
            double alpha = 1d;
            return GetIccColorBrush(brushID, ref alpha);
        }
        else
        {
            //暂时处理出测试pdf之外的遇到的颜色问题 
            //针对 fill="#00364A"
            pdfBrush = new PdfSolidBrush(new PdfRGBColor(ColorTranslator.FromHtml(brushID)));

        }
        return pdfBrush;
    }

    /// <summary>
    /// Convert XPS style simulation to GDI+ font style
    /// </summary>
    /// <returns></returns>
    private FontStyle SimulationToFontStyle(StyleSimulations simulations)
    {

        FontStyle style = FontStyle.Regular;

        // Only the three listed simulations change the style; any other value gives Regular.
        switch (simulations)
        {
            case StyleSimulations.ItalicSimulation:
                style = FontStyle.Italic;
                break;
            case StyleSimulations.BoldSimulation:
                style = FontStyle.Bold;
                break;
            case StyleSimulations.BoldItalicSimulation:
                style = FontStyle.Bold | FontStyle.Italic;
                break;
        }

        return style;
    }

    /// <summary>
    /// Convert PdfFontStyle to System.Drawing.FontStyle
    /// </summary>
    /// <param name="style">PdfFontStyle value.</param>
    /// <returns></returns>
    private FontStyle ToFontStyle(PdfFontStyle style)
    {
        // Each PDF flag is tested on its own and OR-ed in, so combined styles such as bold and
        // underline carry over together.
        FontStyle fontStyle = FontStyle.Regular;

        if ((style & PdfFontStyle.Bold) == PdfFontStyle.Bold)
        {
            fontStyle |= FontStyle.Bold;
        }
        if ((style & PdfFontStyle.Strikeout) == PdfFontStyle.Strikeout)
        {
            fontStyle |= FontStyle.Strikeout;
        }
        if ((style & PdfFontStyle.Italic) == PdfFontStyle.Italic)
        {
            fontStyle |= FontStyle.Italic;
        }
        if ((style & PdfFontStyle.Underline) == PdfFontStyle.Underline)
        {
            fontStyle |= FontStyle.Underline;
        }
        return fontStyle;
    }

    /// <summary>
    /// Converts double to float and unit conversion.
    /// </summary>
    /// <param name="value">Value converted.</param>
    /// <returns>Float value.</returns>
    private float ToPoints(double value)
    {
        //72/96=0.75
        return (float)value * 72f / 96f;
    }

    /// <summary>
    /// Converts point X,Y and unit conversion.
    /// </summary>
    /// <param name="point">Point converted.</param>
    /// <returns>Point value.</returns>
    private PointF ConvertPoint(PointF point)
    {
        return new PointF(ToPoints(point.X), ToPoints(point.Y));
    }

    /// <summary>
    /// Linear search by exact family name; returns -1 when no private font family matches.
    /// </summary>
    private int FindFontFamilyIndex(string fontName)
    {
        for (int i = 0; i < PrivateFonts().Families.Length; i++)
        {
            if (PrivateFonts().Families[i].Name == fontName)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// 颜色转换（ContextColor ,MC扩展)
    /// </summary>
    /// <param name="color">XPS、MC颜色表达形式</param>
    /// <returns>Color</returns>
    private Color ParseColor(String color)
    {
        // After removing the marker the string is split on commas; a single item is treated as an
        // HTML color such as a hex or named color.
        string[] items = color.Replace(PdfNamedAction.b("", 19), string.Empty).Split(',');
        if (items == null || items.Length <= 1)
        {
            return ColorTranslator.FromHtml(color);
        }

        int startIndex = 0;
        double[] sc = new double[4];

        // With four items the first is alpha; with three, alpha is 1. Only four items are read.
        sc[0] = Clamp01(items.Length == 4 ? ParseDouble(items[startIndex++]) : 1);
        sc[1] = Clamp01(ParseDouble(items[startIndex++]));
        sc[2] = Clamp01(ParseDouble(items[startIndex++]));
        sc[3] = Clamp01(ParseDouble(items[startIndex++]));

        // Channels are scaled by 256 and 1 is mapped to 255 so the result stays within a byte;
        // "0.5,1,0,0" gives alpha 128, red 255, green 0, blue 0.
        int alpha = (sc[0] == 1) ? 255 : (int)(sc[0] * 256);
        int red = (sc[1] == 1) ? 255 : (int)(sc[1] * 256);
        int green = (sc[2] == 1) ? 255 : (int)(sc[2] * 256);
        int blue = (sc[3] == 1) ? 255 : (int)(sc[3] * 256);

        //Convert it to device-independent color.
        Color deviceColor = Color.FromArgb(alpha, red, green, blue);
        return deviceColor;
    }

    /// <summary>
    /// Parses with the invariant culture so a dot is always the decimal separator; unparsable text
    /// yields 0.
    /// </summary>
    internal static float ParseFloat(String color)
    {
        float sc = default(float);
        if (float.TryParse(color, NumberStyles.Any, CultureInfo.InvariantCulture, out sc))
        {
            sc = float.Parse(color, CultureInfo.InvariantCulture);
        }
        return sc;
    }

    /// <summary>
    /// Same rules as ParseFloat, for double values.
    /// </summary>
    internal static double ParseDouble(String color)
    {
        double sc = default(double);
        if (double.TryParse(color, NumberStyles.Any, CultureInfo.InvariantCulture, out sc))
        {
            sc = double.Parse(color, CultureInfo.InvariantCulture);
        }
        return sc;
    }

    /// <summary>
    /// 如果值 > 1, 返回 1. 如果小于 0, 返回 0.
    /// </summary>
    internal double Clamp01(double value)
    {
        // NaN fails both comparisons and is returned unchanged.
        if (value > 1.0)
        {
            return 1.0;
        }
        else if (value < 0)
        {
            return 0.0;
        }
        else
        {
            return value;
        }
    }


    /// <summary>
    /// 映射颜色值到 Pdf 刷子
    /// </summary>
    internal PdfBrush GetIccColorBrush(String scStr, ref double alpha)
    {
        PdfSolidBrush brush = null;
        if (!scStr.StartsWith(PdfNamedAction.b("", 10)))
        {
            return brush;
        }

        String[] items = scStr.Split(' ');
        String iccProfFileName = items[1];
        Byte[] iccData = null;
        PdfICCColorSpace iccProfile = null;

        int arrUid = context.FindEntryIndex(iccProfFileName);

        if (arrUid == -1)
        {
            return null;
        }

        string[] parts = items[2].Split(',');
        int keySize = parts.Length;
        // A cached color space is reused only when both the entry index and the component count,
        // alpha excluded, match.
        foreach (KeyValuePair<IccProfileKey, PdfICCColorSpace> kvp in colorSpaces)
        {
            if (kvp.Key.Id == arrUid && kvp.Key.ColorComponents == (keySize - 1))
            {
                iccProfile = kvp.Value;
                break;
            }
        }

        if (iccProfile == null)
        {
            iccData = (context.ReadXmlEntry(iccProfFileName) as MemoryStream).ToArray();
            iccProfile = new PdfICCColorSpace();
            iccProfile.ProfileData = iccData;
            // Five values (alpha plus four) mark a CMYK profile, so CMYK is set as the alternate
            // color space.
            if (keySize == 5)
            {
                iccProfile.AlternateColorSpace = new PdfDeviceColorSpace(PdfColorSpace.CMYK);
                iccProfile.ColorComponents = 4;
            }
            colorSpaces.Add(new IccProfileKey(arrUid, iccData, keySize - 1), iccProfile);
        }

        double[] components = new double[iccProfile.ColorComponents];
        // Alpha is written back through the ref parameter, clamped to 0..1, while the components
        // fill the ICC color in order.
        alpha = Clamp01(ParseDouble(parts[0]));
        PdfICCColor icc = new PdfICCColor(iccProfile);
        for (int i = 1; i < parts.Length; i++)
        {
            components[i - 1] = Clamp01(ParseDouble(parts[i]));
        }
        icc.ColorComponents = components;
        brush = new PdfSolidBrush(icc);

        return brush;
    }

    /// <summary>
    /// 判断所有点的坐标是否在范围内。
    /// </summary>
    bool AllPointsFinite(PointF[] data)
    {
        // Null or empty input throws rather than returning a result.
        if (data == null || data.Length < 1)
        {
            throw new ArgumentException(PdfNamedAction.wyi(5185, 5));
        }

        // The bound is int.MaxValue as a float, about 2.147e9; infinities fall outside it, while
        // NaN fails both comparisons and counts as in range.
        const float unit = int.MaxValue;
        bool result = true;
        foreach (PointF p in data)
        {
            //判断x的值是否超出范围
            if (p.X > unit || p.X < -1 * unit)
            {
                result = false;
            }
            //判断y的值是否超出范围
            if (p.Y > unit || p.Y < -1 * unit)
            {
                result = false;
            }
        }
        return result;
    }

    #endregion

    #region 释放非托管资源

    /// <summary>
    /// Releases all resources used by this instance.
    /// </summary>
    public void Dispose()
    {
        // The transform is nulled after disposal so a second Dispose call does nothing more.
        if (lastTransform != null)
        {
            lastTransform.Dispose();
            lastTransform = null;
        }

        fixedPage = null;
        page = null;
        context = null;
        canvas = null;
        unitConvertor = null;
    } 
    #endregion
}

/// <summary>
/// ICC配置文件作为哈希结构。
/// </summary>
internal class IccProfileKey
{
    int id;
    byte[] profileData;
    int colorComponents;

    public int Id
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }

    public byte[] ProfileData
    {
        get
        {
            return profileData;
        }
        set
        {
            profileData = value;
        }
    }

    public int ColorComponents
    {
        get
        {
            return colorComponents;
        }
        set
        {
            colorComponents = value;
        }
    }

    /// <summary>
    /// size is the number of color components, not counting alpha.
    /// </summary>
    public IccProfileKey(int id, byte[] data, int size)
    {
        Id = id;
        ProfileData = data;
        ColorComponents = size;
    }
}
