internal partial class ColorValue : Fill2
{
	public ColorValue()
	{
	}

	public ColorValue(string text)
	{
		Text = text;
	}

	public string Text
	{
		// A null backing field is replaced by an empty string and stored, so Text never returns
		// null.
		get
		{
			if (this.lls == null)
			{
				this.lls = string.Empty;
			}
			return this.lls;
		}
		set
		{
			this.lls = value;
		}
	}

	protected override ArgbColor __nef2d127de37b942baad06145(IThemeResolver resolver)
	{
		// Empty text resolves to ArgbColor.ltl without reaching the parser.
		if (this.Text.Length == 0)
		{
			return ArgbColor.ltl;
		}
		return ParseColor(this.Text);
	}

	public override ColorValue2 llu()
	{
		ColorValue copy = new ColorValue();
		copy.Text = this.Text;
		this.__nef2d127de37b942baad06145((Fill2)copy);
		return copy;
	}

	internal static ArgbColor ParseColor(string text)
	{
		// ORing with -16777216 sets the top eight bits, so the top byte is 0xFF whatever the
		// parser returned.
		int argb = ColorParser.qmt(text) | -16777216;
		return new ArgbColor(argb);
	}
}
