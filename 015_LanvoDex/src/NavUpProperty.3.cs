using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Controls how the user can navigate from one element to another.
/// </summary>
internal class NavUpProperty : TypedProperty<PropertyValue2>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="NavUpProperty"/> class.
    /// </summary>
    /// <param name="initial">The initial terms to examine for this property.</param>
    /// <param name="terms">The series of terms to examine for this property.</param>
    internal NavUpProperty(TokenReader initial, IList<TokenReader> terms) : base(PropertyType.NavUp, initial, terms)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="NavUpProperty"/> class.
    /// </summary>
    /// <param name="propertyValue">The single property value to set.</param>
    private NavUpProperty(PropertyValue2 propertyValue) : base(PropertyType.NavUp, propertyValue)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="NavUpProperty"/> class.
    /// </summary>
    private NavUpProperty()
    {
    }

    internal override PropertyValue2 Parse(IList<TokenReader> terms)
    {
        var interpreter = new sprῺ(ᜊ(), terms);
        return new PropertyValue2(interpreter.ᜂ());
    }

    /// <summary>
    /// Creates a new, empty instance of this class.
    /// </summary>
    /// <returns>A new instance.</returns>
    protected override TypedProperty<PropertyValue2> CreateEmpty()
    {
        return new NavUpProperty();
    }

    /// <summary>
    /// Gets a new instance of <see cref="NavUpProperty"/> with its initial value.
    /// </summary>
    /// <value>A new instance of <see cref="NavUpProperty"/>.</value>
    internal static NavUpProperty Create()
    {
        return new NavUpProperty(PropertyValue2.ᜁ());
    }
}
