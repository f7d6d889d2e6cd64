using System;

[Serializable]
internal partial class SpreadsheetException : ApplicationException
{
	public SpreadsheetException() : this("")
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="message">String that describes the exception.</param>
	/// <param name="innerException">The exception that caused this one.</param>
	public SpreadsheetException(string message, Exception innerException) : base(message, innerException)
	{
	}
}
