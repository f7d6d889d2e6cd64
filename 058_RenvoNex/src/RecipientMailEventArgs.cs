using RenvoNex;

/// <summary>
/// Adds a copy list array to an addressed mail event; the array is stored and returned as given.
/// </summary>
internal class RecipientMailEventArgs : AddressedMailEventArgs
{
	public RecipientMailEventArgs(string text, MailAddress address, string[] ccList) : base(text, address)
	{
		this.ccList = ccList;
	}

	public string[] CcList()
	{
		return ccList;
	}

	private string[] ccList;
}
