using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

[Guid("ebc25cf6-9120-4283-b972-0e5520d00006")]
internal class ReaderException : Exception
{
	public ReaderException()
	{
	}

	public ReaderException(string message)
		: base(message)
	{
	}

	public ReaderException(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	protected ReaderException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
