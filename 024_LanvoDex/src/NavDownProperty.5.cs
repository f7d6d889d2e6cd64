/*
 * Defines nav-down, whose value wraps the current term of a cursor over its tokens; the default is
 * CssNavValue.Auto.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class NavDownProperty : CssProperty<CssNavValue>
{    
    #region Ctor

    internal NavDownProperty(CssTerm token, IList<CssTerm> tokens)
        : base(PropertyType.NavDown, token, tokens)
    {
    }

    /// <summary>
    /// Private, so outside this class instances come only from tokens; DefaultValue is its caller
    /// here.
    /// </summary>
    NavDownProperty(CssNavValue value)
        : base(PropertyType.NavDown, value)
    {
    }

    NavDownProperty()
    {
    }

    #endregion

    internal override CssNavValue Create(IList<CssTerm> tokens)
    {
        // Only the current term is used, and no EnsureEnd call is made here.
        var state = new CssValueCursor(Kind, tokens);
        return new CssNavValue(state.Current);
    }

    protected override CssProperty<CssNavValue> CreateEmpty()
    {
        return new NavDownProperty();
    }

    internal static NavDownProperty DefaultValue
    {
        get
        {
            return new NavDownProperty(CssNavValue.Auto);
        }
    }
}
