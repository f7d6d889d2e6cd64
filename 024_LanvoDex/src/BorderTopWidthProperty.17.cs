using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents an element's top border width property.
/// </summary>
internal class BorderTopWidthProperty : PropertyBase<BorderWidthValue>
{
    /// <summary>
    /// Property init constructor.
    /// </summary>
    /// <param name="name">the css property name</param>
    /// <param name="values">the parsed css expression values</param>
    internal BorderTopWidthProperty(CssTerm name, IList<CssTerm> values)
        : base(PropertyType.BorderTopWidth, name, values)
    { }

    /// <summary>
    /// Init property with the given key and value.
    /// </summary>
    /// <param name="value">the property value</param>
    internal BorderTopWidthProperty(BorderWidthValue value)
        : base(PropertyType.BorderTopWidth, value)
    { }

    /// <summary>
    /// Get new property init of default value.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static BorderTopWidthProperty CreateDefault()
    {
        return new BorderTopWidthProperty(BorderWidthValue.nrv());
    }

    /// <summary>
    /// Init empty property.
    /// </summary>
    private BorderTopWidthProperty()
    { }

    protected override PropertyBase<BorderWidthValue> CreateEmpty()
    {
        return new BorderTopWidthProperty();
    }
}
