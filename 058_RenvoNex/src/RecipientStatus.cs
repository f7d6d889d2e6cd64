// Written from its callers: the error for a recipient the server refused at RCPT TO (SmtpTransport.SendEnvelope);
// IsFatal is set when no recipient was accepted.
internal class RecipientStatus : ProtocolError
{
	private string failedRecipient;
	internal bool IsFatal;

	internal RecipientStatus(ReplyCode statusCode, string failedRecipient, string serverResponse)
		: base(statusCode, serverResponse, true)
	{
		this.failedRecipient = failedRecipient;
	}

	internal string FailedRecipient
	{
		get { return failedRecipient; }
	}
}
