/// <summary>
/// Wraps each handled string in a StringItem and passes it to the other Handle overload.
/// </summary>
internal class StringItemHandler : ItemHandler
{
	public StringItemHandler(string value) : base(value)
	{
	}

	protected override void Handle(string value)
	{
		this.Handle(new StringItem(value));
	}
}
