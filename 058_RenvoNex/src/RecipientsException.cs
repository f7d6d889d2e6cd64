// Written from its callers: the error for several recipients refused at RCPT TO (SmtpTransport.SendEnvelope);
// holds each RecipientStatus.
using System.Collections;

internal class RecipientsException : RecipientStatus
{
	private ArrayList innerErrors;

	internal RecipientsException(ArrayList innerErrors, bool allFailed)
		: base(((RecipientStatus)innerErrors[0]).StatusCode, ((RecipientStatus)innerErrors[0]).FailedRecipient,
			allFailed ? "Mailbox unavailable for all recipients." : "Mailbox unavailable for some recipients.")
	{
		this.innerErrors = innerErrors;
		IsFatal = allFailed;
	}

	internal ArrayList InnerErrors
	{
		get { return innerErrors; }
	}
}
