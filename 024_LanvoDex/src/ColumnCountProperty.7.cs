/*
 * Defines the column-count property, whose CssPerspective value is built from the current term of
 * a cursor over its tokens; the default is CssPerspective.Auto.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ColumnCountProperty : CssProperty<CssPerspective>
{
    #region Constructors

    internal ColumnCountProperty(CssTerm token, IList<CssTerm> tokens)
        : base(PropertyType.ColumnCount, token, tokens)
    {
    }

    internal ColumnCountProperty(CssPerspective value)
        : base(PropertyType.ColumnCount, value)
    {
    }

    ColumnCountProperty()
    {
    }

    #endregion

    #region Methods

    internal override CssPerspective Create(IList<CssTerm> tokens)
    {
        var state = new CssValueCursor(Kind, tokens);
        // EnsureEnd is called on the cursor before Current is read, so that check runs before any
        // value is built from the token list.
        state.EnsureEnd();

        return new CssPerspective(state.Current);
    }

    #endregion

    protected override CssProperty<CssPerspective> CreateEmpty()
    {
        return new ColumnCountProperty();
    }

    #region Properties

    /// <summary>
    /// Each read builds a new instance rather than returning a shared one.
    /// </summary>
    public static ColumnCountProperty DefaultValue
    {
        get
        {
            return new ColumnCountProperty(CssPerspective.Auto);
        }
    }

    #endregion
}
