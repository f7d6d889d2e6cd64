/// <summary>
/// Holds a color as text, which ColorParser parses each time the color is computed. A null text
/// reads back as an empty string. Clone copies the text and the transforms.
/// </summary>
internal class TextColorDefinition : TransformedColorDefinition
{
	private string text;

	public TextColorDefinition()
	{
	}

	public TextColorDefinition(string value)
	{
		text = value;
	}

	public string Value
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

	protected override Argb ComputeColor(ColorContext context)
	{
		return ColorParser.Parse(Value);
	}

	public override ColorDefinition Clone()
	{
		TextColorDefinition clone = new TextColorDefinition();
		clone.Value = Value;
		CopyTransformsTo(clone);
		return clone;
	}
}
