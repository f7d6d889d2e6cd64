/*
 * An exception derived from ReaderExceptionBase that adds no members. Each of its four
 * constructors, including the serialization one, only forwards its arguments to the base.
 */
using System;
using System.Diagnostics.CodeAnalysis;

class ReaderException : ReaderExceptionBase
{
	public ReaderException()
	{}

	public ReaderException(string message) : base(message)
	{}

	public ReaderException(string message, Exception innerException) : base(message, innerException)
	{}

	protected ReaderException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
	{}
}
