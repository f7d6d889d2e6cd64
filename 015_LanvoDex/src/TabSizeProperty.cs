using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Defines a property
/// </summary>
internal class TabSizeProperty : CssPropertyValue<NumberProperty>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TabSizeProperty" /> class.
    /// </summary>
    internal TabSizeProperty(Token term, IList<Token> list)
        : base(PropertyType.TabSize, term, list)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TabSizeProperty" /> class
    /// </summary>
    /// <param name="value">The value to attach to this property</param>
    internal TabSizeProperty(NumberProperty value)
        : base(PropertyType.TabSize, value)
    {
    }

    /// <summary>
    /// Empty instance for CreateInstance70; the base class sets the type and value afterwards.
    /// </summary>
    private TabSizeProperty()
    {            
    }

    /// <summary>
    /// Creates a new instance of the CssProperty
    /// </summary>
    /// <returns>The new instance</returns>
    /// <summary>
    /// A number (unitless or a length); a negative tab size is rejected, zero is accepted.
    /// </summary>
    internal override NumberProperty ParseValue(IList<Token> list)
    {
        DeclarationValues values = new DeclarationValues(Reader(), list);
        values.Validate();
        CssLength size;
        if (new CssValueParser(true).TryParse(values.FirstValue, out size))
        {
            if (size.Value() < 0f)
            {
                throw new UnexpectedTokenException(values.FirstValue);
            }
            return new NumberProperty(values.FirstValue, size);
        }
        throw new UnexpectedTokenException(values.FirstValue);
    }

    protected override CssPropertyValue<NumberProperty> CreateInstance()
    {
        return new TabSizeProperty();
    }

    /// <summary>
    /// Gets an initialized instance
    /// </summary>
    /// <returns>A new TabSizeProperty instance</returns>
    public static TabSizeProperty Initial()
    {
        // Default tab width is 8, stored unitless so it is read as a count of spaces, not a
        // length.
        return new TabSizeProperty(new NumberProperty(Token.CreateEmpty(), new CssLength(8f, CssUnitType.Number)));
    }
}
