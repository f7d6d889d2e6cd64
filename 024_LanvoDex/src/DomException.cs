/*
 * Exception that stores an ExceptionCode as a byte and exposes it through Code; Throw builds and
 * throws one without a message.
 */
using System;
using LanvoDex.General.Paper.Dom;

internal class DomException : Exception
{
    public DomException(ExceptionCode code)
    {
        this.code = (byte)code;
    }

    public DomException(ExceptionCode code, string message) : base(message)
    {
        this.code = (byte)code;
    }

    public byte Code
    {
        get { return this.code; }
    }

    public static void Throw(ExceptionCode code)
    {
        throw new DomException(code);
    }

    private readonly byte code;
}
