using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// Defines the <see cref="PerspectiveProperty" />
/// </summary>
internal class PerspectiveProperty : PropertyBase<PerspectiveValue>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PerspectiveProperty"/> class.
    /// </summary>
    /// <param name="rule">The rule<see cref="ComponentValue"/></param>
    /// <param name="tokens">The tokens<see cref="IList{ComponentValue}"/></param>
    internal PerspectiveProperty(ComponentValue rule, IList<ComponentValue> tokens)
        : base(PropertyType.Perspective, rule, tokens)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PerspectiveProperty"/> class.
    /// </summary>
    /// <param name="value">The value<see cref="PerspectiveValue"/></param>
    internal PerspectiveProperty(PerspectiveValue value)
        : base(PropertyType.Perspective, value)
    { }

    /// <summary>
    /// Initializes a new instance of the <see cref="PerspectiveProperty"/> class.
    /// </summary>
    private PerspectiveProperty()
    {
    }

    /// <summary>
    /// Builds the value from the tokens.
    /// </summary>
    /// <param name="tokens">The tokens<see cref="IList{ComponentValue}"/></param>
    /// <returns>The <see cref="PerspectiveValue"/></returns>
    internal override PerspectiveValue BuildValue(IList<ComponentValue> tokens)
    {
        // The tokens are read by a ValueBuilder tied to this property's name, and the value it
        // yields becomes the perspective.
        var builder = new ValueBuilder(ine(), tokens);
        return new PerspectiveValue(builder.aavl());
    }

    /// <summary>
    /// Creates an empty instance.
    /// </summary>
    /// <returns>The <see cref="PropertyBase{PerspectiveValue}"/></returns>
    protected override PropertyBase<PerspectiveValue> CreateEmpty()
    { return new PerspectiveProperty(); }

    /// <summary>
    /// Creates the property with its default value.
    /// </summary>
    /// <returns>The <see cref="PerspectiveProperty"/></returns>
    public static PerspectiveProperty CreateDefault()
    {
        // Each call builds a new property around the value from PerspectiveValue.ioz, so callers
        // do not share one property instance.
        return new PerspectiveProperty(PerspectiveValue.ioz());
    }
}
