using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// Defines the <see cref="RubyAlignProperty" />
/// </summary>
internal class RubyAlignProperty : EnumProperty<RubyAlign>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RubyAlignProperty"/> class.
    /// </summary>
    /// <param name="rule">The rule<see cref="ComponentValue"/></param>
    /// <param name="tokens">The tokens<see cref="IList{ComponentValue}"/></param>
    internal RubyAlignProperty(ComponentValue rule, IList<ComponentValue> tokens)
        : base(PropertyType.RubyAlign, rule, tokens) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="RubyAlignProperty"/> class.
    /// </summary>
    /// <param name="value">The value<see cref="RubyAlign"/></param>
    internal RubyAlignProperty(RubyAlign value)
        : base(PropertyType.RubyAlign, value) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="RubyAlignProperty"/> class.
    /// </summary>
    private RubyAlignProperty()
    { }

    /// <summary>
    /// Creates an empty instance.
    /// </summary>
    /// <returns>The <see cref="PropertyBase{PropertyValue3{RubyAlign}}"/></returns>
    protected override PropertyBase<PropertyValue3<RubyAlign>> CreateEmpty()
    { return new RubyAlignProperty(); }

    /// <summary>
    /// Creates the property with the value auto.
    /// </summary>
    /// <returns>The <see cref="RubyAlignProperty"/></returns>
    public static RubyAlignProperty CreateAuto()
    { return new RubyAlignProperty(RubyAlign.Auto); }
}
