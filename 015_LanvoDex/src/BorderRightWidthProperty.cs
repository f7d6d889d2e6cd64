using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/*
 * Border width property parser
 */
internal class BorderRightWidthProperty : CssPropertyValue<BorderWidthProperty> {
    internal BorderRightWidthProperty(Token token, IList<Token> tokens) 
        : base(PropertyType.BorderRightWidth, token, tokens)
    { }
    /*
     * Initialise a new border right width with the given border width
     */
    internal BorderRightWidthProperty(BorderWidthProperty value) : base(PropertyType.BorderRightWidth, value)
    {
    }

    private BorderRightWidthProperty()
    {
    }

    /*
     * Create a property parser for border width
     */
    /// <summary>
    /// thin, medium or thick, or a length.
    /// </summary>
    internal override BorderWidthProperty ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(Reader(), tokens);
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
        return new BorderRightWidthProperty();
    }

    /*
     * Returns an initial property
     */
    public static BorderRightWidthProperty GetInitial()
    {
        return new BorderRightWidthProperty(BorderWidthProperty.CreateMedium());
    }
}
