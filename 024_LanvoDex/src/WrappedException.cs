/*
 * Subclass of CmapFormatException that adds no members; each constructor passes its arguments
 * unchanged to the matching base constructor.
 */
using System;
using System.Runtime.Serialization;

internal class WrappedException : CmapFormatException
{
	public WrappedException(string A_0, Exception A_1)
		: base(A_0, A_1)
	{
	}

	public WrappedException()
	{
	}

	public WrappedException(string A_0)
		: base(A_0)
	{
	}

	public WrappedException(SerializationInfo A_0, StreamingContext A_1)
		: base(A_0, A_1)
	{
	}
}
