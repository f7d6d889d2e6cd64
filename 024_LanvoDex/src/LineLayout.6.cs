/*
 * Holds wrapped text lines and a TextMeasurer. The widest and tallest measured line sets the
 * bounds, and Accept hands the layout to a visitor.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

partial class LineLayout : TextLayoutBase
{
    static LineLayout()
    {
        // Builds a 12-point regular default font when the class is first used.
        DefaultFont2 = FontFactory.nvd().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 16), 12f, FontStyle.Regular);
    }

    public TextMeasurer Measurer
    {
        get
        {
            return measurer;
        }
        set
        {
            measurer = value;
        }
    }

    public ArrayList Lines
    {
        get
        {
            return lines;
        }
    }

    public int LineCount
    {
        get
        {
            return lineCount;
        }
    }

    public override RectangleF Bounds
    {
        get
        {
            // Both dimensions start from measurer.pdr(); each line can only enlarge them, so an
            // empty Lines list keeps that size.
            float width, height;
            width = measurer.pdr();
            height = measurer.pdr();
            int index = 0;

            while (index < lines.Count)
            {
                string line = (string)lines[index];
                SizeF size = measurer.pds(line);

                if (size.Width > width)
                    width = size.Width;

                if (size.Height > height)
                    height = size.Height;

                ++index;
            }

            // The height is the tallest single line, not a sum of lines; 3.5 is added to the
            // width, and hdo() gives the origin.
            return new RectangleF(hdo(), new SizeF(width + 3.5f, height));
        }
    }

    public override void Accept(LayoutVisitor visitor)
    {
        visitor.__n5feceb66ffc86f38d952786c(this);
    }

}
