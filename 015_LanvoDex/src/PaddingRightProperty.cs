using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Defines a property
/// </summary>
internal class PaddingRightProperty : CssPropertyValue<NumberProperty>
{
    #region Construction

    /// <summary>
    /// Initializes a new instance of the <see cref="PaddingRightProperty" /> class.
    /// </summary>
    internal PaddingRightProperty(Token term, IList<Token> list)
        : base(PropertyType.PaddingRight, term, list)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PaddingRightProperty" /> class
    /// </summary>
    /// <param name="value">The value to attach to this property</param>
    internal PaddingRightProperty(NumberProperty value)
        : base(PropertyType.PaddingRight, value)
    {
    }

    /// <summary>
    /// Empty instance for CreateInstance56, filled by the base class.
    /// </summary>
    private PaddingRightProperty()
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Creates a new instance of the CssProperty
    /// </summary>
    /// <returns>The new instance</returns>
    /// <summary>
    /// A length.
    /// </summary>
    internal override NumberProperty ParseValue(IList<Token> list)
    {
        DeclarationValues values = new DeclarationValues(Reader(), list);
        values.Validate();
        CssLength length;
        if (!new CssValueParser(false).TryParse(values.FirstValue, out length))
        {
            throw new UnexpectedTokenException(values.FirstValue);
        }
        return new NumberProperty(values.FirstValue, length);
    }

    protected override CssPropertyValue<NumberProperty> CreateInstance()
    {
        return new PaddingRightProperty();
    }

    #endregion

    /// <summary>
    /// Default padding is a unitless zero, the same form the parser gives for "0" or "0px".
    /// </summary>
    public static PaddingRightProperty Initial()
    {
        // A fresh token and value on each call, so defaults are never shared between elements.
        return new PaddingRightProperty(new NumberProperty(Token.CreateEmpty(), new CssLength(0f, CssUnitType.Number)));
    }
}
