/*
 * Holds a caption with its rectangle, converting the rectangle from pixels to points once in the
 * constructor.
 */
using System.Drawing;

internal class TextBlock
{
    private System.Drawing.RectangleF bounds;
    private string caption;

    public TextBlock(System.Drawing.RectangleF rec, string str)
    {
        this.bounds = rec;
        this.caption = str;
        this.ConvertToPoints();
    }

    public System.Drawing.RectangleF Bounds
    {
        get { return bounds; }
        // Assigned values are stored unconverted, so they must already be in points.
        set { bounds = value; }
    }

    public string Caption
    {
        get { return caption; }
    }

    internal void ConvertToPoints()
    {
        LanvoDex.Graphics.PdfUnitConvertor conventor = new LanvoDex.Graphics.PdfUnitConvertor();
        bounds = conventor.ConvertFromPixels(bounds, LanvoDex.Graphics.PdfGraphicsUnit.Point);
    }


}
