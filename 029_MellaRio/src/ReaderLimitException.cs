using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

[Guid("ebc25cf6-9120-4283-b972-0e5520d00009")]
internal class ReaderLimitException : ReaderException
{
	public ReaderLimitException()
	{
	}

	public ReaderLimitException(string message)
		: base(message)
	{
	}

	protected ReaderLimitException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
