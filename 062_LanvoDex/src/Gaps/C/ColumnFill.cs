// CSS keyword set ColumnFill, with the members its callers name (order as in ColumnFillConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum ColumnFill
    {
        Balance,
        Auto
    }
}
