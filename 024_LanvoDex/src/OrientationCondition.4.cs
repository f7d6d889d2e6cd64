/*
 * A selector condition that converts the selector value's text to an Orientation once, at
 * construction, with the converter from EnumConverters.upp. It matches a layout box whose wmy()
 * equals that value.
 */
using LanvoDex.General.Paper.Css;

internal class OrientationCondition : SelectorCondition, ICondition
{
    private Orientation orientation;

     #region ctors

    public OrientationCondition(CssToken token, CssToken value)
        : base(token, value)
    {
        var factory = EnumConverters.upp<Orientation>();
        string sSelectorValue= value.wia();
        this.orientation=factory.__n5feceb66ffc86f38d952786c(sSelectorValue);
    }

    #endregion

    public override bool __n5feceb66ffc86f38d952786c(LayoutBox element)
    {
       return this.orientation == element.wmy();
    }

   
}
