/*
 * Carries one MailMessage2 with an event, read back through Payload.
 */
using System;

internal class DataEventArgs : EventArgs
{
	private readonly MailMessage2 payload;

	public MailMessage2 Payload() => payload;

	public DataEventArgs(MailMessage2 message)
	{
		payload = message;
	}
}
