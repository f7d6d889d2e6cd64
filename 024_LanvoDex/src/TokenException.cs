/*
 * Exception that carries a component value, readable through Token.
 */
using System;

internal partial class TokenException : Exception
{
    private readonly ComponentValue2 token;

    public ComponentValue2 Token
    {
        get { return token; }
    }
}
