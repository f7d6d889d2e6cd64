using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// Represents the border value for the left side of a border.
/// <para>Values: <c>thin | medium | thick | &lt;length> | inherit</c></para>
/// See http://www.w3.org/TR/CSS21/box.html#value-def-border-width
/// </summary>
internal class BorderLeftWidthProperty : PropertyBase<BorderWidthValue>
{
    #region constructors

    /// <summary>
    /// Initializes a new instance of the BorderLeftWidthProperty class from the CSS syntax.
    /// </summary>
    /// <param name="term">The instance of <see cref="CssToken"/> that represents the attributes and values of the value.</param>
    /// <param name="styleSheetComponents">The child components of the including style sheet.</param>
    internal BorderLeftWidthProperty(CssToken term, IList<CssToken> styleSheetComponents)
        : base(PropertyType.BorderLeftWidth, term, styleSheetComponents)
    {
    }

    /// <summary>
    /// Initializes a new instance of the BorderLeftWidthProperty class with the computed BorderWidthValue value.
    /// </summary>
    /// <param name="value">The instance of <see cref="BorderWidthValue"/> that represents the computed value.</param>
    internal BorderLeftWidthProperty(BorderWidthValue value)
        : base(PropertyType.BorderLeftWidth, value)
    {
    }

    private BorderLeftWidthProperty()
    {
    }
    #endregion

    protected override PropertyBase<BorderWidthValue> NewInstance()
    {
        return new BorderLeftWidthProperty();
    }

    public static BorderLeftWidthProperty CreateDefault()
    {
        return new BorderLeftWidthProperty(BorderWidthValue.CreateDefault());
    }

    public static BorderLeftWidthProperty CreateAlternate()
    {
        return new BorderLeftWidthProperty(BorderWidthValue.CreateAlternate());
    }
}
