// CSS keyword set FlexDirection, with the members its callers name (order as in FlexDirectionConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum FlexDirection
    {
        Row,
        RowReverse,
        Column,
        ColumnReverse
    }
}
