/*
 * Kinds of token. None is zero, so a default-initialised value means no token.
 */
using System;

namespace LanvoDex
{
    internal enum TokenType
    {
        None = 0,
        Comment,
        Integer,
        Real,
        String,
        HexString,
        UnicodeString,
        UnicodeHexString,
        Name,
        Operator,
        BeginArray,
        EndArray,
        Eof
    }
}
