/*
 * Holds grid-template as a GridTemplateValue built from the whole token list, which is handed over
 * unchanged to that value's constructor. The initial value is GridTemplateValue.CreateNone(). The
 * value-taking constructor is private, so outside code can create a populated instance only from
 * tokens or through CreateInitial.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

#pragma warning disable 108

internal class GridTemplateProperty : CssPropertyBase2<GridTemplateValue>
{
    #region Constructors

    internal GridTemplateProperty(CssToken textSnapshot, IList<CssToken> valueTokens)
        : base(PropertyType.GridTemplate, textSnapshot, valueTokens)
    { }

    private GridTemplateProperty(GridTemplateValue value)
        : base(PropertyType.GridTemplate, value)
    { }

    private GridTemplateProperty()
    { }

    #endregion

    #region Protected Methods

    internal override GridTemplateValue Parse(IList<CssToken> valueTokens)
    {
        return new GridTemplateValue(valueTokens);
    }

    protected override CssPropertyBase2<GridTemplateValue> CreateEmpty()
    {
        return new GridTemplateProperty();
    }

    #endregion

    #region Static Methods

    internal static GridTemplateProperty CreateInitial()
    {
        return new GridTemplateProperty(GridTemplateValue.CreateNone());
    }

    #endregion
}
