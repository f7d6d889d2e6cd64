/*
 * Exception type for table loading failures, optionally wrapping a cause.
 */
using System;

[Serializable]
internal partial class TableLoadException : ApplicationException
{
	public TableLoadException()
		: this("")
	{
	}

	public TableLoadException(string message, Exception innerException)
		: base(message, innerException)
	{
	}
}
