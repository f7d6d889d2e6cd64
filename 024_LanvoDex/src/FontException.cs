/*
 * Exception that carries a numeric error code; the parameterless constructor sets the code to
 * zero.
 */
using System;

internal class FontException : Exception
{
    public const ushort DefaultErrorCode = 0;

    private readonly ushort errorCode;
    
    public FontException()
        : this(0)
    {
    }
    
    public FontException(ushort errorCode)
    {
        this.errorCode = errorCode;
    }

    public ushort ErrorCode()
    {
        return errorCode;
    }
}
