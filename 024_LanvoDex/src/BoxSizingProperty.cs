/*
 * Represents the box-sizing property as a keyword from the BoxSizing enum, built either from
 * tokens passed to the base parser or from a given value. CreateDefault yields ContentBox, and
 * CreateEmpty supplies a blank instance through the private constructor.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Spire.License;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal class BoxSizingProperty : KeywordProperty<BoxSizing>
{
    ///<summary>
    ///Parse attribute values.
    ///</summary>
    internal BoxSizingProperty(TokenReader token, IList<TokenReader> src)
        : base(PropertyType.BoxSizing, token, src)
    {
        
    }
    
    internal BoxSizingProperty(BoxSizing val) : base(PropertyType.BoxSizing, val)
    {
        
    }
    
    private BoxSizingProperty()
    {
        
    }
    
    protected override TypedProperty<KeywordValue<BoxSizing>> CreateEmpty()
    {
        return new BoxSizingProperty();
    }
    
    ///<summary>
    ///Default value of its corresponding attribute.
    ///</summary>
    public static BoxSizingProperty CreateDefault()
    {
        return new BoxSizingProperty(BoxSizing.ContentBox);
    }
}
