/*
 * Exception type with a parameterless and a message-only constructor.
 */
using System;

internal class RenderException : Exception
{
	public RenderException()
	{
	}

	public RenderException(String message)
		: base(message)
	{
	}
}
