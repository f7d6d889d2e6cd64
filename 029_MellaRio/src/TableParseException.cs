/*
 * Exception type for table parsing failures, optionally wrapping a cause.
 */
using System;

[Serializable]
internal partial class TableParseException : ApplicationException
{
	public TableParseException()
		: this("")
	{
	}

	public TableParseException(string message, Exception innerException)
		: base(message, innerException)
	{
	}
}
