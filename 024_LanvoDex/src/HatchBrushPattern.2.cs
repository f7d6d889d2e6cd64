/*
 * Turns a GDI+ hatch brush into an 8x8, 1-bit indexed pattern for the BitmapSourceBase pipeline.
 * The constructor copies the brush style's eight pattern bytes out of a table that the static
 * constructor loads once from an embedded resource. Cleared bits map to the background color and
 * set bits to the foreground color. Per-pixel alpha is built only when either color is
 * translucent. GetCacheKey builds a string from both colors and MD5 digests of the bit and alpha
 * data.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Security.Cryptography;
using System.Text;

internal class HatchBrushPattern : BitmapSourceBase
{
    private readonly System.Drawing.Drawing2D.HatchBrush hatchBrush;

    private static readonly byte[] patternTable;

    private HatchBrushPattern()		// just to forbid it
    {
    }

    internal HatchBrushPattern(System.Drawing.Drawing2D.HatchBrush brush)
    {
        this.hatchBrush = brush;
        this.InitBitsData();
    }

    private void InitBitsData()
    {
        // One byte per pattern line, one bit per pixel.
        this.BitsData = new byte[8];
        // The table holds eight bytes per hatch style, so the style's enum value times 8 is its
        // offset; for example, style value 3 reads bytes 24 to 31.
        Array.Copy(patternTable, ((int)hatchBrush.HatchStyle) * 8, BitsData, 0, 8);

        // A cleared bit takes the background color, a set bit the foreground color.
        this.Colors = new Color[2];
        Colors[0] = hatchBrush.BackgroundColor;
        Colors[1] = hatchBrush.ForegroundColor;

        // Opaque colors need no alpha; an empty array rather than null marks that case, and
        // GetCacheKey skips it because its length is 0.
        if (!HasTransparency())
        {
            AlphaData = new byte[0];
            return;
        }

        // One alpha byte per pixel of the 8x8 pattern.
        AlphaData = new byte[8 * 8];

        for (int iLine = 0; iLine < 8; iLine++)
        {
            for (int iColum = 0; iColum < 8; iColum++)
            {
                // Bit 7 is the leftmost pixel: 128 >> iColum tests bit 7 for column 0 down to bit
                // 0 for column 7, so a line byte 0x81 sets only columns 0 and 7.
                int iPix = (BitsData[iLine] & (128 >> iColum)) > 0 ? 1 : 0;

                // Alpha is stored row by row at index column + line * 8 and takes the alpha of
                // whichever color that pixel uses.
                AlphaData[iColum + iLine * 8] = Colors[iPix].A;
            }
        }
    }

    /// <summary>
    /// Returns null rather than an Image; this class describes its pattern through BitsData, Colors
    /// and AlphaData.
    /// </summary>
    internal override Image GetPatternImage()
    {
        return null;
    }

    internal override int GetPatternWidth()
    {
        return 8;
    }

    internal override int GetPatternHeight()
    {
        return 8;
    }

    internal override int GetBitDepth()
    {
        return 1;
    }

    internal override BrushStyle GetBrushStyle()
    {
        return BrushStyle.GetIndexed();
    }

    internal override bool HasTransparency()
    {
        // True when either color's alpha is below 255; this decides whether InitBitsData fills
        // AlphaData and what IsOpaque returns.
        if (hatchBrush.BackgroundColor.A < 255)
        {
            return true;
        }

        return hatchBrush.ForegroundColor.A < 255;
    }

    internal override bool IsOpaque()
    {
        return !this.HasTransparency();
    }

    /// <summary>
    /// Runs once before the type is first used, so every instance shares one loaded table; a
    /// failure here surfaces as a TypeInitializationException.
    /// </summary>
    static HatchBrushPattern()
    {
        patternTable = LoadPatternTable();
    }

    internal static byte[] LoadPatternTable()
    {
        byte[] bytes;
        using (Stream strm = ResourceLoader.GetResourceStream("LanvoDex.Resources.Drawing.hatchStyle.dat"))
        {
            bytes = StreamUtil.ReadAllBytes(strm);
        }
        return bytes;
    }

    internal override string GetCacheKey()
    {
        // The key reads delimiter, background color text, delimiter, foreground color text, then
        // the optional hashed parts, each also led by a delimiter.
        string retString = string.Empty;

        retString +=
            BrushConsts.DELIMITER +
            hatchBrush.BackgroundColor.ToString();

        retString +=
            BrushConsts.DELIMITER +
            hatchBrush.ForegroundColor.ToString();

        // One MD5 instance hashes the bit data and the alpha data separately, and each 16-byte
        // digest is turned into text with ASCII decoding before it is appended.
        MD5 md5 = new MD5CryptoServiceProvider();
        md5.Initialize();

        if (this.BitsData != null)
        {
            if (this.BitsData.Length > 0)
            {
                retString += BrushConsts.DELIMITER +
                             Encoding.ASCII.GetString(md5.ComputeHash(BitsData));
            }
        }

        if (this.AlphaData != null)
        {
            if (AlphaData.Length > 0)
            {
                retString += BrushConsts.DELIMITER +
                             Encoding.ASCII.GetString(md5.ComputeHash(AlphaData));
            }
        }

        return retString;
    }
}
