using RenvoNex.Implementation.Parsing.Outlook.Mapi;

/// <summary>
/// Base for contact outputs that carry the format chosen at construction; it cannot be changed
/// afterwards.
/// </summary>
// Named ContactSaveOptions here: the build already has a ContactEntry (CSFileReader.cs, the vCard URL entry), another class.
internal abstract class ContactSaveOptions
{
	private ContactOutFormat contactOutFormat;

	protected ContactSaveOptions(ContactOutFormat format)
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
