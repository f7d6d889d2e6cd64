/*
 * Ties the border-top-style property to CssStructValue's value handling. Every constructor tags
 * the value with PropertyType.BorderTopStyle, and GetInitial yields BorderStyle.None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/*
 * Border style property parser
 */
internal class BorderTopStyleProperty : CssStructValue<BorderStyle> {
    internal BorderTopStyleProperty(Token token, IList<Token> tokens) : 
    base(PropertyType.BorderTopStyle, token, tokens)
    {
    }

    private BorderTopStyleProperty()
    {
    }

    /*
     * Initialise a new border top style with the given border style
     */
    internal BorderTopStyleProperty(BorderStyle value) : base(PropertyType.BorderTopStyle,
    value)
    {
    }

    /// <summary>
    /// Hands back a blank BorderTopStyleProperty from the private constructor, so the object keeps
    /// this subclass type for whoever calls the override.
    /// </summary>
    protected override CssPropertyValue<StructValue<BorderStyle>> CreateInstance()
    {
        return new BorderTopStyleProperty();
    }

    public static BorderTopStyleProperty GetInitial()
    {
        return new BorderTopStyleProperty(BorderStyle.None);
    }
}
