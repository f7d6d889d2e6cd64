using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents a border-image-slice value.
/// </summary>
internal class BorderImageSliceParser : CssProperty<BorderImageSliceValue>
{
    /// <summary>
    /// Initializes new instance of the BorderImageSliceParser class.
    /// </summary>
    /// <param name="token">Initializing token.</param>
    /// <param name="items">Child items.</param>
    internal BorderImageSliceParser(ComponentValue2 token, IList<ComponentValue2> items) :
        base(PropertyType.BorderImageSlice, token, items)
    {
    }

    /// <summary>
    /// Initializes new instance of the BorderImageSliceParser class with the specified value.
    /// </summary>
    /// <param name="value">Property value.</param>
    internal BorderImageSliceParser(BorderImageSliceValue value) :
        base(PropertyType.BorderImageSlice, value)
    {
    }

    /// <summary>
    /// Initializes new instance of the BorderImageSliceParser class.
    /// </summary>
    private BorderImageSliceParser()
    {
    }

    /// <summary>
    /// Parses the specified list of tokens.
    /// </summary>
    /// <param name="tokens">Source tokens.</param>
    /// <returns>Item list.</returns>
    internal override BorderImageSliceValue Parse(IList<ComponentValue2> tokens)
    {
        // At least one token is required; interpreting the slice tokens is left to
        // BorderImageSliceValue.
        if (tokens.Count == 0)            
            throw new CssParseException(Token);                           

        return new BorderImageSliceValue(tokens);
    }

    /// <summary>
    /// Creates an empty property value.
    /// </summary>
    /// <returns>Property value.</returns>
    protected override CssProperty<BorderImageSliceValue> CreateEmpty()
    {
        return new BorderImageSliceParser();
    }

    /// <summary>
    /// The initial value is the NoneValue slice.
    /// </summary>
    public static BorderImageSliceParser CreateDefault()
    {
        return new BorderImageSliceParser(BorderImageSliceValue.NoneValue);
    }
}
