/*
 * Defines the object-position property. It rejects an empty token list and passes all other token
 * lists to ObjectPositionValue, which reads them.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 属性:图片裁剪位置
/// </summary>
internal class ObjectPositionProperty : PropertyBase2<ObjectPositionValue>
{
    private ObjectPositionProperty()
    {
    }

    internal ObjectPositionProperty(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.ObjectPosition, token, tokens)
    {
    }

    internal ObjectPositionProperty(ObjectPositionValue position)
        : base(PropertyType.ObjectPosition, position)
    {
    }

    internal override ObjectPositionValue ParseObjectPosition(IList<CssToken> tokens)
    {
        // With no tokens there is no token of its own to blame, so the error reports the
        // property's token.
        if (tokens.Count == 0)
        {
            throw new CssParseException(this.Token);
        }
        // The whole list goes in unchanged, so the count and meaning of the tokens are checked
        // inside ObjectPositionValue.
        return new ObjectPositionValue(tokens);
    }

    protected override PropertyBase2<ObjectPositionValue> CreateEmpty()
    {
        return new ObjectPositionProperty();
    }

    public static ObjectPositionProperty CreateDefault()
    {
        return new ObjectPositionProperty(ObjectPositionValue.Default());
    }
}
