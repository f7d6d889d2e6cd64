// CSS keyword set ClearType, with the members its callers name (order as in ClearTypeConverter.2.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum ClearType
    {
        Left,
        Right,
        Both,
        None
    }
}
