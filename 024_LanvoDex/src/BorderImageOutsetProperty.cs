/*
 * Models one CSS declaration whose value is a BorderImageOutsetValue, built from parsed tokens,
 * from a ready value, or empty for CreateEmpty. Header turns the token list into that value and
 * rejects an empty list, and CreateDefault wraps the value type's own default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents the border-image-outset property.
/// </summary>
internal class BorderImageOutsetProperty : TypedProperty<BorderImageOutsetValue>
{
    internal BorderImageOutsetProperty(TokenReader owner, IList<TokenReader> values) :
        base(PropertyType.BorderImageOutset, owner, values)
    {
    }
    internal BorderImageOutsetProperty(BorderImageOutsetValue arg)
        : base(PropertyType.BorderImageOutset, arg)
    {
    }
    private BorderImageOutsetProperty()
    {
    }
    internal override BorderImageOutsetValue Header(IList<TokenReader> values)
    {
        // An empty token list gives nothing to build from, so the error is reported against the
        // owning token, since there is no value token to point at.
        if(values.Count == 0)
        {
            throw new CssParseException(Owner());
        }
        return new BorderImageOutsetValue(values);
    }
    protected override TypedProperty<BorderImageOutsetValue> CreateEmpty()
    {
        return new BorderImageOutsetProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static BorderImageOutsetProperty CreateDefault()
    {
        return new BorderImageOutsetProperty(BorderImageOutsetValue.CreateDefault());
    }
}
