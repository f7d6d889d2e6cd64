/*
 * Exception that exposes a CssTokenStream, kept in a readonly field, through Info.
 */
using System;
using System.Drawing.Drawing2D;
using Spire.Common;

internal class ParseErrorException : System.Exception
{
    #region 属性

    private readonly CssTokenStream tokens;

    [System.Runtime.CompilerServices.SpecialName]
    public CssTokenStream Info()
    {
        return tokens;
    }

    #endregion
}
