/*
 * Represents the border-top-width property with the same width value type as column-rule-width;
 * the declaration name and component values go straight to the base constructor, and no parsing
 * override is defined here.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// http://www.w3.org/TR/CSS21/box.html#propdef-border-top-width
/// </summary>
class BorderTopWidthProperty:PropertyBase<ColumnRuleWidthValue>
{
    internal BorderTopWidthProperty( ComponentValue declarationName, IList<ComponentValue> values )
        : base( PropertyType.BorderTopWidth, declarationName, values )
    { }
    internal BorderTopWidthProperty( ColumnRuleWidthValue value )
        : base( PropertyType.BorderTopWidth, value )
    { }
    private BorderTopWidthProperty()
        : base()
    { }
    /// <summary>
    /// Gives the base class a blank instance of this exact type through the private constructor.
    /// </summary>
    protected override PropertyBase<ColumnRuleWidthValue> CreateInstance()
    {
        return new BorderTopWidthProperty();
    }

    /// <summary>
    /// Each read returns a new instance set to medium.
    /// </summary>
    public static BorderTopWidthProperty Initial
    {
        get
        {
            return new BorderTopWidthProperty( ColumnRuleWidthValue.Medium );
        }
    }
}
