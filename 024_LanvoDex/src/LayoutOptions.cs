/*
 * Converts layout values into page device coordinates. Each axis uses a scaling factor built from
 * the page size and the scale given to SetScale. It also hands out pens and brush records built
 * from the shared canvas. SetScale must run before Transform or ScaleToDevice return nonzero
 * results, because both factors start at zero. RenderPage changes canvas state for a moment and
 * restores it afterwards, and the locked flag changes how outline pens are aligned.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal class LayoutOptions : Canvas2
{
    private readonly ColorRequest m_canvas;
    private readonly FontResource m_fontResource;
    private readonly RenderOptions2 m_options;
    private readonly PathResource m_pathResource;
    private readonly double m_pageHeight;
    private readonly double m_pageWidth;

    private double m_scaleY;
    private double m_scaleX;
    /// <summary>
    /// Page size divided by the requested scale for each axis. It is zero until SetScale runs, and
    /// stays zero when that axis's scale is zero or negative.
    /// </summary>
    private double m_scalingFactorX;
    private double m_scalingFactorY;
    private bool m_isLocked;
    private PointF m_origin = PointF.Empty;

    public LayoutOptions(double pageWidth, double pageHeight, PathResource pathResource, FontResource fontResource, ColorRequest canvas, RenderOptions2 options)
    {
        m_pageWidth = pageWidth;
        m_pageHeight = pageHeight;
        m_pathResource = pathResource;
        m_fontResource = fontResource;
        m_canvas = canvas;
        m_options = options;
    }

    public double GetScaleX()
    {
        return m_scaleX;
    }

    public double GetScaleY()
    {
        return m_scaleY;
    }

    public ColorRequest GetCanvas()
    {
        return m_canvas;
    }

    /// <summary>
    /// Passing -1 for an axis uses the page dimension, which gives a factor of 1. For a page width
    /// of 600 and a scaleX of 300, the X factor is 600 / 300 = 2. A zero or negative scale gives a
    /// factor of 0, which collapses that axis to 0. Every call also resets the origin to empty.
    /// </summary>
    public void SetScale(double scaleX, double scaleY)
    {
        m_scaleX = scaleX != -1d ? scaleX : m_pageWidth;
        m_scaleY = scaleY == -1d ? m_pageHeight : scaleY;

        if (GetScaleX() > 0d)
            m_scalingFactorX = GetPageWidth() / GetScaleX();
        else
            m_scalingFactorX = 0d;

        if (GetScaleY() > 0d)
            m_scalingFactorY = GetPageHeight() / GetScaleY();
        else
            m_scalingFactorY = 0d;

        SetOrigin(PointF.Empty);
    }

    public PointF Transform(ContentNode2 node)
    {
        int num2 = 0;
        PointF point = new PointF((float)ScaleToDevice(node.GetX(), true), (float)ScaleToDevice(node.GetY(), false));

        // When the X unit equals the value from PdfNamedAction.SetState and the scaled point falls
        // inside the page rectangle, the stored origin replaces the computed point.
        if (node.GetX().GetUnit() == PdfNamedAction.SetState("", num2)
            || node.GetX().GetUnit() == PdfNamedAction.SetState("", num2)
            || node.GetX().GetUnit() == PdfNamedAction.SetState("", num2)
            || node.GetX().GetUnit() == PdfNamedAction.SetState("", num2))
        {
            RectangleF rectangle = new RectangleF(0f, 0f, (float)m_pageWidth, (float)m_pageHeight);
            if (rectangle.Contains(point))
            {
                point = GetOrigin();
            }
        }
        return point;
    }

    public double ScaleToDevice(TextSegment2 segment, bool horizontal)
    {
        double value = segment.ToPoints(GetOptions());
        double factor = horizontal ? m_scalingFactorX : m_scalingFactorY;
        // Math.Round rounds midpoints to even here, so 2.5 points at factor 1 becomes 2 and 3.5
        // becomes 4.
        return Math.Round(value * factor);
    }

    public DrawingPen CreateOutlinePen()
    {
        DrawingPen pen = m_pathResource.CreatePen(GetCanvas());
        // A null pen from the path resource is returned unchanged.
        if (IsLocked() && pen != null)
        {
            pen.SetAlignment(PenAlignment.Outset);
        }
        return pen;
    }

    public BrushRecord RenderPage(ColorModifier modifier, TextElement element)
    {
        // The canvas modifier, text element and bounds are saved first. The bounds are then moved
        // to 0,0 with the same size while the brush is built. The finally block restores all three
        // even if CreateBrushRecord throws.
        ColorModifier previousModifier = GetCanvas().GetColorModifier();
        TextElement previousElement = GetCanvas().GetTextElement();
        RectangleF previousBounds = GetCanvas().GetBounds();
        BrushRecord record;
        try
        {
            GetCanvas().SetColorModifier(modifier);
            GetCanvas().SetTextElement(element);
            GetCanvas().SetBounds(new RectangleF(0f, 0f, previousBounds.Width, previousBounds.Height));
            record = m_fontResource.CreateBrushRecord(GetCanvas());
        }
        finally
        {
            GetCanvas().SetColorModifier(previousModifier);
            GetCanvas().SetTextElement(previousElement);
            GetCanvas().SetBounds(previousBounds);
        }
        return record;
    }

    public double GetPageWidth()
    {
        return m_pageWidth;
    }

    public double GetPageHeight()
    {
        return m_pageHeight;
    }

    public PointF GetOrigin()
    {
        return m_origin;
    }

    public void SetOrigin(PointF origin)
    {
        m_origin = origin;
    }

    public RenderOptions2 GetOptions()
    {
        return m_options;
    }

    public bool IsLocked()
    {
        return m_isLocked;
    }

    public void SetLocked(bool locked)
    {
        m_isLocked = locked;
    }
}
