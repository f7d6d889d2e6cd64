internal partial class TextElement : sprἸ
{
	public TextElement()
	{
	}

	public TextElement(string text)
	{
		hkg = text;
	}

	public string Text
	{
		get
		{
			// A null value, including one set through Text, reads back as empty and is stored as
			// empty.
			if (hkg == null)
			{
				hkg = string.Empty;
			}
			return hkg;
		}
		set
		{
			hkg = value;
		}
	}

	protected override sprẢ Render(RenderContext context)
	{
		// Text is used rather than hkg, so null is never passed to ColorParser.ᜀ.
		return ColorParser.ᜀ(Text);
	}

	public override Shape Clone()
	{
		TextElement clone = new TextElement();
		clone.Text = Text;
		ᜀ(clone);
		return clone;
	}
}
