/*
 * Defines outline-offset, whose CssPerspective value is built from the current term of a cursor
 * over the tokens; the default is CssPerspective.Zero.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OutlineOffsetProperty : CssProperty<CssPerspective>
{
    #region Ctor & Dtor

    internal OutlineOffsetProperty(CssTerm token, IList<CssTerm> tokens)
        : base(PropertyType.OutlineOffset, token, tokens)
    {
    }

    /// <summary>
    /// Private, so apart from the token constructor only DefaultValue creates an instance from a
    /// ready value.
    /// </summary>
    OutlineOffsetProperty(CssPerspective value)
        : base(PropertyType.OutlineOffset, value)
    {
    }

    OutlineOffsetProperty()
    {
    }

    #endregion

    #region Overrides

    internal override CssPerspective Create(IList<CssTerm> tokens)
    {
        var state = new CssValueCursor(Kind, tokens);
        // Only the current term is read, and unlike ColumnCountProperty no EnsureEnd check runs
        // first.
        return new CssPerspective(state.Current);
    }

    protected override CssProperty<CssPerspective> CreateEmpty()
    {
        return new OutlineOffsetProperty();
    }

    #endregion

    #region Properties

    internal static OutlineOffsetProperty DefaultValue
    {
        get
        {
            return new OutlineOffsetProperty(CssPerspective.Zero);
        }
    }

    #endregion
}
