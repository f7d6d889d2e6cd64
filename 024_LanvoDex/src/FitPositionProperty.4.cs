using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// Defines the <see cref="FitPositionProperty" />
/// </summary>
internal class FitPositionProperty : PropertyBase<FitPositionValue>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FitPositionProperty"/> class.
    /// </summary>
    /// <param name="rule">The rule<see cref="ComponentValue"/></param>
    /// <param name="tokens">The tokens<see cref="IList{ComponentValue}"/></param>
    internal FitPositionProperty(ComponentValue rule, IList<ComponentValue> tokens)
        : base(PropertyType.FitPosition, rule, tokens)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FitPositionProperty"/> class.
    /// </summary>
    /// <param name="value">The value<see cref="FitPositionValue"/></param>
    internal FitPositionProperty(FitPositionValue value)
        : base(PropertyType.FitPosition, value)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FitPositionProperty"/> class.
    /// </summary>
    private FitPositionProperty()
    { }

    /// <summary>
    /// Builds the value from the tokens.
    /// </summary>
    /// <param name="tokens">The tokens<see cref="IList{ComponentValue}"/></param>
    /// <returns>The <see cref="FitPositionValue"/></returns>
    internal override FitPositionValue BuildValue(IList<ComponentValue> tokens)
    {
        // All tokens go to FitPositionValue unchanged; checking how many there are and what they
        // hold is left to that type.
        return new FitPositionValue(tokens);
    }

    /// <summary>
    /// Creates an empty instance.
    /// </summary>
    /// <returns>The <see cref="PropertyBase{FitPositionValue}"/></returns>
    protected override PropertyBase<FitPositionValue> CreateEmpty()
    {
        // CreateEmpty returns a blank instance made with the private constructor, which gives it
        // no property type and no value of its own.
        return new FitPositionProperty();
    }

    /// <summary>
    /// Creates the property with its default value.
    /// </summary>
    /// <returns>The <see cref="FitPositionProperty"/></returns>
    public static FitPositionProperty CreateDefault()
    {
        // The default comes from FitPositionValue.wpn, wrapped in a new property each time it is
        // asked for.
        return new FitPositionProperty(FitPositionValue.wpn());
    }
}
