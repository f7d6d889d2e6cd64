/*
 * Stores integer source and target widths and heights, and scales float sizes by their
 * target-to-source ratios.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Forms;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class IntRectangle
{
    private readonly int sourceWidth;
    private readonly int targetWidth;
    private readonly int sourceHeight;
    private readonly int targetHeight;

    /// <summary>
    /// Arguments come heights first, then widths, unlike the field declaration order.
    /// </summary>
    public IntRectangle(int sourceHeight, int targetHeight, int sourceWidth, int targetWidth)
    {
        this.sourceHeight = sourceHeight;
        this.targetHeight = targetHeight;
        this.sourceWidth = sourceWidth;
        this.targetWidth = targetWidth;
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

    public SizeF ScaleSize(SizeF size)
    {
        // Only zero source dimensions are rejected, because float division would otherwise give
        // infinity or NaN rather than fail; a zero target is allowed and yields a zero dimension.
        if (SourceHeight() == 0 || SourceWidth() == 0)
        {
            throw new InvalidOperationException(PdfNamedAction.DecodeString("", 5));
        }

        // Each axis multiplies before dividing, so source width 200 and target width 100 turn a
        // width of 50 into 25.
        return new SizeF(size.Width * TargetWidth() / SourceWidth(), size.Height * TargetHeight() / SourceHeight());
    }
}
