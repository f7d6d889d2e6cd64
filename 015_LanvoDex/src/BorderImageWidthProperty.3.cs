/*
 * Represents the border-image-width CSS property as a ValueProperty over BorderImageWidthValue,
 * built either from token readers or from an existing value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class BorderImageWidthProperty : ValueProperty<BorderImageWidthValue>
{
    internal BorderImageWidthProperty(TokenReader reader, IList<TokenReader> values)
        : base(PropertyType.BorderImageWidth, reader, values)
    {

    }

    internal BorderImageWidthProperty(BorderImageWidthValue value)
        : base(PropertyType.BorderImageWidth, value)
    {
    }

    private BorderImageWidthProperty()
    {

    }

    /// <summary>
    /// Rejects an empty token list with a ParseException naming the property; otherwise hands the
    /// whole list to BorderImageWidthValue.
    /// </summary>
    internal override BorderImageWidthValue Parse(IList<TokenReader> values)
    {
        if (values.Count == 0)
        {
            throw new ParseException(GetPropertyName());
        }

        return new BorderImageWidthValue(values);
    }

    protected override ValueProperty<BorderImageWidthValue> CreateInstance()
    {
        return new BorderImageWidthProperty();
    }

    /// <summary>
    /// Builds a fresh instance on every access, wrapping BorderImageWidthValue.Default.
    /// </summary>
    public static BorderImageWidthProperty Default
    {
        get { return new BorderImageWidthProperty(BorderImageWidthValue.Default); }
    }
}
