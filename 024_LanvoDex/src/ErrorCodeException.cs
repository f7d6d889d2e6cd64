/*
 * Exception that carries a 16-bit error code, which is zero when none is given.
 */
using LanvoDex;
using System;


internal class ErrorCodeException : Exception
{
	public const ushort DefaultErrorCode = 0;

	private readonly ushort errorCode;

	public ErrorCodeException()
		: this((ushort)0)
	{
	}

	public ErrorCodeException(ushort errorCode)
	{
		this.errorCode = errorCode;
	}

	public ushort ErrorCode()
	{
		return this.errorCode;
	}
}
