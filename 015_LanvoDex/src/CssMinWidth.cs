/*
 * Parses the min-width property from tokens into a CssTextIndent whose length must be valid.
 * CreateInstance lets the base class make empty instances, and Initial wraps
 * CssTextIndent.Default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class CssMinWidth : TypedStyleProperty<CssTextIndent>
{
    #region Constructor
    internal CssMinWidth(TokenReader first, IList<TokenReader> tokens)
        : base(PropertyType.MinWidth, first, tokens)
    {
    }

    internal CssMinWidth(CssTextIndent value)
        : base(PropertyType.MinWidth, value)
    {
    }

    private CssMinWidth()
    {
    }
    #endregion

    #region Overrides
    /// <summary>
    /// ValueParser splits the tokens. The first part goes to Inherit. The second part must parse as
    /// a length, or a CssParseException is thrown at that token. The result pairs the second token
    /// with the parsed width.
    /// </summary>
    internal override CssTextIndent TypedValue(IList<TokenReader> tokens)
    {
        ValueParser parser = new ValueParser(FirstToken, tokens);
        parser.Parse();
        Inherit(parser.GetFirst());

        CssLength width;
        if (!new LengthParser().TryParseLength(parser.GetSecond(), out width))
        {
            throw new CssParseException(parser.GetSecond());
        }

        return new CssTextIndent(parser.GetSecond(), width);
    }

    protected override TypedStyleProperty<CssTextIndent> CreateInstance()
    {
        return new CssMinWidth();
    }
    #endregion

    /// <summary>
    /// Each access builds a new instance from CssTextIndent.Default.
    /// </summary>
    public static CssMinWidth Initial
    {
        get { return new CssMinWidth(CssTextIndent.Default); }
    }
}
