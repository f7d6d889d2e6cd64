/// <summary>
/// Title, description and values held in memory only. This type carries no serialization
/// attributes.
/// </summary>
internal class ContentDescriptor
{
	private DavResource[] valuesField;

	private string descriptionField;

	private string titleField;

	internal string Title
	{
		get
		{
			return this.titleField;
		}
		set
		{
			this.titleField = value;
		}
	}

	internal string Description
	{
		get
		{
			return this.descriptionField;
		}
		set
		{
			this.descriptionField = value;
		}
	}

	internal DavResource[] Values
	{
		get
		{
			return this.valuesField;
		}
		set
		{
			this.valuesField = value;
		}
	}
}
