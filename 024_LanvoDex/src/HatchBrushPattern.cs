/*
 * Turns a System.Drawing hatch brush into an 8-by-8 pattern for output. The constructor copies the
 * style's eight row bytes into lug from a table loaded once from the embedded Hatch.bin resource,
 * and keeps the background and foreground colours in lui at indexes 0 and 1. Only when either
 * colour is not fully opaque does it expand the bits into a 64-byte alpha mask in luh. GetCacheKey
 * folds the colours and MD5 digests of lug and luh into one string.
 */
using System;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text;

internal class HatchBrushPattern : PatternBrush2
{
    private readonly System.Drawing.Drawing2D.HatchBrush brush;
    private static readonly byte[] hatchPatterns;

    private HatchBrushPattern()
    {
    }

    internal HatchBrushPattern(System.Drawing.Drawing2D.HatchBrush hatchBrush)
    {
        this.brush = hatchBrush;
        this.BuildAlphaMask();
    }

    private void BuildAlphaMask()
    {
        this.lug = new byte[8];
        // Each style takes eight consecutive bytes, so a HatchStyle value of 3 copies bytes 24 to
        // 31; Array.Copy throws if the table is too short for the style.
        Array.Copy(hatchPatterns, (int) this.brush.HatchStyle * 8, this.lug, 0, 8);
        this.lui = new Color[2];
        this.lui[0] = this.brush.BackgroundColor;
        this.lui[1] = this.brush.ForegroundColor;
        if (!this.HasTransparency())
        {
            // An empty mask marks a fully opaque pattern, and GetCacheKey then leaves out the mask
            // part.
            this.luh = new byte[0];
            return;
        }
        this.luh = new byte[64];
        for (int row = 0; row < 8; row++)
        {
            for (int column = 0; column < 8; column++)
            {
                // Bit 7 of a row byte is column 0, so a row of 0xF0 gives foreground alpha in
                // columns 0 to 3 and background alpha in columns 4 to 7.
                int colorIndex = ((this.lug[row] & (0x80 >> column)) > 0) ? 1 : 0;
                this.luh[column + (row * 8)] = this.lui[colorIndex].A;
            }
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override Image __n5feceb66ffc86f38d952786c()
    {
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int Width()
    {
        return 8;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int __nef2d127de37b942baad06145()
    {
        return 8;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int PatternType()
    {
        return 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override NamedValue ColorSpace()
    {
        return NamedValue.GetUnderline();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool HasTransparency()
    {
        Color backgroundColor = this.brush.BackgroundColor;
        if (backgroundColor.A >= 0xff)
        {
            return (this.brush.ForegroundColor.A < 0xff);
        }
        return true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool __n4e07408562bedb8b60ce05c1()
    {
        return !this.HasTransparency();
    }

    static HatchBrushPattern()
    {
        hatchPatterns = LoadPatternData();
    }

    internal static byte[] LoadPatternData()
    {
        byte[] buffer;
        using (Stream stream = EmbeddedResourceLoader.aqnx("Hatch.bin"))
        {
            buffer = GeneralUtils.ReadStreamToBytes(stream);
        }
        return buffer;
    }

    internal override string GetCacheKey()
    {
        string str = string.Empty;
        Color backgroundColor = this.brush.BackgroundColor;
        str = (str + "hatch" + backgroundColor.ToString()) + "fore" + this.brush.ForegroundColor.ToString();
        // One MD5 instance hashes both arrays in turn; ComputeHash starts each hash afresh.
        MD5 md = new MD5CryptoServiceProvider();
        md.Initialize();
        if (this.lug != null)
        {
            if (this.lug.Length > 0)
            {
                str = (str + "bits") + Encoding.ASCII.GetString(md.ComputeHash(this.lug));
            }
        }
        if ((this.luh != null) && (this.luh.Length > 0))
        {
            str = (str + "cPxll") + Encoding.ASCII.GetString(md.ComputeHash(this.luh));
        }
        return str;
    }
}
