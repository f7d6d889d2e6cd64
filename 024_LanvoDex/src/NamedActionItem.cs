/// <summary>
/// Holds a short code, read and set through the two Code overloads, and reports it as one child
/// entry named "C" whose text is the code in decimal form; its action list is always empty.
/// </summary>
internal class NamedActionItem : ElementBase, IChildSource
{
	private short code;

	public short Code()
	{
		return code;
	}

	public void Code(short A_0)
	{
		code = A_0;
	}

	internal NamedActionItem()
	{
	}

	internal NamedActionItem(short A_0)
	{
		code = A_0;
	}

	public string Describe()
	{
		return string.Format("{0}", code);
	}

	public EntryAttribute[] CreateEntries()
	{
		return new EntryAttribute[0];
	}

	EntryAttribute[] ElementBase.GetActions()
	{
		return this.CreateEntries();
	}

	public ChildEntry[] GetChildren()
	{
		return new ChildEntry[1]
		{
			new ChildEntry("C", Describe())
		};
	}
}
