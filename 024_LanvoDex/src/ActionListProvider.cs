/// <summary>
/// Passes its integer to the base, exposes the stored value as a single "S" attribute in string
/// form, and has no children.
/// </summary>
internal class ActionListProvider : ProviderBase
{
	internal ActionListProvider(int A_0)
		: base(A_0)
	{
	}

	public override EntryAttribute[] GetActions()
	{
		return new EntryAttribute[1]
		{
			new EntryAttribute("S", GetValue().ToString())
		};
	}

	public override ChildEntry[] GetChildren()
	{
		return new ChildEntry[0];
	}
}
