// Members of the POP3 client ClientSettings written from their callers (its own methods, the public Pop3Client).
using RenvoNex.Pop3;

internal sealed partial class ClientSettings
{
	// The POP3 session (host, port and credentials come from this object), made by InitializeClient.
	private Pop3ClientAdapter handler;

	/// <summary>
	/// The unique id the server gives the message (UIDL n).
	/// </summary>
	public string GetMessageUid(int sequenceNumber)
	{
		if (sequenceNumber <= 0)
		{
			throw new System.ArgumentOutOfRangeException("sequenceNumber");
		}
		this.ThrowIfNotConnected();
		return ((IPop3MessageInfo)this.handler.GetMessageUniqueId(sequenceNumber.ToString())).UniqueId;
	}
}
