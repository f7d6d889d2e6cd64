/*
 * Defines the exception type for font parsing failures; each constructor passes its arguments
 * unchanged to FontException2.
 */
using System;
using System.Runtime.Serialization;

internal class FontParsingException : FontException2
{
	public FontParsingException()
	{
	}

	public FontParsingException(string message)
		: base(message)
	{
	}

	public FontParsingException(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	/// <summary>
	/// Serialization constructor that rebuilds the exception from stored state.
	/// </summary>
	public FontParsingException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
