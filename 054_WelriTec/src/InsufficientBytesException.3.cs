using System;
using System.Runtime.Serialization;

/// <summary>
/// Exception thrown when we were unable to read sufficient bytes from a stream.
/// </summary>
internal class InsufficientBytesException : Exception
{
	const string NAME = "Was unable to read sufficient bytes from the stream";

	internal InsufficientBytesException(string message) : base(message) { }

	internal InsufficientBytesException(string message, Exception ex) : base(message, ex) { }

	internal InsufficientBytesException(SerializationInfo info, StreamingContext context) : base(info, context)
	{ }
}
