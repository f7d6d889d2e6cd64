/*
 * Holds the outline-color property as an OutlineColorValue, built from tokens or a ready value;
 * Create wraps the component value from ComponentValue2.wiv() as the default.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

class OutlineColorParser : CssProperty<OutlineColorValue>
{
    internal OutlineColorParser(ComponentValue2 originalToken, IList<ComponentValue2> tokens) : base(PropertyType.OutlineColor, originalToken, tokens)
    {
    }

    internal OutlineColorParser(OutlineColorValue value) : base(PropertyType.OutlineColor, value)
    {
    }

    private OutlineColorParser()
    {
    }

    /// <summary>
    /// Returns a blank instance made by the private constructor, with no value set here.
    /// </summary>
    protected override CssProperty<OutlineColorValue> __n5feceb66ffc86f38d952786c()
    {
        return new OutlineColorParser();
    }

    public static OutlineColorParser Create()
    {
        return new OutlineColorParser(new OutlineColorValue(ComponentValue2.wiv()));
    }
}
