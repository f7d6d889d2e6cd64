using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents the CSS column-fill property.
/// </summary>
internal class ColumnFillProperty : GenericPropertyWithInherit<ColumnFill>
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="d">The first token of the property.</param>
    /// <param name="values">The values of the property.</param>
    internal ColumnFillProperty(TokenReader d, IList<TokenReader> values) : base(PropertyType.ColumnFill, d, values)
    { }

    /// <summary>
    /// Initializes a new instance of the ColumnFillProperty class.
    /// </summary>
    /// <param name="value">The value.</param>
    internal ColumnFillProperty(ColumnFill value) : base(PropertyType.ColumnFill, value)
    { }

    private ColumnFillProperty() { }

    /// <summary>
    /// Creates an empty instance.
    /// </summary>
    /// <returns></returns>
    protected override TypedProperty<KeywordValue<ColumnFill>> CreateEmpty()
    {
        return new ColumnFillProperty();
    }

    /// <summary>
    /// Gets the initial.
    /// </summary>
    /// <value>
    /// The initial.
    /// </value>
    public static ColumnFillProperty CreateInitial
    {
        get
        {
            return new ColumnFillProperty(ColumnFill.Balance);
        }
    }
}
