// CSS keyword set ColumnSpan, with the members its callers name (order as in ColumnSpanConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum ColumnSpan
    {
        One,
        All
    }
}
