/*
 * Builds font metric objects for a fixed set of CJK font families, and provides a 32-bit bitmap
 * kept entirely in one byte array. The static CreateFont picks a per-family Combine method from
 * the requested family. That method fills a width table, fixed ascent and descent, size, underline
 * position and a style string. CreateFont then stamps the name and the sub- and superscript
 * factors shared by every family. BmpCanvas allocates its array once and writes the BMP headers
 * into its start from the constructor. SetPixel then writes BGRA pixels after the headers, and
 * OutStream hands the whole array to callers.
 */
using System;
using LanvoDex;
using LanvoDex.Graphics;

/// <summary>
/// Creates the metrics of the standard CJK fonts.
/// </summary>
internal sealed class CjkFontFactory
{
    #region Const variables
    /// <summary>
    /// CreateFont assigns this one value, 1.52, to both SubscriptSizeFactor and
    /// SuperscriptSizeFactor of every metric it returns, so no family has its own factor.
    /// </summary>
    private const float globalAscent        = 1.52f;
    #endregion

    #region 'Constructors'
    /// <summary>
    /// The private constructor prevents instances; the factory is used only through the static
    /// CreateFont.
    /// </summary>
    private CjkFontFactory()
    {
    }
    #endregion

    /// <summary>
    /// Creates the metrics of a CJK font.
    /// </summary>
    /// <param name="fontFamily">The font family of CJK.</param>
    /// <param name="style">The font style.</param>
    /// <param name="size">The font size.</param>
    /// <returns>The metrics of specific CJK font .</returns>
    public static CjkFontData CreateFont(PdfCjkFontFamily fontFamily, PdfFontStyle style, float size)
    {
        // Every listed case assigns a metric and the default case throws, so newMetric is never
        // null when the property assignments after the switch run.
        CjkFontData newMetric = null;

        switch ( fontFamily )
        {
            case PdfCjkFontFamily.HeiseiKakuGothicW5:
                newMetric = CombineHeiseiKakuGothicW5(style, size);
                break;
            case PdfCjkFontFamily.HeiseiMinchoW3:
                newMetric = CombineHeiseiMin(style, size);
                break;
            case PdfCjkFontFamily.HanyangSystemsGothicMedium:
                newMetric = CombineHanyangSystemsGothicMedium(style, size);
                break;
            case PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
                newMetric = CombineHanyangSystemsShinMyeongJoMedium(style, size);
                break;
            case PdfCjkFontFamily.MonotypeHeiMedium:
                newMetric = CombineAdobeGB1MonotypeHeiMedium(style, size);
                break;
            case PdfCjkFontFamily.MonotypeSungLight:
                newMetric = CombineMonotypeSungLight(style, size);
                break;
            case PdfCjkFontFamily.SinoTypeSongLight:
                newMetric = CombineAdobeGB1SinoTypeSongLight(style, size);
                break;
           default :
                // Any PdfCjkFontFamily value without a case here, including values cast from an
                // integer, ends in an ArgumentException, and no metric is returned.
                throw new ArgumentException(PdfDocumentViewer.olevenOleven("\x2\x29c\x27\x19\x4\x3\x26b\x10\x28e\x2f\x13\x2\x296\x23\x276\x1c\x1c\x18\x298\x32\x283\x1c\x19\x21\x21\x285\x25\x14\x276\x9\x24\x265\x22\x18\x286\x9"), "");
        }
        // These three assignments run after the per-family method, so they overwrite nothing that
        // method set and apply equally to all seven families.
        newMetric.Name = fontFamily.ToString();
        newMetric.SubscriptSizeFactor = globalAscent;
        newMetric.SuperscriptSizeFactor = globalAscent;
        return newMetric;
    }

    /// <summary>
    /// Fills metrics for one of the two Korean families; CombineHanyangSystemsShinMyeongJoMedium
    /// uses the same ranges, ascent and descent, and differs only in the style strings.
    /// </summary>
    private static CjkFontData CombineHanyangSystemsGothicMedium(PdfFontStyle style, float size)
    {
        CjkFontData metric = new CjkFontData();
        FontMetrics3 width = new FontMetrics3(1000);
        metric.SetFontWidthsTable(width);

        //Add Latin alphebet and number to Latin font
        width.Combine(new WidthRange(1, 127, 500));

        //Add Korean characters
        width.Combine(new WidthRange(8094, 8190, 500));

        metric.Ascent = 931;
        metric.Descent = -225;
        metric.Size = size;
        // Ascent minus Descent is 931 - (-225) = 1156, so every family in this factory ends up
        // with UnderlinePosition 1156 whatever the style or size.
        metric.UnderlinePosition = metric.Ascent - metric.Descent;
        // The combined Bold-and-Italic test must come first: a style with both flags set would
        // otherwise match the Bold-only branch and never reach the combined case.
        if ( (style & PdfFontStyle.Bold) != 0 && (style & PdfFontStyle.Italic) != 0 )
        {
            metric.Style = PdfDocumentViewer.olevenOleven("\x4ed\x4ee\x4d9\x4c0\x4ef\x4ed\x4f0");
        }
        else if ( (style & PdfFontStyle.Bold) != 0 )
        {
            metric.Style = PdfDocumentViewer.olevenOleven("\x4ed\x4ee\x4c0\x4ef\x4ed\x4f0");
        }
        else if ( (style & PdfFontStyle.Italic) != 0 )
        {
            metric.Style = PdfDocumentViewer.olevenOleven("\x4ed\x4c0\x4ee\x4ef\x4ed\x4f0");
        }
        else
        {
            metric.Style = PdfDocumentViewer.olevenOleven("\x4ed");
        }

        return metric;
    }

    /// <summary>
    /// Fills metrics for a Chinese family; its ranges (1–127 and 13648–13742), ascent and descent
    /// match CombineMonotypeSungLight exactly.
    /// </summary>
    private static CjkFontData CombineAdobeGB1MonotypeHeiMedium(PdfFontStyle style, float size)
    {
        CjkFontData metric = new CjkFontData();
        FontMetrics3 width = new FontMetrics3(1000);
        metric.SetFontWidthsTable(width);

        //Add Latin alphebet and number to Latin font
        width.Combine(new WidthRange(1, 127, 500));

        //Add Chinese characters
        width.Combine(new WidthRange(13648, 13742, 500));

        metric.Ascent = 931;
        metric.Descent = -225;
        metric.Size = size;
        metric.UnderlinePosition = metric.Ascent - metric.Descent;
        if ( (style & PdfFontStyle.Bold) != 0 && (style & PdfFontStyle.Italic) != 0 )
        {
            metric.Style = "";
        }
        else if ( (style & PdfFontStyle.Bold) != 0 )
        {
            metric.Style = "";
        }
        else if ( (style & PdfFontStyle.Italic) != 0 )
        {
            metric.Style = "";
        }
        else
        {
            metric.Style = "";
        }
        return metric;
    }

    /// <summary>
    /// Same width ranges and vertical metrics as CombineAdobeGB1MonotypeHeiMedium; only the four
    /// style strings set below differ.
    /// </summary>
    private static CjkFontData CombineMonotypeSungLight(PdfFontStyle style, float size)
    {
        CjkFontData metric = new CjkFontData();
        FontMetrics3 width = new FontMetrics3(1000);
        metric.SetFontWidthsTable(width);

        //Add Latin alphebet and number to Latin font
        width.Combine(new WidthRange(1, 127, 500));

        //Add Chinese characters
        width.Combine(new WidthRange(13648, 13742, 500));

        metric.Ascent = 931;
        metric.Descent = -225;
        metric.Size = size;
        metric.UnderlinePosition = metric.Ascent - metric.Descent;
        if ( (style & PdfFontStyle.Bold) != 0 && (style & PdfFontStyle.Italic) != 0 )
        {
            metric.Style = PdfDocumentViewer.olevenOleven("\x4cd\x4de\x4cc\x4df\x4e0\x4c0\x4e0\x4db\x4c0\x4e0\x4db\x4cc\x4df\x4e0");
        }
        else if ( (style & PdfFontStyle.Bold) != 0 )
        {
            metric.Style = PdfDocumentViewer.olevenOleven("\x4cd\x4de\x4c0\x4e0\x4db\x4c0\x4e0\x4db\x4cc\x4df\x4e0");
        }
        else if ( (style & PdfFontStyle.Italic) != 0 )
        {
            metric.Style = PdfDocumentViewer.olevenOleven("\x4cd\x4de\x4cc\x4df\x4e0\x4c0\x4e0\x4db\x4c0\x4e0\x4db");
        }
        else
        {
            metric.Style = PdfDocumentViewer.olevenOleven("\x4cd\x4de\x4cc\x4df\x4e0");
        }
        return metric;
    }

    /// <summary>
    /// Unlike the other Chinese methods, this one uses the range 814–939 plus two single entries,
    /// rather than 13648–13742.
    /// </summary>
    private static CjkFontData CombineAdobeGB1SinoTypeSongLight(PdfFontStyle style, float size)
    {
        CjkFontData metric = new CjkFontData();
        FontMetrics3 width = new FontMetrics3(1000);
        metric.SetFontWidthsTable(width);

        //Add Latin alphebet and number to Latin font
        width.Combine(new WidthRange(1, 127, 500));

        //Add Chinese characters
        width.Combine(new WidthRange(814, 939, 500));
        // Each WidthRangeArray here starts at one id (7712, then 7716) and carries a one-element
        // array holding 500, adding two isolated entries outside the 814–939 range.
        width.Combine(new WidthRangeArray(7712, new int[] { 500 }));
        width.Combine(new WidthRangeArray(7716, new int[] { 500 }));

        metric.Ascent = 931;
        metric.Descent = -225;
        metric.Size = size;
        metric.UnderlinePosition = metric.Ascent - metric.Descent;
        if ( (style & PdfFontStyle.Bold) != 0 && (style & PdfFontStyle.Italic) != 0 )
        {
            metric.Style = PdfDocumentViewer.olevenOleven("\x4cd\x4de\x4cc\x4df\x4e0\x4c0\x4e0\x4db\x4cc\x4df\x4e0");
        }
        else if ( (style & PdfFontStyle.Bold) != 0 )
        {
            metric.Style = PdfDocumentViewer.olevenOleven("\x4cd\x4de\x4c0\x4e0\x4db\x4cc\x4df\x4e0");
        }
        else if ( (style & PdfFontStyle.Italic) != 0 )
        {
            metric.Style = PdfDocumentViewer.olevenOleven("\x4cd\x4de\x4cc\x4df\x4e0\x4c0\x4e0\x4db");
        }
        else
        {
            metric.Style = PdfDocumentViewer.olevenOleven("\x4cd\x4de\x4cc\x4df\x4e0");
        }
        return metric;
    }

    /// <summary>
    /// Shares its width ranges (1–127 and 231–632), ascent and descent with
    /// CombineHeiseiKakuGothicW5.
    /// </summary>
    private static CjkFontData CombineHeiseiMin(PdfFontStyle style, float size)
    {
        CjkFontData metric = new CjkFontData();
        FontMetrics3 width = new FontMetrics3(1000);
        metric.SetFontWidthsTable(width);

        //Add Latin alphebet and number to Latin font
        width.Combine(new WidthRange(1, 127, 500));

        //Add Japanese kana and characters
        width.Combine(new WidthRange(231, 632, 500));

        metric.Ascent = 931;
        metric.Descent = -225;
        metric.Size = size;
        metric.UnderlinePosition = metric.Ascent - metric.Descent;
        if ( (style & PdfFontStyle.Bold) != 0 && (style & PdfFontStyle.Italic) != 0 )
        {
            metric.Style = "";
        }
        else if ( (style & PdfFontStyle.Bold) != 0 )
        {
            metric.Style = "";
        }
        else if ( (style & PdfFontStyle.Italic) != 0 )
        {
            metric.Style = "";
        }
        else
        {
            metric.Style = "";
        }
        return metric;
    }

    private static CjkFontData CombineHeiseiKakuGothicW5(PdfFontStyle style, float size)
    {
        CjkFontData metric = new CjkFontData();
        FontMetrics3 width = new FontMetrics3(1000);
        metric.SetFontWidthsTable(width);

        //Add Latin alphebet and number to Latin font
        width.Combine(new WidthRange(1, 127, 500));

        //Add Japanese kana and characters
        width.Combine(new WidthRange(231, 632, 500));

        metric.Ascent = 931;
        metric.Descent = -225;
        metric.Size = size;
        metric.UnderlinePosition = metric.Ascent - metric.Descent;
        if ( (style & PdfFontStyle.Bold) != 0 && (style & PdfFontStyle.Italic) != 0 )
        {
            metric.Style = "";
        }
        else if ( (style & PdfFontStyle.Bold) != 0 )
        {
            metric.Style = "";
        }
        else if ( (style & PdfFontStyle.Italic) != 0 )
        {
            metric.Style = "";
        }
        else
        {
            metric.Style = "";
        }
        return metric;
    }

    /// <summary>
    /// Same ranges and vertical metrics as CombineHanyangSystemsGothicMedium.
    /// </summary>
    private static CjkFontData CombineHanyangSystemsShinMyeongJoMedium(PdfFontStyle style, float size)
    {
        CjkFontData metric = new CjkFontData();
        FontMetrics3 width = new FontMetrics3(1000);
        metric.SetFontWidthsTable(width);

        //Add Latin alphebet and number to Latin font
        width.Combine(new WidthRange(1, 127, 500));

        //Add Korean characters
        width.Combine(new WidthRange(8094, 8190, 500));

        metric.Ascent = 931;
        metric.Descent = -225;
        metric.Size = size;
        metric.UnderlinePosition = metric.Ascent - metric.Descent;
        if ( (style & PdfFontStyle.Bold) != 0 && (style & PdfFontStyle.Italic) != 0 )
        {
            metric.Style = PdfDocumentViewer.olevenOleven("\x4fa\x4d6\x4d2\x4cc\x4c8\x4ba\x4c0\x4b7\x49a\x4ab\x498");
        }
        else if ( (style & PdfFontStyle.Bold) != 0 )
        {
            metric.Style = PdfDocumentViewer.olevenOleven("\x4fa\x4c0\x4c5\x4d2\x4c6\x4a1");
        }
        else if ( (style & PdfFontStyle.Italic) != 0 )
        {
            metric.Style = PdfDocumentViewer.olevenOleven("\x4fa\x4cc\x4b1\x4c0\x4b1\x4c6\x4a1");
        }
        else
        {
            metric.Style = PdfDocumentViewer.olevenOleven("\x4fa\x4ba\x4c0\x4b7\x49a\x4ab\x498");
        }
        return metric;
    }
}

/// <summary>
/// In-memory 32 bit bitmap with its file and info headers.
/// </summary>
internal class BmpCanvas : IIndexedData
{
    #region 'Memebers'
    /// <summary>
    /// Fourteen bytes of file header plus the 40-byte info header; Create also writes this value as
    /// the offset where pixel data begins, and SetPixel adds it to every index.
    /// </summary>
    private const int               BITMAP_FILE_HEADER_SIZE = 54;
    private const int               BITMAP_INFO_HEADER_SIZE = 40;
    /// <summary>
    /// Stored as given, with no check for zero or negative values, which flow straight into the
    /// buffer size.
    /// </summary>
    private int                     biHeight;
    private int                     biWidth;
    /// <summary>
    /// One array holds both the headers and the pixels, so the length of OutStream is the whole
    /// file size.
    /// </summary>
    private byte[]                  outStream;
    private int                     dataLength;
    #endregion

    #region 'Consturctor'

    /// <summary>
    /// Create a 32 bit bitmap
    /// </summary>
    /// <param name="height">Height of the bitmap</param>
    /// <param name="width">Width of the bitmap</param>
    public BmpCanvas(int height, int width)
    {
        biHeight = height;
        biWidth = width;

        // Four bytes per pixel plus the headers; for a 20-wide, 10-high canvas this is 20 * 10 * 4
        // + 54 = 854 bytes.
        dataLength = Capacity * Height * 4 + BITMAP_FILE_HEADER_SIZE;
        outStream = new byte[dataLength];
        // Create writes into outStream, so it must run after the array is allocated above.
        Create();
    }
    #endregion

    #region 'Public methods'
    /// <summary>
    /// Set pixel color to bitmap
    /// </summary>
    /// <param name="x">X axis pixel number</param>
    /// <param name="y">Y axis pixel number</param>
    /// <param name="blue">Color blue value</param>
    /// <param name="green">Color green value</param>
    /// <param name="red">Color red value</param>
    public void SetPixel(int x, int y, byte blue, byte green, byte red)
    {
        // Rows are width * 4 bytes with no padding, because 32-bit rows are always a multiple of
        // four; e.g. width 20, x = 3, y = 2 gives (2 * 20 + 3) * 4 + 54 = 226. Coordinates outside
        // the canvas are not checked, and an index past the array end throws
        // IndexOutOfRangeException.
        int index = ((y * biWidth + x) * 4) + BITMAP_FILE_HEADER_SIZE;
        // Bytes go in blue, green, red, alpha order.
        outStream[index] = blue;
        outStream[index + 1] = green;
        outStream[index + 2] = red;
        // Alpha is forced opaque; pixels never set keep the array's initial zero bytes, alpha
        // included.
        outStream[index + 3] = 0xff;
    }
    #endregion

    #region 'Public propert'
    public int Height
    {
        get
        {
            return biHeight;
        }
    }

    /// <summary>
    /// Returns the width, which the constructor and Create use as the bitmap's width.
    /// </summary>
    public int Capacity
    {
        get
        {
            return biWidth;
        }
    }

    /// <summary>
    /// Returns the field itself, so later SetPixel calls change bytes a caller already holds.
    /// </summary>
    public byte[] OutStream
    {
        get
        {
            return outStream;
        }
    }
    #endregion

    #region 'Methods'
    /// <summary>
    /// Create bitmap header value
    /// </summary>
    private void Create()
    {
        // The MemoryStream writes straight into the existing array and cannot grow it, so the
        // header bytes land at the start of outStream.
        System.IO.MemoryStream stream = new System.IO.MemoryStream(outStream);
        System.IO.BinaryWriter bwDest = new System.IO.BinaryWriter(stream);
        try
        {
            short intV = 0;
            int longV = 0;
            //Headers

            //Signature
            bwDest.Write((byte)'B');
            bwDest.Write((byte)'M');

            // File length
            longV = dataLength;
            // BinaryWriter writes integers little-endian, the byte order the BMP format expects.
            bwDest.Write(longV);

            // Reserved
            longV = 0;
            bwDest.Write(longV);

            // Offset of the pixel data
            longV = BITMAP_FILE_HEADER_SIZE;
            bwDest.Write(longV);

            // Info Header
            //Size of the Bitmap info header
            longV = BITMAP_INFO_HEADER_SIZE;
            bwDest.Write(longV);

            // width of the bitmap
            longV = Capacity;
            bwDest.Write(longV);

            // height of the bitmap
            // negative for a top-down bitmap
            longV = Height;
            // Writing the height negated makes row 0 the top row, which matches SetPixel's y *
            // width indexing.
            bwDest.Write(-longV);

            // number of planes
            intV = 1;
            bwDest.Write(intV);

            // bits per pixel
            intV = 32;
            // At 32 bits per pixel there is no palette, so the pixel data follows the 54 header
            // bytes directly.
            bwDest.Write(intV);

            // Compression, image size, resolution and colors
            for ( int i = 0; i < 6; i++ )
            {
                longV = 0;
                bwDest.Write(longV);
            }

        }
        finally
        {
            if ( bwDest != null )
            {
                // Closing the writer also closes the MemoryStream, but the bytes already written
                // remain in outStream, which the class keeps using.
                bwDest.Close();
            }
        }
    }
    #endregion
}
