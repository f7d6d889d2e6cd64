/*
 * Represents align-self as an AlignItemsValue, made either from declaration tokens or from a given
 * value; the base class calls ParseValue to read tokens and CreateInstance to get an empty copy.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class AlignSelfProperty : CssPropertyValue<AlignItemsValue>
{
    internal AlignSelfProperty(Token name, IList<Token> tokens)
        : base(PropertyType.AlignSelf, name, tokens) { }
    internal AlignSelfProperty(AlignItemsValue value)
        : base(PropertyType.AlignSelf, value) { }
    private AlignSelfProperty() { }

    internal override AlignItemsValue ParseValue(IList<Token> tokens)
    {
        var r = new DeclarationValues(Reader(), tokens);
        // Validate runs before FirstValue is read, and only that first value becomes the
        // alignment.
        r.Validate();
        return new AlignItemsValue(r.FirstValue);
    }

    protected override CssPropertyValue<AlignItemsValue> CreateInstance()
    {
        return new AlignSelfProperty();
    }

    public static AlignSelfProperty CreateDefault()
    {
        // The default alignment is auto.
        return new AlignSelfProperty(AlignItemsValue.CreateAuto());
    }

}
