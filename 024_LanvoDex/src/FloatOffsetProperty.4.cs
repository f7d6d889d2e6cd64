using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// Defines the <see cref="FloatOffsetProperty" />
/// </summary>
internal class FloatOffsetProperty : PropertyBase<FloatOffsetValue>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FloatOffsetProperty"/> class.
    /// </summary>
    /// <param name="rule">The rule<see cref="ComponentValue"/></param>
    /// <param name="tokens">The tokens<see cref="IList{ComponentValue}"/></param>
    internal FloatOffsetProperty(ComponentValue rule, IList<ComponentValue> tokens)
        : base(PropertyType.FloatOffset, rule, tokens)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FloatOffsetProperty"/> class.
    /// </summary>
    /// <param name="value">The value<see cref="FloatOffsetValue"/></param>
    internal FloatOffsetProperty(FloatOffsetValue value)
        : base(PropertyType.FloatOffset, value)
    { }

    /// <summary>
    /// Initializes a new instance of the <see cref="FloatOffsetProperty"/> class.
    /// </summary>
    private FloatOffsetProperty()
    {
    }

    /// <summary>
    /// Builds the value from the tokens.
    /// </summary>
    /// <param name="tokens">The tokens<see cref="IList{ComponentValue}"/></param>
    /// <returns>The <see cref="FloatOffsetValue"/></returns>
    internal override FloatOffsetValue BuildValue(IList<ComponentValue> tokens)
    {
        // All tokens go to FloatOffsetValue unchanged; checking how many there are and what they
        // hold is left to that type.
        return new FloatOffsetValue(tokens);
    }

    /// <summary>
    /// Creates an empty instance.
    /// </summary>
    /// <returns>The <see cref="PropertyBase{FloatOffsetValue}"/></returns>
    protected override PropertyBase<FloatOffsetValue> CreateEmpty()
    {
        // CreateEmpty returns a blank instance made with the private constructor, which gives it
        // no property type and no value of its own.
        return new FloatOffsetProperty();
    }

    /// <summary>
    /// Creates the property with its default value.
    /// </summary>
    /// <returns>The <see cref="FloatOffsetProperty"/></returns>
    public static FloatOffsetProperty CreateDefault()
    {
        // The default comes from FloatOffsetValue.wqm, wrapped in a new property each time it is
        // asked for.
        return new FloatOffsetProperty(FloatOffsetValue.wqm());
    }
}
