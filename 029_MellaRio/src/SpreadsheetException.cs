/*
 * Application exception for spreadsheet errors, created without arguments or from an error message
 * and an inner exception.
 */
using System;

[Serializable]
internal partial class SpreadsheetException : ApplicationException
{
	public SpreadsheetException() : this("")
	{
	}

	public SpreadsheetException(string error, Exception innerException) : base(error, innerException)
	{
	}
}
