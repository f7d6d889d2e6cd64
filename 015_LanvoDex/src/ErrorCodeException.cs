/*
 * Exception carrying a 16-bit error code, which is 0 when constructed without arguments; no
 * message is passed to the base Exception.
 */
using System;

internal class ErrorCodeException : Exception
{
    public const ushort DefaultErrorCode = 0;

    private readonly ushort errorCode;

    public ErrorCodeException() : this(DefaultErrorCode)
    {
    }

    public ErrorCodeException(ushort errorCode)
    {
        this.errorCode = errorCode;
    }

    public ushort ErrorCode
    {
        get { return this.errorCode; }
    }
}
