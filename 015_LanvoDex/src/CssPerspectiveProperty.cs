/*
 * Perspective property whose value is a number: it is parsed from tokens by taking the first value
 * a ValueReader yields, or it is created as none by the factory.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class CssPerspectiveProperty : PropertyBase<CssNumberValue>
{
    internal CssPerspectiveProperty(CssToken token, IList<CssToken> tokens) : base(PropertyType.Perspective, token, tokens)
    {
    }

    internal CssPerspectiveProperty(CssNumberValue value) : base(PropertyType.Perspective, value)
    {
    }

    private CssPerspectiveProperty()
    {
    }

    /// <summary>
    /// Only the first value is kept and any further tokens are ignored here. The reader is given
    /// this property's owner along with the tokens.
    /// </summary>
    internal override CssNumberValue ParseInto(IList<CssToken> tokens)
    {
        ValueReader reader = new ValueReader(this.GetOwner(), tokens);
        return new CssNumberValue(reader.FirstValue());
    }

    protected override PropertyBase<CssNumberValue> CreateInstance()
    {
        return new CssPerspectiveProperty();
    }

    public static CssPerspectiveProperty CreateDefaultPerspective()
    {
        return new CssPerspectiveProperty(CssNumberValue.CreateNone());
    }
}
