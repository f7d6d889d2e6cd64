/*
 * Models align-items as an AlignItems enum held in a CssStructValue, built from a cascade token
 * and its declaration tokens or from a given value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 'align-items' property of CSS3.
/// </summary>
internal class AlignItemsProperty : CssStructValue<AlignItems>
{
    internal AlignItemsProperty(Token cascadeToken, IList<Token> tokens)
        : base(PropertyType.AlignItems, cascadeToken, tokens)
    {
    }


    internal AlignItemsProperty(AlignItems alignItems)
        : base(PropertyType.AlignItems, alignItems)
    {
    }


    private AlignItemsProperty()
        : base()
    {
    }


    /// <summary>
    /// Returns a fresh, empty AlignItemsProperty through the private constructor.
    /// </summary>
    protected override CssPropertyValue<StructValue<AlignItems>> CreateInstance()
    {
        return new AlignItemsProperty();
    }


    public static AlignItemsProperty InitialAlignItems()
    {
        // The initial value is Stretch.
        return new AlignItemsProperty(AlignItems.Stretch);
    }
}
