/*
 * Exception for reader errors, carrying a message and optionally the exception that caused it.
 */
using System;

internal class ReaderException : Exception
{
	public ReaderException(string message)
		: base(message)
	{
	}

	public ReaderException(string message, Exception innerException)
		: base(message, innerException)
	{
	}
}
