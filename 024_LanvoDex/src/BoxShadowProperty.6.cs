using System.Collections.Generic;

/// <summary>
/// Property for &lt;box-shadow&gt;.
/// </summary>
internal class BoxShadowProperty : ParserList<BoxShadowValue>
{
    /// <summary>
    /// Creates a new property instance.
    /// </summary>
    /// <param name="source">
    /// The source component value.
    /// </param>
    /// <param name="sourcePos">
    /// The source component values.
    /// </param>
    internal BoxShadowProperty(ComponentValue source, IList<ComponentValue> sourcePos)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BoxShadow,
        source, sourcePos)
    {
    }

    /// <summary>
    /// Creates a new property instance.
    /// </summary>
    /// <param name="builder">
    /// The initial value.
    /// </param>
    internal BoxShadowProperty(BoxShadowValue builder)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BoxShadow, builder)
    {
    }

    /// <summary>
    /// Used only by CreateEmpty, which needs an instance with no source or value.
    /// </summary>
    private BoxShadowProperty()
    {
    }

    /// <summary>
    /// Creates a property with the default value.
    /// </summary>
    /// <returns>
    /// A new property instance.
    /// </returns>
    public static BoxShadowProperty CreateDefault()
    {
        // Builds a fresh property on every call.
        return new BoxShadowProperty(BoxShadowValue.qyn());
    }

    /// <summary>
    /// Instantiates a new property of this class and type.
    /// </summary>
    /// <returns>
    /// A new property instance.
    /// </returns>
    protected override ParserList<BoxShadowValue> CreateEmpty()
    {
        // Returns this subclass rather than the base list, so a blank instance made by the base
        // keeps the box-shadow type.
        return new BoxShadowProperty();
    }

    /// <summary>
    /// Converts a source to a CSS Value.
    /// </summary>
    /// <param name="source">
    /// The source to convert.
    /// </param>
    /// <returns>
    /// The <span class="codeReference">CssValue</span> instance.
    /// </returns>
    internal override BoxShadowValue BuildValue(IList<ComponentValue> source)
    {
        // An empty list of parts is rejected with a parse error here, so a value is only ever
        // built from at least one component.
        if (source.Count == 0)
        {
            throw new ParseException2(imy());
        }
        return new BoxShadowValue(source);
    }
}
