/*
 * Holds an annotation that shows a list of text items in one font and sizes its bounds from them.
 * The annotation is placed 1.75 units left of the given point. MeasureBounds adds twice that, 3.5,
 * to the width. Every instance starts with a shared 12-point regular font until Font(value)
 * replaces it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TextBlock2 : Annotation
{
	static TextBlock2()
	{
		TextBlock2.defaultFont = ((FontFactory)PdfFontCache.GetInstance()).CreateFont(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0), 12f, FontStyle.Regular);
	}

	public TextBlock2(PointF location, string text, ArrayList items, int index) : base(new PointF(location.X - 1.75f, location.Y), text)
	{
		this.items = items;
		this.index = index;
	}

	public ScaledFont Font()
	{
		return this.font;
	}

	public void Font(ScaledFont value)
	{
		this.font = value;
	}

	public ArrayList Items()
	{
		return this.items;
	}

	public int Index()
	{
		return this.index;
	}

	public override RectangleF MeasureBounds()
	{
		// Font size is the minimum for both width and height. An empty list gives font.Size + 3.5
		// by font.Size.
		float num = this.font.Size;
		float num2 = this.font.Size;
		for (int i = 0; i < this.items.Count; i++)
		{
			// Each item is cast to string, so any other element throws InvalidCastException.
			string text = (string)this.items[i];
			SizeF sizeF = this.font.MeasureText(text);
			if (sizeF.Width > num)
			{
				num = sizeF.Width;
			}
			if (sizeF.Height > num2)
			{
				num2 = sizeF.Height;
			}
		}
		// With a 12-point font and one item measuring 7 by 14, the width is max(12, 7) + 3.5 =
		// 15.5 and the height is 14.
		return new RectangleF(this.Location(), new SizeF(num + 3.5f, num2));
	}

	public override void Accept(NodeVisitor visitor)
	{
		visitor.Enter(this);
	}

	private static readonly ScaledFont defaultFont;

	private ScaledFont font = TextBlock2.defaultFont;

	private readonly ArrayList items;

	private readonly int index;
}
