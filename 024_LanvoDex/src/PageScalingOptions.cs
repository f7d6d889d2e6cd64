/*
 * Computes the rectangle a page is drawn into when printing, using one of four scaling modes.
 * GetPrintRectangle switches on the stored mode and hands off to a helper. The helpers combine the
 * paint area with the page's own size, and all but fit-to-area decide placement from the
 * AutoCenter flag or centering arithmetic. The constructor defaults are fit-to-area, 100 percent
 * zoom and centering on.
 */
using System;
using System.Drawing;
using LanvoDex.Print;

/// <summary>
/// Specifies the scaling of page content when printing.
/// </summary>
internal class PageScalingOptions
{
    private PdfSinglePageScalingMode m_mode;
    /// <summary>
    /// Percentage used only in custom-scale mode; 100 keeps the page at its own size, 50 halves
    /// both sides.
    /// </summary>
    private float m_customScale ;
    private bool m_center ;

    public PdfSinglePageScalingMode ScalingMode
    {
        get { return m_mode; }
        set { m_mode = value; }
    }

    public float Zoom
    {
        get { return m_customScale; }
        set { m_customScale = value; }
    }

    public bool AutoCenter
    {
        get { return m_center; }
        set { m_center = value; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PageScalingOptions"/> class.
    /// </summary>
    internal PageScalingOptions()
    {
        m_mode = PdfSinglePageScalingMode.FitSize;
        m_customScale = 100.0f;
        m_center = true;
    }

    /// <summary>
    /// A mode outside the four handled cases throws ArgumentException. For actual size, contentSize
    /// supplies the origin area and noMargins the drawn size.
    /// </summary>
    internal RectangleF GetPrintRectangle(RectangleF paintRect, RectangleF contentSize, RectangleF noMargins)
    {
        switch (this.m_mode)
        {
            case PdfSinglePageScalingMode.FitSize:
                return GetFitSize(paintRect);
            case PdfSinglePageScalingMode.ActualSize:
                return GetActualSize(contentSize, noMargins);
            case PdfSinglePageScalingMode.CustomScale:
                return GetCustomScale(paintRect, noMargins);
            case PdfSinglePageScalingMode.ShrinkOversized:
                return GetShrinkOversized(paintRect, noMargins);
            default:
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 424));
        }
    }

    private RectangleF GetFitSize(RectangleF paintRect)
    {
        return paintRect;
    }

    private RectangleF GetActualSize(RectangleF paintRect, RectangleF redraw)
    {
        if (AutoCenter)
        {
            // Centers by splitting the leftover space: an area at 0,0 sized 600x800 with a 500x700
            // page gives x 50, y 50; a page larger than the area gives negative offsets.
            float x = paintRect.X + (paintRect.Width - redraw.Width) / 2.0f;
            float y = paintRect.Y + (paintRect.Height - redraw.Height) / 2.0f;
            return new RectangleF(x, y, redraw.Width, redraw.Height);
        }

        return new RectangleF(paintRect.X, paintRect.Y, redraw.Width, redraw.Height);
    }

    private RectangleF GetCustomScale(RectangleF paintRect, RectangleF noMargins)
    {
        RectangleF redraw ;
        redraw = new RectangleF();
        // A zoom of 50 on a 600x800 page gives 300x400, which, centered in a 600x800 area, lands
        // at 150,200.
        redraw.Width = noMargins.Width * this.m_customScale / 100.0f;
        redraw.Height = noMargins.Height * this.m_customScale / 100.0f;

        if (AutoCenter == true)
        {
            redraw.X = paintRect.X + (paintRect.Width - redraw.Width) / 2.0f;
            redraw.Y = paintRect.Y + (paintRect.Height - redraw.Height) / 2.0f;
        }
        else
        {
            redraw.X = paintRect.X;
            redraw.Y = paintRect.Y;
        }

        return redraw;
    }

    private RectangleF GetShrinkOversized(RectangleF paintRect, RectangleF noMargins)
    {
        float scaleWidth = noMargins.Width / paintRect.Width;
        float scaleHeight = noMargins.Height / paintRect.Height;
        // Takes the larger of the two size ratios. At 1 or more the page is at least as wide or as
        // tall as the area, and the whole area is returned; otherwise the page keeps its own size,
        // centered: area 600x800 with page 300x400 gives ratios 0.5 and 0.5, so 300x400 at
        // 150,200.
        float scale = scaleWidth >= scaleHeight ? scaleWidth : scaleHeight;

        if (scale >= 1.0f)
        {
            return paintRect;
        }

        float top = paintRect.X + (paintRect.Width - noMargins.Width) / 2.0F;
        float left = paintRect.Y + (paintRect.Height - noMargins.Height) / 2.0F;
        return new RectangleF(top, left, noMargins.Width, noMargins.Height);
    }
}
