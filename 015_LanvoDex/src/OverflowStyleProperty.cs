/*
 * Holds the CSS overflow-style property as an OverflowStyleList. ParseValue passes the tokens
 * straight to that list, CreateInstance gives the base class a blank instance, and
 * CreateOverflowStyle builds the default, Auto.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Drawing rendering css overflow class
/// </summary>
internal class OverflowStyleProperty : CssPropertyValue<OverflowStyleList>
{
    #region Constructors

    internal OverflowStyleProperty(Token token, IList<Token> tokens) : base(PropertyType.OverflowStyle, token, tokens) { }

    internal OverflowStyleProperty(OverflowStyleList value) : base(PropertyType.OverflowStyle, value) { }

    private OverflowStyleProperty() { }

    #endregion

    #region Methods

    internal override OverflowStyleList ParseValue(IList<Token> tokens)
    {
        // The whole token list is handed on with no check here; any check of the count or the
        // token kinds is left to the OverflowStyleList constructor.
        return new OverflowStyleList(tokens);
    }

    protected override CssPropertyValue<OverflowStyleList> CreateInstance()
    {
        return new OverflowStyleProperty();
    }

    /// <summary>
    /// Each read builds a new property set to OverflowStyleList.Auto.
    /// </summary>
    public static OverflowStyleProperty CreateOverflowStyle
    {
        get
        {
            return new OverflowStyleProperty(OverflowStyleList.Auto);
        }
    }
    #endregion
}
