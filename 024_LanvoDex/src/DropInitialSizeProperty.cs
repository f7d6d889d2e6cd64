/*
 * Holds a drop initial size as a DropInitialSizeValue, created from tokens, from a given value, or
 * from DropInitialSizeValue.alnd() for the default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class DropInitialSizeProperty : TypedCssProperty<DropInitialSizeValue>
{
    internal DropInitialSizeProperty(CssTokenReader token, IList<CssTokenReader> tokens) : base(PropertyType.DropInitialSize, token, tokens)
    {
    }

    internal DropInitialSizeProperty(DropInitialSizeValue value) : base(PropertyType.DropInitialSize, value)
    {
    }

    private DropInitialSizeProperty() : base()
    {
    }

    internal override DropInitialSizeValue Parse(IList<CssTokenReader> tokens)
    {
        TokenReader reader = new TokenReader(jrp(), tokens);
        // The reader is not advanced with adwl and jrq is not called, so the token that adwj
        // returns right after construction is wrapped without any check.
        return new DropInitialSizeValue(reader.adwj());
    }

    protected override TypedCssProperty<DropInitialSizeValue> CreateEmpty2()
    {
        return new DropInitialSizeProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static DropInitialSizeProperty CreateDefaultDropInitialSize()
    {
        return new DropInitialSizeProperty(DropInitialSizeValue.alnd());
    }
}
