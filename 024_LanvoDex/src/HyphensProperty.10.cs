using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// Defines the <see cref="HyphensProperty" />
/// </summary>
internal class HyphensProperty : EnumProperty<Hyphens>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="HyphensProperty"/> class.
    /// </summary>
    /// <param name="rule">The rule<see cref="ComponentValue"/></param>
    /// <param name="tokens">The tokens<see cref="IList{ComponentValue}"/></param>
    internal HyphensProperty(ComponentValue rule, IList<ComponentValue> tokens)
        : base(PropertyType.Hyphens, rule, tokens) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="HyphensProperty"/> class.
    /// </summary>
    /// <param name="value">The value<see cref="Hyphens"/></param>
    internal HyphensProperty(Hyphens value)
        : base(PropertyType.Hyphens, value) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="HyphensProperty"/> class.
    /// </summary>
    private HyphensProperty()
    { }

    /// <summary>
    /// Creates an empty instance.
    /// </summary>
    /// <returns>The <see cref="PropertyBase{PropertyValue3{Hyphens}}"/></returns>
    protected override PropertyBase<PropertyValue3<Hyphens>> CreateEmpty()
    { return new HyphensProperty(); }

    /// <summary>
    /// Creates the property with the value manual.
    /// </summary>
    /// <returns>The <see cref="HyphensProperty"/></returns>
    public static HyphensProperty CreateManual()
    { return new HyphensProperty(Hyphens.Manual); }
}
