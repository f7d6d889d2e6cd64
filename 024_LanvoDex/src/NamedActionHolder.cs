/// <summary>
/// Holds one replaceable ShadingInfo and exposes it as the only FormField from GetActions; it never
/// reports children.
/// </summary>
internal class NamedActionHolder : ActionBase4
{
	private ShadingInfo action;

	public ShadingInfo GetAction()
	{
		return action;
	}

	public void SetAction(ShadingInfo value)
	{
		action = value;
	}

	public ChildNode[] GetChildren()
	{
		return new ChildNode[0];
	}

	public FormField[] GetActions()
	{
		// A new array is built on each call, so a value set through SetAction appears in the next
		// result.
		return new FormField[1]
		{
			new FormField("", action)
		};
	}

	public NamedActionHolder()
	{
		action = new ShadingInfo("");
	}
}
