/*
 * Enumerated box-sizing property over BoxSizing. Token handling is left to EnumPropertyBase; this
 * class fixes the property type, gives CreateProperty a blank instance, and sets the initial value
 * to ContentBox.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class BoxSizingProperty : EnumPropertyBase<BoxSizing>
{
    internal BoxSizingProperty(CssToken A_0, IList<CssToken> A_1)
      : base(PropertyType.BoxSizing, A_0, A_1)
    {
    }

    internal BoxSizingProperty(BoxSizing A_0)
      : base(PropertyType.BoxSizing, A_0)
    {
    }

    private BoxSizingProperty()
    {
    }

    protected override PropertyBase<StructValueNode<BoxSizing>> CreateProperty()
    {
        return new BoxSizingProperty();
    }

    public static BoxSizingProperty CreateInitial()
    {
        return new BoxSizingProperty(BoxSizing.ContentBox);
    }
}
