using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Defines a property
/// </summary>
internal class ListStyleTypeProperty : CssStructValue<ListStyleType>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ListStyleTypeProperty" /> class.
    /// </summary>
    internal ListStyleTypeProperty(Token term, IList<Token> list)
        : base(PropertyType.ListStyleType, term, list)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ListStyleTypeProperty" /> class
    /// </summary>
    /// <param name="value">The value to attach to this property</param>
    internal ListStyleTypeProperty(ListStyleType value)
        : base(PropertyType.ListStyleType, value)
    {
    }

    /// <summary>
    /// Empty instance for CreateInstance58, filled by the base class.
    /// </summary>
    private ListStyleTypeProperty()
    {
    }

    /// <summary>
    /// Creates a new instance of the CssProperty
    /// </summary>
    /// <returns>The new instance</returns>
    protected override CssPropertyValue<StructValue<ListStyleType>> CreateInstance()
    {
        return new ListStyleTypeProperty();
    }

    /// <summary>
    /// Default list marker is a disc.
    /// </summary>
    public static ListStyleTypeProperty Initial()
    {
        return new ListStyleTypeProperty(ListStyleType.Disc);
    }
}
