/*
 * Derives from PdfBaseException and adds nothing; each constructor forwards its arguments, if any,
 * to the matching base constructor.
 */
using System;

internal class PdfActionException : PdfBaseException
{
	public PdfActionException()
	{
	}

	public PdfActionException(string A_0)
		: base(A_0)
	{
	}

	public PdfActionException(string A_0, Exception A_1)
		: base(A_0, A_1)
	{
	}

	public PdfActionException(System.Runtime.Serialization.SerializationInfo A_0, System.Runtime.Serialization.StreamingContext A_1)
		: base(A_0, A_1)
	{
	}
}
