/*
 * Reads the list-style image, position and type through GetProperty. Each call passes a default
 * from the value type's static member and converts the result with jsd(), then jsh() for the two
 * enums.
 */
using LanvoDex.General.Paper.Css.Model;
internal class ListStyle : StyleRuleBase
{
    internal ListStyle(StyleContext A_0)
        : base(A_0)
    {
    }

    public ComputedValue GetListStyleImage()
    {
        return GetProperty<spr6440>(PropertyType.ListStyleImage, spr6440.vgh()).jsd();
    }

    public ListStylePosition GetListStylePosition()
    {
        return GetProperty<spr241>(PropertyType.ListStylePosition, spr241.aphk()).jsd().jsh();
    }

    public ListStyleType GetListStyleType()
    {
        return GetProperty<spr5941>(PropertyType.ListStyleType, spr5941.aphj()).jsd().jsh();
    }
}
