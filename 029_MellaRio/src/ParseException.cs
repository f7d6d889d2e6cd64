/*
 * Signals parse failures; the parameterless form passes an empty message and no inner exception.
 */
using System;

[Serializable]
internal partial class ParseException : ApplicationException
{
	public ParseException()
		: this("", null)
	{
	}

	public ParseException(
		string message, 
		Exception innerException)
		: base(message, innerException)
	{
	}
}
