using RenvoNex.Implementation.Parsing.Outlook.Mapi;

/// <summary>
/// Base for contact outputs that carry the format chosen at construction; it cannot be changed
/// afterwards.
/// </summary>
internal abstract class ContactEntry
{
	private ContactOutFormat contactOutFormat;

	protected ContactEntry(ContactOutFormat format)
	{
		contactOutFormat = format;
	}

	public ContactOutFormat ContactOutFormat
	{
		get
		{
			return contactOutFormat;
		}
	}
}
