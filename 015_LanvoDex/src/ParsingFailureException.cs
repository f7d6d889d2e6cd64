/*
 * Narrower parsing error derived from ParsingException, so a catch of ParsingException also
 * catches it; each constructor forwards its arguments unchanged to the base.
 */
using System;
using System.Runtime.Serialization;

internal class ParsingFailureException : ParsingException
{
	public ParsingFailureException() : base()
	{
	}

	public ParsingFailureException(string message) : base(message)
	{
	}

	public ParsingFailureException(string message, Exception innerException) : base(message, innerException)
	{
	}

	public ParsingFailureException(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}
}
