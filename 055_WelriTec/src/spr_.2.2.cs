/*
 * Message-only exception; the command-bar parser throws it for invalid skip lengths.
 */
using System;

internal class spr᳝ : Exception
{
	public spr᳝() : base()
	{
	}

	public spr᳝(string message) : base(message)
	{
	}
}
