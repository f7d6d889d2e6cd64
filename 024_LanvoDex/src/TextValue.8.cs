/// <summary>
/// An expression node that holds a string; evaluating it yields the color that ColorParser reads
/// from that string.
/// </summary>
internal class TextValue : ExpressionNode
{
	private string text;

	public TextValue()
	{
	}

	public TextValue(string A_0)
	{
		text = A_0;
	}

	public string Text()
	{
		if (text == null)
		{
			text = string.Empty;
		}
		return text;
	}

	public void SetText(string A_0)
	{
		text = A_0;
	}

	protected override ColorValue Evaluate(EvalContext A_0)
	{
		return ColorParser.Parse(Text());
	}

	public override ICopyable Clone()
	{
		TextValue clone = new TextValue();
		// Copies through Text(), so a null text becomes empty in both the original and the clone.
		clone.SetText(Text());
		base.CopyBaseTo(clone);
		return clone;
	}
}
