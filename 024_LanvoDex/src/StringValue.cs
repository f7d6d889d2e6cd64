internal partial class StringValue : ExpressionBase
{
	/// <summary>
	/// This is a lazy getter: a null text is replaced by the empty string and stored, so callers
	/// never receive null.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public string GetText()
	{
		if (text == null)
		{
			text = string.Empty;
		}
		return text;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetText(string value)
	{
		text = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetLabel()
	{
		if (label == null)
		{
			label = string.Empty;
		}
		return label;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLabel(string value)
	{
		label = value;
	}

	/// <summary>
	/// Only the label matters for evaluation. An empty label gives ColorSample.Empty; otherwise
	/// ResultFactory builds the result from the label.
	/// </summary>
	protected override ColorSample Evaluate(EvalContext context)
	{
		if (GetLabel().Length == 0)
		{
			return ColorSample.Empty;
		}
		return ResultFactory.Create(GetLabel());
	}

	public override CssValue3 Clone()
	{
		StringValue copy = new StringValue();
		copy.SetText(GetText());
		copy.SetLabel(GetLabel());
		// Text and label are set first, then CopyStateTo carries the base-class state over to the
		// copy.
		CopyStateTo(copy);
		return copy;
	}
}
