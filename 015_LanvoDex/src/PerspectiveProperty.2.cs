using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

class PerspectiveProperty: TypedStyleProperty<CssTextIndent>
{
    /// <summary>
    /// Constructor using a <see cref="IList{TokenReader}"/> as a list of values.
    /// </summary>
    internal PerspectiveProperty(TokenReader A_0, IList<TokenReader> A_1)
        : base(PropertyType.Perspective, A_0, A_1)
    {
    }

    /// <summary>
    /// Constructor using the <see cref="CssTextIndent"/> as a semantic value.
    /// </summary>
    internal PerspectiveProperty(CssTextIndent A_0)
        : base(PropertyType.Perspective, A_0)
    {
    }

    private PerspectiveProperty()
    {
    }

    internal override CssTextIndent TypedValue(IList<TokenReader> A_0)
    {
        MathExpressionParser parser = new MathExpressionParser(Token(), A_0);
        return new CssTextIndent(parser.Result());
    }

    /// <summary>
    /// Returns an uninitialized <see cref="PerspectiveProperty"/> used to generate the default value.
    /// </summary>
    protected override TypedStyleProperty<CssTextIndent> CreateInstance()
    {
        return new PerspectiveProperty();
    }

    public static PerspectiveProperty Initial()
    {
        return new PerspectiveProperty(CssTextIndent.Default());
    }
}
