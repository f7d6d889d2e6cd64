/*
 * Serializable exception that passes its caller-supplied message straight to the base Exception.
 */
using System;

[Serializable,]
internal class CompoundFileParseException: Exception
{
	private const string defaultMessage = "Unable to parse compound file. Wrong file format.";

	public CompoundFileParseException( string message )
		: base( message )
	{
	}
}
