/*
 * Holds the CSS3 font-size-adjust property as a generic value. Parsing wraps the reader's current
 * token as it stands, and the initial value is CssPropertyValue.None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

//CSS3 http://dev.w3.org/csswg/css3-fonts/#propdef-font-size-adjust
class FontSizeAdjustProperty : PropertyBase<CssPropertyValue>
{
    internal FontSizeAdjustProperty( ComponentValue declarationName, IList<ComponentValue> values )
        : base( PropertyType.FontSizeAdjust, declarationName, values )
    {
    }
    internal FontSizeAdjustProperty( CssPropertyValue value )
        : base( PropertyType.FontSizeAdjust, value )
    {
    }
    private FontSizeAdjustProperty()
        : base()
    {
    }

    internal override CssPropertyValue ParseValue( IList<ComponentValue> values )
    {
        PropertyValueReader parser = new PropertyValueReader( this.DeclarationName, values );
        return new CssPropertyValue( parser.Current );
    }

    /// <summary>
    /// Gives the base class a blank instance of this type.
    /// </summary>
    protected override PropertyBase<CssPropertyValue> CreateInstance()
    {
        return new FontSizeAdjustProperty();
    }

    /// <summary>
    /// Every read builds a new instance holding none.
    /// </summary>
    public static FontSizeAdjustProperty Initial
    {
        get
        {
            return new FontSizeAdjustProperty( CssPropertyValue.None );
        }
    }
}
