// Members of LineWrapWriter written from their callers (SmtpTransport.SendEnvelope, MailTransport.SendOne): the error for
// refused recipients kept until the message is sent.
using System;

internal partial class LineWrapWriter
{
	private Exception pendingException;

	internal void SetException(Exception value)
	{
		pendingException = value;
	}

	internal Exception GetException()
	{
		return pendingException;
	}
}
