/*
 * Wraps the box-sizing value as an enum property, built from parsed tokens or from a BoxSizing
 * value. CreateContentBox builds the content-box instance, and CreateProperty gives the base class
 * an empty instance of this type.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BoxSizingProperty : PropertyBase<BoxSizing>
{
    internal BoxSizingProperty(CssToken token, IList<CssToken> combinedTokens) : base(PropertyType.BoxSizing, token, combinedTokens)
    {

    }

    internal BoxSizingProperty(BoxSizing boxSizing) : base(PropertyType.BoxSizing, boxSizing)
    {

    }

    private BoxSizingProperty()
    {

    }

    protected override PropertyBase2<EnumValue<BoxSizing>> CreateProperty()
    {
        return new BoxSizingProperty();
    }


    public static BoxSizingProperty CreateContentBox()
    {
        return new BoxSizingProperty(BoxSizing.ContentBox);
    }
}
