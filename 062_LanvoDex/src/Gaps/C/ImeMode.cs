// CSS keyword set ImeMode, with the members its callers name (order as in ImeModeConverter.2.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum ImeMode
    {
        Auto,
        Normal,
        Active,
        Inactive,
        Disabled
    }
}
