// CSS keyword set FontWeight, with the members its callers name (order as in FontWeightConverter.2.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum FontWeight
    {
        Normal,
        Bold,
        Bolder,
        Lighter
    }
}
