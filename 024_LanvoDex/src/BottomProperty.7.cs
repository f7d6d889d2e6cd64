/*
 * Represents the bottom offset property with the same value type as height, and passes declaration
 * tokens to the base constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// http://www.w3.org/TR/CSS21/visuren.html#propdef-bottom
/// </summary>
class BottomProperty : PropertyBase<HeightValue>
{
    internal BottomProperty( ComponentValue declarationName, IList<ComponentValue> values )
        : base( PropertyType.Bottom, declarationName, values )
    { }
    internal BottomProperty( HeightValue value )
        : base( PropertyType.Bottom, value )
    { }
    private BottomProperty()
        : base()
    { }
    /// <summary>
    /// Lets the base class obtain a blank instance of this type.
    /// </summary>
    protected override PropertyBase<HeightValue> CreateInstance()
    {
        return new BottomProperty();
    }

    /// <summary>
    /// Each read returns a new instance holding auto.
    /// </summary>
    public static BottomProperty Initial
    {
        get
        {
            return new BottomProperty( HeightValue.Auto );
        }
    }
}
