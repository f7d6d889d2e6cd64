/*
 * Represents float-offset with a FloatOffsetValue, built from declaration tokens or given
 * directly; ParseValue passes every token to the FloatOffsetValue constructor, and CreateInstance
 * gives the base class an empty instance to fill.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FloatOffsetProperty : CssPropertyValue<FloatOffsetValue>
{
    internal FloatOffsetProperty(Token name, IList<Token> tokens)
        : base(PropertyType.FloatOffset, name, tokens) { }
    internal FloatOffsetProperty(FloatOffsetValue value)
        : base(PropertyType.FloatOffset, value) { }
    private FloatOffsetProperty() { }


    internal override FloatOffsetValue ParseValue(IList<Token> tokens)
    {
        return new FloatOffsetValue(tokens);
    }

    protected override CssPropertyValue<FloatOffsetValue> CreateInstance()
    {
        return new FloatOffsetProperty();
    }
    public static FloatOffsetProperty CreateDefault()
    {
        return new FloatOffsetProperty(FloatOffsetValue.Default());
    }
}
