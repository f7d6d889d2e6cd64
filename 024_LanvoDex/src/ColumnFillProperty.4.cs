using System.Collections.Generic;
using System.Linq;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// The column-fill property controls how a multicol is filled when content flows.
/// </summary>
internal class ColumnFillProperty : EnumProperty<ColumnFill>
{
    /// <summary>
    /// Initializes a new instance of the ColumnFillProperty class.
    /// </summary>
    /// <param name="keyword">The keyword to set the value to.</param>
    /// <param name="terms">The value parts from the parser.</param>
    internal ColumnFillProperty(ValueDescriptor keyword, IList<ValueDescriptor> terms)
        : base(PropertyType.ColumnFill, keyword, terms)
    { } 

    /// <summary>
    /// Initializes a new instance of the ColumnFillProperty class.
    /// Sets the value to the specified value.
    /// </summary>
    /// <param name="value">The value to set initially.</param>
    internal ColumnFillProperty(ColumnFill value)
        : base(PropertyType.ColumnFill, value)
    { }

    /// <summary>
    /// Initializes a new instance of the ColumnFillProperty class.
    /// </summary>
    private ColumnFillProperty()
    { }

    /// <summary>
    /// Creates a new empty instance.
    /// </summary>
    /// <returns>A new empty instance.</returns>
    protected override Property<EnumValue<ColumnFill>> CreateInstance()
    {
        // The private parameterless constructor is reached only here, so a blank
        // ColumnFillProperty can come only through this override.
        return new ColumnFillProperty();
    }

    /// <summary>
    /// Creates an instance set to the balance value.
    /// </summary>
    public static ColumnFillProperty CreateBalance()
    {
        // This factory always yields Balance; any other fill value needs the ColumnFill
        // constructor.
        return new ColumnFillProperty(ColumnFill.Balance);
    }
}
