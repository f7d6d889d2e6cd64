using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Defines a property
/// </summary>
internal class ColumnRuleWidthProperty : CssPropertyValue<BorderWidthProperty>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ColumnRuleWidthProperty" /> class.
    /// </summary>
    internal ColumnRuleWidthProperty(Token term, IList<Token> list)
        : base(PropertyType.ColumnRuleWidth, term, list)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ColumnRuleWidthProperty" /> class
    /// </summary>
    /// <param name="value">The value to attach to this property</param>
    internal ColumnRuleWidthProperty(BorderWidthProperty value)
        : base(PropertyType.ColumnRuleWidth, value)
    {
    }

    /// <summary>
    /// Empty instance for CreateInstance10, filled by the base class.
    /// </summary>
    private ColumnRuleWidthProperty()
        : base()
    {
    }
    
    /// <summary>
    /// Creates a new instance of the CssProperty
    /// </summary>
    /// <returns>The new instance</returns>
    /// <summary>
    /// thin, medium or thick, or a length (as the border widths).
    /// </summary>
    internal override BorderWidthProperty ParseValue(IList<Token> list)
    {
        DeclarationValues values = new DeclarationValues(Reader(), list);
        values.Validate();
        Token token = values.FirstValue;
        LanvoDex.General.Paper.Css.Model.BorderWidth keyword;
        if (CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.BorderWidth>().TryParse(token, out keyword))
        {
            return new BorderWidthProperty(token, keyword);
        }
        CssLength length;
        if (new CssValueParser().TryParse(token, out length))
        {
            return new BorderWidthProperty(token, length);
        }
        throw new UnexpectedTokenException(token);
    }

    protected override CssPropertyValue<BorderWidthProperty> CreateInstance()
    {
        return new ColumnRuleWidthProperty();
    }

    /// <summary>
    /// Gets an initialized instance
    /// </summary>
    /// <returns>A new ColumnRuleWidthProperty instance</returns>
    public static ColumnRuleWidthProperty Initial()
    {
        // Default rule width is the medium keyword, not a fixed length, and is resolved later.
        return new ColumnRuleWidthProperty(BorderWidthProperty.CreateMedium());
    }
}
