/*
 * Exception that exposes, through a read-only property, the CSS token it was raised for.
 */
using System;

internal partial class CssUnexpectedTokenException : Exception
{
    private readonly CssToken token;

    public CssToken Token
    {
        get { return token; }
    }
}
