/*
 * Represents the DropInitialBeforeAlign property, whose value is a DropInitialValue. When built
 * from tokens, the base constructor calls TypedValue. That method runs DropInitialParser over this
 * property's token and the value tokens and wraps the result. Clone gets a blank instance through
 * CreateInstance and then copies the state into it.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css;

internal class DropInitialBeforeAlignProperty : TypedStyleProperty<DropInitialValue>
{
    internal DropInitialBeforeAlignProperty(TokenReader token, IList<TokenReader> tokens)
        : base(PropertyType.DropInitialBeforeAlign, token, tokens)
    {
    }

    internal DropInitialBeforeAlignProperty(DropInitialValue value)
        : base(PropertyType.DropInitialBeforeAlign, value)
    {

    }

    /// <summary>
    /// Leaves every field unset; it is used only by CreateInstance, and Clone fills in the value
    /// and base fields afterwards.
    /// </summary>
    private DropInitialBeforeAlignProperty()
    {
    }

    internal override DropInitialValue TypedValue(IList<TokenReader> tokens)
    {
        // Reads Token(), which the base constructor sets before it starts parsing.
        DropInitialParser parser = new DropInitialParser(this.Token(), tokens);
        parser.Parse();
        return new DropInitialValue(parser.Result());
    }

    protected override TypedStyleProperty<DropInitialValue> CreateInstance()
    {
        return new DropInitialBeforeAlignProperty();
    }

    /// <summary>
    /// Returns an instance of this attribute class with the default value.
    /// </summary>
    /// <returns></returns>
    public static DropInitialBeforeAlignProperty Default()
    {
        return new DropInitialBeforeAlignProperty(DropInitialValue.Default());
    }

}
