/*
 * Holds lines of text and reports bounds from the widest and tallest measured line, using a
 * default font that the static constructor builds once for all instances.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal partial class TextBlock : LayoutElement
{
	static TextBlock()
	{
		vzo = ((TextFont)ServiceLocator.woe()).__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 14), 12f, FontStyle.Regular);
	}

	public TextMeasurer Measurer
	{
		get { return vzr; }
		set { vzr = value; }
	}

	public ArrayList Lines
	{
		get { return vzp; }
	}

	public int Indent
	{
		get { return vzq; }
	}

	public override RectangleF GetBounds
	{
		get
		{
			// Both sizes start from vzr.yot() and take the largest line, so heights are not
			// summed; Measurer must be set first, and 3.5 is added to the width.
			float width = vzr.yot();
			float height = vzr.yot();
			for (int i = 0; i < vzp.Count; i++)
			{
				string line = (string)vzp[i];
				SizeF size = vzr.you(line);
				if (size.Width > width)
					width = size.Width;
				if (size.Height > height)
					height = size.Height;
			}
			return new RectangleF(lgx(), new SizeF(width + 3.5f, height));
		}
	}

	public override void Accept(Visitor visitor)
	{
		visitor.__n9400f1b21cb527d7fa3d3eab(this);
	}
}
