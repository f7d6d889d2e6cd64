using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Defines a property
/// </summary>
internal class OverflowXProperty : MultiValueProperty
{
    /// <summary>
    /// Initializes a new instance of the <see cref="OverflowXProperty" /> class.
    /// </summary>
    internal OverflowXProperty(Token term, IList<Token> list)
        : base(PropertyType.OverflowX, term, list)
    {
    }

    private OverflowXProperty()
    {
    }

    /// <summary>
    /// One keyword sets both axes; two set x then y; three or more are refused at the third token.
    /// </summary>
    protected override ComponentList ParseValues(IList<Token> list, ComponentList result)
    {
        DeclarationValues state;
        switch (list.Count)
        {
            case 1:
                // The same single-token list feeds both components, so both axes get the same
                // keyword.
                result.Add(new OverflowXProperty2(Reader(), list));
                result.Add(new OverflowYProperty(Reader(), list));
                return result;

            case 2:
                break;

            default:
                throw new UnexpectedTokenException(list[2]);
        }

        state = new DeclarationValues(Reader(), list);
        // Without !important the two tokens map to x and y in order.
        if (!state.IsImportant)
        {
            // The first property will be overflow-x, and the second will be overflow-y.
            result.Add(new OverflowXProperty2(Reader(), new[] { list[0] }));
            result.Add(new OverflowYProperty(Reader(), new[] { list[1] }));
            return result;
        }

        // With !important both axes take the first value, and the second token is not used.
        result.Add(new OverflowXProperty2(Reader(), new[] { state.FirstValue }));
        result.Add(new OverflowYProperty(Reader(), new[] { state.FirstValue }));

        return result;
    }

    /// <summary>
    /// Gets the component property list for a default value.
    /// </summary>
    /// <returns>A list.</returns>
    protected override ComponentList CreateItems()
    {
        var result = new ComponentList();
        // Order must stay x then y, the same as ParseValues, because callers read components by
        // position.
        result.Add(OverflowXProperty2.CreateDefault());
        result.Add(OverflowYProperty.CreateOverflowY);
        return result;
    }

    /// <summary>
    /// Creates a new instance of the CssProperty
    /// </summary>
    /// <returns>The new instance</returns>
    protected override CssPropertyValue<ValueListFormatter> CreateInstance()
    {
        return new OverflowXProperty();
    }
}
