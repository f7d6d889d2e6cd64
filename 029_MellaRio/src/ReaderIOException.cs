using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

[Guid("ebc25cf6-9120-4283-b972-0e5520d0000A")]
internal class ReaderIOException : ReaderException
{
	public ReaderIOException()
	{
	}

	public ReaderIOException(string message)
		: base(message)
	{
	}

	public ReaderIOException(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	protected ReaderIOException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
