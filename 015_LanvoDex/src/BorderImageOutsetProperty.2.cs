/*
 * Models the border-image-outset property by turning parser token lists into a
 * BorderImageOutsetValue, with a default built from BorderImageOutsetValue.CreateDefault();
 * reading the individual tokens is left entirely to the value type.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class BorderImageOutsetProperty : TypedStyleProperty<BorderImageOutsetValue>
{
    internal BorderImageOutsetProperty(TokenReader value, IList<TokenReader> values)
        : base(PropertyType.BorderImageOutset, value, values)
    {
    }

    internal BorderImageOutsetProperty(BorderImageOutsetValue values)
        : base(PropertyType.BorderImageOutset, values)
    {
    }

    private BorderImageOutsetProperty()
    {
    }

    internal override BorderImageOutsetValue TypedValue(IList<TokenReader> values)
    {
        // An empty value list is rejected with a CssParseException at the declaration's source
        // token, and any non-empty list goes whole to BorderImageOutsetValue.
        if (values.Count == 0)
        {
            throw new CssParseException(GetSourceToken());
        }
        return new BorderImageOutsetValue(values);
    }

    /// <summary>
    /// 获取结果处理实体。
    /// </summary>
    protected override TypedStyleProperty<BorderImageOutsetValue> CreateInstance()
    {
        return new BorderImageOutsetProperty();
    }

    public static BorderImageOutsetProperty CreateDefault()
    {
        return new BorderImageOutsetProperty(BorderImageOutsetValue.CreateDefault());
    }
}
