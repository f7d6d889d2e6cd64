/// <summary>
/// A fill whose colour comes from parsing its text with TextValueFactory; Text turns a null string
/// into an empty one on read, and Clone copies the text plus the base state.
/// </summary>
internal class TextValue : FillBase
{
	private string text;

	public TextValue()
	{
	}

	public TextValue(string text)
	{
		this.text = text;
	}

	public string Text
	{
		get
		{
			if (text == null)
			{
				text = string.Empty;
			}
			return text;
		}
		set
		{
			text = value;
		}
	}

	protected override ArgbColor Render(RenderContext2 context)
	{
		return TextValueFactory.Parse(Text);
	}

	public override FillResult Clone()
	{
		TextValue clone = new TextValue();
		clone.Text = Text;
		CopyBaseTo(clone);
		return clone;
	}
}
