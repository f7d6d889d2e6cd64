/*
 * Carries an ExceptionCode stored as a single byte, with an optional message; Throw is a shorthand
 * that builds and throws one.
 */
using System;
using LanvoDex;
using LanvoDex.General.Paper.Dom;

internal class DomException : Exception
{
	private readonly byte _code;

	public DomException(ExceptionCode code)
	{
		_code = (byte)code;
	}

	public DomException(ExceptionCode code, string message) : base(message)
	{
		_code = (byte)code;
	}

	public byte Code
	{
		get
		{
			return _code;
		}
	}

	public static void Throw(ExceptionCode code)
	{
		throw new DomException(code);
	}
}
