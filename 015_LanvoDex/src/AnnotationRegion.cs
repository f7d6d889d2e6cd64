/*
 * Stores an annotation's rectangle and type string; the constructor passes the rectangle through
 * ConvertFromPixels with the Point unit, while the Bounds setter stores values unconverted and
 * each further ConvertToPoints call converts the stored value again.
 */
using LanvoDex.Graphics;
using System;
using System.Drawing;

internal class AnnotationRegion
{
    RectangleF bounds;
    string type;

    public AnnotationRegion(RectangleF rect, string type)
    {
        bounds = rect;
        this.type = type;

        ConvertToPoints();

    }

    public RectangleF Bounds
    {
        get
        {
            return bounds;
        }
        set
        {
            bounds = value;
        }
    }

    public string Type
    {
        get
        {
            return type;
        }
    }

    internal void ConvertToPoints()
    {
        PdfUnitConvertor puc = new PdfUnitConvertor();
        bounds = puc.ConvertFromPixels(bounds, PdfGraphicsUnit.Point);
    }
}
