using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Defines a property
/// </summary>
internal class ColumnCountProperty : CssPropertyValue<NumberProperty>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ColumnCountProperty" /> class.
    /// </summary>
    /// <param name="term">The term.</param>
    /// <param name="list">The list.</param>
    internal ColumnCountProperty(Token term, IList<Token> list)
        : base(PropertyType.ColumnCount, term, list)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ColumnCountProperty" /> class.
    /// </summary>
    /// <param name="value">The temporary value.</param>
    internal ColumnCountProperty(NumberProperty value)
        : base(PropertyType.ColumnCount, value)
    {
    }

    /// <summary>
    /// Convert the list to a value to attach to this property.
    /// </summary>
    /// <param name="list">The list.</param>
    /// <returns>A value.</returns>
    internal override NumberProperty ParseValue(IList<Token> list)
    {
        // Validate runs before FirstValue is read, so bad input fails here instead of being
        // stored.
        var state = new DeclarationValues(Reader(), list);
        state.Validate();
        return new NumberProperty(state.FirstValue);
    }
    
    /// <summary>
    /// Empty instance for CreateInstance15, filled by the base class.
    /// </summary>
    private ColumnCountProperty()
        : base()
    {
    }

    /// <summary>
    /// Creates a new instance of the CssProperty
    /// </summary>
    /// <returns>The new instance</returns>
    protected override CssPropertyValue<NumberProperty> CreateInstance()
    {
        return new ColumnCountProperty();
    }
    
    /// <summary>
    /// Default column count is the normal keyword instead of a number, so readers must handle a
    /// keyword as well as a number.
    /// </summary>
    public static ColumnCountProperty Initial()
    {
        return new ColumnCountProperty(NumberProperty.CreateNormal());
    }
}
