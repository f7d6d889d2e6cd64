/*
 * Holds a background-size declaration. The token constructor passes name and tokens to the base.
 * Parse turns a token list into a BackgroundSizeValue2 by handing over the whole list, and
 * CreateDefault wraps that type's own default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundSizeValue : CssPropertyBase<BackgroundSizeValue2>
{
    internal BackgroundSizeValue(CssToken2 name, IList<CssToken2> tokens)
        : base(PropertyType.BackgroundSize, name, tokens)
    {
    }

    internal BackgroundSizeValue(BackgroundSizeValue2 value)
        : base(PropertyType.BackgroundSize, value)
    {
    }

    private BackgroundSizeValue()
    {
    }

    internal override BackgroundSizeValue2 Parse(IList<CssToken2> tokens)
    {
        // With no tokens there is no value token to blame, so the error points at the property
        // name token.
        if (tokens.Count == 0)
        {
            throw new CssSyntaxException(NameToken);
        }
        // The list is passed on whole; this class does no checking beyond the empty case and reads
        // no priority.
        return new BackgroundSizeValue2(tokens);
    }

    protected override CssPropertyBase<BackgroundSizeValue2> CreateEmpty()
    {
        return new BackgroundSizeValue();
    }

    public static BackgroundSizeValue CreateDefault()
    {
        return new BackgroundSizeValue(BackgroundSizeValue2.CreateDefault());
    }
}
