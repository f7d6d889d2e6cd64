using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// The 'border-bottom-width' property.
/// </summary>
internal class BorderBottomWidthProperty : CssPropertyValue<BorderWidthProperty>
{
    internal BorderBottomWidthProperty(Token cascadeToken, IList<Token> tokens)
        : base(PropertyType.BorderBottomWidth, cascadeToken, tokens)
    {
    }


    internal BorderBottomWidthProperty(BorderWidthProperty length)
        : base(PropertyType.BorderBottomWidth, length)
    {
    }


    private BorderBottomWidthProperty()
        : base()
    {
    }


    protected override CssPropertyValue<BorderWidthProperty> CreateInstance()
    {
        return new BorderBottomWidthProperty();
    }


    public static BorderBottomWidthProperty InitialBorderBottomWidth()
    {
        return new BorderBottomWidthProperty(BorderWidthProperty.CreateMedium());
    }
}
