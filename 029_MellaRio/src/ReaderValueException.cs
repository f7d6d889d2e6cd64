using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

[Guid("ebc25cf6-9120-4283-b972-0e5520d00007")]
internal class ReaderValueException : ReaderException
{
	public ReaderValueException()
	{
	}

	public ReaderValueException(string message)
		: base(message)
	{
	}

	public ReaderValueException(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	protected ReaderValueException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
