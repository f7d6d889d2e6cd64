/// <summary>
/// Holds a text string that evaluates to a colour through ValueFactory.FromText. A null text reads
/// as empty and is replaced by the empty string on first read, and a clone copies both the text and
/// the base state.
/// </summary>
internal class TextValue : ElementBase
{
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
			if (this.text == null)
			{
				this.text = string.Empty;
			}
			return this.text;
		}
	}

	public void SetText(string value)
	{
		this.text = value;
	}

	protected override ArgbColor Evaluate(IEvaluationContext context)
	{
		return ValueFactory.FromText(this.Text);
	}

	public override RenderResult Clone()
	{
		TextValue copy = new TextValue();
		copy.SetText(this.Text);
		this.CopyStateTo(copy);
		return copy;
	}

	private string text;
}
