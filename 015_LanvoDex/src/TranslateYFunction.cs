/*
 * Represents a translatey transform function that holds one vertical offset and prints itself in
 * function-call form.
 */
using LanvoDex.General.Paper.Css.Model.Functions;
using System;

/// <summary>
/// A translatey function.
/// </summary>
internal class TranslateYFunction : CssFunction
{
    #region Fields

    private float offset;

    #endregion

    #region Constructor

    public TranslateYFunction(float py)
        : base(FunctionType.TRANSLATEY)
    {
        offset = py;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the y-translation (transformation vector).
    /// </summary>
    public float Offset()
    {
        return offset;
    }

    #endregion

    #region Public Methods

    public override string ToString()
    {
        // The offset is formatted with CssLength.Culture rather than the thread's current culture.
        return String.Format(CssLength.Culture, "{0}({1})", bys.ᜁ(), offset);
    }

    #endregion
}
