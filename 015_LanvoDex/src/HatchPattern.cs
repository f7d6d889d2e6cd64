/*
 * Turns a GDI+ hatch brush into an 8x8 image source that stores one bit per pixel and one byte per
 * row. The static constructor loads a shared table of hatch bitmaps once. Each instance copies its
 * style's eight row bytes and builds a two-color palette with the background color first. When
 * either color is translucent it also builds a 64-entry alpha map and reports itself as not
 * indexed; otherwise the alpha map is empty and the image is indexed.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

#endregion

internal class HatchPattern : ImageSourceBase
{
    #region Member fields

    private readonly HatchBrush brush;

    private static readonly byte[] hatchPatterns;

    #endregion

    #region Constructors

    private HatchPattern() { }

    internal HatchPattern(HatchBrush brush)
    {
        this.brush = brush;
        TransformBrush();
    }

    #endregion

    #region TransformBrush

    private void TransformBrush()
    {
        pixelData = new byte[8];
        // Each style owns eight consecutive bytes, one per row, so style 3 copies table bytes 24
        // to 31.
        Array.Copy(hatchPatterns, (int)brush.HatchStyle * 8, pixelData, 0, 8);

        palette = new Color[2];
        palette[0] = brush.BackgroundColor;
        palette[1] = brush.ForegroundColor;

        if (!HasAlpha)
        {
            paletteIndices = new byte[0];
            return;
        }

        paletteIndices = new Byte[64];
        for (int x = 0; x < 8; x++) // hatches are 8x8
        {
            for (int y = 0; y < 8; y++)
            {
                // Row x, column y: bit 128 >> y selects the pixel, where a set bit takes the
                // foreground alpha and a clear bit the background alpha.
                paletteIndices[y + x * 8] =
                    palette[
                        ((pixelData[x] & (128 >> y)) > 0) ? 1 : 0
                        ].A;
            }
        }
    }

    #endregion

    #region ImageSourceBase overrides

    internal override Image Preview
    {
        get
        {
            return null;
        }
    }

    internal override int Width
    {
        get
        {
            return 8;
        }
    }

    internal override int Height
    {
        get
        {
            return 8;
        }
    }

    internal override int Stride
    {
        get
        {
            return 1;
        }
    }

    internal override StandardAction Format
    {
        get
        {
            return StandardAction.GetLastPage();
        }
    }

    internal override Boolean HasAlpha
    {
        get
        {
            Color color = brush.BackgroundColor;

            return
                color.A < 255 ||
                brush.ForegroundColor.A < 255;
        }
    }

    internal override bool IsIndexed
    {
        get
        {
            return !HasAlpha;
        }
    }
    #endregion

    #region Static members

    static HatchPattern()
    {
        hatchPatterns = LoadPattern();
    }

    internal static byte[] LoadPattern()
    {
        Stream    s = ResourceLoader.GetStream("hatch_patterns.data");
        byte[] buffer;

        try
        {
            buffer = NameComparer.ReadToEnd(s);
        }
        finally
        {
            // Disposes the resource stream in finally so it is released even when reading throws.
            if (s != null) s.Dispose();
        }

        return buffer;
    }
    #endregion
}
