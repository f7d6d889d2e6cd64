/*
 * Exception type with a parameterless constructor and a message constructor, each calling the
 * matching System.Exception constructor.
 */
using System;

internal class ProcessingException : Exception
{
	public ProcessingException()
	{
	}

	public ProcessingException(string message)
		: base(message)
	{
	}
}
