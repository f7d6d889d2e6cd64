/*
 * Exception raised for style sheet errors, with optional message text.
 */
using System;

internal class StyleSheetException : Exception
{
    #region Constructors

    public StyleSheetException()
    {
    }

    public StyleSheetException(string message)
        : base(message)
    {
    }

    #endregion
}
