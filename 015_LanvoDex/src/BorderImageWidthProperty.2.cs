/*
 * Binds border image width declarations to a typed value: parsed tokens pass through TypedValue
 * into a BorderImageWidthValue, and CreateDefault supplies a value with every side set to 1.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class BorderImageWidthProperty : TypedStyleProperty<BorderImageWidthValue>
{
    internal BorderImageWidthProperty(TokenReader token, IList<TokenReader> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageWidth, token, values)
    {
    }


    internal BorderImageWidthProperty(BorderImageWidthValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageWidth, value)
    {
    }


    private BorderImageWidthProperty()
    {
    }


    internal override BorderImageWidthValue TypedValue(IList<TokenReader> values)
    {
        // An empty value list is rejected here, before the value constructor reads its first
        // token.
        if (values.Count == 0)
        {
            throw new CssParseException(ᜊ());
        }
        return new BorderImageWidthValue(values);
    }


    /// <summary>
    /// Gives the base class a new, empty instance made by the private constructor.
    /// </summary>
    protected override TypedStyleProperty<BorderImageWidthValue> CreateInstance()
    {
        return new BorderImageWidthProperty();
    }


    public static BorderImageWidthProperty CreateDefault()
    {
        return new BorderImageWidthProperty(BorderImageWidthValue.CreateDefault());
    }
}
