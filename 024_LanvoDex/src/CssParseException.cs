/*
 * Exception that carries a TokenReader, handed back by Target().
 */
using System;

internal class CssParseException : Exception
{
	private readonly TokenReader reader;
	public TokenReader Target()
	{
		return this.reader;
	}
}
