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
