/*
 * Serializable exception that passes its caller-supplied message straight to Exception.
 */
using System;

[Serializable]
internal class CompoundFileParseException : Exception
{
	private const string DefaultMessage = "Unable to parse compound file. Wrong file format.";

	public CompoundFileParseException(string A_0)
		: base(A_0)
	{
	}
}
