// CSS keyword set FloatType, with the members its callers name (order as in FloatTypeConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum FloatType
    {
        None,
        Left,
        Right
    }
}
