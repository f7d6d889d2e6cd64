/*
 * Pairs an exception with a message and the ArchiveEntry it concerns. The private constructor
 * makes CreateWithException the only way to build one, and Description comes from that entry's
 * name.
 */
using System;

internal class ExceptionMessage : DataEventArgs
{
	private Exception innerException;

	private ExceptionMessage()
	{
	}

	internal static ExceptionMessage CreateWithException(string text, ArchiveEntry source, Exception exception)
	{
		ExceptionMessage message = new ExceptionMessage();
		message.Kind = EventKind.Exception;
		message.Text = text;
		message.Source = source;
		message.innerException = exception;
		return message;
	}

	public Exception InnerException
	{
		get
		{
			return innerException;
		}
	}

	public string Description
	{
		get
		{
			return Source.GetName();
		}
	}
}
