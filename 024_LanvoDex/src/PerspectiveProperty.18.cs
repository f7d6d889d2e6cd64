/*
 * Declares a property tagged PropertyType.Perspective whose value is a CssExpression.
 * ParsePerspective gives the tokens, together with iog(), to a CssTokenReader and wraps the result
 * of aaps() in a new CssExpression. CreateInitial starts from CssExpression.ipz(), and CreateEmpty
 * supplies the base with a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PerspectiveProperty : PropertyBase<CssExpression>
{
    #region Constructors

    internal PerspectiveProperty(CssToken token, IList<CssToken> values) : base(PropertyType.Perspective, token, values) { }

    internal PerspectiveProperty(CssExpression value) : base(PropertyType.Perspective, value) { }

    private PerspectiveProperty() { }

    internal override CssExpression ParsePerspective(IList<CssToken> values)
    {
        CssTokenReader reader;

        reader = new CssTokenReader(this.iog(), values);

        return new CssExpression(reader.aaps());
    }

    protected override PropertyBase<CssExpression> CreateEmpty()
    {
        return new PerspectiveProperty();
    }

    #endregion

    public static PerspectiveProperty CreateInitial()
    {
        return new PerspectiveProperty(CssExpression.ipz());
    }
}
