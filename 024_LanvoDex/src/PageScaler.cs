/*
 * Maps a single PDF page onto a print area according to a scaling mode, returning the rectangle
 * the page should be drawn into. ComputeBounds picks one helper per mode. The helpers read
 * CustomScale and CenterImage, so set those before calling ComputeBounds.
 */
using System;
using System.Drawing;

using LanvoDex.Actions;
using LanvoDex.Print;

/// <exclude/>
internal class PageScaler
{
    private PdfSinglePageScalingMode scalingMode = PdfSinglePageScalingMode.FitSize;
    /// <summary>
    /// Percentage used in CustomScale mode; 100 keeps the content at its own size.
    /// </summary>
    private float customScale = 100.0f;
    private bool centerImage = true;

    public PdfSinglePageScalingMode ScalingMode
    {
        get
        {
            return this.scalingMode;
        }
        set
        {
            this.scalingMode = value;
        }
    }

    public float CustomScale
    {
        get
        {
            return this.customScale;
        }
        set
        {
            this.customScale = value;
        }
    }

    public bool CenterImage
    {
        get
        {
            return this.centerImage;
        }
        set
        {
            this.centerImage = value;
        }
    }

    /// <summary>
    /// ActualSize mode positions the content within printableBounds, while every other mode uses
    /// bounds. Any other mode value throws ArgumentException.
    /// </summary>
    internal RectangleF ComputeBounds(RectangleF bounds, RectangleF printableBounds, RectangleF contentBounds)
    {
        switch (scalingMode)
        {
            case PdfSinglePageScalingMode.FitSize:
                return FitBounds(bounds);
            case PdfSinglePageScalingMode.ActualSize:
                return ActualSizeBounds(printableBounds, contentBounds);
            case PdfSinglePageScalingMode.CustomScale:
                return CustomScaleBounds(bounds, contentBounds);
            case PdfSinglePageScalingMode.ShrinkOversized:
                return ShrinkOversizedBounds(bounds, contentBounds);
            default:
                throw new ArgumentException(PdfNamedAction.b("VnBtSABBUk9QT1JUUkFJVQAIByoVFhgyLB0YPzUbJwIkIiUXNiMaMS8hNkpwGQAAPD0hjDIqHiD8l2ksJDo2DAA5RV5KSBsHVhASKjdKSBxXUEEXF1U1RQ==", 12));
        }
    }

    private RectangleF FitBounds(RectangleF bounds)
    {
        return bounds;
    }

    /// <summary>
    /// Keeps the content's own size. With centering, a 300-wide page in 500-wide bounds starting at
    /// X=0 gets X=100. Content larger than the bounds gets a negative offset, so it overhangs both
    /// sides equally.
    /// </summary>
    private RectangleF ActualSizeBounds(RectangleF bounds, RectangleF contentBounds)
    {
        if (this.CenterImage)
        {
            float num = bounds.X + (bounds.Width - contentBounds.Width) / 2.0f;
            float num2 = bounds.Y + (bounds.Height - contentBounds.Height) / 2.0f;
            return new RectangleF(num, num2, contentBounds.Width, contentBounds.Height);
        }
        return new RectangleF(bounds.X, bounds.Y, contentBounds.Width, contentBounds.Height);
    }

    /// <summary>
    /// Scales the content by customScale percent: for example, 400x200 at 50 becomes 200x100.
    /// Centred in 600-wide bounds, it is placed at an X offset of 200.
    /// </summary>
    private RectangleF CustomScaleBounds(RectangleF bounds, RectangleF contentBounds)
    {
        RectangleF result = default(RectangleF);
        result.Width = contentBounds.Width * this.customScale / 100.0f;
        result.Height = contentBounds.Height * this.customScale / 100.0f;
        if (this.CenterImage)
        {
            result.X = bounds.X + (bounds.Width - result.Width) / 2.0f;
            result.Y = bounds.Y + (bounds.Height - result.Height) / 2.0f;
        }
        else
        {
            result.X = bounds.X;
            result.Y = bounds.Y;
        }
        return result;
    }

    private RectangleF ShrinkOversizedBounds(RectangleF bounds, RectangleF contentBounds)
    {
        float num = contentBounds.Width / bounds.Width;
        float num2 = contentBounds.Height / bounds.Height;
        // The larger of the two size ratios decides the case, so content at least as large as the
        // bounds on either axis is fitted to the bounds.
        float num3 = num < num2 ? num2 : num;
        if (num3 >= 1.0f)
        {
            return bounds;
        }
        // Smaller content keeps its actual size and is always centred, whatever CenterImage says.
        // For example, 300x200 in 600x800 bounds sits at offset (150, 300).
        float num4 = bounds.X + (bounds.Width - contentBounds.Width) / 2.0f;
        float num5 = bounds.Y + (bounds.Height - contentBounds.Height) / 2.0f;
        return new RectangleF(num4, num5, contentBounds.Width, contentBounds.Height);
    }
}
