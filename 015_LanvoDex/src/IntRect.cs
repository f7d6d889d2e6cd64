/*
 * Keeps a source and a target height and width, and rescales a size by the target-to-source ratio
 * on each axis.
 */
using System;
using System.Drawing;

internal class IntRect
{
    readonly int sourceWidth;
    readonly int targetWidth;
    readonly int sourceHeight;
    readonly int targetHeight;

    /// <summary>
    /// Arguments come as the height pair first and then the width pair, each given as source and
    /// then target.
    /// </summary>
    public IntRect(int sourceHeightValue, int targetHeightValue, int sourceWidthValue, int targetWidthValue)
    {
        sourceHeight = sourceHeightValue;
        targetHeight = targetHeightValue;
        sourceWidth = sourceWidthValue;
        targetWidth = targetWidthValue;
    }

    public int SourceHeight()
    {
        return sourceHeight;
    }

    public int TargetHeight()
    {
        return targetHeight;
    }

    public int SourceWidth()
    {
        return sourceWidth;
    }

    public int TargetWidth()
    {
        return targetWidth;
    }

    public SizeF Scale(SizeF size)
    {
        // A zero source height or width would divide by zero, so either one throws before any
        // scaling.
        if (SourceHeight() == 0)
        {
            throw new InvalidOperationException(
                @"Invalid window extent.");
        }

        if (SourceWidth() == 0)
        {
            throw new InvalidOperationException(
                @"Invalid viewport extent.");
        }

        // Each product is float times int before the division, so nothing is truncated: width 100
        // with target 400 over source 200 gives 200.
        return new SizeF(size.Width * TargetWidth() / SourceWidth(),
            size.Height * TargetHeight() / SourceHeight());
    }
}
