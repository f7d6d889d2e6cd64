/// <summary>
/// Wraps a single unsigned integer behind a get/set pair and exposes it as decimal text, both as
/// its only child node and through FormatValue.
/// </summary>
internal class UIntValue : ActionBase4, ActionOwner
{
	private uint rawValue;

	internal UIntValue()
	{
	}

	internal UIntValue(uint value)
	{
		rawValue = value;
	}

	public uint GetRawValue()
	{
		return rawValue;
	}

	public void SetRawValue(uint value)
	{
		rawValue = value;
	}

	public ChildNode[] GetChildNodes()
	{
		return new ChildNode[1]
		{
			new ChildNode(LanvoDex.Actions.PdfNamedAction.b("哉噟哛峁唋呕屙", 19), rawValue.ToString())
		};
	}

	public FormField[] GetSubElements()
	{
		return new FormField[0];
	}

	public string FormatValue()
	{
		return rawValue.ToString();
	}
}
