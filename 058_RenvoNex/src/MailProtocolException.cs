/*
 * An exception that can carry a MailMessage2 through the Detail accessors. No constructor sets it,
 * so it stays null until assigned. The serialization constructor restores only the base exception
 * state.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

internal class MailProtocolException : Exception
{
	private MailMessage2 detail;

	[SpecialName]
	internal MailMessage2 Detail() => detail;

	[SpecialName]
	internal void Detail(MailMessage2 value)
	{
		detail = value;
	}

	public MailProtocolException()
	{
	}

	public MailProtocolException(string message)
		: base(message)
	{
	}

	public MailProtocolException(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	public MailProtocolException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
