/*
 * Holds text lines and computes a rectangle that fits them, using a measurer object that must be
 * set before measuring; visitors receive the element through Accept. The static constructor sets
 * the static vvl font value at 12 points, regular style.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal partial class TextLayoutElement : LayoutElement2
{
    private ArrayList lines;
    private int index;
    private BorderFlags measurer;

    static TextLayoutElement()
    {
        vvl = ((FontFactory)ServiceLocator.wkb()).__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 2), (float)12, FontStyle.Regular);
    }

    /// <summary>
    /// Gets or sets the object used to measure the lines.
    /// </summary>
    public BorderFlags Measurer()
    {
        return measurer;
    }
    public void Measurer(BorderFlags value)
    {
        measurer = value;
    }

    /// <summary>
    /// Gets the lines.
    /// </summary>
    public ArrayList Lines()
    {
        return lines;
    }

    /// <summary>
    /// Gets the index.
    /// </summary>
    public int Index()
    {
        return index;
    }

    /// <summary>
    /// Bounds that fit all lines.
    /// </summary>
    public override RectangleF MeasureBounds()
    {
        // Width and height both start from the same measurer value, so neither result is smaller
        // than it; each line can only enlarge them.
        float width = measurer.yir();
        float height = measurer.yir();
        for (int i = 0; i < lines.Count; i++)
        {
            SizeF size = measurer.yis((string)lines[i]);
            if (size.Width > width)
            {
                width = size.Width;
            }
            if (size.Height > height)
            {
                height = size.Height;
            }
        }
        // Height is the tallest single line, not a sum. Width gets 3.5 extra units, so a widest
        // line of 40 gives 43.5.
        return new RectangleF(lco(), new SizeF(width + 3.5f, height));
    }

    public override void Accept(ElementVisitor visitor)
    {
        visitor.__n9400f1b21cb527d7fa3d3eab(this);
    }
}
