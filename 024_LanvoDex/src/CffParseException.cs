/*
 * Defines a FontException subtype for CFF parsing errors, whose constructors forward their
 * arguments to the matching base constructors.
 */
using System;

using System.Runtime.Serialization;

internal class CffParseException : FontException
{
	public CffParseException()
	{
	}

	public CffParseException(string message) : base(message)
	{
	}

	public CffParseException(string message, Exception innerException) : base(message, innerException)
	{
	}

	/// <summary>
	/// Rebuilds the exception from serialized data through the base serialization constructor.
	/// </summary>
	public CffParseException(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}
}
