/*
 * Defines transform-origin, whose value is built from the whole token list rather than from one
 * current term; the default is TransformOriginValue.Default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TransformOriginProperty : CssProperty<TransformOriginValue>
{
    #region Ctor

    internal TransformOriginProperty(CssTerm token, IList<CssTerm> tokens)
        : base(PropertyType.TransformOrigin, token, tokens)
    {
    }

    internal TransformOriginProperty(TransformOriginValue value)
        : base(PropertyType.TransformOrigin, value)
    {
    }

    TransformOriginProperty()
    {
    }

    #endregion


    #region Properties

    /// <summary>
    /// Passes every token to TransformOriginValue, so how many terms are accepted is decided there,
    /// not by a cursor in this class.
    /// </summary>
    internal override TransformOriginValue Create(IList<CssTerm> tokens)
    {
        return new TransformOriginValue(tokens);
    }

    protected override CssProperty<TransformOriginValue> CreateEmpty()
    {
        return new TransformOriginProperty();
    }

    public static TransformOriginProperty DefaultValue
    {
        get
        {
            return new TransformOriginProperty(TransformOriginValue.Default);
        }
    }

    #endregion
}
