using System.Collections;
using System.Drawing;
using LanvoDex.Graphics;

/// <summary>
/// Represents a list of text items laid out with a body.
/// </summary>
internal partial class TextListBlock : TextRenderer
{
    /// <summary>
    /// Sets the default font for the text.
    /// </summary>
    static TextListBlock() { lui = FontFactory.miv().__n5feceb66ffc86f38d952786c("", 12, FontStyle.Regular); }

    /// <summary>
    /// Gets the body.
    /// </summary>
    /// <value>The body.</value>
    public Layout2 Body()
    {
        return lul;
    }
    /// <summary>
    /// Sets the body.
    /// </summary>
    /// <value>The body.</value>
    public void Body(Layout2 value)
    {
        lul = value;
    }

    /// <summary>
    /// Gets the item strings.
    /// </summary>
    /// <value>The item strings.</value>
    public System.Collections.ArrayList Items()
    {
        return luj;
    }

    /// <summary>
    /// Gets the count.
    /// </summary>
    /// <value>The count.</value>
    public int Count()
    {
        return luk;
    }

    /// <summary>
    /// Gets the bounds from the widest and tallest item.
    /// </summary>
    /// <returns></returns>
    public override RectangleF GetBounds()
    {
        float maxWidth = lul.agfc(), maxHeight = lul.agfc();
        for (int i = 0; i < luj.Count; i++)
        {
            string tempText = (string)luj[i];
            SizeF textSize = lul.agfd(tempText);

			if (textSize.Width > maxWidth)
				maxWidth = textSize.Width;
			if (textSize.Height > maxHeight)
				maxHeight = textSize.Height;
        }
        return new RectangleF(enq(), new SizeF(maxWidth + 3.5f, maxHeight));
    }
    /// <summary>
    /// Accepts a visitor.
    /// </summary>
    /// <param name="visitor"></param>
	public override void Accept(IVisitor visitor)
	{
		visitor.__n9400f1b21cb527d7fa3d3eab(this);
	}
}
