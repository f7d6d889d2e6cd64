/// <summary>
/// Holds a calendar property named "RESOURCES" whose value is a CommaSeparatedList: SetValue parses
/// text into a new list, and GetValue writes it back through the list's ToString.
/// </summary>
internal class ResourcesHeader : CalendarProperty
{
	private CommaSeparatedList resources;

	public ResourcesHeader()
		: base("RESOURCES")
	{
		// Starts with an empty list so GetResources and GetValue have a list to work on.
		this.resources = new CommaSeparatedList();
	}

	public ResourcesHeader(NamedNodeList parameters, string input)
		: base("RESOURCES", parameters)
	{
		this.SetValue(input);
	}

	public ResourcesHeader(CommaSeparatedList value)
		: base("RESOURCES")
	{
		this.resources = value;
	}

	public ResourcesHeader(NamedNodeList parameters, CommaSeparatedList value)
		: base("RESOURCES", parameters)
	{
		this.resources = value;
	}

	public CommaSeparatedList GetResources()
	{
		return this.resources;
	}

	protected internal override void SetValue(string input)
	{
		this.resources = new CommaSeparatedList(input);
	}

	protected internal override string GetValue()
	{
		return this.GetResources().ToString();
	}
}
