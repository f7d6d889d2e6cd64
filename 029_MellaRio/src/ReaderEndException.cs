using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

[Guid("ebc25cf6-9120-4283-b972-0e5520d00008")]
internal class ReaderEndException : ReaderException
{
	public ReaderEndException()
	{
	}

	public ReaderEndException(string message)
		: base(message)
	{
	}

	protected ReaderEndException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
