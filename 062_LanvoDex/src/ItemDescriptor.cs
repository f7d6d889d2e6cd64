/// <summary>
/// Shape container with an identifier, a label and a description. The identifier is Guid.Empty
/// until set. Source returns the description and Attributes returns the label. Both store an empty
/// string in place of null, so neither returns null. get_Context creates its sprᩴ on first call and
/// reuses it afterwards.
/// </summary>
internal class ItemDescriptor : ShapeContainer
{
	private sprᩴ context;

	private System.Guid identifier = System.Guid.Empty;

	private string label;

	private string description;

	public System.Guid get_Identifier()
	{
		return identifier;
	}

	public void set_Identifier(System.Guid value)
	{
		identifier = value;
	}

	public string Source()
	{
		if (description == null)
		{
			description = string.Empty;
		}
		return description;
	}

	public void set_Description(string value)
	{
		description = value;
	}

	public string Attributes()
	{
		if (label == null)
		{
			label = string.Empty;
		}
		return label;
	}

	public void set_Label(string value)
	{
		label = value;
	}

	public sprᩴ get_Context()
	{
		if (context == null)
		{
			context = new sprᩴ();
		}
		return context;
	}
}
