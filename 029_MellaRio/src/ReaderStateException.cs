using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

[Guid("ebc25cf6-9120-4283-b972-0e5520d0000B")]
internal class ReaderStateException : ReaderException
{
	public ReaderStateException()
	{
	}

	public ReaderStateException(string message)
		: base(message)
	{
	}

	public ReaderStateException(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	protected ReaderStateException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
