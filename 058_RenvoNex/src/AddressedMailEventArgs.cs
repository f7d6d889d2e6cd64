/*
 * Adds a MailAddress to the base event arguments; Host returns that stored address's Host value.
 */
using RenvoNex;

internal class AddressedMailEventArgs : MailEventArgs
{
	public AddressedMailEventArgs(string text, MailAddress address)
		: base(text)
	{
		this.address = address;
	}

	public string Host()
	{
		return address.Host;
	}

	public MailAddress Address()
	{
		return address;
	}

	private MailAddress address;
}
