/*
 * Holds grid-row-sizing as a CssExpression wrapping one token, with no syntax check; the default
 * pairs an empty token with CssValue.CreateDefault.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class GridRowSizing : PropertyBase<CssExpression> {
    internal GridRowSizing(CssToken name, IList<CssToken> values)
        : base(PropertyType.GridRowSizing, name, values) {
    }

    /// <summary>
    /// Private, so within this class only CreateDefault calls it.
    /// </summary>
    private GridRowSizing(CssExpression value)
        : base(PropertyType.GridRowSizing, value) {
    }

    private GridRowSizing() {
    }

    /// <summary>
    /// The reader's single token is stored as is; its content is not inspected here.
    /// </summary>
    internal override CssExpression ParseValue(IList<CssToken> values) {
        CssTokenReader reader = new CssTokenReader(GetPropertyToken(), values);
        return new CssExpression(reader.ReadSingle());
    }

    protected override PropertyBase<CssExpression> CreateInstance() {
        return new GridRowSizing();
    }

    internal static GridRowSizing CreateDefault() {
        return new GridRowSizing(new CssExpression(CssToken.CreateEmpty(), CssValue.CreateDefault()));
    }
}
