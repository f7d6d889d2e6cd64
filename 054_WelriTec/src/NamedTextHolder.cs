/// <summary>
/// Pairs a string label with a NamedItemList; the constructor creates the list, and the label stays
/// null until SetLabel is called.
/// </summary>
internal class NamedTextHolder
{
	private string label;

	private NamedItemList format;

	internal string Label()
	{
		return label;
	}

	internal void SetLabel(string value)
	{
		label = value;
	}

	internal NamedTextHolder()
	{
		format = new NamedItemList();
	}

	internal NamedItemList Format()
	{
		return format;
	}

	internal void SetFormat(NamedItemList value)
	{
		format = value;
	}
}
