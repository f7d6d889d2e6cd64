/*
 * A text element that keeps its lines in tvw, measures them through the TextMeasurer in tvy and is
 * dispatched to a TextVisitor.
 */
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;

internal partial class TextLabel : TextElementBase
{
    /// <summary>
    /// Creates the shared 12-point regular font in tvv once for the type, through FontFactory.
    /// </summary>
    static TextLabel()
    {
        int num = 13;
        TextLabel.tvv = FontFactory.ujs().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", num), 12f, FontStyle.Regular);
    }

    [SpecialName]
    public TextMeasurer Surface()
    {
        return this.tvy;
    }

    [SpecialName]
    public void SetSurface(TextMeasurer value)
    {
        this.tvy = value;
    }

    [SpecialName]
    public ArrayList Lines()
    {
        return this.tvw;
    }

    [SpecialName]
    public int Margin()
    {
        return this.tvx;
    }

    /// <summary>
    /// Width and height start from tvy.wer() and grow to the widest and the tallest single line, so
    /// the height is the largest line height rather than a sum; 3.5 is added to the width, and the
    /// origin comes from knc().
    /// </summary>
    [SpecialName]
    public override RectangleF GetBounds()
    {
        float width = this.tvy.wer();
        float height = this.tvy.wer();
        for (int i = 0; i < this.tvw.Count; i++)
        {
            string text = (string) this.tvw[i];
            SizeF size = this.tvy.wes(text);
            if (size.Width > width)
            {
                width = size.Width;
            }
            if (size.Height > height)
            {
                height = size.Height;
            }
        }
        return new RectangleF(this.knc(), new SizeF(width + 3.5f, height));
    }

    public override void Accept(TextVisitor visitor)
    {
        visitor.__n9400f1b21cb527d7fa3d3eab(this);
    }
}
